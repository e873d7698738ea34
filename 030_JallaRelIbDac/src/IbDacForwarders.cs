using System.Collections.Generic;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
	// The family's classes override 003's `protected internal` members as `protected` (003's internals are not
	// visible here), so the other classes of the family reach them through these forwarders of the same member.
	public partial class TIBCConnection
	{
		internal TCustomDASQLMonitorClass GetSQLMonitorClass() => SQLMonitorClass();
		internal int DoPushOperation(TConnLostCause Operation, bool AllowFailOver = true) => PushOperation(Operation, AllowFailOver);
		internal TConnLostCause DoPopOperation() => PopOperation();
		internal bool DoIsFatalError(EDAError E) => IsFatalError(E);
		internal void DoRestoreAfterFailOver() => RestoreAfterFailOver();
		internal TDATransaction GetInternalDefTransaction() => FInternalDefTransaction;
	}
	public partial class TCustomIBCDataSet
	{
		internal void DoBeginConnection(bool NoConnectCheck = true) => BeginConnection(NoConnectCheck);
		internal void DoEndConnection() => EndConnection();
		internal void DoConnectChange(object Sender, bool Connecting) => ConnectChange(Sender, Connecting);
		internal TCustomDAConnection GetUsedConnection() => UsedConnection();
		/// <summary>The object (array, blob) the current record holds for a field.</summary>
		internal TSharedObject GetFieldObject(TFieldDesc FieldDesc)
		{
			System.IntPtr RecBuf = System.IntPtr.Zero;
			return GetActiveRecBuf(ref RecBuf) ? FIRecordSet.GetObjectOf((ushort)FieldDesc.FieldNo, RecBuf) : null;
		}
		internal void SetUpdateSQLIndex(int Index, Borland.Vcl.TStrings Value) => GetUpdateSQLIndex((sbyte)Index).Assign(Value);
	}
	public partial class TIBCSQL
	{
		internal void DoConnectChange(object Sender, bool Connecting) => ConnectChange(Sender, Connecting);
		internal void DoWriteParams(bool WriteValue = true) => WriteParams(WriteValue);
	}
	public partial class TGDSRecordSet
	{
		internal List<TSortColumn> GetIndexFields() => IndexFields;
		internal TSharedObject GetObjectOf(ushort FieldNo, System.IntPtr RecBuf) => InternalGetObject(FieldNo, RecBuf);
	}
	// Disposal guards the bases of these classes lack.
	public partial class TCustomIBCQuery { protected internal bool Disposed_; }
	public partial class TGDSCommand { protected internal bool Disposed_; }
	public partial class TIBCParser
	{
		/// <summary>The place of a clause keyword in the order of the SELECT clauses; -1 for any other lexem.</summary>
		internal int PosClauseLexem(int Code) => System.Array.IndexOf(FClauses ?? new int[0], Code);
	}
}
