using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Units;

namespace JallaRel.Dac
{
	// TCustomDADataSet's members that the DBAccess files call (continues TCustomDADataSet.cs): the dataset runs its
	// SQL through an inner TCustomDASQL (FCommand) on the connection's server command (FICommand), and reads the
	// rows into its record set. Built with the DBAccess unit (TCustomDASQL, TCustomDAConnection, the options).
	public partial class TCustomDADataSet
	{
		protected internal TCustomDASQL FCommand;
		protected internal TCRCommand FICommand;
		protected internal TDADataSetOptions FOptions;
		protected internal TCustomDAConnection FConnection;
		protected internal TDATransaction FTransaction, FUpdateTransaction;
		protected internal TCustomDAUpdateSQL FUpdateObject;
		protected internal string FBaseSQL = "";
		protected internal string FKeyFields = "", FOldKeyFields = "", FOldTableName = "", FUpdatingTable = "";
		protected internal char FLeftQuote = '"', FRightQuote = '"';
		protected internal bool FDebug, FFetchAll, FAutoCommit = true, FDMLRefresh, FUniDirectional, FReadOnly, FLocalUpdate, FCachedUpdates;
		protected internal int FFetchRows = 25;
		protected internal bool FInCacheProcessing, FInDeferredPost, FNeedAddRef, FLocalConstraints, FNumberRange, FCacheCalcFields;
		protected internal nint FNewCacheRecBuf, FOldCacheRecBuf, FOldDeferredPostBuf;
		protected internal TTimer FDetailRefreshTimer;
		protected internal int FConnectionCount;
		protected internal TUpdateRecordEvent FOnUpdateRecord;

		public TStrings SQL { get => FCommand.SQL; set => FCommand.SQL = value; }
		public TDAParams Params { get => FCommand.Params; set => FCommand.Params = value; }
		public TMacros Macros { get => FCommand.FMacros; set => FCommand.FMacros.Assign(value); }
		public int RowsAffected => FCommand.RowsAffected;
		public TCustomDAConnection Connection { get => FConnection; set => FConnection = value; }
		public TDATransaction Transaction { get => FTransaction; set => FTransaction = value; }
		public TDADataSetOptions Options => FOptions;
		public TCustomDAUpdateSQL UpdateObject
		{
			get => FUpdateObject;
			set
			{
				if (FUpdateObject == value) return;
				var Old = FUpdateObject;
				FUpdateObject = value;
				if (Old != null && Old.DataSet == this) Old.DataSet = null;
				if (value != null) value.DataSet = this;
			}
		}
		public bool Debug { get => FDebug; set => FDebug = value; }
		public bool FetchAll { get => FFetchAll; set => FFetchAll = value; }
		public int FetchRows { get => FFetchRows; set => FFetchRows = value; }
		public bool AutoCommit { get => FAutoCommit; set => FAutoCommit = value; }
		public bool DMLRefresh { get => FDMLRefresh; set => FDMLRefresh = value; }
		public string KeyFields { get => FKeyFields; set => FKeyFields = value ?? ""; }
		public bool UniDirectional { get => FUniDirectional; set => FUniDirectional = value; }
		public bool ReadOnly { get => FReadOnly; set => FReadOnly = value; }
		public bool LocalUpdate { get => FLocalUpdate; set => FLocalUpdate = value; }
		public bool CachedUpdates { get => FCachedUpdates; set => FCachedUpdates = value; }
		public string UpdatingTable { get => FUpdatingTable; set => FUpdatingTable = value ?? ""; }
		public nint NewCacheRecBuf => FNewCacheRecBuf;
		public nint OldCacheRecBuf => FOldCacheRecBuf;
		public nint OldDeferredPostBuf => FOldDeferredPostBuf;
		public TUpdateRecordEvent OnUpdateRecord { get => FOnUpdateRecord; set => FOnUpdateRecord = value; }
		protected internal TUpdateErrorEvent FOnUpdateError;
		public TUpdateErrorEvent OnUpdateError { get => FOnUpdateError; set => FOnUpdateError = value; }
		protected internal TBeforeFetchEvent FBeforeFetch;
		protected internal TAfterFetchEvent FAfterFetch;
		/// <summary>Run before and after each block of rows the dataset fetches.</summary>
		public TBeforeFetchEvent BeforeFetch { get => FBeforeFetch; set => FBeforeFetch = value; }
		public TAfterFetchEvent AfterFetch { get => FAfterFetch; set => FAfterFetch = value; }
		protected internal int FCommandTimeout;
		/// <summary>Seconds a statement may run on the server (0: no limit); the families pass it to their commands.</summary>
		public virtual int CommandTimeout { get => FCommandTimeout; set => FCommandTimeout = value; }

