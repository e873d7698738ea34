/*
 * Runs a target PL/SQL block or stored routine on a dedicated Oracle connection so that a
 * DBMS_DEBUG session can debug it. OracleDebugSession opens an unpooled connection and can enable
 * DBMS_OUTPUT. It switches the session into PL/SQL debug mode, initializes a debug session whose
 * ID it returns, and binds parameters for the target. It then runs the target on a background
 * thread while holding a lock on itself, reporting through finished and failed callbacks. DebugSql
 * holds the SQL text for the debugger's calls, and DebugUtils resets reused commands, maps null
 * parameter values to defaults and converts line endings.
 */
using System;
using System.Data;
using System.Threading;

using JallaRel.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Debugging.Oracle;

/// <summary>
/// Owns one target connection and two reusable commands: m_targetCommand runs the target and
/// DebugOff, and m_target7Command runs setup statements.
/// </summary>
internal class OracleDebugSession
{
	private string m_targetBlock;
	private LibunitType m_libunitType;
	private OracleDataConnectionSupport m_support;
	private OracleConnection m_targetConn;
	private OracleCommand m_targetCommand;
	private OracleCommand m_target7Command;
	private ExecutionFinishedEventHandler m_executionFinished;
	private ExecutionFinishedEventHandler m_executionFailed;
	/// <summary>
	/// Starts true and is cleared only by StopDebugging; its value travels in the finished event so
	/// listeners can tell a DebugOff run from a target run.
	/// </summary>
	private bool m_isDebugging = true;

	public OracleDebugSession(OracleDataConnectionSupport support, string targetBlock, LibunitType libunitType)
	{
		m_support = support;
		m_targetBlock = targetBlock;
		m_libunitType = libunitType;

		m_targetConn = (OracleConnection)support.CreateIDbConnection();
		OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(m_targetConn.ConnectionString);
		// With pooling off, Close in ResetConnection ends the physical session instead of
		// returning it to a pool with debug state still set.
		builder.Pooling = false;
		m_targetConn.ConnectionString = builder.ToString();
		m_targetConn.OutputPlsqlDbmsOutput(false);

		m_targetCommand = new JallaRel.DbTools.Data.Oracle.OracleCommandWrapper(string.Empty, m_targetConn);
		// A timeout of 0 lets the target wait without limit, for example while it is paused at a
		// breakpoint.
		m_targetCommand.CommandTimeout = 0;

		m_target7Command = m_targetConn.CreateCommand();
	}

	public bool IsBusy()
	{
		// Probes the lock held by RunTargetCommand with a 1 ms wait and releases it at once if
		// acquired, so the call never keeps the lock; true means another thread is running a
		// command.
		bool busy = !Monitor.TryEnter(this, 1);
		if (!busy)
			Monitor.Exit(this);
		return busy;
	}

	public void OpenConnection()
	{
		// Connections in any state other than Closed are left untouched.
		if (m_targetConn.State == ConnectionState.Closed)
		{
			m_targetConn.Open();
			try
			{
				if (m_support.EnableDbmsOutput)
				{
					m_target7Command.CommandText = "DBMS_OUTPUT.ENABLE";
					m_target7Command.CommandType = CommandType.StoredProcedure;
					// Fills the parameter list from the server so that index 0 is the first
					// argument of DBMS_OUTPUT.ENABLE.
					OracleCommandBuilder.DeriveParameters(m_target7Command);
					m_target7Command.Parameters[0].Value = 20000;
					ExecuteSql(m_target7Command);
				}
			}
			catch (Exception ex)
			{
				// A failure to enable output is only traced; the connection stays open and usable.
				Tracer.WriteException(ex);
			}
		}
	}

	public string GetConnectionInfo()
	{
		string info = OracleDataConnectionSupport.GetConnectionInfo(m_targetConn);
		if (info != null)
			return info;
		return string.Empty;
	}

