/*
 * Turns a data set's pending edits into database statements, runs them, and copies the results
 * back. It covers inserts, updates, deletes, locks and both single-record and quick refreshes.
 * Most paths go through PerformSQL: CheckUpdateSQL picks or generates the SQL and readies a cached
 * helper component, SetUpdateParams binds field values, UpdateExecute runs the statement, and the
 * result rows or return parameters are then merged into the data set's record buffers. Locking and
 * unlocking share the fixed transaction and FIsLockTrStart, so SetSavepoint must run before a lock
 * for PerformUnLock and EndUpdate to know whether to roll back, roll back to a savepoint, or
 * commit. In cached batch mode, statements are queued in FBatchSQLs and FBatchParams instead of
 * running, until FlushBatch executes them together.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi;
using DelphiSystem = Borland.Delphi.Units.System;
using SysUtils = Borland.Vcl.Units.SysUtils;
using Db = Borland.Vcl.Units.Db;
using Variants = Borland.Vcl.Units.Variants;
using TypInfo = Borland.Vcl.Units.TypInfo;
using DBCommon = Borland.Vcl.Units.DBCommon;
using MemUtils = JallaRel.Dac.Units.MemUtils;
using DAConsts = JallaRel.Dac.Units.DAConsts;
using DBAccess = JallaRel.Dac.Units.DBAccess;
namespace JallaRel.Dac
{
	[TUnitName("JallaRel.Dac.DBAccess")]
	public partial class TDADataSetUpdater : TDataSetUpdater, IDisposable
	{
		/// <summary>
		/// Data set whose records are written and refreshed; it is taken from the owning service in
		/// the constructor and never replaced.
		/// </summary>
		protected internal TCustomDADataSet FDataSet;
		/// <summary>
		/// Owning service, which supplies the SQL generator, key fields, identity field,
		/// auto-commit state and refresh settings used throughout.
		/// </summary>
		protected internal TDADataSetService FDataSetService;
		/// <summary>
		/// True when SetSavepoint had to start the transaction itself. Unlocking then rolls back
		/// the whole transaction, and a successful update may commit it. False means only a
		/// savepoint was taken inside an already active transaction.
		/// </summary>
		protected internal bool FIsLockTrStart;
		/// <summary>
		/// One cached helper component per statement type, indexed by the type's ordinal. Each kind
		/// of statement keeps its own SQL, parameters and preparation between calls.
		/// </summary>
		protected internal Component[] FUpdateComponents;
		/// <summary>
		/// Component prepared by the latest CheckUpdateQuery or CheckUpdateSQL call; execution,
		/// parameter binding and result reading all go through it.
		/// </summary>
		protected internal Component FUpdateQuery;
		/// <summary>
		/// Text of the queued batch: each statement is separated from the previous one by a line
		/// break and ends with a semicolon.
		/// </summary>
		protected internal StringBuilder FBatchSQLs;
		/// <summary>
		/// Parameters of every queued batch statement, in queue order. It is created on first use
		/// in SetUpdateParams and assigned to the helper when the batch is flushed.
		/// </summary>
		protected internal TDAParams FBatchParams;
		/// <summary>
		/// Count of statements in the current batch; it is also the number embedded in renamed
		/// batch parameter names, so each statement's parameters stay distinct.
		/// </summary>
		protected internal int FBatchStatements;
		/// <summary>
		/// Set while a refresh runs inside an insert or update, so SetUpdatableResultSetFields
		/// fills the buffer without writing the record back through PutRecord.
		/// </summary>
		protected internal bool FRefreshInUpdate;
		/// <summary>
		/// When true, the row fetched by a lock statement is compared with the local values and a
		/// changed record raises an error; the constructor sets it to true.
		/// </summary>
		protected internal bool FCheckOnLock;
		protected internal bool Disposed_;
		
		/// <summary>
		/// Length of the per-statement component array and upper bound of every loop over statement
		/// types.
		/// </summary>
		private const int StatementTypeCount = 10;
		
		/// <summary>
		/// Hook: false forces every parameter to input direction and lets AssignReturnParams read
		/// back every parameter; descendants returning true keep output and result directions.
		/// </summary>
		protected internal virtual  bool UseParamType()
		{
			bool __result = default(bool);
			__result = false;
			return __result;
		}
		
		/// <summary>
		/// Controls whether a non-batched insert, update or delete copies parameter values back
		/// into fields after execution; the refresh type always does.
		/// </summary>
		protected internal virtual  bool NeedReturnParams()
		{
			bool __result = default(bool);
			__result = FDataSet.Options.ReturnParams;
			return __result;
		}
		
		/// <summary>
		/// Lets descendants suppress the refresh after insert that the roAfterInsert option would
		/// otherwise trigger.
		/// </summary>
		protected internal virtual  bool RefreshAfterInsertAllowed()
		{
			bool __result = default(bool);
			__result = true;
			return __result;
		}
		
		/// <summary>
		/// Hooks for descendants that need a connection before an insert (here) or an edit (next
		/// method); both default to false, which makes IsPreconnected false.
		/// </summary>
		protected internal virtual  bool IsNeedInsertPreconnect()
		{
			bool __result = default(bool);
			__result = false;
			return __result;
		}
		
		protected internal virtual  bool IsNeedEditPreconnect()
		{
			bool __result = default(bool);
			__result = false;
			return __result;
		}
		
		/// <summary>
		/// True only in edit state with the edit hook set, or in insert state with the insert hook
		/// set.
		/// </summary>
		protected internal virtual  bool IsPreconnected()
		{
			bool __result = default(bool);
			__result = ((FDataSet.State == TDataSetState.dsEdit) && IsNeedEditPreconnect()) 
				|| ((FDataSet.State == TDataSetState.dsInsert) && IsNeedInsertPreconnect());
			return __result;
		}
		
		/// <summary>
		/// PrepareUpdate uses this to decide whether the lock can travel in its combined statement.
		/// The result is false when the resolved lock text is non-empty and does not start with
		/// FOR. It is also false when refresh-before-edit is on and either a refresh statement
		/// exists or full refresh applies. In those cases PerformLock locks on its own.
		/// </summary>
		protected internal virtual  bool CanRefreshByLock()
		{
			bool __result = default(bool);
			string SQL = "";
			string RSQL = "";
			SQL = GetUpdateStatement(TStatementType.stLock);
			RSQL = GetUpdateStatement(TStatementType.stRefresh);
			__result = !((!string.IsNullOrEmpty(SQL) && (DelphiSystem.Pos("FOR", MemUtils.AnsiUpperCase(SQL)) != 1)) 
				|| (((FDataSet.RefreshOptions & TRefreshOptions.roBeforeEdit) != 0) && 
				(!string.IsNullOrEmpty(RSQL) || FDataSetService.IsFullRefresh())));
			return __result;
		}
		
		protected internal TCRCommand GetICommand()
		{
			TCRCommand __result = default(TCRCommand);
			__result = FDataSet.FICommand;
			return __result;
		}
		
		protected internal TCRRecordSet GetIRecordSet()
		{
			TCRRecordSet __result = default(TCRRecordSet);
			__result = FDataSet.FIRecordSet;
			return __result;
		}
		
		protected internal void CheckIRecordSet()
		{
			FDataSet.CheckIRecordSet();
		}
		
		protected internal TLockMode GetLockMode()
		{
			TLockMode __result = default(TLockMode);
			__result = FDataSet.LockMode;
			return __result;
		}
		
		protected internal TCustomDAUpdateSQL GetUpdateObject()
		{
			TCustomDAUpdateSQL __result = default(TCustomDAUpdateSQL);
			__result = FDataSet.UpdateObject;
			return __result;
		}
		
		/// <summary>
		/// Returns the raw stored text for the statement type, without the WHERE and FOR expansion
		/// that GetUpdateStatement applies.
		/// </summary>
		protected internal string GetUpdateSQL(TStatementType StatementType)
		{
			string __result = default(string);
			__result = FDataSet.FUpdateSQL[((int)(StatementType))].Text;
			return __result;
		}
		
		protected internal TCustomDAConnection UsedConnection()
		{
			TCustomDAConnection __result = default(TCustomDAConnection);
			__result = FDataSet.UsedConnection();
			return __result;
		}
		
		protected internal TDATransaction UsedTransaction()
		{
			TDATransaction __result = default(TDATransaction);
			__result = FDataSet.UsedTransaction();
			return __result;
		}
		
		protected internal TDATransaction UsedUpdateTransaction()
		{
			TDATransaction __result = default(TDATransaction);
			__result = FDataSet.UsedUpdateTransaction();
			return __result;
		}
		
		protected internal void SetRowsAffected(int Value)
		{
			FDataSet.FRowsAffected = Value;
		}
		
		/// <summary>
		/// Every caller in this class pairs this with EndConnection in a finally block.
		/// </summary>
		protected internal void BeginConnection()
		{
			FDataSet.BeginConnection(true);
		}
		
		protected internal void EndConnection()
		{
			FDataSet.EndConnection();
		}
		
		/// <summary>
		/// Writes the identity value reported by GetIdentityFieldValue into the identity field;
		/// nothing happens when there is no identity field or the hook returns false.
		/// </summary>
		protected internal void SetIdentityFieldValue()
		{
			object Value = null;
			if ((FDataSetService.FIdentityField != null) && GetIdentityFieldValue(ref Value))
			{
				bool ReadOnly = default(bool);
				ReadOnly = FDataSetService.FIdentityField.ReadOnly;
				try
				{
					// The temporary state and the lifted ReadOnly flag let NewValue be written
					// even to a read-only field; both are restored in the finally block even if
					// the write fails.
					FDataSet.SetTempState(FDataSet.State);
					FDataSetService.FIdentityField.ReadOnly = false;
					FDataSetService.FIdentityField.NewValue = Value;
				}
				finally { FDataSetService.FIdentityField.ReadOnly = ReadOnly;
				FDataSet.RestoreState(FDataSet.State); }
			}
		}
		
		protected internal virtual  bool GetIdentityFieldValue([Variant] ref object Value)
		{
			bool __result = default(bool);
			__result = false;
			return __result;
		}
		
		/// <summary>
		/// The name is truncated to 30 characters. For a data set named
		/// CustomersOrdersDetailsQuery1, LOCK_ plus 28 characters gives 33, which is cut to
		/// LOCK_CustomersOrdersDetailsQue.
		/// </summary>
		protected internal string GetSavepointName()
		{
			string __result = default(string);
			__result = "LOCK_" + FDataSet.Name;
			if (__result.Length > 30)
				__result = __result.Substring(1 - 1, 30);
			return __result;
		}
		
		/// <summary>
		/// When false, PerformUnLock skips the savepoint rollback and falls back to a retaining
		/// rollback or a full rollback.
		/// </summary>
		protected internal virtual  bool SavepointAllowed()
		{
			bool __result = default(bool);
			__result = true;
			return __result;
		}
		
		/// <summary>
		/// Must run before a lock statement. With no active transaction it starts one and records
		/// that in FIsLockTrStart; otherwise it marks a savepoint, when allowed, so that only the
		/// lock can be undone.
		/// </summary>
		protected internal virtual  void SetSavepoint()
		{
			TDATransaction Tr = default(TDATransaction);
			Tr = UsedUpdateTransaction();
			if (!Tr.Active)
			{
				Tr.StartTransaction();
				FIsLockTrStart = true;
			}
			else
			{
				if (SavepointAllowed())
					Tr.DoSavepoint(GetSavepointName());
				FIsLockTrStart = false;
			}
			// Pinning the transaction makes GetUpdateTransaction send later statements, including
			// the lock itself, through it until PerformUnLock or EndUpdate clears it.
			FFixedTransaction = Tr;
		}
		
		/// <summary>
		/// Resolves a parameter name to a data set field. The Old flag tells whether the pre-edit
		/// value is wanted, and AFieldNo returns a numeric field number when the name parsed as
		/// one, or -1.
		/// </summary>
		protected internal virtual  TField FieldByParamName(ref string ParamName, ref bool Old, ref int AFieldNo)
		{
			TField __result = default(TField);
			// Old starts true when the name begins with OLD_, compared without regard to case.
			Old = SysUtils.CompareText(StrCopy(ParamName, 1, 4), "OLD_") == 0;
			__result = null;
			if (Old)
			{
				// A field literally named like the parameter wins, and Old is cleared. Otherwise
				// the prefix is dropped: for OLD_PRICE with no such field, the name becomes PRICE
				// and Old stays true.
				__result = FDataSet.FindField(ParamName);
				if (__result != null)
					Old = false;
				else
					ParamName = StrCopy(ParamName, 5, ParamName.Length - 4);
			}
			if (__result == null)
			{
				// Purely numeric names are field numbers. OLD_3 with no field of that name becomes
				// 3 and maps to the field whose FieldNo is 3.
				if (int.TryParse(ParamName, NumberStyles.AllowLeadingWhite | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out AFieldNo))
					__result = FieldByFieldNo(this, AFieldNo);
				else
					AFieldNo = -1;
			}
			else
				AFieldNo = -1;
			// Falls back to a plain name lookup, which also covers a numeric name with no matching
			// field number.
			if (__result == null)
				__result = FDataSet.FindField(ParamName);
			return __result;
		}
		
		/// <summary>
		/// Resolves stored statement text, with two expansions. A refresh written as a bare WHERE
		/// clause is merged into the data set's own query. A lock written as a bare FOR clause is
		/// appended to the refresh statement.
		/// </summary>
		protected internal virtual  string GetUpdateStatement([In] TStatementType StatementType)
		{
			string __result = default(string);
			TStrings Query = FDataSet.FUpdateSQL[((int)(StatementType))];
			if (Query == null)
				__result = "";
			else
			{
				__result = Query.Text;
				if (StatementType == TStatementType.stRefresh)
				 {
					__result = SysUtils.Trim(__result);
					// For a stored refresh of WHERE ID = :ID, the condition ID = :ID is added to
					// the base or final SQL, depending on the compatibility switch.
					if (DelphiSystem.Pos("WHERE", MemUtils.AnsiUpperCase(__result)) == 1)
					{
						string SQL = "";
						if (DBAccess.SQLGeneratorCompatibility)
							SQL = FDataSet.BaseSQL;
						else
							SQL = FDataSet.FinalSQL;
						// Copying from position 6 drops the five letters of WHERE before the
						// condition is trimmed.
						__result = FDataSet.SQLAddWhere(SQL, SysUtils.Trim(StrCopy(__result, 6, __result.Length)));
					}
				}
				else
					if (StatementType == TStatementType.stLock)
				 {
					__result = SysUtils.Trim(__result);
					// A lock of FOR UPDATE becomes the resolved refresh text, a line break, then
					// FOR UPDATE, so one statement both locks and refetches the row.
					if (DelphiSystem.Pos("FOR", MemUtils.AnsiUpperCase(__result)) == 1)
						__result = GetUpdateStatement(TStatementType.stRefresh) + "\r\n" + __result;
				}
			}
			return __result;
		}
		
		/// <summary>
		/// Selects the cached helper for the statement type, creating it on first use. It then
		/// points the helper at the current connection and the right transaction and, for data set
		/// helpers, copies the relevant options. The helper is stored back in FUpdateComponents.
		/// </summary>
		protected internal virtual  void CheckUpdateQuery([In] TStatementType StatementType)
		{
			FUpdateQuery = FUpdateComponents[((int)(StatementType))];
			if (FUpdateQuery == null)
			{
				// A new helper can only be created from a connection, so a missing connection
				// stops here.
				if (UsedConnection() == null)
					throw new EAssertionFailed("Assertion failure");
				// The new helper's record set is tied to this updater through its Component
				// property.
				FUpdateQuery = UsedConnection().CreateDataSet();
				((TCustomDADataSet)FUpdateQuery).CheckIRecordSet();
				((TCustomDADataSet)FUpdateQuery).FIRecordSet.Component = this;
			}
			else
				if (FUpdateQuery is TCustomDADataSet)
			{
				((TCustomDADataSet)FUpdateQuery).Connection = UsedConnection();
			}
			else
					if (FUpdateQuery is TCustomDASQL)
			{
				((TCustomDASQL)FUpdateQuery).Connection = UsedConnection();
			}
			else
				throw new EAssertionFailed("FUpdateQuery is " + FUpdateQuery.GetType().Name);
			TDBAccessUtils.SetLockDebug(FUpdateQuery, true);
			if (FUpdateQuery is TCustomDADataSet)
			{
				((TCustomDADataSet)FUpdateQuery).Close();
				((TCustomDADataSet)FUpdateQuery).Transaction = GetUpdateTransaction(this, StatementType);		
				// Batch helpers do not parse parameters from the text, because PerformSQL assigns
				// them from FBatchParams.
				if (StatementType == TStatementType.stBatchUpdate)
				{
					((TCustomDADataSet)FUpdateQuery).ParamCheck = false;
					((TCustomDADataSet)FUpdateQuery).Params.Clear();
				}
				((TCustomDADataSet)FUpdateQuery).ReadOnly = true;
				((TCustomDADataSet)FUpdateQuery).Options.NumberRange = false;
				((TCustomDADataSet)FUpdateQuery).Options.TrimFixedChar = FDataSet.Options.TrimFixedChar;
				((TCustomDADataSet)FUpdateQuery).Options.TrimVarChar = FDataSet.Options.TrimVarChar;
				((TCustomDADataSet)FUpdateQuery).Options.FlatBuffers = true;
				((TCustomDADataSet)FUpdateQuery).Options.FullRefresh = FDataSet.Options.FullRefresh;
				// Long-string handling is copied only for the refresh types, whose result rows are
				// copied into the data set's fields.
				if ((StatementType == TStatementType.stRefresh) || (StatementType == TStatementType.stRefreshQuick) || (StatementType == TStatementType.stRefreshCheckDeleted))
					((TCustomDADataSet)FUpdateQuery).Options.LongStrings = FDataSet.Options.LongStrings;
				// Descendants adjust the helper further here, after the shared options are set.
				SetUpdateQueryOptions(StatementType);
			}
			else
				if (FUpdateQuery is TCustomDASQL)
			{
				((TCustomDASQL)FUpdateQuery).Transaction = GetUpdateTransaction(this, StatementType);
			}
			FUpdateComponents[((int)(StatementType))] = FUpdateQuery;
		}
		
		/// <summary>
		/// Empty hook called at the end of CheckUpdateQuery for data set helpers.
		/// </summary>
		protected internal virtual  void SetUpdateQueryOptions([In] TStatementType StatementType)
		{
		}
		
		/// <summary>
		/// Chooses the helper and its SQL for the requested statement set. Text is taken from the
		/// SQL argument, then the batch text, the update object, the stored statement, and finally
		/// the generator when UseGenerator is true. ParamsInfo is filled only on the generator
		/// path. Outside batch mode the text is installed on the helper; in batch mode DML text is
		/// queued.
		/// </summary>
		protected internal virtual  void CheckUpdateSQL([In] string SQL, [In] TStatementTypes StatementTypes, out TDAParamsInfo ParamsInfo, [DefaultParameterValue(true)] bool UseGenerator)
		{
			bool FirstSQL = false;
			TStatementType StatementType = default(TStatementType);
			TStatementTypes Stmt = default(TStatementTypes);
			TStatementType EStmtType = default(TStatementType);
			bool UpdateNames = false;
			string Query = "";
			TStrings UpdateQuery = default(TStrings);
			ParamsInfo = null;
			FirstSQL = true;
			UpdateNames = true;
			Stmt = StatementTypes;
			// The resolved lock statement already carries the refresh when it was written as a FOR
			// clause, so refresh is dropped from a set that contains both.
			if (((Stmt  & TStatementTypes.stLock) != 0) && ((Stmt  & TStatementTypes.stRefresh) != 0)) 
				Stmt = Stmt  & (~(TStatementTypes.stRefresh));
			StatementType = TStatementType.stCustom;
			// Reduces the set to one statement type. The first member found is kept, and a second
			// member turns the result into stCustom and ends the loop. So stInsert alone stays
			// stInsert, while stInsert plus stRefresh becomes stCustom.
			for (EStmtType = TStatementType.stQuery; ((int)(EStmtType)) < StatementTypeCount; EStmtType++)
			{
				if ((Stmt  & StatementTypeToSet(EStmtType)) != 0) 
				{
					if (StatementType != TStatementType.stCustom)
						StatementType = TStatementType.stCustom;
					else
						StatementType = EStmtType;
					if (StatementType == TStatementType.stCustom)
						break;
				}
			}
			FUpdateQuery = null;
			try
			{
				if (GetUpdateObject() != null)
				{
					// A component supplied by the update object replaces the cached helper. Its
					// text is used as it is, so UpdateNames is cleared and none of the text
					// selection below runs.
					FUpdateQuery = GetUpdateObject().GetObjectIndex((sbyte)StatementType);
					if (FUpdateQuery != null)
					{
						UpdateNames = false;
						// A supplied component must have SQL, unless it is a data set that
						// generates its own.
						if (!(FUpdateQuery is TCustomDADataSet) || !((TCustomDADataSet)FUpdateQuery).SQLAutoGenerated())
						{
							if (TDBAccessUtils.GetSQL(FUpdateQuery).Count == 0)
								Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SUpdateObjectEmptySQL), null);
						}
					}
				}
				if (FUpdateQuery == null)
					CheckUpdateQuery(StatementType);
			}
			finally { if (FUpdateQuery == null)
					throw new EAssertionFailed("FUpdateQuery = nil. StatementTypes = " + SysUtils.IntToStr(((int)(StatementTypes)))); }
			// Runs only for cached helpers. DML statements commit automatically only when the
			// service reports auto-commit.
			if (UpdateNames)
			{
				TDBAccessUtils.SetAutoCommit(FUpdateQuery, (((StatementTypes  & (TStatementTypes.stInsert | TStatementTypes.stUpdate | TStatementTypes.stDelete | TStatementTypes.stBatchUpdate)) != 0) && 
					FDataSetService.IsAutoCommit()));
				Query = SQL;
				// A batch flush executes the queued text, passed through the PrepareBatch hook.
				if (StatementType == TStatementType.stBatchUpdate)
					Query = PrepareBatch(FBatchSQLs.ToString());
				else
						if (string.IsNullOrEmpty(Query))
				{
					UpdateQuery = null;
					if (GetUpdateObject() != null)
						UpdateQuery = GetUpdateObject().GetSQLIndex((sbyte)StatementType);
					if (UpdateQuery != null)
						Query = UpdateQuery.Text;
					if (string.IsNullOrEmpty(Query))
					{
						Query = GetUpdateStatement(StatementType);
						if (!string.IsNullOrEmpty(Query) && FDataSet.Macros.Count > 0)
							FDataSet.Macros.Expand(ref Query);
						// The generator runs only when every other source gave empty text and
						// UseGenerator is true. FirstSQL is cleared because SetSQLText installs
						// the text itself.
						if (string.IsNullOrEmpty(Query) & UseGenerator)
						{
							FirstSQL = false;
							int BatchStatements = default(int);
							// -1 tells the generator that this is not a batch; otherwise the
							// current statement count is passed.
							if (BatchUpdate())
								BatchStatements = FBatchStatements;
							else
								BatchStatements = -1;
							TDAParams Params;
							// Quick and check-deleted refreshes get no parameter list when a
							// filter SQL or a server-side master-detail link is active; the
							// generator then builds SQL without it.
							if ((StatementType == TStatementType.stRefreshCheckDeleted || StatementType == TStatementType.stRefreshQuick) 
								    && (!string.IsNullOrEmpty(FDataSet.FilterSQL) || ((FDataSet.DataSource != null) && !string.IsNullOrEmpty(FDataSet.MasterFields) && !string.IsNullOrEmpty(FDataSet.DetailFields) && 
								!FDataSet.Options.LocalMasterDetail)))
								Params = null;
							else
								Params = TDBAccessUtils.GetParams(FUpdateQuery);
							Query = FDataSetService.FSQLGenerator.GenerateSQL(StatementType, ((TComponentHelper.get_ComponentState(FDataSet)  & TComponentState.csDesigning) == 0) && !FDataSet.Options.UpdateAllFields, Params, BatchStatements);
							bool b_EnableParamRef = default(bool);
							// Parameter references are enabled only for insert, update and delete.
							if (StatementType == TStatementType.stInsert || StatementType == TStatementType.stUpdate || StatementType == TStatementType.stDelete)
								b_EnableParamRef = true;
							else
								b_EnableParamRef = false;
							bool AutoCreateParams;
							if (Params == null)
								AutoCreateParams = false;
							else
							{
								// Parameters are not created from the text for quick refreshes.
								// Nor are they for a plain refresh when the data set has its own
								// parameters or full refresh applies. SetUpdateParams then fills
								// the parameters by other means.
								if (StatementType == TStatementType.stRefreshQuick || StatementType == TStatementType.stRefreshCheckDeleted 
									    || ((FDataSet.Params.Count > 0 || FDataSetService.IsFullRefresh()) && StatementType == TStatementType.stRefresh))
									AutoCreateParams = false;
								else
									AutoCreateParams = true;
							}
							TDBAccessUtils.SetSQLText(FUpdateQuery, Query, AutoCreateParams, b_EnableParamRef);
							ParamsInfo = FDataSetService.FSQLGenerator.ParamsInfo;
						}
					}
				}
				// In batch mode, statements other than the flush, lock and refresh are queued
				// instead of installed.
				if (BatchUpdate())
				{
					if (StatementType != TStatementType.stBatchUpdate && StatementType != TStatementType.stLock && StatementType != TStatementType.stRefresh)
					{
						// Text not produced by the generator gets its parameters renamed with the
						// batch index. With two statements already queued, the prefix passed is a
						// colon, the generator's indexed prefix, 2 and an underscore.
						if (FirstSQL)
							Query = GetICommand().ParseSQL(Query, null, true, ":" + FDataSetService.FSQLGenerator.IndexedPrefix() + SysUtils.IntToStr(FBatchStatements) + "_");
						if (!string.IsNullOrEmpty(Query))
						{
							if (FBatchSQLs.Length != 0)
								FBatchSQLs.Append("\r\n");
							FBatchSQLs.Append(Query);
							FBatchSQLs.Append(';');
							FBatchStatements++;
						}
					}
				}
				if (FUpdateQuery == null)
					throw new EAssertionFailed("Assertion failure");
				// Parameters are cleared only when the text actually changes, so reused statements
				// keep their parameter objects.
				if (FirstSQL)
				{
					string OldSQL = "";
					OldSQL = TDBAccessUtils.GetSQL(FUpdateQuery).Text;
					if ((OldSQL ?? "") != (Query ?? ""))
					{
						TDBAccessUtils.GetParams(FUpdateQuery).Clear();
						TDBAccessUtils.GetSQL(FUpdateQuery).Text = Query;
					}
				}
				// Preparation applies only when the text came from stored or generated statements
				// rather than the SQL argument, and never in disconnected or batch mode.
				if (FDataSet.Options.PrepareUpdateSQL && (!UsedConnection().Options.DisconnectedMode) && !BatchUpdate())
				{
					if (FUpdateQuery is TCustomDADataSet)
						((TCustomDADataSet)FUpdateQuery).Options.AutoPrepare = FirstSQL && string.IsNullOrEmpty(SQL);
					else
							if (FUpdateQuery is TCustomDASQL)
						((TCustomDASQL)FUpdateQuery).Prepared = FirstSQL && string.IsNullOrEmpty(SQL);
				}
			}
		}
		
		/// <summary>
		/// Executes the helper, reporting to the SQL monitor before and after the call when
		/// monitoring or debug is on and the data set is not in lock-debug mode.
		/// </summary>
		protected internal virtual  void UpdateExecute([In] TStatementTypes StatementTypes)
		{
			int I = 0;
			uint NumRows = 0;
			string StmtsStr = "";
			string EnumName = "";
			if (!FDataSet.FLockDebug)
			{
				if (TCustomDASQLMonitor.HasMonitor(UsedConnection().SQLMonitorClass()) || FDataSet.Debug)
				{
					StmtsStr = "";
					// Builds the monitor label from enum names without their first two letters.
					// stInsert plus stRefresh gives Insert,Refresh, in ordinal order.
					for (I = 0; I < StatementTypeCount; I++)
					 {
						if ((StatementTypes & StatementTypeToSet((TStatementType)I)) != 0) 
						{
							if (StmtsStr != "")
								StmtsStr = StmtsStr + ",";
							EnumName = TypInfo.GetEnumName(typeof(TStatementType), I);
							StmtsStr = StmtsStr + StrCopy(EnumName, 3, int.MaxValue);
						}
					}
					TCustomDASQLMonitor.SQLExecute(UsedConnection().SQLMonitorClass(), FDataSet, TDBAccessUtils.GetSQL(FUpdateQuery).Text, TDBAccessUtils.GetParams(FUpdateQuery), StmtsStr, ref NumRows, true);
				}
			}
			TDBAccessUtils.Execute(FUpdateQuery);
			if (!FDataSet.FLockDebug)
			{
				if (TCustomDASQLMonitor.HasMonitor(FDataSet.UsedConnection().SQLMonitorClass()) || FDataSet.Debug)
					TCustomDASQLMonitor.SQLExecute(FDataSet.UsedConnection().SQLMonitorClass(), FDataSet, TDBAccessUtils.GetSQL(FUpdateQuery).Text, TDBAccessUtils.GetParams(FUpdateQuery), StmtsStr, ref NumRows, false);
			}
		}
		
		/// <summary>
		/// Quick-refresh hooks: descendants mark fields whose highest fetched value should be
		/// remembered and receive each such value from PerformSQL.
		/// </summary>
		protected internal virtual  bool IsRefreshQuickField(TFieldDesc FieldDesc)
		{
			bool __result = default(bool);
			__result = false;
			return __result;
		}
		
		protected internal virtual  void SaveMaxRefreshQuickValue(TFieldDesc FieldDesc, [In] [Variant] object Value)
		{
		}
		
		/// <summary>
		/// Empty hook for work before an append.
		/// </summary>
		protected internal virtual  void PrepareAppend()
		{
		}
		
		/// <summary>
		/// Runs before an edit of a non-cached data set. Pessimistic locking either joins stLock to
		/// the combined statement or locks separately through PerformLock. Refresh-before-edit adds
		/// stRefresh, and everything collected runs as one PerformSQL call.
		/// </summary>
		protected internal virtual  void PrepareUpdate()
		{
			TStatementTypes Stmts = default(TStatementTypes);
			if (!FDataSet.CachedUpdates)
			{
				Stmts = 0;
				if (GetLockMode() == TLockMode.lmPessimistic)
				{
					if (CanRefreshByLock())
						Stmts = Stmts | TStatementTypes.stLock;
					else
						PerformLock();
				}
				if ((FDataSet.RefreshOptions  & TRefreshOptions.roBeforeEdit) != 0)
					Stmts = Stmts | TStatementTypes.stRefresh;
				if (Stmts != 0)
				{
					// The savepoint must exist before the lock statement, so PerformUnLock can
					// undo just the lock.
					if ((Stmts  & TStatementTypes.stLock) != 0)
						SetSavepoint();
					PerformSQL("", Stmts);
				}
			}
		}
		
		/// <summary>
		/// Releases a pessimistic lock after an edit; inserts are skipped because they took no lock
		/// on an existing row.
		/// </summary>
		protected internal virtual  void UnPrepareAppendUpdate()
		{
			if (GetLockMode() == TLockMode.lmPessimistic && FDataSet.State != TDataSetState.dsInsert && !FDataSet.CachedUpdates)
				PerformUnLock();
		}
		
		/// <summary>
		/// Locks the current record; at end of data nothing is locked, but true is still returned.
		/// </summary>
		protected internal virtual  bool PerformLock()
		{
			bool __result = default(bool);
			__result = true;
			if (!FDataSet.Eof)
			{
				// Synchronises the record set's cursor with the data set's current row, so the
				// lock parameters come from that row.
				FDataSet.UpdateCursorPos();
				SetSavepoint();
				PerformSQL("", TStatementTypes.stLock);
			}
			return __result;
		}
		
		/// <summary>
		/// Undoes the lock, choosing how from the recorded state. A transaction started for the
		/// lock is rolled back. Otherwise the savepoint is rolled back, or a retaining rollback is
		/// used where multiple transactions are supported, or a full rollback.
		/// </summary>
		protected internal virtual  bool PerformUnLock()
		{
			bool __result = default(bool);
			__result = true;
			if (FFixedTransaction != null)
			{
				try
				{
					if (FIsLockTrStart)
						FFixedTransaction.Rollback();
					else
							if (SavepointAllowed())
						FFixedTransaction.DoRollbackToSavepoint(GetSavepointName());
					else
								if (UsedConnection().IsMultipleTransactionsSupported())
						FFixedTransaction.DoRollbackRetaining();
					else
						FFixedTransaction.Rollback();
				}
				catch (Exception)
				{
				}
				// Rollback errors are discarded above, so this point is always reached and the
				// fixed transaction is released.
				FFixedTransaction = null;
			}
			return __result;
		}
		
		/// <summary>
		/// On failure with any lock mode outside cached updates, the lock is released. On success,
		/// a transaction opened by SetSavepoint is committed under auto-commit, but only where the
		/// connection does not support multiple transactions; the fixed transaction is released
		/// either way.
		/// </summary>
		protected internal void EndUpdate(bool Success)
		{
			if ((Success == false) && (GetLockMode() != TLockMode.lmNone) && !FDataSet.CachedUpdates)
				PerformUnLock();
			if (Success && (FFixedTransaction != null) && FIsLockTrStart && FDataSetService.IsAutoCommit())
			{
				if (!UsedConnection().IsMultipleTransactionsSupported())
					FFixedTransaction.Commit();
				FFixedTransaction = null;
			}
		}
		
		protected internal override  bool PerformAppend()
		{
			bool __result = default(bool);
			// On success the identity value and last insert id are copied back, then the record is
			// refreshed if roAfterInsert asks for it and the hook allows it.
			__result = PerformSQL("", TStatementTypes.stInsert);
			if (__result)
			 {
				SetIdentityFieldValue();
				if (FUpdateQuery != null && FUpdateQuery is TCustomDADataSet)
					FDataSet.FLastInsertId = ((TCustomDADataSet)FUpdateQuery).FLastInsertId;
				if (((FDataSet.RefreshOptions  & TRefreshOptions.roAfterInsert) != 0) && RefreshAfterInsertAllowed())
					PerformRefreshRecordInUpdate();
			}
			return __result;
		}
		
		protected internal override  bool PerformDelete()
		{
			bool __result = default(bool);
			__result = false;
			
			// LockMode and GetLockMode read the same value, so the EndConnection in the finally
			// block pairs with this call.
			if (FDataSet.LockMode != TLockMode.lmNone)
				BeginConnection();
			try
			 {
				// Deletes lock first under any lock mode; a failure releases the lock before
				// rethrowing.
				if (GetLockMode() != TLockMode.lmNone)
					PerformLock();
				try
				 {
					__result = PerformSQL("", TStatementTypes.stDelete);
					EndUpdate(__result);
				}
				catch (Exception)
				 {
					if (GetLockMode() != TLockMode.lmNone)
						PerformUnLock();
					throw;
				}
			}
			finally { if (GetLockMode() != TLockMode.lmNone)
					EndConnection(); }
			return __result;
		}
		
		protected internal override  bool PerformUpdate()
		{
			bool __result = default(bool);
			__result = false;
			
			// The update is wrapped in its own connection scope; only optimistic locking locks
			// here, because a pessimistic lock was already taken in PrepareUpdate.
			BeginConnection();
			try
			 {
				try
				 {
					if (GetLockMode() == TLockMode.lmOptimistic)
						PerformLock();
					__result = PerformSQL("", TStatementTypes.stUpdate);
					if (__result && ((FDataSet.RefreshOptions  & TRefreshOptions.roAfterUpdate) != 0))
					 {
						// The refresh runs when full refresh is on or when the update statement
						// did not already return the refreshed values.
						if (FDataSetService.IsFullRefresh() || !FDataSetService.IsDMLRefresh())
							PerformRefreshRecordInUpdate();
					}
					EndUpdate(__result);
				}
				catch (Exception)
				 {
					if (GetLockMode() == TLockMode.lmOptimistic)
						PerformUnLock();
					throw;
				}
			}
			finally { EndConnection(); }
			return __result;
		}
		
		protected internal virtual  bool PerformRefreshRecord()
		{
			bool __result = default(bool);
			// In cached mode, a modified record is reverted first so the refresh loads server
			// values into an unmodified record; this is skipped while the cache itself is being
			// applied.
			if (FDataSet.CachedUpdates && ((TMemDataSet)FDataSet).UpdateStatus() == TUpdateStatus.usModified && !FDataSetService.IsInCacheProcessing())
				FDataSet.RevertRecord();
			// Complex field references held by the active buffer are freed before the refresh
			// writes new ones.
			FDataSet.FreeRefComplexFields(FDataSet.ActiveBuffer(), true);
			__result = PerformSQL("", TStatementTypes.stRefresh);
			return __result;
		}
		
		protected internal virtual  bool PerformRefreshRecordInUpdate()
		{
			// The flag stops the refresh from writing the record back with PutRecord; the finally
			// block clears it even on error.
			FRefreshInUpdate = true;
			try
			 {
				return PerformRefreshRecord();
			}
			finally { FRefreshInUpdate = false; }
		}
		
		/// <summary>
		/// Refreshes the whole data set from the server without reopening it. An optional first
		/// pass drops records that no longer exist; a second pass merges new and changed rows. The
		/// cursor then returns to the record that was current.
		/// </summary>
		protected internal virtual  bool PerformRefreshQuick([In] bool CheckDeleted)
		{
			bool __result = default(bool);
			bool SaveSt = false;
			bool SaveF = false;
			int I = 0;
			__result = true;
			((TMemDataSet) (FDataSet)).DoBeforeRefresh();
			BeginConnection();
			try
			 {
				TCRFieldDesc[] FieldDescs;
				FDataSetService.GetKeyFieldDescs(out FieldDescs, false);
				I = FieldDescs != null ? FieldDescs.Length : 0;
				// Quick refresh matches rows by key, so a data set without key fields raises an
				// error.
				if (I == 0)
					Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SKeyFieldsReq), null);
				FDataSet.CheckBrowseMode();
				// Without an updating table, the method returns true without running anything.
				if (FDataSetService.FUpdatingTableInfoIdx == -1)
				 return __result;
				SaveSt = FDataSet.Options.StrictUpdate;
				SaveF = FDataSet.Filtered;
				FDataSet.DisableControls();
				try
				 {
					// Filtering and strict update are switched off so every record can be located
					// and multi-row results are accepted; both are restored in the finally block.
					FDataSet.Filtered = false;
					FDataSet.Options.StrictUpdate = false;
					TField[] ValueFields;
					object Values = default(object);
					FDataSet.GetCurrentKeys(out ValueFields, out Values);
					if (CheckDeleted && !FDataSet.IsEmpty)
						PerformSQL("", TStatementTypes.stRefreshCheckDeleted);
					PerformSQL("", TStatementTypes.stRefreshQuick);
					// If the previous record was removed, the cursor goes to the first record.
					if (!FDataSet.Locate(ValueFields, Values, new TLocateOptions()))
						FDataSet.First();
				}
				finally { FDataSet.Options.StrictUpdate = SaveSt;
					FDataSet.Filtered = SaveF;
					FDataSet.EnableControls();
					((TMemDataSet) (FDataSet)).DoAfterRefresh(); }
			}
			finally { EndConnection(); }
			return __result;
		}
		
		/// <summary>
		/// Applies one delta record from a provider. Only stored or update-object SQL is used,
		/// because the generator is disabled. With no SQL the method returns false and nothing
		/// runs. The statement goes straight to UpdateExecute, without the before- and
		/// after-execute events of PerformSQL.
		/// </summary>
		protected internal bool PerformPSUpdateRecord(TUpdateKind UpdateKind, TDataSet Delta)
		{
			TStatementTypes StatementTypes = 0;
			TDAParamsInfo ParamsInfo = default(TDAParamsInfo);
			TDAParams Params = default(TDAParams);
			int I = 0;
			TDAParam Param = default(TDAParam);
			string Name = "";
			bool Old = false;
			TField Field = default(TField);
			object V = default(object);
			StatementTypes = StatementTypeToSet(DBAccess.UpdateKindToStatementType(UpdateKind));
			CheckUpdateSQL("", StatementTypes, out ParamsInfo, false);
			if (TDBAccessUtils.GetSQL(FUpdateQuery).Count == 0)
				return false;
			Params = TDBAccessUtils.GetParams(FUpdateQuery);
			for (I = 0; I < Params.Count; I++)
			{
				Param = Params[I];
				Name = Param.Name;
				// A parameter OLD_PRICE takes the old value of the delta field PRICE.
				Old = SysUtils.CompareText(StrCopy(Name, 1, 4), "OLD_") == 0;
				if (Old)
					StrDelete(ref Name, 1, 4);
				Field = Delta.FindField(Name);
				if (Field != null)
				 {
					if (Old)
						Param.AssignFieldValue(Field, Field.OldValue);
					else
					 {
						// Other parameters take the new value, falling back to the old value when
						// no new value is assigned.
						V = Field.NewValue;
						if (Variants.VarIsClear(V))
							V = Field.OldValue;
						Param.AssignFieldValue(Field, V);
					}
				}
			}
			UpdateExecute(StatementTypes);
			return true;
		}

		protected internal override  bool BatchUpdate()
		{
			bool __result = default(bool);
			// Batching needs cache processing, a batch size above 1, and no update object, since
			// update object statements run one by one.
			__result = (FDataSetService.IsInCacheProcessing()) 
				&& ((FDataSet.Options.UpdateBatchSize > 1) 
				&& (GetUpdateObject() == null));
			return __result;
		}
		
		protected internal override  bool CanFlushBatch()
		{
			bool __result = default(bool);
			// With UpdateBatchSize 50, the batch becomes ready to flush once 50 statements are
			// queued.
			__result = (BatchUpdate() && (FBatchStatements > 0)) 
				&& (FBatchStatements >= FDataSet.Options.UpdateBatchSize);
			return __result;
		}
		
		protected internal void ClearBatch()
		{
			// Clears the queued text and parameters and resets the statement count that numbers
			// parameter names.
			FBatchSQLs.Length = 0;
			FBatchParams.Clear();
			FBatchStatements = 0;
		}
		
		protected internal override  void FlushBatch()
		{
			if (FBatchStatements > 0)
			{
				try
				{
					// The batch is cleared in the finally block, so a failed flush does not resend
					// the same statements.
					PerformSQL("", TStatementTypes.stBatchUpdate);
				}
				finally { ClearBatch(); }
			}
		}
		
		/// <summary>
		/// Hook for descendants to rewrite the combined batch text; here it is returned unchanged.
		/// </summary>
		protected internal virtual  string PrepareBatch(string SQL)
		{
			string __result = default(string);
			__result = SQL;
			return __result;
		}
		
		/// <summary>
		/// Only data set helpers are unprepared; SQL helpers are left as they are.
		/// </summary>
		protected internal void UnprepareUpdateObjects()
		{
			int i = 0;
			for (i = 0; i < StatementTypeCount; i++)
			 {
				if (FUpdateComponents[i] is TCustomDADataSet)
				 {
					((TCustomDADataSet)FUpdateComponents[i]).UnPrepare();
				}
			}
		}
		
		/// <summary>
		/// The owner must be a TDADataSetService, since the data set and generator come from it.
		/// Batch parameters are created later, on first use.
		/// </summary>
		public TDADataSetUpdater(TDataSetService AOwner) : base(AOwner)
		{
			FUpdateComponents = new Component[StatementTypeCount];
			FDataSetService = AOwner as TDADataSetService;
			if (FDataSetService == null)
				throw new EAssertionFailed("Assertion failure");
			FDataSet = FDataSetService.FDataSet;
			FBatchSQLs = new StringBuilder(100);
			FCheckOnLock = true;
		}
		
		/// <summary>
		/// Frees the batch parameters, the batch text and every cached helper; Disposed_ makes
		/// later calls do nothing.
		/// </summary>
		public virtual  void Dispose()
		{
			int i = 0;
			if (!Disposed_)
			{
				if (FBatchParams != null)
					FBatchParams.Free();
				TObjectHelper.Free(FBatchSQLs);
				for (i = 0; i < StatementTypeCount; i++)
				 {
					TObjectHelper.Free(FUpdateComponents[i]);
					FUpdateComponents[i] = null;
				}
				Disposed_ = true;
			}
		}
		
		/// <summary>
		/// Runs a one-off query on the stCustom helper and returns the first field of the result,
		/// reporting to the monitor under OperationName.
		/// </summary>
		[return: Variant]
		public object SelectDbValue([In] string OperationName, [In] string SQL)
		{
			object __result = default(object);
			TCustomDADataSet OldUpdateQuery = default(TCustomDADataSet);
			uint NumRows = 0;
			TCustomDASQLMonitorClass Monitor = default(TCustomDASQLMonitorClass);
			CheckUpdateQuery(TStatementType.stCustom);
			OldUpdateQuery = (TCustomDADataSet) FUpdateQuery;
			// Setting the text directly bypasses CheckUpdateSQL, so the statement is neither
			// generated nor queued into a batch.
			OldUpdateQuery.SQL.Text = SQL;
			BeginConnection();
			try
			 {
				Monitor = UsedConnection().SQLMonitorClass();
				if (!FDataSet.FLockDebug)
				 {
					if (TCustomDASQLMonitor.HasMonitor(Monitor) || FDataSet.Debug)
						TCustomDASQLMonitor.SQLExecute(Monitor, FDataSet, SQL, OldUpdateQuery.Params, OperationName, ref NumRows, true);
				}
				OldUpdateQuery.Execute();
				__result = OldUpdateQuery.Fields.get_Fields(0).Value;
				if (!FDataSet.FLockDebug)
				{
					if (TCustomDASQLMonitor.HasMonitor(Monitor) || FDataSet.Debug)
						TCustomDASQLMonitor.SQLExecute(Monitor, FDataSet, SQL, OldUpdateQuery.Params, OperationName, ref NumRows, false);
				}
			}
			finally { EndConnection(); }
			return __result;
		}
		
		public virtual  bool GetDefaultExpressionValue(string DefExpr, [Variant] ref object Value)
		{
			bool __result = default(bool);
			__result = false;
			return __result;
		}
		
		/// <summary>
		/// Runs the requested statement set end to end and merges its results. It returns false
		/// only when no SQL is available. Otherwise it returns true, or raises on failure. In batch
		/// mode, ordinary DML is only queued here and executes when FlushBatch sends stBatchUpdate.
		/// </summary>
		public virtual  bool PerformSQL([In] string SQL, [In] TStatementTypes StatementTypes)
		{
			bool __result = default(bool);
			int Index = 0;
			TFieldDesc FieldDesc = default(TFieldDesc);
			TCRRecordSet CRecordSet = default(TCRRecordSet);
			IntPtr Buffer = default(IntPtr);
			IntPtr SrcRecordSetBuffer = default(IntPtr);
			IntPtr RecordSetBuffer = default(IntPtr);
			object Value = default(object);
			object FieldValue = default(object);
			TOnModifyRecord OldOnModifyRecord = default(TOnModifyRecord);
			
			BeginConnection();
			try
			 {
				string IndexFieldNames = "";
				string OldIndexFieldNames = "";
				TField[] KeyFields;
				TField[] KeyFieldsUQ;
				TDAParamsInfo ParamsInfo = default(TDAParamsInfo);
				CheckUpdateSQL(SQL, StatementTypes, out ParamsInfo, true);
				if (TDBAccessUtils.GetSQL(FUpdateQuery).Count == 0)
				{
					__result = false;
					return __result;
				}
				// A batch flush uses the accumulated batch parameters; every other statement binds
				// from the current record.
				if (StatementTypes == TStatementTypes.stBatchUpdate)
				{
					TDAParams Params = TDBAccessUtils.GetParams(FUpdateQuery);
					Params.Assign(FBatchParams);
					DBAccess.RecreateParamsRef(Params);
				}
				else
					SetUpdateParams(this, StatementTypes, ParamsInfo);
				// Execution and its events are skipped for statements that were only queued into a
				// batch.
				if (!BatchUpdate() || StatementTypes == TStatementTypes.stBatchUpdate)
				{
					FDataSet.DoBeforeUpdateExecute(FDataSet, StatementTypes, TDBAccessUtils.GetParams(FUpdateQuery));
					// When a before-execute handler exists, it may have left parameters without a
					// type, which are rejected here.
					if (FDataSet.AssignedBeforeUpdateExecute())
					 {
						for (Index = 0; Index < TDBAccessUtils.GetParams(FUpdateQuery).Count; Index++)
						 {
							if (TDBAccessUtils.GetParams(FUpdateQuery)[Index].DataType == TFieldType.ftUnknown)
								Db.DatabaseError(SysUtils.Format(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SUnknownParamDataType), new object[] { TDBAccessUtils.GetParams(FUpdateQuery)[Index].Name }), null);
						}
					}
					UpdateExecute(StatementTypes);
				}
				
				CRecordSet = FUpdateQuery is TCustomDADataSet ? ((TCustomDADataSet)FUpdateQuery).FIRecordSet : null;
				// A pointer-sized slot used to pass shared-object handles between record buffers.
				Buffer = Marshal.AllocHGlobal(IntPtr.Size);
				try
				 {
					// Check-deleted pass: walks every local record and removes those whose key is
					// not found in the server result.
					if (StatementTypes == TStatementTypes.stRefreshCheckDeleted && FUpdateQuery is TCustomDADataSet)
					 {
						FDataSet.UpdateCursorPos();
						FDataSet.First();
						FDataSet.GetCurrentKeys(out KeyFields, out Value);
						GetKeyFieldsUQ(this, KeyFields, out KeyFieldsUQ);
						// Builds a key index for the result, such as ID;CODE for two key fields,
						// so each Locate on the helper is an indexed lookup.
						IndexFieldNames = "";
						for (Index = 0; Index < (KeyFields != null ? KeyFields.Length : 0); Index++)
						{
							if (IndexFieldNames != "")
								IndexFieldNames = IndexFieldNames + ";" + FDataSetService.GetActualFieldName(KeyFields[Index]);
							else
								IndexFieldNames = FDataSetService.GetActualFieldName(KeyFields[Index]);
						}
						// The helper's own index is saved and restored after the pass, and the
						// helper is closed.
						OldIndexFieldNames = ((TCustomDADataSet) FUpdateQuery).IndexFieldNames;
						try
						{
							((TCustomDADataSet) FUpdateQuery).IndexFieldNames = IndexFieldNames;
							while (!FDataSet.Eof)
							 {
								FDataSet.GetCurrentKeys(out KeyFields, out Value);
								if (!((TCustomDADataSet) FUpdateQuery).Locate(KeyFieldsUQ, Value, new TLocateOptions()))
									GetIRecordSet().RemoveRecord();
								FDataSet.Next();
							}
						}
						finally { ((TCustomDADataSet) FUpdateQuery).Close();
							((TCustomDADataSet) FUpdateQuery).IndexFieldNames = OldIndexFieldNames; }
						FDataSet.Resync(new TResyncMode());
					}
					else
							if ((StatementTypes  & (TStatementTypes.stRefreshQuick | TStatementTypes.stRefreshCheckDeleted)) != 0 && FUpdateQuery is TCustomDADataSet)
					 {
						// Quick-refresh pass: every result row is located locally by key. A blank
						// record is appended when the row is missing. The row's fields are then
						// copied over, and the maximum-value hook is called for fields the
						// descendant marks.
						FDataSet.FRowsAffected = ((TCustomDADataSet)FUpdateQuery).RecordCount;
						FDataSet.UpdateCursorPos();
						CRecordSet.AllocRecBuf(ref SrcRecordSetBuffer);
						try
						 {
							((TCustomDADataSet) FUpdateQuery).First();
							FDataSet.GetCurrentKeys(out KeyFields, out Value);
							GetKeyFieldsUQ(this, KeyFields, out KeyFieldsUQ);
							while (!((TCustomDADataSet) FUpdateQuery).Eof)
							 {
								// Packs the current result row's key values into an array with
								// bounds 0 to key count minus 1; two key fields give bounds 0 to
								// 1.
								Value = Variants.VarArrayCreate(new int[] {0, (KeyFieldsUQ != null ? KeyFieldsUQ.Length : 0) - 1}, 12);
								for (Index = 0; Index < (KeyFieldsUQ != null ? KeyFieldsUQ.Length : 0); Index++)
								{
									VariantHelper.set_Items(Value, new int[] { Index }, KeyFieldsUQ[Index].Value);
								}
								if (!FDataSet.LocateEx(KeyFields, Value, 0))
								 {
									FDataSet.FIRecordSet.AllocRecBuf(ref RecordSetBuffer);
									OldOnModifyRecord = GetIRecordSet().get_OnAppend();
									try
									 {
										// The append hook is cleared so the blank record is added
										// silently; the old hook is restored and the buffer freed
										// in the finally block.
										GetIRecordSet().set_OnAppend(null);
										GetIRecordSet().InitRecord(RecordSetBuffer);
										GetIRecordSet().AppendRecord(RecordSetBuffer);
										FDataSet.Resync(new TResyncMode());
									}
									finally { GetIRecordSet().set_OnAppend(OldOnModifyRecord);
										GetIRecordSet().FreeRecBuf(RecordSetBuffer); }
								}
								CRecordSet.GetRecord(SrcRecordSetBuffer);
								SetUpdatableResultSetFields(this, StatementTypes, CRecordSet, SrcRecordSetBuffer, Buffer);
								for (Index = 0; Index < CRecordSet.Fields.Count; Index++)
								 {
									FieldDesc = CRecordSet.Fields[Index];
									if (IsRefreshQuickField(FieldDesc))
									 {
										CRecordSet.GetFieldAsVariant(FieldDesc.FieldNo, SrcRecordSetBuffer, ref FieldValue);
										SaveMaxRefreshQuickValue(FieldDesc, FieldValue);
									}
								}
								((TCustomDADataSet) FUpdateQuery).Next();
							}
						}
						finally { GetIRecordSet().FreeRecBuf(SrcRecordSetBuffer); }
						// Records are re-sorted once after all merges, then the data set
						// resynchronises its display.
						GetIRecordSet().SortItems();
						FDataSet.Resync(new TResyncMode());
					}
					else
								if ((StatementTypes  & (TStatementTypes.stLock | TStatementTypes.stRefresh)) != 0 && FUpdateQuery is TCustomDADataSet && ((TCustomDADataSet)FUpdateQuery).IsQuery)
					 {
						// Lock or refresh that returns rows: under strict update, exactly one row
						// is required.
						FDataSet.FRowsAffected = ((TCustomDADataSet)FUpdateQuery).RecordCount;
						if (FDataSet.Options.StrictUpdate && FDataSet.FRowsAffected != 1)
							Db.DatabaseError(SysUtils.Format(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SRefreshFailed), new object[] { FDataSet.FRowsAffected }), null);
						// The first row is copied into the record for a refresh. For a lock with
						// CheckOnLock set, it is compared with the record instead.
						if ((StatementTypes  & TStatementTypes.stRefresh) != 0 ||
							    ((StatementTypes  & TStatementTypes.stLock) != 0 && FCheckOnLock))
						 {
							CRecordSet.AllocRecBuf(ref SrcRecordSetBuffer);
							try
							 {
								CRecordSet.SetToBegin();
								CRecordSet.GetNextRecord(SrcRecordSetBuffer);
								if (!CRecordSet.Eof)
									SetUpdatableResultSetFields(this, StatementTypes, CRecordSet, SrcRecordSetBuffer, Buffer);
							}
							finally { GetIRecordSet().FreeRecBuf(SrcRecordSetBuffer); }
						}
					}
					else
								if (!BatchUpdate())
					 {
						// Plain DML: under strict update, zero or several affected rows raise an
						// error. Returned parameter values are then copied into the fields when
						// requested.
						FDataSet.FRowsAffected = TDBAccessUtils.GetRowsAffected(FUpdateQuery);
						if (FDataSet.Options.StrictUpdate)
						 {
							if (FDataSet.FRowsAffected == 0 || FDataSet.FRowsAffected > 1)
								Db.DatabaseError(SysUtils.Format(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SUpdateFailed), new object[] { FDataSet.FRowsAffected }), null);
						}
						if (NeedReturnParams() || ((StatementTypes  & TStatementTypes.stRefresh) != 0))
							AssignReturnParams(this, CRecordSet, Buffer, ParamsInfo);
					}
					// A lock run as a non-query under a fixed transaction on a
					// multiple-transaction connection lowers the transaction's uncommitted
					// statement count by one.
					if ((((StatementTypes  & TStatementTypes.stLock) != 0) && UsedConnection().IsMultipleTransactionsSupported()) && FFixedTransaction != null)
					 {
						if (!(FUpdateQuery is TCustomDADataSet))
							throw new EAssertionFailed("Assertion failure");
						if (!((TCustomDADataSet)FUpdateQuery).IsQuery)
							FFixedTransaction.FUnCommitedStatementCount--;
					}
					if (!BatchUpdate() || StatementTypes == TStatementTypes.stBatchUpdate)
						FDataSet.DoAfterUpdateExecute(FDataSet, StatementTypes, TDBAccessUtils.GetParams(FUpdateQuery));
					__result = true;
				}
				finally { Marshal.FreeHGlobal(Buffer);
					if (FUpdateQuery is TCustomDADataSet)
						((TCustomDADataSet)FUpdateQuery).Close(); }
			}
			finally { EndConnection(); }
			return __result;
		}
		
		/// <summary>
		/// The helper last prepared by this updater, including one supplied by the update object.
		/// </summary>
		[Browsable(false)]
		public Component UpdateQuery
		{
			get
			{
				Component __result = default(Component);
				__result = FUpdateQuery;
				return __result;
			}
		}
		
		[Browsable(false)]
		public bool CheckOnLock
		{
			get
			{
				bool __result = default(bool);
				__result = FCheckOnLock;
				return __result;
			}
			set
			{
				FCheckOnLock = value;
			}
		}
		
		/// <summary>
		/// Converts an ordinal to its set bit; ordinal 3 becomes 8.
		/// </summary>
		private static TStatementTypes StatementTypeToSet(TStatementType StatementType)
		{
			return (TStatementTypes)(1 << ((int)(StatementType)));
		}
		
		/// <summary>
		/// One-based substring that clips instead of throwing: StrCopy of stInsert from 3 gives
		/// Insert, and a start beyond the end gives an empty string.
		/// </summary>
		private static string StrCopy(string S, int Index, int Count)
		{
			int Start = 0;
			if (S == null)
				return "";
			Start = Index - 1;
			if (Start < 0)
				Start = 0;
			if (Start >= S.Length || Count <= 0)
				return "";
			if (Count > S.Length - Start)
				Count = S.Length - Start;
			return S.Substring(Start, Count);
		}
		
		/// <summary>
		/// One-based removal that ignores out-of-range starts and clips the count to the end of the
		/// string.
		/// </summary>
		private static void StrDelete(ref string S, int Index, int Count)
		{
			if (S == null || Index < 1 || Index > S.Length || Count <= 0)
				return;
			if (Count > S.Length - Index + 1)
				Count = S.Length - Index + 1;
			S = S.Remove(Index - 1, Count);
		}
		
		/// <summary>
		/// Linear search over the data set's fields by FieldNo; it returns null when nothing
		/// matches.
		/// </summary>
		private static TField FieldByFieldNo([In] TDADataSetUpdater Self, int FieldNo)
		{
			TField __result = default(TField);
			int I = 0;
			for (I = 0; I < Self.FDataSet.Fields.Count; I++)
			 {
				__result = Self.FDataSet.Fields.get_Fields(I);
				if (__result.FieldNo == FieldNo)
					return __result;
			}
			__result = null;
			return __result;
		}
		
		/// <summary>
		/// A pinned lock transaction always wins. Custom and refresh statements read through the
		/// data set's transaction when no active update transaction is assigned. Everything else
		/// uses the update transaction.
		/// </summary>
		private static TDATransaction GetUpdateTransaction([In] TDADataSetUpdater Self, TStatementType StatementType)
		{
			TDATransaction __result = default(TDATransaction);
			if (Self.FFixedTransaction != null) 
				__result = Self.FFixedTransaction;
			else
					if ((StatementType == TStatementType.stCustom || StatementType == TStatementType.stRefresh) 
						&& ((Self.FDataSet.FUpdateTransaction == null || 
					!Self.FDataSet.FUpdateTransaction.Active)))
				__result = Self.UsedTransaction();
			else
				__result = Self.UsedUpdateTransaction();
			return __result;
		}
		
		/// <summary>
		/// Same search as FieldByFieldNo; SetUpdatableResultSetFields uses this one.
		/// </summary>
		private static TField FieldByFieldNo_([In] TDADataSetUpdater Self, int FieldNo)
		{
			TField __result = default(TField);
			int I = 0;
			for (I = 0; I < Self.FDataSet.Fields.Count; I++)
			 {
				__result = Self.FDataSet.Fields.get_Fields(I);
				if (__result.FieldNo == FieldNo)
					return __result;
			}
			__result = null;
			return __result;
		}
		
		/// <summary>
		/// Finds a record-set field description by FieldNo, or returns null.
		/// </summary>
		private static TFieldDesc FieldDescByFieldNo([In] TDADataSetUpdater Self, int FieldNo)
		{
			TFieldDesc __result = default(TFieldDesc);
			int I = 0;
			for (I = 0; I < Self.GetIRecordSet().Fields.Count; I++)
			 {
				__result = Self.GetIRecordSet().Fields[I];
				if (__result.FieldNo == FieldNo)
					return __result;
			}
			__result = null;
			return __result;
		}
		
		/// <summary>
		/// In batch mode, removes the indexed prefix, its number and the following underscore from
		/// a parameter name. If the prefix were the single letter P, P12_NAME would become NAME.
		/// Outside batch mode the name is unchanged.
		/// </summary>
		private static string DecodeFieldName([In] TDADataSetUpdater Self, string Value)
		{
			string __result = default(string);
			int i = 0;
			int l = 0;
			__result = Value;
			if (Self.BatchUpdate())
			 {
				l = DelphiSystem.Pos(Self.FDataSetService.FSQLGenerator.IndexedPrefix(), Value);
				if (l > 0)
				 {
					i = l + 2;
					while (i <= __result.Length && __result[i - 1] != '_')
						i++;
					StrDelete(ref __result, l, i - l + 1);
				}
			}
			return __result;
		}
		
		/// <summary>
		/// Fills the helper's parameters from the current record, or from data set parameters where
		/// no field matches. In batch mode it first appends a copy of the helper's parameters to
		/// FBatchParams and fills only that new tail.
		/// </summary>
		private static void SetUpdateParams([In] TDADataSetUpdater Self, TStatementTypes StatementTypes, TDAParamsInfo ParamsInfo)
		{
			bool Old = false;
			int I = 0;
			TField Field = default(TField);
			TDAParams Params = default(TDAParams);
			TDAParam Param = default(TDAParam);
			TDAParam DataSetParam = default(TDAParam);
			string Name = "";
			int FieldNo = 0;
			TFieldDesc FieldType = default(TFieldDesc);
			int ParamCountInc = 0;
			if (Self.BatchUpdate())
			 {
				if (Self.FBatchParams == null)
					Self.FBatchParams = Self.FDataSet.FCommand.CreateParamsObject();
				Params = TDBAccessUtils.GetParams(Self.FUpdateQuery);
				Self.FBatchParams.BeginUpdate();
				try
				 {
					for (I = 0; I < Params.Count; I++)
					 {
						Self.FBatchParams.CreateParam(Params[I].DataType, Params[I].Name, Params[I].ParamType);
					}
				}
				finally
				{
					Self.FBatchParams.FNeedsUpdateItem = false;
					Self.FBatchParams.EndUpdate();
					DBAccess.RecreateParamsRef(Self.FBatchParams);
					Self.FBatchParams.FNeedsUpdateItem = true;
				}
				Params = Self.FBatchParams;
				// With 6 batch parameters already queued and 3 on the helper, the list grows to 9;
				// ParamCountInc is 6, so only indexes 6 to 8 are filled.
				ParamCountInc = Params.Count - TDBAccessUtils.GetParams(Self.FUpdateQuery).Count;
			}
			else
			 {
				Params = TDBAccessUtils.GetParams(Self.FUpdateQuery);
				ParamCountInc = 0;
			}
			for (I = ParamCountInc; I < Params.Count; I++)
			 {
				Param = Params[I];
				FieldNo = -1;
				Name = "";
				Field = null;
				// Generator information maps parameters to fields directly. It is skipped for
				// quick refreshes, and for a refresh when the data set has its own parameters.
				if (ParamsInfo != null && ((StatementTypes & (TStatementTypes.stRefreshQuick | TStatementTypes.stRefreshCheckDeleted)) == 0))
				 {
					if ((Self.FDataSet.Params.Count <= 0) || ((StatementTypes & TStatementTypes.stRefresh) == 0))
					 {
						Old = ParamsInfo[I - ParamCountInc].Old;
						Field = ParamsInfo[I - ParamCountInc].Field;
					}
				}
				if (ParamsInfo == null || Field == null)
				 {
					Name = TCRTableInfo.UnQuote(Self.FDataSet.TablesInfo.TableInfoClass, Param.Name);
					Name = DecodeFieldName(Self, Name);
					// For a refresh with a master source but no field links, parameters that are
					// also data set parameters are not bound to fields, so they take the data set
					// parameter values below.
					if ((Self.FDataSet.MasterSource != null) && string.IsNullOrEmpty(Self.FDataSet.MasterFields) && 
						string.IsNullOrEmpty(Self.FDataSet.DetailFields) && Self.FDataSet.Params.Count > 0 && 
						((StatementTypes & TStatementTypes.stRefresh) != 0))
					{
						if (Self.FDataSet.FindParam(Name) == null)
							Field = Self.FieldByParamName(ref Name, ref Old, ref FieldNo);
					}
					else
						Field = Self.FieldByParamName(ref Name, ref Old, ref FieldNo);
				}
				if (Field != null)
				 {
					// New records in insert state have no old value, so the old flag is ignored
					// unless a deferred post is in progress.
					SetUpdateParam(Self, Param, Field, Old && !((Self.FDataSet.State == TDataSetState.dsInsert) && !Self.FDataSet.FInDeferredPost));
				}
				else
				 {
					// With no field found, the parameter needs a name for the lookups below.
					if (Name == "")
						throw new EAssertionFailed("Assertion failure");
					FieldType = null;
					if (FieldNo >= 0)
						FieldType = FieldDescByFieldNo(Self, FieldNo);
					if (FieldType == null)
						FieldType = Self.GetIRecordSet().FindField(Name);
					if (FieldType != null && (FieldType.DataType == 15 || FieldType.DataType == 17))
						Self.FDataSet.AssignFieldValue(Param, FieldType, false);
					else
					{
						// Refresh statements can take the value from a same-named data set
						// parameter. Otherwise an unmatched parameter raises an error, unless a
						// before-execute handler exists that may fill it.
						DataSetParam = Self.FDataSet.FindParam(Name);
						if (DataSetParam != null && ((StatementTypes & (TStatementTypes.stRefresh | TStatementTypes.stRefreshQuick | TStatementTypes.stRefreshCheckDeleted)) != 0))
							Param.Assign(DataSetParam);
						else
								if (!Self.FDataSet.AssignedBeforeUpdateExecute())
							Db.DatabaseError(SysUtils.Format(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SNoCorrespondParam), new object[] { Param.Name }), null);
					}
				}
				// Quick refreshes also need the master's values in their parameters.
				if ((StatementTypes & (TStatementTypes.stRefreshQuick | TStatementTypes.stRefreshCheckDeleted)) != 0)
					Self.FDataSet.SetMasterParams(Params);

				if (!(Self.UseParamType()))
					Param.ParamType = TParamType.ptInput;
			}
		}
		
		/// <summary>
		/// When parameter types are kept, output and result parameters are given the field's type
		/// and a null value instead of a field value.
		/// </summary>
		private static void SetUpdateParam([In] TDADataSetUpdater Self, TDAParam Param, TField Field, bool Old)
		{
			if (Self.UseParamType() && ((Param.ParamType == TParamType.ptOutput) 
				|| (Param.ParamType == TParamType.ptResult)))
			 {
				Param.DataType = Field.DataType;
				Param.Value = Variants.Null();
			}
			else
				Self.FDataSet.AssignFieldValue(Param, Field, Old);
		}
		
		/// <summary>
		/// Writes parameter values returned by the server back into their fields. It skips
		/// old-value parameters and fields the data set will not refresh, and it temporarily lifts
		/// read-only flags.
		/// </summary>
		private static void AssignReturnParams([In] TDADataSetUpdater Self, TCRRecordSet RecordSet, IntPtr Buffer, TDAParamsInfo ParamsInfo)
		{
			bool Old = false;
			int FieldNo = 0;
			bool IsNull = false;
			int Index = 0;
			TField Field = default(TField);
			TFieldDesc FieldDesc = default(TFieldDesc);
			TDAParam Param = default(TDAParam);
			string S = "";
			IntPtr ComplexRecBuf = default(IntPtr);
			TSharedObject TSharedObj = default(TSharedObject);
			bool ReadOnly = false;
			
			for (Index = 0; Index < TDBAccessUtils.GetParams(Self.FUpdateQuery).Count; Index++)
			{
				Param = TDBAccessUtils.GetParams(Self.FUpdateQuery)[Index];
				// When parameter types are kept, only output-direction parameters and later ones
				// carry values back.
				if (!(Self.UseParamType()) 
					|| (Param.ParamType >= TParamType.ptOutput))
				 {
					if (ParamsInfo != null)
					 {
						Old = ParamsInfo[Index].Old;
						Field = ParamsInfo[Index].Field;
					}
					else
					 {
						S = Param.Name;
						Field = Self.FieldByParamName(ref S, ref Old, ref FieldNo);
					}
					if (Field != null && (!Old) && Self.FDataSet.CanRefreshField(Field))
					 {
						ReadOnly = Field.ReadOnly;
						// Read-only fields are opened for writing in a temporary state and
						// restored after the value is set.
						if (Field.ReadOnly)
						 {
							Self.FDataSet.SetTempState(Self.FDataSet.State);
							Field.ReadOnly = false;
						}
						// Field numbers are 1-based while the field description list is 0-based.
						FieldDesc = Self.GetIRecordSet().Fields[Field.FieldNo - 1];
						if ((Param.ParamObject != null) && (RecordSet != null) && RecordSet.IsComplexFieldType(FieldDesc.DataType) 
							&& FieldDesc.DataType != 20 && FieldDesc.DataType != 26 && FieldDesc.DataType != 23 && FieldDesc.DataType != 19)
						{
							// During cache processing the cache's new-record buffer is written;
							// otherwise the active record buffer is written.
							if (Self.FDataSet.FInCacheProcessing)
								ComplexRecBuf = Self.GetIRecordSet().NewCacheRecBuf;
							else
								ComplexRecBuf = Self.FDataSet.ActiveBuffer();
							Self.GetIRecordSet().GetField(FieldDesc.FieldNo, ComplexRecBuf, Buffer, ref IsNull);
							// The field holds a handle to a shared object. The old one is released
							// and the param's object gets a reference added, and its handle is put
							// in the buffer before it is stored, so the counts stay balanced.
							TSharedObj = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Buffer)) as TSharedObject;
							if (TSharedObj != null)
								TSharedObj.Free();
							TSharedObj = Param.ParamObject;
							TSharedObj.AddRef();
							Marshal.WriteIntPtr(Buffer, TSharedObj.GCHandle);
							if (Param.IsNull)
							{
								Self.GetIRecordSet().PutField(FieldDesc.FieldNo, ComplexRecBuf, Buffer);
								Self.GetIRecordSet().SetNull(FieldDesc.FieldNo, ComplexRecBuf, true);
							}
							else
								Self.GetIRecordSet().PutField(FieldDesc.FieldNo, ComplexRecBuf, Buffer);
							if ((FieldDesc.DataType == 13 || FieldDesc.DataType == 14 || FieldDesc.DataType == 30) 
								&& (Self.FDataSet.State == TDataSetState.dsEdit || Self.FDataSet.State == TDataSetState.dsInsert))
								(TSharedObj as TBlob).EnableRollback();
						}
						else
								if (Param.IsNull)
							Field.NewValue = Variants.Null();
						else
							if (!MemUtils.VarEqual(Field.Value, Param.Value))
								Field.NewValue = Param.Value;
						if (ReadOnly)
						 {
							Field.ReadOnly = true;
							Self.FDataSet.RestoreState(Self.FDataSet.State);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Copies one fetched row into the target record buffer. Source columns are matched by the
		/// generator's encoded index, or else by name. Shared objects are swapped with reference
		/// counting. Under CheckOnLock, a lock compares scalar values instead of copying them.
		/// </summary>
		private static void SetUpdatableResultSetFields([In] TDADataSetUpdater Self, TStatementTypes StatementTypes, TData SrcRecordSet, IntPtr SrcRecBuf, IntPtr Buffer)
		{
			int Index = 0;
			string Name = "";
			int FieldNo = 0;
			bool IsNull = false;
			TFieldDesc SrcFieldDesc = default(TFieldDesc);
			object v = default(object);
			object OldValue = default(object);
			TField Field = default(TField);
			TFieldDesc FieldDesc = default(TFieldDesc);
			TFieldDesc OffsetFieldDesc = default(TFieldDesc);
			IntPtr RecordSetBuffer = default(IntPtr);
			TSharedObject Obj = default(TSharedObject);
			PRecInfo Info = default(PRecInfo);
			// The target is the cache's new-record buffer during cache processing, otherwise the
			// active buffer.
			if (Self.FDataSet.FInCacheProcessing)
				RecordSetBuffer = Self.GetIRecordSet().NewCacheRecBuf;
			else
				RecordSetBuffer = Self.FDataSet.ActiveBuffer();
			for (Index = 0; Index < SrcRecordSet.FieldCount; Index++)
			 {
				if (!(SrcRecordSet.Fields[Index].HasParent()))
				 {
					SrcFieldDesc = SrcRecordSet.Fields[Index];
					Name = SrcFieldDesc.Name;
					FieldDesc = null;
					// Generated column aliases encode the target field index; a negative result
					// falls back to matching by name.
					FieldNo = Self.FDataSetService.FSQLGenerator.DecodeFieldIndex(Name);
					if (FieldNo >= 0)
						FieldDesc = Self.GetIRecordSet().Fields[FieldNo];
					if (FieldDesc == null)
						FieldDesc = Self.GetIRecordSet().FindField(SrcFieldDesc.Name);
					if (FieldDesc != null)
					 {
						if (SrcRecordSet.IsComplexFieldType(SrcFieldDesc.DataType) && SrcFieldDesc.DataType != 20 
							&& SrcFieldDesc.DataType != 26 && SrcFieldDesc.DataType != 23 && SrcFieldDesc.DataType != 19)
						 {
							// Complex fields are copied only for the refresh types: the target's
							// old object is released and the source object gets a reference added
							// before its handle is stored.
							if ((StatementTypes & (TStatementTypes.stRefresh | TStatementTypes.stRefreshQuick | TStatementTypes.stRefreshCheckDeleted)) != 0)
							{
								FieldNo = FieldDesc.FieldNo;
								Self.GetIRecordSet().GetField(((ushort)(FieldNo)), RecordSetBuffer, Buffer, ref IsNull);
								Obj = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Buffer)) as TSharedObject;
								if (Obj != null)
									Obj.Free();
								SrcRecordSet.GetField(SrcFieldDesc.FieldNo, SrcRecBuf, Buffer, ref IsNull);
								Obj = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Buffer)) as TSharedObject;
								Obj.AddRef();
								Self.GetIRecordSet().PutField(((ushort)(FieldNo)), RecordSetBuffer, Buffer);
								if (IsNull)
									Self.GetIRecordSet().SetNull(((ushort)(FieldNo)), RecordSetBuffer, true);
								if ((SrcFieldDesc.DataType == 13 || SrcFieldDesc.DataType == 14 || SrcFieldDesc.DataType == 30) 
									&& (Self.FDataSet.State == TDataSetState.dsEdit || Self.FDataSet.State == TDataSetState.dsInsert))
									(Obj as TBlob).EnableRollback();
							}
						}
						else
								if (SrcFieldDesc.DataType == 19)
						 {
							// For this type, the handle is copied directly at the field offsets.
							// The old object is released, the new one gets a reference added, and
							// the null flag is copied separately.
							FieldNo = FieldDesc.FieldNo;
							OffsetFieldDesc = Self.GetIRecordSet().Fields[FieldNo - 1];
							DBCommon.CopyBuffer(RecordSetBuffer + OffsetFieldDesc.Offset, Buffer, IntPtr.Size);
							Obj = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Buffer)) as TSharedObject;
							if (Obj != null)
								Obj.Free();
							IsNull = SrcRecordSet.GetNull(SrcFieldDesc.FieldNo, SrcRecBuf);
							OffsetFieldDesc = SrcRecordSet.Fields[SrcFieldDesc.FieldNo - 1];
							DBCommon.CopyBuffer(SrcRecBuf + OffsetFieldDesc.Offset, Buffer, IntPtr.Size);
							Obj = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Buffer)) as TSharedObject;
							Obj.AddRef();
							OffsetFieldDesc = Self.GetIRecordSet().Fields[FieldNo - 1];
							DBCommon.CopyBuffer(Buffer, RecordSetBuffer + OffsetFieldDesc.Offset, IntPtr.Size);
							Self.GetIRecordSet().SetNull(((ushort)(FieldNo)), RecordSetBuffer, IsNull);
						}
						else
						 {
							// Scalar values go through variants; lock statements with CheckOnLock
							// compare them instead of storing them.
							SrcRecordSet.GetFieldAsVariant(SrcFieldDesc.FieldNo, SrcRecBuf, ref v);
							Field = FieldByFieldNo_(Self, FieldDesc.FieldNo);
							if (Field != null)
							 {
								if (((StatementTypes & TStatementTypes.stLock) != 0) && Self.FCheckOnLock)
								 {
									if (Self.FDataSet.State == TDataSetState.dsEdit || Self.FDataSet.State == TDataSetState.dsInsert 
										|| Self.FDataSet.State == TDataSetState.dsSetKey)
										OldValue = Field.OldValue;
									else
										OldValue = Field.NewValue;
									// In edit, insert or set-key state the comparison uses the old
									// value, otherwise the current value; any difference means
									// another session changed the record.
									if (!MemUtils.VarEqual(OldValue, v))
										Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SRecordChanged), null);
								}
								else
									Self.GetIRecordSet().PutFieldAsVariant(FieldDesc.FieldNo, RecordSetBuffer, v);
							}
						}
					}
				}
			}
			// After a refresh outside cache processing, the record is written back, except during
			// an update's own refresh. Its complex fields get references added and are flagged in
			// the record info.
			if (((StatementTypes & (TStatementTypes.stRefresh | TStatementTypes.stRefreshQuick | TStatementTypes.stRefreshCheckDeleted)) != 0) && !Self.FDataSet.FInCacheProcessing)
			 {
				if (!Self.FRefreshInUpdate)
					Self.GetIRecordSet().PutRecord(RecordSetBuffer);
				Self.GetIRecordSet().AddRefComplexFields(RecordSetBuffer);
				Info = (PRecInfo)(RecordSetBuffer + Self.FDataSet.FRecInfoOfs);
				Info.RefComplexFields = true;
			}
		}
		
		/// <summary>
		/// Maps each local key field by name to the helper's field of that name; a missing name
		/// leaves a null entry.
		/// </summary>
		private static void GetKeyFieldsUQ([In] TDADataSetUpdater Self, [In] TField[] KeyFields, out TField[] KeyFieldsUQ)
		{
			int FieldCount = 0;
			int I = 0;
			if (!(Self.FUpdateQuery is TCustomDADataSet))
				throw new EAssertionFailed("Assertion failure");
			FieldCount = KeyFields != null ? KeyFields.Length : 0;
			KeyFieldsUQ = new TField[FieldCount];
			for (I = 0; I < FieldCount; I++)
			 {
				KeyFieldsUQ[I] = ((TCustomDADataSet) Self.FUpdateQuery).Fields.FindField(KeyFields[I].FieldName);
			}
		}
	}
}
