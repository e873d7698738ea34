/*
 * A designer-visible component that switches Oracle session tracing on and off over an attached
 * OracleConnection: SQL trace through event 10046 and PL/SQL trace through DBMS_TRACE. Setting
 * Enabled while the connection is closed only records the request. The component listens to the
 * connection's StateChange event and applies tracing when the connection opens, so Connection must
 * be assigned before Enabled is set. The State flags record which traces this instance has
 * switched on, and Dispose reads them to turn SQL trace off before detaching. GetTraceFileName
 * queries the session's process and instance parameters to build the expected trace file path.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using JallaRel.Common;
using JallaRel.Data;


namespace JallaRel.Oracle
{
	#region OracleTrace

	[
	 DesignerSerializer("JallaRel.Oracle.Design.OracleTraceSerializer, JallaRel.Oracle.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design"),
	 Designer("JallaRel.Oracle.Design.OracleTraceDesigner, JallaRel.Oracle.Design"),
	 ResDescription("OracleTrace_Description"),
	 ToolboxItem(true), 
	 DesignTimeVisible(true)
	]
	public class OracleTrace : Component
	{
		/// <summary>
		/// Zero makes SetMaxTraceFileSize return without issuing any statement, so the server's
		/// current max_dump_file_size stays in force; -1 makes it issue UNLIMITED.
		/// </summary>
		public const int DefaultTraceFileSize = 0;
		public const int UnlimitedTraceFileSize = -1;

		/// <summary>
		/// Template whose placeholders GetTraceFileName turns into format slots; {_TRACEID} gains a
		/// leading underscore only when the session has a trace id.
		/// </summary>
		private const string DefaultTraceFileName = "{SID}_ora_{SPID}{_TRACEID}.trc";

		/// <summary>
		/// Set false by the parameterless constructor; ValidState accepts it as an alternative to
		/// having a Connection.
		/// </summary>
		private bool inDesignMode;

		#region Constructor

		public OracleTrace()
		{
			inDesignMode = false;
		}

		#endregion

		#region Dispose

		/// <summary>
		/// The finally block detaches the StateChange handler even when DisableSqlTrace throws, for
		/// example because the connection is already closed. Only the SqlTrace flag is checked
		/// here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{			
			try
			{
				if ((State & TraceState.SqlTrace) == TraceState.SqlTrace)
					DisableSqlTrace();
			}
			finally
			{
				Connection = null;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Properties

		private bool ValidState()
		{
			return inDesignMode || Connection != null;
		}

		/// <summary>
		/// Assigning through the property hooks StateChange, so tracing can start when this
		/// connection opens.
		/// </summary>
		public OracleTrace(OracleConnection conn)
		{
			Connection = conn;
		}

		private OracleConnection conn;

		[
		 Browsable(true),
		 ResDescription("OracleTrace_Connection"),
		 Editor("JallaRel.Oracle.Design.OracleConnectionEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"),
		 Category("Behavior"),
		 TypeConverter("JallaRel.Common.Design.ParentTypeConverter, JallaRel.Data.Design"),
		 RefreshProperties(RefreshProperties.Repaint),
		 MergableProperty(false)
		]
		public OracleConnection Connection
		{
			get {
				return conn;
			}
			// The old connection is unhooked first so it can no longer trigger Enable. Reassigning
			// the same connection unhooks and rehooks it, which keeps a single handler attached.
			set {
				if (conn != null)
					conn.StateChange -= new StateChangeEventHandler(conn_StateChange);
				conn = value;
				if (conn != null)
					conn.StateChange += new StateChangeEventHandler(conn_StateChange);
			}
		}

		private bool enabled;

		[
		 ResDescription("OracleTrace_Enabled"),
		 Category("Behavior"),
		 Browsable(true),
		 DefaultValue(false),
		 RefreshProperties(RefreshProperties.Repaint)
		]
		public bool Enabled
		{
			get {
				return enabled;
			}
			// Does nothing when the value is unchanged. On a closed connection only the flag is
			// stored, and conn_StateChange acts on it at the next open. On an open connection,
			// Enable or Disable updates the flag only after their statements succeed, so a failure
			// leaves the old value.
			set {
				if (enabled != value)
				{
					if (conn == null)
						throw new Exception("Connection property has not been initialized.");

					if (conn.State != ConnectionState.Open)
						enabled = value;
					else if (value)
						Enable();
					else
						Disable();
				}
			}
		}

		/// <summary>
		/// Runs on every state change but acts only on a transition to Open while Enabled is true.
		/// Any failure is swallowed and the flag is cleared, so the component reports disabled
		/// instead of throwing inside the connection's event.
		/// </summary>
		private	void conn_StateChange(object sender, StateChangeEventArgs e)
		{
			if ((e.CurrentState == ConnectionState.Open) && Enabled)
			{
				try
				{
					Enable();
				}
				catch
				{
					enabled = false;
				}
			}
		}

		/// <summary>
		/// SQL trace is enabled before PL/SQL trace. If the PL/SQL call throws, SQL trace stays on,
		/// State keeps SqlTrace, and enabled is not set.
		/// </summary>
		internal void Enable()
		{
			EnableSqlTrace();
			EnablePlSqlTrace();
			enabled = true;
		}

		internal void Disable()
		{
			DisableSqlTrace();
			DisablePlSqlTrace();
			enabled = false;
		}

		/// <summary>
		/// Bit flags read by EnableSqlTrace to compute the 10046 level and to decide whether timed
		/// statistics are set.
		/// </summary>
		private SqlTraceMode sqlTraceMode = SqlTraceMode.TimedStatistics;

		[
		 ResDescription("OracleTrace_SqlTraceMode"),
		 Category("Behavior"),
		 Browsable(true),
		 DefaultValue(SqlTraceMode.TimedStatistics),
		 Editor("JallaRel.Common.Design.EnumListEditor, JallaRel.Data.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"),
		 RefreshProperties(RefreshProperties.Repaint)
		]
		public SqlTraceMode SqlTraceMode
		{
			get {
				return sqlTraceMode;
			}
			set {
				sqlTraceMode = value;
			}
		}

		private int maxTraceFileSize = 0;

		[
		 ResDescription("OracleTrace_MaxTraceFileSize"),
		 Category("Behavior"),
		 Browsable(true),
		 DefaultValue(0),
		 RefreshProperties(RefreshProperties.Repaint)
		]
		public int MaxTraceFileSize
		{
			get {
				return maxTraceFileSize;
			}
			set {
				maxTraceFileSize = value;
			}
		}
		
		/// <summary>
		/// No property exposes this value; EnableSqlTrace passes it to SetTimedStatistics when the
		/// mode includes TimedStatistics.
		/// </summary>
		private bool timedStatistics = true;

		/// <summary>
		/// Null or empty means no TRACEFILE_IDENTIFIER statement is issued.
		/// </summary>
		private string traceFileIdentifier = "";

		[
		 ResDescription("OracleTrace_TraceFileIdentifier"),
		 Category("Behavior"),
		 Browsable(true),
		 DefaultValue(""),
		 RefreshProperties(RefreshProperties.Repaint)
		]		
		public string TraceFileIdentifier
		{
			get {
				return traceFileIdentifier;
			}
			set {
				traceFileIdentifier = value;
			}
		}
		
		/// <summary>
		/// Each flag is set or cleared only after its server call succeeds; Dispose reads the
		/// SqlTrace flag.
		/// </summary>
		private TraceState state;

		[
		 Browsable(false)
		]
		public TraceState State
		{
			get {
				return state;
			}
		}

		/// <summary>
		/// Unknown means PL/SQL tracing is not requested: EnablePlSqlTrace does nothing and the
		/// designer does not serialize the property.
		/// </summary>
		private PlSqlTraceMode plsqlTraceMode = PlSqlTraceMode.Unknown;

		[
		 ResDescription("OracleTrace_PlSqlTraceMode"),
		 Category("Behavior"),
		 Browsable(true),
		 Editor("JallaRel.Common.Design.EnumListEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"),
		 RefreshProperties(RefreshProperties.Repaint)
		]
		public PlSqlTraceMode PlSqlTraceMode
		{
			get {
				return plsqlTraceMode;
			}
			set {
				plsqlTraceMode = value;
			}
		}

		#endregion

		#region Serialization
		
		bool ShouldSerializePlSqlTraceMode()
		{
			return (PlSqlTraceMode != JallaRel.Oracle.PlSqlTraceMode.Unknown);
		}	
	
		void ResetPlSqlTraceMode()	
		{	
			PlSqlTraceMode = JallaRel.Oracle.PlSqlTraceMode.Unknown;
		}

		#endregion

		/// <summary>
		/// The enum's integer value is passed as trace_level. When the mode is Unknown the method
		/// returns before CheckState, so no open connection is needed.
		/// </summary>
		public void EnablePlSqlTrace()
		{
			if (PlSqlTraceMode != PlSqlTraceMode.Unknown)
			{
				CheckState();
				OracleCommand cmd = new OracleCommand("DBMS_TRACE.SET_PLSQL_TRACE", conn);
				cmd.Parameters.Add("trace_level", (int)PlSqlTraceMode);
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.ExecuteNonQuery();
				state |= TraceState.PlSqlTrace;
			}
		}
		
		/// <summary>
		/// Runs whether or not PL/SQL trace was enabled, and clears the flag afterwards.
		/// </summary>
		public void DisablePlSqlTrace()
		{
			CheckState();
			OracleCommand cmd = new OracleCommand("DBMS_TRACE.CLEAR_PLSQL_TRACE", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.ExecuteNonQuery();
			state &= ~TraceState.PlSqlTrace;
		}

		/// <summary>
		/// Pausing and resuming leave the State flags unchanged.
		/// </summary>
		public void pause_plsql_trace()
		{
			CheckState();
			OracleCommand cmd = new OracleCommand("DBMS_TRACE.pause_plsql_trace", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.ExecuteNonQuery();
		}
		
		public void resume_plsql_trace()
		{
			CheckState();
			OracleCommand cmd = new OracleCommand("DBMS_TRACE.resume_plsql_trace", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.ExecuteNonQuery();
		}
		
		public void comment_plsql_trace(string comment)
		{
			CheckState();
			OracleCommand cmd = new OracleCommand("DBMS_TRACE.comment_plsql_trace", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.Add("comment", comment);
			cmd.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Uses a default limit of 8192.
		/// </summary>
		public void limit_plsql_trace()
		{
			limit_plsql_trace(8192);
		}
		
		public void limit_plsql_trace(int limit)
		{
			CheckState();
			OracleCommand cmd = new OracleCommand("DBMS_TRACE.limit_plsql_trace", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.Add("limit", limit);
			cmd.ExecuteNonQuery();
		}
		
		/// <summary>
		/// The function result comes back through a ReturnValue parameter, and its Value is unboxed
		/// directly as int.
		/// </summary>
		public int get_plsql_trace_runnumber()
		{
			CheckState();
			OracleCommand cmd = new OracleCommand("DBMS_TRACE.get_plsql_trace_runnumber", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			OracleParameter ParamResult = new OracleParameter("result", OracleDbType.Integer);
			ParamResult.Direction = ParameterDirection.ReturnValue;
			cmd.Parameters.Add(ParamResult);
			cmd.ExecuteNonQuery();
			return (int)cmd.Parameters["result"].Value;
		}

		/// <summary>
		/// Precondition for every server call: a null connection throws a plain Exception, and a
		/// closed one throws InvalidOperationException.
		/// </summary>
		private void CheckState()
		{
			if (conn == null)
				throw new Exception("Connection property has not been initialized.");
			if (conn.State != ConnectionState.Open)
				throw new InvalidOperationException("Connection was not opened.");
		}

		#region SQL Trace

		/// <summary>
		/// CheckState runs before the Disabled test, so a closed connection throws even when the
		/// mode is Disabled. Level example: BindVariables alone gives 4, WaitEvents alone gives 8,
		/// both give 4 + 8 = 12, and neither gives 1. Session settings are issued before the event
		/// is switched on.
		/// </summary>
		public void EnableSqlTrace()
		{
			CheckState();
			if (SqlTraceMode == SqlTraceMode.Disabled)
				return;

			int level = 0;
			if ((sqlTraceMode & SqlTraceMode.BindVariables) != 0)
				level = 4;
			if ((sqlTraceMode & SqlTraceMode.WaitEvents) != 0)
				level += 8;
			if (level == 0)
				level = 1;
			
			if ((sqlTraceMode & SqlTraceMode.TimedStatistics) != 0)
				SetTimedStatistics(timedStatistics);

			SetTraceFileIdentifier();

			SetMaxTraceFileSize(maxTraceFileSize);

			OracleCommand cmd = new OracleCommand("ALTER SESSION SET EVENTS '10046 trace name context forever, level " + level.ToString() + "'", conn);
			cmd.ExecuteNonQuery();

			state |= TraceState.SqlTrace;
		}

		/// <summary>
		/// Turns the event off without checking whether it was on.
		/// </summary>
		public void DisableSqlTrace()
		{
			CheckState();

			OracleCommand cmd = new OracleCommand("ALTER SESSION SET EVENTS '10046 trace name context off'", conn);
			cmd.ExecuteNonQuery();
			state &= ~TraceState.SqlTrace;
		}

		/// <summary>
		/// If the process query returns no row, spid and traceid stay empty. Example: sid "ORCL",
		/// spid "1234" and no trace id give dest\orcl_ora_1234.trc; trace id "Run1" gives
		/// dest\orcl_ora_1234_run1.trc.
		/// </summary>
		public string GetTraceFileName()
		{
			CheckState();

			string spid = "";
			string traceid = "";

			OracleCommand cmd = new OracleCommand("SELECT a.spid, a.traceid FROM v$process a, v$session b WHERE a.addr = b.paddr AND b.sid = userenv('sid')", conn);
			using (OracleDataReader dr = cmd.ExecuteReader())
			{
				if (dr.Read())
				{
					spid = dr.GetString(0);
					traceid = dr.IsDBNull(1) ? "" : dr.GetString(1);
					if (traceid == null)
						traceid = "";
				}
			}

			cmd.CommandText = "SELECT value FROM v$parameter WHERE name = 'instance_name'";
			string sid = (string)cmd.ExecuteScalar();

			cmd.CommandText = "SELECT value FROM v$parameter WHERE name = 'user_dump_dest'";
			string dest = (string)cmd.ExecuteScalar();
		
			// {SID}, {SPID} and {_TRACEID} become format slots 0, 1 and 2.
			string fn = DefaultTraceFileName.Replace("{SID}", "{0}");
			fn = fn.Replace("{SPID}", "{1}");
			if (traceid != "")
				fn = fn.Replace("{_TRACEID}", "_{2}");
			else
				fn = fn.Replace("{_TRACEID}", "{2}");

			return dest + "\\" + string.Format(fn, sid.ToLower(System.Globalization.CultureInfo.InvariantCulture), spid, traceid.ToLower(System.Globalization.CultureInfo.InvariantCulture));
		}

		private void SetTimedStatistics(bool value)
		{
			CheckState();

			string sql;
			if (value)
				sql = "ALTER SESSION SET timed_statistics = TRUE";
			else
				sql = "ALTER SESSION SET timed_statistics = FALSE";

			OracleCommand cmd = new OracleCommand(sql, conn);
			cmd.ExecuteNonQuery();
		}

		private void SetTraceFileIdentifier()
		{
			CheckState();

			// Single quotes are doubled so the identifier stays inside one SQL string literal.
			if ((traceFileIdentifier != null) && (traceFileIdentifier != String.Empty))
			{
				String sql = "ALTER session SET TRACEFILE_IDENTIFIER = '" + traceFileIdentifier.Replace("'", "''") + "'";
				OracleCommand command = new OracleCommand(sql, conn);
				command.ExecuteNonQuery();				
			}
		}

		private void SetMaxTraceFileSize(int value)
		{
			// Returns before CheckState, so the default size needs no open connection.
			if (value == 0) return;

			CheckState();

			string sql;
			if (value == UnlimitedTraceFileSize)
			{
				sql = "ALTER SESSION SET max_dump_file_size = UNLIMITED";
			}
			else
			{
				sql = "ALTER SESSION SET max_dump_file_size = " + value.ToString();
			}

			OracleCommand cmd = new OracleCommand(sql, conn);
			cmd.ExecuteNonQuery();
		}

		#endregion
	}

	#endregion

	public class OracleRowUpdatedEventArgs : RowUpdatedEventArgs
	{
		/// <summary>
		/// Hides the base Command with a typed version by casting the base command to
		/// OracleCommand.
		/// </summary>
		public new OracleCommand Command { get { return (OracleCommand) base.Command; } }
	}
}