	public string InitializeDebugSession(int timeout)
	{
		// The session is altered before Initialize runs on the same connection.
		DebugUtils.PrepareCommand(m_target7Command, DebugSql.PLSqlDebugTrue);
		ExecuteSql(m_target7Command);

		if (m_support.ServerVersionNumber >= 80000)
			DebugUtils.PrepareCommand(m_target7Command, DebugSql.InitDebug);
		else
			DebugUtils.PrepareCommand(m_target7Command, DebugSql.InitDebug7);

		OracleCommandBuilder.DeriveParameters(m_target7Command);
		// Parameter 0 (the session ID) becomes output and parameter 1 becomes integer; with
		// InitDebug7 there is no second bind, and TuneParams(first 1, count 0) loops from 1 to 1
		// and touches nothing.
		DebugUtils.TuneParams(m_target7Command.Parameters, ParameterDirection.Output, 0, 1);
		DebugUtils.TuneParams(m_target7Command.Parameters, OracleDbType.Integer, 1, 0);

		if (m_support.ServerVersionNumber >= 80000)
			m_target7Command.Parameters[1].Value = timeout;

		ExecuteSql(m_target7Command);
		// Reads the returned ID by bind name, not by position.
		return m_target7Command.Parameters["Debug_Session_ID"].Value.ToString();
	}

	public void EnableDebugging()
	{
		// A fresh command leaves the parameters of both reusable commands as they were.
		OracleCommand command = m_targetConn.CreateCommand();
		DebugUtils.PrepareCommand(command, DebugSql.DebugOn);
		ExecuteSql(command);
	}

	public void StopDebugging()
	{
		// The flag is cleared before the thread starts, so the finished event raised by this
		// DebugOff run carries false.
		m_isDebugging = false;
		DebugUtils.PrepareCommand(m_targetCommand, DebugSql.DebugOff);

		// RunTargetCommand takes the instance lock, so this thread waits until any running target
		// releases it; it uses the caller's culture.
		Thread thread = new Thread(new ThreadStart(RunTargetCommand));
		thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
		thread.Start();
	}

	public void ResetConnection()
	{
		try
		{
			if (m_targetConn.State != ConnectionState.Closed)
			{
				// Both commands are cancelled before the connection is released and closed.
				m_targetCommand.Cancel();
				m_target7Command.Cancel();
				m_targetConn.ReleaseResources();
				m_targetConn.Close();
			}
		}
		catch (OracleException ex)
		{
			// Exceptions with code 1013 are swallowed silently; any other OracleException is
			// traced.
			if (ex.Code != 1013)
				Tracer.WriteException(ex);
		}

		// Whichever path ran, the method ends with a Close, leaving the connection closed.
		if (m_targetConn.State == ConnectionState.Closed)
			m_targetConn.Open();
		m_targetConn.Close();
	}

	public bool ExecuteTarget()
	{
		switch (m_libunitType)
		{
			// Procedures and functions are called by name as stored procedures; every other unit
			// type is sent as SQL text through PrepareCommand, which also resets the command type
			// to Text.
			case LibunitType.Procedure:
			case LibunitType.Function:
				m_targetCommand.CommandType = CommandType.StoredProcedure;
				m_targetCommand.CommandText = m_targetBlock;
				break;
			default:
				DebugUtils.PrepareCommand(m_targetCommand, m_targetBlock);
				break;
		}

		// Parameters are re-derived for whatever text or routine name was just set.
		OracleCommandBuilder.DeriveParameters(m_targetCommand);

		// Only input or in-out parameters lead to the SetParameters call; a false result raises
		// finished with no error, no command and debugging false, and stops before execution.
		if (HasParameters(true))
		{
			SetParametersHandler handler = new SetParametersHandler(OracleDebugEngine.SetParameters);
			object[] args = new object[] { m_targetCommand };
			if (!(bool)OracleDebugEngine.Invoke(handler, args))
			{
				m_executionFinished(this, new TargetEventArgs(null, null, false));
				return false;
			}
		}

		// True means the command is prepared for ExecuteAsync.
		return true;
	}

	public void ExecuteAsync()
	{
		// Only failures to create or start the thread are caught here; errors during execution are
		// reported by RunTargetCommand.
		try
		{
			new Thread(new ThreadStart(RunTargetCommand)).Start();
		}
		catch (Exception ex)
		{
			m_executionFailed(this, new TargetEventArgs(ex, m_targetCommand, false));
		}
	}

