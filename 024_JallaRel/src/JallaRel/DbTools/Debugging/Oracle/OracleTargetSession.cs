/*
 * Runs the code being debugged on its own unpooled Oracle connection, separate from the debugger
 * connection. Open must precede the calls that execute commands, Initialize returns the debug
 * session ID, and Prepare sets up targetCmd for Execute. Execute and DebugOff run targetCmd on a
 * new thread through ExecuteTargetCmd, which holds the lock on this while the command runs.
 * Outcomes come back through the ExecutionFailed and ExecutionFinished events, and IsExecuting
 * probes the same lock.
 */
using System;
using System.Data;
using System.Threading;

using JallaRel.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Data.Oracle;
using ParameterDirection = System.Data.ParameterDirection;

namespace JallaRel.DbTools.Debugging.Oracle
{
	internal class OracleTargetSession
	{
		/// <summary>
		/// Signature handed to OracleDebugEngine.Invoke so SetParameters can fill targetCmd's
		/// parameters; a false result stops preparation.
		/// </summary>
		private delegate bool SetParametersInvoker(OracleCommand command);

		#region Members

		private string targetSource;
		private LibunitType libunitType;

		private OracleDataConnectionSupport connectionSupport;
		private OracleConnection targetConnection;
		private OracleCommand targetCmd;
		private OracleCommand dbmsCmd;

		private ExecutionFinishedEventHandler execFinishedHandler;
		private ExecutionFinishedEventHandler execFailedHandler;

		/// <summary>
		/// Stays true unless DebugOff runs, and is reported in each ExecutionFinished raised by
		/// ExecuteTargetCmd.
		/// </summary>
		private bool isNormallyTerminated = true;
		#endregion

		#region Constructor

		public OracleTargetSession(OracleDataConnectionSupport connectionSupport, string targetSource, LibunitType libunitType)
		{
			this.connectionSupport = connectionSupport;
			this.targetSource = targetSource;
			this.libunitType = libunitType;

			targetConnection = (OracleConnection)connectionSupport.CreateIDbConnection();
			OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(targetConnection.ConnectionString);
			builder.Pooling = false;
			targetConnection.ConnectionString = builder.ToString();
			targetConnection.SetSessionless(false);
			targetCmd = new OracleCommandWrapper(string.Empty, targetConnection);
			// Zero removes the client-side command timeout, so a long-running or paused target is
			// not cut off.
			targetCmd.CommandTimeout = 0;
			dbmsCmd = targetConnection.CreateCommand();
		}

		public bool IsExecuting
		{
			get
			{
				// ExecuteTargetCmd holds this lock while running, so failing to get it within 1 ms
				// counts as executing, and a successful probe is released at once. The
				// Synchronized event accessors also lock this, so a probe can read true while a
				// handler is being added or removed.
				bool executing = !Monitor.TryEnter(this, 1);
				if (!executing) Monitor.Exit(this);
				return executing;
			}
		}
		#endregion

		#region Public methods

		public void Open()
		{
			if (targetConnection.State == ConnectionState.Closed)
			{
				targetConnection.Open();

				try
				{
					// Enables DBMS_OUTPUT with a 20000 buffer; any failure is only traced, so the
					// connection still stays open.
					if (connectionSupport.EnableDbmsOutput)
					{
						dbmsCmd.CommandText = "DBMS_OUTPUT.ENABLE";
						dbmsCmd.CommandType = System.Data.CommandType.StoredProcedure;
						OracleCommandBuilder.DeriveParameters(dbmsCmd);
						dbmsCmd.Parameters[0].Value = 20000;
						ExecuteEx(dbmsCmd);
					}
				}
				catch (Exception e)
				{
					Tracer.WriteException(e);
				}
			}
		}

		public string GetDbmsOutput()
		{
			string retStr = OracleDataConnectionSupport.GetDbmsOutput(targetConnection);
			if (retStr != null)
				return retStr;
			else
				return string.Empty;
		}

		public string Initialize(int timeout)
		{
			DebugUtils.PrepareCommand(dbmsCmd, DebugSql.PLSqlDebugTrue);
			ExecuteEx(dbmsCmd);

			// Servers below version number 80000 use InitDebug7. Parameter 1 receives the timeout,
			// and the ID comes back through Debug_Session_ID.
			DebugUtils.PrepareCommand(dbmsCmd, connectionSupport.ServerVersionNumber < 80000 ? DebugSql.InitDebug7 : DebugSql.InitDebug);
			OracleCommandBuilder.DeriveParameters(dbmsCmd);
			
			DebugUtils.TuneParams(dbmsCmd.Parameters, ParameterDirection.Output, 0, 1);
			DebugUtils.TuneParams(dbmsCmd.Parameters, OracleDbType.Number, 1, 0);

			dbmsCmd.Parameters[1].Value = timeout;
			ExecuteEx(dbmsCmd);
			return dbmsCmd.Parameters["Debug_Session_ID"].Value.ToString();
		}

		public void DebugOn()
		{
			OracleCommand debugCmd = targetConnection.CreateCommand();
			DebugUtils.PrepareCommand(debugCmd, DebugSql.DebugOn);
			ExecuteEx(debugCmd);
		}

