/*
 * Drives the debugger side of an Oracle PL/SQL debugging pair. It opens its own unpooled
 * connection and attaches to a target session by ID. It then steps, inspects and changes that
 * session and manages breakpoints through DebugSql statements. Every server call reuses the single
 * debugCmd: the command is rebuilt with PrepareCommand and parameter tuning, run through
 * ExecuteEx, and read back from its output parameters. Most public calls serialise on debugCmd
 * through MonitorEnter and MonitorExit. Status outputs go through CheckStatus, which turns a
 * missing or non-success status into a DebugException.
 */
using System;
using System.Data;
using System.Collections;
using System.Threading;

using JallaRel.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using ParameterDirection = System.Data.ParameterDirection;

namespace JallaRel.DbTools.Debugging.Oracle
{
	/// <summary>
	/// Holds one debugger connection and one command; debugCmd is also the lock object, so only one
	/// debugger request runs on it at a time.
	/// </summary>
	internal class OracleDebugSession
	{
		#region Members

		private OracleDataConnectionSupport connectionSupport;
		private OracleConnection debugConnection;
		private OracleCommand debugCmd;

		/// <summary>
		/// Milliseconds MonitorEnter waits for the debugCmd lock before reporting the debugger as
		/// busy; SetTimeout replaces it with its argument times 2000.
		/// </summary>
		private int timeout = 5000;

		#endregion

		#region Constructor

		public OracleDebugSession(OracleDataConnectionSupport connectionSupport)
		{
			this.connectionSupport = connectionSupport;
			this.debugConnection = (OracleConnection)connectionSupport.CreateIDbConnection();
			// Trailing spaces and semicolons are trimmed before appending, so "User Id=a;" becomes
			// "User Id=a;Pooling=false" with no empty segment. Turning pooling off gives this
			// object its own physical connection rather than one taken from the pool.
			debugConnection.ConnectionString = connectionSupport.ConnectionString.TrimEnd(' ', ';') + ";Pooling=false";
			debugConnection.SetSessionless(false);
			debugCmd = debugConnection.CreateCommand();
			debugCmd.ParameterCheck = true;
		}

		#endregion

		#region Session management

		public void Open()
		{
			// Must run before any call that executes debugCmd; it takes no lock.
			debugConnection.Open();
		}

		public bool CheckDebugPackage()
		{
			MonitorEnter();
			try
			{
				DebugUtils.PrepareCommand(debugCmd, DebugSql.CheckDebugPackage);
				DebugUtils.TuneParams(debugCmd.Parameters, ParameterDirection.Output, 0, 1);
				DebugUtils.TuneParams(debugCmd.Parameters, OracleDbType.Number, 0, 1);
				ExecuteEx();
			}
			finally
			{
				MonitorExit();
			}

			// True only when the server wrote exactly 1 to the first output parameter; the value
			// is read after the lock has been released.
			return ((int)debugCmd.Parameters[0].Value == 1);
		}

		public void AttachSession(string id)
		{
			MonitorEnter();
			try
			{
				DebugUtils.PrepareCommand(debugCmd, DebugSql.AttachSession);
				DebugUtils.TuneParams(debugCmd.Parameters, ParameterDirection.Input, 0, 1);
				DebugUtils.TuneParams(debugCmd.Parameters, OracleDbType.VarChar, 0, 1);
				// Expects a debug session ID such as the one OracleTargetSession.Initialize
				// returns from its own Debug_Session_ID parameter.
				debugCmd.Parameters["Debug_Session_ID"].Value = id;
				ExecuteEx();
			}
			finally
			{
				MonitorExit();
			}
		}

		public void DetachSession()
		{
			MonitorEnter();
			try
			{
				debugCmd.CommandText = DebugSql.DetachSession;
				ExecuteEx();
			}
			finally
			{
				MonitorExit();
			}	
		}