	public void Disconnect()
	{
		// Break is sent only when the connection is Open.
		if (m_targetConn.State == ConnectionState.Open)
			m_targetConn.Break();
	}

	public void ShowParametersEditor()
	{
		// The editor opens only when some output, in-out or return-value parameter holds a value
		// that is not a cursor.
		if (!HasParameters(false))
			return;

		ParameterEditor editor = (ParameterEditor)
			JallaRel.DbTools.ServiceManager.Connections.CurrentConnection.ConnectionSupport.Factory.CreateObject("ParametersEditor");

		editor.SetOutputMode(true);

		// The dialog edits the target command's own parameter collection.
		ParametersDialog dialog = new ParametersDialog(m_targetCommand.Parameters, editor);
		dialog.ShowDialog(JallaRel.DbTools.ServiceManager.MainWindow);
	}

	private void ExecuteSql(IDbCommand command)
	{
		// Every statement text is logged before it executes.
		QueryHelper.OutputTextToSqlLog(SqlType.Execute, command.CommandText);
		command.ExecuteNonQuery();
	}

	private void RunTargetCommand()
	{
		// The lock is held for the whole execution, which makes IsBusy return true on other
		// threads.
		Monitor.Enter(this);
		try
		{
			try
			{
				// An empty target is turned into an exception so that it reaches the failed
				// callback like any other error.
				if (m_targetBlock.Equals(string.Empty))
					throw new Exception(WizardText.EmptyTargetMessage());

				ExecuteSql(m_targetCommand);
			}
			catch (Exception ex)
			{
				m_executionFailed(this, new TargetEventArgs(ex, m_targetCommand, false));
			}
		}
		finally
		{
			// The lock is released before finished is raised, so handlers see IsBusy false;
			// finished fires even after a failure, so a failed run raises failed and then
			// finished.
			Monitor.Exit(this);
			m_executionFinished(this, new TargetEventArgs(null, m_targetCommand, m_isDebugging));
		}
	}

	/// <summary>
	/// Returns at the first match. With input true it looks for Input or InputOutput; with false it
	/// looks for output-style directions whose value is not a cursor. A function with only a
	/// ReturnValue gives false for true and true for false.
	/// </summary>
	private bool HasParameters(bool input)
	{
		foreach (OracleParameter parameter in m_targetCommand.Parameters)
		{
			if (!input)
			{
				if ((parameter.Direction == ParameterDirection.Output ||
					parameter.Direction == ParameterDirection.InputOutput ||
					parameter.Direction == ParameterDirection.ReturnValue) &&
					!(parameter.Value is OracleCursor))
					return true;
			}

			if (input)
			{
				if (parameter.Direction == ParameterDirection.Input ||
					parameter.Direction == ParameterDirection.InputOutput)
					return true;
			}
		}

		return false;
	}

	public void AddExecutionFinished(ExecutionFinishedEventHandler handler)
	{
		// Combine appends the handler, and the same handler added twice is called twice.
		m_executionFinished = (ExecutionFinishedEventHandler)Delegate.Combine(m_executionFinished, handler);
	}

	public void RemoveExecutionFinished(ExecutionFinishedEventHandler handler)
	{
		// Remove drops the last matching occurrence; removing the only handler leaves the field
		// null.
		m_executionFinished = (ExecutionFinishedEventHandler)Delegate.Remove(m_executionFinished, handler);
	}

	public void AddExecutionFailed(ExecutionFinishedEventHandler handler)
	{
		m_executionFailed = (ExecutionFinishedEventHandler)Delegate.Combine(m_executionFailed, handler);
	}

	public void RemoveExecutionFailed(ExecutionFinishedEventHandler handler)
	{
		m_executionFailed = (ExecutionFinishedEventHandler)Delegate.Remove(m_executionFailed, handler);
	}

	/// <summary>
	/// Matches OracleDebugEngine.SetParameters, which ExecuteTarget calls through
	/// OracleDebugEngine.Invoke.
	/// </summary>
	private delegate bool SetParametersHandler(OracleCommand command);
}

namespace JallaRel.DbTools.Debugging.Oracle
{
	/// <summary>
	/// Statement texts whose :Name placeholders become the command's bind parameters once set
	/// through PrepareCommand.
	/// </summary>
	public sealed class DebugSql
	{
		#region Session methods

