using System;
using System.Collections;
using System.Data;
using System.Drawing;

using JallaRel.MySql;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Debugging.MySql
{
   internal delegate void ExecutionFinishedEventHandler(object sender, TargetEventArgs e);

   /// <summary>
   /// How the run of the target routine ended: its error, its command and result tables.
   /// </summary>
   internal class TargetEventArgs
   {
      private Exception exception;
      private MySqlCommand executedCommand;
      private DataSet tables;
      private bool executed;
      private bool started;

      public TargetEventArgs(Exception exception, MySqlCommand executedCommand, DataSet tables, bool executed)
         : this(exception, executedCommand, tables, executed, true)
      {
      }

      public TargetEventArgs(Exception exception, MySqlCommand executedCommand, DataSet tables, bool executed, bool started)
      {
         this.exception = exception;
         this.executedCommand = executedCommand;
         this.tables = tables;
         this.executed = executed;
         this.started = started;
      }

      public Exception Exception { get { return exception; } }
      public MySqlCommand ExecutedCommand { get { return executedCommand; } }
      public DataSet Tables { get { return tables; } }
      public bool Executed { get { return executed; } }
      public bool Started { get { return started; } }
   }

   /// <summary>
   /// A stored routine run under the debugger. The routine runs on the target session's connection and, compiled
   /// for debug, calls cr_debug.TRACE before each statement; TRACE waits there while the program is in break. The
   /// program drives it from a control connection of its own attached to the same debug session: CONTINUE lets the
   /// routine go on with a kind of step, SYNCHRONIZE waits until it stops again or ends; the call stack, the watch
   /// values and the breakpoints are the cr_debug tables.
   /// </summary>
   public class MySqlDebugProgram : IDebugProgram
   {
      // The state SYNCHRONIZE answers.
      private const int StateRunning = 0;
      private const int StateBreak = 1;
      private const int StateEnded = 2;

      private MySqlDebugEngine debugEngine;
      private DebugTarget target;
      private MySqlProcedure routine;
      private MySqlDataConnectionSupport connectionSupport;
      private MySqlTargetSession targetSession;
      private MySqlConnection control;
      private int debugId;

      private ArrayList callStack = new ArrayList();
      private ArrayList breakpoints = new ArrayList();
      private StepKind stepKind = StepKind.StepInto;

      private bool started;
      private volatile bool running;
      private volatile bool terminated;
      private volatile bool finished;
      private Exception targetError;

      public MySqlDebugProgram(MySqlDebugEngine debugEngine, DebugTarget target)
      {
         this.debugEngine = debugEngine;
         this.target = target;
      }

      public IList CallStack
      {
         get { return callStack; }
      }

      public bool CanTerminate
      {
         get { return true; }
      }

      /// <summary>
      /// The routine can't be stopped from outside while it runs: only a TRACE call stops it.
      /// </summary>
      public bool CanBreak
      {
         get { return false; }
      }

      public IDebugEngine DebugEngine
      {
         get { return debugEngine; }
      }

      public bool Terminated
      {
         get { return finished; }
      }

      /// <summary>
      /// Opens the target session in debug mode (DEBUG_ON gives the debug session's id), attaches the control
      /// connection to it and reports the program launched.
      /// </summary>
      public void InitDebugProcess()
      {
         if (target.TargetType != DebugTargetType.ExistingObject)
            throw new NotImplementedException();

         try
         {
            routine = (MySqlProcedure)target.TargetData;
            connectionSupport = (MySqlDataConnectionSupport)routine.ConnectionSupport;
            targetSession = new MySqlTargetSession(connectionSupport, routine.FullName,
               routine.IsFunction ? UnitType.Function : UnitType.Procedure);
            targetSession.ExecutionFailed += new ExecutionFinishedEventHandler(TargetSession_ExecutionFailed);
            targetSession.ExecutionFinished += new ExecutionFinishedEventHandler(TargetSession_ExecutionFinished);
            targetSession.Open();
            debugId = targetSession.Initialize();

            control = (MySqlConnection)connectionSupport.CreateIDbConnection();
            MySqlConnectionStringBuilder cs = new MySqlConnectionStringBuilder(control.ConnectionString);
            cs["Pooling"] = false;
            control.ConnectionString = cs.ToString();
            control.Open();
            // The routine's rows in the cr_debug tables may still be uncommitted (a routine inside a statement).
            Execute("SET SESSION TRANSACTION ISOLATION LEVEL READ UNCOMMITTED", CommandType.Text);
            Execute(DebugSql.AttachSession, CommandType.StoredProcedure, "debug_id", debugId);
            // SYNCHRONIZE waits at most this many seconds, so the control connection is free now and then.
            Execute(DebugSql.SetTimeout, CommandType.Text, "timeout", 1);
         }
         catch (Exception e)
         {
            debugEngine.OnEngineError(this, e);
            Finish();
            return;
         }
         debugEngine.OnProgramLaunched(this);
      }

      /// <summary>
      /// Lets the routine go on with the step kind last given (the first call runs it), then waits until it
      /// stops at a statement or ends.
      /// </summary>
      public void Continue()
      {
         if (terminated || finished)
            return;
         running = true;
         int state = StateEnded;
         try
         {
            Execute(DebugSql.Continue, CommandType.StoredProcedure, "step_kind", (int)stepKind);
            if (!started)
            {
               started = true;
               if (!targetSession.Prepare())
                  return;
               targetSession.Execute();
            }
            do
               state = Synchronize();
            while (state == StateRunning && !terminated);

            if (state == StateBreak && !terminated)
            {
               ReadCallStack();
               debugEngine.OnProgramBreak(this, BreakReason(), string.Empty);
            }
         }
         catch (Exception e)
         {
            if (!terminated)
               debugEngine.OnEngineError(this, e);
            state = StateEnded;
         }
         finally
         {
            running = false;
            if (state != StateBreak || terminated)
               Finish();
         }
      }

      public void Continue(StepKind stepKind)
      {
         // Only records the step kind; Continue() lets the routine go on with it.
         this.stepKind = stepKind;
      }

      public void CauseBreak()
      {
      }

      /// <summary>
      /// Stops the routine: a routine waiting at a statement has its session killed, which ends its run.
      /// </summary>
      public void Terminate()
      {
         if (finished)
            return;
         terminated = true;
         if (targetSession != null && targetSession.IsExecuting)
            targetSession.Terminate();
         else if (!running)
            Finish();
      }

      public void Destroy()
      {
         Terminate();
      }

      //-----------------------------------------------------------------------------------
      // Breakpoints
      //-----------------------------------------------------------------------------------
      public void BindBreakpoint(IBreakpoint breakpoint)
      {
         // The debugger binds its breakpoints again at every break; one bound here stays as it is.
         if (breakpoints.Contains(breakpoint))
            return;
         MySqlBreakpoint mySqlBreakpoint = (MySqlBreakpoint)breakpoint;
         string[] moniker = DocumentUtils.SplitMoniker(breakpoint.BreakpointRequest.Document, MySqlNameConverter.Instance.IdentQuote);
         if (moniker == null)
            throw new DebugException(ErrorsRes.BreakpointIllegalPosition);
         string[] name = SplitName(moniker[1]);
         MySqlCommand command = CreateCommand(DebugSql.SetBreakpoint, CommandType.StoredProcedure);
         command.Parameters.Add("db_name", name[0]);
         command.Parameters.Add("routine_name", name[1]);
         command.Parameters.Add("line_no", breakpoint.Position.Y);
         lock (control)
            mySqlBreakpoint.BreakpointNo = Convert.ToInt32(command.ExecuteScalar());
         breakpoints.Add(breakpoint);
      }

      public void UnbindBreakpoint(IBreakpoint breakpoint)
      {
         breakpoints.Remove(breakpoint);
         if (!finished)
            Execute(DebugSql.DeleteBreakpoint, CommandType.Text, "Id", ((MySqlBreakpoint)breakpoint).BreakpointNo);
      }

      //-----------------------------------------------------------------------------------
      // Stack frames
      //-----------------------------------------------------------------------------------
      /// <summary>
      /// The value a routine of the stack last gave a variable (UPDATE_WATCH after the statements that set it).
      /// </summary>
      internal object GetValue(int depth, string name)
      {
         MySqlCommand command = CreateCommand(DebugSql.GetValue, CommandType.Text);
         command.Parameters.Add("Depth", depth);
         command.Parameters.Add("Name", name);
         lock (control)
         {
            using (IDataReader reader = command.ExecuteReader())
            {
               if (!reader.Read())
                  throw new DebugException(string.Format(MySqlSR.DebugUnknownVariable, name));
               return reader.GetValue(0);
            }
         }
      }

      private void ReadCallStack()
      {
         ArrayList frames = new ArrayList();
         lock (control)
         {
            using (IDataReader reader = CreateCommand(DebugSql.ShowCallStack, CommandType.Text).ExecuteReader())
            {
               while (reader.Read())
               {
                  string db = Convert.ToString(reader["db_name"]);
                  string name = Convert.ToString(reader["routine_name"]);
                  UnitType type = (UnitType)Convert.ToInt32(reader["routine_type"]);
                  MySqlProcedure frameRoutine = routine;
                  if (string.Compare(db, routine.Owner, true) != 0 || string.Compare(name, routine.Name, true) != 0)
                     frameRoutine = (type == UnitType.Function) ? new MySqlFunction(name, db, connectionSupport) :
                        new MySqlProcedure(name, db, false, connectionSupport);
                  // TRACE gets a statement's start and end; at the routine's end the two come the other way round.
                  Point start = new Point(Convert.ToInt32(reader["col_from"]), Convert.ToInt32(reader["line_from"]));
                  Point end = new Point(Convert.ToInt32(reader["col_to"]), Convert.ToInt32(reader["line_to"]));
                  if (end.Y < start.Y || (end.Y == start.Y && end.X < start.X))
                  {
                     Point p = start;
                     start = end;
                     end = p;
                  }
                  frames.Add(new MySqlStackFrame(this, Convert.ToInt32(reader["stack_depth"]),
                     DocumentUtils.GenerateObjectMoniker(frameRoutine), frameRoutine.FullName,
                     new Rectangle(start, new Size(Math.Abs(end.X - start.X), end.Y - start.Y))));
               }
            }
         }
         callStack.Clear();
         callStack.AddRange(frames);
      }

      /// <summary>
      /// A stop at a line of the top frame's routine where a breakpoint is bound is a breakpoint's.
      /// </summary>
      private BreakReasons BreakReason()
      {
         if (callStack.Count > 0)
         {
            MySqlStackFrame top = (MySqlStackFrame)callStack[0];
            foreach (IBreakpoint breakpoint in breakpoints)
               if (breakpoint.Enabled && DocumentUtils.CompareMonikers(breakpoint.BreakpointRequest.Document, top.DocumentContext.Document) &&
                  breakpoint.Position.Y == top.DocumentContext.StatementRange.Y)
                  return BreakReasons.Breakpoint;
         }
         return BreakReasons.Line;
      }

      //-----------------------------------------------------------------------------------
      // Control connection
      //-----------------------------------------------------------------------------------
      private int Synchronize()
      {
         lock (control)
            return Convert.ToInt32(CreateCommand(DebugSql.Synchronize, CommandType.StoredProcedure).ExecuteScalar());
      }

      private MySqlCommand CreateCommand(string sql, CommandType commandType)
      {
         MySqlCommand command = control.CreateCommand();
         command.CommandText = sql;
         command.CommandType = commandType;
         command.CommandTimeout = 0;
         return command;
      }

      private void Execute(string sql, CommandType commandType, params object[] parameters)
      {
         MySqlCommand command = CreateCommand(sql, commandType);
         for (int i = 0; i < parameters.Length; i += 2)
            command.Parameters.Add((string)parameters[i], parameters[i + 1]);
         lock (control)
            command.ExecuteNonQuery();
      }

      /// <summary>
      /// Splits a routine's full name ("db"."name", in the server's quotes) into its database and name.
      /// </summary>
      private static string[] SplitName(string fullName)
      {
         MySqlNameConverter converter = MySqlNameConverter.Instance;
         char quote = converter.IdentQuote;
         bool quoted = false;
         for (int i = 0; i < fullName.Length; i++)
         {
            if (fullName[i] == quote)
               quoted = !quoted;
            else if (fullName[i] == '.' && !quoted)
               return new string[] { converter.ClearQuotes(fullName.Substring(0, i)), converter.ClearQuotes(fullName.Substring(i + 1)) };
         }
         return new string[] { null, converter.ClearQuotes(fullName) };
      }

      //-----------------------------------------------------------------------------------
      // End of the run
      //-----------------------------------------------------------------------------------
      private void TargetSession_ExecutionFailed(object sender, TargetEventArgs e)
      {
         if (!terminated)
            targetError = e.Exception;
      }

      /// <summary>
      /// The routine's run is over: its debug session ends (SYNCHRONIZE then answers that it ended). With no
      /// Continue waiting for that, the program ends here.
      /// </summary>
      private void TargetSession_ExecutionFinished(object sender, TargetEventArgs e)
      {
         if (!terminated && e.Started)
         {
            try
            {
               targetSession.DebugOff();
            }
            catch (Exception)
            {
            }
         }
         if (!running)
            Finish();
      }

      private void Finish()
      {
         lock (callStack)
         {
            if (finished)
               return;
            finished = true;
         }
         try
         {
            if (control != null && control.State == ConnectionState.Open)
            {
               Execute(DebugSql.DetachSession, CommandType.StoredProcedure);
               control.Close();
            }
         }
         catch (Exception)
         {
         }
         if (targetSession != null)
         {
            targetSession.Terminate();
            if (targetError != null)
               debugEngine.OnInterpreterError(this, targetError, null);
            else if (started && !terminated)
               MySqlDebugEngine.Invoke(new NotifyHandler(targetSession.ShowOutParameters));
         }
         callStack.Clear();
         debugEngine.OnProgramTerminated(this);
      }

      private delegate void NotifyHandler();
   }

   /// <summary>
   /// A frame of the routine's call stack as the callstack table held it at the last break.
   /// </summary>
   public class MySqlStackFrame : IStackFrame, IDocumentContext
   {
      private MySqlDebugProgram program;
      private int depth;
      private string document;
      private string routineName;
      private Rectangle statementRange;

      internal MySqlStackFrame(MySqlDebugProgram program, int depth, string document, string routineName, Rectangle statementRange)
      {
         this.program = program;
         this.depth = depth;
         this.document = document;
         this.routineName = routineName;
         this.statementRange = statementRange;
      }

      public IDocumentContext DocumentContext { get { return this; } }

      public int StackDepth
      {
         get { return depth; }
         set { depth = value; }
      }

      public IDebugProgram DebugProgram { get { return program; } }

      public string Name
      {
         // The line is shown one-based.
         get { return string.Format("{0} Line {1}", routineName, statementRange.Y + 1); }
      }

      public bool EvaluateExpression(string expression, out string value)
      {
         try
         {
            object result = program.GetValue(depth, expression.Trim());
            value = (result == null || Convert.IsDBNull(result)) ? "NULL" : result.ToString();
            return true;
         }
         catch (Exception e)
         {
            value = e.Message;
            return false;
         }
      }

      /// <summary>
      /// A routine's variables can't be set from outside it.
      /// </summary>
      public bool ModifyVariable(string variable, string expression)
      {
         return false;
      }

      public string Document { get { return document; } }

      public Guid Provider { get { return typeof(MySqlProviderModule).GUID; } }

      public Rectangle SourceRange { get { return Rectangle.Empty; } }

      public Rectangle StatementRange { get { return statementRange; } }
   }
}