		public string[] ShowSource(int firstLine, int lastLine)
		{
			MonitorEnter();
			string[] retStr;
			try
			{
				DebugUtils.PrepareCommand(debugCmd, DebugSql.ShowSource);
				debugCmd.Parameters["fl"].OracleDbType = OracleDbType.Number;
				debugCmd.Parameters["fl"].Value = firstLine;
				debugCmd.Parameters["ll"].OracleDbType = OracleDbType.Number;
				debugCmd.Parameters["ll"].Value = lastLine;
				debugCmd.Parameters["Text"].OracleDbType = OracleDbType.VarChar;
				debugCmd.Parameters["Text"].Direction = ParameterDirection.Output;
				// Requests up to 1000 source lines in one array-bound output; the result array
				// below is sized from ArrayBindSize after execution.
				debugCmd.Parameters["Text"].ArrayBindSize = 1000;
				ExecuteEx();
				retStr = new string[debugCmd.Parameters["Text"].ArrayBindSize];
				for (int i = 0; i < debugCmd.Parameters["Text"].ArrayBindSize; i++)
				{
					string text = DebugUtils.ProcessNull(debugCmd.Parameters["Text"], i).ToString().Trim();
					// Entries whose trimmed text is empty are left null, so callers see a null
					// slot rather than an empty string for such lines.
					if (text.Length != 0) retStr[i] = text;
				}
			}
			finally
			{
				MonitorExit();
			}
			return retStr;
		}

		public string ShowNamedSource(string unitName, string unitOwner, NameSpace nameSpace)
		{
			MonitorEnter();
			string source = string.Empty;
			try
			{
				// A single space means no type filter; any nameSpace other than the two listed
				// cases keeps it.
				string sqlSubString = " ";

				switch (nameSpace)
				{
					case NameSpace.PkgspecOrToplevel:
						sqlSubString = " AND (type = 'PROCEDURE' OR type = 'FUNCTION' OR type = 'TYPE' OR type = 'PACKAGE')";
						break;
					case NameSpace.PkgBody:
						sqlSubString = "AND (type = 'PACKAGE BODY' OR type = 'TYPE BODY')";
						break;
				}

				DebugUtils.PrepareCommand(debugCmd, DebugSql.GetNamedSource + sqlSubString);
				debugCmd.Parameters["owner"].Value = unitOwner;
				debugCmd.Parameters["name"].Value = unitName;

				// Rows are concatenated in reader order, taking column 1 of each through
				// ExtractWindowsString; with no rows the result stays empty.
				IDataReader dr = ExecuteReaderEx();
				while (dr.Read())
				{
					source += DebugUtils.ExtractWindowsString(dr.GetString(1));
				}
				dr.Close();
			}
			finally
			{
				MonitorExit();
			}
			return source;
		}

		#endregion
		
		#region Debug control
		public RuntimeInfo Continue(int breakflags)
		{
			MonitorEnter();

			RuntimeInfo retInfo;
			try
			{
				DebugUtils.PrepareCommand(debugCmd, DebugSql.Continue);
				DebugUtils.TuneParams(debugCmd.Parameters, ParameterDirection.Output, 2, 11);
				DebugUtils.TuneParams(debugCmd.Parameters, ParameterDirection.Output, 0, 1);
				DebugUtils.TuneParams(debugCmd.Parameters, OracleDbType.Number, 0, 10);
				debugCmd.Parameters["BreakFlags"].Value = breakflags;
				ExecuteEx();

				// Runtime info is read before the status check, so the outputs are parsed even
				// when CheckStatus then throws; Synchronize checks the status first instead.
				retInfo = new RuntimeInfo();
				retInfo.GetRuntimeInfo(debugCmd);

				CheckStatus(debugCmd.Parameters["Status"]);
			}
			finally
			{
				MonitorExit();
			}
			return retInfo;
		}

		public RuntimeInfo Synchronize()
		{
			MonitorEnter();

			RuntimeInfo retInfo;
			try
			{
				DebugUtils.PrepareCommand(debugCmd, DebugSql.Synchronize);
				DebugUtils.TuneParams(debugCmd.Parameters, ParameterDirection.Output, 0, debugCmd.Parameters.Count);
				DebugUtils.TuneParams(debugCmd.Parameters, OracleDbType.Number, 0, 9);
				ExecuteEx();

				// Checked before reading, so no RuntimeInfo is built when the status is an error.
				CheckStatus(debugCmd.Parameters["Status"]);

				retInfo = new RuntimeInfo();
				retInfo.GetRuntimeInfo(debugCmd);
			}
			finally
			{
				MonitorExit();
			}
			return retInfo;
		}
		#endregion