		/// <summary>
		/// Writes 1 to :Result when All_Objects lists package SYS.DBMS_DEBUG; any error, including
		/// no matching row, sets 0 instead.
		/// </summary>
		public static readonly string CheckDebugPackage = "BEGIN\n  SELECT 1\n"+
											"  INTO :Result\n  FROM All_Objects\n"+
											"  WHERE\n    Owner='SYS' and\n" +
											"    Object_Name='DBMS_DEBUG' and\n"+
											"    Object_Type='PACKAGE';\n"+
											"exception\n  when Others then\n" + 
											"    :Result:= 0;\nEND;";
		/// <summary>
		/// :Debug_Session_ID is the value that InitializeDebugSession returns.
		/// </summary>
		public static readonly string AttachSession = @"BEGIN DBMS_DEBUG.Attach_Session(:Debug_Session_ID, 0); END;";
		public static readonly string DetachSession = @"BEGIN DBMS_DEBUG.Detach_Session; END;";

		#endregion

		#region Breakpoints
		/// <summary>
		/// Builds a Program_Info record from scalar binds with an empty DbLink, and returns both
		/// the status and the breakpoint number.
		/// </summary>
		public static readonly string SetBreakpoint = "DECLARE PI DBMS_DEBUG.Program_Info;\n" +
													" BEGIN PI.Name := :UnitName;\n" +
													" PI.Owner := :UnitOwner;\n" +
													" PI.Namespace := :NameSpace;\n" +
													" PI.LibunitType := :LibunitType;\n" +
													" PI.DbLink := '';\n" +
													" :Status := DBMS_DEBUG.Set_Breakpoint(PI, :LineNo, :BreakpointNo); END;";

		public static readonly string DeleteBreakpoint = @"BEGIN :Status := DBMS_DEBUG.Delete_Breakpoint(:BreakpointNo); END;";
		#endregion

		#region SetTimeout
		/// <summary>
		/// One bind carries the requested timeout in and the function result out.
		/// </summary>
		public static readonly string SetTimeout = @"BEGIN :timeout := DBMS_DEBUG.Set_Timeout(:timeout); END;";
		#endregion

		#region Continue
		/// <summary>
		/// Each Runtime_Info field is copied into its own scalar bind so the client can read it.
		/// </summary>
		public static readonly string Continue = "DECLARE\n" +
			"          RI DBMS_DEBUG.Runtime_Info;\n" +
			"        BEGIN\n" +
			"          :Status:= DBMS_DEBUG.Continue(RI, :BreakFlags, 14);\n" +
			"          :Line             := RI.Line#;\n" +
			"          :Terminated       := RI.Terminated;\n" +
			"          :Breakpoint       := RI.Breakpoint;\n" +
			"          :StackDepth       := RI.StackDepth;\n" +
			"          :InterpreterDepth := RI.InterpreterDepth;\n" +
			"          :Reason           := RI.Reason;\n" +
			"          :LibunitType      := RI.Program.LibunitType;\n" +
			"          :NameSpace        := RI.Program.NameSpace;\n" +
			"          :Name             := RI.Program.Name;\n" +
			"          :Owner            := RI.Program.Owner;\n" +
			"          :DBLink           := RI.Program.DBLink; \n" +
			"          :EntrypointName   := RI.Program.EntrypointName;\n" +
			"        END;";

		public static readonly string Synchronize = "DECLARE\n" +
			"          RI DBMS_DEBUG.Runtime_Info;\n" +
			"        BEGIN\n" +
			"          :Status := DBMS_DEBUG.Synchronize(RI, 14);\n" +
			"          :Line             := RI.Line#;\n" +
			"          :Terminated       := RI.Terminated;\n" +
			"          :Breakpoint       := RI.Breakpoint;\n" +
			"          :StackDepth       := RI.StackDepth;\n" +
			"          :InterpreterDepth := RI.InterpreterDepth;\n" +
			"          :Reason           := RI.Reason;\n" +
			"          :NameSpace        := RI.Program.NameSpace;\n" +
			"          :LibunitType      := RI.Program.LibunitType;\n" +
			"          :Name             := RI.Program.Name;\n" +
			"          :Owner            := RI.Program.Owner;\n" +
			"          :DBLink           := RI.Program.DBLink;\n" +
			"          :EntrypointName   := RI.Program.EntrypointName;\n" +
			"          \n" +
			"        END;";
		#endregion

