using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Data;

using JallaRel.XUtils;
using JallaRel.XUtils.Collections;
using JallaRel.Common;

namespace JallaRel.DbTools.Debugging.Sql
{
    //////////////////////////////////////////////////////////////////////////////
    // SqlDebugProgram
    //////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Summary description for SqlDebugProgram.
    /// </summary>
    public class SqlDebugProgram : IDebugProgram
    {
        //////////////////////////////////////////////////////////////////////////
        // Constructors		

        #region Constructors

        /// <summary>
        /// Constructor for SqlDebugProgram.
        /// </summary>
        /// <param name="debugEngine"></param>
        /// <param name="target"></param>
        public SqlDebugProgram(IDebugEngine debugEngine, DebugTarget target)
        {
            this.debugEngine = (SqlDebugEngine)debugEngine;
            this.target = target;

            stateChangedHandler = new EventHandler(ConnectionSupport_StateChanged);
        }

        #endregion

        //////////////////////////////////////////////////////////////////////////
        // Methodes, Implementation of IDebugProgram

        #region Implementation of IDebugProgram

        /// <summary>
        /// Gets a list of currently running stackframes.
        /// </summary>
        public IList CallStack {
            get { return callStack; }
        }

        /// <summary>
        /// Gets if the program can be terminated or if it upto a kill
        /// </summary>
        public bool CanTerminate {
            get { return true; }
        }

        // Summary:
        //     Gets a value indicating whether the debug engine can force break a running
        //     program.
        //
        // Returns:
        //     true if the debug engine can force break a running program; false if the
        //     debug engine cannot force break a running program.
        public bool CanBreak {
            get { return true; }
        }


        /// <summary>
        /// Gets the debug engine managing this program.
        /// </summary>
        public IDebugEngine DebugEngine {
            get { return debugEngine; }
        }

        /// <summary>
        /// Gets boolean defining if the control flow already terminated the document
        /// </summary>
        public bool Terminated {
            get { return aborted; }
        }

        /// <summary>
        /// Initiates the debug process for a target, e.g. a process name or an interpretable file
        /// </summary>
        public void InitDebugProcess() {
            switch (target.TargetType) {
                case DebugTargetType.Process:
                    throw new NotImplementedException();

                case DebugTargetType.File:
                    throw new NotImplementedException();

                case DebugTargetType.Document:
                    debugDocument = (IDebugDocument)target.TargetData;
                    break;
            }

            // Only the Document target type gets this far; the other types throw before this cast.
            sqlTask = ((ISqlDocument)debugDocument).AsyncSqlOperation;

            taskDoneHandler = new AsyncOperationEventHandler(SqlTask_Done);
            sqlTask.Done += taskDoneHandler;

            statementExecutingHandler = new StatementExecuteEventHandler(SqlTask_StatementExecuting);
            sqlTask.StatementExecuting += statementExecutingHandler;

            exceptionHandler = new AsyncExceptionEventHandler(SqlTask_Failed);
            sqlTask.Failed += exceptionHandler;

            // A closed connection ends the debug run, see the state change handler.
            debugDocument.ConnectionSupport.StateChange += stateChangedHandler;

            try {
                // init with first sourceline
                currentStack = new SqlStackFrame(new SqlDocumentContext(debugDocument.Moniker, debugDocument.ConnectionSupport.Provider), this, sqlTask);
                callStack.Add(currentStack);

                debugEngine.OnProgramLoaded(this);
            }
            catch (Exception e) {
                // we load the document to debug, should not happen
                ShowError(StartupStage.Initialize, e);

                // Force terminate
                debugEngine.OnProgramTerminated(this);
            }
        }

        /// <summary>
        /// Resumes a breaked program.
        /// </summary>
        public void Continue() {
            stopExecution = false;

            // The first continue starts the script; every later one releases the paused statement.
            if (!execOnce) {
                execOnce = true;
                ((ISqlDocument)debugDocument).StartExecution();
            } else {
                Action(currentStack.Executor);
            }
        }

        /// <summary>
        /// Continues the program after a break with a specific type of step.
        /// </summary>
        /// <param name="stepKind"></param>
        public void Continue(StepKind stepKind) 
        {
            // Only records the step kind; the caller still has to call Continue() to resume.
            this.stepKind = stepKind;
        }

        /// <summary>
        /// Force the program to break at its current position.
        /// </summary>
        public void CauseBreak() 
        {
            stopExecution = true;
        }


        /// <summary>
        /// Destroys all resulting objects and programs running.
        /// </summary>
        public void Destroy()
        {
            Terminate();
        }