		#region Program info
		public Stack ShowCallStack(int depth)
		{
			MonitorEnter();
			Stack retStack;
			try
			{
				DebugUtils.PrepareCommand(debugCmd, DebugSql.ShowCallStack);
				DebugUtils.TuneParams(debugCmd.Parameters, ParameterDirection.Output, 0, 5);
				DebugUtils.TuneParams(debugCmd.Parameters, OracleDbType.Number, 2, 3);
				// Each of the five array-bound outputs holds depth entries, one per frame.
				debugCmd.Parameters["Name"].ArrayBindSize = depth;
				debugCmd.Parameters["Owner"].ArrayBindSize = depth;
				debugCmd.Parameters["NameSpace"].ArrayBindSize = depth;
				debugCmd.Parameters["Line"].ArrayBindSize = depth;
				debugCmd.Parameters["LibunitType"].ArrayBindSize = depth;
				ExecuteEx();

				retStack = new Stack();
				// Walking from the last index down to 0 leaves index 0 on top: with depth 3 the
				// pushes are 2, 1, 0, and the first Pop returns entry 0.
				for (int i = debugCmd.Parameters["Line"].ArrayBindSize - 1; i >= 0; i--)
				{
					ProgramInfo programInfo = new ProgramInfo();
					programInfo.nameSpace = (NameSpace)DebugUtils.ProcessNull(debugCmd.Parameters["NameSpace"], i);
					programInfo.libunitType = (LibunitType)DebugUtils.ProcessNull(debugCmd.Parameters["LibunitType"], i);
					programInfo.line = (int)DebugUtils.ProcessNull(debugCmd.Parameters["Line"], i);
					programInfo.unitOwner = DebugUtils.ProcessNull(debugCmd.Parameters["Owner"], i).ToString().Trim();
					programInfo.unitName = DebugUtils.ProcessNull(debugCmd.Parameters["Name"], i).ToString().Trim();
					retStack.Push(programInfo);
				}
			}
			finally
			{
				MonitorExit();
			}
			return retStack;
		}

		public string GetValue(string name, int frame)
		{
			string retStr = string.Empty;

			name = name.Trim();

			// A blank name or a frame below 1 returns an empty string before any lock is taken or
			// SQL is run.
			if (name == string.Empty || frame < 1) return string.Empty;

			MonitorEnter();
			try
			{
				DebugUtils.PrepareCommand(debugCmd, DebugSql.GetValue);

				DebugUtils.TuneParams(debugCmd.Parameters, ParameterDirection.Output, 0, 1);
				DebugUtils.TuneParams(debugCmd.Parameters, ParameterDirection.Output, 3, 1);
				debugCmd.Parameters["value"].Direction = ParameterDirection.Output;
				DebugUtils.TuneParams(debugCmd.Parameters, OracleDbType.Number, 0, 1);

				debugCmd.Parameters["Name"].Value = name;
				debugCmd.Parameters["FrameNo"].Value = frame;
				ExecuteEx();
				// The value is read before CheckStatus, but a non-success status still throws
				// instead of returning it.
				retStr = DebugUtils.ProcessNull(debugCmd.Parameters["value"]).ToString();
				CheckStatus(debugCmd.Parameters["Status"]);
			}
			finally
			{
				MonitorExit();
			}
			return retStr;
		}

		public void SetValue(string statement, int frame)
		{
			MonitorEnter();
			try
			{
				statement = statement.Trim();
				// Returning from inside try still runs the finally, so the lock is released for
				// blank statements or frames below 1.
				if (statement == string.Empty || frame < 1) return;

				DebugUtils.PrepareCommand(debugCmd, DebugSql.SetValue);
				DebugUtils.TuneParams(debugCmd.Parameters, ParameterDirection.Output, 0, 1);
				DebugUtils.TuneParams(debugCmd.Parameters, OracleDbType.Number, 0, 1);

				debugCmd.Parameters["FrameNo"].Value = frame;
				debugCmd.Parameters["Statement"].Value = statement;
				ExecuteEx();
				CheckStatus(debugCmd.Parameters["Status"]);
			}
			finally
			{
				MonitorExit();
			}
		}

		#endregion

