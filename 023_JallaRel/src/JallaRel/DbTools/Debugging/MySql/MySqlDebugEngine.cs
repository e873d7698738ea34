/*
 * Runs MySQL stored-routine debugging for the host tools and manages the server-side cr_debug
 * schema that debugging needs. LaunchSuspended builds a MySqlDebugProgram and starts its
 * initialization asynchronously. ContinueFromSynchronizePoint waits for the previous step on
 * m_WaitDone before starting the next Continue, so steps run one at a time. The program reports
 * back through the On... methods, which raise the engine's events on the thread that owns the
 * marshal control global. Static helpers check the deployed schema version and live debug
 * sessions, deploy the schema from an embedded script, and collect routine parameters through a
 * dialog, remembering the last accepted set.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using JallaRel.MySql;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Debugging.MySql
{
   [GuidAttribute("AA5E492F-FF34-4f23-80DC-672C0180A5E6")]
   public class MySqlDebugEngine : IDebugEngine
   {
      //-----------------------------------------------------------------------------------
      // Private fields
      //-----------------------------------------------------------------------------------
      //
      //  Event handlers
      //
      public event DebugProgramEventHandler     ProgramBreak;
      public event DebugProgramEventHandler     ProgramLaunched;
      public event DebugProgramEventHandler     ProgramTerminated;
      public event DebugErrorEventHandler       EngineError;
      public event DebugErrorEventHandler       InterpreterError;
      public event DebugErrorEventHandler       UnhandledException;      
      //
      // Member variables
      //
      private DebugAsyncOperation fDebugAsyncOperation = new     DebugAsyncOperation();
      /// <summary>
      /// Carries the current Continue step; ContinueFromSynchronizePoint and Synchronize both wait
      /// on it, which keeps the steps serialized.
      /// </summary>
      private DebugAsyncOperation m_WaitDone = new     DebugAsyncOperation();
      private MySqlDebugProgram fDebugProgram;
      /// <summary>
      /// Set by LaunchSuspended; the termination and error notifications are raised only while it
      /// is true.
      /// </summary>
      private bool fEnabled;
      //
      // Last Parameters passed in
      //
      private static System.Data.IDbCommand fLastParameters;
      
      //-----------------------------------------------------------------------------------
      // Constructor(s)
      //-----------------------------------------------------------------------------------
      public MySqlDebugEngine()
      {
      }

      //-----------------------------------------------------------------------------------
      // Property
      //-----------------------------------------------------------------------------------
      public string Name
      { get { return MySqlSR.MySqlDE; } }
      
      public IDebugProgram Program
      { get { return fDebugProgram; }}

      /// <summary>
      /// Minimum value that cr_debug.GET_VERSION() must return for HasDebugEngine to accept the
      /// deployed schema.
      /// </summary>
      public static int Version
      { get { return 10022; }}

      //-----------------------------------------------------------------------------------
      // SetupUI
      //-----------------------------------------------------------------------------------
      public static void SetupUI(ICommandTarget commandTarget, string commandGroup)
      {
         // Adds a DeployEngine command to the debug menu bar. DeployDebugEngineHandler runs it,
         // and UpdateDeployDebugEngine decides whether it is enabled and visible.
         ICommandBar commandBar = ServiceManager.CommandBars[ConfigRes.DebugMenuBar];
         ICommand command = ServiceManager.Commands.AddCommand("DeployEngine", commandGroup, ConfigRes.CategoryDebug, MySqlSR.DeployDebugEngineCmdText, MySqlSR.DeployDebugEngineCmdTooltip, -1, false, false);

         commandBar.AddControl(command, true);
         commandTarget.RegisterCommandHandlers(command.Name, command.Group, 
            new CommandHandler(DeployDebugEngineHandler), new CommandHandler(UpdateDeployDebugEngine));
      }
      
      //-----------------------------------------------------------------------------------
      // Invoke
      //-----------------------------------------------------------------------------------
      public static object Invoke(System.Delegate function)
      {
         // Runs the delegate synchronously on the thread that owns the registered marshal control,
         // and blocks the caller until the delegate returns. Worker threads use this for UI work
         // such as the parameter dialog.
         Control marshalControl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
         return marshalControl.Invoke(function);
      }

      public static object Invoke(System.Delegate function, object[] parameters)
      {
         Control marshalControl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
         return marshalControl.Invoke(function, parameters);
      }

      //-----------------------------------------------------------------------------------
      // Program Controll
      //-----------------------------------------------------------------------------------
      public void LaunchSuspended(DebugTarget target)
      {
         // Fresh operation objects for each launch, so a finished or pending step from an earlier
         // program is not waited on.
         fDebugAsyncOperation = new DebugAsyncOperation();
         m_WaitDone = new DebugAsyncOperation();
         fDebugProgram = new MySqlDebugProgram(this, target);
         // Enabled before initialization starts, so errors raised during InitDebugProcess already
         // reach the listeners.
         fEnabled = true;

         // Initialization runs asynchronously; LaunchSuspended returns without waiting for it.
         fDebugAsyncOperation.Start(new DebugOperationDelegate(fDebugProgram.InitDebugProcess));   
      }

      public void ContinueFromSynchronizePoint()
      {
         // Blocks until the previous step has finished, then starts the next Continue on the same
         // operation object.
         m_WaitDone.WaitUntilDone();
         m_WaitDone.Start(new DebugOperationDelegate(fDebugProgram.Continue));   
      }

      public IBreakpoint CreateBreakpoint(BreakpointRequest request)
      {
         MySqlBreakpoint mySqlBp = new MySqlBreakpoint(request, this); 
         return mySqlBp;
      }

      public void Synchronize()
      {
         // Polls every 500 ms with no timeout, so the calling thread is held until the current
         // step completes.
         while (!m_WaitDone.IsDone)
         {
            System.Threading.Thread.Sleep(500);
         }
      }
      //-----------------------------------------------------------------------------------
      // Name: DestroyProgram - implements IDebugEngine
      //-----------------------------------------------------------------------------------
      public void DestroyProgram(IDebugProgram program)
      {
         // A program that has already terminated is left alone. Otherwise Terminate runs only if
         // the program allows it, and Destroy runs in either case.
         if (!fDebugProgram.Terminated)
         {
            if (fDebugProgram.CanTerminate)
               fDebugProgram.Terminate();

            fDebugProgram.Destroy();
         }
      }
      //-------------------------------------------------------------------------------
      // Breakpoints
      //-------------------------------------------------------------------------------
      public void BindBreakpoint(IBreakpoint breakpoint)
      {
         // The breakpoint is ignored when no program is running. It is also ignored when the
         // document moniker cannot be split using MySQL identifier quoting and the debugger does
         // not report that document as being debugged.
         if ((fDebugProgram == null) || 
             ((DocumentUtils.SplitMoniker(breakpoint.BreakpointRequest.Document, MySqlNameConverter.Instance.IdentQuote) == null) &&
             (!ServiceManager.Debugger.IsDocumentDebugging(breakpoint.BreakpointRequest.Document))))
            return;
         
         fDebugProgram.BindBreakpoint(breakpoint);
      }

      public void UnbindBreakpoint(IBreakpoint breakpoint)
      {
         if (fDebugProgram != null)
            fDebugProgram.UnbindBreakpoint(breakpoint);
      }
      //-------------------------------------------------------------------------------
      // CanDebugFunctions
      //-------------------------------------------------------------------------------
      public static bool CanDebugFunctions(IDataConnectionSupport support)
      {
         // Example: 50120 gives true; 50105 lies in 50100–50113 and gives false; 50040 gives true;
         // 50030 and 50100 give false.
         return (support.ServerVersionNumber > 50113 || (support.ServerVersionNumber < 50100 && support.ServerVersionNumber > 50030));
      }
      //-------------------------------------------------------------------------------
      // HasDebugEngine
      //-------------------------------------------------------------------------------
      public static bool HasDebugEngine(IDataConnectionSupport support)
      {
         System.Data.IDataReader debugReader = null;
         try
         {
            // Example: if GET_VERSION returns 10021 the result is false, and if it returns 10022
            // the result is true. If no row comes back the result is false.
            debugReader = QueryHelper.ExecuteReader(support, "SELECT cr_debug.GET_VERSION()");
            if (debugReader.Read())
            {
               return (debugReader.GetInt32(0) >= Version);
            }
            return false;
         }
         catch(JallaRel.MySql.MySqlException exception)
         {
            // Errors that the connection support classifies as fatal propagate. Any other MySQL
            // error is read as "no engine installed".
            if (support.IsFatalError(exception)) throw exception; 
            return false;
         }
         finally
         {
            if (debugReader != null && !debugReader.IsClosed)
               debugReader.Close();
         }
      }
      //-------------------------------------------------------------------------------
      // HasDebugSessions
      //-------------------------------------------------------------------------------
      public static bool HasDebugSessions(IDataConnectionSupport support)
      {
         // Collects the first column of every row of the process list, which is each live
         // connection's id.
         System.Data.IDataReader reader = QueryHelper.ExecuteReader(support, "SHOW FULL PROCESSLIST");
         ArrayList sessions = new ArrayList();
         try
         {
            if (reader != null && !reader.IsClosed)
            {
               while (reader.Read())
               {
                  sessions.Add(reader.GetInt32(0));
               }
            }
         }
         finally
         {
            if (reader != null && !reader.IsClosed)
               reader.Close();
         }
         try
         {
            // A session counts as active only when a proc_id registered in cr_debug.debuggings
            // matches a live connection id; rows for closed connections are ignored.
            reader = QueryHelper.ExecuteReader(support, "SELECT proc_id FROM cr_debug.debuggings");
            if (reader != null && !reader.IsClosed)
            {
               while (reader.Read())
               {
                  int processId = reader.GetInt32(0);
                  for (int i = 0; i < sessions.Count; i++) 
                  {
                     if (processId == (int)sessions[i])
                        return true;
                  }
               }
            }
         }
         catch(JallaRel.MySql.MySqlException e)
         {
            // These two codes fall through to return false, so a missing or out-of-date schema
            // counts as having no active sessions.
            if (e.Code != 1146 && e.Code != 1054) // Tables not found; Procs not synced
               throw;
         }
         finally
         {
            if (reader != null && !reader.IsClosed)
               reader.Close();
         }
         return false;
      }
      //-----------------------------------------------------------------------------------
      // Event notifications
      //-----------------------------------------------------------------------------------
      public void OnProgramLaunched(MySqlDebugProgram debugProgram)
      {
         // Launch is reported synchronously, whereas break and termination use BeginInvoke so the
         // program's thread does not wait for the handlers.
         Invoke(ProgramLaunched, new object[] {this, new DebugProgramEventArgs(debugProgram, BreakReasons.Enter)});
      }

      public void OnProgramBreak(MySqlDebugProgram debugProgram, BreakReasons breakReason, string message)
      {
         Control marshalControl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
         // Queued on the UI thread; the debugging thread continues without waiting for the break
         // handlers.
         marshalControl.BeginInvoke(ProgramBreak, new object[] {this, new DebugProgramEventArgs(debugProgram, breakReason, message)});
      }

      public void OnProgramTerminated(MySqlDebugProgram debugProgram)
      {
         // Cleared before anything else, so later BindBreakpoint and UnbindBreakpoint calls skip
         // the finished program even when no event is raised.
         fDebugProgram = null;
         if(this.fEnabled)
         {
            Control marshalControl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
            marshalControl.BeginInvoke(ProgramTerminated, new object[] {this, new DebugProgramEventArgs(debugProgram, BreakReasons.Enter)});
         }
      }
      /// <summary>
      /// Error notifications run synchronously on the UI thread and are dropped unless the engine
      /// is enabled.
      /// </summary>
      public void OnInterpreterError(MySqlDebugProgram debugProgram, System.Exception exception, IDebugDocument debugDocument)
      {
         if(fEnabled)
            Invoke(InterpreterError, new object[] {this, new DebugErrorEventArgs(exception, debugDocument)});
      }

      public void OnEngineError(MySqlDebugProgram debugProgram, System.Exception exception)
      {
         if(fEnabled)
            Invoke(EngineError, new object[] {this, new DebugErrorEventArgs(exception)});
      }

      public void OnException(MySqlDebugProgram debugProgram, System.Exception exception, IDebugDocument debugDocument)
      {
         if(fEnabled)
            Invoke(UnhandledException, new object[] {this, new DebugErrorEventArgs(exception)});
      }

      //-----------------------------------------------------------------------------------
      // Parameters
      //-----------------------------------------------------------------------------------
      public static bool SetParameters(MySqlCommand command)
      {
         // When the same routine is prepared again, its parameters are replaced by clones of the
         // last accepted ones. Output and return values are cleared so earlier results do not show
         // up as inputs. Parameters are matched by index.
         if (fLastParameters != null && fLastParameters.CommandText.Equals(command.CommandText)) 
         {
            command.Parameters.Clear();
            for (int i=0; i< fLastParameters.Parameters.Count; i++)
            {
               command.Parameters.Add(((ICloneable)((IList)fLastParameters.Parameters)[i]).Clone());
               if (command.Parameters[i].Direction == ParameterDirection.Output || command.Parameters[i].Direction == ParameterDirection.ReturnValue)
                  command.Parameters[i].Value = null;
            }
         }
            
         // The editor comes from the current connection's factory. The collection is locked, so
         // the user can change values but cannot add or remove parameters.
         ParametersControl pc = (ParametersControl)ServiceManager.Connections.CurrentConnection.ConnectionSupport.Factory.CreateObject("ParametersEditor");
         pc.EditableCollection    = false;
         pc.Connection            = command.Connection;
         ParametersForm paramForm = new ParametersForm(command.Parameters, pc);
         bool result = paramForm.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK;
         // Only an OK stores a clone of the command; cancelling keeps the previously remembered
         // set.
         if (result) 
            fLastParameters = (System.Data.IDbCommand)command.Clone();
         return result;
      }
      //-----------------------------------------------------------------------------------
      // DeployDebugEngine
      //-----------------------------------------------------------------------------------
      public static bool DeployDebugEngine(bool abortOperation)
      {
         IDataConnectionSupport conn = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
         // Deployment is refused while any live connection is registered as debugging.
         // OperationAbortedException is also what the Cancel button produces.
         if (HasDebugSessions(conn)) throw new OperationAbortedException();
         bool hasEngine              = HasDebugEngine(conn);
         string message              = (hasEngine) ? MySqlSR.DebugEngineUpdate: MySqlSR.DeployDebugEngine;
         
         // The Cancel button is offered only when abortOperation is true.
         string[] buttons            = (!abortOperation) ? new string[] {GlossaryRes.YesButton, GlossaryRes.NoButton} :
                                           new string[] {GlossaryRes.YesButton, GlossaryRes.NoButton, SR.CancelButton}; 
            
         // The result is the index of the chosen button: 0 for Yes, 1 for No, 2 for Cancel.
         switch (ServiceManager.Messages.ShowCustomMessage(ServiceManager.MainWindow, message, Application.SafeTopLevelCaptionFormat, buttons, (hasEngine) ? 1 : 0, 1, MessageBoxIcon.Question))
         {
            case 0:   
                  // Remove ANSI_QUOTE if its available
                  // It is a bug in mysql that it allows stored procedures to be declared 
                  // with ANSI_QUOTE setting then you would need to have ANSI_SQL settings 
                  // on your client to run the debugger on it.
                  System.Data.IDataReader reader = null;
                  string sql_mode = string.Empty;
                  try
                  {
                     reader = QueryHelper.ExecuteReader(conn, "SELECT @@sql_mode");
                     if (reader.Read())
                     {
                        sql_mode = reader[0].ToString();
                     }
                  }
                  finally
                  {
                     if (reader != null && !reader.IsClosed) reader.Close();
                  }                  
                  // The mode is cleared only if one was set; the saved value is put back after the
                  // script runs.
                  if (sql_mode != string.Empty)
                  {
                     conn.ExecuteNonQuery("SET @@sql_mode=''");
                  }
                  
                  // The schema script is an embedded resource, read in full and sent as one
                  // ExecuteNonQuery.
                  StreamReader sqlScript = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Debugging.MySql.DebuggingSchema.sql"));
                  string commandString = sqlScript.ReadToEnd();
                  sqlScript.Close();
                              
                  try
                  {
                     conn.ExecuteNonQuery(commandString);
                  }
                  finally
                  {
                     if (sql_mode != string.Empty)
                     {
                        // The mode is restored even if the script throws.
                        conn.ExecuteNonQuery(string.Format("SET sql_mode='{0}'", sql_mode));
                     }
                  }
   
                  return true;

            case 2:  throw new OperationAbortedException();
            case 1:
            // No, and any unexpected index, returns false without deploying anything.
            default: return false;
         }                       
      }    
      
      //-----------------------------------------------------------------------------------
      // Event Handlers     
      //-----------------------------------------------------------------------------------
      private static void DeployDebugEngineHandler(ICommand command, ref CommandStatus commandStatus)      
      {
         try 
         {
            // Called with false, so there is no Cancel button; any OperationAbortedException here
            // comes from the active-session check.
            if (DeployDebugEngine(false)) 
               ServiceManager.Messages.ShowMessage(ServiceManager.MainWindow, MySqlSR.DeployDebugSuccess);
         }
         catch(OperationAbortedException)
         {
            ServiceManager.Messages.ShowError(ServiceManager.MainWindow, MySqlSR.DeployDebugEngineRestrict);
         }
      }
      //-------------------------------------------------------------------------------
      // Update commands
      //-------------------------------------------------------------------------------
      private static void UpdateDeployDebugEngine(ICommand command, ref CommandStatus commandStatus)
      {
         bool enable = false;
         IDataConnection currentConn = ServiceManager.Connections.CurrentConnection;
         // Shown and enabled only for a valid, open MySQL connection that supports stored
         // procedures. If the debugger service is loaded, it is also required that no debug
         // session is running.
         if (currentConn != null && currentConn.IsValid && currentConn.IsOpen)
         {
            MySqlDataConnectionSupport conn = currentConn.ConnectionSupport as MySqlDataConnectionSupport;
            enable = conn != null && conn.IsSupported("SupportsStoredProcs");            
            if (enable && ServiceManager.IsServiceLoaded(typeof(IDebuggerService)))
               enable = !ServiceManager.Debugger.HasDebugSession;
         }
         command.Enabled = command.Visible = enable;
      }
   }
}
