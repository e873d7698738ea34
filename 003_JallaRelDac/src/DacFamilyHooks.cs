using System;
using System.Collections.Generic;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Units;

namespace JallaRel.Dac.Units
{
	public sealed partial class DBAccess
	{
		// The WHERE helpers as the client families call them, with their dialect's SELECT and WHERE lexem codes; the
		// parser of the class given finds its own codes, so these are not needed here.
		public static string _AddWhere(string SQL, string Condition, TParser.__n73a5d83052b67db37e7d5dc5 ParserClass, bool OmitComment, int SelectLexem, int WhereLexem) =>
			_AddWhere(SQL, Condition, ParserClass, OmitComment);
		public static string _SetWhere(string SQL, string Condition, TParser.__n73a5d83052b67db37e7d5dc5 ParserClass, bool OmitComment, int SelectLexem, int WhereLexem) =>
			_SetWhere(SQL, Condition, ParserClass, OmitComment);
	}
}

namespace JallaRel.Dac
{
	// The virtuals of the CRAccess, CRConnectionPool, MemData and DBAccess classes that the client families (IbDac,
	// MyDAC, ODAC, SDAC) override, written from those overrides and from the 003 callers. Destroy is the Delphi
	// destructor the families override: Free/Dispose runs it first, then the base's own clean-up.

	/// <summary>Pointer to a record block header of a record store (MemData): two 16-bit counts, then the previous and the next block.</summary>
	[TUnitName("JallaRel.Dac.MemData")]
	public struct PBlockHeader
	{
		readonly IntPtr p;
		PBlockHeader(IntPtr p) { this.p = p; }
		public static explicit operator PBlockHeader(IntPtr v) => new PBlockHeader(v);
		public static explicit operator IntPtr(PBlockHeader v) => v.p;
		public PBlockHeader Prev { get => new PBlockHeader(System.Runtime.InteropServices.Marshal.ReadIntPtr(p, 4)); set => System.Runtime.InteropServices.Marshal.WriteIntPtr(p, 4, value.p); }
		public PBlockHeader Next { get => new PBlockHeader(System.Runtime.InteropServices.Marshal.ReadIntPtr(p, 4 + IntPtr.Size)); set => System.Runtime.InteropServices.Marshal.WriteIntPtr(p, 4 + IntPtr.Size, value.p); }
	}

	public partial class TSharedObject { public virtual void Destroy() { } }
	public abstract partial class TData { public virtual void Destroy() { } }
	public partial class TParamDesc { public virtual void Destroy() { } }
	public partial class TCRTransaction { public virtual void Destroy() { } }
	public abstract partial class TCRConnectionPool { public virtual void Destroy() { } }
	public partial class TCustomDASQLMonitor { public virtual void Destroy() { } }

	public abstract partial class TCRCommand
	{
		public virtual void Destroy() { }
		/// <summary>The class of the command's parameter descriptions (the families return their own).</summary>
		public virtual TParamDesc.TParamDescClass GetParamDescType() => TParamDesc.MetaTParamDesc.Instance;
	}

	public abstract partial class TCRConnection
	{
		public virtual void Destroy() { }
		public virtual void StartTransaction() => FInternalTransaction?.StartTransaction();
		public virtual void Commit() => FInternalTransaction?.Commit();
		public virtual void Rollback() => FInternalTransaction?.Rollback();
		/// <summary>Hands a server error to the owner's handler (OnError), which may clear Fail.</summary>
		protected internal virtual void DoError(Exception E, ref bool Fail)
		{
			bool Reconnect = false, Reexecute = false;
			TConnLostCause Cause = default;
			FOnError?.Invoke(E, ref Fail, ref Reconnect, ref Reexecute, 0, ref Cause);
		}
		public virtual string GetServerVersion() => "";
		public virtual string GetClientVersion() => "";
		protected internal virtual TCRTransaction.MetaTCRTransaction GetTransactionClass() => TCRTransaction.MetaTCRTransaction.Instance;
		protected internal virtual void Enlist(ICRTransactionSC MTSTransaction) => throw new NotSupportedException();
		protected internal virtual void UnEnlist(ICRTransactionSC MTSTransaction) => throw new NotSupportedException();
	}