		#region breakpoint
		public int SetBreakpoint(string unitName, string unitOwner, NameSpace nameSpace, LibunitType libunitType, int line)
		{
			MonitorEnter();
			try
			{
				DebugUtils.PrepareCommand(debugCmd, DebugSql.SetBreakpoint);
				debugCmd.Parameters["UnitName"].Value = unitName;
				debugCmd.Parameters["UnitOwner"].Value = unitOwner;
				debugCmd.Parameters["NameSpace"].Value = (int)nameSpace;
				debugCmd.Parameters["LibunitType"].Value = (int)libunitType;
				debugCmd.Parameters["LineNo"].Value = line;
				DebugUtils.TuneParams(debugCmd.Parameters, ParameterDirection.Output, 4, 1);
				DebugUtils.TuneParams(debugCmd.Parameters, ParameterDirection.Output, debugCmd.Parameters.Count - 1, 1);
				DebugUtils.TuneParams(debugCmd.Parameters, OracleDbType.Number, 2, 5);

				this.ExecuteEx();
				CheckStatus(debugCmd.Parameters["Status"]);
				return ((ExecuteStatus)debugCmd.Parameters["Status"].Value == ExecuteStatus.Success) ? 
					(int)debugCmd.Parameters["BreakpointNo"].Value :
					-1;
			}
			finally
			{
				MonitorExit();
			}
		}

		public void DeleteBreakpoint(int breakpointNo)
		{
			MonitorEnter();
			try
			{
				DebugUtils.PrepareCommand(debugCmd, DebugSql.DeleteBreakpoint);
				debugCmd.Parameters["Status"].OracleDbType = OracleDbType.Number;
				debugCmd.Parameters["Status"].Direction = ParameterDirection.Output;
				debugCmd.Parameters["BreakpointNo"].OracleDbType = OracleDbType.Number;
				debugCmd.Parameters["BreakpointNo"].Value = breakpointNo;

				this.ExecuteEx();
				CheckStatus(debugCmd.Parameters["Status"]);
			}
			finally
			{
				MonitorExit();
			}
		}
		#endregion
		
		#region Private methods

		/// <summary>
		/// The local lock wait becomes the argument times 2000 ms; for example, 3 becomes 6000. The
		/// raw value goes to the server only when ServerVersionNumber is above 80000. This call
		/// itself still waited with the previous value.
		/// </summary>
		public void SetTimeout(int timeout)
		{
			MonitorEnter();
			this.timeout = timeout * 2000;
			try
			{
				if (connectionSupport.ServerVersionNumber > 80000)
				{
					DebugUtils.PrepareCommand(debugCmd, DebugSql.SetTimeout);
					DebugUtils.TuneParams(debugCmd.Parameters, OracleDbType.Number, 0, 1);
					DebugUtils.TuneParams(debugCmd.Parameters, ParameterDirection.InputOutput, 0, 1);
					debugCmd.Parameters[0].Value = timeout;
					ExecuteEx();
				}
			}
			finally
			{
				MonitorExit();
			}
		}

		public void Ping()
		{
			if (connectionSupport.ServerVersionNumber > 80000)
			{
			   // Waits a fixed 8000 ms instead of the configured timeout; on failure it only
			   // traces and returns, instead of throwing busy as MonitorEnter does.
			   if(!Monitor.TryEnter(debugCmd, 8000))
			   {
					Tracer.WriteLine("Fail to ping target session");
					return;
			   }

				try
				{
					DebugUtils.PrepareCommand(debugCmd, DebugSql.Ping);
					ExecuteEx();
				}
				finally
				{
					MonitorExit();
				}
			}
		}

		/// <summary>
		/// Does not wait for the debugCmd lock before closing.
		/// </summary>
		public void Terminate()
		{
			if (debugConnection.State != ConnectionState.Closed)
				debugConnection.Close();
		}

		/// <summary>
		/// Every debugger statement passes through here, so its text is written to the SQL log
		/// before it runs.
		/// </summary>
		private void ExecuteEx()
		{
            QueryHelper.OutputTextToSqlLog(SqlType.Other, debugCmd.CommandText);
			debugCmd.ExecuteNonQuery();
		}


		private IDataReader ExecuteReaderEx()
		{
            QueryHelper.OutputTextToSqlLog(SqlType.Other, debugCmd.CommandText);
			return debugCmd.ExecuteReader();
		}

