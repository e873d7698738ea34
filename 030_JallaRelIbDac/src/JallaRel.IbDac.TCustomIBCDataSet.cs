/*
 * Adapts the generic data-access dataset to a GDS record set and command, binding them to an
 * explicit or default transaction and bracketing server work with BeginConnection and
 * EndConnection. Helper queries (record count, generator values, default values, server-evaluated
 * defaults) all run on the shared update query: each switches it to UsedTransaction, executes, and
 * restores GetUpdateTransaction in a finally block. Row locking pairs Lock with Unlock, using
 * either a transaction that Lock starts itself or a named savepoint, and the edit, post, delete
 * and cancel overrides decide when each runs from LockMode. Key fields come from KeyFields, from a
 * detected identity field, or from the primary-key catalog. The resolved TField list lives in
 * FKeyFieldArray, which InternalOpen fills and InternalClose empties, and the computed key and
 * data descriptors are cached in FCachedKeyAndDataFields until SetKeyFields clears them.
 */
using System;
using Borland.Delphi;
using System.ComponentModel;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace JallaRel.IbDac
{
	[TUnitNameAttribute("JallaRel.IbDac.IBC")]
	public partial class TCustomIBCDataSet : TCustomDADataSet
	{
		/// <summary>
		/// When set, the next DoAfterScroll resynchronizes the cursor before the base scroll
		/// handling runs, then clears the flag.
		/// </summary>
		internal bool FFetchCanceled;
		/// <summary>
		/// Trimmed key field list, changed only through SetKeyFields; FillKeyFieldArray resolves it
		/// to TField objects when the dataset opens or when it changes while active.
		/// </summary>
		internal string FKeyFields;
		/// <summary>
		/// Decides when rows are locked: lmLockImmediate locks in InternalBeforeEdit, lmLockDelayed
		/// locks in PerformUpdate, and any mode other than lmNone locks in PerformDelete.
		/// </summary>
		internal TLockMode FLockMode;
		/// <summary>
		/// True when Lock had to start the update transaction itself, so Unlock rolls back that
		/// whole transaction instead of a savepoint; CheckUpdateQuery copies it onto the update
		/// query.
		/// </summary>
		internal bool IsLockTrStart;
		/// <summary>
		/// Set by Lock after InternalLock returns; Unlock does nothing unless it is set, so
		/// repeated Unlock calls are harmless.
		/// </summary>
		internal bool Locked;
		/// <summary>
		/// Defaults to gmPost in the constructor; gmInsert fetches the generator value in
		/// InternalInsert, gmPost fetches it in PerformAppend.
		/// </summary>
		internal TGeneratorMode FGeneratorMode;
		/// <summary>
		/// Stored trimmed; NormalizeStrValue adapts it to the SQL dialect before it is placed in
		/// the GEN_ID call.
		/// </summary>
		internal string FKeyGenerator;
		/// <summary>
		/// Increment passed as the second GEN_ID argument; the constructor sets it to 1.
		/// </summary>
		internal int FGeneratorStep;
		internal bool FDMLRefresh;
		/// <summary>
		/// Typed view of the record set assigned in SetIRecordSet; null whenever the assigned
		/// record set is not a TGDSRecordSet.
		/// </summary>
		protected internal TGDSRecordSet FIRecordSet;
		/// <summary>
		/// Command of FIRecordSet, refreshed in SetIRecordSet together with it and nulled when the
		/// record set is not a TGDSRecordSet.
		/// </summary>
		protected internal TGDSCommand FICommand;
		/// <summary>
		/// Computed in InternalOpen; GetCanModify uses it when no custom insert, update or delete
		/// SQL is present.
		/// </summary>
		protected internal bool FIsAnyFieldDescCanBeModified;
		/// <summary>
		/// Resolved key fields, emptied in InternalClose; element 0 is the field that receives
		/// generator values and is made non-required when a KeyGenerator is set.
		/// </summary>
		protected internal TField[] FKeyFieldArray;

		/// <summary>
		/// Property identifiers passed to GetProp and SetProp on the record set and command
		/// objects.
		/// </summary>
		private const int prRowsFetched = 23;
		private const int prMultipleResults = 26;
		private const int prStreamedConnected = 27;
		private const int prCursor = 81;
		private const int prAutoCommit = 82;
		private const int prPlan = 83;
		private const int prSQLConverted = 84;
		private const int prStrictUpdate = 85;
		private const int prParsedSQLType = 86;

		/// <summary>
		/// Lexem identifiers that GetRecCount passes to TIBCParser.ToLexem to locate the SELECT and
		/// FROM keywords.
		/// </summary>
		private const int lxFROM = 25;
		private const int lxSELECT = 49;

		/// <summary>
		/// Data type and sub-type codes compared against TFieldDesc.DataType and SubDataType in the
		/// blob, array, memo and db-key handling below.
		/// </summary>
		private const int dtString = 1;
		private const int dtBlob = 13;
		private const int dtADT = 15;
		private const int dtArray = 17;
		private const int dtWideString = 25;
		private const int dtDbKey = 101;

		/// <summary>
		/// Field types outside the standard enumeration; GetFieldClass maps them to TIBCArrayField
		/// and TIBCDbKeyField.
		/// </summary>
		private const TFieldType ftArrayField = (TFieldType)110;
		private const TFieldType ftDbKeyField = (TFieldType)111;

		/// <summary>
		/// Reads the record set property into an object and converts it; an unset (null) value
		/// converts to 0.
		/// </summary>
		internal int GetRowsFetched()
		{
			int Result = default;
			object Value = default;
			FIRecordSet.GetProp(prRowsFetched, ref Value);
			Result = Convert.ToInt32(Value);
			return Result;
		}

		internal int GetSQLType()
		{
			return FICommand.GetSQLType();
		}

		internal string GetCursor()
		{
			string Result;
			object Value = default;
			FIRecordSet.GetProp(prCursor, ref Value);
			Result = Convert.ToString(Value);
			return Result;
		}

		/// <summary>
		/// The as-cast yields null when the base connection is not a TIBCConnection.
		/// </summary>
		internal TIBCConnection GetConnection()
		{
			TIBCConnection Result = null;
			Result = base.Connection as TIBCConnection;
			return Result;
		}

		internal void SetConnection([In] TIBCConnection Value)
		{
			base.Connection = Value;
		}

		/// <summary>
		/// Swaps the explicit transaction; the dataset disconnects only when the transaction in
		/// effect changes, so assigning the connection's default transaction while none was set
		/// (UsedTransaction already returns it) keeps the dataset open.
		/// </summary>
		internal void SetTransaction([In] TIBCTransaction Value)
		{
			bool NewTransactionConnected = false;
			if (FTransaction is null ? Value != null : !FTransaction.Equals(Value))
			{
				NewTransactionConnected = !(Value is null ? UsedTransaction() == null : Value.Equals(UsedTransaction()));
				if (UsedTransaction() != null && NewTransactionConnected)
				{
					Disconnect();
				}

				// Free notifications are moved to the new component so that Notification can clear
				// the field if the transaction is destroyed.
				if (FTransaction != null)
				{
					RemoveFreeNotification(FTransaction);
				}

				FTransaction = Value;
				if (FTransaction != null)
				{
					FreeNotification(FTransaction);
				}

				// CheckIRecordSet runs first because FIRecordSet may not exist yet; with a null
				// value the record set is unbound here and BeginConnection later binds the default
				// transaction.
				if (FTransaction != null)
				{
					CheckIRecordSet();
					FIRecordSet.SetTransaction((FTransaction as TIBCTransaction).FITransaction);
				}
				else
				{
					FIRecordSet.SetTransaction(null);
				}
			}
		}

		/// <summary>
		/// Falls back to the connection's DefaultTransaction, so the getter can be non-null while
		/// FTransaction is null; IsTransactionStored looks at the field, not at this result.
		/// </summary>
		internal TIBCTransaction GetTransaction()
		{
			TIBCTransaction Result = (TIBCTransaction)FTransaction;
			if (Result == null)
			{
				TIBCConnection Connection = this.Connection;
				if (Connection != null)
				{
					Result = Connection.DefaultTransaction;
				}
			}

			return Result;
		}

		/// <summary>
		/// An explicit update transaction wins; otherwise updates run in the same transaction as
		/// reads.
		/// </summary>
		internal TIBCTransaction GetUpdateTransaction()
		{
			TIBCTransaction Result;
			if (FUpdateTransaction != null)
			{
				Result = (TIBCTransaction)FUpdateTransaction;
			}
			else
			{
				Result = UsedTransaction();
			}

			return Result;
		}

		/// <summary>
		/// Only the field and its free notifications change; the update query picks the new value
		/// up in CheckUpdateQuery.
		/// </summary>
		internal void SetUpdateTransaction([In] TIBCTransaction Value)
		{
			if (FUpdateTransaction is null ? Value != null : !FUpdateTransaction.Equals(Value))
			{
				if (FUpdateTransaction != null)
				{
					RemoveFreeNotification(FUpdateTransaction);
				}

				FUpdateTransaction = Value;
				if (FUpdateTransaction != null)
				{
					FreeNotification(FUpdateTransaction);
				}
			}
		}

		internal TIBCDataSetOptions GetOptions()
		{
			TIBCDataSetOptions Result = null;
			Result = base.Options as TIBCDataSetOptions;
			return Result;
		}

		/// <summary>
		/// Copies the values into the existing options object with Assign rather than replacing it.
		/// </summary>
		internal void SetOptions([In] TIBCDataSetOptions Value)
		{
			Options.Assign(Value);
		}

		internal TIBCParams GetParams()
		{
			TIBCParams Result = null;
			Result = base.Params as TIBCParams;
			return Result;
		}

		internal void SetParams([In] TIBCParams Value)
		{
			base.Params = Value;
		}

		internal void SetLockMode([In] TLockMode Value)
		{
			FLockMode = Value;
		}

		internal void SetKeyGenerator(string Value)
		{
			FKeyGenerator = SysUtils.Trim(Value);
		}

		internal void SetGeneratorMode([In] TGeneratorMode Value)
		{
			FGeneratorMode = Value;
		}

		internal void SetGeneratorStep(int Value)
		{
			FGeneratorStep = Value;
		}

		internal IntPtr GetHandle()
		{
			return FICommand.GetStmtHandle();
		}

		internal string GetPlan()
		{
			string Result;
			object Value = default;
			FICommand.GetProp(prPlan, ref Value);
			Result = Convert.ToString(Value);
			return Result;
		}

		internal bool IsTransactionStored()
		{
			return FTransaction != null;
		}

		/// <summary>
		/// Runs a single-value query on the shared update query and returns its first column as a
		/// 64-bit number. Parameters are copied by position for every parameter the update query
		/// parsed from SQL, and the monitor is notified before execution with true and after it
		/// with false, sharing TimeStart by reference so it can time the call.
		/// </summary>
		internal long SelectNumberValue(string OperationName, string SQL)
		{
			long Result = default;
			int i = default;
			int n = default;
			TIBCSQLMonitor.MetaTIBCSQLMonitor SQLMonitor = default;
			uint TimeStart = 0;
			CheckUpdateQuery(TStatementType.stQuery);
			TCustomIBCDataSet UpdateQuery = FUpdateQuery as TCustomIBCDataSet;
			UpdateQuery.Transaction = UsedTransaction();
			try
			{
				UpdateQuery.SQL.Text = SQL;
				UpdateQuery.Macros.Assign(Macros);
				n = 0;
				// Do-while over indexes 0 to Count-1, skipped entirely when the update query has
				// no parameters.
				i = UpdateQuery.Params.Count - 1;
				if (i >= n)
				{
					i = i + 1;
					do
					{
						UpdateQuery.Params[n].Assign(Params[n]);
						n = n + 1;
					}
					while (n != i);
				}

				SQLMonitor = (UsedConnection() as TIBCConnection).GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor;
				if (!FLockDebug)
				{
					if (TCustomDASQLMonitor.HasMonitor(SQLMonitor) || Debug)
					{
						TCustomDASQLMonitor.SQLExecute(SQLMonitor, this, SQL, UpdateQuery.Params, OperationName, ref TimeStart, true);
					}
				}

				UpdateQuery.Execute();
				// Large integer fields are read with AsLargeInt directly; any other field type
				// goes through its Value and Convert.ToInt64.
				if (UpdateQuery.Fields.get_Fields(0) is TLargeintField)
				{
					Result = (UpdateQuery.Fields.get_Fields(0) as TLargeintField).AsLargeInt;
				}
				else
				{
					Result = Convert.ToInt64(UpdateQuery.Fields.get_Fields(0).Value);
				}
			}
			finally
			{
				// Restoring the update transaction in finally keeps later update statements on the
				// right transaction even when the query fails.
				UpdateQuery.Transaction = GetUpdateTransaction();
			}

			// Reached only when execution succeeded, since an exception leaves the method from the
			// finally block.
			if (!FLockDebug)
			{
				if (TCustomDASQLMonitor.HasMonitor(SQLMonitor) || Debug)
				{
					TCustomDASQLMonitor.SQLExecute(SQLMonitor, this, SQL, UpdateQuery.Params, OperationName, ref TimeStart, false);
				}
			}

			return Result;
		}

		internal TIBCUpdateSQL GetUpdateObject()
		{
			TIBCUpdateSQL Result = null;
			Result = base.UpdateObject as TIBCUpdateSQL;
			return Result;
		}

		internal void SetUpdateObject(TIBCUpdateSQL Value)
		{
			base.UpdateObject = Value;
		}

        #region Class 'TCustomIBCDataSet'

        /// <summary>
        /// While active, an FUpdatingTableInfoIdx outside TablesInfo (for example -1) falls back to
        /// FUpdatingTable; while inactive, FOldTableName is returned.
        /// </summary>
        protected internal override string PSGetTableName()
		{
			string Result;
			if (Active)
			{
				if (FUpdatingTableInfoIdx < 0 || FUpdatingTableInfoIdx >= TablesInfo.Count)
				{
					Result = FUpdatingTable;
				}
				else
				{
					Result = TablesInfo[FUpdatingTableInfoIdx].TableName;
				}
			}
			else
			{
				Result = FOldTableName;
			}

			return Result;
		}

		/// <summary>
		/// Returns true with PSKeyFields replaced when KeyFields is set; without KeyFields it
		/// returns true only while the dataset is inactive.
		/// </summary>
		protected override bool PreventPSKeyFields(ref string PSKeyFields)
		{
			bool Result;
			if (!string.IsNullOrEmpty(KeyFields))
			{
				PSKeyFields = KeyFields;
				Result = true;
			}
			else
			{
				Result = State == TDataSetState.dsInactive;
			}

			return Result;
		}

		/// <summary>
		/// Without key fields the base order is used; with IndexFieldNames set the order comes from
		/// the record set's index fields; otherwise it is taken from the ORDER BY of the final SQL,
		/// and an empty result gives null.
		/// </summary>
		protected internal override TIndexDef PSGetDefaultOrder()
		{
			TIndexDef Result;
			if (string.IsNullOrEmpty(FKeyFields))
			{
				Result = base.PSGetDefaultOrder();
			}
			else
			{
				if (!string.IsNullOrEmpty(SysUtils.Trim(IndexFieldNames)))
				{
					Result = SelfCreateIndexDef(this);
				}
				else
				{
					string OrderFields = DBCommon.GetIndexForOrderBy(GetFinalSQL(), this); Result = OrderFields == "" ? null : new TIndexDef(null) { Fields = OrderFields };
				}
			}

			return Result;
		}

		protected internal override void CheckInactive()
		{
			base.CheckInactive();
		}

		/// <summary>
		/// The base call may already have produced a record set; a TGDSRecordSet is created only
		/// when FIRecordSet is still null afterwards.
		/// </summary>
		protected override void CreateIRecordSet()
		{
			base.CreateIRecordSet();
			if (FIRecordSet is null)
			{
				SetIRecordSet(new TGDSRecordSet());
			}
		}

		/// <summary>
		/// Caches the typed record set and its command, re-applies an explicit transaction so a
		/// replaced record set keeps it, and enables the prMultipleResults property.
		/// </summary>
		protected override void SetIRecordSet(TData Value)
		{
			base.SetIRecordSet(Value);
			FIRecordSet = Value as TGDSRecordSet;
			if (FIRecordSet != null)
			{
				FICommand = FIRecordSet.GetCommand() as TGDSCommand;
				if (FTransaction != null)
				{
					FIRecordSet.SetTransaction((FTransaction as TIBCTransaction).FITransaction);
				}

				FIRecordSet.SetProp(prMultipleResults, true);
			}
			else
			{
				FICommand = null;
			}
		}

		protected override void CreateCommand()
		{
			TIBCSQL Command = new TIBCSQL(this);
			SetCommand(Command);
		}

		protected override TDADataSetOptions CreateOptions()
		{
			TDADataSetOptions Result;
			Result = new TIBCDataSetOptions(this);
			return Result;
		}

		/// <summary>
		/// Uses the global default connection only when no connection is assigned and
		/// UseDefConnection is enabled.
		/// </summary>
		protected override TCustomDAConnection UsedConnection()
		{
			TCustomDAConnection Result = Connection;
			if (Result is null && JallaRel.IbDac.Units.IBC.UseDefConnection)
			{
				Result = JallaRel.IbDac.Units.IBC.DefConnection;
			}

			return Result;
		}

		/// <summary>
		/// Parameters are disconnected before the base disconnect runs.
		/// </summary>
		public override void Disconnect()
		{
			Params.Disconnect();
			base.Disconnect();
		}

		/// <summary>
		/// Unlike the Transaction getter, this also reaches the default transaction of the global
		/// default connection picked by UsedConnection.
		/// </summary>
		protected internal TIBCTransaction UsedTransaction()
		{
			TIBCTransaction Result = Transaction;
			if (Result == null && UsedConnection() != null)
			{
				Result = (UsedConnection() as TIBCConnection).DefaultTransaction;
			}

			return Result;
		}

		/// <summary>
		/// Clears the matching transaction reference when a component is removed, so neither field
		/// keeps pointing at a freed transaction.
		/// </summary>
		protected internal override void Notification(Component AComponent, TOperation Operation)
		{
			if (Operation == TOperation.opRemove)
			{
				if (AComponent is null ? FTransaction is null : AComponent.Equals(FTransaction))
				{
					FTransaction = null;
				}
				else if (AComponent is null ? FUpdateTransaction is null : AComponent.Equals(FUpdateTransaction))
				{
					FUpdateTransaction = null;
				}
			}

			base.Notification(AComponent, Operation);
		}

		protected override void CheckConnection()
		{
			base.CheckConnection();
		}

		/// <summary>
		/// Raises STransactionNotAssigned when no transaction is in effect, and binds the record
		/// set to the default transaction when no explicit one is set.
		/// </summary>
		protected override void BeginConnection(bool NoConnectCheck = true)
		{
			base.BeginConnection(NoConnectCheck);
			TIBCTransaction Transaction = UsedTransaction();
			if (Transaction == null)
			{
				Db.DatabaseError(IBCConsts.STransactionNotAssigned, null);
			}

			if (FTransaction == null)
			{
				CheckIRecordSet();
				FIRecordSet.SetTransaction(Transaction.FITransaction);
			}

			// The command's prAutoCommit property reflects whether the transaction was inactive at
			// this point, before this method starts it.
			if (!Transaction.Active)
			{
				FICommand.SetProp(prAutoCommit, true);
			}
			else
			{
				FICommand.SetProp(prAutoCommit, false);
			}

			// With NoConnectCheck the transaction's internal start is used, which EndConnection
			// pairs with InternalReleaseTransaction; otherwise StartTransaction runs only when the
			// transaction is inactive.
			if (NoConnectCheck)
			{
				Transaction.InternalStartTransaction();
			}
			else
			{
				if (!Transaction.Active)
				{
					Transaction.StartTransaction();
				}
			}
		}

		/// <summary>
		/// Releases the transaction in effect before the base connection teardown, mirroring
		/// BeginConnection in reverse order.
		/// </summary>
		protected override void EndConnection()
		{
			if (UsedTransaction() != null)
			{
				UsedTransaction().InternalReleaseTransaction(true);
			}

			base.EndConnection();
		}

		protected override void ConnectChange(object Sender, bool Connecting)
		{
			base.ConnectChange(Sender, Connecting);
		}

		/// <summary>
		/// Cached updates turn auto-commit off regardless of the base setting.
		/// </summary>
		protected override bool IsAutoCommit()
		{
			return (base.IsAutoCommit() && !CachedUpdates) ? true : false;
		}

		/// <summary>
		/// After base detection, looks for a TIBCDbKeyField belonging to the updating table, or to
		/// the first table when FUpdatingTableInfoIdx is -1; the loop does not stop early, so the
		/// last match wins.
		/// </summary>
		protected override void DetectIdentityField()
		{
			int i = default;
			int n = default;
			TCRTableInfo TableInfo = null;
			base.DetectIdentityField();
			if (FUpdatingTableInfoIdx == -1)
			{
				if (TablesInfo.Count > 0)
				{
					TableInfo = TablesInfo[0];
				}
				else
				{
					TableInfo = null;
				}
			}
			else
			{
				TableInfo = TablesInfo[FUpdatingTableInfoIdx];
			}

			if (TableInfo != null)
			{
				n = 0;
				i = FieldCount - 1;
				if (i >= n)
				{
					i = i + 1;
					do
					{
						if (Fields.get_Fields(n) is TIBCDbKeyField && object.Equals((GetFieldDesc(Fields.get_Fields(n)) as TCRFieldDesc).TableInfo, TableInfo))
						{
							FIdentityField = Fields.get_Fields(n);
						}

						n = n + 1;
					}
					while (n != i);
				}
			}
		}

		/// <summary>
		/// Default values and computed-field flags are loaded only when an updating table is known,
		/// since GetFieldsInfo indexes TablesInfo with FUpdatingTableInfoIdx.
		/// </summary>
		protected override void OpenCursor(bool InfoQuery)
		{
			base.OpenCursor(InfoQuery);
			if (Options.DefaultValues && FUpdatingTableInfoIdx >= 0)
			{
				GetFieldsInfo(Options.DefaultValues);
			}
		}

		protected override bool OpenCursorAllowFailOver()
		{
			return (UsedConnection() as TIBCConnection).IsFailOverAllowed();
		}

		/// <summary>
		/// For procedure-execution statements the field definitions are reinitialized after
		/// execution; EIBCError is rethrown as a new exception carrying the same codes and
		/// messages.
		/// </summary>
		protected override void InternalExecute()
		{
			try
			{
				base.InternalExecute();
				if (FICommand != null && FICommand.FSQLType == 8 /* isc_info_sql_stmt_exec_procedure */)
				{
					this.InternalInitFieldDefs();
				}
			}
			catch (EIBCError E)
			{
				throw new EIBCError(E.ErrorCode, E.ErrorNumber, E.Message, E.SQLErrorMsg);
			}
		}

		/// <summary>
		/// With QueryRecCount and without FetchAll, counts rows on the server: ORDER BY is dropped,
		/// the text between SELECT and FROM is replaced by COUNT(*), and the result comes from
		/// SelectNumberValue.
		/// </summary>
		protected override int GetRecCount()
		{
			int Result = 0;
			TIBCParser Parser;
			if (!FetchAll && Options.QueryRecCount)
			{
				int StartPos = default;
				int EndPos = default;
				string RecCountSQL = FinalSQL;
				RecCountSQL = JallaRel.IbDac.Units.IBC.SetOrderBy(RecCountSQL, "");
				Parser = new TIBCParser(RecCountSQL);
				Parser.OmitBlank = false;
				Parser.OmitComment = true;
				try
				{
					// If SELECT or FROM cannot be found, no query runs and the count stays 0.
					if (Parser.ToLexem(lxSELECT) != 0)
					{
						StartPos = Parser.CurrPos();
						if (Parser.ToLexem(lxFROM) != 0)
						{
							EndPos = Parser.CurrPos();
							// The head keeps the first StartPos characters and the tail starts
							// four characters before EndPos, the length of FROM, so FROM and
							// everything after it are kept.
							RecCountSQL = SysUtils.Format("%s COUNT(*)%s", new object[] { CopyStr(RecCountSQL, 1, StartPos), CopyStr(RecCountSQL, EndPos - 4, int.MaxValue) });
							Result = (int)SelectNumberValue("Get RecCount", RecCountSQL);
						}
					}
				}
				finally
				{
					Parser.Free();
				}
			}
			else
			{
				Result = base.GetRecCount();
			}

			return Result;
		}

		/// <summary>
		/// In QueryRecCount mode the stored FRecordCount is returned instead of a count over the
		/// fetched records.
		/// </summary>
		protected override int GetRecordCount()
		{
			int Result = default;
			if (!FetchAll && Options.QueryRecCount)
			{
				Result = FRecordCount;
			}
			else
			{
				Result = base.GetRecordCount();
			}

			return Result;
		}

		/// <summary>
		/// After the base open, hides db-key fields on default field sets, resolves key fields,
		/// computes the modify flag and field origins, and makes the first key field optional when
		/// a generator will fill it.
		/// </summary>
		protected override void InternalOpen()
		{
			int i = default;
			int n = default;
			try
			{
				base.InternalOpen();
			}
			catch (EIBCError E)
			{
				throw new EIBCError(E.ErrorCode, E.ErrorNumber, E.Message, E.SQLErrorMsg);
			}

			if (DefaultFields)
			{
				n = 0;
				i = FieldCount - 1;
				if (i >= n)
				{
					i = i + 1;
					do
					{
						if (Fields.get_Fields(n) is TIBCDbKeyField)
						{
							Fields.get_Fields(n).Visible = false;
						}

						n = n + 1;
					}
					while (n != i);
				}
			}

			FillKeyFieldArray(FKeyFields);
			FIsAnyFieldDescCanBeModified = SelfIsAnyFieldDescCanBeModified(this);
			if (Options.FieldsOrigin && Fields.Count > 0)
			{
				SelfAssignOrigin(this);
			}

			if (IsKeyFields() && !string.IsNullOrEmpty(KeyGenerator))
			{
				FKeyFieldArray[0].Required = false;
			}
		}

		/// <summary>
		/// The key array is emptied in finally so stale field references never outlive the open
		/// fields, even if the base close throws.
		/// </summary>
		protected override void InternalClose()
		{
			try
			{
				base.InternalClose();
			}
			finally
			{
				FKeyFieldArray = new TField[0];
			}
		}

		/// <summary>
		/// In gmInsert mode the generator value is fetched as soon as the new row is created.
		/// </summary>
		protected internal override void InternalInsert()
		{
			base.InternalInsert();
			if (!string.IsNullOrEmpty(KeyGenerator) && GeneratorMode == TGeneratorMode.gmInsert && IsKeyFields())
			{
				GetGeneratorVal();
			}
		}

		/// <summary>
		/// Reads computed and default column information for the updating table from the system
		/// catalog; computed columns become read-only, and defaults are applied only when
		/// DefaultValues is true.
		/// </summary>
		protected internal void GetFieldsInfo(bool DefaultValues)
		{
			TField Field = default;
			TIBCSQLMonitor.MetaTIBCSQLMonitor SQLMonitor = default;
			uint TimeStart = 0;
			CheckUpdateQuery(TStatementType.stQuery);
			TCustomIBCDataSet UpdateQuery = FUpdateQuery as TCustomIBCDataSet;
			UpdateQuery.Transaction = UsedTransaction();
			try
			{
				// Single quotes in the table name are doubled so the name stays a valid string
				// literal; result columns are name, computed BLR, column default and domain
				// default in that order.
				UpdateQuery.SQL.Text = "SELECT Rel.RDB$FIELD_NAME, Fld.RDB$COMPUTED_BLR, Rel.RDB$DEFAULT_SOURCE, Fld.RDB$DEFAULT_SOURCE" + " FROM RDB$RELATION_FIELDS Rel" + " JOIN RDB$FIELDS Fld ON (Rel.RDB$FIELD_SOURCE = Fld.RDB$FIELD_NAME)" + " WHERE (Rel.RDB$RELATION_NAME = '" + (TablesInfo[FUpdatingTableInfoIdx].TableName ?? "").Replace("'", "''") + "' ) AND (  " + "(NOT Fld.RDB$COMPUTED_BLR IS NULL)  OR " + "(NOT Rel.RDB$DEFAULT_SOURCE IS NULL) OR " + "(NOT Fld.RDB$DEFAULT_SOURCE IS NULL))";
				SQLMonitor = (UsedConnection() as TIBCConnection).GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor;
				if (!FLockDebug)
				{
					if (TCustomDASQLMonitor.HasMonitor(SQLMonitor) || Debug)
					{
						TCustomDASQLMonitor.SQLExecute(SQLMonitor, this, UpdateQuery.SQL.Text, UpdateQuery.Params, "Get Default Values", ref TimeStart, true);
					}
				}

				UpdateQuery.Execute();
				while (!UpdateQuery.Eof)
				{
					Field = FindField(UpdateQuery.Fields.get_Fields(0).AsString);
					if (Field != null)
					{
						if (!UpdateQuery.Fields.get_Fields(1).IsNull)
						{
							Field.ReadOnly = true;
						}
						else
						{
							// The column-level default (column 2) takes precedence over the domain
							// default (column 3).
							if (DefaultValues)
							{
								if (!UpdateQuery.Fields.get_Fields(2).IsNull)
								{
									SelfFixDefValue(UpdateQuery.Fields.get_Fields(2).AsString, Field);
								}
								else if (!UpdateQuery.Fields.get_Fields(3).IsNull)
								{
									SelfFixDefValue(UpdateQuery.Fields.get_Fields(3).AsString, Field);
								}
							}
						}
					}

					UpdateQuery.Next();
				}

				if (!FLockDebug)
				{
					if (TCustomDASQLMonitor.HasMonitor(SQLMonitor) || Debug)
					{
						TCustomDASQLMonitor.SQLExecute(SQLMonitor, this, UpdateQuery.SQL.Text, UpdateQuery.Params, "Get Default Values", ref TimeStart, false);
					}
				}
			}
			finally
			{
				UpdateQuery.Transaction = GetUpdateTransaction();
			}
		}

		/// <summary>
		/// Fields of type ftBytes bound to a db-key definition skip the base compatibility check.
		/// </summary>
		protected internal override void CheckFieldCompatibility(TField Field, TFieldDef FieldDef)
		{
			if (!(Field.DataType == TFieldType.ftBytes && FieldDef.DataType == ftDbKeyField))
			{
				base.CheckFieldCompatibility(Field, FieldDef);
			}
		}

		protected internal override void DoAfterScroll()
		{
			if (FFetchCanceled)
			{
				Resync(default(TResyncMode));
				FFetchCanceled = false;
			}

			base.DoAfterScroll();
		}

		/// <summary>
		/// Skips the separate generator query only when gmPost, IsFirebirdConnection, a major
		/// server version of at least 2 and no custom insert SQL or insert object all hold, because
		/// PerformAppend handles that case through returned parameters.
		/// </summary>
		protected internal void GetGeneratorVal()
		{
			if (GeneratorMode != TGeneratorMode.gmPost || !(UsedConnection() as TIBCConnection).IsFirebirdConnection() || (UsedConnection() as TIBCConnection).GetMajorServerVersion() < 2 || !string.IsNullOrEmpty(SQLInsert.Text) || (UpdateObject != null && (UpdateObject.InsertObject != null || !string.IsNullOrEmpty(UpdateObject.InsertSQL.Text))))
			{
				// Only numeric key fields get a value; with generator ORD_GEN and step 1 the query
				// is SELECT GEN_ID(ORD_GEN, 1) FROM RDB$DATABASE, after the name passes through
				// NormalizeStrValue.
				if (FKeyFieldArray[0] is TNumericField)
				{
					long i = SelectNumberValue("Get generator value", SysUtils.Format("SELECT GEN_ID(%s, %d) FROM RDB$DATABASE", new object[] { NormalizeStrValue(FKeyGenerator), FGeneratorStep }));
					FKeyFieldArray[0].NewValue = i;
				}
			}
		}

		protected override void UpdateExecute(TStatementTypes StatementTypes)
		{
			base.UpdateExecute(StatementTypes);
		}

		/// <summary>
		/// Editing needs an open connection beforehand only when immediate locking will run in
		/// InternalBeforeEdit.
		/// </summary>
		protected override bool IsNeedEditPreconnect()
		{
			return (!CachedUpdates && FLockMode == TLockMode.lmLockImmediate) ? true : false;
		}

		/// <summary>
		/// Inserting needs a connection beforehand in gmInsert mode, because InternalInsert queries
		/// the generator.
		/// </summary>
		protected override bool IsNeedInsertPreconnect()
		{
			return FGeneratorMode == TGeneratorMode.gmInsert;
		}

		/// <summary>
		/// True only when the array exists and holds at least one field.
		/// </summary>
		protected internal bool IsKeyFields()
		{
			return FKeyFieldArray != null && FKeyFieldArray.Length > 0;
		}

		/// <summary>
		/// Array columns map to ftADT instead of the custom array type when FComplexArrayFields is
		/// enabled.
		/// </summary>
		protected internal override TFieldType GetFieldType(ushort DataType)
		{
			TFieldType Result = IBC.GetFieldType(DataType);
			if (Result == ftArrayField && Options.FComplexArrayFields)
			{
				Result = TFieldType.ftADT;
			}

			return Result;
		}

		/// <summary>
		/// A db-key sub-type is reported as ftDbKeyField before the base mapping is consulted.
		/// </summary>
		protected override TFieldType GetFieldType(TFieldDesc FieldDesc)
		{
			TFieldType Result;
			if (FieldDesc.SubDataType == dtDbKey)
			{
				Result = ftDbKeyField;
			}
			else
			{
				Result = base.GetFieldType(FieldDesc);
			}

			return Result;
		}

		protected internal override Borland.Vcl.TField.__n0a334d9a714ffb93c2afa89e GetFieldClass(TFieldType FieldType)
		{
			Borland.Vcl.TField.__n0a334d9a714ffb93c2afa89e Result;
			if (FieldType == ftArrayField)
			{
				Result = TIBCArrayField._Class.fContainer;
			}
			else if (FieldType == ftDbKeyField)
			{
				Result = TIBCDbKeyField._Class.fContainer;
			}
			else
			{
				Result = base.GetFieldClass(FieldType);
			}

			return Result;
		}

		/// <summary>
		/// Returns the plain field name, not a table-qualified one.
		/// </summary>
		protected override string GetFieldFullName(TField Field)
		{
			return Field.FieldName;
		}

		/// <summary>
		/// Db-key field definitions take their size from the descriptor's Length instead of the
		/// base size.
		/// </summary>
		protected override int GetFielDefSize(TFieldType FieldType, TFieldDesc FieldDesc)
		{
			int Result = base.GetFielDefSize(FieldType, FieldDesc);
			if (FieldType == ftDbKeyField)
			{
				Result = FieldDesc.Length;
			}

			return Result;
		}

		/// <summary>
		/// Builds element names for array fields, with each level adding an index offset by
		/// LowBound; with LowBound 1 and Index 0, "ARR" becomes "ARR[1]" and "ARR[1]" becomes
		/// "ARR[1, 1]".
		/// </summary>
		protected override string GetObjectFieldDefName(TFieldDef Parent, int Index, TObjectType ObjType)
		{
			int Count = 0;
			string Result;
			Count = Parent.Name?.Length ?? 0;
			Result = Parent.Name;
			if (Result[Count - 1] == ']')
			{
				Result = Result.Substring(0, Count - 1) + "," + Result.Substring(Count);
				Result = Result + " " + SysUtils.IntToStr((ObjType as TIBCArrayType).LowBound + Index) + "]";
			}
			else
			{
				Result = Result + "[" + SysUtils.IntToStr((ObjType as TIBCArrayType).LowBound + Index) + "]";
			}

			// The parent definition is flagged faUnNamed each time one of its element names is
			// built.
			Parent.Attributes = Parent.Attributes | TFieldAttributes.faUnNamed;
			return Result;
		}

		/// <summary>
		/// Sets min and max for numeric fields from their type; BCD and FMTBcd ranges are derived
		/// from the descriptor's length and scale.
		/// </summary>
		protected override void SetNumberRange(TFieldDef FieldDef)
		{
			TField Field = FindField(FieldDef.Name);
			if (Field != null && Field is TNumericField)
			{
				TFieldDesc FieldDesc = this.GetFieldDesc(Field);
				int Precision = default;
				double Value = default;
				switch (Field.DataType)
				{
					case TFieldType.ftSmallint:
						(Field as TSmallintField).MinValue = -32768;
						(Field as TSmallintField).MaxValue = 32767;
						break;

					case TFieldType.ftInteger:
						(Field as TIntegerField).MinValue = int.MinValue;
						(Field as TIntegerField).MaxValue = int.MaxValue;
						break;

					case TFieldType.ftBCD:
						// Integer digits are capped at 14; with Length 9 and Scale 2 the maximum
						// is 10^7 - 10^-2 = 9999999.99 and the minimum its negation.
						Precision = FieldDesc.Length - FieldDesc.Scale;
						if (Precision > 14)
						{
							Precision = 14;
						}

						Value = Borland.Vcl.Units.Math.IntPower(10d, Precision) - Borland.Vcl.Units.Math.IntPower(10d, -FieldDesc.Scale);
						(Field as TBCDField).MaxValue = (Currency)Value;
						(Field as TBCDField).MinValue = -(Field as TBCDField).MaxValue;
						break;

					case TFieldType.ftFloat:
						(Field as TFloatField).MaxValue = 1.7e+308;
						(Field as TFloatField).MinValue = -1.7e+308;
						break;

					case TFieldType.ftLargeint:
						(Field as TLargeintField).MinValue = long.MinValue;
						(Field as TLargeintField).MaxValue = long.MaxValue;
						break;

					case TFieldType.ftFMTBcd:
						// Same formula as BCD but without the 14-digit cap, so Length 18 and Scale
						// 4 gives 99999999999999.9999.
						Value = Borland.Vcl.Units.Math.IntPower(10d, FieldDesc.Length - FieldDesc.Scale) - Borland.Vcl.Units.Math.IntPower(10d, -FieldDesc.Scale);
						(Field as TFMTBCDField).MaxValue = (decimal)Value;
						(Field as TFMTBCDField).MinValue = (decimal)(-Value);
						break;
				}
			}
		}

		protected override void CreateSQLGenerator()
		{
			SetSQLGenerator(new TIBCSQLGenerator(this));
		}

		/// <summary>
		/// Lock and refresh statements are included along with insert, update and delete, so
		/// SQLLock and refresh SQL are honored.
		/// </summary>
		protected override TStatementTypes GetUpdateSQLStatementTypes()
		{
			return TStatementTypes.stInsert | TStatementTypes.stUpdate | TStatementTypes.stDelete | TStatementTypes.stLock | TStatementTypes.stRefresh;
		}

		/// <summary>
		/// Pushes the parsed SQL type to the update query's command; an update query of any type
		/// other than the two handled raises EAssertionFailed with its type name.
		/// </summary>
		protected internal void SetUpdateParsedSQLType(int SQLType)
		{
			if (FUpdateQuery != null)
			{
				if (FUpdateQuery is TCustomIBCDataSet)
				{
					(FUpdateQuery as TCustomIBCDataSet).FICommand.SetProp(prParsedSQLType, SQLType);
				}
				else if (FUpdateQuery is TIBCSQL)
				{
					(FUpdateQuery as TIBCSQL).FICommand.SetProp(prParsedSQLType, SQLType);
				}
				else
				{
					throw new EAssertionFailed(FUpdateQuery.GetType().Name);
				}
			}
		}

		/// <summary>
		/// Without cached updates, immediate locking and a roBeforeEdit refresh run before the base
		/// edit so the row is locked and current before editing starts.
		/// </summary>
		protected override void InternalBeforeEdit()
		{
			if (!CachedUpdates)
			{
				if (LockMode == TLockMode.lmLockImmediate)
				{
					Lock();
				}

				if ((RefreshOptions & TRefreshOptions.roBeforeEdit) != 0)
				{
					InternalRefreshRecord();
				}
			}

			base.InternalBeforeEdit();
		}

		/// <summary>
		/// Only edits of existing rows are unlocked; inserted rows were never locked.
		/// </summary>
		protected override void InternalCancel()
		{
			if (LockMode == TLockMode.lmLockImmediate && State != TDataSetState.dsInsert && !CachedUpdates)
			{
				Unlock();
			}

			base.InternalCancel();
		}

		/// <summary>
		/// Enables returned parameters with StrictUpdate off for this append only when no custom
		/// insert SQL or insert object exists, a KeyGenerator and key fields are set,
		/// IsFirebirdConnection is true and the major server version is at least 2.
		/// </summary>
		protected override bool PerformAppend()
		{
			bool Result;
			bool OldReturnParams = Options.ReturnParams;
			bool OldStrictUpdate = Options.StrictUpdate;
			int ReturnParamsAndKeyGen;
			if (!string.IsNullOrEmpty(SQLInsert.Text) || (UpdateObject != null && (UpdateObject.InsertObject != null || !string.IsNullOrEmpty(UpdateObject.InsertSQL.Text))) || (string.IsNullOrEmpty(KeyGenerator) || !IsKeyFields() || !(UsedConnection() as TIBCConnection).IsFirebirdConnection() || (UsedConnection() as TIBCConnection).GetMajorServerVersion() < 2))
			{
				ReturnParamsAndKeyGen = 0;
			}
			else
			{
				ReturnParamsAndKeyGen = 1;
			}

			// Result records only whether the options were overridden; the method returns the base
			// PerformAppend result instead.
			Result = ReturnParamsAndKeyGen != 0;
			if (Result)
			{
				Options.ReturnParams = true;
				Options.StrictUpdate = false;
			}

			try
			{
				// When the options were not overridden, gmPost fetches the generator value with a
				// separate query before the row is posted.
				if (!string.IsNullOrEmpty(KeyGenerator) && GeneratorMode == TGeneratorMode.gmPost && IsKeyFields() && !Result)
				{
					GetGeneratorVal();
				}

				return base.PerformAppend();
			}
			finally
			{
				// The previous ReturnParams and StrictUpdate values are restored even if the
				// append throws.
				if (Result)
				{
					Options.ReturnParams = OldReturnParams;
					Options.StrictUpdate = OldStrictUpdate;
				}
			}
		}

		/// <summary>
		/// Any LockMode other than lmNone locks the row before deleting; on failure it is unlocked
		/// and the exception rethrown, and the connection is always ended.
		/// </summary>
		protected override bool PerformDelete()
		{
			bool Result = false;
			BeginConnection(true);
			try
			{
				if (LockMode != TLockMode.lmNone)
				{
					Lock();
				}

				try
				{
					Result = base.PerformDelete();
				}
				catch (Exception)
				{
					if (LockMode != TLockMode.lmNone)
					{
						Unlock();
					}

					throw;
				}
			}
			finally
			{
				EndConnection();
			}

			return Result;
		}

		/// <summary>
		/// Delayed locking happens here, since immediate locks were taken in InternalBeforeEdit; an
		/// update that returns false without cached updates releases the lock, while an exception
		/// releases it only in lmLockDelayed mode.
		/// </summary>
		protected override bool PerformUpdate()
		{
			bool Result = false;
			BeginConnection(true);
			try
			{
				if (LockMode == TLockMode.lmLockDelayed)
				{
					Lock();
				}

				try
				{
					Result = base.PerformUpdate();
					if (!Result && LockMode != TLockMode.lmNone && !CachedUpdates)
					{
						Unlock();
					}
				}
				catch (Exception)
				{
					if (LockMode == TLockMode.lmLockDelayed)
					{
						Unlock();
					}

					throw;
				}
			}
			finally
			{
				EndConnection();
			}

			return Result;
		}

		/// <summary>
		/// Modifiable when the base says so, or when the dataset is neither ReadOnly nor
		/// UniDirectional and it has custom insert, update or delete SQL or at least one writable
		/// field descriptor.
		/// </summary>
		protected internal override bool GetCanModify()
		{
			if (FIRecordSet is null)
			{
				throw new EAssertionFailed("FIRecordSet must be setted to this time");
			}

			return base.GetCanModify() || !(ReadOnly || UniDirectional || SQLInsert.Count <= 0 && SQLUpdate.Count <= 0 && SQLDelete.Count <= 0 && !FIsAnyFieldDescCanBeModified);
		}

		/// <summary>
		/// Called by Lock after the transaction or savepoint that scopes the lock is in place.
		/// </summary>
		protected internal virtual void InternalLock()
		{
			// AutoCommit is turned off so that the lock statement does not commit and release the
			// row lock at once. It is restored even if PerformSQL throws.
			bool OldAutoCommit = AutoCommit;
			AutoCommit = false;
			try
			{
				PerformSQL("", TStatementTypes.stLock);
			}
			finally
			{
				AutoCommit = OldAutoCommit;
			}
		}

		/// <summary>
		/// Always true, so parameter types are taken into account.
		/// </summary>
		protected override bool UseParamType()
		{
			return true;
		}

		/// <summary>
		/// A case-insensitive RET_ prefix is removed before lookup, so RET_ID resolves to the field
		/// ID.
		/// </summary>
		protected override TField FieldByParamName(ref string ParamName, ref bool Old, ref int AFieldNo)
		{
			TField Result;
			if (SysUtils.CompareText(CopyStr(ParamName, 1, 4), "RET_") == 0)
			{
				ParamName = CopyStr(ParamName, 5, (ParamName?.Length ?? 0) - 4);
			}

			Result = base.FieldByParamName(ref ParamName, ref Old, ref AFieldNo);
			return Result;
		}

		/// <summary>
		/// Resolves client-side date and marker keywords first, then the base evaluation, and
		/// finally evaluates the expression on the server.
		/// </summary>
		protected override void SetDefaultExpressionValue(TField Field)
		{
            string Expression = SysUtils.Trim(Field.DefaultExpression);

            // Matching at position 1 means any expression starting with CURRENT_TIME, including
            // CURRENT_TIMESTAMP, gets the current date and time.
            if (string.Compare(Expression, "NOW") == 0 || PosStr("CURRENT_TIME", Expression) == 1 || PosStr("CURRENT_TIMESTAMP", Expression) == 1)
            {
                Field.AsDateTime = SysUtils.Now();
            }
            else
            {
                if (string.Compare(Expression, "TODAY") == 0 || string.Compare(Expression, "CURRENT_DATE") == 0)
                {
                    Field.AsDateTime = SysUtils.Date();
                }
                else
                {
                    if (string.Compare(Expression, "TOMORROW") == 0)
                    {
                        Field.AsDateTime = SysUtils.Date().AddDays(1);
                    }
                    else
                    {
                        if (string.Compare(Expression, "YESTERDAY") == 0)
                        {
                            Field.AsDateTime = SysUtils.Date().AddDays(-1);
                        }
                        else
                        {
                            // Marker written by SelfFixDefValue for a default that was an empty
                            // string literal.
                            if (string.Compare(Expression, "IBDAC_EMPTY_STRING") == 0)
                            {
                                Field.AsString = "";
                            }
                            else
                            {
                                try
                                {
                                    base.SetDefaultExpressionValue(Field);
                                }
                                catch (Exception)
                                {
                                    // When the base cannot evaluate the expression, it is sent as
                                    // SELECT expression FROM RDB$DATABASE and the single result is
                                    // assigned to the field.
                                    SelfSelectDefaultValue(Field, this, "SELECT " + Expression + " FROM RDB$DATABASE");
                                }
                            }
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Memo fields whose descriptor sub-type is a string are bound as string or wide string
		/// parameters and skip the base logic; other memo sub-types fall through to the base.
		/// </summary>
		protected override void AssignFieldValue(TDAParam Param, TField Field, bool Old)
		{
			if (Field.DataType == TFieldType.ftMemo)
			{
				TFieldDesc FieldDesc = (Field.DataSet as TCustomDADataSet).GetFieldDesc(Field);
				if (FieldDesc != null)
				{
					switch (FieldDesc.SubDataType)
					{
						case dtString:
							Param.DataType = TFieldType.ftString;
							Param.AsString = Field.AsString;
							return;

						case dtWideString:
							Param.DataType = TFieldType.ftWideString;
							Param.AsWideString = Field.AsString;
							return;
					}
				}
			}

			if (Field.DataType == TFieldType.ftWideMemo)
			{
				Param.DataType = TFieldType.ftWideString;
				Param.AsWideString = Field.AsString;
			}
			else
			{
				base.AssignFieldValue(Param, Field, Old);
			}
		}

		/// <summary>
		/// Configures the shared update query after the base prepares it: fetch-all, read-only,
		/// flat buffers and no row counting, with blob, array and string options copied from this
		/// dataset.
		/// </summary>
		protected override void CheckUpdateQuery(TStatementType StatementType)
		{
			base.CheckUpdateQuery(StatementType);
			if (FUpdateQuery is TCustomIBCDataSet)
			{
				TCustomIBCDataSet UpdateQuery = FUpdateQuery as TCustomIBCDataSet;
				UpdateQuery.AutoCommit = AutoCommit && !CachedUpdates;
				(FUpdateQuery as TCustomIBCDataSet).FetchAll = true;
				(FUpdateQuery as TCustomIBCDataSet).ReadOnly = true;
				// Refresh statements run in the read transaction unless an update transaction is
				// explicitly set and active; all other statements use GetUpdateTransaction.
				if (StatementType != TStatementType.stRefresh || FUpdateTransaction != null && FUpdateTransaction.Active)
				{
					(FUpdateQuery as TCustomIBCDataSet).Transaction = GetUpdateTransaction();
				}
				else
				{
					(FUpdateQuery as TCustomIBCDataSet).Transaction = UsedTransaction();
				}

				(FUpdateQuery as TCustomIBCDataSet).Options.FlatBuffers = true;
				(FUpdateQuery as TCustomIBCDataSet).Options.QueryRecCount = false;
				(FUpdateQuery as TCustomIBCDataSet).Options.QuoteNames = false;
				(FUpdateQuery as TCustomIBCDataSet).Options.FieldsAsString = Options.FieldsAsString;
				(FUpdateQuery as TCustomIBCDataSet).Options.CacheBlobs = Options.CacheBlobs;
				(FUpdateQuery as TCustomIBCDataSet).Options.StreamedBlobs = Options.StreamedBlobs;
				(FUpdateQuery as TCustomIBCDataSet).Options.ComplexArrayFields = Options.ComplexArrayFields;
				(FUpdateQuery as TCustomIBCDataSet).Options.CacheArrays = Options.CacheArrays;
				(FUpdateQuery as TCustomIBCDataSet).Options.DeferredArrayRead = Options.DeferredArrayRead;
				(FUpdateQuery as TCustomIBCDataSet).FICommand.SetProp(prStrictUpdate, Options.StrictUpdate);
				(FUpdateQuery as TCustomIBCDataSet).IsLockTrStart = IsLockTrStart;
			}
		}

		/// <summary>
		/// With StrictUpdate off, the command's prStrictUpdate property is forced to false during
		/// the base call and its previous value restored afterwards, even on exception.
		/// </summary>
		protected override void DoAfterExecute(bool Result)
		{
			object OldStrictUpdate = default;
			if (!Options.StrictUpdate)
			{
				FICommand.GetProp(prStrictUpdate, ref OldStrictUpdate);
				FICommand.SetProp(prStrictUpdate, false);
			}

			try
			{
				base.DoAfterExecute(Result);
			}
			finally
			{
				if (!Options.StrictUpdate)
				{
					FICommand.SetProp(prStrictUpdate, OldStrictUpdate);
				}
			}
		}

		/// <summary>
		/// Copies the transaction, lock and key settings to another dataset of this kind before the
		/// base copy runs.
		/// </summary>
		protected override void AssignTo(System.MarshalByRefObject Dest)
		{
			if (Dest is TCustomIBCDataSet)
			{
				(Dest as TCustomIBCDataSet).Transaction = (TIBCTransaction)FTransaction;
				(Dest as TCustomIBCDataSet).UpdateTransaction = (TIBCTransaction)FUpdateTransaction;
				(Dest as TCustomIBCDataSet).UpdatingTable = UpdatingTable;
				(Dest as TCustomIBCDataSet).KeyFields = KeyFields;
				(Dest as TCustomIBCDataSet).SQLLock.Text = SQLLock.Text;
				(Dest as TCustomIBCDataSet).LockMode = LockMode;
			}

			base.AssignTo(Dest);
		}

		/// <summary>
		/// Null and empty are treated as equal; while active the new list is resolved first, and on
		/// failure the array is rebuilt from the old value and FKeyFields stays unchanged.
		/// </summary>
		protected internal virtual void SetKeyFields(string Value)
		{
			string KeyFields = SysUtils.Trim(Value);
			if ((FKeyFields ?? "") != (KeyFields ?? ""))
			{
				try
				{
					if (Active)
					{
						FillKeyFieldArray(KeyFields);
					}
				}
				catch (Exception)
				{
					FillKeyFieldArray(FKeyFields);
					throw;
				}

				// Both cache slots are cleared, so the next GetKeyAndDataFields call recomputes
				// descriptors for either ForceUseAllKeyFields value.
				FCachedKeyAndDataFields[0].KeyFieldDescs = new TCRFieldDesc[0];
				FCachedKeyAndDataFields[0].DataFieldDescs = new TCRFieldDesc[0];
				FCachedKeyAndDataFields[1].KeyFieldDescs = new TCRFieldDesc[0];
				FCachedKeyAndDataFields[1].DataFieldDescs = new TCRFieldDesc[0];

				FKeyFields = KeyFields;
			}
		}

		/// <summary>
		/// Returns key and writable data descriptors, cached per ForceUseAllKeyFields value; a slot
		/// whose key and data lists are both empty counts as not cached and is recomputed.
		/// </summary>
		protected override void GetKeyAndDataFields(out TKeyAndDataFields KeyAndDataFields, [In] bool ForceUseAllKeyFields)
		{
			int i = default;
			int j = default;
			int RecordCount = default;
			TCRFieldDesc Field = default;
			TCRTableInfo TableInfo = default;
			object Value = default;
			IntPtr RecBuf = default;
			bool WasNull = default;
			string[] Indices = default;
			TGDSRecordSet Query = default;
			TGDSConnection Connection = default;
			IntPtr Buffer = default;
			bool AutoCommit = default;
			TField FField = default;
			bool AllTables = default;
			int CacheIndex = ForceUseAllKeyFields ? 1 : 0;
			if ((FCachedKeyAndDataFields[CacheIndex].KeyFieldDescs != null ? FCachedKeyAndDataFields[CacheIndex].KeyFieldDescs.Length : 0) == 0 && (FCachedKeyAndDataFields[CacheIndex].DataFieldDescs != null ? FCachedKeyAndDataFields[CacheIndex].DataFieldDescs.Length : 0) == 0)
			{
				KeyAndDataFields = new TKeyAndDataFields();
				KeyAndDataFields.KeyFieldDescs = new TCRFieldDesc[0];
				KeyAndDataFields.DataFieldDescs = new TCRFieldDesc[0];

				// Data fields from every table are included when no updating table is set or all
				// keys are forced (except for TCustomIBCTable), or always with FullRefresh.
				AllTables = (FUpdatingTableInfoIdx == -1 || ForceUseAllKeyFields) && !(this is TCustomIBCTable) || Options.FullRefresh;

				if (FUpdatingTableInfoIdx == -1)
				{
					if (TablesInfo.Count > 0)
					{
						TableInfo = TablesInfo[0];
					}
					else
					{
						TableInfo = null;
					}
				}
				else
				{
					TableInfo = TablesInfo[FUpdatingTableInfoIdx];
				}

				// Keys come from FKeyFieldArray when present; otherwise from the identity field
				// when IsFirebirdConnection is true on major version 2 or later; otherwise from
				// the primary key in the catalog, which also fills FKeyFieldArray.
				if ((FKeyFieldArray != null ? FKeyFieldArray.Length : 0) <= 0)
				{
					if (FIdentityField != null && (UsedConnection() as TIBCConnection).IsFirebirdConnection() && (UsedConnection() as TIBCConnection).GetMajorServerVersion() >= 2)
					{
						FKeyFieldArray = new TField[1];
						FKeyFieldArray[0] = FIdentityField;
						KeyAndDataFields.KeyFieldDescs = new TCRFieldDesc[1];
						KeyAndDataFields.KeyFieldDescs[0] = this.GetFieldDesc(FIdentityField) as TCRFieldDesc;
					}
					else
					{
						FKeyFieldArray = new TField[0];

						if (TableInfo != null)
						{
							BeginConnection(true);
							try
							{
								Query = new TGDSRecordSet();
								try
								{
									Connection = (UsedConnection() as TIBCConnection).FIConnection;
									Query.SetConnection(Connection);
									Query.SetTransaction(Connection.GetTransaction());
									// A transaction is started only if the connection's own one is
									// not running, and it is committed in the finally block below.
									AutoCommit = !Connection.GetTransaction().GetInTransaction();
									if (AutoCommit)
									{
										Connection.GetTransaction().StartTransaction();
									}

									Query.SetSQL("SELECT RDB$FIELD_NAME, RDB$FIELD_POSITION FROM RDB$RELATION_CONSTRAINTS REL, RDB$INDEX_SEGMENTS IDX" + " WHERE REL.RDB$INDEX_NAME = IDX.RDB$INDEX_NAME AND RDB$RELATION_NAME = '" + (TCRTableInfo.UnQuote(Borland.Delphi.Units.System.GetMetaFromObject(TableInfo) as TCRTableInfo.TCRTableInfoClass, TableInfo.TableName) ?? "").Replace("'", "''") + "'" + " AND RDB$CONSTRAINT_TYPE = 'PRIMARY KEY '" + " ORDER BY RDB$FIELD_POSITION");
									Query.SetProp(prStreamedConnected, false);
									Query.Open();
									Query.FetchAll();
									Query.SetToBegin();
									Query.GetProp(prRowsFetched, ref Value);
									RecordCount = Convert.ToInt32(Value);
									// A negative row count yields an empty array instead of an
									// exception.
									Indices = new string[RecordCount < 0 ? 0 : RecordCount];
									Query.AllocRecBuf(ref RecBuf);
									// Unmanaged 250-byte buffer for the field name text, freed in
									// the finally block.
									Buffer = Marshal.AllocHGlobal(250);
									try
									{
										for (j = 0; j < RecordCount; j++)
										{
											Query.GetNextRecord(RecBuf);
											if (Query.Eof)
											{
												break;
											}

											// Field 1 is RDB$FIELD_NAME, trimmed because catalog
											// names are padded.
											Query.GetField(1, RecBuf, Buffer, ref WasNull);
											if (!WasNull)
											{
												if ((UsedConnection() as TIBCConnection).Options.FUseUnicode)
												{
													Indices[j] = SysUtils.Trim(Marshal.PtrToStringUni(Buffer));
												}
												else
												{
													Indices[j] = SysUtils.Trim(Marshal.PtrToStringAnsi(Buffer));
												}
											}
										}
									}
									finally
									{
										Query.FreeRecBuf(RecBuf);
										Marshal.FreeHGlobal(Buffer);
										Query.Close();
										if (AutoCommit)
										{
											Connection.GetTransaction().Commit();
										}
									}
								}
								finally
								{
									Query.Free();
								}

								// Dataset fields are matched to catalog names by ActualName, so
								// key fields come out in dataset column order rather than key
								// position.
								for (j = 0; j < FieldCount; j++)
								{
									FField = Fields.get_Fields(j);
									if (FField.FieldKind == TFieldKind.fkData)
									{
										Field = this.GetFieldDesc(FField) as TCRFieldDesc;
										if (object.Equals(Field.TableInfo, TableInfo))
										{
											for (i = 0; i < RecordCount; i++)
											{
												if (Field.ActualName == Indices[i])
												{
													Array.Resize(ref FKeyFieldArray, FKeyFieldArray.Length + 1);
													FKeyFieldArray[FKeyFieldArray.Length - 1] = FField;
													Array.Resize(ref KeyAndDataFields.KeyFieldDescs, KeyAndDataFields.KeyFieldDescs.Length + 1);
													KeyAndDataFields.KeyFieldDescs[KeyAndDataFields.KeyFieldDescs.Length - 1] = Field;
												}
											}
										}
									}
								}
							}
							finally
							{
								EndConnection();
							}
						}
					}
				}
				else
				{
					KeyAndDataFields.KeyFieldDescs = new TCRFieldDesc[FKeyFieldArray.Length];
					for (j = 0; j < FKeyFieldArray.Length; j++)
					{
						KeyAndDataFields.KeyFieldDescs[j] = this.GetFieldDesc(FKeyFieldArray[j]) as TCRFieldDesc;
					}
				}

				// Only top-level, writable data descriptors of the chosen table (or of all tables)
				// become data fields.
				for (j = 0; j < Fields.Count; j++)
				{
					Field = this.GetFieldDesc(Fields.get_Fields(j)) as TCRFieldDesc;
					if (Field.FieldDescKind == TFieldDescKind.fdkData)
					{
						if (AllTables || object.Equals(Field.TableInfo, TableInfo))
						{
							if (!Field.ReadOnly && Field.ParentField == null)
							{
								Array.Resize(ref KeyAndDataFields.DataFieldDescs, KeyAndDataFields.DataFieldDescs.Length + 1);
								KeyAndDataFields.DataFieldDescs[KeyAndDataFields.DataFieldDescs.Length - 1] = Field;
							}
						}
					}
				}

				// Without ObjectView, top-level ADT and array descriptors of the record set are
				// added as data fields too, since they have no flat TField.
				if (!ObjectView)
				{
					for (j = 0; j < FIRecordSet.Fields.Count; j++)
					{
						Field = FIRecordSet.Fields.get_Items(j) as TCRFieldDesc;
						if ((Field.DataType == dtADT || Field.DataType == dtArray) && Field.ParentField == null)
						{
							if (AllTables || object.Equals(Field.TableInfo, TableInfo))
							{
								if (!Field.ReadOnly)
								{
									Array.Resize(ref KeyAndDataFields.DataFieldDescs, KeyAndDataFields.DataFieldDescs.Length + 1);
									KeyAndDataFields.DataFieldDescs[KeyAndDataFields.DataFieldDescs.Length - 1] = Field;
								}
							}
						}
					}
				}

				FCachedKeyAndDataFields[CacheIndex] = KeyAndDataFields;
			}
			else
			{
				KeyAndDataFields = FCachedKeyAndDataFields[CacheIndex];
			}
		}

		/// <summary>
		/// For a dataset named Query1 the savepoint is LOCK_Query1.
		/// </summary>
		protected internal string GetSavepointName()
		{
			return "LOCK_" + Name;
		}

		/// <summary>
		/// Parses the list with ExtractFieldName starting at position 1 until an empty name comes
		/// back, so "ID;CODE" yields two fields.
		/// </summary>
		protected internal void FillKeyFieldArray([In] string Value)
		{
			FKeyFieldArray = new TField[0];

			TField Field;
			string FieldName = default;
			int P = default;
			if (!string.IsNullOrEmpty(Value))
			{
				P = 1;
				while (true)
				{
					FieldName = Db.ExtractFieldName(Value, ref P);
					if (!string.IsNullOrEmpty(FieldName))
					{
						Field = FindField(FieldName);
						// An unknown name empties the array before DatabaseErrorFmt raises, so no
						// partial key list remains.
						if (Field is null)
						{
							FKeyFieldArray = new TField[0];
							Db.DatabaseErrorFmt(IBCConsts.SKeyFieldNotFound, new object[] { Name, FieldName }, null);
						}

						Array.Resize(ref FKeyFieldArray, FKeyFieldArray.Length + 1);
						FKeyFieldArray[FKeyFieldArray.Length - 1] = Field;
					}
					else
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returned parameters are needed when the base needs them or when inserting with
		/// DMLRefresh set or an identity field present.
		/// </summary>
		protected override bool NeedReturnParams()
		{
			return (!base.NeedReturnParams() && (State != TDataSetState.dsInsert || !DMLRefresh && IdentityField is null)) ? false : true;
		}

		/// <summary>
		/// Builds the procedure call text into SQL under BeginUpdate; with NeedDescribe, parameters
		/// that do not match the described parameters by position and name are removed.
		/// </summary>
		protected internal void InternalCreateProcCall(string Name, bool IsQuery, bool NeedDescribe)
		{
			BeginConnection(true);
			try
			{
				FCommand.SQL.BeginUpdate();
				int m = default, n = default, p = default, x = default;
				string SQLText = default;
				try
				{
					if (NeedDescribe)
					{
						FCommand.SQL.Text = FICommand.CreateProcCall(Name, IsQuery, true, Options.QuoteNames);
						n = 0;
						x = FICommand.GetParamCount();
						// On a name mismatch n is not advanced, so the next parameter moves into
						// the same position and is compared again.
						while (n < Params.Count)
						{
							if (n < x)
							{
								if (string.Compare(Params[n].Name, FICommand.GetParam(n).GetName()) != 0)
								{
									Params.RemoveParam(Params[n]);
								}
								else
								{
									n = n + 1;
								}
							}
							else
							{
								// Once n reaches the described count, all parameters from the last
								// down to n are removed; with 5 parameters and 3 described,
								// indexes 4 and 3 go and the loop ends.
								m = n;
								p = Params.Count - 1;
								if (m <= p)
								{
									m = m - 1;
									do
									{
										Params.RemoveParam(Params[p]);
										p = p - 1;
									}
									while (p != m);
								}
							}
						}
					}
					else
					{
						(FCommand as TIBCSQL).DoWriteParams(false);
						FCommand.SQL.Text = FICommand.CreateProcCall(Name, IsQuery, false, Options.QuoteNames);
					}

					// The converted SQL is captured while prSQLConverted is set, then written back
					// to the command after EndUpdate and the property reset.
					FICommand.SetProp(prSQLConverted, true);
					SQLText = FICommand.SQL;
					FICommand.Unprepare();
				}
				finally
				{
					FCommand.SQL.EndUpdate();
					FICommand.SetProp(prSQLConverted, false);
				}

				FICommand.SQL = SQLText;
			}
			finally
			{
				EndConnection();
			}
		}

		/// <summary>
		/// Raises an error for a descriptor that is not an array, before fetching the field object.
		/// </summary>
		protected internal TIBCArray GetArray(TFieldDesc FieldDesc)
		{
			if (FieldDesc.DataType != dtArray)
			{
				Db.DatabaseError("SNeedArrayType", null);
			}

			return GetFieldObject(FieldDesc) as TIBCArray;
		}

		protected override void CopyFieldValue([In] [Variant] object Value, out IntPtr ValuePtr, out int ValueType, TFieldDesc FieldDesc, bool UseFieldType = true)
		{
			base.CopyFieldValue(Value, out ValuePtr, out ValueType, FieldDesc, UseFieldType);
		}

		public override string SQLAddWhere(string SQLText, string Condition)
		{
			return IBC.AddWhere(SQLText, Condition);
		}

		protected override string SQLDeleteWhere(string SQLText)
		{
			return IBC.DeleteWhere(SQLText);
		}

		protected override string SQLSetOrderBy(string SQLText, string Fields)
		{
			return IBC.SetOrderBy(SQLText, Fields);
		}

		protected override string SQLGetOrderBy(string SQLText)
		{
			return IBC.GetOrderBy(SQLText);
		}

		protected internal void SetModified(bool Value)
		{
			FModified = Value;
		}

		/// <summary>
		/// Returns false when there is no active record buffer, leaving RecBuf as IntPtr.Zero.
		/// </summary>
		protected internal bool GetActiveRecBuf(ref IntPtr RecBuf)
		{
			RecBuf = base.GetActiveRecBuf(); bool Result = RecBuf != IntPtr.Zero;
			return Result;
		}

		protected internal TData GetData()
		{
			return Data;
		}

		/// <summary>
		/// In dialect 3 the untrimmed value goes through NormalizeName, honoring QuoteNames; in
		/// other dialects, or without a connection, it is trimmed and upper-cased.
		/// </summary>
		protected internal string NormalizeStrValue(string Value)
		{
			string Result = SysUtils.Trim(Value);
			if (UsedConnection() != null && (UsedConnection() as TIBCConnection).SQLDialect == 3)
			{
				Result = TIBCTableInfo.Meta.ei.NormalizeName(Value, Options.QuoteNames);
			}
			else
			{
				Result = MemUtils.AnsiUpperCase(Result);
			}

			return Result;
		}

		/// <summary>
		/// Strips one pair of surrounding double quotes; dialect 1 always upper-cases, dialect 3
		/// only unquoted names, so "Orders" stays Orders while orders becomes ORDERS.
		/// </summary>
		protected internal string UnQuoteValue(string Value)
		{
			bool IsQuoted = false;
			string Result = SysUtils.Trim(Value);
			if (!string.IsNullOrEmpty(Result) && Result[0] == '"')
			{
				if (Result[Result.Length - 1] == '"')
				{
					IsQuoted = true;
					Result = Result.Substring(1);
					if (Result.Length > 0)
					{
						Result = Result.Substring(0, Result.Length - 1);
					}
				}
			}

			if ((UsedConnection() as TIBCConnection).SQLDialect == 1 || ((UsedConnection() as TIBCConnection).SQLDialect == 3 && !IsQuoted))
			{
				Result = MemUtils.AnsiUpperCase(Result);
			}

			return Result;
		}

		protected internal new TField IdentityField => FIdentityField;

        #endregion

        #region 'TCustomIBCDataSet' access methods

        /// <summary>
        /// Defaults: no locking, generator step 1, and generator values fetched on post.
        /// </summary>
        public TCustomIBCDataSet(Component Owner) : base(Owner)
		{
			LockMode = TLockMode.lmNone;
			FGeneratorStep = 1;
			FGeneratorMode = TGeneratorMode.gmPost;
		}

		/// <summary>
		/// Auto-commit is turned off while the base applies cached changes, so they all land in one
		/// update transaction that is started here if it is inactive.
		/// </summary>
		public override void ApplyUpdates()
		{
			bool AutoCommit = default;
			TIBCTransaction UpdateTransaction = default;
			bool NewTransaction = default;
			if (UsedConnection() == null)
			{
				Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SConnectionNotDefined), null);
			}

			AutoCommit = this.AutoCommit;
			this.AutoCommit = false;
			UpdateTransaction = GetUpdateTransaction();
			NewTransaction = !UpdateTransaction.Active;
			if (NewTransaction)
			{
				UpdateTransaction.StartTransaction();
			}

			try
			{
				base.ApplyUpdates();
				// With auto-commit originally on, a transaction started here is committed and
				// ended, while an already running one gets CommitRetaining and stays open.
				if (AutoCommit)
				{
					if (NewTransaction)
					{
						UpdateTransaction.Commit();
					}
					else
					{
						UpdateTransaction.CommitRetaining();
					}
				}
			}
			finally
			{
				this.AutoCommit = AutoCommit;
			}
		}

		/// <summary>
		/// Reports not fetched while the command is still executing.
		/// </summary>
		public override bool Fetched()
		{
			return !(FICommand != null && FICommand.Executing) && base.Fetched();
		}

		public override void UnPrepare()
		{
			// The options, made before the command, unprepare when they are first set.
			if (FCommand != null)
				base.UnPrepare();
		}

		/// <summary>
		/// Locks the current row in the update transaction; at Eof or with no transaction it does
		/// nothing, and Locked stays false.
		/// </summary>
		public void Lock()
		{
			TIBCTransaction Transaction = GetUpdateTransaction();
			if (!Eof && Transaction != null)
			{
				UpdateCursorPos();
				// An inactive transaction is started here and marked with IsLockTrStart; an active
				// one gets a savepoint when the connection allows savepoints.
				if (!Transaction.Active)
				{
					Transaction.StartTransaction();
					IsLockTrStart = true;
				}
				else
				{
					if ((UsedConnection() as TIBCConnection).AllowSavePoints())
					{
						Transaction.StartSavepoint(GetSavepointName());
					}

					IsLockTrStart = false;
				}

				InternalLock();
				Locked = true;
			}
		}

		/// <summary>
		/// Undoes the lock in the same scope Lock created: rolling back the transaction it started,
		/// rolling back to the savepoint, or else RollbackRetaining.
		/// </summary>
		public void Unlock()
		{
			if (Locked)
			{
				TIBCTransaction Transaction = GetUpdateTransaction();
				if (IsLockTrStart)
				{
					Transaction.Rollback();
				}
				else if ((UsedConnection() as TIBCConnection).AllowSavePoints())
				{
					Transaction.RollbackSavepoint(GetSavepointName());
				}
				else
				{
					Transaction.RollbackRetaining();
				}

				Locked = false;
			}
		}

		/// <summary>
		/// Reads the primary-key column names of TableName from the catalog into List and returns
		/// them space-separated, so key columns ID and CODE give " ID CODE" with a leading space.
		/// </summary>
		public string QueryKeyFields(string TableName, TStrings List)
		{
			string Result;
			TGDSRecordSet Query;
			int i;
			TGDSConnection Connection;
			bool AutoCommit;
			int j;
			int k;
			object Value = default;
			IntPtr RecBuf = default;
			IntPtr Buffer = default;
			bool WasNull = default;
			// With a null List a temporary string list collects the names and is freed before
			// returning.
			bool IsTempList = List is null;
			if (IsTempList)
			{
				List = new TStringList();
			}

			try
			{
				BeginConnection(true);
				try
				{
					Query = new TGDSRecordSet();
					try
					{
						Connection = (UsedConnection() as TIBCConnection).FIConnection;
						Query.SetConnection(Connection);
						Query.SetTransaction(Connection.GetTransaction());
						AutoCommit = !Connection.GetTransaction().GetInTransaction();
						if (AutoCommit)
						{
							Connection.GetTransaction().StartTransaction();
						}

						Query.SetSQL("SELECT RDB$FIELD_NAME, RDB$FIELD_POSITION FROM RDB$RELATION_CONSTRAINTS REL, RDB$INDEX_SEGMENTS IDX" + " WHERE REL.RDB$INDEX_NAME = IDX.RDB$INDEX_NAME AND RDB$RELATION_NAME = '" + (UnQuoteValue(TableName) ?? "").Replace("'", "''") + "'" + " AND RDB$CONSTRAINT_TYPE = 'PRIMARY KEY '" + " ORDER BY RDB$FIELD_POSITION");
						Query.SetProp(prStreamedConnected, false);
						Query.Open();
						Query.FetchAll();
						Query.SetToBegin();
						Query.GetProp(prRowsFetched, ref Value);
						Query.AllocRecBuf(ref RecBuf);
						Buffer = Marshal.AllocHGlobal(250);
						try
						{
							Result = "";
							j = 0;
							// k counts down from the fetched row count minus one to 0, so the loop
							// runs once per fetched row unless Eof ends it early.
							k = Convert.ToInt32(Value) - 1;
							i = j;
							while (k >= i)
							{
								Query.GetNextRecord(RecBuf);
								if (Query.Eof)
								{
									break;
								}

								Query.GetField(1, RecBuf, Buffer, ref WasNull);
								if (!WasNull)
								{
									if ((UsedConnection() as TIBCConnection).Options.UseUnicode)
									{
										List.Add(SysUtils.Trim(Marshal.PtrToStringUni(Buffer)));
									}
									else
									{
										List.Add(SysUtils.Trim(Marshal.PtrToStringAnsi(Buffer)));
									}

									// The result string and the list both respect the Unicode
									// option.
									Result += " " + SysUtils.Trim((UsedConnection() as TIBCConnection).Options.UseUnicode ? Marshal.PtrToStringUni(Buffer) : Marshal.PtrToStringAnsi(Buffer));
								}

								k = k - 1;
							}
						}
						finally
						{
							Query.FreeRecBuf(RecBuf);
							Marshal.FreeHGlobal(Buffer);
							Query.Close();
							if (AutoCommit)
							{
								Connection.GetTransaction().Commit();
							}
						}
					}
					finally
					{
						Query.Free();
					}
				}
				finally
				{
					EndConnection();
				}
			}
			finally
			{
				if (IsTempList)
				{
					List.Free();
				}
			}
			return Result;
		}

		/// <summary>
		/// Builds the call text with a parameter describe, which prunes parameters that do not
		/// match the procedure.
		/// </summary>
		public void CreateProcCall(string Name)
		{
			InternalCreateProcCall(Name, false, true);
		}

		public TIBCParam FindParam([In] string Value)
		{
			return Params.FindParam(Value);
		}

		public TIBCParam ParamByName([In] string Value)
		{
			return Params.ParamByName(Value);
		}

		/// <summary>
		/// Returns the blob object of the active record, or null with no active record; a non-blob
		/// field raises SNeedBlobType.
		/// </summary>
		public TIBCBlob GetBlob([In] string FieldName)
		{
			TFieldDesc Field = default;
			TIBCBlob Result;
			bool WasNull = default;
			IntPtr RecBuf = default;
			// Pointer-sized buffer zeroed first so that a field that writes nothing reads back as
			// IntPtr.Zero.
			IntPtr Buffer = Marshal.AllocHGlobal(IntPtr.Size);
			Marshal.WriteIntPtr(Buffer, IntPtr.Zero);
			try
			{
				if (GetActiveRecBuf(ref RecBuf))
				{
					Field = Data.FieldByName(FieldName);
					if (Field.DataType != dtBlob)
					{
						Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SNeedBlobType), null);
					}

					Data.GetField(Field.FieldNo, RecBuf, Buffer, ref WasNull);
					// The field value is a GC handle, resolved to its target object and cast to
					// TIBCBlob.
					Result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Buffer)) as TIBCBlob;
				}
				else
				{
					Result = null;
				}
			}
			finally
			{
				Marshal.FreeHGlobal(Buffer);
			}
			return Result;
		}

		public TIBCArray GetArray([In] string FieldName)
		{
			TFieldDesc Field = Data.FieldByName(FieldName);
			return GetArray(Field);
		}

		[Browsable(false)]
		public new bool AutoCommit
		{
			get
			{
				return base.AutoCommit;
			}
			set
			{
				base.AutoCommit = value;
			}
		}

		[Browsable(false)]
		public new TIBCConnection Connection
		{
			get
			{
				return GetConnection();
			}
			[param: In]
			set
			{
				SetConnection(value);
			}
		}

		public new TIBCParams Params
		{
			get
			{
				return GetParams();
			}
			[param: In]
			set
			{
				SetParams(value);
			}
		}

		/// <summary>
		/// Always returns false.
		/// </summary>
		public bool stored_Params()
		{
			return false;
		}

		[Browsable(false)]
		public int RowsFetched
		{
			get
			{
				return GetRowsFetched();
			}
		}

		[Browsable(false)]
		public new bool IsQuery
		{
			get
			{
				return base.IsQuery;
			}
		}

		[Browsable(false)]
		public int SQLType
		{
			get
			{
				return GetSQLType();
			}
		}

		[Browsable(false)]
		public string Cursor
		{
			get
			{
				return GetCursor();
			}
		}

		[Browsable(false)]
		public TLockMode LockMode
		{
			get
			{
				return FLockMode;
			}
			[param: In]
			set
			{
				SetLockMode(value);
			}
		}

		[Browsable(false)]
		public new TIBCDataSetOptions Options
		{
			get
			{
				return GetOptions();
			}
			[param: In]
			set
			{
				SetOptions(value);
			}
		}

		[Browsable(false)]
		public string KeyFields
		{
			get
			{
				return FKeyFields;
			}
			set
			{
				SetKeyFields(value);
			}
		}

		[Browsable(false)]
		public bool DMLRefresh
		{
			get
			{
				return FDMLRefresh;
			}
			set
			{
				FDMLRefresh = value;
			}
		}

		[Browsable(false)]
		public string KeyGenerator
		{
			get
			{
				return FKeyGenerator;
			}
			set
			{
				SetKeyGenerator(value);
			}
		}

		[Browsable(false)]
		public TGeneratorMode GeneratorMode
		{
			get
			{
				return FGeneratorMode;
			}
			[param: In]
			set
			{
				SetGeneratorMode(value);
			}
		}

		[Browsable(false)]
		public int GeneratorStep
		{
			get
			{
				return FGeneratorStep;
			}
			set
			{
				SetGeneratorStep(value);
			}
		}

		/// <summary>
		/// SQLLock is slot 4 of the update SQL list, after the slots the base class uses.
		/// </summary>
		[Browsable(false)]
		public TStrings SQLLock
		{
			get
			{
				return GetUpdateSQLIndex(4);
			}
			set
			{
				SetUpdateSQLIndex(4, value);
			}
		}

		/// <summary>
		/// Reads through GetTransaction, so it shows the connection's default transaction when none
		/// is set explicitly.
		/// </summary>
		public new TIBCTransaction Transaction
		{
			get
			{
				return GetTransaction();
			}
			[param: In]
			set
			{
				SetTransaction(value);
			}
		}

		public bool stored_Transaction()
		{
			return IsTransactionStored();
		}

		/// <summary>
		/// Unlike Transaction, this returns only the explicit field, without falling back.
		/// </summary>
		[Browsable(false)]
		public new TIBCTransaction UpdateTransaction
		{
			get
			{
				return (TIBCTransaction)FUpdateTransaction;
			}
			[param: In]
			set
			{
				SetUpdateTransaction(value);
			}
		}

		[Browsable(false)]
		public string Plan
		{
			get
			{
				return GetPlan();
			}
		}

		[Browsable(false)]
		public IntPtr Handle
		{
			get
			{
				return GetHandle();
			}
		}

		[Browsable(false)]
		public new TIBCUpdateSQL UpdateObject
		{
			get
			{
				return GetUpdateObject();
			}
			set
			{
				SetUpdateObject(value);
			}
		}

        #endregion

        #region Helpers

		/// <summary>
		/// One-based substring like Delphi Copy: an Index below 1 is raised to 1 and Count is
		/// clipped to the end, so CopyStr("ABCDEF", 2, 3) is "BCD" and CopyStr("ABC", 5, 1) is "".
		/// </summary>
		private static string CopyStr(string S, int Index, int Count)
		{
			int Length = S?.Length ?? 0;
			if (Index < 1)
			{
				Index = 1;
			}

			if (Count <= 0 || Index > Length)
			{
				return "";
			}

			if (Count > Length - Index + 1)
			{
				Count = Length - Index + 1;
			}

			return S.Substring(Index - 1, Count);
		}

		/// <summary>
		/// One-based position with 0 for not found or empty input; IndexOf's -1 becomes 0.
		/// </summary>
		private static int PosStr(string SubStr, string S)
		{
			if (string.IsNullOrEmpty(S) || string.IsNullOrEmpty(SubStr))
			{
				return 0;
			}

			return S.IndexOf(SubStr, StringComparison.Ordinal) + 1;
		}

		/// <summary>
		/// Skips the first seven characters, the length of DEFAULT, then removes surrounding single
		/// quotes, so DEFAULT 'abc' becomes abc.
		/// </summary>
		private static void SelfFixDefValue(string Value, TField Field)
		{
			string DefValue = SysUtils.Trim(CopyStr(Value, 8, int.MaxValue));
			if (DefValue[0] == '\'')
			{
				if (DefValue[DefValue.Length - 1] == '\'')
				{
					DefValue = CopyStr(DefValue, 2, DefValue.Length - 2);
				}
			}

			// Numeric defaults swap the first dot for the local decimal separator, so 1.5 becomes
			// 1,5 when the separator is a comma.
			if (Field is TNumericField && string.Compare(SysUtils.DecimalSeparator, ".") != 0 && PosStr(".", DefValue) > 0)
			{
				int DotPos = PosStr(".", DefValue);
				DefValue = DefValue.Substring(0, DotPos - 1) + SysUtils.DecimalSeparator[0] + DefValue.Substring(DotPos);
			}

			// An empty default is stored as the marker that SetDefaultExpressionValue turns back
			// into an empty string.
			if (string.IsNullOrEmpty(DefValue))
			{
				DefValue = "IBDAC_EMPTY_STRING";
			}

			Field.DefaultExpression = DefValue;
		}

		/// <summary>
		/// Returns true at the first writable record-set descriptor and false when there are none.
		/// </summary>
		private static bool SelfIsAnyFieldDescCanBeModified([In] TCustomIBCDataSet Self)
		{
			int i = default;
			int n = default;
			bool Result = false;
			n = 0;
			i = Self.FIRecordSet.Fields.Count - 1;
			while (n <= i)
			{
				if (!((TFieldDesc)Self.FIRecordSet.Fields.get_Items(n)).ReadOnly)
				{
					Result = true;
					break;
				}

				n = n + 1;
			}
			return Result;
		}

		/// <summary>
		/// Sets Origin to table.column for each data field, walking from the last field to the
		/// first; queries build the table part with GenerateTableName and quote the descriptor
		/// name, while tables use FTableName and the field name.
		/// </summary>
		private static void SelfAssignOrigin([In] TCustomIBCDataSet Self)
		{
			TField Field = default;
			TFieldDesc FieldDesc = default;
			string TableName = default;
			int i = Self.Fields.Count - 1;
			if (i >= 0)
			{
				do
				{
					Field = Self.Fields.get_Fields(i);
					if (Field.FieldKind == TFieldKind.fkData)
					{
						FieldDesc = Self.GetFieldDesc(Field);
						if (!(Self is TCustomIBCTable))
						{
							TableName = CRAccess.GenerateTableName(FieldDesc);
							Field.Origin = SysUtils.Format("%s.%s", new object[] { TableName, Self.QuoteName(FieldDesc.Name) });
						}
						else
						{
							Field.Origin = SysUtils.Format("%s.%s", new object[] { (Self as TCustomIBCTable).FTableName, Field.FieldName });
						}
					}

					i = i - 1;
				}
				while (!(i == -1));
			}
		}

		/// <summary>
		/// Runs the given SQL on the update query and assigns its first result field to Field, with
		/// the same transaction switch and monitor calls as SelectNumberValue.
		/// </summary>
		private static void SelfSelectDefaultValue([In] TField Field, [In] TCustomIBCDataSet Self, string SQL)
		{
			TIBCSQLMonitor.MetaTIBCSQLMonitor SQLMonitor = default;
			uint TimeStart = 0;
			Self.CheckUpdateQuery(TStatementType.stQuery);
			TCustomIBCDataSet UpdateQuery = Self.FUpdateQuery as TCustomIBCDataSet;
			UpdateQuery.Transaction = Self.UsedTransaction();
			try
			{
				UpdateQuery.SQL.Text = SQL;
				SQLMonitor = (Self.UsedConnection() as TIBCConnection).GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor;
				if (!Self.FLockDebug)
				{
					if (TCustomDASQLMonitor.HasMonitor(SQLMonitor) || Self.Debug)
					{
						TCustomDASQLMonitor.SQLExecute(SQLMonitor, Self, SQL, UpdateQuery.Params, "Select default value", ref TimeStart, true);
					}
				}

				UpdateQuery.Execute();
				Field.Assign(UpdateQuery.Fields.get_Fields(0));
			}
			finally
			{
				UpdateQuery.Transaction = Self.GetUpdateTransaction();
			}

			if (!Self.FLockDebug)
			{
				if (TCustomDASQLMonitor.HasMonitor(SQLMonitor) || Self.Debug)
				{
					TCustomDASQLMonitor.SQLExecute(SQLMonitor, Self, SQL, UpdateQuery.Params, "Select default value", ref TimeStart, false);
				}
			}
		}

		/// <summary>
		/// Activates the dataset if it is inactive, then turns the record set's index fields into a
		/// TIndexDef; ascending A and descending B give Fields "A;B" and DescFields "B".
		/// </summary>
		private static TIndexDef SelfCreateIndexDef([In] TCustomIBCDataSet Self)
		{
			TIndexDef Result = null;
			int i = default;
			int n = default;
			string S = default;
			string IndexFields = "";
			string DescFields = "";
			if (!Self.Active)
			{
				Self.Active = true;
			}
			Self.Data.InitFields();
			if ((Self.Data as TGDSRecordSet).GetIndexFields().Count > 0)
			{
				Result = new TIndexDef(null);
				n = 0;
				i = (Self.Data as TGDSRecordSet).GetIndexFields().Count - 1;
				if (i >= n)
				{
					i = i + 1;
					do
					{
						S = (Self.Data as TGDSRecordSet).GetIndexFields()[n].FieldDesc.Name;
						if (!string.IsNullOrEmpty(IndexFields))
						{
							IndexFields = IndexFields + ";" + S;
						}
						else
						{
							IndexFields = S;
						}

						if ((Self.Data as TGDSRecordSet).GetIndexFields()[n].DescendingOrder)
						{
							if (!string.IsNullOrEmpty(DescFields))
							{
								DescFields = DescFields + ";" + S;
							}
							else
							{
								DescFields = S;
							}
						}

						n = n + 1;
					}
					while (n != i);
				}

				Result.Fields = IndexFields;
				Result.DescFields = DescFields;
				// An index definition without fields is freed and null returned, as also happens
				// when there are no index fields.
				if (string.IsNullOrEmpty(Result.Fields))
				{
					Result.Free();
					Result = null;
				}
			}
			return Result;
		}

		#endregion
	}
}
