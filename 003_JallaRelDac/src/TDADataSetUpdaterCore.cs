using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// Members that TDADataSetUpdater (TDADataSetUpdater.cs, which writes a dataset's changes back through update
	// statements) uses on the dataset, the record set and the command, and no copy declares: written from its calls.

	/// <summary>The info after a record's data in a record buffer: record number, bookmark flag, then flags.</summary>
	public struct PRecInfo
	{
		readonly IntPtr P;
		PRecInfo(IntPtr P) { this.P = P; }
		public static explicit operator PRecInfo(IntPtr P) => new PRecInfo(P);
		/// <summary>The record holds references to complex field objects (blobs, objects) that it must release.</summary>
		public bool RefComplexFields { get => (Marshal.ReadInt32(P, 8) & 1) != 0; set => Marshal.WriteInt32(P, 8, value ? 1 : 0); }
	}

	public partial class TDATransaction
	{
		/// <summary>Statements run in the transaction and not committed yet.</summary>
		protected internal int FUnCommitedStatementCount;
	}

	public partial class TDADataSetUpdater
	{
		/// <summary>The transaction locked rows keep until the updates end.</summary>
		protected internal TDATransaction FFixedTransaction;
	}

	public partial class TDBAccessUtils
	{
		// The class procedures the updater calls without the class reference (Delphi passes it implicitly).
		public static TStrings GetSQL(System.ComponentModel.Component Obj) => GetSQL(TDBAccessUtilsClass.Instance, Obj);
		public static TDAParams GetParams(System.ComponentModel.Component Obj) => GetParams(TDBAccessUtilsClass.Instance, Obj);
		public static int GetRowsAffected(System.ComponentModel.Component Obj) => GetRowsAffected(TDBAccessUtilsClass.Instance, Obj);
		public static void Execute(System.ComponentModel.Component Obj) => Execute(TDBAccessUtilsClass.Instance, Obj);
		public static void SetLockDebug(System.ComponentModel.Component Obj, bool Value) => SetLockDebug(TDBAccessUtilsClass.Instance, Obj, Value);
		public static void SetAutoCommit(System.ComponentModel.Component Obj, bool Value) => SetAutoCommit(TDBAccessUtilsClass.Instance, Obj, Value);
		public static void SetSQLText(System.ComponentModel.Component Obj, string SQLText, bool LockScanParams, bool LockMacros) => SetSQLText(TDBAccessUtilsClass.Instance, Obj, SQLText, LockScanParams, LockMacros);
	}

	public partial class TDAParams
	{
		protected internal bool FNeedsUpdateItem = true;
		public new TDAParam this[int Index] { get => (TDAParam)get_Items(Index); set => set_Items(Index, value); }
	}

	public partial class TMemData
	{
		/// <summary>Drops the current record from the store only (the server keeps its row).</summary>
		public virtual void RemoveRecord() => DeleteRecord();
	}

	public partial class TMemDataSet
	{
		/// <summary>Whether the current record was changed, inserted or is as read.</summary>
		public virtual TUpdateStatus UpdateStatus() => State == TDataSetState.dsInsert ? TUpdateStatus.usInserted : Modified ? TUpdateStatus.usModified : TUpdateStatus.usUnmodified;
		/// <summary>Gives up the current record's unposted changes.</summary>
		public virtual void RevertRecord() { if (State is TDataSetState.dsEdit or TDataSetState.dsInsert) Cancel(); }
		protected internal virtual void FreeRefComplexFields(IntPtr RecBuf, bool WithBlob) => FIRecordSet.FreeComplexFields(RecBuf, WithBlob);
		protected internal TDataSetState SetTempState(TDataSetState Value)
		{
			var Result = State;
			SetState(Value);
			return Result;
		}
		protected internal void RestoreState(TDataSetState Value) => SetState(Value);
	}

	public abstract partial class TCRCommand
	{
		/// <summary>Gives each :name parameter of SQL the prefix RenamePrefix (quoted text and comments stay).</summary>
		public virtual string ParseSQL(string SQL, TParamDescs Params, bool ReplaceAll, string RenamePrefix)
		{
			if (string.IsNullOrEmpty(RenamePrefix) || SQL == null) return SQL;
			var Result = new System.Text.StringBuilder();
			for (int i = 0; i < SQL.Length; i++)
			{
				char c = SQL[i];
				if (c == '\'' || c == '"')
				{
					int e = SQL.IndexOf(c, i + 1);
					e = e < 0 ? SQL.Length - 1 : e;
					Result.Append(SQL, i, e - i + 1);
					i = e;
				}
				else if (c == ':' && i + 1 < SQL.Length && (char.IsLetter(SQL[i + 1]) || SQL[i + 1] == '_') && (i == 0 || SQL[i - 1] != ':'))
					Result.Append(RenamePrefix.StartsWith(":") ? RenamePrefix : ":" + RenamePrefix);
				else
					Result.Append(c);
			}
			return Result.ToString();
		}
	}

	public partial class TCustomDADataSet
	{
		protected internal string FMasterFields = "", FDetailFields = "";
		/// <summary>The value the server gave the identity column of the row inserted last.</summary>
		protected internal long FLastInsertId;

		public string MasterFields { get => FMasterFields; set => FMasterFields = value ?? ""; }
		public string DetailFields { get => FDetailFields; set => FDetailFields = value ?? ""; }
		protected internal TDataSource FMasterSource;
		/// <summary>The data source of the master dataset (master/detail): DataSource answers it.</summary>
		public TDataSource MasterSource { get => FMasterSource; set => FMasterSource = value; }
		protected internal override TDataSource GetDataSource() => FMasterSource;
		/// <summary>The SQL as the user set it (before the dataset adds its WHERE or ORDER BY).</summary>
		public string BaseSQL => FBaseSQL != "" ? FBaseSQL : SQL.Text;
		public bool ParamCheck { get => FCommand.FParamCheck; set => FCommand.FParamCheck = value; }

		protected internal void CheckIRecordSet()
		{
			if (base.FIRecordSet == null) CreateIRecordSet();
		}
		public TDAParam FindParam(string Value) => Params.FindParam(Value) as TDAParam;
		protected internal virtual bool CanRefreshField(TField Field) => true;

		/// <summary>The key fields of the current record and their values (one value, or an array for several keys).</summary>
		public virtual void GetCurrentKeys(out TField[] KeyFields, out object Values)
		{
			TCRFieldDesc[] Descs = null;
			FDataSetService?.GetKeyFieldDescs(out Descs, false);
			KeyFields = Array.ConvertAll(Descs ?? new TCRFieldDesc[0], d => GetField(d));
			if (KeyFields.Length == 1) { Values = KeyFields[0].Value; return; }
			var All = new object[KeyFields.Length];
			for (int i = 0; i < All.Length; i++) All[i] = KeyFields[i].Value;
			Values = All;
		}
		public bool Locate(TField[] KeyFields, object KeyValues, TLocateOptions Options) =>
			Locate(string.Join(";", Array.ConvertAll(KeyFields, f => f.FieldName)), KeyValues, Options);
		public bool LocateEx(TField[] KeyFields, object KeyValues, TLocateExOptions Options) =>
			Locate(KeyFields, KeyValues, (Options & TLocateExOptions.lxCaseInsensitive) != 0 ? TLocateOptions.loCaseInsensitive : 0);

		/// <summary>Puts a record-set value (the current or, with Old, the old record's) into a parameter.</summary>
		protected internal virtual void AssignFieldValue(TDAParam Param, TFieldDesc FieldDesc, bool Old)
		{
			object Value = null;
			base.FIRecordSet.GetFieldAsVariant((ushort)FieldDesc.FieldNo, Old ? GetOldRecord() : ActiveBuffer(), ref Value);
			Param.Value = Value;
		}
		/// <summary>Gives the parameters the values of the master dataset's fields of the same name.</summary>
		protected internal virtual void SetMasterParams(TDAParams Params)
		{
			var Master = DataSource?.DataSet;
			if (Master == null) return;
			for (int i = 0; i < Params.Count; i++)
			{
				var Field = Master.FindField(Params[i].Name);
				if (Field != null) Params[i].Value = Field.Value;
			}
		}
	}
}

