/*
 * Adapts a generic data-access dataset to an OLE DB record set for SQL Server. It creates a
 * TOLEDBRecordSet, pushes dataset settings into it as numbered properties and reacts to the record
 * set's cursor-type callback. Open, refresh, fetch and close pass through overrides that branch on
 * the cursor type; types in the ServerCursorTypes set refuse cached updates, never report all rows
 * fetched and re-read rows on positioning. Updates, the record-count query and the identity read
 * after inserts all run on per-statement helper queries obtained from CheckUpdateQuery. Change
 * notifications reach ReflectChanges, which either refreshes at once or leaves the refresh to Post
 * or Cancel while a record is being edited.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using System.Xml;
	namespace JallaRel.Sdac {
		[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
		public partial class TCustomMSDataSet : JallaRel.Dac.TCustomDADataSet {
			/// <summary>
			/// Forces the static constructor of JallaRel.Sdac.Units.MSAccess to run before any
			/// member of this class is used, so that type's static state is ready.
			/// </summary>
			static TCustomMSDataSet() {
				RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSAccess).TypeHandle);
			}

			/// <summary>
			/// Field type values this class uses for XML and UDT columns; GetFieldType produces
			/// ftMSUDT, and GetFieldClass maps both to their own field classes.
			/// </summary>
			private const Borland.Vcl.TFieldType ftMSXML = (Borland.Vcl.TFieldType)50;
			private const Borland.Vcl.TFieldType ftMSUDT = (Borland.Vcl.TFieldType)51;
			/// <summary>
			/// Statement-type slot that QueryRecordCount passes to CheckUpdateQuery, so the count
			/// query gets a helper query of its own, apart from the insert, update and delete
			/// slots.
			/// </summary>
			private const JallaRel.Dac.TStatementType stRecordCount = (JallaRel.Dac.TStatementType)7;

			/// <summary>
			/// Typed view of the record set given to SetIRecordSet; null until one is attached, and
			/// most members dereference it without a check.
			/// </summary>
			protected internal TOLEDBRecordSet FIRecordSet;
			/// <summary>
			/// Command of FIRecordSet; SetIRecordSet refreshes it and clears it when the attached
			/// record set is not an OLE DB one.
			/// </summary>
			protected internal TOLEDBCommand FICommand;
			/// <summary>
			/// While true, InternalInitFieldDefs skips the base rebuild of field definitions.
			/// </summary>
			protected internal bool FLockInitFieldDefs;
			protected internal TMSUpdateExecuteEvent FBeforeUpdateExecute;
			protected internal TMSUpdateExecuteEvent FAfterUpdateExecute;
			/// <summary>
			/// Computed in InternalOpen: true when any record-set field descriptor is writable.
			/// GetCanModify reads it.
			/// </summary>
			protected internal bool FIsAnyFieldDescCanBeModified;
			/// <summary>
			/// Timestamp column of the updating table, found by InitFieldsProperties and cleared on
			/// every close. When set, automatic and notification-driven refreshes use RefreshQuick
			/// instead of a full Refresh.
			/// </summary>
			protected internal Borland.Vcl.TField FTimestampField;
			protected internal TMSDataSetOptions FOptions;
			protected internal TMSCursorType FCursorType;
			protected internal int FCommandTimeout;
			/// <summary>
			/// True only while InitFieldDefs runs, so InternalClose can tell a close done while
			/// reading field definitions.
			/// </summary>
			protected internal bool FIsInInitFieldDefs;
			/// <summary>
			/// Returned by UseParamType and reset to false after every PerformSQL.
			/// </summary>
			protected internal bool FUseParamType;
			/// <summary>
			/// Whether OpenNext may open another result; InternalOpen sets it from the command, and
			/// it is set back to true when pending results are released.
			/// </summary>
			protected internal bool FCanOpenNext;
			protected internal Borland.Vcl.TTimer FAutoRefreshTimer;
			/// <summary>
			/// Set when a data notification arrives during edit or insert; Post and Cancel then run
			/// a full Refresh.
			/// </summary>
			protected internal bool FNeedReflectChanges;
			
			
			internal TCustomMSConnection GetConnection() {
				return base.Connection as TCustomMSConnection;
			}
			
			internal void SetConnection(TCustomMSConnection Value) {
				base.Connection = (JallaRel.Dac.TCustomDAConnection)Value;
			}
			
			/// <summary>
			/// The cursor type can change only while the dataset is inactive. Marking FieldDefs as
			/// not updated makes them re-read on the next open. Record-set property 1009 carries
			/// the type, the same property DoCursorTypeChanged reads back.
			/// </summary>
			internal void SetCursorType([In] TMSCursorType Value) {
				if (this.FCursorType != Value) {
					this.CheckInactive();
					base.FieldDefs.Updated = false;
					this.FCursorType = Value;
					if ((this.FIRecordSet) != null) {
						this.FIRecordSet.SetProp(1009, (int)this.CursorType);
					}
				}
			}
			
			/// <summary>
			/// Pushed into record-set property 1015 at once when a record set exists; otherwise
			/// SetIRecordSet applies the stored value when one is attached.
			/// </summary>
			internal void SetCommandTimeout([In] int Value) {
				if (this.FCommandTimeout != Value) {
					this.FCommandTimeout = Value;
					if ((this.FIRecordSet) != null) {
						this.FIRecordSet.SetProp(1015, this.FCommandTimeout);
					}
				}
			}
			
			internal TMSUpdateSQL GetUpdateObject() {
				return base.UpdateObject as TMSUpdateSQL;
			}
			
			internal void SetUpdateObject(TMSUpdateSQL Value) {
				base.UpdateObject = (JallaRel.Dac.TCustomDAUpdateSQL)Value;
			}
			
			/// <summary>
			/// Enabled: creates the timer on first use, with the interval in milliseconds
			/// (AutoRefreshInterval 5 gives 5000). The interval is read only at creation, and a
			/// later call with true just re-enables the existing timer. Disabled: frees any timer
			/// and always leaves the field null.
			/// </summary>
			internal void ChecktAutoRefreshTimer(bool Enabled) {
				if (Enabled) {
					if ((this.FAutoRefreshTimer) == null) {
						this.FAutoRefreshTimer = new Borland.Vcl.TTimer(this);
						this.FAutoRefreshTimer.OnTimer = new Borland.Vcl.TNotifyEvent(this.AutoRefreshTimer);
						this.FAutoRefreshTimer.Interval = (int)(this.Options.AutoRefreshInterval * 1000);
					}
					this.FAutoRefreshTimer.Enabled = true;
				}
				else {
					if ((this.FAutoRefreshTimer) != null) {
						this.FAutoRefreshTimer.Enabled = false;
						this.FAutoRefreshTimer.Free();
					}
					this.FAutoRefreshTimer = null;
				}
			}
			
			/// <summary>
			/// Key fields are offered only for native rowsets; any other rowset reports an empty
			/// string.
			/// </summary>
			protected internal override string PSGetKeyFields() {
				string result;
				
				if (FIRecordSet.NativeRowset) {
					result = base.PSGetKeyFields();
				}
				else {
					result = "";
				}
				return result;
			}
			
			/// <summary>
			/// Acts only in browse state, so a record being edited or inserted is never refreshed
			/// here. With a timestamp field it calls RefreshQuick(true), which also checks for
			/// deletions; otherwise it does a full Refresh. A failure turns AutoRefresh off and
			/// rethrows. Switching Enabled off and on restarts the countdown, so the next tick
			/// comes a full interval after this refresh ends.
			/// </summary>
			protected internal void AutoRefreshTimer(object Sender) {
				if (this.State == Borland.Vcl.TDataSetState.dsBrowse) {
					try {
						if ((this.FTimestampField) != null) {
							this.RefreshQuick(true);
						}
						else {
							this.Refresh();
						}
					}
					catch (Exception) {
						this.Options.AutoRefresh = false;
						throw;
					}
					this.FAutoRefreshTimer.Enabled = false;
					this.FAutoRefreshTimer.Enabled = true;
				}
			}
			
			/// <summary>
			/// Passes FLeftQuote and FRightQuote, which the constructor sets to '[' and ']',
			/// through the same System helper before quoting.
			/// </summary>
			protected override string QuoteName([In] string AName) {
				return this.QuoteName(AName, Borland.Delphi.Units.System.__n52585a4b315c98648166f32b(this.FLeftQuote), Borland.Delphi.Units.System.__n52585a4b315c98648166f32b(this.FRightQuote));
			}
			
			/// <summary>
			/// Wraps AName in LeftQuote and RightQuote only when QuoteNames is on and the helper
			/// checks on the name and on its first and last characters against the quotes all pass.
			/// Every other name, including any name with QuoteNames off, goes to
			/// OLEDBTableInfo().NormalizeName instead.
			/// </summary>
			protected internal string QuoteName([In] string AName, [In] string LeftQuote, [In] string RightQuote) {
				string result;
				
				if (FOptions.QuoteNames && Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(AName, "") != 0 && Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Borland.Delphi.Units.System.__n52585a4b315c98648166f32b(AName[0]), LeftQuote) != 0
					&& Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Borland.Delphi.Units.System.__n52585a4b315c98648166f32b((AName)[(AName.Length - 1)]), RightQuote) != 0) {
					result = LeftQuote + AName + RightQuote;
				}
				else {
					result = JallaRel.Sdac.Units.OLEDBAccess.OLEDBTableInfo().NormalizeName(AName, false);
				}
				return result;
			}
			
			protected internal TMSParams GetParams() {
				return base.Params as TMSParams;
			}
			
			protected internal void SetParams(TMSParams Value) {
				base.Params = (JallaRel.Dac.TDAParams)Value;
			}
			
			/// <summary>
			/// The base may already have supplied a record set. A new TOLEDBRecordSet is created
			/// only when no OLE DB record set is attached, and SetIRecordSet then wires it.
			/// </summary>
			protected override void CreateIRecordSet() {
				base.CreateIRecordSet();
				if ((this.FIRecordSet) == null) {
					this.SetIRecordSet(new TOLEDBRecordSet());
				}
			}
			
			/// <summary>
			/// Pushes the current dataset settings into a newly attached record set, since earlier
			/// setters reached only the previous one. Numeric type, unique records and cursor
			/// update are set only when FOptions is already assigned. Read-only state, cursor type,
			/// timeout and the roAfterUpdate flag are always set. DoCursorTypeChanged is registered
			/// as the cursor-type-changed callback. A value that is not an OLE DB record set leaves
			/// both FIRecordSet and FICommand null.
			/// </summary>
			protected override void SetIRecordSet(JallaRel.Dac.TData Value) {
				base.SetIRecordSet(Value);
				this.FIRecordSet = (Value as TOLEDBRecordSet);
				if ((this.FIRecordSet) != null) {
					this.FICommand = (this.FIRecordSet.GetCommand() as TOLEDBCommand);
					if ((this.FOptions) != null) {
						this.SetNumericType();
						this.FIRecordSet.SetProp(1008, this.FOptions.FUniqueRecords);
						this.FIRecordSet.SetProp(1012, this.FOptions.FCursorUpdate);
					}
					this.FIRecordSet.SetProp(26, true);
					this.FIRecordSet.SetProp(1006, this.ReadOnly);
					this.FIRecordSet.SetProp(1009, (int)this.CursorType);
					this.FIRecordSet.SetProp(1015, this.CommandTimeout);
					this.FIRecordSet.SetProp(1010, true);
					this.FIRecordSet.SetProp(1021, ((int)this.RefreshOptions & (1 << (int)JallaRel.Dac.TRefreshOption.roAfterUpdate)) != 0);
					this.FIRecordSet.set_CursorTypeChanged(new TCursorTypeChangedProc(this.DoCursorTypeChanged));
				}
				else {
					this.FICommand = null;
				}
			}
			
			/// <summary>
			/// Chooses record-set properties 1007 and 1025. Options.EnableBCD, or a missing
			/// connection or connection options, puts FEnableBCD into 1007 and false into 1025.
			/// Otherwise the connection's NumericType decides: ntFloat gives false/false, ntBCD
			/// gives true/false and ntFmtBCD gives true/true; any other value leaves both
			/// untouched. Whenever FieldDefs exists it is marked stale, so the next open builds
			/// fields with the new number types.
			/// </summary>
			protected internal void SetNumericType() {
				if (((this.FIRecordSet) != null) && (this.FOptions != null)) {
					if (this.FOptions.EnableBCD || (this.Connection == null || this.Connection.Options == null)) {
						if ((this.FIRecordSet) == null) {
							Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 4295);
						}
						this.FIRecordSet.SetProp(1007, this.FOptions.FEnableBCD);
						this.FIRecordSet.SetProp(1025, false);
					}
					else {
						JallaRel.Dac.TDANumericType NumericType;
						NumericType = this.Connection.Options.NumericType;
						switch (NumericType) {
							case JallaRel.Dac.TDANumericType.ntFloat : {
								this.FIRecordSet.SetProp(1007, false);
								this.FIRecordSet.SetProp(1025, false);
							} break;
							case JallaRel.Dac.TDANumericType.ntBCD : {
								this.FIRecordSet.SetProp(1007, true);
								this.FIRecordSet.SetProp(1025, false);
							} break;
							case JallaRel.Dac.TDANumericType.ntFmtBCD : {
								this.FIRecordSet.SetProp(1007, true);
								this.FIRecordSet.SetProp(1025, true);
							} break;
						}
					}
				}
				if ((this.FieldDefs) != null) {
					this.FieldDefs.Updated = false;
				}
			}
			
			/// <summary>
			/// Supplies the SQL Server command, options and SQL generator types. Casts elsewhere in
			/// this class, such as FCommand to TMSSQL and base.Options to TMSDataSetOptions, depend
			/// on these.
			/// </summary>
			protected override void CreateCommand() {
				this.SetCommand(new TMSSQL(this));
			}
			
			protected override JallaRel.Dac.TDADataSetOptions CreateOptions() {
				return new TMSDataSetOptions(this);
			}
			
			/// <summary>
			/// Copies Value's settings into the existing options object rather than replacing it,
			/// so FOptions keeps pointing at the instance made by CreateOptions.
			/// </summary>
			protected internal void SetOptions(TMSDataSetOptions Value) {
				this.Options.Assign(Value);
			}
			
			/// <summary>
			/// After the base copy, a TCustomMSDataSet target also gets the four custom SQL texts,
			/// the cursor type and a copy of the parameters. CursorType goes through SetCursorType,
			/// so a target whose type differs must be inactive.
			/// </summary>
			protected override void AssignTo(MarshalByRefObject Dest) {
				base.AssignTo(Dest);
				if ((Dest) is TCustomMSDataSet) {
					(Dest as TCustomMSDataSet).SQLInsert = this.SQLInsert;
					(Dest as TCustomMSDataSet).SQLDelete = this.SQLDelete;
					(Dest as TCustomMSDataSet).SQLUpdate = this.SQLUpdate;
					(Dest as TCustomMSDataSet).SQLRefresh = this.SQLRefresh;
					(Dest as TCustomMSDataSet).CursorType = this.CursorType;
					(Dest as TCustomMSDataSet).Params.Assign(this.Params);
				}
			}
			
			/// <summary>
			/// Connection bracketing is skipped for rowsets that are not native. EndConnection
			/// applies the same test, so begins and ends are skipped together.
			/// </summary>
			protected override void BeginConnection([DefaultParameterValue(true)] bool NoConnectCheck) {
				if (this.FIRecordSet.NativeRowset) {
					base.BeginConnection(NoConnectCheck);
				}
			}
			
			protected override void EndConnection() {
				if (this.FIRecordSet.NativeRowset) {
					base.EndConnection();
				}
			}
			
			/// <summary>
			/// Moves the dataset from the old notification to the new one. Joining a new one needs
			/// the dataset to be inactive, and that check runs after the old link is dropped and
			/// the field is reassigned. Command property 1033 then records whether any notification
			/// is attached.
			/// </summary>
			protected internal void SetChangeNotification(TMSChangeNotification Value) {
				if (this.FChangeNotification != null) {
					this.FChangeNotification.RemoveDataSet(this);
				}
				this.FChangeNotification = Value;
				if (this.FChangeNotification != null) {
					this.CheckInactive();
					this.FChangeNotification.AddDataSet(this);
				}
				if ((this.FICommand) != null) {
					this.FICommand.SetProp(1033, this.FChangeNotification != null);
				}
			}
			
			/// <summary>
			/// A data change (insert, update, delete or truncate) during edit or insert only sets
			/// FNeedReflectChanges, so Post or Cancel refreshes later. Otherwise the refresh
			/// happens at once: a full Refresh without a timestamp field or on truncate,
			/// RefreshQuick(true) for deletes so removed rows are checked, and RefreshQuick(false)
			/// for inserts and updates. Timeout, object, system and statement sources raise a
			/// DatabaseError naming the cause; pairs not listed are ignored.
			/// </summary>
			protected internal void ReflectChanges(TMSNotificationInfo NotificationInfo, TMSNotificationSource NotificationSource, TMSNotificationType NotificationType) {
				if (NotificationSource == TMSNotificationSource.nsData) {
					switch (NotificationInfo) {
						case TMSNotificationInfo.niDelete :
						case TMSNotificationInfo.niInsert :
						case TMSNotificationInfo.niTruncate :
						case TMSNotificationInfo.niUpdate : {
							if (this.State == Borland.Vcl.TDataSetState.dsEdit || this.State == Borland.Vcl.TDataSetState.dsInsert) {
								this.FNeedReflectChanges = true;
							}
							else {
								if ((this.FTimestampField) == null || NotificationInfo == TMSNotificationInfo.niTruncate) {
									this.Refresh();
								}
								else if (NotificationInfo == TMSNotificationInfo.niDelete) {
									this.RefreshQuick(true);
								}
								else {
									this.RefreshQuick(false);
								}
								this.FNeedReflectChanges = false;
							}
						} break;
					}
				}
				else if (NotificationSource == TMSNotificationSource.nsTimeout) {
					Borland.Vcl.Units.Db.DatabaseError("The subscription timeout expired", null);
				}
				else if (NotificationSource == TMSNotificationSource.nsObject) {
					switch (NotificationInfo) {
						case TMSNotificationInfo.niAlter : {
							Borland.Vcl.Units.Db.DatabaseError("One of the underlying objects used by the query was modified", null);
						} break;
						case TMSNotificationInfo.niDrop : {
							Borland.Vcl.Units.Db.DatabaseError("One of the underlying objects used by the query was dropped", null);
						} break;
					}
				}
				else if (NotificationSource == TMSNotificationSource.nsSystem) {
					switch (NotificationInfo) {
						case TMSNotificationInfo.niError : {
							Borland.Vcl.Units.Db.DatabaseError("An internal error occurred in SQL Server", null);
						} break;
						case TMSNotificationInfo.niResource : {
							Borland.Vcl.Units.Db.DatabaseError("The notification subscription was removed due to the state of SQL Server", null);
						} break;
					}
				}
				else if (NotificationSource == TMSNotificationSource.nsStatement) {
					switch (NotificationInfo) {
						case TMSNotificationInfo.niQuery : {
							Borland.Vcl.Units.Db.DatabaseError("SELECT statement does not meet the requirements for query notification", null);
						} break;
						case TMSNotificationInfo.niInvalid : {
							Borland.Vcl.Units.Db.DatabaseError("Statement does not support notifications", null);
						} break;
						case TMSNotificationInfo.niPreviousFire : {
							Borland.Vcl.Units.Db.DatabaseError("A previous command in the transaction contained a statement that does not support notifications.", null);
						} break;
						case TMSNotificationInfo.niOptions : {
							Borland.Vcl.Units.Db.DatabaseError("The connection options were not set appropriately when the command was submitted", null);
						} break;
						case TMSNotificationInfo.niIsolation : {
							Borland.Vcl.Units.Db.DatabaseError("The isolation level is not valid for query notification", null);
						} break;
						case TMSNotificationInfo.niTemplateLimit : {
							Borland.Vcl.Units.Db.DatabaseError("A table specified in the query has reached the maximum number of internal templates", null);
						} break;
					}
				}
			}
			
			/// <summary>
			/// SetNumericType runs only on a real change to active, so the record set's number
			/// handling matches current options before the base opens. After a successful open, the
			/// fetch executor is resumed if there is one.
			/// </summary>
			protected internal override void SetActive(bool Value) {
				if (Value != this.Active) {
					if (Value) {
						this.SetNumericType();
					}
				}
				try {
					base.SetActive(Value);
					if (Value && this.FIRecordSet.FetchExecutor != null) {
						this.FIRecordSet.FetchExecutor.Resume();
					}
				}
				catch (JallaRel.Dac.EDAError E) {
					// E.Message is tested against the text DoCursorTypeChanged raises. On that
					// path the statement is unprepared, so the next open prepares it again with
					// the cursor type already read back. The error is rethrown either way.
					if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(E.Message, "Cursor type changed for statement") == 0) {
						this.UnPrepare();
					}
					throw;
				}
			}
			
			/// <summary>
			/// UDT fields lose their type info before the base reopen and take it again from the
			/// fresh field descriptors afterwards. Server cursor types also clear the record
			/// buffers before reopening.
			/// </summary>
			protected override void DataReopen() {
				int I;
				Borland.Vcl.TField Field;
				TOLEDBFieldDesc FieldDesc;
				for (I = 0; I < this.Fields.Count; ++I) {
					Field = this.Fields[I];
					if (Field.DataType == ftMSUDT) {
						if (!(Field is TMSUDTField)) {
							Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 3928);
						}
						(Field as TMSUDTField).SetUDTTypeInfo("", "", "", "");
					}
				}
				if (((byte)JallaRel.Sdac.Units.OLEDBAccess.ServerCursorTypes & (1 << (int)this.FCursorType)) != 0) {
					this.ClearBuffers();
				}
				base.DataReopen();
				for (I = 0; I < this.Fields.Count; ++I) {
					Field = this.Fields[I];
					if (Field.DataType == ftMSUDT) {
						FieldDesc = (this.GetFieldDesc(Field) as TOLEDBFieldDesc);
						if (!(Field is TMSUDTField)) {
							Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 3942);
						}
						(Field as TMSUDTField).SetUDTTypeInfo(FieldDesc.UDTSchemaname, FieldDesc.UDTName, FieldDesc.UDTCatalogname, FieldDesc.AssemblyTypename);
					}
				}
			}
			
			/// <summary>
			/// Registers with an enabled change notification before executing, after taking the
			/// connection with BeginConnection.
			/// </summary>
			protected override void BeforeExecute() {
				base.BeforeExecute();
				if ((this.FChangeNotification != null) && this.FChangeNotification.Enabled) {
					this.BeginConnection(true);
					this.FChangeNotification.AddNotificator(this);
				}
			}
			
			/// <summary>
			/// In non-blocking mode a running background fetch is broken before the base refresh
			/// and resumed afterwards.
			/// </summary>
			protected internal override void InternalRefresh() {
				if (this.Options.NonBlocking && this.FIRecordSet.FetchExecutor != null) {
					this.FIRecordSet.BreakFetch();
				}
				base.InternalRefresh();
				if (this.Options.NonBlocking && this.FIRecordSet.FetchExecutor != null) {
					this.FIRecordSet.FetchExecutor.Resume();
				}
			}
			
			/// <summary>
			/// Unlike InternalRefresh, the quick refresh waits for the running fetch to finish
			/// instead of breaking it, then resumes it afterwards.
			/// </summary>
			protected override void InternalRefreshQuick([In] bool CheckDeleted) {
				if (this.Options.NonBlocking && this.FIRecordSet.FetchExecutor != null) {
					this.FIRecordSet.FetchExecutor.WaitFor();
				}
				base.InternalRefreshQuick(CheckDeleted);
				if (this.Options.NonBlocking && this.FIRecordSet.FetchExecutor != null) {
					this.FIRecordSet.FetchExecutor.Resume();
				}
			}
			
			/// <summary>
			/// Numeric settings are applied again before each execution. A statement that returns a
			/// cursor gets its field definitions built; otherwise the command's cursor is marked
			/// inactive.
			/// </summary>
			protected override void InternalExecute() {
				this.SetNumericType();
				base.InternalExecute();
				if ((this.Data as JallaRel.Dac.TCRRecordSet).CommandType == JallaRel.Dac.TCommandType.ctCursor) {
					this.InternalInitFieldDefs();
				}
				else {
					(this.Data as JallaRel.Dac.TCRRecordSet).GetCommand().SetCursorState(JallaRel.Dac.TCursorState.csInactive);
				}
			}
			
			/// <summary>
			/// Cached updates are refused for server cursor types before anything is opened.
			/// </summary>
			protected override void InternalOpen() {
				int I;
				JallaRel.Dac.TFieldDesc FieldDesc;
				if (this.CachedUpdates) {
					if (((byte)JallaRel.Sdac.Units.OLEDBAccess.ServerCursorTypes & (1 << (int)this.FCursorType)) != 0) {
						Borland.Vcl.Units.Db.DatabaseError("CachedUpdates not allowed for server cursors", null);
					}
				}
				base.InternalOpen();
				// Server cursor types set FNeedAddRef. FCanOpenNext records whether the command
				// holds a further result for OpenNext. Native rowsets then compute the writability
				// flag and, when fields exist, set origins and the identity, timestamp, XML and
				// UDT details.
				this.FNeedAddRef = ((byte)JallaRel.Sdac.Units.OLEDBAccess.ServerCursorTypes & (1 << (int)this.FCursorType)) != 0;
				this.FCanOpenNext = this.FICommand.IUnknownNextIsNull() == false;
				if (this.FIRecordSet.NativeRowset) {
					this.FIsAnyFieldDescCanBeModified = IsAnyFieldDescCanBeModified(this);
					if (this.Fields.Count > 0) {
						InitFieldsProperties(this);
					}
				}
				else {
					this.FIsAnyFieldDescCanBeModified = false;
				}
				// Float data fields still at precision 15 whose descriptor has data type 5 or 12
				// take the descriptor length as precision; for example, a length of 7 turns
				// precision 15 into 7.
				for (I = 0; I < this.Fields.Count; ++I) {
					if ((this.Fields[I] is Borland.Vcl.TFloatField) && ((this.Fields[I]) as Borland.Vcl.TFloatField).Precision == 15 && this.Fields[I].FieldKind == Borland.Vcl.TFieldKind.fkData) {
						FieldDesc = (this.GetFieldDesc(this.Fields[I]));
						if ((FieldDesc.DataType == 5) || (FieldDesc.DataType == 12)) {
							((this.Fields[I]) as Borland.Vcl.TFloatField).Precision = (int)FieldDesc.Length;
						}
					}
				}
			}
			
			/// <summary>
			/// The timestamp field is forgotten on every close. When the close happens inside
			/// InitFieldDefs, the command's interface is released. Pending multiple results are
			/// released too, unless record-set property 1013 is true, as OpenNext sets it while
			/// closing.
			/// </summary>
			protected override void InternalClose() {
				base.InternalClose();
				this.FTimestampField = null;
				if (this.FIsInInitFieldDefs) {
					this.FICommand.ClearIUnknown();
					object OpenNextValue = null;
					this.FIRecordSet.GetProp(1013, ref OpenNextValue);
					if (!(bool)OpenNextValue) {
						this.FICommand.ClearIMultipleResults();
						this.FICommand.ClearIUnknownNext();
						this.FCanOpenNext = true;
					}
				}
			}
			
			protected override void OpenCursor([In] bool InfoQuery) {
				// Opening throws unless a global atom of the given name exists.
				if (Borland.Vcl.Units.Windows.GlobalFindAtom("EC31E0F6A84A-404D-BD7F-DF2AAFBB6A31") == 0) {
					throw new Exception("SDAC trial version requires Delphi IDE");
				}
				// Read-only state is pushed again, an empty SQL text is rejected for native
				// rowsets, and an enabled notification is registered before the base opens the
				// cursor.
				this.FIRecordSet.SetProp(1006, this.ReadOnly);
				if (this.FIRecordSet.NativeRowset) {
					if (this.SQL.Count == 0) {
						Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SEmptySQLStatement"), this);
					}
				}
				if ((this.FChangeNotification != null) && this.FChangeNotification.Enabled) {
					this.BeginConnection(true);
					this.FChangeNotification.AddNotificator(this);
				}
				base.OpenCursor(InfoQuery);
				// Server default values are loaded from metadata only when DefaultValues is on and
				// an updating table is known.
				if (this.Options.DefaultValues && this.FUpdatingTableInfoIdx >= 0) {
					this.GetFieldsInfo();
				}
				// An info query leaves the command cursor inactive and the command type unknown,
				// so no cursor stays open after reading field information.
				if (InfoQuery) {
					(this.Data as JallaRel.Dac.TCRRecordSet).GetCommand().SetCursorState(JallaRel.Dac.TCursorState.csInactive);
					(this.Data as JallaRel.Dac.TCRRecordSet).CommandType = JallaRel.Dac.TCommandType.ctUnknown;
				}
			}
			
			/// <summary>
			/// Counterpart of the registration in OpenCursor and BeforeExecute: after the base
			/// closes, the notificator is removed and the connection is released.
			/// </summary>
			protected internal override void CloseCursor() {
				base.CloseCursor();
				if ((this.FChangeNotification != null) && this.FChangeNotification.Enabled) {
					this.FChangeNotification.RemoveNotificator(this);
					this.EndConnection();
				}
			}
			
			/// <summary>
			/// Opens column metadata for the updating table through a temporary TMSMetadata, freed
			/// in finally. Server defaults are copied into DefaultExpression of matching fields. A
			/// column is skipped when no field of that name exists, when its has-default flag is
			/// false or when its default is null.
			/// </summary>
			protected internal void GetFieldsInfo() {
				TMSMetadata Metadata;
				
				Metadata = new TMSMetadata(null);
				try {
					Metadata.Connection = this.Connection;
					Metadata.DatabaseName = this.Connection.Database;
					Metadata.ObjectType = TMSObjectType.otColumns;
					Metadata.TableName = this.TablesInfo[this.FUpdatingTableInfoIdx].TableName;
					Metadata.Open();
					while (!(Metadata.Eof)) {
						Borland.Vcl.TField Field = this.FindField(Metadata.FieldByName("COLUMN_NAME").AsString);
						if ((Field != null) && Metadata.FieldByName("COLUMN_HASDEFAULT").AsBoolean && !(Metadata.FieldByName("COLUMN_DEFAULT").IsNull)) {
							string FormatDefExpr = Metadata.FieldByName("COLUMN_DEFAULT").AsString;
							switch (Field.DataType) {
								case Borland.Vcl.TFieldType.ftBoolean : {
									// For Boolean fields the default text is checked against "0"
									// and written as a True or False string by BoolToStr.
									Field.DefaultExpression = Borland.Vcl.Units.SysUtils.BoolToStr(Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FormatDefExpr, "0") != 0, true);
								} break;
								case Borland.Vcl.TFieldType.ftFloat :
								case Borland.Vcl.TFieldType.ftBCD :
								case Borland.Vcl.TFieldType.ftFMTBcd : {
									// Numeric defaults have every '.' replaced by the local
									// DecimalSeparator; for example, 12.5 becomes 12,5 where the
									// separator is a comma.
									Field.DefaultExpression = Borland.Vcl.Units.SysUtils.StringReplace(FormatDefExpr, ".", Borland.Vcl.Units.SysUtils.DecimalSeparator, (Borland.Vcl.TReplaceFlags)(1 << (int)Borland.Vcl.TReplaceFlag.rfReplaceAll));
								} break;
								default : {
									Field.DefaultExpression = FormatDefExpr;
								} break;
							}
						}
						Metadata.Next();
					}
				}
				finally {
					Metadata.Free();
				}
			}
			
			protected override int GetRecCount() {
				int result;
				TMSParser Parser;
				
				// Counts with a separate query only when not all rows are fetched at once (or
				// fetching is non-blocking), QueryRecCount is on, and the first parameter, if any,
				// is not a result parameter. Otherwise the base count is returned.
				if ((!this.FetchAll || this.Options.NonBlocking) && this.FOptions.QueryRecCount
					&& (this.Params.Count <= 0 || this.Params[0].ParamType != Borland.Vcl.TParamType.ptResult)) {
					int RecPos;
					int FinalPos;
					string FinalSQL = this.FinalSQL;
					bool CountSQLBuilt = false;
					// The statement is passed through SetOrderBy with an empty field list before
					// parsing. Comments are skipped by the parser, but blanks are kept.
					FinalSQL = JallaRel.Sdac.Units.MSAccess.SetOrderBy(FinalSQL, "");
					Parser = new TMSParser(FinalSQL);
					Parser.OmitBlank = false;
					Parser.OmitComment = true;
					try {
						if (Parser.ToLexem(40) != 0) {
							// RecPos and FinalPos are the parser positions after lexem 40 and
							// after the following lexem 20. The head up to RecPos and the tail
							// from FinalPos - 4 frame COUNT(*).
							RecPos = Parser.CurrPos();
							if (Parser.ToLexem(20) != 0) {
								FinalPos = Parser.CurrPos();
								string CountParamName;
								// Providers other than prCompact put the count into an output
								// parameter with SET: :SDAC_COUNT when ParamCheck is on, a
								// positional ? when it is off. prCompact instead selects COUNT(*)
								// AS SDAC_COUNT as a column.
								if (this.Connection.Options.Provider != TOLEDBProvider.prCompact) {
									if (this.ParamCheck) {
										CountParamName = ":SDAC_COUNT";
									}
									else {
										CountParamName = "?";
									}
									FinalSQL = "SET " + CountParamName + " = (" + Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(FinalSQL, 1, RecPos) + " COUNT(*)" + Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(FinalSQL, FinalPos - 4, Int32.MaxValue) + ")";
									CountSQLBuilt = true;
								}
								else {
									CountParamName = "SDAC_COUNT";
									FinalSQL = Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(FinalSQL, 1, RecPos) + " COUNT(*) AS " + CountParamName + " " + Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(FinalSQL, FinalPos - 4, Int32.MaxValue);
									CountSQLBuilt = true;
								}
							}
						}
					}
					finally {
						Parser.Free();
					}
					// If the parser found no SELECT/FROM pair, no count query is run and the
					// result stays 0.
					if (CountSQLBuilt && Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FinalSQL, "") != 0) {
						result = QueryRecordCount(this, FinalSQL);
					}
					else {
						result = 0;
					}
				}
				else {
					result = base.GetRecCount();
				}
				return result;
			}
			
			protected override int GetRecordCount() {
				int result;
				// In the same mode as GetRecCount, the stored FRecordCount is returned instead of
				// asking the base.
				if ((!this.FetchAll || this.Options.NonBlocking) && this.FOptions.QueryRecCount) {
					result = this.FRecordCount;
				}
				else {
					result = base.GetRecordCount();
				}
				return result;
			}
			
			/// <summary>
			/// Callback from the record set. It reads the new cursor type from property 1009
			/// straight into FCursorType, bypassing SetCursorType, then raises an EDAError that
			/// SetActive tests for to unprepare the statement.
			/// </summary>
			protected internal void DoCursorTypeChanged() {
				object TmpCursorType = null;
				this.FIRecordSet.GetProp(1009, ref TmpCursorType);
				this.FCursorType = (TMSCursorType)(TmpCursorType);
				throw new JallaRel.Dac.EDAError(0, "Cursor type changed for statement");
			}
			
			protected override void SetFetchAll(bool Value) {
				base.SetFetchAll(Value);
			}
			
			protected override void UpdateExecute([In] JallaRel.Dac.TStatementTypes StatementTypes) {
				int IdentityParam = -1;
				TOLEDBConnection IConnection;
				bool IdentityFieldIsReadOnly;
				JallaRel.Dac.TDAParams UpdateQueryParams = JallaRel.Dac.TDBAccessUtils.GetParams(JallaRel.Dac.TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, this.FUpdateQuery);
				IConnection = TMSAccessUtils.FIConnection(TMSAccessUtils.ce.iu, this.Connection);
				if (((int)StatementTypes & (1 << (int)JallaRel.Dac.TStatementType.stInsert)) != 0) {
					bool SetIdentity;
					if ((this.UpdateObject) != null) {
						SetIdentity = this.UpdateObject.get_SQL(Borland.Vcl.TUpdateKind.ukInsert).Count > 0;
					}
					else {
						SetIdentity = FUpdateSQL[(int) Borland.Vcl.TUpdateKind.ukInsert].Count > 0;
					}
					if (!(SetIdentity) && this.Options.QueryIdentity && (this.FIdentityField) != null && this.CursorType == TMSCursorType.ctDefaultResultSet) {
						if (((IConnection) != null) && IConnection.ProviderPrimaryVer == 3) {
							IdentityParam = 0;
						}
						else {
							IdentityParam = UpdateQueryParams.Count - 1;
							if (IdentityParam < 0) {
								Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 5009);
							}
						}
					}
				}
				base.UpdateExecute(StatementTypes);
				// Nothing more is read when parameters are already returned (NeedReturnParams). A
				// read-only identity field is made writable inside a temporary state so NewValue
				// can be set, then made read-only again and the state restored.
				if (IdentityParam >= 0 && !(this.NeedReturnParams())) {
					IdentityFieldIsReadOnly = this.FIdentityField.ReadOnly;
					if (IdentityFieldIsReadOnly) {
						this.SetTempState(this.State);
						this.FIdentityField.ReadOnly = false;
					}
					Object IdentityValue;
					if (((IConnection) != null) && IConnection.ProviderPrimaryVer == 3) {
						JallaRel.Dac.TDBAccessUtils.GetSQL(JallaRel.Dac.TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, this.FUpdateQuery).Text = "SELECT @@IDENTITY";
						JallaRel.Dac.TDBAccessUtils.Open(JallaRel.Dac.TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, this.FUpdateQuery);
						IdentityValue = (this.FUpdateQuery as TCustomMSDataSet).Fields[IdentityParam].Value;
					}
					else {
						IdentityValue = UpdateQueryParams[IdentityParam].Value;
					}
					this.FIdentityField.NewValue = IdentityValue;
					if (IdentityFieldIsReadOnly) {
						this.FIdentityField.ReadOnly = true;
						this.RestoreState(this.State);
					}
				}
			}
			
			protected internal override void CheckInactive() {
				base.CheckInactive();
			}
			
			/// <summary>
			/// The flag is cleared in finally, so an exception in the base cannot leave
			/// InternalClose acting as if field definitions were still being read.
			/// </summary>
			protected internal override void InitFieldDefs() {
				this.FIsInInitFieldDefs = true;
				try {
					base.InitFieldDefs();
				}
				finally {
					this.FIsInInitFieldDefs = false;
				}
			}
			
			protected override void InternalInitFieldDefs() {
				// While FLockInitFieldDefs is set, rebuild requests, including the one
				// InternalExecute makes for cursor results, do nothing.
				if (!(this.FLockInitFieldDefs)) {
					base.InternalInitFieldDefs();
				}
			}
			
			protected override int GetFielDefSize(Borland.Vcl.TFieldType FieldType, JallaRel.Dac.TFieldDesc FieldDesc) {
				int result;
				// UDT columns use the descriptor length as field-def size; every other type
				// follows the base rule.
				if (FieldType == ftMSUDT) {
					result = FieldDesc.Length;
				}
				else {
					result = base.GetFielDefSize(FieldType, FieldDesc);
				}
				return result;
			}
			
			protected internal override Borland.Vcl.TFieldType GetFieldType(System.UInt16 DataType) {
				return JallaRel.Sdac.Units.MSAccess.GetFieldType(DataType);
			}
			
			protected override Borland.Vcl.TFieldType GetFieldType(JallaRel.Dac.TFieldDesc FieldDesc) {
				Borland.Vcl.TFieldType result;
				System.UInt16 DataType;
				DataType = FieldDesc.DataType;
				// Descriptor data type 22 or 23 with sub type 23 maps to ftMSUDT. Everything else,
				// including type 24 and above, goes to the base mapping.
				if (DataType >= 22 && DataType < 24 && FieldDesc.SubDataType == 23) {
					result = ftMSUDT;
				}
				else {
					result = base.GetFieldType(FieldDesc);
				}
				return result;
			}
			
			protected internal override Borland.Vcl.TField.__n0a334d9a714ffb93c2afa89e GetFieldClass(Borland.Vcl.TFieldType FieldType) {
				Borland.Vcl.TField.__n0a334d9a714ffb93c2afa89e result;
				// XML and UDT types get their own field classes; other types get the base classes.
				if (FieldType == ftMSXML) {
					result = TMSXMLField.MetaTMSXMLField.Instance;
				}
				else if (FieldType == ftMSUDT) {
					result = TMSUDTField.MetaTMSUDTField.Instance;
				}
				else {
					result = base.GetFieldClass(FieldType);
				}
				return result;
			}
			
			protected override void DataConvert(Borland.Vcl.TField Field, IntPtr Source, IntPtr Dest, bool ToNative) {
				// The UDT field reports ftVarBytes for the duration of the base call, so it is
				// converted as variable-length bytes. The type is switched back in finally, even
				// if conversion throws.
				if (Field.DataType == ftMSUDT) {
					(Field as TMSUDTField).SetFieldDataType(Borland.Vcl.TFieldType.ftVarBytes);
					try {
						base.DataConvert(Field, Source, Dest, ToNative);
					}
					finally {
						(Field as TMSUDTField).SetFieldDataType(ftMSUDT);
					}
				}
				else {
					base.DataConvert(Field, Source, Dest, ToNative);
				}
			}
			
			protected override void SetNumberRange(Borland.Vcl.TFieldDef FieldDef) {
				Borland.Vcl.TField Field;
				// Sets MinValue and MaxValue, and sometimes Precision, from the field descriptor.
				// OLE DB type 17 is treated as a word field limited to 0..255; all other columns
				// switch on the descriptor data type. A missing OLE DB connection leaves
				// ProviderMajorVersion at 0, so the version-3 branches for types 3 and 12 are not
				// taken.
				TOLEDBConnection IConnection = TMSAccessUtils.FIConnection(TMSAccessUtils.ce.iu, this.Connection);
				int ProviderMajorVersion = 0;
				TOLEDBFieldDesc FieldDesc;
				if ((IConnection) != null) {
					ProviderMajorVersion = IConnection.ProviderPrimaryVer;
				}
				Field = this.FindField(FieldDef.Name);
				if (Field != null) {
					FieldDesc = ((TOLEDBFieldDesc)(this.GetFieldDesc(Field)));
					if (FieldDesc.OLEDBType == 17) {
						if (!(Field is Borland.Vcl.TWordField)) {
							Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 4635);
						}
						((Field as Borland.Vcl.TWordField) as Borland.Vcl.TIntegerField).MinValue = 0;
						((Field as Borland.Vcl.TWordField) as Borland.Vcl.TIntegerField).MaxValue = 255;
					}
					else {
						switch (((FieldDesc as JallaRel.Dac.TFieldDesc)).DataType) {
							case 2 : {
								(Field as Borland.Vcl.TIntegerField).MinValue = -128;
								(Field as Borland.Vcl.TIntegerField).MaxValue = 127;
							} break;
							case 3 : {
								if (ProviderMajorVersion == 3) {
									((Field as Borland.Vcl.TSmallintField) as Borland.Vcl.TIntegerField).MinValue = -32768;
									((Field as Borland.Vcl.TSmallintField) as Borland.Vcl.TIntegerField).MaxValue = 32767;
								}
								else {
									(Field as Borland.Vcl.TIntegerField).MinValue = -32768;
									(Field as Borland.Vcl.TIntegerField).MaxValue = 32767;
								}
							} break;
							case 4 : {
								(Field as Borland.Vcl.TIntegerField).MinValue = -2147483647;
								(Field as Borland.Vcl.TIntegerField).MaxValue = 2147483647;
							} break;
							case 5 : {
								// With Scale 255 the range follows the length: 7 gives ±3.4E+38
								// and any other length ±1.79E+308. Otherwise, for a positive
								// length, MaxValue is 10^(Length-Scale) - 10^(-Scale) and MinValue
								// its negative; for example, Length 10 and Scale 2 give 10^8 -
								// 0.01 = 99999999.99.
								if (((FieldDesc as JallaRel.Dac.TFieldDesc)).Scale == 255) {
									if (((FieldDesc as JallaRel.Dac.TFieldDesc)).Length == 7) {
										(Field as Borland.Vcl.TFloatField).MinValue = -3.4E+38;
										(Field as Borland.Vcl.TFloatField).MaxValue = 3.4E+38;
									}
									else {
										(Field as Borland.Vcl.TFloatField).MinValue = -1.79E+308;
										(Field as Borland.Vcl.TFloatField).MaxValue = 1.79E+308;
									}
								}
								else if (((FieldDesc as JallaRel.Dac.TFieldDesc)).Length > 0) {
									(Field as Borland.Vcl.TFloatField).Precision = (int)((FieldDesc as JallaRel.Dac.TFieldDesc)).Length;
									(Field as Borland.Vcl.TFloatField).MaxValue = (Borland.Vcl.Units.Math.IntPower(10, (int)((FieldDesc as JallaRel.Dac.TFieldDesc)).Length - ((FieldDesc as JallaRel.Dac.TFieldDesc)).Scale) - Borland.Vcl.Units.Math.IntPower(10, -((FieldDesc as JallaRel.Dac.TFieldDesc)).Scale));
									(Field as Borland.Vcl.TFloatField).MinValue = -(Field as Borland.Vcl.TFloatField).MaxValue;
								}
							} break;
							case 9 : {
								((Field as Borland.Vcl.TWordField) as Borland.Vcl.TIntegerField).MinValue = 0;
								((Field as Borland.Vcl.TWordField) as Borland.Vcl.TIntegerField).MaxValue = 65535;
							} break;
							case 11 : {
								(Field as Borland.Vcl.TLargeintField).MinValue = -9223372036854775807;
								(Field as Borland.Vcl.TLargeintField).MaxValue = 9223372036854775807;
							} break;
							case 12 : {
								if (ProviderMajorVersion == 3) {
									(Field as Borland.Vcl.TCurrencyField).MinValue = -922337203685477.5807;
									(Field as Borland.Vcl.TCurrencyField).MaxValue = 922337203685477.5807;
								}
								else {
									// Without provider version 3, only lengths 10 and 19 select a
									// range; other lengths leave the field unchanged.
									if (((FieldDesc as JallaRel.Dac.TFieldDesc)).Length == 10) {
										(Field as Borland.Vcl.TFloatField).MinValue = -214748.3648;
										(Field as Borland.Vcl.TFloatField).MaxValue = 214748.3647;
									}
									else if (((FieldDesc as JallaRel.Dac.TFieldDesc)).Length == 19) {
										(Field as Borland.Vcl.TFloatField).MinValue = -922337203685477.5807;
										(Field as Borland.Vcl.TFloatField).MaxValue = 922337203685477.5807;
									}
								}
							} break;
							case 27 : {
								(Field as Borland.Vcl.TBCDField).Precision = (int)((FieldDesc as JallaRel.Dac.TFieldDesc)).Length;
								// Precision is set for any length, but the range only for lengths
								// 1 to 15, with the same formula as type 5; for example, Length 5
								// and Scale 2 give 999.99.
								if (((FieldDesc as JallaRel.Dac.TFieldDesc)).Length > 0 && ((FieldDesc as JallaRel.Dac.TFieldDesc)).Length <= 15) {
									(Field as Borland.Vcl.TBCDField).MaxValue = (Borland.Delphi.Currency)(Borland.Vcl.Units.Math.IntPower(10, (int)((FieldDesc as JallaRel.Dac.TFieldDesc)).Length - ((FieldDesc as JallaRel.Dac.TFieldDesc)).Scale) - Borland.Vcl.Units.Math.IntPower(10, -((FieldDesc as JallaRel.Dac.TFieldDesc)).Scale));
									(Field as Borland.Vcl.TBCDField).MinValue = -(Field as Borland.Vcl.TBCDField).MaxValue;
								}
							} break;
							case 28 : {
								(Field as Borland.Vcl.TFMTBCDField).Precision = (int)((FieldDesc as JallaRel.Dac.TFieldDesc)).Length;
								if (((FieldDesc as JallaRel.Dac.TFieldDesc)).Length > 0 && ((FieldDesc as JallaRel.Dac.TFieldDesc)).Length <= 15) {
									// The same bound is computed in double and then converted to
									// decimal for the FMT BCD field.
									double MaxBCDValue = (Borland.Vcl.Units.Math.IntPower(10, (int)((FieldDesc as JallaRel.Dac.TFieldDesc)).Length - ((FieldDesc as JallaRel.Dac.TFieldDesc)).Scale) - Borland.Vcl.Units.Math.IntPower(10, -((FieldDesc as JallaRel.Dac.TFieldDesc)).Scale));
									(Field as Borland.Vcl.TFMTBCDField).MaxValue = (decimal)MaxBCDValue;
									(Field as Borland.Vcl.TFMTBCDField).MinValue = (decimal)-MaxBCDValue;
								}
							} break;
						}
					}
				}
			}
			
			protected override void DetectIdentityField() {
				int I;
				TOLEDBFieldDesc FieldDesc;
				base.DetectIdentityField();
				// Walks the fields from last to first, so when several autoincrement fields belong
				// to the updating table, the lowest-index one ends up as FIdentityField. A field
				// counts only when the table name built from its base catalog, schema and table
				// resolves to the FUpdatingTableInfoIdx entry.
				for (I = this.FieldCount - 1; I >= 0; --I) {
					Borland.Vcl.TField Field = this.Fields[I];
					if (Field.FieldKind == Borland.Vcl.TFieldKind.fkData) {
						FieldDesc = (this.GetFieldDesc(Field) as TOLEDBFieldDesc);
						if (FieldDesc.IsAutoIncrement) {
							if (this.FUpdatingTableInfoIdx < -1 || this.FUpdatingTableInfoIdx >= this.TablesInfo.Count) {
								Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 4755);
							}
							if (this.FUpdatingTableInfoIdx >= 0) {
								if (this.FIRecordSet.TablesInfo.IndexByName(JallaRel.Sdac.Units.OLEDBAccess.GenerateTableName(FieldDesc.BaseCatalogName, FieldDesc.BaseSchemaName, FieldDesc.BaseTableName, this.Connection.Database)) == this.FUpdatingTableInfoIdx) {
									this.FIdentityField = Field;
								}
							}
						}
					}
				}
			}
			
			protected override void CreateSQLGenerator() {
				this.SetSQLGenerator(new TMSSQLGenerator(this));
			}
			
			protected override void SetReadOnly(bool Value) {
				TMSCursorType CursorType;
				// Server cursor types may switch read-only only while inactive. Property 1010
				// becomes false only when read-only is being set and UniqueRecords is off; for
				// example, ReadOnly true with UniqueRecords false gives false, and every other
				// combination gives true.
				if (this.ReadOnly != Value) {
					CursorType = this.CursorType;
					if (((byte)JallaRel.Sdac.Units.OLEDBAccess.ServerCursorTypes & (1 << (int)CursorType)) != 0) {
						this.CheckInactive();
					}
					base.FieldDefs.Updated = false;
					this.FIRecordSet.SetProp(1006, Value);
					this.FIRecordSet.SetProp(1010, !(!this.FOptions.FUniqueRecords && Value));
					base.SetReadOnly(Value);
				}
			}
			
			protected override void InternalBeforeEdit() {
				// With roBeforeEdit the current record is refreshed before editing. Server cursor
				// types then resync, so the dataset buffers show the refreshed row.
				if (((int)this.RefreshOptions & (1 << (int)JallaRel.Dac.TRefreshOption.roBeforeEdit)) != 0) {
					this.InternalRefreshRecord();
					TMSCursorType CursorType = this.CursorType;
					if (((byte)JallaRel.Sdac.Units.OLEDBAccess.ServerCursorTypes & (1 << (int)CursorType)) != 0) {
						this.Resync(default(Borland.Vcl.TResyncMode));
					}
				}
				base.InternalBeforeEdit();
			}
			
			protected override void GetKeyAndDataFields(out JallaRel.Dac.TKeyAndDataFields KeyAndDataFields, [In] bool ForceUseAllKeyFields) {
				// Results are cached in two slots: slot 1 when all key fields are forced, slot 0
				// otherwise. A slot counts as filled only when it holds at least one key or data
				// descriptor.
				int CacheIndex = ForceUseAllKeyFields ? 1 : 0;
				JallaRel.Dac.TCRFieldDesc[] CachedKeyFieldDescs = FCachedKeyAndDataFields[CacheIndex].KeyFieldDescs;
				JallaRel.Dac.TCRFieldDesc[] CachedDataFieldDescs = FCachedKeyAndDataFields[CacheIndex].DataFieldDescs;
				if ((CachedKeyFieldDescs == null || CachedKeyFieldDescs.Length == 0) && (CachedDataFieldDescs == null || CachedDataFieldDescs.Length == 0)) {
					int I;
					TOLEDBFieldDesc FieldDesc;
					bool TableHasField;
					bool UseField;
					KeyAndDataFields = new JallaRel.Dac.TKeyAndDataFields();
					KeyAndDataFields.KeyFieldDescs = new JallaRel.Dac.TCRFieldDesc[0];
					KeyAndDataFields.DataFieldDescs = new JallaRel.Dac.TCRFieldDesc[0];
					// With no fields or no record-set fields, empty arrays are returned and
					// nothing is cached.
					if (this.Fields.Count == 0 || (this.FIRecordSet.Fields).Count == 0) {
						return;
					}
					TableHasField = false;
					// TableHasField limits descriptors to the updating table. Tables turn it on
					// whenever an updating table exists; queries turn it off only when
					// ForceUseAllKeyFields and FullRefresh are both true. When it is off, every
					// data field's descriptor is used.
					if (this.FUpdatingTableInfoIdx >= 0) {
						if (this is TCustomMSTable) {
							TableHasField = true;
						}
						else if (!(ForceUseAllKeyFields) || !(this.Options.FullRefresh)) {
							TableHasField = true;
						}
					}
					for (I = 0; I < this.Fields.Count; ++I) {
						Borland.Vcl.TField Field = this.Fields[I];
						if (Field.FieldKind == Borland.Vcl.TFieldKind.fkData) {
							FieldDesc = (TOLEDBFieldDesc)this.GetFieldDesc(Field);
							if (TableHasField) {
								// Tables take all their data fields; queries take only fields
								// whose TableInfo equals the updating table's entry.
								UseField = (this is TCustomMSTable) || object.Equals(FieldDesc.TableInfo, this.TablesInfo[this.FUpdatingTableInfoIdx]);
							}
							else {
								UseField = true;
							}
							if (UseField) {
								AddFieldDesc(ref KeyAndDataFields, FieldDesc);
							}
						}
					}
					FCachedKeyAndDataFields[CacheIndex] = KeyAndDataFields;
				}
				else {
					KeyAndDataFields = FCachedKeyAndDataFields[CacheIndex];
				}
			}
			
			protected override void InternalRefreshRecord() {
				var Bookmark = new JallaRel.Dac.PRecBookmark();
				// The default result set uses the base refresh. Static and keyset cursors go back
				// to their own bookmark and report one row affected. Dynamic cursors report 1 or 0
				// depending on FetchToBookmarkValue.
				switch (this.FCursorType) {
					case TMSCursorType.ctDefaultResultSet : {
						base.InternalRefreshRecord();
					} break;
					case TMSCursorType.ctStatic :
					case TMSCursorType.ctKeyset : {
						this.FIRecordSet.GetBookmark(Bookmark);
						try {
							this.FIRecordSet.SetToBookmark(Bookmark);
						}
						finally {
							Bookmark = null;
						}
						this.FRowsAffected = 1;
					} break;
					case TMSCursorType.ctDynamic : {
						if (this.FIRecordSet.FetchToBookmarkValue(false)) {
							this.FRowsAffected = 1;
						}
						else {
							this.FRowsAffected = 0;
						}
					} break;
				}
			}
			
			protected override void CheckUpdateQuery([In] JallaRel.Dac.TStatementType StatementType) {
				// Reuses the helper query stored for the statement type. If none exists and
				// __UseUpdateOptimization is on, a bare TMSSQL is created for deletes, and for
				// inserts and updates unless DMLRefresh is on. prCompact additionally needs
				// QueryIdentity off or no identity field.
				this.FUpdateQuery = FUpdateComponents[(int)StatementType];
				if (this.FUpdateQuery == null) {
					bool UseUpdateOptimization;
					if (!JallaRel.Sdac.Units.MSAccess.__UseUpdateOptimization) {
						UseUpdateOptimization = false;
					}
					else if ((StatementType == JallaRel.Dac.TStatementType.stInsert) || (StatementType == JallaRel.Dac.TStatementType.stUpdate)) {
						UseUpdateOptimization = !(this.Options.DMLRefresh);
					}
					else if (StatementType == JallaRel.Dac.TStatementType.stDelete) {
						UseUpdateOptimization = true;
					}
					else {
						UseUpdateOptimization = false;
					}
					if (UseUpdateOptimization && this.Connection.Options.Provider == TOLEDBProvider.prCompact) {
						UseUpdateOptimization = this.Options.QueryIdentity == false || (this.FIdentityField == null);
					}
					if (UseUpdateOptimization) {
						if ((this.UsedConnection()) == null) {
							Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 5088);
						}
						this.FUpdateQuery = new TMSSQL(null);
						(this.FUpdateQuery as TMSSQL).Connection = (this.UsedConnection() as TCustomMSConnection);
					}
				}
				// The base may build its own helper query, but the slot must still hold the same
				// object afterwards.
				FUpdateComponents[(int)StatementType] = this.FUpdateQuery;
				base.CheckUpdateQuery(StatementType);
				if (!object.Equals(FUpdateComponents[(int)StatementType], this.FUpdateQuery)) {
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 5097);
				}
				// A dataset helper query fetches everything, read-only, with flat buffers and with
				// range checks, record counting, name quoting and unique records off. It follows
				// FullRefresh and gets property 1010 set to false.
				if (this.FUpdateQuery is TCustomMSDataSet) {
					(this.FUpdateQuery as TCustomMSDataSet).FetchAll = true;
					(this.FUpdateQuery as TCustomMSDataSet).ReadOnly = true;
					(this.FUpdateQuery as TCustomMSDataSet).Options.FlatBuffers = true;
					(this.FUpdateQuery as TCustomMSDataSet).Options.NumberRange = false;
					(this.FUpdateQuery as TCustomMSDataSet).Options.QueryRecCount = false;
					(this.FUpdateQuery as TCustomMSDataSet).Options.QuoteNames = false;
					(this.FUpdateQuery as TCustomMSDataSet).Options.UniqueRecords = false;
					(this.FUpdateQuery as TCustomMSDataSet).Options.FullRefresh = this.Options.FullRefresh;
					(this.FUpdateQuery as TCustomMSDataSet).FIRecordSet.SetProp(1010, false);
				}
			}
			
			protected override bool UseParamType() {
				return this.FUseParamType;
			}
			
			protected override bool PerformSQL([In] string SQL, [In] JallaRel.Dac.TStatementTypes StatementTypes) {
				// FUseParamType is cleared after every statement, whether it succeeds or throws.
				try {
					return base.PerformSQL(SQL, StatementTypes);
				}
				finally {
					this.FUseParamType = false;
				}
			}
			
			protected internal bool PerformLockSQL(string SQL, JallaRel.Dac.TStatementTypes StatementTypes) {
				// Runs a lock statement with StrictUpdate off and restores the caller's setting in
				// finally, even on failure.
				bool StrictUpdate = this.Options.StrictUpdate;
				try {
					this.Options.StrictUpdate = false;
					return this.PerformSQL(SQL, StatementTypes);
				}
				finally {
					this.Options.StrictUpdate = StrictUpdate;
				}
			}
			
			/// <summary>
			/// Builds the procedure call text, merges the parameter descriptions into Params and sets
			/// the call as the SQL text. Existing parameters keep their values; only new ones take the
			/// provider's default value.
			/// </summary>
			protected internal void InternalCreateProcCall(string Name, bool NeedDescribe) {
				TMSParam Param;
				JallaRel.Dac.TParamDesc ParamDesc;
				bool IsNewParam;
				Borland.Vcl.TParamType ParamType;
				int I;
				JallaRel.Dac.TParamDescs ParamDescs;
				Borland.Vcl.TFieldType FieldType;
				string SQLText;
				Object EnableFMTBCD = null;
				// Holds the connection for the whole call and releases it in finally. Without
				// describing, WriteParamsOf(false) runs first; with describing, CreateParamsOf
				// runs after the call text is built. Property 1025, set by SetNumericType,
				// supplies the FMT BCD flag.
				this.BeginConnection(true);
				try {
					if (!NeedDescribe) {
						(this.FCommand as TMSSQL).WriteParamsOf(false);
					}
					this.FIRecordSet.GetProp(1025, ref EnableFMTBCD);
					SQLText = this.FICommand.CreateProcCall(Name, NeedDescribe, true, this.Options.EnableBCD, (bool)EnableFMTBCD);
					if (NeedDescribe) {
						(this.FCommand as TMSSQL).CreateParamsOf();
					}
					// When Params is null, the parameters are not merged and the SQL text is not
					// assigned.
					if (this.Params != null) {
						ParamDescs = this.FICommand.Params;
						for (I = 0; I < ParamDescs.Count; ++I) {
							ParamDesc = ParamDescs[I];
							ParamType = JallaRel.Sdac.Units.MSAccess.ConvertCRParamTypeToBDE(ParamDesc.GetParamType());
							Param = this.Params.FindParam(ParamDesc.GetName());
							IsNewParam = Param == null;
							if (IsNewParam) {
								Param = new TMSParam(this.Params, ParamType);
							}
							// Type, data type, name and size are refreshed on every parameter; the
							// value is taken only for new ones.
							Param.ParamType = ParamType;
							FieldType = this.GetFieldType(ParamDesc.GetDataType());
							if (FieldType != Param.DataType) {
								Param.DataType = FieldType;
							}
							Param.Name = ParamDesc.GetName();
							if (IsNewParam) {
								Param.Value = ParamDesc.GetValue();
							}
							Param.Size = ParamDesc.GetSize();
						}
						// Command property 1033 is not involved here; property 32 is set only
						// while the new text is assigned and cleared in finally.
						this.FICommand.SetProp(32, true);
						try {
							this.FCommand.SQL.Text = SQLText;
						}
						finally {
							this.FICommand.SetProp(32, false);
						}
					}
				}
				finally {
					this.EndConnection();
				}
			}
			
			protected override bool IsRefreshQuickField(JallaRel.Dac.TFieldDesc FieldDesc) {
				// RefreshQuick treats only timestamp columns as change markers.
				return (FieldDesc as TOLEDBFieldDesc).IsTimestamp;
			}
			
			/// <summary>
			/// Keeps the largest timestamp seen per table. The first eight bytes are reversed and
			/// read as an Int64, then compared as unsigned; for example, on a little-endian machine
			/// bytes 00 00 00 00 00 00 07 D1 become 2001. The unsigned comparison keeps values with
			/// the top bit set above smaller ones.
			/// </summary>
			protected override void SaveMaxRefreshQuickValue(JallaRel.Dac.TFieldDesc FieldDesc, [In, Variant] object Value) {
				TOLEDBFieldDesc ResyncFieldDesc = (this.FIRecordSet.FindField(FieldDesc.Name) as TOLEDBFieldDesc);
				if ((ResyncFieldDesc != null) && ResyncFieldDesc.IsTimestamp && (ResyncFieldDesc.TableInfo != null)) {
					long QuickMaxTimestamp;
					byte[] TimestampBytes = (byte[])Value;
					Array.Reverse(((Array)(TimestampBytes)), 0, 8);
					QuickMaxTimestamp = System.BitConverter.ToInt64((TimestampBytes), 0);
					if ((ulong)((ResyncFieldDesc.TableInfo) as TOLEDBTableInfo).MaxTimestamp < (ulong)QuickMaxTimestamp) {
						((ResyncFieldDesc.TableInfo) as TOLEDBTableInfo).MaxTimestamp = QuickMaxTimestamp;
					}
				}
			}
			
			protected internal override bool GetCanModify() {
				bool result;
				if ((this.FIRecordSet) == null) {
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("FIRecordSet must be setted to this time", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 4329);
				}
				// Modifiable when the base says so. Otherwise it is modifiable unless the dataset
				// is read-only, unidirectional or has a static cursor, or has no writable field
				// descriptor and no custom insert, update or delete SQL.
				result = base.GetCanModify() || (((this.ReadOnly == true || this.UniDirectional == true || (!(this.FIsAnyFieldDescCanBeModified) && this.SQLInsert.Count <= 0 && this.SQLUpdate.Count <= 0 && this.SQLDelete.Count <= 0) || this.FCursorType == TMSCursorType.ctStatic)) == false);
				return result;
			}
			
			protected override Borland.Vcl.TGetResult GetRecord(IntPtr Buffer, Borland.Vcl.TGetMode GetMode, bool DoCheck) {
				Borland.Vcl.TGetResult result;
				result = Borland.Vcl.TGetResult.grError;
				// Dynamic cursors cannot back multi-record controls, so a buffer count above one
				// raises a DatabaseError and no record is read.
				if (this.FCursorType == TMSCursorType.ctDynamic && this.BufferCount > 1) {
					Borland.Vcl.Units.Db.DatabaseError("Dataset does not support bookmarks, which are required for multi-record data controls", null);
				}
				else {
					result = base.GetRecord(Buffer, GetMode, DoCheck);
				}
				return result;
			}
			
			protected override bool NeedReturnParams() {
				// DML refresh also asks for returned parameters, and that makes UpdateExecute skip
				// its own identity read.
				return base.NeedReturnParams() || (this.FOptions.FDMLRefresh);
			}
			
			protected override void AssignFieldValue(JallaRel.Dac.TDAParam Param, Borland.Vcl.TField Field, bool Old) {
				// For object data types the parameter takes the column's OLE DB type from the
				// field descriptor before the base assigns the value.
				if (JallaRel.Dac.TDBAccessUtils.IsObjectDataType(JallaRel.Dac.TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Param, Field.DataType)) {
					TOLEDBFieldDesc FieldDesc;
					FieldDesc = (this.GetFieldDesc(Field) as TOLEDBFieldDesc);
					(Param as TMSParam).OLEDBType = FieldDesc.OLEDBType;
				}
				base.AssignFieldValue(Param, Field, Old);
			}
			
			protected override void InternalSetToRecord(IntPtr Buffer) {
				base.InternalSetToRecord(Buffer);
				// With server cursor types, positioning on a buffered row re-reads it as the
				// current record unless the row is a pending insert.
				if (((byte)JallaRel.Sdac.Units.OLEDBAccess.ServerCursorTypes & (1 << (int)this.FCursorType)) != 0) {
					if (this.GetBookmarkFlag(Buffer) != Borland.Vcl.TBookmarkFlag.bfInserted) {
						this.GetRecord(Buffer, Borland.Vcl.TGetMode.gmCurrent, true);
					}
				}
			}
			
			protected override void DoAfterExecute(bool Result) {
				base.DoAfterExecute(Result);
				// Notification delivery starts only after a successful execute with an enabled
				// notification.
				if (Result && (this.FChangeNotification != null) && this.FChangeNotification.Enabled) {
					this.FChangeNotification.StartNotification(this);
				}
			}
			
			protected override bool AssignedBeforeUpdateExecute() {
				return this.FBeforeUpdateExecute != null;
			}
			
			protected override void DoBeforeUpdateExecute(Borland.Vcl.TDataSet Sender, JallaRel.Dac.TStatementTypes StatementTypes, JallaRel.Dac.TDAParams Params) {
				if (this.AssignedBeforeUpdateExecute()) {
					// Handlers receive Sender cast to TCustomMSDataSet and Params cast to
					// TMSParams, so both must be of those types.
					this.FBeforeUpdateExecute((TCustomMSDataSet)Sender, StatementTypes, (TMSParams)Params);
				}
			}
			
			protected override bool AssignedAfterUpdateExecute() {
				return this.FAfterUpdateExecute != null;
			}
			
			protected override void DoAfterUpdateExecute(Borland.Vcl.TDataSet Sender, JallaRel.Dac.TStatementTypes StatementTypes, JallaRel.Dac.TDAParams Params) {
				if (this.AssignedAfterUpdateExecute()) {
					this.FAfterUpdateExecute((TCustomMSDataSet)Sender, StatementTypes, (TMSParams)Params);
				}
			}
			
			public override string SQLAddWhere(string SQLText, string Condition) {
				// WHERE and ORDER BY edits are delegated to the MSAccess unit helpers.
				return JallaRel.Sdac.Units.MSAccess.AddWhere(SQLText, Condition);
			}
			
			protected override string SQLDeleteWhere(string SQLText) {
				return JallaRel.Sdac.Units.MSAccess.DeleteWhere(SQLText);
			}
			
			public override string SQLGetWhere(string SQLText) {
				return JallaRel.Sdac.Units.MSAccess.GetWhere(SQLText);
			}
			
			protected override string SQLSetOrderBy(string SQLText, string Fields) {
				return JallaRel.Sdac.Units.MSAccess.SetOrderBy(SQLText, Fields);
			}
			
			protected override string SQLGetOrderBy(string SQLText) {
				return JallaRel.Sdac.Units.MSAccess.GetOrderBy(SQLText);
			}
			
			protected override void SetRefreshOptions(JallaRel.Dac.TRefreshOptions Value) {
				base.SetRefreshOptions(Value);
				// Keeps record-set property 1021 in step with roAfterUpdate, as SetIRecordSet does
				// when a record set is attached.
				if ((this.FIRecordSet) != null) {
					this.FIRecordSet.SetProp(1021, ((int)this.RefreshOptions & (1 << (int)JallaRel.Dac.TRefreshOption.roAfterUpdate)) != 0);
				}
			}
			
			protected override void WriteFieldXMLDataType(Borland.Vcl.TField Field, JallaRel.Dac.TFieldDesc FieldDesc, [In] string FieldAlias, XmlTextWriter XMLWriter) {
				base.WriteFieldXMLDataType(Field, FieldDesc, FieldAlias, XMLWriter);
				if (FieldDesc is TOLEDBFieldDesc) {
					if ((FieldDesc as TOLEDBFieldDesc).IsAutoIncrement) {
						// Autoincrement columns that are not required, or are read-only, get
						// rs:maybenull="false" written.
						if (Field.Required == false || Field.ReadOnly) {
							XMLWriter.WriteAttributeString("rs:maybenull", "false");
						}
					}
				}
			}
			
			protected override void WriteFieldXMLAttributeType(Borland.Vcl.TField Field, JallaRel.Dac.TFieldDesc FieldDesc, [In] string FieldAlias, XmlTextWriter XMLWriter) {
				base.WriteFieldXMLAttributeType(Field, FieldDesc, FieldAlias, XMLWriter);
				if (FieldDesc is TOLEDBFieldDesc) {
					// Adds XML-encoded base catalog and schema attributes, subject to the helper
					// checks shown, and rs:rowver for timestamp columns.
					if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747((FieldDesc as TOLEDBFieldDesc).BaseCatalogName, "") != 0) {
						XMLWriter.WriteAttributeString("rs:basecatalog", JallaRel.Dac.Units.MemDS.XMLEncode((FieldDesc as TOLEDBFieldDesc).BaseCatalogName));
					}
					if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747((FieldDesc as TOLEDBFieldDesc).BaseSchemaName, "") != 0) {
						XMLWriter.WriteAttributeString("rs:baseschema", JallaRel.Dac.Units.MemDS.XMLEncode((FieldDesc as TOLEDBFieldDesc).BaseSchemaName));
					}
					if ((FieldDesc as TOLEDBFieldDesc).IsTimestamp) {
						XMLWriter.WriteAttributeString("rs:rowver", "true");
					}
				}
			}
			
			public TCustomMSDataSet(Component Owner) : base(Owner) {
				// FOptions caches the typed options from CreateOptions. Quotes default to square
				// brackets, all rows are fetched by default, and the timer follows the initial
				// AutoRefresh option.
				this.FOptions = (TMSDataSetOptions)base.Options;
				this.FLeftQuote = '[';
				this.FRightQuote = ']';
				this.FLockInitFieldDefs = false;
				this.CursorType = TMSCursorType.ctDefaultResultSet;
				this.FIdentityField = null;
				this.FIsInInitFieldDefs = false;
				this.FCommandTimeout = 0;
				this.FetchAll = true;
				this.FAutoRefreshTimer = null;
				this.ChecktAutoRefreshTimer(this.Options.AutoRefresh);
				this.FNeedReflectChanges = false;
			}
			
			public override void Destroy() {
				// Disposed_ makes repeated calls do nothing; the timer is freed before the base
				// teardown.
				if (!(this.Disposed_)) {
					this.ChecktAutoRefreshTimer(false);
					base.Destroy();
					this.Disposed_ = true;
				}
			}
			
			public override bool Fetched() {
				bool result;
				// Server cursor types never report all rows fetched.
				if (((byte)JallaRel.Sdac.Units.OLEDBAccess.ServerCursorTypes & (1 << (int)this.FCursorType)) != 0) {
					result = false;
				}
				else {
					result = base.Fetched();
				}
				return result;
			}
			
			public override void UnPrepare() {
				// Closes first, then releases the command's interfaces. Pending multiple results
				// are kept while property 1013 is true, as during OpenNext; when they are
				// released, FCanOpenNext is reset to true.
				base.Close();
				if (this.FICommand != null) {
					this.FICommand.ClearIUnknown();
					object OpenNextValue = null;
					this.FIRecordSet.GetProp(1013, ref OpenNextValue);
					if (!(bool)OpenNextValue) {
						this.FICommand.ClearIMultipleResults();
						this.FICommand.ClearIUnknownNext();
						this.FCanOpenNext = true;
					}
				}
				base.UnPrepare();
			}
			
			public bool OpenNext() {
				bool result;
				
				// Prepared statements are refused. Property 1013 is true while closing and
				// unpreparing, so the next result is kept, and is set false again in finally. If
				// FCanOpenNext was false, the dataset is still closed and unprepared but not
				// reopened, and false is returned; otherwise field definitions are marked stale
				// and Open reads the next result.
				if (this.Prepared) {
					Borland.Vcl.Units.Db.DatabaseError("Cannot OpenNext if statement is Prepared", null);
				}
				result = this.FCanOpenNext;
				if (result) {
					this.BeginConnection(true);
				}
				try {
					this.FIRecordSet.SetProp(1013, true);
					try {
						base.Close();
						this.UnPrepare();
					}
					finally {
						this.FIRecordSet.SetProp(1013, false);
					}
					if (result) {
						this.FieldDefs.Updated = false;
						this.Open();
					}
				}
				finally {
					if (result) {
						this.EndConnection();
					}
				}
				return result;
			}
			
			public void BreakExec() {
				if (this.FICommand == null) {
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 5288);
				}
				// Cancels the command only if it is executing, then breaks the fetch in every
				// case.
				if (this.FICommand.Executing) {
					this.FICommand.BreakExec();
				}
				this.FIRecordSet.BreakFetch();
			}
			
			public void RefreshQuick([In] bool CheckDeleted) {
				this.InternalRefreshQuick(CheckDeleted);
			}
			
			public void LockTable(TMSLockType LockType) {
				// Needs an active dataset and an open transaction. The generator's lock object and
				// type are set before the lock statement is generated and run with StrictUpdate
				// off.
				this.CheckActive();
				if (this.Connection.InTransaction == false) {
					Borland.Vcl.Units.Db.DatabaseError("Transaction must be active to perform lock", null);
				}
				if (!(this.FSQLGenerator is TMSSQLGenerator)) {
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 5308);
				}
				(this.FSQLGenerator as TMSSQLGenerator).FLockObject = TMSLockObject.loTable;
				(this.FSQLGenerator as TMSSQLGenerator).FLockType = LockType;
				this.PerformLockSQL("", (JallaRel.Dac.TStatementTypes)(1 << (int)JallaRel.Dac.TStatementType.stLock));
			}
			
			public void Lock(TMSLockType LockType) {
				// Same as LockTable but locks the current row instead of the table.
				this.CheckActive();
				if (this.Connection.InTransaction == false) {
					Borland.Vcl.Units.Db.DatabaseError("Transaction must be active to perform lock", null);
				}
				if (!(this.FSQLGenerator is TMSSQLGenerator)) {
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 5323);
				}
				(this.FSQLGenerator as TMSSQLGenerator).FLockObject = TMSLockObject.loRow;
				(this.FSQLGenerator as TMSSQLGenerator).FLockType = LockType;
				this.PerformLockSQL("", (JallaRel.Dac.TStatementTypes)(1 << (int)JallaRel.Dac.TStatementType.stLock));
			}
			
			public new TMSParam FindParam([In] string Value) {
				// The name goes through GetParamNameWODog before the lookup, and the result is
				// cast to TMSParam.
				return (TMSParam)(base.FindParam(JallaRel.Sdac.Units.OLEDBAccess.GetParamNameWODog(Value)));
			}
			
			public new TMSParam ParamByName([In] string Value) {
				return (TMSParam)(base.ParamByName(JallaRel.Sdac.Units.OLEDBAccess.GetParamNameWODog(Value)));
			}
			
			public void CreateProcCall(string Name) {
				this.InternalCreateProcCall(Name, true);
			}
			
			public override void Post() {
				base.Post();
				// After a successful post, a notification deferred during editing triggers a full
				// Refresh.
				if (this.FNeedReflectChanges) {
					this.Refresh();
				}
			}
			
			public override void Cancel() {
				base.Cancel();
				// The same deferred refresh runs after cancelling.
				if (this.FNeedReflectChanges) {
					this.Refresh();
				}
			}
			
			[Browsable(false)]
			public new TCustomMSConnection Connection {
				get {
					return this.GetConnection();
				}
				set {
					this.SetConnection(value);
				}
			}
			[Browsable(false)]
			public new TMSDataSetOptions Options {
				get {
					return this.FOptions;
				}
				set {
					this.SetOptions(value);
				}
			}
			[Browsable(false)]
			public new TMSParams Params {
				get {
					return this.GetParams();
				}
				set {
					this.SetParams(value);
				}
			}
			public bool stored_Params() {
				return false;
			}
			[Browsable(false)]
			public TMSCursorType CursorType {
				get {
					return this.FCursorType;
				}
				set {
					this.SetCursorType(value);
				}
			}
			[Browsable(false)]
			public int CommandTimeout {
				get {
					return this.FCommandTimeout;
				}
				set {
					this.SetCommandTimeout(value);
				}
			}
			/// <summary>
			/// Holds a single handler: add replaces any existing handler, and remove clears it
			/// whatever delegate is passed.
			/// </summary>
			[Browsable(false)]
			public event TMSUpdateExecuteEvent BeforeUpdateExecute {
				[MethodImpl(MethodImplOptions.Synchronized)]
				add {
					this.set_BeforeUpdateExecute(value);
				}
				[MethodImpl(MethodImplOptions.Synchronized)]
				remove {
					this.set_BeforeUpdateExecute(null);
				}
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)]
			public TMSUpdateExecuteEvent get_BeforeUpdateExecute() {
				return this.FBeforeUpdateExecute;
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)]
			public void set_BeforeUpdateExecute(TMSUpdateExecuteEvent Value) {
				this.FBeforeUpdateExecute = Value;
			}
			
			/// <summary>
			/// Single-handler event like BeforeUpdateExecute: add replaces and remove clears.
			/// </summary>
			[Browsable(false)]
			public event TMSUpdateExecuteEvent AfterUpdateExecute {
				[MethodImpl(MethodImplOptions.Synchronized)]
				add {
					this.set_AfterUpdateExecute(value);
				}
				[MethodImpl(MethodImplOptions.Synchronized)]
				remove {
					this.set_AfterUpdateExecute(null);
				}
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)]
			public TMSUpdateExecuteEvent get_AfterUpdateExecute() {
				return this.FAfterUpdateExecute;
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)]
			public void set_AfterUpdateExecute(TMSUpdateExecuteEvent Value) {
				this.FAfterUpdateExecute = Value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			public new JallaRel.Dac.TBeforeFetchEvent get_BeforeFetch() {
				return base.BeforeFetch;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			public new void set_BeforeFetch(JallaRel.Dac.TBeforeFetchEvent Value) {
				base.BeforeFetch = Value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			public new JallaRel.Dac.TAfterFetchEvent get_AfterFetch() {
				return base.AfterFetch;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			public new void set_AfterFetch(JallaRel.Dac.TAfterFetchEvent Value) {
				base.AfterFetch = Value;
			}
			[Browsable(false)]
			public new bool FetchAll {
				get {
					return this.FFetchAll;
				}
				// The setter goes through SetFetchAll, which only calls the base.
				set {
					this.SetFetchAll(value);
				}
			}
			[Browsable(false)]
			public new TMSUpdateSQL UpdateObject {
				get {
					return this.GetUpdateObject();
				}
				set {
					this.SetUpdateObject(value);
				}
			}
			[Browsable(false)]
			public TMSChangeNotification ChangeNotification {
				get {
					return this.FChangeNotification;
				}
				set {
					this.SetChangeNotification(value);
				}
			}
			
			private static bool IsAnyFieldDescCanBeModified([In] TCustomMSDataSet Self) {
				// True as soon as one record-set field descriptor is not read-only; false when
				// there are none.
				bool result = false;
				int I;
				for (I = 0; I < (Self.FIRecordSet.Fields).Count; ++I) {
					if (!((Self.FIRecordSet.Fields[I]).ReadOnly)) {
						result = true;
						break;
					}
				}
				return result;
			}
			
			private static void InitFieldsProperties([In] TCustomMSDataSet Self) {
				int I;
				Borland.Vcl.TField Field;
				string FieldTableName;
				TOLEDBFieldDesc FieldDesc;
				// Iterates from last to first, so among several matching autoincrement or
				// timestamp fields the lowest-index one is kept. Origin becomes table.column: for
				// tables the table name and field name, for queries the table name built from base
				// catalog, schema and table plus the normalized base column name.
				for (I = (Self.Fields.Count - 1); I >= 0; --I) {
					Field = (Self.Fields[I]);
					if (Field.FieldKind == Borland.Vcl.TFieldKind.fkData) {
						FieldDesc = (Self.GetFieldDesc(Field) as TOLEDBFieldDesc);
						if (!(Self is TCustomMSTable)) {
							FieldTableName = JallaRel.Sdac.Units.OLEDBAccess.GenerateTableName(FieldDesc.BaseCatalogName, FieldDesc.BaseSchemaName, FieldDesc.BaseTableName, Self.Connection.Database);
							Field.Origin = (FieldTableName + "." + JallaRel.Sdac.Units.OLEDBAccess.OLEDBTableInfo().NormalizeName(FieldDesc.BaseColumnName, false));
						}
						else {
							Field.Origin = (((Self as TCustomMSTable)).FTableName + "." + Field.FieldName);
						}
						// Autoincrement fields are marked arAutoInc and, with SetFieldsReadOnly,
						// read-only. They become FIdentityField only when they belong to the
						// updating table.
						if (FieldDesc.IsAutoIncrement) {
							if (Self.FOptions.SetFieldsReadOnly) {
								Field.ReadOnly = true;
							}
							if (Self.FUpdatingTableInfoIdx < -1 || Self.FUpdatingTableInfoIdx >= Self.TablesInfo.Count) {
								Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 4021);
							}
							if (Self.FUpdatingTableInfoIdx >= 0) {
								if (Self.FIRecordSet.TablesInfo.IndexByName(JallaRel.Sdac.Units.OLEDBAccess.GenerateTableName(FieldDesc.BaseCatalogName, FieldDesc.BaseSchemaName, FieldDesc.BaseTableName, Self.Connection.Database)) == Self.FUpdatingTableInfoIdx) {
									Self.FIdentityField = Field;
								}
							}
							Field.AutoGenerateValue = Borland.Vcl.TAutoRefreshFlag.arAutoInc;
						}
						// The timestamp field is chosen by checking the descriptor's base table
						// name against the updating table name through the helper.
						if (FieldDesc.IsTimestamp) {
							if (Self.FUpdatingTableInfoIdx >= 0) {
								if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FieldDesc.BaseTableName, Self.FIRecordSet.TablesInfo[Self.FUpdatingTableInfoIdx].TableName) == 0) {
									Self.FTimestampField = Field;
								}
							}
						}
					}
					// XML fields get their schema collection names, and UDT fields their type
					// info, from the field descriptor.
					if (Field.DataType == ftMSXML) {
						FieldDesc = (Self.GetFieldDesc(Field) as TOLEDBFieldDesc);
						if (!(Field is TMSXMLField)) {
							Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 4038);
						}
						(Field as TMSXMLField).SetSchemaCollection(FieldDesc.XMLSchemaCollectionName, FieldDesc.XMLSchemaCollectionCatalogName, FieldDesc.XMLSchemaCollectionSchemaName);
					}
					else if (Field.DataType == ftMSUDT) {
						FieldDesc = (Self.GetFieldDesc(Field) as TOLEDBFieldDesc);
						if (!(Field is TMSUDTField)) {
							Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 4045);
						}
						(Field as TMSUDTField).SetUDTTypeInfo(FieldDesc.UDTSchemaname, FieldDesc.UDTName, FieldDesc.UDTCatalogname, FieldDesc.AssemblyTypename);
					}
				}
			}
			
			private static void AddFieldDesc(ref JallaRel.Dac.TKeyAndDataFields KeyAndDataFields, TOLEDBFieldDesc FieldDesc) {
				// A descriptor can land in both lists: keys hold key or autoincrement columns, and
				// data holds every writable one. Each add grows the array by one.
				if (((FieldDesc as JallaRel.Dac.TFieldDesc)).IsKey || FieldDesc.IsAutoIncrement) {
					JallaRel.Dac.TCRFieldDesc[] KeyFieldDescs = KeyAndDataFields.KeyFieldDescs;
					int KeyCount = KeyFieldDescs != null ? KeyFieldDescs.Length : 0;
					Array.Resize(ref KeyFieldDescs, KeyCount + 1);
					KeyFieldDescs[KeyCount] = FieldDesc;
					KeyAndDataFields.KeyFieldDescs = KeyFieldDescs;
				}
				if (!(((FieldDesc as JallaRel.Dac.TFieldDesc)).ReadOnly)) {
					JallaRel.Dac.TCRFieldDesc[] DataFieldDescs = KeyAndDataFields.DataFieldDescs;
					int DataCount = DataFieldDescs != null ? DataFieldDescs.Length : 0;
					Array.Resize(ref DataFieldDescs, DataCount + 1);
					DataFieldDescs[DataCount] = FieldDesc;
					KeyAndDataFields.DataFieldDescs = DataFieldDescs;
				}
			}
			
			/// <summary>
			/// Runs the count SQL on the stRecordCount helper query. Without ParamCheck,
			/// Params.Count + 1 parameters are added, so slot 0 holds the count and slots 1 onward
			/// mirror this dataset's parameters. Slot 0 is made a large-integer output parameter.
			/// Macros and parameters are copied across, and ParamCheck is restored in finally.
			/// </summary>
			private static int QueryRecordCount([In] TCustomMSDataSet Self, [In] string SQL) {
				int result = default(int);
				Self.CheckUpdateQuery(stRecordCount);
				TCustomMSDataSet FQuery = (TCustomMSDataSet)(Self.FUpdateQuery);
				int I;
				bool OldParamCheck;
				OldParamCheck = FQuery.ParamCheck;
				try {
					FQuery.ParamCheck = Self.ParamCheck;
					FQuery.SQL.Text = SQL;
					if (!(Self.ParamCheck)) {
						for (I = 0; I <= Self.Params.Count; ++I) {
							(FQuery.Params).Add();
						}
					}
					if (FQuery.ParamCount > 0) {
						FQuery.Params[0].DataType = Borland.Vcl.TFieldType.ftLargeint;
						FQuery.Params[0].ParamType = Borland.Vcl.TParamType.ptOutput;
					}
					(FQuery.Macros).Assign(Self.Macros);
					for (I = 0; I < Self.Params.Count; ++I) {
						FQuery.Params[I + 1].Assign(Self.Params[I]);
					}
					TOLEDBConnection IConnection = TMSAccessUtils.FIConnection(TMSAccessUtils.ce.iu, Self.Connection);
					// Providers with a primary version other than 3 execute and read the output
					// parameter. Version 3, or a missing OLE DB connection, opens the query and
					// reads the first column.
					if (((IConnection) != null) && IConnection.ProviderPrimaryVer != 3) {
						FQuery.Execute();
						result = Convert.ToInt32(FQuery.Params[0].Value);
					}
					else {
						FQuery.Open();
						result = Convert.ToInt32(FQuery.Fields[0].Value);
					}
				}
				finally {
					FQuery.ParamCheck = OldParamCheck;
				}
				return result;
			}
		}
	}