		#region ShowSource
		/// <summary>
		/// The loop starts at FIRST + 1 and shifts indexes down by one: for Source 1..5,
		/// :Text(1)..:Text(4) receive Source(2)..Source(5). An empty result writes nothing.
		/// </summary>
		public static readonly string ShowSource = "DECLARE Source DBMS_DEBUG.vc2_table;\n" +
			" i INTEGER;\n" +
			" BEGIN\n" +
			" DBMS_DEBUG.SHOW_SOURCE(:fl, :ll, Source);\n" +
			" if Source.COUNT > 0 then\n" +
			" for i in Source.FIRST + 1 .. Source.LAST\n" +
			" loop :Text(i - 1) := Source(i); end loop;\n" +
			" end if; END;";

		/// <summary>
		/// This text uses CRLF; PrepareCommand changes it to LF before execution.
		/// </summary>
		public static readonly string GetMoreSource = "BEGIN\r\n" +
			"                        DBMS_DEBUG.Get_More_Source (                      \r\n" +
			"                        :Buffer,\r\n" +
			"                        :BufLen,\r\n" +
			"                        :Pieces);\r\n" +
			"                      END;";

		/// <summary>
		/// Fetches the all_source row for the current program and line; SELECT INTO raises an error
		/// unless exactly one row matches.
		/// </summary>
		public static readonly string GetCurrentSource = "DECLARE\n" +
			"\tinfo DBMS_DEBUG.runtime_info;\n" +
			"\t status BINARY_INTEGER;\n" +
			"BEGIN\n" +
			"\t status := DBMS_DEBUG.GET_RUNTIME_INFO(10, info); \n" +
			"\t SELECT text INTO :buffer FROM all_source\n" +
			"\tWHERE owner = info.Program.Owner\n" +
			"\t\t\t\t AND name  = info.Program.Name\n" +
			"\t\t\t\t AND line  = info.Line#;\n" +
			"END;";

		public static readonly string GetNamedSource = @"SELECT line, text FROM all_source WHERE owner = :Owner AND name  = :Name";
		#endregion

		#region Watchers
		public static readonly string GetValue = @"BEGIN :Status := DBMS_DEBUG.Get_Value(:Name, :FrameNo, :Value, :Format); END;";
		public static readonly string SetValue = @"BEGIN :Status := DBMS_DEBUG.Set_Value(:FrameNo, :Statement); END;";
		#endregion

		#region Callstack
		public static readonly string ShowCallListing = @"BEGIN DBMS_DEBUG.PRINT_BACKTRACE (:listing); END;";

		/// <summary>
		/// The output array binds are indexed the same way as BackTrace.
		/// </summary>
		public static readonly string ShowCallStack = "DECLARE\n" +
			"\tBackTrace DBMS_DEBUG.backtrace_table;\n" +
			"\ti INTEGER;\n" +
			"BEGIN\n" +
			"\tDBMS_DEBUG.Print_BackTrace(BackTrace);\n" +
			"\tfor i in BackTrace.FIRST .. BackTrace.LAST\n" +
			"\tloop\n" +
			"\t\t:Name(i) := BackTrace(i).Name;\n" +
			"\t\t:Owner(i) := BackTrace(i).Owner;\n" +
			"\t\t:NameSpace(i) := BackTrace(i).NameSpace;\n" +
			"\t\t:Line(i) := BackTrace(i).Line#;\n" +
			"\t\t:LibunitType(i) := BackTrace(i).LibunitType;\n" +
			"\tend loop;\n" +
			"END;";

		public static readonly string ShowNamedSource = @"SELECT line, text FROM all_source WHERE owner = :owner AND name = :name ";
				
		#endregion

		#region Ping
		public static readonly string Ping = "BEGIN\n\t dbms_debug.ping;\n END;";
		#endregion