namespace JallaRel.Dac
{
	// Members of the transaction and connection components that the client families' transactions use (ODAC's
	// TOraTransaction, TOraSession), written from their calls.
	public partial class TDATransaction
	{
		protected internal bool FReadOnly;
		/// <summary>The transaction only reads (the families start theirs read-only on the server).</summary>
		public bool ReadOnly { get => FReadOnly; set { CheckInactive(); FReadOnly = value; } }
		/// <summary>Settings that shape a transaction change only while none runs.</summary>
		protected internal void CheckInactive()
		{
			if (Active) throw new EDAError(0, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Units.DAConsts), Units.DAConsts.SInTransaction));
		}
		protected internal virtual void DoAddConnection(TCustomDAConnection Connection) => InternalAddConnection(Connection);
		protected internal virtual void DoRemoveConnection(TCustomDAConnection Connection) => InternalRemoveConnection(Connection);
		protected internal virtual void DoClearConnections()
		{
			while (FConnections.Count > 0) DoRemoveConnection((TCustomDAConnection)FConnections[FConnections.Count - 1]);
		}
		/// <summary>Forgets a prepared (two-phase) state that ended on the server; the families that prepare override it.</summary>
		protected internal virtual void UnPrepareTransaction() { }
	}

	public partial class TCustomDAConnection
	{
		/// <summary>The datasets that use the connection.</summary>
		public TDataSet[] DataSets => FDataSets.ToArray();
	}
}