	public partial class TMemData
	{
		/// <summary>Compares one sort column of two records: below 0, 0 or above 0 (reversed for a descending column).</summary>
		public virtual int CompareFields(IntPtr RecBuf1, IntPtr RecBuf2, TSortColumn SortColumn)
		{
			object X = null, Y = null;
			GetFieldAsVariant(SortColumn.FieldDesc.FieldNo, RecBuf1, ref X);
			GetFieldAsVariant(SortColumn.FieldDesc.FieldNo, RecBuf2, ref Y);
			int Result;
			if (X is string SX && Y is string SY)
				Result = SortColumn.CaseSensitive ? InternalWStrComp(SX, SY, 0) : InternalAnsiCompareText(SX, SY, TLocateExOptions.lxCaseInsensitive);
			else
				Result = Compare(X, Y);
			return SortColumn.DescendingOrder ? -Result : Result;
		}
		protected internal virtual int InternalAnsiCompareText(string Value1, string Value2, TLocateExOptions Options) =>
			string.Compare(Value1, Value2, StringComparison.CurrentCultureIgnoreCase);
		protected internal virtual int InternalWStrComp(string Value1, string Value2, TLocateExOptions Options) =>
			string.Compare(Value1, Value2, (Options & TLocateExOptions.lxCaseInsensitive) != 0 ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
		/// <summary>Compares Value2 only as far as Value1 goes (a partial-key match).</summary>
		protected internal virtual int InternalWStrLComp(string Value1, string Value2, TLocateExOptions Options) =>
			InternalWStrComp(Value1, Value2.Length > Value1.Length ? Value2.Substring(0, Value1.Length) : Value2, Options);
	}


	/// <summary>
	/// Reads the server's catalogue (tables, columns, procedures ...) through a record set of the family's connection:
	/// GetMetaData names a kind and its restrictions (name=value lines); each kind's query fills FRecordSet.
	/// </summary>
	public abstract partial class TCRMetaData
	{
		protected internal TCRRecordSet FRecordSet;
		internal static readonly string[] Kinds = { "Columns", "Constraints", "IndexColumns", "Indexes", "MetaDataKinds", "ProcedureParameters", "Procedures", "Restrictions", "Tables" };

		protected TCRMetaData() { FRecordSet = CreateRecordSet(); }
		public virtual void Destroy() => FRecordSet?.Free();
		/// <summary>The record set the catalogue queries run through (the families make theirs).</summary>
		protected internal virtual TCRRecordSet CreateRecordSet() => null;

		public virtual TData GetMetaData(TCRConnection Connection, TCRTransaction Transaction, string MetaDataKind, TStrings Restrictions)
		{
			FRecordSet.Close();
			FRecordSet.SetConnection(Connection);
			FRecordSet.SetTransaction(Transaction);
			return InternalGetMetaData((MetaDataKind ?? "").Trim().ToLowerInvariant(), Restrictions);
		}

		protected internal virtual TData InternalGetMetaData(string MetaDataKind, TStrings Restrictions)
		{
			switch (MetaDataKind)
			{
				case "tables": return GetTables(Restrictions);
				case "columns": return GetColumns(Restrictions);
				case "procedures": return GetProcedures(Restrictions);
				case "procedureparameters": return GetProcedureParameters(Restrictions);
				case "indexes": return GetIndexes(Restrictions);
				case "indexcolumns": return GetIndexColumns(Restrictions);
				case "constraints": return GetConstraints(Restrictions);
				case "datatypes": return GetDataTypes(Restrictions);
				case "users": return GetUsers(Restrictions);
				case "userdefinedtypes": return GetUDTs(Restrictions);
				case "packages": return GetPackages(Restrictions);
				default: throw new EDAError(0, "Unsupported metadata kind: " + MetaDataKind);
			}
		}

		protected internal virtual void InternalGetMetaDataKindsList(TStringList List)
		{
			List.Clear();
			foreach (var k in Kinds) List.Add(k);
		}