        /// <summary>
        /// Terminates the debug process of a program.
        /// </summary>
        public void Terminate() {
            sqlTask.StatementExecuting -= statementExecutingHandler;

            foreach(SqlStackFrame stack in callStack) {
                // check for documents moved to other documents
                if (ServiceManager.Documents.FindDocument(stack.DocumentContext.Document) == null) {
                    stack.Executor.Moniker = string.Empty;
                }
            }

            // terminate debug session
            if (!currentStack.Executor.CancelRequested && !currentStack.Executor.IsDone) {
                currentStack.Executor.Cancel();
            }

            // Releases a paused statement so the cancel can take effect; otherwise the executor
            // would stay blocked.
            Action(currentStack.Executor);
        }

        #endregion

        #region Breakpoints

        /// <summary>
        /// Binds a specific breakpoint to the current sql operation.
        /// </summary>
        /// <param name="breakpoint"></param>
        /// <exception cref="JallaRel.DbTools.Debugging.DebugException"/>
        public void BindBreakpoint(IBreakpoint breakpoint) {
            if (this.CanBindBreakPoint(breakpoint)) {
                breakpoints.Add(breakpoint);
            } else {
                throw new DebugException(ErrorsRes.BreakpointIllegalPosition);
            }
        }

        /// <summary>
        /// Unbinds a breakpoint on the current sql operation.
        /// </summary>
        /// <param name="breakpoint"></param>
        public void UnbindBreakpoint(IBreakpoint breakpoint){
            breakpoints.Remove(breakpoint);	
        }
        #endregion
 
        //////////////////////////////////////////////////////////////////////////
        // Methodes

        #region Methodes

        /// <summary>
        /// Checks if position of breakpoint is valid in given line
        /// </summary>
        private bool CanBindBreakPoint(IBreakpoint breakpoint){	
            return true;
        }

        /// <summary>
        /// Show exceptions that occurred in programs
        /// </summary>
        private void ShowError(StartupStage stage, Exception ex) {
        }

        private void Lock(IAsyncSqlOperation sender) {
            lock (pause) {
                // The statement's thread waits until Action clears the flag, which any thread
                // may do.
                locked = true;
            }
        }

        private void Action(IAsyncSqlOperation sender) {
            lock (pause) {
                locked = false;
                Monitor.PulseAll(pause);
            }
        }