		public void DebugOff()
		{
			// Set before the thread starts, so the ExecutionFinished raised after this run reports
			// an abnormal end.
			isNormallyTerminated = false;

			DebugUtils.PrepareCommand(targetCmd, DebugSql.DebugOff);

			System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(ExecuteTargetCmd));
			// The new thread copies the caller's cultures, so formatting and localised messages
			// match the calling thread.
			thread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			thread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			thread.Start();
		}

		public void Terminate()
		{
			try
			{
                if (targetConnection.State != ConnectionState.Closed)
                {
                    // Both commands are cancelled before the connection is aborted and closed. An
                    // OracleException with code 1013 is swallowed silently; others are traced and
                    // swallowed.
                    targetCmd.Cancel();
				    dbmsCmd.Cancel();
				    targetConnection.Abort();
					targetConnection.Close();
                }
			}
			catch (OracleException e)
			{
				if (e.Code != 1013)
					Tracer.WriteException(e);
			}

			targetConnection.ConnectionString.Replace("Pooling=false", "Pooling=true");
			// This reopen and close lies outside the try, so failures here reach the caller.
			targetConnection.Open();
			targetConnection.Close();
		}

		public bool Prepare()
		{
			// Procedures and functions are called by name as stored procedures; any other unit
			// type goes through PrepareCommand with the source text.
			switch (libunitType)
			{
				case LibunitType.Procedure:
				case LibunitType.Function:
					targetCmd.CommandType = System.Data.CommandType.StoredProcedure;
					targetCmd.CommandText = targetSource;		
					break;
				default:
					DebugUtils.PrepareCommand(targetCmd, targetSource);
					break;
			}
			OracleCommandBuilder.DeriveParameters(targetCmd);
			// When any input parameter exists, SetParameters is invoked through
			// OracleDebugEngine.Invoke. A false result raises ExecutionFinished with no command
			// and returns false.
			if (NeedsParameters(true))
			{
				if (!(bool)OracleDebugEngine.Invoke(new SetParametersInvoker(OracleDebugEngine.SetParameters), new object[]{targetCmd}))
				{
					execFinishedHandler(this, new TargetEventArgs(null, null, false));
					return false;
				}
			}
			return true;
		}

		public void Execute()
		{
			try
			{
				// Only a failure to start the thread is caught here; errors during execution are
				// reported from ExecuteTargetCmd.
				new System.Threading.Thread(new System.Threading.ThreadStart(ExecuteTargetCmd)).Start();
			}
			catch (Exception e)
			{
				execFailedHandler(this, new TargetEventArgs(e, targetCmd, false));	
			}
		}

		public void Commit()
		{
			if (targetConnection.State == System.Data.ConnectionState.Open)
				targetConnection.Commit();
		}

		public void ShowOutParameters()
		{
			// Shown only when some Output, InputOutput or ReturnValue parameter holds something
			// other than a cursor; the editor opens in after-execute mode.
			if (NeedsParameters(false))
			{
				ParametersControl paramControl =
					(ParametersControl) ServiceManager.Connections.CurrentConnection.ConnectionSupport.Factory.CreateObject(
						"ParametersEditor");
				paramControl.AfterExecute = true;

				ParametersForm paramForm = new ParametersForm(targetCmd.Parameters, paramControl);
				paramForm.ShowDialog(ServiceManager.MainWindow);
			}
		}
		#endregion

		#region Private methods

        void ExecuteEx(System.Data.IDbCommand command)
        {
            QueryHelper.OutputTextToSqlLog(SqlType.Other, command.CommandText);
            command.ExecuteNonQuery();
        }

		private void ExecuteTargetCmd()
		{
			// Held for the whole run so IsExecuting reports true, then released in finally before
			// ExecutionFinished, so handlers see the session idle. A failure raises
			// ExecutionFailed and then ExecutionFinished as well.
			Monitor.Enter(this);
			try
			{
				if (targetSource.Equals(string.Empty))
					throw (new Exception(OracleSR.TargetSession_EmptyCommand));

                ExecuteEx(targetCmd);
			}
			catch (Exception x)
			{
				execFailedHandler(this, new TargetEventArgs(x, targetCmd, false));	
			}
			finally
			{
				Monitor.Exit(this);
				execFinishedHandler (this, new TargetEventArgs (null, targetCmd, isNormallyTerminated));
			}
		}


		private bool NeedsParameters(bool input)
		{
			foreach (OracleParameter param in targetCmd.Parameters)
			{
				// Output-like directions count only when the value is not an OracleCursor, and
				// InputOutput counts in both modes; the first match returns true.
				if (!input && (param.Direction == ParameterDirection.Output || param.Direction == ParameterDirection.InputOutput ||
					param.Direction == ParameterDirection.ReturnValue) && !(param.Value is OracleCursor))
					return true;

				if (input && (param.Direction == ParameterDirection.Input || param.Direction == ParameterDirection.InputOutput))
					return true;
			}

			return false;
		}

		#endregion

		#region Events

		public event ExecutionFinishedEventHandler ExecutionFinished
		{
			// Synchronized instance accessors lock this, the object ExecuteTargetCmd holds, so
			// subscribing waits while a run is in progress.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				execFinishedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				execFinishedHandler -= value;
			}
		}

		public event ExecutionFinishedEventHandler ExecutionFailed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				execFailedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				execFailedHandler -= value;
			}
		}

		#endregion
	}
}