		/// <summary>
		/// DBNull means no status came back and is reported as an internal error. Success leaves
		/// the message empty and returns. Every other value picks a message, and a non-empty
		/// message is thrown as a DebugException.
		/// </summary>
		private void CheckStatus(OracleParameter statusParam)
		{
			if (statusParam.Value == DBNull.Value)
				throw new DebugException(OracleSR.DebugSession_InternalError);
			
			string message = string.Empty;
			switch ((ExecuteStatus)statusParam.Value)
			{
				case ExecuteStatus.ErrorTimeout: message = OracleSR.DebugSession_TimeoutError; break;
				case ExecuteStatus.ErrorCommunication: message = OracleSR.DebugSession_CommunicationError; break;
				case ExecuteStatus.ErrorProbeInvalid:
				case ExecuteStatus.ErrorException: message = OracleSR.DebugSession_ProbeError; break;
				case ExecuteStatus.ErrorNologon: message = OracleSR.DebugSession_LogonError; break;
				case ExecuteStatus.ErrorNoSuchObject: message = SR.NoObjectError; break;
				case ExecuteStatus.ErrorNullCollection: message = OracleSR.DebugSession_NullCollection; break;
				case ExecuteStatus.ErrorIllegalValue: message = OracleSR.DebugSession_IllegalValue; break;
				case ExecuteStatus.ErrorIllegalNull: message = OracleSR.DebugSession_IllegalNull; break;
				case ExecuteStatus.ErrorValueMalformed: message = OracleSR.DebugSession_ValueMalformed; break;
				case ExecuteStatus.ErrorNameIncomplete: message = OracleSR.DebugSession_NameIncomplete; break;

				case ExecuteStatus.ErrorIllegalLine: message = ErrorsRes.BreakpointIllegalPosition; break;
				case ExecuteStatus.ErrorIdleBreakpt: message = OracleSR.BreakpointIdle; break;	
				case ExecuteStatus.ErrorBadHandle: message = OracleSR.BreakpointBadHandle; break;
				case ExecuteStatus.ErrorNoDebugInfo: message = OracleSR.NoDebugInfo; break;
				case ExecuteStatus.ErrorNullValue: message = OracleSR.UndefinedValue; break;
				case ExecuteStatus.ErrorIndexedTable: message = OracleSR.ErrorIndexedTable; break;
				case ExecuteStatus.ErrorNoSuchBreakpt: message = OracleSR.ErrorNoBreakpoint; break;

				case ExecuteStatus.Success: break;
				case ExecuteStatus.ErrorBogusFrame: 
				case ExecuteStatus.ErrorUnknownType: 
				case ExecuteStatus.ErrorOther: 
				case ExecuteStatus.ErrorPbrun_mismatch: 
				case ExecuteStatus.ErrorNoRph: 
				case ExecuteStatus.ErrorStaleBreakpt: 
				case ExecuteStatus.ErrorUnimplemented: 
				case ExecuteStatus.ErrorIllegalIndex: 
				case ExecuteStatus.ErrorUpierr: 
				case ExecuteStatus.ErrorNoasync: 
				case ExecuteStatus.ErrorReinit: 
				case ExecuteStatus.ErrorUnrecognized: 
				case ExecuteStatus.ErrorSynch: 
				case ExecuteStatus.ErrorDeferred: 
				case ExecuteStatus.ErrorIncompatible: 
				// The listed codes share the default branch, so they get the same generic text as
				// any value outside the enum, formatted with both the number and the enum name.
				default: message = string.Format(OracleSR.DebugSession_UnknownError, statusParam.Value, (ExecuteStatus)statusParam.Value); break;
			}

			if(!message.Equals(string.Empty))
				throw new DebugException(message);
		}

		/// <summary>
		/// Waits up to timeout ms for the debugCmd lock and throws DebuggerBusy if it is still
		/// held; each success must be paired with MonitorExit in a finally.
		/// </summary>
		private void MonitorEnter()
		{
		   if(!Monitor.TryEnter(debugCmd, timeout))
				throw new DebugException(OracleSR.DebuggerBusy);
		}

		/// <summary>
		/// Monitor.Exit throws SynchronizationLockException if the calling thread does not hold the
		/// lock, so it must follow only a successful MonitorEnter or TryEnter.
		/// </summary>
		private void MonitorExit()
		{
			Monitor.Exit(debugCmd);
		}

		#endregion
	}
}
