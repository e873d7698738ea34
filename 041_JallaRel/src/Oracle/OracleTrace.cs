using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Globalization;
using JallaRel.Common;

namespace JallaRel.Oracle
{
	/// <summary>
	/// Class to enable Sql/PlSql trace and other features through the OracleConnection.
	/// </summary>
	[ToolboxItem(true)]
	[DesignerSerializer("JallaRel.Oracle.Design.OracleTraceSerializer, JallaRel.Oracle.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    [Designer("JallaRel.Oracle.Design.OracleTraceDesigner, JallaRel.Oracle.Design")]
    [DesignTimeVisible(true)]
	[LocalizedDescription("OracleTrace_Description")]
    public class OracleTrace : Component
	{
		/// <summary>
		/// Value that represents the database's default Maximum Dump File Size.
		/// </summary>
		public const int DefaultTraceFileSize = 0;

		/// <summary>
		/// Value that represents UNLIMITED Maximum Dump File Size.
		/// </summary>
		public const int UnlimitedTraceFileSize = -1;

		private const string OracleTraceFileName = "{SID}_ora_{SPID}{_TRACEID}.trc";

		private OracleConnection oracleConnection;

		private bool enabled = false;

		private PlSqlTraceMode plsqlTraceMode = PlSqlTraceMode.Unknown;

		private SqlTraceMode sqlTraceMode = SqlTraceMode.TimedStatistics;

		private bool timedStatistics = true;

		private int maxTraceFileSize = DefaultTraceFileSize;

		private string traceIdentifier = "";

		private TraceState traceState = TraceState.None;

		/// <summary>
		/// Initializes a new instance of the OracleTrace class.
		/// </summary>
		public OracleTrace()
		{
			this.shouldSerializeConnection = false;
		}

		/// <summary>
		/// Initializes a new instance of the OracleTrace class.
		/// </summary>
		/// <param name="connection">An OracleConnection object.</param>
		public OracleTrace(OracleConnection connection)
        {
            this.Connection = connection;
		}

		#region Methods

		private bool shouldSerializeConnection;

		private bool ShouldSerializeConnection()
		{
			// The connection is serialized when the flag is set or a connection is assigned. The
			// setter always clears the flag.
			return shouldSerializeConnection || Connection != null;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
                // Only SQL trace is stopped on dispose. PL/SQL trace is left as is, and the
                // connection is then detached.
                if (oracleConnection != null && oracleConnection.State == ConnectionState.Open && (traceState & TraceState.SqlTrace) == TraceState.SqlTrace)
                {
					SqlTraceStop();
				}
			}
			finally
			{
                // Runs even if stopping the trace fails, so the component never keeps its
                // connection after Dispose.
                Connection = null;
            }

			base.Dispose(disposing);
        }

        /// <summary>
        /// Enables SQL Trace session tracing.
        /// </summary>
        public void SqlTraceStart()
		{
            CheckConnection();

			if (sqlTraceMode == SqlTraceMode.None)
			{
				return;
			}

			// Level is additive: bind variables give 4, wait events add 8, so both selected gives
			// 12. If neither flag is set, level 1 is used for plain statement tracing.
			int level = 0;

			if ((sqlTraceMode & SqlTraceMode.BindVariables) != 0)
			{
				level = 4;
			}

			if ((sqlTraceMode & SqlTraceMode.WaitEvents) != 0)
			{
				level += 8;
			}

			// Reached when the mode holds only TimedStatistics (or other flags not mapped above);
			// tracing still starts, at level 1.
			if (level == 0)
			{
				level = 1;
			}

			// Timed statistics, the trace identifier and the dump size are applied before the
			// 10046 event is switched on, so that the trace file opens already named and sized.
			if ((sqlTraceMode & SqlTraceMode.TimedStatistics) != 0)
			{
				// This issues ALTER SESSION, so it changes the setting for this session only.
				OracleTimedStatistics(timedStatistics);
			}
			
            SetTraceIdentifier();

			OracleMaximunTraceFileSize(maxTraceFileSize);

			OracleCommand command = new OracleCommand("ALTER SESSION SET EVENTS '10046 trace name context forever, level " +
				level.ToString() + "'", oracleConnection);

			command.ExecuteNonQuery();

            // The SqlTrace flag is set only after the statement succeeds; if any earlier command
            // throws, State stays unchanged.
            this.traceState |= TraceState.SqlTrace;
        }

		/// <summary>
		/// Disables SQL Trace session tracing.
		/// </summary>
		public void SqlTraceStop()
		{
            CheckConnection();

			OracleCommand command = new OracleCommand("ALTER SESSION SET EVENTS '10046 trace name context off'", oracleConnection);

			command.ExecuteNonQuery();

            // Clearing a flag that is not set leaves State unchanged, so stopping twice is
            // harmless on this side.
            traceState &= ~TraceState.SqlTrace;
		}

		/// <summary>
		/// Retrieve the trace file full path.
		/// </summary>
		/// <remarks>{user_dump_dest}\{SID}_ora_{SPID}{_TRACEID}.trc</remarks>
		public string GetTraceFileName()
		{
			CheckConnection();

			string spid = "";

			string traceid = "";

			OracleCommand command = new OracleCommand("SELECT a.spid, a.traceid FROM v$process a, v$session b WHERE a.addr = b.paddr AND b.sid = userenv('sid')", oracleConnection);

			using (OracleDataReader dataReader = command.ExecuteReader())
			{
				if (dataReader.Read())
				{
					spid = dataReader.GetString(0);
					// A DBNull trace id is treated as an empty string, so the file name then
					// carries no identifier part.
					traceid = dataReader.IsDBNull(1) ? null : dataReader.GetString(1);
					if (traceid == null)
					{
						traceid = "";
					}
				}
			}

			// The same command object is reused with new text; the reader above has been disposed
			// by then, so the connection is free again.
			command.CommandText = "SELECT value FROM v$parameter WHERE name = 'instance_name'";

			// instance_name is the SID part of the name and is lowercased below. If the session row
			// was not found, spid stays empty.
			string sid = (string)command.ExecuteScalar();

			command.CommandText = "SELECT value FROM v$parameter WHERE name = 'user_dump_dest'";

			string userDumpDest = (string)command.ExecuteScalar();

            // The template placeholders become format slots. An empty trace id drops the leading
            // underscore, so an id of "X" gives "{0}_ora_{1}_{2}.trc" and no id gives
            // "{0}_ora_{1}.trc".
            string fileName = OracleTraceFileName.Replace("{SID}", "{0}");
			fileName = fileName.Replace("{SPID}", "{1}");
			if (traceid != "")
			{
				fileName = fileName.Replace("{_TRACEID}", "_{2}");
			}
			else
			{
				fileName = fileName.Replace("{_TRACEID}", "{2}");
			}

			// The parts are joined with a backslash, so the returned path has Windows form
			// whatever the server platform.
			return userDumpDest + "\\" + string.Format(fileName, sid.ToLower(CultureInfo.InvariantCulture), spid, traceid.ToLower(CultureInfo.InvariantCulture));
        }

		#region Internal related methods to each property.

		private void OracleTimedStatistics(bool enable)
		{
			CheckConnection();
			
			string sql;
			
			if (enable)
			{
				sql = "ALTER SESSION SET timed_statistics = TRUE";
			}
			else
			{
				sql = "ALTER SESSION SET timed_statistics = FALSE";
			}

			OracleCommand command = new OracleCommand(sql, oracleConnection);

			command.ExecuteNonQuery();
        }

		private void SetTraceIdentifier()
		{
			CheckConnection();

			// Both null and empty mean no identifier, and no statement is sent. Single quotes are
			// doubled so the value stays one SQL literal.
			if (traceIdentifier != null && traceIdentifier != string.Empty)
			{
				string sql = "ALTER session SET TRACEFILE_IDENTIFIER = '" + traceIdentifier.Replace("'", "''") + "'";

				OracleCommand command = new OracleCommand(sql, oracleConnection);

				command.ExecuteNonQuery();
			}
		}

		private void OracleMaximunTraceFileSize(int size)
		{
			// Zero leaves the database default alone, -1 maps to UNLIMITED, and any other value is
			// sent as a plain number. Like timed_statistics this uses ALTER SESSION.
			if (size != DefaultTraceFileSize)
			{
				CheckConnection();

				string sql;
				
				if (size == UnlimitedTraceFileSize)
				{
					sql = "ALTER SESSION SET max_dump_file_size = UNLIMITED";
				}
				else
				{
					sql = "ALTER SESSION SET max_dump_file_size = " + size.ToString();
				}

				OracleCommand command = new OracleCommand(sql, oracleConnection);

				command.ExecuteNonQuery();
			}
		}

		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the Connection object for OracleTrace.
		/// </summary>
		[TypeConverter("JallaRel.Common.Design.ParentTypeConverter, JallaRel.Data.Design")]
		[Editor("JallaRel.Oracle.Design.OracleConnectionEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[LocalizedDescription("OracleTrace_Connection")]
		[MergableProperty(false)]
		[Category("Behavior")]
		[Browsable(true)]
		public OracleConnection Connection
		{
			get
			{
				return oracleConnection;
			}
			set
			{
				shouldSerializeConnection = false;

				// Tracing is stopped on the old connection before the switch, so no trace flag is
				// left that refers to a connection this object no longer holds.
				if (oracleConnection != null && oracleConnection.State == ConnectionState.Open && (traceState & TraceState.SqlTrace) == TraceState.SqlTrace)
				{
					SqlTraceStop();
				}

				oracleConnection = value;
				
				if (oracleConnection != null)
				{
					// The handler is added on each assignment and never removed, so assigning the
					// same connection again adds a second subscription.
					oracleConnection.StateChange += new System.Data.StateChangeEventHandler(this.OracleConnection_StateChange);
				}
			}
		}

		/// <summary>
		/// Get or sets a value indicating whether the trace should be enabled.
		/// </summary>
		[LocalizedDescription("OracleTrace_Enabled")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(false)]
		[Category("Behavior")]
		[Browsable(true)]
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				if (enabled != value)
				{
					if (oracleConnection == null)
					{
						throw new System.Exception("Connection property has not been initialized.");
					}

					// While the connection is closed the value is only stored. The StateChange
					// handler applies it when the connection opens.
					if (oracleConnection.State != ConnectionState.Open)
					{
						enabled = value;

						return;
					}

					// On an open connection the enabled field changes only if the start or stop
					// calls succeed, because they assign it last.
					if (value)
					{
						EnableTracing();
					}
					else
					{
						DisableTracing();
					}
				}
			}
		}

		private void OracleConnection_StateChange(object sender, StateChangeEventArgs args)
		{
			// Only the Open transition acts. Closing does not touch enabled, so tracing is
			// restarted each time the connection opens again.
			if (args.CurrentState == ConnectionState.Open)
			{
				if (enabled)
				{
					try
					{
						EnableTracing();
					}
					catch
					{
						// A failure to start is swallowed here and Enabled goes back to false
						// rather than breaking the Open call.
						enabled = false;
					}
				}
			}
		}

		internal void EnableTracing()
		{
			// SQL trace is started first. If it throws, PL/SQL trace is not attempted and enabled
			// stays false.
			SqlTraceStart();

			PlSqlTraceStart();

			enabled = true;
		}

		internal void DisableTracing()
		{
			// Stop is called without checking State, so the ALTER SESSION off statement and the
			// PL/SQL clear are always sent.
			SqlTraceStop();

			PlSqlTraceStop();

			enabled = false;
		}

		/// <summary>
		/// Get or sets a value indicating that SQL statistics should be saved in the trace file. What statistics
		/// are captured are indicated based on the options selected.
		/// </summary>
		[LocalizedDescription("OracleTrace_SqlTraceMode")]
		[Editor("JallaRel.Common.Design.EnumListEditor, JallaRel.Data.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(SqlTraceMode.TimedStatistics)]
		[Category("Behavior")]
		[Browsable(true)]
		public SqlTraceMode SqlTraceMode
		{
			get
			{
				return sqlTraceMode;
			}
			set
			{
                sqlTraceMode = value;
			}
		}

        /// <summary>
        /// Get or sets a value indicating the maximum trace file size(in database blocks) for the session.
        /// Setting to zero indicates that the database's default trace size will be used.
        /// </summary>
	    [LocalizedDescription("OracleTrace_MaxTraceFileSize")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(DefaultTraceFileSize)]
        [Category("Behavior")]
        [Browsable(true)]
	    public int MaxTraceFileSize
        {
            get
            {
                return maxTraceFileSize;
            }
            set
            {
                maxTraceFileSize = value;
            }
        }
	    
        /// <summary>
        /// Gets or sets the identifier added to the trace file name.
        /// </summary>
        [LocalizedDescription("OracleTrace_TraceFileIdentifier")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("")]
        [Category("Behavior")]
        [Browsable(true)]
        public string TraceFileIdentifier
		{
			get
			{
				return traceIdentifier;
			}
			set
			{
				traceIdentifier = value;
			}
		}

		/// <summary>
        /// Returns a value indicating the state of the tracing session.
        /// </summary>
        [Browsable(false)]
        public TraceState State
        {
            get { return traceState; }
        }

		/// <summary>
		/// Get or sets a value indicating that PL/SQL statistics should be saved in the trace file.
		/// </summary>
		[LocalizedDescription("OracleTrace_PlSqlTraceMode")]
		[Editor("JallaRel.Common.Design.EnumListEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Behavior")]
        [Browsable(true)]
		public PlSqlTraceMode PlSqlTraceMode
		{
			get
			{
				return plsqlTraceMode;
			}
			set
			{
				plsqlTraceMode = value;
			}
		}

		/// <summary>
		/// Unknown acts as the designer default: it is not serialized and Reset returns to it.
		/// </summary>
		private bool ShouldSerializePlSqlTraceMode()
		{
			return !(PlSqlTraceMode == PlSqlTraceMode.Unknown);
		}

		private void ResetPlSqlTraceMode()
		{
			PlSqlTraceMode = PlSqlTraceMode.Unknown;
		}

		#endregion

        #region PlSql Trace methods

		/// <summary>
		/// Enables PL/SQL trace using the TraceMode.
		/// </summary>
		public void PlSqlTraceStart()
		{
			// Unknown means no PL/SQL tracing. The enum value is passed directly as the trace
			// level.
			if (plsqlTraceMode != PlSqlTraceMode.Unknown)
			{
                CheckConnection();

				OracleCommand command = new OracleCommand("DBMS_TRACE.SET_PLSQL_TRACE", oracleConnection);

				command.Parameters.Add("trace_level", (int) plsqlTraceMode);

				command.CommandType = CommandType.StoredProcedure;

				command.ExecuteNonQuery();

                traceState |= TraceState.PlSqlTrace;
			}
		}

		/// <summary>
		/// Disables PL/SQL trace.
		/// </summary>
		public void PlSqlTraceStop()
		{
			CheckConnection();

			OracleCommand command = new OracleCommand("DBMS_TRACE.CLEAR_PLSQL_TRACE", oracleConnection);

			command.CommandType = CommandType.StoredProcedure;

			command.ExecuteNonQuery();

			// The cast only restates the enum type. Like the SQL stop, this clears a single flag
			// in State.
			traceState &= (TraceState)~TraceState.PlSqlTrace;
		}

		/// <summary>
		/// Pauses PL/SQL trace tracing. The tracing can be resume by calling the method PlSqlTraceResume.
		/// </summary>
		public void PlSqlTracePause()
		{
			// Pause and resume do not change State; the PlSqlTrace flag stays set while paused.
			CheckConnection();

			OracleCommand command = new OracleCommand("DBMS_TRACE.pause_plsql_trace", oracleConnection);

			command.CommandType = CommandType.StoredProcedure;

			command.ExecuteNonQuery();
        }

		/// <summary>
		/// Resumes PL/SQL trace tracing that was paused by calling the method PlSqlTracePause.
		/// </summary>
		public void PlSqlTraceResume()
		{
			CheckConnection();

			OracleCommand command = new OracleCommand("DBMS_TRACE.resume_plsql_trace", oracleConnection);

			command.CommandType = CommandType.StoredProcedure;

			command.ExecuteNonQuery();
        }

		/// <summary>
		/// Inserts a comment in the PL/SQL trace tracing.
		/// </summary>
		/// <param name="comment">Text to be inserted.</param>
		public void PlSqlTraceComment(string comment)
		{
			CheckConnection();

			OracleCommand command = new OracleCommand("DBMS_TRACE.comment_plsql_trace", oracleConnection);

			command.CommandType = CommandType.StoredProcedure;

			command.Parameters.Add("comment", comment);

			command.ExecuteNonQuery();
        }

		/// <summary>
		/// Sets the number of virtual buffers(8k) to use for PL/SQL trace.
		/// </summary>
		public void PlSqlTraceLimit()
		{
			// The parameterless overload uses a limit of 8192.
			PlSqlTraceLimit(8192);
		}

        /// <summary>
        /// Sets the number of virtual buffers(8k) to use for PL/SQL trace.
        /// </summary>
        /// <param name="limit">Number of virtual buffers(8k).</param>
        public void PlSqlTraceLimit(int limit)
		{
			CheckConnection();

			OracleCommand command = new OracleCommand("DBMS_TRACE.limit_plsql_trace", oracleConnection);

			command.CommandType = CommandType.StoredProcedure;

			command.Parameters.Add("limit", limit);

			command.ExecuteNonQuery();
        }

		/// <summary>
		/// Returns the run number of the current tracing session.
		/// </summary>
		public int PlSqlTraceRunNumber()
		{
			CheckConnection();

			OracleCommand command = new OracleCommand("DBMS_TRACE.get_plsql_trace_runnumber", oracleConnection);

			command.CommandType = CommandType.StoredProcedure;

			OracleParameter parameterResult = new OracleParameter("result", OracleDbType.Integer);
			// The function result comes back through a ReturnValue parameter, read by name after
			// execution.
			parameterResult.Direction = ParameterDirection.ReturnValue;
			command.Parameters.Add(parameterResult);

			command.ExecuteNonQuery();

			return (int)command.Parameters["result"].Value;
        }

        #endregion

        #region Auxiliar method

        /// <summary>
        /// Every database call goes through this check. A missing connection throws a general
        /// Exception and a closed one throws InvalidOperationException.
        /// </summary>
        private void CheckConnection()
        {
            if (oracleConnection == null)
            {
                throw new System.Exception("Connection property has not been initialized.");
            }

            if (oracleConnection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("Connection was not opened.");
            }
        }

        #endregion
    }
}