        /// <summary>
        /// looks for a stackframe to a file/document moniker
        /// </summary>
        /// <param name="document">document name</param>
        /// <returns>found stackframe or null</returns>
        private SqlStackFrame GetStack(string document) {
            for (int i = 0; i < callStack.Count; i++) {
                SqlStackFrame sf = (SqlStackFrame)callStack[i];
                if (sf.DocumentContext.Document == document) {
                    return sf;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the column offset from startColumn and the line count to rangeEnd; e.g. "ab\ncd"
        /// to 5 with start 1 gives width 1, height 1.
        /// </summary>
        private Size GetLineColumnFromRange(string text, int rangeEnd, int startColumn) {
            int row = 0;
            int column = 0;

            // A range past the text end is clipped to the text length.
            if (rangeEnd > text.Length) {
                rangeEnd = text.Length;                
            }

            for (int i = 0; i < rangeEnd; i++) {
                if (text[i] == '\n') {
                    row++;
                    column = 0;
                } else {
                    column++;
                } 
            }

            return new Size(Math.Abs(column - startColumn), row);
        }
        #endregion

        //////////////////////////////////////////////////////////////////////////
        // Eventhandlers
        #region Eventhandlers

        /// <summary>
        /// called from an async operations when it is done
        /// </summary>
        private void SqlTask_Done(object sender, AsyncOperationEventArgs e) {
            aborted = true;
            sqlTask.Done -= taskDoneHandler;
            sqlTask.StatementExecuting -= statementExecutingHandler;
            sqlTask.Failed -= exceptionHandler;
            debugDocument.ConnectionSupport.StateChange -= stateChangedHandler;

            // Force terminated since it was e.g. cancelled
            debugEngine.OnProgramTerminated(this);	
        }

        private void SqlTask_StatementExecuting(object sender, object obj) {
            IAsyncSqlOperation asyncSqlOp = (IAsyncSqlOperation)sender;
            JallaRel.Data.ISqlStatement statement = obj as JallaRel.Data.ISqlStatement;
            BreakReasons reason = BreakReasons.Enter;
            SqlStackFrame newStack = null;

			// A statement from another document either returns to a known frame or, when none
			// matches, leads to a new frame below.
			if( asyncSqlOp.Moniker != currentStack.DocumentContext.Document ) 
			{
				newStack = GetStack(asyncSqlOp.Moniker);
			}
			else
			{
				newStack = currentStack;
			}

            switch (stepKind) 
			{
                case StepKind.StepInto: // step into every statement

                    // stopExecution is never cleared here; only Continue() resets it, so once set
                    // every statement stops until resumed.
                    stopExecution = true;
                    reason = BreakReasons.Line;
                    break;

                case StepKind.StepOut: // step out one function level if in one

                    if (asyncSqlOp.Moniker != currentStack.DocumentContext.Document)
					{
						if (newStack != null)
							stopExecution = true;
					}
					else
					{
						// same level (function call), wait for another step here
						reason = BreakReasons.Line;
						stopExecution = true;
					}
                    break;

                case StepKind.StepOver: // stop when returning to a known document

                    if (newStack != null) {
							reason = BreakReasons.Line;
							stopExecution = true;

					}
                    break;

                case StepKind.Run: // in run mode check for a breakpoint hit

					foreach(IBreakpoint breakpoint in breakpoints)
					{
						if (breakpoint.Enabled) {
							// Only the line is compared; the column of the breakpoint is ignored.
							if (breakpoint.BreakpointRequest.Position.Y == statement.LineNumber) {
								reason = BreakReasons.Breakpoint;
								stopExecution = true;
							}
						}
					}
                    break;
            }

			if (!stopExecution) 
			{
				Action(asyncSqlOp);
				return;
			}

			// update current (potentially new) stack
			if (newStack != null)
			{
				currentStack = newStack;
			}
			else
			{
				// add a new stackframe for this new document
				currentStack = new SqlStackFrame(new SqlDocumentContext(asyncSqlOp.Moniker, asyncSqlOp.ConnectionSupport.Provider), this, asyncSqlOp);
				// New frames go to index 0, so the top of the call stack is the first list
				// element.
				callStack.Insert(0, currentStack);
			}

			// convert line/column position into a valid rectangle
			((SqlDocumentContext)currentStack.DocumentContext).StatementRange = new Rectangle(
				new Point(statement.LinePosition, statement.LineNumber),
				GetLineColumnFromRange(statement.Text, statement.Offset + statement.Length, statement.LinePosition)
				);

			// Taking the lock before raising the break keeps the statement paused until Continue
			// or Terminate releases it.
			Lock(asyncSqlOp);
			debugEngine.OnProgramBreak(this, reason);
			lock (pause) {
				while (locked)
					Monitor.Wait(pause);
			}
        }

        private void SqlTask_Failed(object sender, AsyncExceptionEventArgs e) {
            // A cancelled run is not reported as an error; it ends through the Done handler.
            if (!(e.Exception is OperationAbortedException)) {
                debugEngine.OnInterpreterError(this, null, null);
            }
        }

        /// <summary>
        /// Terminates the program when the connection is closed
        /// </summary>
        private void ConnectionSupport_StateChanged(object sender,EventArgs e) {
            if (!debugDocument.ConnectionSupport.IsOpen) {
                this.Terminate();
            }
        }
        #endregion

        private enum StartupStage 
        {
            Initialize,
            Connect,
            Execute,
        }

        //////////////////////////////////////////////////////////////////////////
        // Variables

        #region Variables

        private SqlDebugEngine debugEngine;
        private ArrayList callStack = new ArrayList();
        private DebugTarget target;

        // Members concerning the current execution state of this program
        private SqlStackFrame currentStack;
        private IDebugDocument debugDocument;

        // Async sql operation executor
        private IAsyncSqlOperation sqlTask;
        private volatile bool stopExecution;
        private StepKind stepKind;

        // did the sql operation finish
        private volatile bool aborted;
        private bool execOnce;
        private bool locked;
        private readonly object pause = new object();

        // Eventhandlers
        private AsyncOperationEventHandler taskDoneHandler;
        private AsyncExceptionEventHandler exceptionHandler;
        private StatementExecuteEventHandler statementExecutingHandler;

        private ArrayList breakpoints = new ArrayList();
        private EventHandler stateChangedHandler;

        #endregion
    }

	//////////////////////////////////////////////////////////////////////////////
	// SqlStackFrame
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Summary description for SqlStackFrame.
	/// </summary>
	public class SqlStackFrame : IStackFrame
	{
		//////////////////////////////////////////////////////////////////////////
		// Constructors

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="JallaRel.DbTools.Debugging.Sql.SqlStackFrame"/> class.
		/// </summary>
		/// <param name="documentContext">The document context.</param>
		/// <param name="program">The program.</param>
		/// <param name="executor">The executor.</param>
		public SqlStackFrame(SqlDocumentContext documentContext, SqlDebugProgram program, IAsyncSqlOperation executor) 
		{
			docCtx = documentContext;
			programCtx = program;
			sqlTask = executor;

			// call us back once its over
			taskDoneHandler = new AsyncOperationEventHandler(SqlTask_Done);
			executor.Done += taskDoneHandler;
		}
		#endregion

		//////////////////////////////////////////////////////////////////////////
		// Implementation of IStackFrame	
		
		#region Implementation of IStackFrame

		/// <summary>
		/// Gets the corresponding document context of this stackframe.
		/// </summary>
		public IDocumentContext DocumentContext
		{
			get { return docCtx; }
		}

		/// <summary>
		/// Gets or sets the depth of this stackframe.
		/// </summary>
		public int StackDepth {
			// Always 1; the setter ignores its value, so frame order comes only from the list
			// position.
			get { return 1; }
			set {}
		}

		/// <summary>
		/// Read access on sqloperation used for this stackframe
		/// executed statement
		/// </summary>
		public IAsyncSqlOperation Executor {
			get { 
				return sqlTask;	
			}
		}

		/// <summary>
		/// Gets the debug program running in this stackframe.
		/// </summary>
		public IDebugProgram DebugProgram {
			get { return programCtx; }
		}

		/// <summary>
		/// Gets the name of this stackframe.
		/// </summary>
		public string Name 
		{
			// Adds 1 because the stored line is zero-based and the name shows a one-based line.
			get { return string.Format("{0} Line {1}", docCtx.Document, docCtx.StatementRange.Location.Y + 1); }
		}

		/// <summary>
		/// Tries to evaluate an document expression.
		/// </summary>
		/// <param name="expression">The expression to evaluate.</param>
		/// <param name="value">Get the result of the expression.</param>
		/// <returns>Success of evaluation in the document.</returns>
		public bool EvaluateExpression(string expression, out string value) 
		{
			try 
			{
				value = null;				
				object ret = sqlTask.GetValue(expression);
				
				if( ret != null )
				{
					value = ret.ToString();
				}
				else
				{
					// A database null is shown as the text NULL so it can be told apart from an
					// empty string.
					value = "NULL";
				}
			}
			catch (DbToolsException e) 
			{
				// On failure the message text is returned in value so the watch window can show
				// it.
				value = e.Message;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Modify the value of a specific sql variable.
		/// </summary>
		/// <param name="variable">The variable to be modified.</param>
		/// <param name="expression">The new value of the variable.</param>
		/// <returns>Success of execution.</returns>
		public bool ModifyVariable(string variable, string expression) 
		{
			try 
			{
				sqlTask.SetValue(variable, expression);
			}
			catch (DbToolsException) 
			{
				return false;
			}
			return true;
		}
		#endregion

		/// <summary>
		/// called from an async operations when it is done
		/// </summary>
		private void SqlTask_Done(object sender, AsyncOperationEventArgs e) {
			// remove us from the running DebugProgram
			programCtx.CallStack.Remove(this);
			sqlTask.Done -= taskDoneHandler;
		}

		//////////////////////////////////////////////////////////////////////////
		// Variables

		#region Variables
		private SqlDebugProgram programCtx;
		private SqlDocumentContext docCtx;
		private IAsyncSqlOperation sqlTask;

		private AsyncOperationEventHandler taskDoneHandler;
		#endregion
	}

	//////////////////////////////////////////////////////////////////////////////
	// SqlDocumentContext
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Summary description for SqlDocumentContext.
	/// </summary>
	public class SqlDocumentContext : IDocumentContext
	{
		//////////////////////////////////////////////////////////////////////////
		// Constructors

		#region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public SqlDocumentContext(string document, Guid provider) {
            this.document = document;            
            this.provider = provider;

            ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(Documents_DocumentSaved);
        }
        public SqlDocumentContext(string document) {
            this.document = document;            

            ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(Documents_DocumentSaved);
        }
		#endregion

		//////////////////////////////////////////////////////////////////////////
		// Implemetation of IDocumentContext

		#region Implementation of IDocumentContext

		/// <summary>
		/// Gets the current source range posisiton within the current running document.
		/// </summary>
		public Rectangle SourceRange {
			get { return sourceRange; }
		}

		/// <summary>
		/// Gets or sets the range of the current statement within the current running document.
		/// </summary>
		public Rectangle StatementRange 
		{
			get { return statementRange; }
			set { statementRange = value; }
		}

		/// <summary>
		/// Gets the document moniker on which the current running program is located.
		/// </summary>
		public string Document {
			get { return document; }
		}

        public Guid Provider {
            get { return this.provider; }
        }

        private void Documents_DocumentSaved(object sender, DocumentSavedEventArgs e) {
            // Keeps the frame pointing at the document after a Save As, like the breakpoint
            // manager does.
            if (document == e.OldMoniker) {
                document = e.NewMoniker;
            }
        }
        #endregion

		//////////////////////////////////////////////////////////////////////////
		// Variables

		#region Variables
		private string document;
		private Guid provider;

		private Rectangle sourceRange = Rectangle.Empty;
		private Rectangle statementRange = Rectangle.Empty;
		#endregion
	}
}
