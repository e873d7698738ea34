using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// Members of the DBAccess classes that TDBAccessUtils (which reaches into them for the client families) and the
	// DAScript/DALoader/DADump units use and no copy declares, written from those callers.
	public partial class TDATransaction { protected internal bool FDesignCreate; }
	public partial class TDAMetaData { protected internal bool FDesignCreate; }
	public partial class TCRDataSource { protected internal bool FDesignCreate; }
	public partial class TCustomDASQL { protected internal bool FLockScanParams; }

	public abstract partial class TCRConnection
	{
		protected internal bool FAutoCommit = true, FDebug, FDisconnectedMode, Disposed_;
		public bool AutoCommit { get => FAutoCommit; set => FAutoCommit = value; }
		public bool Debug { get => FDebug; set => FDebug = value; }
	}

	public abstract partial class TCRCommand
	{
		protected internal bool FExecuting, FAutoCommit = true;
		public string SQL { get => GetSQL(); set => SetSQL(value); }
		public TParamDescs Params => FParams;
		/// <summary>True while the statement runs.</summary>
		public bool Executing() => FExecuting;
		public virtual void ClearParams() { while (FParams.Count > 0) DeleteParam(FParams.Count - 1); }
	}

	public abstract partial class TCRRecordSet
	{
		/// <summary>Adds the attribute fields of an object field (the families with object types override it).</summary>
		protected internal virtual void InitObjectFields(TObjectType ObjectType, TFieldDesc Parent) { }
		/// <summary>Reads the next block of rows from the server; false when there are no more (the families fetch).</summary>
		protected internal virtual bool InternalFetch() => false;
	}

	public partial class TCustomDAConnection
	{
		/// <summary>The connection's own transaction (the name the client families use).</summary>
		protected internal TDATransaction FInternalTransaction { get => FInternalDefTransaction; set => FInternalDefTransaction = value; }
	}

	public partial class TDASQLGenerator
	{
		protected internal TDADataSetService FOwner => FDataSetService;
	}

	public partial class TDBAccessUtils
	{
		public class __n3be3c5c1dc3c5f452da7413a : TDBAccessUtilsClass { public static __n3be3c5c1dc3c5f452da7413a __nb235c1e93c71e7796b98d39c = new __n3be3c5c1dc3c5f452da7413a(); }
	}

	public partial class TPoolingOptions
	{
		public int MinPoolSize { get; set; }
		public int MaxPoolSize { get; set; } = 100;
		/// <summary>Milliseconds a pooled connection lives (0: no limit).</summary>
		public int ConnectionLifetime { get; set; }
		/// <summary>The pool checks its connections in the background.</summary>
		public bool Validate { get; set; }
		protected internal override void AssignTo(MarshalByRefObject Dest)
		{
			if (Dest is TPoolingOptions D)
			{
				D.MinPoolSize = MinPoolSize; D.MaxPoolSize = MaxPoolSize; D.ConnectionLifetime = ConnectionLifetime; D.Validate = Validate;
			}
			else base.AssignTo(Dest);
		}
	}

	public partial class TCustomDAUpdateSQL
	{
		protected internal bool FDesignCreate;
		readonly TStrings[] FSQLText = new TStrings[Enum.GetValues(typeof(TStatementType)).Length];
		readonly Component[] FObjects = new Component[Enum.GetValues(typeof(TStatementType)).Length];
		/// <summary>The SQL run for one kind of update (insert, update, delete, lock, refresh ...).</summary>
		protected internal virtual TStrings GetSQLIndex(sbyte Index) => FSQLText[Index] ??= new TStringList();
		/// <summary>The component (a query or SQL) that runs one kind of update instead of this object's SQL, if any.</summary>
		protected internal virtual Component GetObjectIndex(sbyte Index) => FObjects[Index];
		protected internal virtual void SetObjectIndex(sbyte Index, Component Value) => FObjects[Index] = Value;
		public TStrings InsertSQL { get => GetSQLIndex((sbyte)TStatementType.stInsert); set => GetSQLIndex((sbyte)TStatementType.stInsert).Assign(value); }
		public TStrings ModifySQL { get => GetSQLIndex((sbyte)TStatementType.stUpdate); set => GetSQLIndex((sbyte)TStatementType.stUpdate).Assign(value); }
		public TStrings DeleteSQL { get => GetSQLIndex((sbyte)TStatementType.stDelete); set => GetSQLIndex((sbyte)TStatementType.stDelete).Assign(value); }
		public TStrings LockSQL { get => GetSQLIndex((sbyte)TStatementType.stLock); set => GetSQLIndex((sbyte)TStatementType.stLock).Assign(value); }
		protected internal TCustomDADataSet FDataSet;
		/// <summary>The dataset whose changes these statements apply; kept in step with the dataset's UpdateObject.</summary>
		public TCustomDADataSet DataSet
		{
			get => FDataSet;
			set
			{
				if (FDataSet == value) return;
				var Old = FDataSet;
				FDataSet = value;
				if (Old != null && Old.UpdateObject == this) Old.UpdateObject = null;
				if (value != null) value.UpdateObject = this;
			}
		}
		public TStrings RefreshSQL { get => GetSQLIndex((sbyte)TStatementType.stRefresh); set => GetSQLIndex((sbyte)TStatementType.stRefresh).Assign(value); }
	}

	public partial class TCustomDADataSet
	{
		protected internal bool FDesignCreate, FLockDebug;
		protected internal TLockMode FLockMode;
		protected internal TCRCursor FCursor;
		protected internal int FRowsAffected;
		protected internal readonly TStrings[] FUpdateSQL = Array.ConvertAll(new TStrings[Enum.GetValues(typeof(TStatementType)).Length], _ => (TStrings)new TStringList());

		/// <summary>The record set and service as the DBAccess unit types them (a server record set, the DA service).</summary>
		protected internal new TCRRecordSet FIRecordSet { get => base.FIRecordSet as TCRRecordSet; set => base.FIRecordSet = value; }
		protected internal new TDADataSetService FDataSetService { get => base.FDataSetService as TDADataSetService; set => base.FDataSetService = value; }

		public TLockMode LockMode { get => FLockMode; set => FLockMode = value; }
		/// <summary>A cursor the dataset reads its rows from (a REF CURSOR of a stored procedure).</summary>
		public TCRCursor Cursor { get => FCursor; set => FCursor = value; }
		/// <summary>The dataset's own SQL for one kind of update (SQLInsert, SQLUpdate ...).</summary>
		protected internal virtual TStrings GetUpdateSQLIndex(sbyte Index) => FUpdateSQL[Index];
		public TStrings SQLInsert { get => GetUpdateSQLIndex((sbyte)TStatementType.stInsert); set => GetUpdateSQLIndex((sbyte)TStatementType.stInsert).Assign(value); }
		public TStrings SQLUpdate { get => GetUpdateSQLIndex((sbyte)TStatementType.stUpdate); set => GetUpdateSQLIndex((sbyte)TStatementType.stUpdate).Assign(value); }
		public TStrings SQLDelete { get => GetUpdateSQLIndex((sbyte)TStatementType.stDelete); set => GetUpdateSQLIndex((sbyte)TStatementType.stDelete).Assign(value); }
		public TStrings SQLLock { get => GetUpdateSQLIndex((sbyte)TStatementType.stLock); set => GetUpdateSQLIndex((sbyte)TStatementType.stLock).Assign(value); }
		public TStrings SQLRefresh { get => GetUpdateSQLIndex((sbyte)TStatementType.stRefresh); set => GetUpdateSQLIndex((sbyte)TStatementType.stRefresh).Assign(value); }

		protected internal void CheckDataSetService()
		{
			if (FDataSetService == null) SetDataSetService(CreateDataSetService());
		}
		/// <summary>Makes SQL that calls a stored procedure through the server command.</summary>
		protected internal virtual void InternalCreateProcCall(string Name, bool NeedDescribe, bool IsQuery)
		{
			BeginConnection();
			try { SQL.Text = FICommand.CreateProcCall(Name, NeedDescribe, IsQuery); }
			finally { EndConnection(); }
		}
		/// <summary>Opens the dataset quietly (no debug, no fetch-all) for a look at its result; Restore puts it back.</summary>
		protected internal virtual void QuickOpen(ref TQuickOpenInfo Info, bool Refresh)
		{
			Info.OldActive = Active; Info.OldDebug = Debug; Info.OldFetchAll = FetchAll; Info.OldFetchRows = FetchRows;
			Debug = false;
			if (Refresh || !Active) { Close(); Open(); }
		}
		protected internal virtual void Restore(TQuickOpenInfo Info, bool RestoreActive)
		{
			Debug = Info.OldDebug; FetchAll = Info.OldFetchAll; FetchRows = Info.OldFetchRows;
			if (RestoreActive && !Info.OldActive) Close();
		}
	}
}
