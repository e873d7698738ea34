/*
 * Runs one stored routine on a dedicated non-pooled MySQL connection and reports the result sets
 * it returns. Callers open the session, call Initialize to switch on cr_debug debugging and get
 * its id, and call Prepare to derive parameters and ask the user for inputs. Execute then runs the
 * routine on a new thread and reports through ExecutionFailed and ExecutionFinished. The object's
 * own monitor is held for the whole run. IsExecuting and Terminate probe that monitor: if the
 * connection is busy, Terminate kills it from a second connection instead of closing it.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;

using JallaRel.MySql;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Debugging.MySql
{
   internal class MySqlTargetSession
   {
      /// <summary>
      /// Holds the routine name, which is used as the stored-procedure command text.
      /// </summary>
      private string               fCommandText;
      private UnitType             fUnitType;
      private MySqlDataConnectionSupport fConnectionSupport;
      private MySqlConnection      fConnection;
      private MySqlCommand         fStatementCommand;
      /// <summary>
      /// Used for setup calls such as isolation level, USE, DEBUG_ON and DEBUG_OFF, keeping
      /// fStatementCommand free for the routine.
      /// </summary>
      private MySqlCommand         fInternalCommand;
      private ExecutionFinishedEventHandler fExecutionFinishedEventHandler;
      private ExecutionFinishedEventHandler fExecutionFailedEventHandler;
      
      private delegate bool SetParametersInvoker(MySqlCommand command);
      
      public MySqlTargetSession(MySqlDataConnectionSupport connectionSupport, string unitName, UnitType unitType)
      {
         fConnectionSupport = connectionSupport;
         fCommandText     = unitName;
         fUnitType        = unitType;
         
         fConnection = (MySqlConnection)connectionSupport.CreateIDbConnection();
         MySqlConnectionStringBuilder cs = new MySqlConnectionStringBuilder(fConnection.ConnectionString);
         // With pooling off, Close ends the server connection instead of returning it to a pool,
         // and Kill targets a connection no other code reuses.
         cs["Pooling"] = false;
         fConnection.ConnectionString = cs.ToString();

         fStatementCommand             = fConnection.CreateCommand();
         // A timeout of 0 means no limit, so a run halted at breakpoints is not cut off.
         fStatementCommand.CommandTimeout = 0;
         
         fInternalCommand              = fConnection.CreateCommand();
         // ParameterCheck (the tools' name for the provider's AutoDeriveParameters) is left off: the calls below
         // derive their parameters themselves, and a second derivation would add them twice.
      }
      //-----------------------------------------------------------------------------------
      // Property
      //-----------------------------------------------------------------------------------

      public bool IsExecuting
      {
         get
         {
            // Waits at most 1 ms. The monitor is reentrant, so on the thread that holds it this
            // reports false.
            bool bExecuting = !System.Threading.Monitor.TryEnter(this, 1);
            
            if (!bExecuting)
               System.Threading.Monitor.Exit(this);
               
            return bExecuting;
         }
      }

      public void Open()
      {
         if (fConnection.State == ConnectionState.Closed)
            fConnection.Open();
         
         // Runs on every Open, including when the connection was already open.
         fInternalCommand.CommandText = "SET SESSION TRANSACTION ISOLATION LEVEL READ UNCOMMITTED";   
         fInternalCommand.ExecuteNonQuery();
      }
      
      //-----------------------------------------------------------------------------------
      // Debug
      //-----------------------------------------------------------------------------------
      public int Initialize()
      {
         // Switches the connection's default database to cr_debug before DEBUG_ON is called.
         fInternalCommand.CommandText = "USE cr_debug";
         fInternalCommand.ExecuteNonQuery();
         
         fInternalCommand.Parameters.Clear();
         fInternalCommand.CommandType = CommandType.StoredProcedure;
         fInternalCommand.CommandText = "cr_debug.DEBUG_ON";
         // Deriving the parameters gives DEBUG_ON its parameter list, so the value read below is
         // filled in by the call.
         fInternalCommand.DeriveParameters(fInternalCommand.CommandText);
         fInternalCommand.ExecuteNonQuery();

         // Returns the first parameter's value; the cast throws if that value is not a boxed int.
         return (int)fInternalCommand.Parameters[0].Value;
      }

      // Called on the statement's thread after the run, while the program may already end (DEBUG_OFF lets it): it holds
      // the lock ExecuteStatement holds, so Terminate finds the connection busy and doesn't close it under the call.
      [MethodImpl(MethodImplOptions.Synchronized)]
      public void DebugOff()
      {
         // The command type is still StoredProcedure from Initialize, which DEBUG_OFF relies on.
         fInternalCommand.Parameters.Clear();
         fInternalCommand.CommandText = "cr_debug.DEBUG_OFF";
         fInternalCommand.ExecuteNonQuery();
      }
      
      public void Terminate()
      {
         bool locked = false;
         try
         {
            // Returns at once. It fails when ExecuteStatement or DebugOff holds the monitor on
            // another thread.
            locked = Monitor.TryEnter(this);
            if (locked)
            {
               if (fConnection.State != ConnectionState.Closed)
                  fConnection.Close();
            }
            else
            {
               // The busy connection cannot run commands itself, so a clone with the same settings
               // opens and issues the kill.
               MySqlConnection conn = (MySqlConnection)fConnection.Clone();
               conn.Open();
               conn.Kill(fConnection);   // Connection blocked, we kill it
               conn.Close();
            }
         }
         finally
         {
            if (locked)
               System.Threading.Monitor.Exit(this);
         }
      }      

      //-----------------------------------------------------------------------------------
      // Executability
      //-----------------------------------------------------------------------------------
      public bool Prepare()
      { 
         fStatementCommand.CommandType = CommandType.StoredProcedure;
         fStatementCommand.CommandText = fCommandText;
         // deriving parameters
         fStatementCommand.DeriveParameters(fStatementCommand.CommandText);
         // A dialog is shown on the UI thread only when there are Input or InputOutput parameters.
         // If the user cancels, ExecutionFinished fires with empty arguments and Prepare returns
         // false.
         if (HasInputParameters(true))
         {
            SetParametersInvoker fun = new SetParametersInvoker(MySqlDebugEngine.SetParameters);
            if (!(bool)MySqlDebugEngine.Invoke(fun, new object[]{fStatementCommand}))
            {
               fExecutionFinishedEventHandler(this, new TargetEventArgs(null, null, null, false, false));
               return false;
            }
         }

         return true;
      }
      //-----------------------------------------------------------------------------------
      // Execution
      //-----------------------------------------------------------------------------------
      public void Execute() 
      {
         try
         {
            // Each execution gets its own thread with the application's culture. A failure to
            // start the thread is reported through ExecutionFailed.
            Thread thread = new Thread(new ThreadStart(ExecuteStatement));
            thread.CurrentCulture   = ServiceManager.CultureInfo;
            thread.CurrentUICulture = ServiceManager.CultureInfo;
            thread.Start();
         }
         catch(Exception exception)
         {
            fExecutionFailedEventHandler(this, new TargetEventArgs(exception, fStatementCommand, null, false));
         }
      }
      //-----------------------------------------------------------------------------------
      // Commit
      //-----------------------------------------------------------------------------------
      public void Commit()
      {
         if (fConnection.State == ConnectionState.Open)
            fConnection.CommitTransaction();
      }
      
      private void ExecuteStatement()
      {
         // Held for the whole run and released just before ExecutionFinished is raised.
         System.Threading.Monitor.Enter(this);
         DataSet tables = null;
         MySqlDataReader dataReader = null;
         try
         {
            if (fCommandText == String.Empty)
            {
               throw new Exception(MySqlSR.TargetSession_EmptyCommand);
            }

            dataReader = fStatementCommand.ExecuteReader();
            // Each pass builds one table from the reader until the reader is closed. The first
            // table gets a select command that wraps the routine name, and later tables reuse it.
            if (dataReader != null && dataReader.FieldCount > 0)
            {
               tables = fConnectionSupport.CreateDataSet();
               while (!dataReader.IsClosed)
               {
                  IDbDataTableWrapper tableWrapper = fConnectionSupport.CreateDataTable();
                  if (tables.Tables.Count == 0) 
                  {
                     tableWrapper.SelectCommand = new MySqlCommandWrapper(fStatementCommand.CommandText, null);
                     ((IDbCommand)tableWrapper.SelectCommand).CommandType = CommandType.StoredProcedure;
                  }
                  else 
                     tableWrapper.SelectCommand = ((IDbDataTableWrapper)tables.Tables[0]).SelectCommand;
                                 
                  tableWrapper.Open(dataReader);
                  tableWrapper.Fill();
                  tables.Tables.Add((DataTable)tableWrapper);
               }
            }
         }
         catch(Exception exception)
         {
            // A failure is reported here, but the finally block still raises ExecutionFinished, so
            // a failed run raises both events in that order.
            fExecutionFailedEventHandler(this, new TargetEventArgs(exception, fStatementCommand, null, false));
         }
         finally
         {
            try
            {
               if (dataReader != null && !dataReader.IsClosed)
                  dataReader.Close();
            }
            catch(Exception exception)
            {
               fExecutionFailedEventHandler(this, new TargetEventArgs(exception, fStatementCommand, null, false));
            }
            // Released before ExecutionFinished so its handlers can call DebugOff or Terminate
            // without finding the session busy.
            System.Threading.Monitor.Exit(this);
            fExecutionFinishedEventHandler(this, new TargetEventArgs(null, fStatementCommand, tables, true));
         }
      }

     
      //-----------------------------------------------------------------------------------
      // Result
      //-----------------------------------------------------------------------------------
      public void ShowOutParameters()
      {
         if (fUnitType == UnitType.Function || fUnitType == UnitType.Procedure)
         {
            // With false, this checks for Output, InputOutput or ReturnValue parameters, so the
            // dialog is shown only when there are results to display.
            if (HasInputParameters(false)) 
            {
               ParametersControl pc = (ParametersControl)ServiceManager.Connections.CurrentConnection.ConnectionSupport.Factory.CreateObject("ParametersEditor");
               pc.AfterExecute          = true;
               pc.EditableCollection    = false;
               ParametersForm paramForm = new ParametersForm(fStatementCommand.Parameters, pc);
               paramForm.ShowDialog(ServiceManager.MainWindow);
            }
         }
      }
      
      /// <summary>
      /// With true, it looks for Input or InputOutput parameters. It returns on the first match and
      /// returns false for an empty collection.
      /// </summary>
      private bool HasInputParameters(bool inputParameters)
      {
         foreach(MySqlParameter p in fStatementCommand.Parameters)
         {
            if (!inputParameters) 
            {
               if (p.Direction == ParameterDirection.Output || p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.ReturnValue)
                  return true;
            }
            if (inputParameters) 
            {
               if (p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput)
                  return true;
            }
         }
         return false;
      }
      
      //-----------------------------------------------------------------------------------
      // Events
      //-----------------------------------------------------------------------------------
      public event ExecutionFinishedEventHandler ExecutionFinished
      {
         // Synchronized instance accessors lock this same object, so adding or removing a handler
         // waits while a statement is running.
         [MethodImpl(MethodImplOptions.Synchronized)]
         add    {fExecutionFinishedEventHandler += value;   }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove {fExecutionFinishedEventHandler -= value;   }   
      }
      
      public event ExecutionFinishedEventHandler ExecutionFailed
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add    {fExecutionFailedEventHandler += value;   }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove {fExecutionFailedEventHandler -= value;   }   
      }
   }   
}
