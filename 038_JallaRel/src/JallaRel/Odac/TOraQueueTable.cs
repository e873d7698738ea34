/*
 * Manages an Oracle Advanced Queuing queue table from a component: it creates, reads back, alters,
 * purges, migrates and drops the table, and grants or revokes the system-wide queue privileges, by
 * running anonymous PL/SQL blocks that call dbms_aqadm. Every database operation follows the same
 * order: BeginConnection picks and opens a session, then the SQL text and its bind variables are
 * built on the shared FSQL object and executed, and EndConnection runs in a finally block. The
 * option properties feed CreateQueueTable, and ReadQueueTableProperties writes them back from
 * sys.all_queue_tables. Each instance built through Init is registered in the shared
 * OraAQ.QueueTableList and removed on Dispose. The rest of the class forwards the standard
 * component and persistence members to the VCL helper classes.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Odac.Units;

namespace JallaRel.Odac {

	public partial class TOraQueueTable : Component, IDisposable, Borland.Vcl.IComponent, IPersistent {
		/// <summary>
		/// Swaps the linked session and moves the free-notification registration to the new one, so
		/// that Notification hears about it when it is destroyed. FSQL is pointed at the same
		/// session so the statements run where the component says they do.
		/// </summary>
		internal void SetSession(TOraSession Value) {
			// Assigning the session that is already set does nothing, which avoids removing and
			// re-adding the same notification.
			if (!Equals(Value, this.FSession)) {
				if (this.FSession != null) {
					this.FSession.RemoveFreeNotification(this);
				}
				this.FSession = Value;
				if (this.FSession != null) {
					this.FSession.FreeNotification(this);
				}
				// FSQL gets Value even when it is null, so the statement object never keeps a
				// session that this component has dropped.
				this.FSQL.Session = Value;
			}
		}

		/// <summary>
		/// "RAW" is the value Init sets, so only a different payload type has to be written when
		/// the component is streamed; stored_PayloadTypeName exposes this check.
		/// </summary>
		internal bool IsPayloadTypeNameStored() {
			return (this.FPayloadTypeName != "RAW");
		}

		/// <summary>
		/// Common setup shared by both owner-taking constructors. It must run before any queue
		/// operation because every operation uses FSQL.
		/// </summary>
		protected internal void Init() {
			this.FSQL = new TOraSQL(this);
			// AutoCommit is on, so each dbms_aqadm call is committed as soon as FSQL executes.
			this.FSQL.AutoCommit = true;
			// ParamCheck is off, so every operation below clears Params itself and creates each
			// bind variable by name before executing.
			this.FSQL.ParamCheck = false;
			this.FPayloadTypeName = "RAW";
			// FDesignCreate records whether the component was created at design time. Loaded
			// clears it again once streamed properties are in place.
			this.FDesignCreate = ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0);
			// The shared list is created lazily by the first instance, and every later instance
			// adds itself to that same list.
			if (OraAQ.QueueTableList == null) {
				OraAQ.QueueTableList = new TQueueTableList();
			}
			OraAQ.QueueTableList.Add(this);
		}

		/// <summary>
		/// When Dest is another queue table, the option properties are copied through their public
		/// setters, so the target's Session setter also registers its own free notification. Any
		/// other destination falls back to the standard persistent copy.
		/// </summary>
		protected internal virtual void AssignTo(MarshalByRefObject Dest) {
			if (Dest is TOraQueueTable) {
				(Dest as TOraQueueTable).Session = this.Session;
				(Dest as TOraQueueTable).QueueTableName = this.QueueTableName;
				(Dest as TOraQueueTable).StorageClause = this.StorageClause;
				(Dest as TOraQueueTable).PayloadTypeName = this.PayloadTypeName;
				(Dest as TOraQueueTable).SortList = this.SortList;
				(Dest as TOraQueueTable).MultipleConsumers = this.MultipleConsumers;
				(Dest as TOraQueueTable).MessageGrouping = this.MessageGrouping;
				(Dest as TOraQueueTable).Comment = this.Comment;
				(Dest as TOraQueueTable).PrimaryInstance = this.PrimaryInstance;
				(Dest as TOraQueueTable).SecondaryInstance = this.SecondaryInstance;
				(Dest as TOraQueueTable).Compatible = this.Compatible;
				(Dest as TOraQueueTable).Secure = this.Secure;
			}
			else
				TPersistentHelper.AssignTo(this, Dest);
		}

		/// <summary>
		/// Explicit interface members like this one forward to the protected virtual method, so a
		/// subclass override also runs when the call arrives through the interface.
		/// </summary>
		void IPersistent.AssignTo(MarshalByRefObject Dest) {
			AssignTo(Dest);
		}

		/// <summary>
		/// After the helper finishes the standard loading, the design-time creation flag is
		/// cleared, so a component read from a stream is not treated as newly created.
		/// </summary>
		protected internal virtual void Loaded() {
			TComponentHelper.Loaded(this);
			this.FDesignCreate = false;
		}

		void Borland.Vcl.IComponent.Loaded() {
			Loaded();
		}

		/// <summary>
		/// When the linked session is being destroyed, the reference is cleared through the setter
		/// so that FSQL also lets go of it, and only then is the notification passed on to the base
		/// handling.
		/// </summary>
		protected internal virtual void Notification(Component AComponent, TOperation Operation) {
			if (Operation == TOperation.opRemove && Equals(AComponent, this.Session)) {
				this.Session = null;
			}
			TComponentHelper.Notification(this, AComponent, Operation);
		}

		void Borland.Vcl.IComponent.Notification(Component AComponent, TOperation Operation) {
			Notification(AComponent, Operation);
		}

		/// <summary>
		/// Resolves the session used for work: the explicitly set Session comes first, then
		/// Ora.DefSession when Ora.UseDefSession is on, and otherwise null.
		/// </summary>
		protected internal TOraSession UsedConnection() {
			TOraSession Result;
			if (this.Session != null)
				Result = this.Session;
			else
			if (Ora.UseDefSession)
				Result = Ora.DefSession;
			else
				Result = null;
			return Result;
		}

		/// <summary>
		/// Raises a database error when no session can be resolved, and otherwise connects it
		/// through the shared access utilities. Every operation calls this first and pairs it with
		/// EndConnection in a finally block.
		/// </summary>
		protected internal void BeginConnection() {
			if (UsedConnection() == null)
				Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SSessionNotDefined), null);

			TDBAccessUtils.InternalConnect(TDBAccessUtils.MetaClass.Instance, this.UsedConnection());
		}

		/// <summary>
		/// The counterpart of BeginConnection. It resolves the session again instead of caching it,
		/// so the Session should not be changed while an operation is running.
		/// </summary>
		protected internal void EndConnection() {
			TDBAccessUtils.InternalDisconnect(TDBAccessUtils.MetaClass.Instance, this.UsedConnection());
		}

		/// <summary>
		/// Converts the connected server's version string to a number in FOracleVersion. The
		/// version gates below compare against it, so it must run after BeginConnection and before
		/// the SQL text is chosen.
		/// </summary>
		protected internal void CheckOracleVersion() {
			this.FOracleVersion = OraCall.VersionStrToWord(this.UsedConnection().OracleVersion);
		}

		/// <summary>
		/// The usual component constructor: it does the base component setup and then Init, which
		/// creates FSQL and registers the instance.
		/// </summary>
		public TOraQueueTable(Component AOwner) {
			TComponentHelper.Create(this, AOwner);
			this.Init();
		}

		/// <summary>
		/// A convenience constructor that also sets the session and the queue table name. They are
		/// assigned after Init, so the session is forwarded to the FSQL that Init created.
		/// </summary>
		public TOraQueueTable(Component AOwner, TOraSession Session, string QueueTableName) {
			TComponentHelper.Create(this, AOwner);
			this.Init();
			this.Session = Session;
			this.QueueTableName = QueueTableName;
		}

		/// <summary>
		/// The parameterless constructor does not call Init, so it leaves FSQL unset and the
		/// instance out of QueueTableList.
		/// </summary>
		public TOraQueueTable() {
		}

		/// <summary>
		/// The Disposed_ flag makes repeated calls do nothing. The instance leaves the shared list
		/// before the base disposal runs.
		/// </summary>
		public new virtual void Dispose() {
			if (!this.Disposed_) {
				OraAQ.QueueTableList.Remove(this);
				base.Dispose();
				this.Disposed_ = true;
			}
		}

		/// <summary>
		/// Builds a create_queue_table call from the current option properties and executes it.
		/// Boolean options travel as integer binds (1 or 0) and are turned into PL/SQL BOOLEANs by
		/// sys.DIUTIL.INT_TO_BOOL inside the block, and the enum options are mapped to the strings
		/// or integers the procedure accepts.
		/// </summary>
		public void CreateQueueTable() {
			BeginConnection();
			try {
				CheckOracleVersion();
				// At version 9000 or above the call also passes a fixed NULL and the secure flag.
				// The SECURE bind created further down must follow the same test, otherwise the
				// block text and its parameters would no longer match.
				if (this.FOracleVersion >= 9000) {
					this.FSQL.SQL.Text =
						"DECLARE\r\n" +
						"  multiple_consumers BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:multiple_consumers);\r\n" +
						"  secure             BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:secure);\r\n" +
						"BEGIN\r\n" +
						"  dbms_aqadm.create_queue_table(\r\n" +
						"    :queue_table,\r\n" +
						"    :queue_payload_type,\r\n" +
						"    :storage_clause,\r\n" +
						"    :sort_list,\r\n" +
						"    multiple_consumers,\r\n" +
						"    :message_grouping,\r\n" +
						"    :comment,\r\n" +
						"    TRUE,\r\n" +
						"    :primary_instance,\r\n" +
						"    :secondary_instance,\r\n" +
						"    :compatible,\r\n" +
						"    NULL,\r\n" +
						"    secure);\r\n" +
						"END;";
				}
				else
					this.FSQL.SQL.Text =
						"DECLARE\r\n" +
						"  multiple_consumers BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:multiple_consumers);\r\n" +
						"BEGIN\r\n" +
						"  dbms_aqadm.create_queue_table(\r\n" +
						"    :queue_table,\r\n" +
						"    :queue_payload_type,\r\n" +
						"    :storage_clause,\r\n" +
						"    :sort_list,\r\n" +
						"    multiple_consumers,\r\n" +
						"    :message_grouping,\r\n" +
						"    :comment,\r\n" +
						"    TRUE,\r\n" +
						"    :primary_instance,\r\n" +
						"    :secondary_instance,\r\n" +
						"    :compatible);\r\n" +
						"END;";

				TOraParams Params = this.FSQL.Params;
				// FSQL is shared by all the operations, so leftover parameters from the previous
				// call are removed before this call's binds are created.
				Params.Clear();
				{
					TDAParam with1 = Params.CreateParam(TFieldType.ftString, "QUEUE_TABLE", TParamType.ptInput);
					with1.AsString = this.QueueTableName;
				}
				{
					TDAParam with2 = Params.CreateParam(TFieldType.ftString, "QUEUE_PAYLOAD_TYPE", TParamType.ptInput);
					with2.AsString = this.PayloadTypeName;
				}
				{
					TDAParam with3 = Params.CreateParam(TFieldType.ftString, "STORAGE_CLAUSE", TParamType.ptInput);
					with3.AsString = this.StorageClause;
				}
				string vs;
				// Maps the sort option to the text the procedure takes. For example,
				// qslPriorityEnqueueTime gives "priority,enq_time", and qslDefault gives an empty
				// string.
				switch (this.SortList) {
					case TQueueSortList.qslDefault:
						vs = "";
						break;
					case TQueueSortList.qslPriority:
						vs = "priority";
						break;
					case TQueueSortList.qslEnqueueTime:
						vs = "enq_time";
						break;
					case TQueueSortList.qslPriorityEnqueueTime:
						vs = "priority,enq_time";
						break;
					case TQueueSortList.qslEnqueueTimePriority:
						vs = "enq_time,priority";
						break;
					// An unmapped enum value triggers an assertion and returns before Execute. The
					// finally block still disconnects the session.
					default:
						Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 2431);
						return;
				}
				{
					TDAParam with4 = Params.CreateParam(TFieldType.ftString, "SORT_LIST", TParamType.ptInput);
					with4.AsString = vs;
				}
				{
					TDAParam with5 = Params.CreateParam(TFieldType.ftInteger, "MULTIPLE_CONSUMERS", TParamType.ptInput);
					// MultipleConsumers is sent as 1 or 0, and the DECLARE section turns it back
					// into a BOOLEAN.
					with5.AsInteger = this.MultipleConsumers ? 1 : 0;
				}
				int vi;
				// Message grouping is sent as an integer: qmgNone is 0 and qmgTransactional is 1.
				switch (this.MessageGrouping) {
					case TQueueMessageGrouping.qmgNone:
						vi = 0;
						break;
					case TQueueMessageGrouping.qmgTransactional:
						vi = 1;
						break;
					default:
						Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 2442);
						return;
				}
				{
					TDAParam with6 = Params.CreateParam(TFieldType.ftInteger, "MESSAGE_GROUPING", TParamType.ptInput);
					with6.AsInteger = vi;
				}
				{
					TDAParam with7 = Params.CreateParam(TFieldType.ftString, "COMMENT", TParamType.ptInput);
					with7.AsString = this.Comment;
				}
				{
					TDAParam with8 = Params.CreateParam(TFieldType.ftInteger, "PRIMARY_INSTANCE", TParamType.ptInput);
					with8.AsInteger = this.PrimaryInstance;
				}
				{
					TDAParam with9 = Params.CreateParam(TFieldType.ftInteger, "SECONDARY_INSTANCE", TParamType.ptInput);
					with9.AsInteger = this.SecondaryInstance;
				}
				// The compatibility setting goes as a version string, for example qc81 gives "8.1"
				// and qcDefault gives an empty string. The vs variable is reused from the
				// sort-list mapping, which has already been bound by now.
				switch (this.Compatible) {
					case TQueueCompatible.qcDefault:
						vs = "";
						break;
					case TQueueCompatible.qc80:
						vs = "8.0";
						break;
					case TQueueCompatible.qc81:
						vs = "8.1";
						break;
					case TQueueCompatible.qc100:
						vs = "10.0";
						break;
					default:
						Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 2459);
						return;
				}
				{
					TDAParam with10 = Params.CreateParam(TFieldType.ftString, "COMPATIBLE", TParamType.ptInput);
					with10.AsString = vs;
				}
				// Bound only when the block text above declared :secure.
				if (this.FOracleVersion >= 9000) {
					TDAParam with11 = Params.CreateParam(TFieldType.ftInteger, "SECURE", TParamType.ptInput);
					with11.AsInteger = this.Secure ? 1 : 0;
				}
				// Executes the block, and with AutoCommit on the result is committed at once. Any
				// database error goes to the caller after the finally block disconnects.
				this.FSQL.Execute();
			}
			finally {
				EndConnection();
			}
		}

		/// <summary>
		/// Reloads every option property from sys.all_queue_tables for the table named in
		/// QueueTableName. It throws when the name is empty, when no row is found, or when a column
		/// holds a value that has no matching enum member.
		/// </summary>
		public void ReadQueueTableProperties() {
			// The name check comes before BeginConnection, so a missing name fails without opening
			// a connection.
			if (string.IsNullOrEmpty(this.FQueueTableName))
				throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SQueueTableNameNotDefined));

			BeginConnection();
			try {
				CheckOracleVersion();

				string AOwner;
				string AQueueTableName;
				// A qualified name is split at the first dot and both parts are upper-cased. For
				// example "app.orders_qt" gives owner "APP" and table "ORDERS_QT".
				int Position = this.FQueueTableName.IndexOf('.');
				if (Position >= 0) {
					AOwner = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(this.FQueueTableName.Substring(0, Position));
					AQueueTableName = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(this.FQueueTableName.Substring(Position + 1));
				}
				else {
					// An unqualified name is looked up in the cached schema of the resolved
					// session, upper-cased, because the dictionary view is queried with exact
					// equality.
					AOwner = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(TOraUtils.GetCachedSchema(
						TOraUtils.MetaTOraUtils.ou, this.UsedConnection()));
					AQueueTableName = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(this.FQueueTableName);
				}

				// A separate query object is used for the lookup, so FSQL and its parameters stay
				// untouched. It is freed in the inner finally block.
				TOraQuery Query = new TOraQuery(null);
				try {
					Query.Session = this.FSession;
					Query.SQL.Text =
						"SELECT type, object_type, sort_order, recipients, message_grouping,\r\n" +
						"  compatible, primary_instance, secondary_instance, user_comment";
					// The secure column is only selected at version 9000 or above, and the same
					// test guards reading it further down.
					if (this.FOracleVersion >= 9000)
						Query.SQL.Add(", secure");
					Query.SQL.Add(
						"FROM sys.all_queue_tables\r\n" +
						"WHERE owner = :owner AND queue_table = :queue_table");
					Query.ParamByName("OWNER").AsString = AOwner;
					Query.ParamByName("QUEUE_TABLE").AsString = AQueueTableName;
					Query.Open();
					// No row means the owner and table pair does not exist in the view. The
					// message is formatted with both upper-cased parts.
					if (Query.IsEmpty)
						throw ExceptionHelper.CreateFmt(Borland.Delphi.Units.System.ClassOf(typeof(Exception).TypeHandle),
							Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SQueueTableNotFound), new object[] { AOwner, AQueueTableName });

					string vs;
					// A RAW payload keeps "RAW". An OBJECT payload stores the object type name
					// from OBJECT_TYPE, so PayloadTypeName round-trips with the value
					// CreateQueueTable sends.
					vs = Query.FieldByName("TYPE").AsString;
					if (string.Equals(vs, "RAW", StringComparison.Ordinal))
						this.FPayloadTypeName = "RAW";
					else if (string.Equals(vs, "OBJECT", StringComparison.Ordinal)) {
						this.FPayloadTypeName = Query.FieldByName("OBJECT_TYPE").AsString;
					}
					else {
						throw ExceptionHelper.CreateFmt(Borland.Delphi.Units.System.ClassOf(typeof(Exception).TypeHandle),
							Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SUnknownPayloadType), new object[] { vs });
					}
					// Only the four explicit orders are accepted, matched exactly, including the
					// comma-and-space form such as "PRIORITY, ENQUEUE_TIME". qslDefault is
					// therefore never produced here, and any other text throws.
					vs = Query.FieldByName("SORT_ORDER").AsString;
					if (string.Equals(vs, "PRIORITY", StringComparison.Ordinal))
						this.FSortList = TQueueSortList.qslPriority;
					else if (string.Equals(vs, "ENQUEUE_TIME", StringComparison.Ordinal))
						this.FSortList = TQueueSortList.qslEnqueueTime;
					else if (string.Equals(vs, "PRIORITY, ENQUEUE_TIME", StringComparison.Ordinal))
						this.FSortList = TQueueSortList.qslPriorityEnqueueTime;
					else if (string.Equals(vs, "ENQUEUE_TIME, PRIORITY", StringComparison.Ordinal))
						this.FSortList = TQueueSortList.qslEnqueueTimePriority;
					else
						throw ExceptionHelper.CreateFmt(Borland.Delphi.Units.System.ClassOf(typeof(Exception).TypeHandle),
							Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SUnknownSortOrder), new object[] { vs });
					// RECIPIENTS maps SINGLE and MULTIPLE to MultipleConsumers. Anything else
					// throws.
					vs = Query.FieldByName("RECIPIENTS").AsString;
					if (string.Equals(vs, "SINGLE", StringComparison.Ordinal))
						this.FMultipleConsumers = false;
					else if (string.Equals(vs, "MULTIPLE", StringComparison.Ordinal))
						this.FMultipleConsumers = true;
					else
						throw ExceptionHelper.CreateFmt(Borland.Delphi.Units.System.ClassOf(typeof(Exception).TypeHandle),
							Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SUnknownRecipientsType), new object[] { vs });
					vs = Query.FieldByName("MESSAGE_GROUPING").AsString;
					if (string.Equals(vs, "NONE", StringComparison.Ordinal))
						this.FMessageGrouping = TQueueMessageGrouping.qmgNone;
					else if (string.Equals(vs, "TRANSACTIONAL", StringComparison.Ordinal))
						this.FMessageGrouping = TQueueMessageGrouping.qmgTransactional;
					else {
						throw ExceptionHelper.CreateFmt(Borland.Delphi.Units.System.ClassOf(typeof(Exception).TypeHandle),
							Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SUnknownMessageGrouping), new object[] { vs });
					}
					// A null column value becomes an empty string, so the length checks below
					// never see null.
					vs = Query.FieldByName("COMPATIBLE").AsString ?? "";
					// The value is first cut to four characters to test for "10.0". For example
					// "10.0.0" gives "10.0", which means qc100.
					if (vs.Length > 4)
						vs = vs.Substring(0, 4);
					if (string.Equals(vs, "10.0", StringComparison.Ordinal))
						this.FCompatible = TQueueCompatible.qc100;
					else {
						// Otherwise the value is padded and cut to three characters. For example
						// "8.1.3" gives "8.1", which means qc81, while "8" becomes "8  ", matches
						// nothing and is reported in the error with its padding.
						vs = vs.PadRight(3).Substring(0, 3);
						if (string.Equals(vs, "8.0", StringComparison.Ordinal))
							this.FCompatible = TQueueCompatible.qc80;
						else if (string.Equals(vs, "8.1", StringComparison.Ordinal))
							this.FCompatible = TQueueCompatible.qc81;
						else {
							throw ExceptionHelper.CreateFmt(Borland.Delphi.Units.System.ClassOf(typeof(Exception).TypeHandle),
								Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SUnknownCompatibility), new object[] { vs });
						}
					}
					this.FPrimaryInstance = Query.FieldByName("PRIMARY_INSTANCE").AsInteger;
					this.FSecondaryInstance = Query.FieldByName("SECONDARY_INSTANCE").AsInteger;
					this.FComment = Query.FieldByName("USER_COMMENT").AsString;

					// Older servers have no secure column, so Secure is forced to false there.
					// Otherwise only YES and NO are accepted.
					if (this.FOracleVersion >= 9000) {
						vs = Query.FieldByName("SECURE").AsString;
						if (string.Equals(vs, "NO", StringComparison.Ordinal))
							this.FSecure = false;
						else if (string.Equals(vs, "YES", StringComparison.Ordinal))
							this.FSecure = true;
						else {
							throw ExceptionHelper.CreateFmt(Borland.Delphi.Units.System.ClassOf(typeof(Exception).TypeHandle),
								Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SUnknownSecurityValue), new object[] { vs });
						}
					}
					else
						this.FSecure = false;

					// The storage clause is cleared because this query does not read it back, so a
					// value left from an earlier create is dropped.
					this.FStorageClause = "";
				}
				finally {
					// Runs on success and on every throw above, so the query object is released
					// before EndConnection runs in the outer finally block.
					Query.Free();
				}
			}
			finally {
				EndConnection();
			}
		}

		/// <summary>
		/// Changes the comment and instance affinities of an existing queue table. An empty
		/// Comment, or -1 for an instance, is sent as NULL, and the matching property is updated
		/// only after Execute succeeds and only for the values that were given.
		/// </summary>
		public void AlterQueueTable(string Comment, [Optional, DefaultParameterValue(-1)] int PrimaryInstance, [Optional, DefaultParameterValue(-1)] int SecondaryInstance) {
			BeginConnection();
			try {
				FSQL.SQL.Text =
					"BEGIN\r\n" +
					"  dbms_aqadm.alter_queue_table(:queue_table, :comment, :primary_instance, :secondary_instance);\r\n" +
					"END;";

				TOraParams Params = this.FSQL.Params;
				Params.Clear();
				{
					TDAParam with1 = Params.CreateParam(TFieldType.ftString, "QUEUE_TABLE", TParamType.ptInput);
					with1.AsString = this.QueueTableName;
				}
				{
					TDAParam AParam = Params.CreateParam(TFieldType.ftString, "COMMENT", TParamType.ptInput);
					// Because an empty string is treated as "not given", this method cannot set
					// the comment to an empty value; it leaves it unchanged.
					if (!string.IsNullOrEmpty(Comment)) {
						AParam.AsString = Comment;
					}
					else {
						AParam.Value = Variants.Null();
					}
				}
				{
					TDAParam AParam = Params.CreateParam(TFieldType.ftInteger, "PRIMARY_INSTANCE", TParamType.ptInput);
					// -1 is the sentinel for "leave unchanged", so it cannot be passed as a real
					// instance number.
					if (PrimaryInstance != -1) {
						AParam.AsInteger = PrimaryInstance;
					}
					else {
						AParam.Value = Variants.Null();
					}
				}
				{
					TDAParam AParam = Params.CreateParam(TFieldType.ftInteger, "SECONDARY_INSTANCE", TParamType.ptInput);
					if (SecondaryInstance != -1) {
						AParam.AsInteger = SecondaryInstance;
					}
					else {
						AParam.Value = Variants.Null();
					}
				}
				// The properties are updated after Execute, so a failed call leaves them as they
				// were.
				FSQL.Execute();

				if (!string.IsNullOrEmpty(Comment)) {
					this.Comment = Comment;
				}
				if (PrimaryInstance != -1) {
					this.PrimaryInstance = PrimaryInstance;
				}
				if (SecondaryInstance != -1) {
					this.SecondaryInstance = SecondaryInstance;
				}
			}
			finally {
				EndConnection();
			}
		}

		/// <summary>
		/// Sends only the comment, with both instances passed as -1 and so bound as NULL. An empty
		/// Comment here sends NULL for every argument.
		/// </summary>
		public void AlterComment(string Comment) {
			AlterQueueTable(Comment, -1, -1);
		}

		/// <summary>
		/// An empty comment is bound as NULL, so only the primary instance changes.
		/// AlterSecondaryInstance below works the same way for the secondary one.
		/// </summary>
		public void AlterPrimaryInstance(int PrimaryInstance) {
			AlterQueueTable("", PrimaryInstance, -1);
		}

		public void AlterSecondaryInstance(int SecondaryInstance) {
			AlterQueueTable("", -1, SecondaryInstance);
		}

		/// <summary>
		/// Drops the table named in QueueTableName. Force is sent as 1 or 0 and turned into a
		/// BOOLEAN in the block. The component's own properties are left as they are.
		/// </summary>
		public void DropQueueTable([Optional, DefaultParameterValue(false)] bool Force) {
			BeginConnection();
			try {
				FSQL.SQL.Text =
					"DECLARE\r\n" +
					"  force BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:force);\r\n" +
					"BEGIN\r\n" +
					"  dbms_aqadm.drop_queue_table(:queue_table, force);\r\n" +
					"END;";

				TOraParams Params = this.FSQL.Params;
				Params.Clear();
				{
					TDAParam with1 = Params.CreateParam(TFieldType.ftString, "QUEUE_TABLE", TParamType.ptInput);
					with1.AsString = this.QueueTableName;
				}
				{
					TDAParam with2 = Params.CreateParam(TFieldType.ftInteger, "FORCE", TParamType.ptInput);
					with2.AsInteger = Force ? 1 : 0;
				}
				this.FSQL.Execute();
			}
			finally {
				EndConnection();
			}
		}

		/// <summary>
		/// Purges messages that match PurgeCondition. It needs version 10000 or above, and sets the
		/// delivery mode only at 10200 or above. The purge options record is built inside the block
		/// because it cannot be bound from the client.
		/// </summary>
		public void PurgeQueueTable(string PurgeCondition, [Optional, DefaultParameterValue(false)] bool Block, [Optional, DefaultParameterValue(TQueueDeliveryMode.qdmPersistent)] TQueueDeliveryMode DeliveryMode) {
			BeginConnection();
			try {
				CheckOracleVersion();
				// The version check throws after connecting, and the finally block still
				// disconnects.
				if (this.FOracleVersion < 10000)
					throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SPurgeNotSupported));

				FSQL.SQL.Text =
					"DECLARE\r\n" +
					"  purge_options dbms_aqadm.aq$_purge_options_t;\r\n" +
					"BEGIN\r\n" +
					"  purge_options.block := sys.DIUTIL.INT_TO_BOOL(:block);";
				// The delivery_mode line and the DELIVERY_MODE bind further down both depend on
				// this same test, so the text and the parameters stay in step.
				if (this.FOracleVersion >= 10200)
					FSQL.SQL.Add("  purge_options.delivery_mode := :delivery_mode;");
				FSQL.SQL.Add(
					"  dbms_aqadm.purge_queue_table(:queue_table, :purge_condition, purge_options);\r\n" +
					"END;");

				TOraParams Params = this.FSQL.Params;
				Params.Clear();
				{
					TDAParam with1 = Params.CreateParam(TFieldType.ftString, "QUEUE_TABLE", TParamType.ptInput);
					with1.AsString = this.QueueTableName;
				}
				{
					TDAParam with2 = Params.CreateParam(TFieldType.ftString, "PURGE_CONDITION", TParamType.ptInput);
					with2.AsString = PurgeCondition;
				}
				{
					TDAParam with3 = Params.CreateParam(TFieldType.ftInteger, "BLOCK", TParamType.ptInput);
					with3.AsInteger = Block ? 1 : 0;
				}
				if (this.FOracleVersion >= 10200) {
					int DeliveryMode_;
					// Persistent maps to 1 and buffered to 2. Any other value asserts and returns
					// before anything is purged.
					switch (DeliveryMode) {
						case TQueueDeliveryMode.qdmPersistent:
							DeliveryMode_ = 1;
							break;
						case TQueueDeliveryMode.qdmBuffered:
							DeliveryMode_ = 2;
							break;
						default:
							Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 2713);
							return;
					}
					TDAParam with4 = Params.CreateParam(TFieldType.ftInteger, "DELIVERY_MODE", TParamType.ptInput);
					with4.AsInteger = DeliveryMode_;
				}
				this.FSQL.Execute();
			}
			finally {
				EndConnection();
			}
		}

		/// <summary>
		/// Migrates the table to another compatibility level and then records the level in
		/// Compatible. Compatible is only changed after Execute returns.
		/// </summary>
		public void MigrateQueueTable(TQueueCompatible Compatible) {
			BeginConnection();
			try {
				FSQL.SQL.Text =
					"BEGIN\r\n" +
					"  dbms_aqadm.migrate_queue_table(:queue_table, :compatible);\r\n" +
					"END;";

				TOraParams Params = this.FSQL.Params;
				Params.Clear();
				{
					TDAParam with1 = Params.CreateParam(TFieldType.ftString, "QUEUE_TABLE", TParamType.ptInput);
					with1.AsString = this.QueueTableName;
				}
				string vs;
				// There is no case for qcDefault, so passing it falls to the assertion and returns
				// without running the block.
				switch (Compatible) {
					case TQueueCompatible.qc80:
						vs = "8.0";
						break;
					case TQueueCompatible.qc81:
						vs = "8.1";
						break;
					case TQueueCompatible.qc100:
						vs = "10.0";
						break;
					default:
						Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 2749);
						return;
				}
				{
					TDAParam with2 = Params.CreateParam(TFieldType.ftString, "COMPATIBLE", TParamType.ptInput);
					with2.AsString = vs;
				}

				FSQL.Execute();
				this.Compatible = Compatible;
			}
			finally {
				EndConnection();
			}
		}

		/// <summary>
		/// Grants a system-wide queue privilege to Grantee. The enum maps to the privilege names
		/// ENQUEUE_ANY, DEQUEUE_ANY and MANAGE_ANY, and AdminOption goes as 1 or 0 and becomes a
		/// BOOLEAN in the block. It does not depend on QueueTableName.
		/// </summary>
		public void GrantSystemPrivilege(TQueueSystemPrivilege Privilege, string Grantee, [Optional, DefaultParameterValue(false)] bool AdminOption) {
			BeginConnection();
			try {
				FSQL.SQL.Text =
					"DECLARE\r\n" +
					"  admin_option BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:admin_option);\r\n" +
					"BEGIN\r\n" +
					"  dbms_aqadm.grant_system_privilege(:privilege, :grantee, admin_option);\r\n" +
					"END;";

				TOraParams Params = this.FSQL.Params;
				Params.Clear();
				string vs;
				switch (Privilege) {
					case TQueueSystemPrivilege.qspEnqueueAny:
						vs = "ENQUEUE_ANY";
						break;
					case TQueueSystemPrivilege.qspDequeueAny:
						vs = "DEQUEUE_ANY";
						break;
					case TQueueSystemPrivilege.qspManageAny:
						vs = "MANAGE_ANY";
						break;
					default:
						Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 2787);
						return;
				}
				{
					TDAParam with1 = Params.CreateParam(TFieldType.ftString, "PRIVILEGE", TParamType.ptInput);
					with1.AsString = vs;
				}
				{
					TDAParam with2 = Params.CreateParam(TFieldType.ftString, "GRANTEE", TParamType.ptInput);
					with2.AsString = Grantee;
				}
				{
					TDAParam with3 = Params.CreateParam(TFieldType.ftInteger, "ADMIN_OPTION", TParamType.ptInput);
					with3.AsInteger = AdminOption ? 1 : 0;
				}
				FSQL.Execute();
			}
			finally {
				EndConnection();
			}
		}

		/// <summary>
		/// The counterpart of GrantSystemPrivilege, with the same privilege mapping and no admin
		/// option.
		/// </summary>
		public void RevokeSystemPrivilege(TQueueSystemPrivilege Privilege, string Grantee) {
			BeginConnection();
			try {
				FSQL.SQL.Text =
					"BEGIN\r\n" +
					"  dbms_aqadm.revoke_system_privilege(:privilege, :grantee);\r\n" +
					"END;";

				TOraParams Params = this.FSQL.Params;
				Params.Clear();
				string vs;
				switch (Privilege) {
					case TQueueSystemPrivilege.qspEnqueueAny:
						vs = "ENQUEUE_ANY";
						break;
					case TQueueSystemPrivilege.qspDequeueAny:
						vs = "DEQUEUE_ANY";
						break;
					case TQueueSystemPrivilege.qspManageAny:
						vs = "MANAGE_ANY";
						break;
					default:
						Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 2823);
						return;
				}
				{
					TDAParam with1 = Params.CreateParam(TFieldType.ftString, "PRIVILEGE", TParamType.ptInput);
					with1.AsString = vs;
				}
				{
					TDAParam with2 = Params.CreateParam(TFieldType.ftString, "GRANTEE", TParamType.ptInput);
					with2.AsString = Grantee;
				}
				FSQL.Execute();
			}
			finally {
				EndConnection();
			}
		}

		/// <summary>
		/// The setter goes through SetSession, so a plain assignment also moves the free
		/// notification and updates FSQL.
		/// </summary>
		[Browsable(true)]
		public TOraSession Session {
			get {
				TOraSession Result = this.FSession;
				return Result;
			}
			set {
				SetSession(value);
			}
		}

		[Browsable(true)]
		public string QueueTableName {
			get {
				string Result = this.FQueueTableName;
				return Result;
			}
			set {
				this.FQueueTableName = value;
			}
		}

		[Browsable(true)]
		public string StorageClause {
			get {
				string Result = this.FStorageClause;
				return Result;
			}
			set {
				this.FStorageClause = value;
			}
		}

		/// <summary>
		/// This is the payload type CreateQueueTable sends. After ReadQueueTableProperties it is
		/// "RAW" or the object type name read from the dictionary.
		/// </summary>
		public string PayloadTypeName {
			get {
				string Result = this.FPayloadTypeName;
				return Result;
			}
			set {
				this.FPayloadTypeName = value;
			}
		}

		/// <summary>
		/// Streaming hook for PayloadTypeName. It is false when the value is still "RAW".
		/// </summary>
		public bool stored_PayloadTypeName() {
			bool Result = IsPayloadTypeNameStored();
			return Result;
		}

		/// <summary>
		/// The default value 0 tells the designer which value it does not need to stream. The other
		/// enum and bool properties below use the same pattern.
		/// </summary>
		[Browsable(true), DefaultValue((short)0)]
		public TQueueSortList SortList {
			get {
				TQueueSortList Result = this.FSortList;
				return Result;
			}
			set {
				this.FSortList = value;
			}
		}

		[Browsable(true), DefaultValue((short)0)]
		public bool MultipleConsumers {
			get {
				bool Result = this.FMultipleConsumers;
				return Result;
			}
			set {
				this.FMultipleConsumers = value;
			}
		}

		[Browsable(true), DefaultValue((short)0)]
		public TQueueMessageGrouping MessageGrouping {
			get {
				TQueueMessageGrouping Result = this.FMessageGrouping;
				return Result;
			}
			set {
				this.FMessageGrouping = value;
			}
		}

		[Browsable(true)]
		public string Comment {
			get {
				string Result = this.FComment;
				return Result;
			}
			set {
				this.FComment = value;
			}
		}

		/// <summary>
		/// Sent as is by CreateQueueTable. AlterQueueTable updates it only when it is given
		/// something other than -1.
		/// </summary>
		[Browsable(true), DefaultValue(0)]
		public int PrimaryInstance {
			get {
				int Result = this.FPrimaryInstance;
				return Result;
			}
			set {
				this.FPrimaryInstance = value;
			}
		}

		[Browsable(true), DefaultValue(0)]
		public int SecondaryInstance {
			get {
				int Result = this.FSecondaryInstance;
				return Result;
			}
			set {
				this.FSecondaryInstance = value;
			}
		}

		[Browsable(true), DefaultValue((short)0)]
		public TQueueCompatible Compatible {
			get {
				TQueueCompatible Result = this.FCompatible;
				return Result;
			}
			set {
				this.FCompatible = value;
			}
		}

		[Browsable(true), DefaultValue((short)0)]
		public bool Secure {
			get {
				bool Result = this.FSecure;
				return Result;
			}
			set {
				this.FSecure = value;
			}
		}

		/// <summary>
		/// Name and Tag are read and written through the component helper, which keeps its own
		/// per-component state.
		/// </summary>
		[return: TComponentName]
		protected internal string GetName() {
			return TComponentHelper.GetName(this);
		}

		public string Name {
			[return: TComponentName]
			get {
				string Result = GetName();
				return Result;
			}
			[param: TComponentName]
			set {
				SetName(value);
			}
		}

		/// <summary>
		/// Exposed as virtual, and the IComponent.SetName implementation below forwards here, so
		/// renaming rules can be changed in a subclass.
		/// </summary>
		protected internal virtual void SetName([TComponentName] string NewName) {
			TComponentHelper.SetName(this, NewName);
		}

		void Borland.Vcl.IComponent.SetName(string NewName) {
			SetName(NewName);
		}

		public bool stored_Name() {
			return TComponentHelper.stored_Name(this);
		}

		[return: Variant]
		protected internal object GetTag() {
			return TComponentHelper.GetTag(this);
		}

		[Browsable(true), Variant]
		public object Tag {
			[return: Variant]
			get {
				object Result = GetTag();
				return Result;
			}
			[param: Variant]
			set {
				SetTag(value);
			}
		}

		protected internal void SetTag([Variant] object Value) {
			TComponentHelper.SetTag(this, Value);
		}

		protected internal void ChangeName([TComponentName] string NewName) {
			TComponentHelper.ChangeName(this, NewName);
		}

		protected internal virtual void DefineProperties(TFiler Filer) {
			TComponentHelper.DefineProperties(this, Filer);
		}

		void IPersistent.DefineProperties(TFiler Filer) {
			DefineProperties(Filer);
		}

		protected internal virtual void GetChildren(TGetChildProc Proc, Component Root) {
			TComponentHelper.GetChildren(this, Proc, Root);
		}

		void Borland.Vcl.IComponent.GetChildren(TGetChildProc Proc, Component Root) {
			GetChildren(Proc, Root);
		}

		protected internal virtual Component GetChildOwner() {
			return TComponentHelper.GetChildOwner(this);
		}

		Component Borland.Vcl.IComponent.GetChildOwner() {
			return GetChildOwner();
		}

		protected internal virtual Component GetChildParent() {
			return TComponentHelper.GetChildParent(this);
		}

		Component Borland.Vcl.IComponent.GetChildParent() {
			return GetChildParent();
		}

		protected internal virtual MarshalByRefObject GetOwner() {
			return TComponentHelper.GetOwner(this);
		}

		MarshalByRefObject IPersistent.GetOwner() {
			return GetOwner();
		}

		protected internal TComponentSite GetSiteObject() {
			return TComponentHelper.GetSiteObject(this);
		}

		/// <summary>
		/// The site, disposal and design-mode helpers below all forward to TComponentHelper with
		/// this instance as the target.
		/// </summary>
		protected internal void HandleDisposed(object Sender, EventArgs Args) {
			TComponentHelper.HandleDisposed(this, Sender, Args);
		}

		protected internal virtual void PaletteCreated() {
			TComponentHelper.PaletteCreated(this);
		}

		void Borland.Vcl.IComponent.PaletteCreated() {
			PaletteCreated();
		}

		protected internal virtual void ReadState(TReader Reader) {
			TComponentHelper.ReadState(this, Reader);
		}

		void Borland.Vcl.IComponent.ReadState(TReader Reader) {
			ReadState(Reader);
		}

		protected internal void SetAncestor(bool Value) {
			TComponentHelper.SetAncestor(this, Value);
		}

		protected internal void SetDesigning(bool Value, [Optional, DefaultParameterValue(true)] bool SetChildren) {
			TComponentHelper.SetDesigning(this, Value, SetChildren);
		}

		protected internal void SetInline(bool Value) {
			TComponentHelper.SetInline(this, Value);
		}

		protected internal void SetDesignInstance(bool Value) {
			TComponentHelper.SetDesignInstance(this, Value);
		}

		protected internal virtual void SetChildOrder(Component Child, int Order) {
			TComponentHelper.SetChildOrder(this, Child, Order);
		}

		void Borland.Vcl.IComponent.SetChildOrder(Component Child, int Order) {
			SetChildOrder(Child, Order);
		}

		protected internal virtual void Updating() {
			TComponentHelper.Updating(this);
		}

		void Borland.Vcl.IComponent.Updating() {
			Updating();
		}

		protected internal virtual void Updated() {
			TComponentHelper.Updated(this);
		}

		void Borland.Vcl.IComponent.Updated() {
			Updated();
		}

		protected internal virtual void ValidateRename(Component AComponent, string CurName, string NewName) {
			TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
		}

		void Borland.Vcl.IComponent.ValidateRename(Component AComponent, string CurName, string NewName) {
			ValidateRename(AComponent, CurName, NewName);
		}

		protected internal virtual void ValidateContainer(Component AComponent) {
			TComponentHelper.ValidateContainer(this, AComponent);
		}

		void Borland.Vcl.IComponent.ValidateContainer(Component AComponent) {
			ValidateContainer(AComponent);
		}

		protected internal virtual void ValidateInsert(Component AComponent) {
			TComponentHelper.ValidateInsert(this, AComponent);
		}

		void Borland.Vcl.IComponent.ValidateInsert(Component AComponent) {
			ValidateInsert(AComponent);
		}

		protected internal virtual void WriteState(TWriter Writer) {
			TComponentHelper.WriteState(this, Writer);
		}

		void Borland.Vcl.IComponent.WriteState(TWriter Writer) {
			WriteState(Writer);
		}

		public void DestroyComponents() {
			TComponentHelper.DestroyComponents(this);
		}

		public void Destroying() {
			TComponentHelper.Destroying(this);
		}

		public virtual bool ExecuteAction(TBasicAction Action) {
			bool Result;
			Result = TComponentHelper.ExecuteAction(this, Action);
			return Result;
		}

		public Component FindComponent(string AName) {
			Component Result;
			Result = TComponentHelper.FindComponent(this, AName);
			return Result;
		}

		/// <summary>
		/// Asks to be told when AComponent is freed. SetSession calls the same mechanism on the
		/// session so that Notification runs here.
		/// </summary>
		public void FreeNotification(Component AComponent) {
			TComponentHelper.FreeNotification(this, AComponent);
		}

		public void RemoveFreeNotification(Component AComponent) {
			TComponentHelper.RemoveFreeNotification(this, AComponent);
		}

		public TComponentEnumerator GetEnumerator() {
			TComponentEnumerator Result = TComponentHelper.GetEnumerator(this);
			return Result;
		}

		public virtual Component GetParentComponent() {
			Component Result;
			Result = TComponentHelper.GetParentComponent(this);
			return Result;
		}

		public virtual string GetNamePath() {
			string Result;
			Result = TComponentHelper.GetNamePath(this);
			return Result;
		}

		public virtual bool HasParent() {
			bool Result;
			Result = TComponentHelper.HasParent(this);
			return Result;
		}

		public void InsertComponent(Component AComponent) {
			TComponentHelper.InsertComponent(this, AComponent);
		}

		public void RemoveComponent(Component AComponent) {
			TComponentHelper.RemoveComponent(this, AComponent);
		}

		public virtual void SetParentComponent(Component Value) {
			TComponentHelper.SetParentComponent(this, Value);
		}

		public void SetSubComponent(bool IsSubComponent) {
			TComponentHelper.SetSubComponent(this, IsSubComponent);
		}

		public virtual bool UpdateAction(TBasicAction Action) {
			bool Result;
			Result = TComponentHelper.UpdateAction(this, Action);
			return Result;
		}

		public bool IsImplementorOf([IInterface] object I) {
			bool Result;
			Result = TComponentHelper.IsImplementorOf(this, I);
			return Result;
		}

		public bool ReferenceInterface([IInterface] object I, TOperation Operation) {
			bool Result;
			Result = TComponentHelper.ReferenceInterface(this, I, Operation);
			return Result;
		}

		public static void ChangeComponentName(Component Instance, string NewName) {
			TComponentHelper.ChangeComponentName(Instance, NewName);
		}

		public static void SetComponentParent(Component Instance, Component Parent) {
			TComponentHelper.SetComponentParent(Instance, Parent);
		}

		/// <summary>
		/// Copying into a queue table through Assign ends up in the AssignTo override above when
		/// the source is a queue table.
		/// </summary>
		public virtual void Assign(MarshalByRefObject Source) {
			TPersistentHelper.Assign(this, Source);
		}

		public virtual IDesignerNotify GetRootDesigner() {
			IDesignerNotify Result;
			Result = TPersistentHelper.GetRootDesigner(this);
			return Result;
		}

		/// <summary>
		/// Frees the instance through the object helper.
		/// </summary>
		public void Free() {
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(TClassType))]
		public TClassType ClassType() {
			TClassType Result;
			Result = TObjectHelper.ClassType(this);
			return Result;
		}

		/// <summary>
		/// The class-level queries below take the metaclass as an explicit Self argument and
		/// forward to TObjectHelper.
		/// </summary>
		[TMethod(4)]
		public static String ClassName(MetaClass Self) {
			String Result;
			Result = TObjectHelper.ClassName(Self);
			return Result;
		}

		[TMethod(4)]
		public static bool ClassNameIs(MetaClass Self, string Name) {
			bool Result;
			Result = TObjectHelper.ClassNameIs(Self, Name);
			return Result;
		}

		[TMethod(4)]
		[return: TAliasType(typeof(TClassType))]
		public static TClassType ClassParent(MetaClass Self) {
			TClassType Result;
			Result = TObjectHelper.ClassParent(Self);
			return Result;
		}

		[TMethod(4)]
		public static Type ClassInfo(MetaClass Self) {
			Type Result;
			Result = TObjectHelper.ClassInfo(Self);
			return Result;
		}

		[TMethod(4)]
		public static bool InheritsFrom(MetaClass Self, TClassType AClass) {
			bool Result;
			Result = TObjectHelper.InheritsFrom(Self, AClass);
			return Result;
		}

		[TMethod(4)]
		public static MemberInfo MethodAddress(MetaClass Self, string AName) {
			MemberInfo Result;
			Result = TObjectHelper.MethodAddress(Self, AName);
			return Result;
		}

		[TMethod(4)]
		public static String MethodName(MetaClass Self, MemberInfo ACode) {
			String Result;
			Result = TObjectHelper.MethodName(Self, ACode);
			return Result;
		}

		public object FieldAddress(string AName) {
			object Result;
			Result = TObjectHelper.FieldAddress(this, AName);
			return Result;
		}

		public void Dispatch(ref object Message) {
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Metaclass used by the class framework to build instances by reference. Each NewInstance
		/// overload matches one of the constructors.
		/// </summary>
		[ComVisible(false), CLSCompliant(false)]
		public class MetaClass : TClassType {
			public virtual object NewInstance(Component AOwner) {
				object Result;
				Result = new TOraQueueTable(AOwner);
				return Result;
			}

			public virtual object NewInstance(Component AOwner, TOraSession Session, string QueueTableName) {
				object Result;
				Result = new TOraQueueTable(AOwner, Session, QueueTableName);
				return Result;
			}

			protected internal virtual void UpdateRegistry(bool Register, string ClassID, string ProgID) {
				TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
			}

			/// <summary>
			/// Uses the parameterless constructor, so the object it returns has no FSQL and is not
			/// in QueueTableList.
			/// </summary>
			public virtual object NewInstance() {
				object Result;
				Result = new TOraQueueTable();
				return Result;
			}

		}

	}

}