		#region Init
		/// <summary>
		/// InitializeDebugSession runs this before Initialize.
		/// </summary>
		public static readonly string PLSqlDebugTrue = "ALTER SESSION SET PLSQL_DEBUG = True";
		
		/// <summary>
		/// Besides returning the session ID, it sets the timeout from the second bind and the
		/// behaviour on timeout.
		/// </summary>
		public static readonly string InitDebug = @"DECLARE t INTEGER; BEGIN :Debug_Session_ID := DBMS_DEBUG.Initialize(NULL, 0); t := DBMS_DEBUG.SET_TIMEOUT(:timeout); DBMS_DEBUG.SET_TIMEOUT_BEHAVIOUR(DBMS_DEBUG.nodebug_on_timeout); END;";
		
		public static readonly string InitDebug7 = @"BEGIN :Debug_Session_ID := DBMS_DEBUG.Initialize(NULL, 0); END;";

		public static readonly string DebugOn = @"BEGIN DBMS_DEBUG.Debug_On; END;";
		public static readonly string DebugOff = @"BEGIN DBMS_DEBUG.Debug_Off; END;";
		#endregion
	}

	public class DebugUtils
	{		
		/// <summary>
		/// Reuses a command for new SQL. Different text clears the parameters so they can be
		/// derived again; the same text keeps them but resets VarChar values to empty and Integer
		/// values to 0, leaving other types alone.
		/// </summary>
		public static void PrepareCommand(OracleCommand command, string sql)
		{
			if (command.CommandType == CommandType.StoredProcedure)
				command.CommandType = CommandType.Text;
				
			OracleParameterCollection parameters = command.Parameters;

			if (!command.CommandText.Equals(sql))
			{
				parameters.Clear();
			}
			else
			{
				foreach (OracleParameter parameter in parameters)
				{
					if (parameter.OracleDbType == OracleDbType.VarChar)
					{
						parameter.Value = string.Empty;
					}
					else if (parameter.OracleDbType == OracleDbType.Integer)
					{
						parameter.Value = 0;
					}
				}
			}

			// The stored text always has LF line endings.
			command.CommandText = ExtractUnixString(sql);
		}

		/// <summary>
		/// A null or DBNull value becomes 0 for Integer and an empty string for VarChar; any other
		/// type throws, while non-null values pass through unchanged.
		/// </summary>
		public static object ProcessNull(OracleParameter value)
		{
			if (value.Value == null || Convert.IsDBNull(value.Value))
			{				
				switch (value.OracleDbType)
				{
					case OracleDbType.Integer:
						return 0;
					case OracleDbType.VarChar:	
						return string.Empty;
					default:
						throw new Exception("Type " + value.OracleDbType + " isn't handled yet");
				}
			}
			else
			{				
				return value.Value;
			}		
		}

		/// <summary>
		/// Same mapping, applied to one element of an array-bound parameter read through its
		/// indexer.
		/// </summary>
		public static object ProcessNull(OracleParameter value, int index)
		{			
			if (value[index] == null || Convert.IsDBNull(value[index]))
			{
				switch (value.OracleDbType)
				{
					case OracleDbType.Integer:
						return 0;
					case OracleDbType.VarChar:	
						return string.Empty;
					default:
						throw new Exception("Type " + value.OracleDbType + " isn't handled yet");
				}
			}
			else
			{
				return value[index];
			}		
		}

		public static void TuneParams(OracleParameterCollection parameters, ParameterDirection direction, int first, int count)
		{
			// Count becomes the exclusive end index: first 0 with count 1 touches index 0 only.
			count = count + first;
			for (int i = first; i < count; i++)
				parameters[i].Direction = direction;
		}
		
		public static void TuneParams(OracleParameterCollection parameters, OracleDbType type, int first, int count)
		{
			count = count + first;
			for (int i = first; i < count; i++)
				parameters[i].OracleDbType = type;
		}

		public static string ExtractWindowsString(string str)
		{
			//Following adds carriage return before linefeed
			return str.Replace("\n", "\r\n");
		}

		public static string ExtractUnixString(string str)
		{
			//Following removes carriage return before linefeed
			return str.Replace("\r\n", "\n");
		}
	}
}