		/// <summary>The SQL as it runs: macros expanded.</summary>
		public string FinalSQL => FCommand.FinalSQL;
		/// <summary>The tables of the query (from the record set).</summary>
		public TCRTablesInfo TablesInfo => GetTablesInfo();
		protected internal virtual TCRTablesInfo GetTablesInfo() => (FIRecordSet as TCRRecordSet)?.FTablesInfo;
		/// <summary>True when the statement returns rows.</summary>
		public virtual bool IsQuery => FICommand != null && FICommand.GetCursorState() != TCursorState.csInactive;
		public virtual bool Prepared => FICommand != null && FICommand.GetPrepared();
		public virtual bool Fetched() => FIRecordSet != null && FIRecordSet.Eof;

		/// <summary>The connection the dataset runs on: its own, else the one of its transaction.</summary>
		protected internal virtual TCustomDAConnection UsedConnection() => FConnection ?? FTransaction?.DefaultConnection;
		protected internal virtual TDATransaction UsedTransaction() => FTransaction ?? UsedConnection()?.DefaultTransaction;
		protected internal virtual TDATransaction UsedUpdateTransaction() => FUpdateTransaction ?? UsedTransaction();

		/// <summary>Opens the connection for a statement (counted, so nested statements share it).</summary>
		protected internal virtual void BeginConnection(bool NoConnectCheck = true)
		{
			var Conn = UsedConnection();
			if (Conn == null) throw new EDAError(0, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), DAConsts.SConnectionNotDefined));
			if (!Conn.Connected) Conn.Connected = true;
			FConnectionCount++;
		}

		protected internal virtual void EndConnection()
		{
			if (FConnectionCount > 0) FConnectionCount--;
		}

		public virtual void Execute()
		{
			BeginConnection();
			try { FCommand.Execute(); }
			finally { EndConnection(); }
		}

		public virtual void UnPrepare() => FCommand.UnPrepare();
		public virtual void Disconnect() => Close();
		protected internal virtual void AssembleSQL() => FCommand.AssembleSQL();
		protected internal virtual void ScanMacros(object Sender) => FCommand.FMacros.Scan(FCommand.FSQL.Text);

		/// <summary>Adds a condition to the WHERE clause of SQL (ANDed with one that is there).</summary>
		public virtual string SQLAddWhere(string SQL, string Condition) => DBAccess._AddWhere(SQL, Condition, TParser.ParserClass2.Instance, false);
		public virtual string SQLGetWhere(string SQL) => DBAccess._GetWhere(SQL, TParser.ParserClass2.Instance, false);

		public TField GetField(TFieldDesc FieldDesc) => FieldDesc == null ? null : FindField(FieldDesc.Name);
		public override TFieldDesc GetFieldDesc(TField Field) => Field == null ? null : FIRecordSet.FindField(Field.FieldName);
		public virtual TFieldDesc GetFieldDesc(string FieldName) => FIRecordSet.FindField(FieldName);
		/// <summary>The record before the edit (the cache's old buffer while updates are applied).</summary>
		protected internal virtual nint GetOldRecord() => FInCacheProcessing ? FOldCacheRecBuf : ActiveBuffer();

		public virtual void ApplyUpdates() => CheckBrowseMode();
		public virtual void CommitUpdates() { }

		protected internal void CheckRefreshDetailTimer()
		{
			if (FDetailRefreshTimer == null) FDetailRefreshTimer = new TTimer(this);
		}

		/// <summary>Keeps a detail row only when it belongs to the master's current row (local master/detail).</summary>
		protected internal virtual bool LocalDetailFilter(nint RecBuf) => true;
	}
}