		protected internal virtual void InternalGetRestrictionsList(TStringList List, string MetaDataKind)
		{
			List.Clear();
			string[] r = MetaDataKind switch
			{
				"tables" => new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" },
				"columns" => new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME" },
				"procedures" => new[] { "PROCEDURE_CATALOG", "PROCEDURE_SCHEMA", "PROCEDURE_NAME", "PROCEDURE_TYPE" },
				"procedureparameters" => new[] { "PROCEDURE_CATALOG", "PROCEDURE_SCHEMA", "PROCEDURE_NAME", "PARAMETER_NAME" },
				"indexes" => new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "INDEX_NAME" },
				"indexcolumns" => new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "INDEX_NAME" },
				"constraints" => new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "CONSTRAINT_NAME", "CONSTRAINT_TYPE" },
				_ => new string[0]
			};
			foreach (var s in r) List.Add(s);
		}

		// Each kind's query; a family answers the kinds its server has.
		protected internal virtual TData GetTables(TStrings Restrictions) => Unsupported("Tables");
		protected internal virtual TData GetColumns(TStrings Restrictions) => Unsupported("Columns");
		protected internal virtual TData GetProcedures(TStrings Restrictions) => Unsupported("Procedures");
		protected internal virtual TData GetProcedureParameters(TStrings Restrictions) => Unsupported("ProcedureParameters");
		protected internal virtual TData GetIndexes(TStrings Restrictions) => Unsupported("Indexes");
		protected internal virtual TData GetIndexColumns(TStrings Restrictions) => Unsupported("IndexColumns");
		protected internal virtual TData GetConstraints(TStrings Restrictions) => Unsupported("Constraints");
		protected internal virtual TData GetDataTypes(TStrings Restrictions) => Unsupported("DataTypes");
		protected internal virtual TData GetUsers(TStrings Restrictions) => Unsupported("Users");
		protected internal virtual TData GetUDTs(TStrings Restrictions) => Unsupported("UserDefinedTypes");
		protected internal virtual TData GetPackages(TStrings Restrictions) => Unsupported("Packages");
		static TData Unsupported(string Kind) => throw new EDAError(0, "Unsupported metadata kind: " + Kind);

		/// <summary>Adds "Name = 'Value'" to a WHERE text (ANDed); with no value, "Name IS NULL" when AddNull.</summary>
		protected internal void AddWhere(ref string Where, string Name, string Value, bool AddNull)
		{
			string Cond = Value != "" ? Name + " = '" + Value.Replace("'", "''") + "'" : AddNull ? Name + " IS NULL" : "";
			if (Cond == "") return;
			if (Where != "") Where += " AND ";
			Where += Cond;
		}

		/// <summary>Which of AllTypes a comma-separated list names (all of them when the list is empty).</summary>
		protected internal bool[] ParseTypes(string ObjectTypes, string[] AllTypes)
		{
			var Result = new bool[AllTypes.Length];
			var Named = ObjectTypes.Split(',');
			for (int i = 0; i < AllTypes.Length; i++)
				Result[i] = ObjectTypes.Trim() == "" || Array.Exists(Named, n => string.Equals(n.Trim(), AllTypes[i], StringComparison.OrdinalIgnoreCase));
			return Result;
		}
	}

	public partial class TCRTableInfo
	{
		public virtual char LeftQuote() => '"';
		public virtual char RightQuote() => '"';
		public virtual bool IsQuoted(string Value) =>
			Value != null && Value.Length > 1 && Value[0] == LeftQuote() && Value[Value.Length - 1] == RightQuote();
	}

	public partial class TCRConnectionPoolManager
	{
		/// <summary>Makes the pool of one set of connection parameters (the families make their own kind).</summary>
		protected internal virtual TCRConnectionPool CreateCRConnectionPool(TCRConnectionParameters ConnectionParameters) =>
			throw new NotSupportedException(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SOperationNotSupported));

		/// <summary>A connection from the pool of these parameters; the pool is made on first use.</summary>
		protected internal virtual TCRConnection InternalGetConnection(TCRConnectionParameters ConnectionParameters)
		{
			TCRConnectionPool Pool = null;
			FLockList.Enter();
			try
			{
				for (int i = 0; i < FPools.Count; i++)
					if (((TCRConnectionPool)FPools[i]).FConnectionParameters.Equals(ConnectionParameters)) { Pool = (TCRConnectionPool)FPools[i]; break; }
				if (Pool == null)
				{
					Pool = CreateCRConnectionPool(ConnectionParameters);
					FPools.Add(Pool);
				}
			}
			finally { FLockList.Leave(); }
			return InternalCheckConnection(Pool.GetConnection()) ?? Pool.GetConnection();
		}

		/// <summary>Empties every pool.</summary>
		protected internal virtual void InternalClear()
		{
			FLockList.Enter();
			try { for (int i = 0; i < FPools.Count; i++) ((TCRConnectionPool)FPools[i]).Clear(); }
			finally { FLockList.Leave(); }
		}
	}

	public abstract partial class TCRLocalConnectionPool
	{
		readonly Stack<TCRConnection> FIdle = new Stack<TCRConnection>();

		/// <summary>Opens a new server connection for the pool's parameters.</summary>
		protected internal abstract TCRConnection CreateNewConnector();

		public TCRConnectionParameters ConnectionParameters => FConnectionParameters;

		/// <summary>An idle, still valid connection of the pool, else a new one.</summary>
		public override TCRConnection GetConnection()
		{
			TCRConnection Result = null;
			lock (FIdle)
				while (Result == null && FIdle.Count > 0)
				{
					Result = FIdle.Pop();
					if (!Result.IsValid) { Result.Free(); Result = null; }
				}
			Result ??= CreateNewConnector();
			Result.Pool = this;
			return Result;
		}

		/// <summary>Keeps a returned connection while it is valid and the pool has room (MaxPoolSize), else frees it.</summary>
		protected internal override void InternalPutConnection(TCRConnection CRConnection)
		{
			lock (FIdle)
				if (CRConnection.IsValid && (FConnectionParameters.MaxPoolSize <= 0 || FIdle.Count < FConnectionParameters.MaxPoolSize))
				{
					FIdle.Push(CRConnection);
					return;
				}
			CRConnection.Free();
		}

		protected internal override void Clear()
		{
			lock (FIdle)
				while (FIdle.Count > 0) FIdle.Pop().Free();
		}
	}

	public partial class TCustomDAConnection
	{
		public virtual void GetTableNames(TStrings List) => GetTableNames(List, false);
		public virtual void GetStoredProcNames(TStrings List) => GetStoredProcNames(List, false);
		protected internal virtual bool IsFatalError(EDAError E) => E.IsFatalError();
		protected internal virtual bool IsKeyViolation(EDAError E) => E.IsKeyViolation();
		/// <summary>Starts the transaction of the default transaction component.</summary>
		protected internal virtual void InternalStartTransaction() => DefaultTransaction.StartTransaction();
		/// <summary>True when open work is committed (not rolled back) on disconnect.</summary>
		protected internal virtual bool CommitOnDisconnect() => true;
		protected internal virtual bool IsCaseSensitive() => false;
	}

	public partial class TCustomDAUpdateSQL
	{
		/// <summary>The dataset and SQL classes the update statements run through (the families return their own).</summary>
		protected internal virtual TCustomDADataSet.MetaTCustomDADataSet DataSetClass() => TCustomDADataSet.MetaTCustomDADataSet.Instance;
		protected internal virtual TCustomDASQL.MetaTCustomDASQL SQLClass() => TCustomDASQL.MetaTCustomDASQL.Instance;
	}

	public partial class TCustomDASQL
	{
		/// <summary>Copies a component parameter into the server command's description and back.</summary>
		protected internal virtual void AssignParamDesc(TDAParam Param, TParamDesc ParamDesc)
		{
			ParamDesc.SetName(Param.Name);
			ParamDesc.SetParamType((TParamDirection)Param.ParamType);
			ParamDesc.SetValue(Param.Value);
		}
		protected internal virtual void AssignParam(TParamDesc ParamDesc, TDAParam Param) => Param.Value = ParamDesc.GetValue();
		protected internal virtual void AssignParamValue(TParamDesc ParamDesc, TDAParam Param) => ParamDesc.SetValue(Param.Value);
		/// <summary>True when the stored procedure call must be built again before it runs.</summary>
		protected internal virtual bool NeedRecreateProcCall() => false;
	}

	// The class references the families' connections return (GetIConnectionClass and the others): a class given
	// by its type (typeof(TGDSConnection) converts), which makes instances of it and asks that class's own class
	// reference what it knows.
	public class TCRConnectionClass : TCRConnection.MetaClass
	{
		public TCRConnectionClass(Type t) { FInstanceTypeHandle = t.TypeHandle; }
		public static implicit operator TCRConnectionClass(Type t) => t == null ? null : new TCRConnectionClass(t);
	}
	public class TCRCommandClass : TCRCommand.MetaClass
	{
		public TCRCommandClass(Type t) { FInstanceTypeHandle = t.TypeHandle; }
		public static implicit operator TCRCommandClass(Type t) => t == null ? null : new TCRCommandClass(t);
		public override TCRTableInfo.TCRTableInfoClass GetTableInfoClass() =>
			Borland.Delphi.Units.System.MetaOf(InstanceType()) is TCRCommand.CommandInfoProvider p && !(p is TCRCommandClass) ? p.GetTableInfoClass() : base.GetTableInfoClass();
	}
	public class TCRRecordSetClass : TCRRecordSet.MetaClass
	{
		public TCRRecordSetClass(Type t) { FInstanceTypeHandle = t.TypeHandle; }
		public static implicit operator TCRRecordSetClass(Type t) => t == null ? null : new TCRRecordSetClass(t);
	}
	public class TCustomDASQLMonitorClass : TCustomDASQLMonitor.Meta
	{
		public TCustomDASQLMonitorClass(Type t) { FInstanceTypeHandle = t.TypeHandle; }
		public static implicit operator TCustomDASQLMonitorClass(Type t) => t == null ? null : new TCustomDASQLMonitorClass(t);
	}
	public partial class TCustomConnectDialog
	{
		public class TCustomConnectDialogClass : JallaRel.Dac.TCustomConnectDialogClass
		{
			public TCustomConnectDialogClass() { }
			public TCustomConnectDialogClass(Type t) : base(t) { }
			public static implicit operator TCustomConnectDialogClass(Type t) => t == null ? null : new TCustomConnectDialogClass(t);
			// The dialog's class reference, the parent a product's connect dialog chains its own to.
			public static TCustomConnectDialogClass fContainer = new TCustomConnectDialogClass(typeof(TCustomConnectDialog));
		}
	}
}
