/*
 * Drives one Oracle PL/SQL debug run over two sessions on the same connection: a DebugSession that
 * controls and inspects execution, and an OracleDebugSession that runs the target.
 * InitDebugProcess opens both, starts the target and builds the first stack frame. After that the
 * host picks a step with Continue(StepKind) and resumes with Continue(), which turns each server
 * stop into line, call-stack and break-reason updates for the engine. Completion and failures
 * arrive as session events handled by OnSQLplusFinish and OnEngineException. A timer pings the
 * server while stopped, and the volatile flags keep these threads from acting twice.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.Data.Common;

using JallaRel.DbTools;
using JallaRel.Oracle;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Debugging.Oracle
{
	public partial class OracleDebugProgram : IDebugProgram
	{
		/// <summary>
		/// Signatures passed to OracleDebugEngine.Invoke together with an argument array.
		/// </summary>
		private delegate void DocumentAction(IDebugDocument document);
		private delegate IDocument DocumentOpenHandler(string moniker, Guid provider, string view, bool createNew, IHierarchy hierarchy, INode item);
		private delegate ArrayList ErrorReportHandler(OracleException e, string moniker, OracleDataConnectionSupport support, IErrorProvider errorProvider, DebugErrorHandler executor);

		/// <summary>
		/// Selects how OnEngineError reacts: Interpreter ends the run after reporting to the
		/// editor, Debuggable reports and lets the run go on, and Engine reports and then
		/// terminates or tears down.
		/// </summary>
		private enum ErrorCategory2
		{
			Engine,
			Interpreter,
			Debuggable
		}

		/// <summary>
		/// Passed to InitializeDebugSession on newer servers and to SetTimeout, and divided by
		/// three for the poll period in BreakMode.
		/// </summary>
		private static readonly int BREAK_INTERVAL = 5; // sec

		private System.Threading.Timer TS;	// Опрашивает статус программы, чтоб не потеряться в случае разрыва соединения, зависания на сервере

		private OracleDebugEngine Debugger;
		private DebugTarget MyObject;

		private DebugSession MyDebugger;
		private OracleDebugSession MyDbConsole;
		private IDebugDocument Document;
		private string Moniker;
		private OracleDataConnectionSupport Connection;

		/// <summary>
		/// Stays -1 until Continue(StepKind) picks a mode, and Continue() does nothing while it is
		/// negative. Continue() ORs in 2 when stopOnOracleException is set, and that bit stays
		/// until the next step kind overwrites the value.
		/// </summary>
		private int executeMode = -1;
		/// <summary>
		/// True when a stored procedure is the target, so stops in the surrounding anonymous block
		/// (NameSpace.None) are stepped past instead of shown.
		/// </summary>
		private bool methodCall;
		/// <summary>
		/// Set at the first stop outside that block; until then Over uses mode 12 and a stop in
		/// NameSpace.None is skipped.
		/// </summary>
		private bool generalInitialized;
		private bool stopOnOracleException;
		/// <summary>
		/// These flags are read by the timer callback and the session events on other threads.
		/// paused makes Continue and InitDebugProcess stand down after an error, and
		/// operationAborted marks that execution has finished.
		/// </summary>
		private volatile bool Stoped;
		private volatile bool paused;
		private volatile bool breakMode;
		private volatile bool operationAborted;
		private bool breakEnabled;

		/// <summary>
		/// Current top frame; UpdateCallstack replaces it, and it supplies the current line and the
		/// exception text.
		/// </summary>
		private OracleStackFrame Frame;

		/// <summary>
		/// Documents collects every context created, FramesCache keeps frames for reuse across
		/// stops, and callStack holds the latest stop's frames with the current one first.
		/// </summary>
		private ArrayList Documents = new ArrayList();
		private ArrayList FramesCache = new ArrayList();
		private ArrayList callStack = new ArrayList();

		/// <summary>
		/// Cleared by FinishProgram(false), so a user termination skips the out-parameter display
		/// in OnSQLplusFinish.
		/// </summary>
		private bool m_dbmsEnabled = true;

		/// <summary>
		/// Kept in a field so TerminateSessions removes the same delegate that InitDebugProcess
		/// added.
		/// </summary>
		EventHandler connectionFailure;

		public OracleDebugProgram(IDebugEngine debugEngine, DebugTarget target)
		{
			this.Debugger=(OracleDebugEngine)debugEngine;
			this.MyObject = target;
			// The poll timer starts disabled; only the BreakMode setter starts it.
			this.TS = new System.Threading.Timer(new TimerCallback(this.OnIdleState),null,Timeout.Infinite,Timeout.Infinite);
			this.connectionFailure=new EventHandler(this.Connection_StateChange);
		}

		public IList CallStack 
		{ 
			get 
			{
				return callStack;
			}
		}

		public bool CanTerminate
		{
			get {return breakMode;}
		}

		public bool CanBreak
		{
			get {return breakEnabled;}
		}

		public IDebugEngine DebugEngine
		{
			get {return Debugger;}
		}

		public bool StopOnOracleException
		{
			get {return stopOnOracleException;}
			set {stopOnOracleException = value;}
		}

		public bool Terminated
		{
			get {return Stoped;}
		}

		protected bool BreakMode
		{
			get {return breakMode;}
			set 
			{ 
				breakMode = value; 
				// Integer arithmetic makes 5 / 3 equal 1, so the timer fires after 1000 ms and
				// then every 1000 ms while in break mode; false disables it.
				int seconds = BREAK_INTERVAL/3*1000;
				TS.Change(breakMode?seconds:Timeout.Infinite,seconds); 
			}
		}

		public void InitDebugProcess()
		{
			stopOnOracleException = true;
			string ProgramText = string.Empty;
			LibunitType libunitType = LibunitType.Unknown;

			switch(MyObject.TargetType)
			{
				// Only DbObject and Document targets are handled; an entity object throws before
				// any session opens.
				case DebugTargetType.EntityObject:
				{
					throw new NotSupportedException();
				}
				case DebugTargetType.DbObject:
				{
					// For a stored object only OracleProcedure sets ProgramText and libunitType;
					// other objects keep an empty text and Unknown.
					methodCall = true;
					DbObject TargetData = (DbObject)MyObject.TargetData;
					Connection = (OracleDataConnectionSupport)TargetData.ConnectionSupport;
					if (TargetData is OracleProcedure)
					{
						ProgramText = ((OracleProcedure)TargetData).FullName;
						libunitType = LibunitType.Procedure;
					}
					this.Moniker = DocumentHelper.DescribeDbObject(TargetData);
					break;
				}
				case DebugTargetType.Document:
				{
					Connection = (OracleDataConnectionSupport)((IConnectable)MyObject.TargetData).ConnectionSupport;
					try 
					{
						if(!Connection.IsOpen)
						{
							// If opening fails, the error and termination are reported and no
							// session is created.
							OracleDebugEngine.Invoke(new ActionHandler(Connection.Open));
						}
					}
					catch(Exception e)
					{
						Debugger.OnEngineError(this, e);
						Debugger.OnProgramTerminated(this);
						return;
					}
					if (MyObject.TargetData is SqlDocument)
					{
						// Plain SQL runs as a cursor, so no wrapper-block skipping applies.
						methodCall = false;
						ProgramText = ((SqlDocument)MyObject.TargetData).Sql;
						libunitType = LibunitType.Cursor;
					}
					else if(MyObject.TargetData is DbObjectDocument)
					{					
						methodCall = true;
						DbObjectDocument iDoc = (DbObjectDocument)MyObject.TargetData;
						IDbObject TargetData = iDoc.DbObject;
						if(TargetData is OracleProcedure)
						{
							ProgramText = ((OracleProcedure)TargetData).FullName;
							libunitType = LibunitType.Procedure;
						}
						else
						{
							// An object document that is not a procedure ends the run at once,
							// with no error.
							Stoped=true;
							Debugger.OnProgramTerminated(this);
							return;
						}
						if (iDoc.Modified)
						{
							try
							{
								// The save prompt may save, go on unsaved, or throw
								// OperationAbortedException, which ends the run without an error
								// report.
								OracleDebugEngine.Invoke(new DocumentAction(ShowCheckUnsavedMessage), new Object[]{iDoc});
							}
							catch(Exception e)
							{
								Stoped=true;
								Debugger.OnProgramTerminated(this);
								if(!(e is OperationAbortedException))Debugger.OnEngineError(this, e);
								return;
							}
						}
					}
					Document=(IDebugDocument)MyObject.TargetData;
					Moniker=((IDocument)Document).Moniker;
					break;
				}
			}
			
			// Subscribed before the sessions open, so a closed connection during setup already
			// reaches Terminate through Connection_StateChange.
			Connection.StateChange += connectionFailure;

			RuntimeInfo info = new RuntimeInfo();
			try 
			{
				MyDebugger = new DebugSession(Connection);
				MyDbConsole = new OracleDebugSession(Connection, ProgramText, libunitType);

				// AttachSession needs the command text returned by InitializeDebugSession, so
				// initialization comes before attaching, and the target starts only after that.
				MyDebugger.OpenConnection();
				MyDbConsole.OpenConnection();

				MyDbConsole.AddExecutionFinished(new ExecutionFinishedEventHandler(OnSQLplusFinish));
				MyDbConsole.AddExecutionFailed(new ExecutionFinishedEventHandler(OnEngineException));
				// Without the server debug package, setup fails here as an Engine error.
				if(!MyDebugger.HasDebugPackage())
				{
					throw new DebugException(WizardText.ik());
				}
				// A false result ends setup silently, with neither OnProgramTerminated nor an
				// error.
				if(!MyDbConsole.ExecuteTarget())
				{
					return;
				}
				
				string commandText = "";
				// Servers with version number 110000 or above get BREAK_INTERVAL and older ones
				// get 0; the same threshold gates the ping in OnIdleState.
				if (Connection.ServerVersionNumber >= 110000)
				{
					commandText = MyDbConsole.InitializeDebugSession(BREAK_INTERVAL);
				}
				else
				{
					commandText = MyDbConsole.InitializeDebugSession(0);
				}
				MyDbConsole.EnableDebugging();
				MyDebugger.AttachSession(commandText);
				MyDbConsole.ExecuteAsync();
				MyDebugger.SetTimeout(BREAK_INTERVAL);
				
				// Synchronize waits for the first stop, and a method call then continues once more
				// with mode 12.
				info = MyDebugger.Synchronize();
				if (methodCall)
					info = MyDebugger.Continue(12);
			}
			catch(Exception e)
			{
				// When a session event has already run OnEngineError, paused is set and the error
				// is not reported a second time.
				if(!paused)OnEngineError(ErrorCategory2.Engine, e);
				return;
			}
			
			ProgramInfo programInfo = info.programInfo;

			// отображаем имя и номер строки стартовой программы
			OracleDocumentContext dc;
			// A document target gets a context bound to its own moniker; other targets get one
			// named from the unit by DocumentContext.
			if(MyObject.TargetType == DebugTargetType.Document)
			{
				// Для Oracle Documents получаем фрейм одного документа 
				dc = new OracleDocumentContext(programInfo.unitName, programInfo.unitOwner, programInfo.nameSpace, programInfo.libunitType, Moniker);
				Documents.Add(dc);
			}
			else
			{
				dc = DocumentContext(programInfo);
			}
			
			// The first frame is forced to depth 1, and a later stop at a different depth rebuilds
			// the stack.
			info.stackDepth =1;
			Frame = CreateStackFrame(info, dc);
			FramesCache.Add(Frame);
			callStack.Add(Frame);

			// Set through the property, so the poll timer runs while stopped at the first line.
			BreakMode = true;
			Debugger.OnProgramLoaded(this);
		}

		public void Continue()
		{
			// Ignored before a step kind is chosen, after an error paused the run, or once
			// execution has finished.
			if(executeMode < 0 || paused || operationAborted)return;
			if(stopOnOracleException) executeMode |= 2;

            try
			{
				// Leaving break mode stops the ping timer and turns evaluation, variable changes
				// and breakpoint binding into no-ops while the server runs.
				BreakMode=false;				
				RuntimeInfo info = MyDebugger.Continue(executeMode);
				// Stops with reason 2 are never reported; the loop resumes until another reason
				// arrives.
				while(info.reason == 2)
				{
					info = MyDebugger.Continue(executeMode);
				}
				if(methodCall)
				{
					// Until the first real stop, a stop in the wrapper block goes to
					// PlsqlTerminationCkeck, which resumes again by calling Continue()
					// recursively.
					if(!generalInitialized && info.programInfo.nameSpace == NameSpace.None)
					{
						// первый вход в анонимный блок
						PlsqlTerminationCkeck(info);
						return;
					}
					else
					{
						generalInitialized = true;
						// After that, a stop back in the wrapper while the target is still busy
						// switches to mode 0 before resuming.
						if(generalInitialized && info.programInfo.nameSpace == NameSpace.None && !Stoped && MyDbConsole.IsBusy())
						{
							// перешагиваем первый after statement trigger
							Continue(StepKind.None);
							PlsqlTerminationCkeck(info);
							return;
						}
					}
				}

                // Reason 25 or a terminated target leaves frame and line unchanged, but the break
                // reason below is still raised unless execution finished.
                if(info.reason!=25 && !info.terminated && !Stoped)
				{
					// Leaving the wrapper at the end is not shown; the run continues freely.
					if(methodCall && generalInitialized && info.programInfo.nameSpace == NameSpace.None)
					{
						// перешагиваем выход из анонимного блока
						Continue(StepKind.None);
						Continue();
						return;
					}
					BreakMode = true;
					// The stack is rebuilt only when the depth changed; otherwise only the current
					// frame's line moves.
					if(info.stackDepth != Frame.StackDepth) UpdateCallstack(info.stackDepth);
					if(((OracleDocumentContext)Frame.DocumentContext).LibunitType!=LibunitType.Trigger)
					{
						((OracleDocumentContext)Frame.DocumentContext).CurrentLine = info.line;
					}
					else // Для тригера выявлен баг - на две строки меньше
					{
						((OracleDocumentContext)Frame.DocumentContext).CurrentLine = info.line + 2;
					}
				}

				// Skipped when OnSQLplusFinish set operationAborted during the resume, so a
				// finished run raises no break.
				if(!operationAborted)
				{
					//Определяем что остановило выполнение
					BreakReasons breakReasons;
					string message = string.Empty;
					switch((DebugReasons)info.reason)
					{
						case DebugReasons.Breakpoint:
							breakReasons = BreakReasons.Breakpoint;
							break;
						case DebugReasons.Exception:
							breakReasons = BreakReasons.Exception;
							string exceptionMessage = GetExceptionMessageText();
							// Uses the unit name and the current statement's 1-based line.
							message = string.Format(WizardText.bk(), exceptionMessage, Frame.DocumentContext.StatementRange.Y+1);
							break;
						case DebugReasons.Line:
							breakReasons = BreakReasons.Line;
							break;
						case DebugReasons.Return:
						case DebugReasons.Finish:
							breakReasons = BreakReasons.Return;
							break;
						case DebugReasons.Enter:
							breakReasons = BreakReasons.Enter;
							break;
						case DebugReasons.KnlExit:
							// KnlExit returns without raising OnProgramBreak.
							return;
						default :
							breakReasons = BreakReasons.Program;
							break;
					}
					Debugger.OnProgramBreak(this, breakReasons, message);
				}
            }
            catch(Exception e)
            {
                // An OperationAbortedException from PlsqlTerminationCkeck lands here too, and
                // OnEngineError ignores it.
                OnEngineError(ErrorCategory2.Engine, e);
            }
		}

		public void Continue(StepKind stepKind)
		{						
			// Only records the mode for the next Continue() and never resumes; Over uses 12
			// instead of 32 while a method call is still before its first real stop.
			switch (stepKind)
			{
				// Шаг с заходом
				case StepKind.Into:
				{
					executeMode = 44;
					break;
				}
				// Шаг с выходом
				case StepKind.Out:
				{
					executeMode = 512;
					break;
				}
				// Шаг с обходом
				case StepKind.Over:
				{
					if(methodCall && !generalInitialized)
					{
						executeMode = 12;
					}
					else
					{
						executeMode = 32;
					}
					break;
				}
				// Продолжить выполнение
				case StepKind.None:
				{
					executeMode = 0;
					break;
				}
			}
		}

		public void Destroy()
		{
			try
			{
				// Stoped is set first so session events raised while closing are ignored, and the
				// finally reports termination even if closing throws.
				Stoped=true;
				TerminateSessions();			
			}
			finally
			{
				Debugger.OnProgramTerminated(this);
			}
		}

		public void Terminate()
		{
			// Unlike Destroy, closes no sessions and raises no termination here; it resumes the
			// server with mode 8192.
			FinishProgram(false);
		}

		public string EvaluateExpression(string name, int frame)
		{
			string LocalVars;
			// Returns an empty string when not stopped; one known message is replaced by another
			// resource message, and every other DebugException is rethrown.
			if(breakMode)
			{
				try
				{
					LocalVars = MyDebugger.GetValue(name, frame);
				}
				catch(DebugException e)
				{
					if(e.Message == WizardText.ib())
					{
						throw new DebugException(ResourceStrings2.zf());
					}
					throw e;
				}
			}
			else return "";
			return LocalVars;
		}

		public void ModifyVariable(string name, string expression, int frame)
		{
			if(breakMode)
			{
				// For example, name "x" and expression "x + 1" give "x := x + 1;", run in the
				// given frame; outside break mode nothing happens.
				string evaluateStatement = string.Format("{0} := {1};", name, expression);
				MyDebugger.SetValue(evaluateStatement, frame);
			}
		}

		public void BindBreakpoint(IBreakpoint breakpoint)
		{
			// Outside break mode BreakpointNo is left unchanged.
			if(breakMode)
			{
				BreakpointRequest request = breakpoint.BreakpointRequest;
				NameSpace nameSpace = NameSpace.None;
				LibunitType libunitType  = LibunitType.Unknown;
				// Editor rows are 0-based and server lines are 1-based; for a trigger, editor row
				// 11 becomes 12 and is sent as 10.
				int lineNo = request.Position.Y+1;
				string[] parts = DocumentHelper.SplitMoniker(breakpoint.BreakpointRequest.Document, OracleNameConverter.Instance.IdentQuote);
				// An unsplit moniker counts as the debugged SQL document only if it equals its
				// moniker. Any other moniker, like an unmatched kind, keeps NameSpace.None and
				// LibunitType.Unknown.
				if(parts == null)
				{
					if(Document != null && request.Document.Equals(((IDocument)Document).Moniker))
					{
						nameSpace = NameSpace.Cursor;
						libunitType = LibunitType.Cursor;
					}
				}
				else if(parts[0].Equals("Procedure"))
				{
					nameSpace = NameSpace.PkgspecOrToplevel;
					libunitType	= LibunitType.Procedure;
				}
				else if(parts[0].Equals("Function"))
				{
					nameSpace = NameSpace.PkgspecOrToplevel;
					libunitType	= LibunitType.Function;
				}
				else if(parts[0].Equals("Trigger"))
				{
					nameSpace = NameSpace.Trigger;
					libunitType = LibunitType.Trigger;
					// SQL*Plus показывает две строки больше
					lineNo -= 2;
				}
				else if(parts[0].Equals("Package Body"))
				{
					nameSpace = NameSpace.PkgBody;
					libunitType = LibunitType.PackageBody;
				}
				else if(parts[0].Equals("Type Body"))
				{
					nameSpace = NameSpace.PkgBody;
					libunitType = LibunitType.ObjectExecutable;
				}

				int breakpointNo = -1;
				try 
				{
					string unitName = "";
					string unitOwner = "";
					if(parts!=null)
					{
						// A single-part name is the unit with an empty owner; with two parts, the
						// first is the owner.
						string[] schemaObjectName = OracleNameConverter.Instance.Split(parts[1]);
						unitName = schemaObjectName[0];
						if(schemaObjectName.Length>1)
						{
							unitName = schemaObjectName[1];
							unitOwner = schemaObjectName[0];
						}
					}
					// The finally writes the number even when SetBreakpoint throws, leaving -1 so
					// OracleBreakpoint.Bind does not mark it Active.
					breakpointNo = MyDebugger.SetBreakpoint(unitName, unitOwner, nameSpace, libunitType, lineNo);
				}
				finally
				{
					((OracleBreakpoint)breakpoint).BreakpointNo = breakpointNo;
				}
			}
		}

		public void UnbindBreakpoint(IBreakpoint breakpoint)
		{
			if(breakMode)
			{
				// Resets the number to -1 after deleting.
				MyDebugger.DeleteBreakpoint(((OracleBreakpoint)breakpoint).BreakpointNo);
				((OracleBreakpoint)breakpoint).BreakpointNo = -1;
			}
		}

		public void TerminateSessions()
		{
			// Unsubscribing first keeps a connection that closes during teardown from calling
			// Terminate.
			Connection.StateChange -= connectionFailure;

			// Sessions are closed only if both were created.
			TS.Change(Timeout.Infinite,Timeout.Infinite); 
			if (MyDebugger != null && MyDbConsole != null)
			{
				MyDebugger.Disconnect();			
				MyDbConsole.ResetConnection();
			}
		}

		private void PlsqlTerminationCkeck(RuntimeInfo info)
		{
			// Does nothing once execution has finished; reason 25 first waits on Synchronize and
			// then resumes with the current mode.
			if(!operationAborted)
			{
				try 
				{
					if(info.reason == 25)MyDebugger.Synchronize();
					Continue();
				}
				catch(DebugException e)
				{
					// Other DebugExceptions are dropped; only the WizardText.h9() message after
					// finishing becomes OperationAbortedException.
					if(e.Message == WizardText.h9() && operationAborted) throw new OperationAbortedException();
				}
			}
		}

		private void FinishProgram(bool abort)
		{
			try 
			{
				// Always false when called from Terminate; errors are only traced.
				m_dbmsEnabled = abort;
				MyDebugger.Continue(8192);
			}
			catch(DebugException e)
			{
				Tracer.WriteException(e);
			}
		}

		private OracleStackFrame CreateStackFrame(RuntimeInfo info, OracleDocumentContext dc)
		{
			OracleStackFrame frame = new OracleStackFrame(dc,this,info.stackDepth);
			return frame;
		}
  
		private OracleStackFrame FindFrame(string unitName, string unitOwner, NameSpace nameSpace, LibunitType libunitType, int stackDepth)
		{
			// Linear search; a frame is reused only when unit name, owner, namespace, kind and
			// depth all match.
			foreach(OracleStackFrame cfr in FramesCache)
			{
				OracleDocumentContext dc = (OracleDocumentContext)cfr.DocumentContext;
				if (dc.UnitName.Equals(unitName) &&
					dc.UnitOwner.Equals(unitOwner) &&
					dc.NameSpace.Equals(nameSpace) &&
					dc.LibunitType.Equals(libunitType) &&
					cfr.StackDepth == stackDepth)
				{
					return cfr;
				}
			}
			return null;
		}

		private OracleDocumentContext DocumentContext(ProgramInfo info)
		{
			string Name = string.Empty;
			// An anonymous block with no owner or name is shown as the debugged document; every
			// other unit gets a moniker built from its kind, owner, name and connection.
			if(info.nameSpace == NameSpace.None
				&& info.unitName == string.Empty
				&& info.unitOwner == string.Empty)
			{
				Name = Moniker;
			}
			else
			{
                switch (info.libunitType)
				{
					case LibunitType.Function:
						Name = "Function";
						break;
					case LibunitType.Procedure:
						Name = "Procedure";
						break;
					case LibunitType.PackageBody:
						Name = "Package Body";
						break;
					case LibunitType.Package:
						Name = "Package";
						break;
					case LibunitType.Trigger:
						Name = "Trigger";
						break;
					case LibunitType.ObjectExecutable:
						Name = "Type Body";
						break;
				}		
				// For example, APP.CALC, a procedure on connection Dev, yields
				// "Procedure:APP.CALC(Dev)" if Validate leaves the names unchanged. An unlisted
				// kind gets an empty prefix, and the trailing parenthesis is what
				// OracleStackFrame.Name checks for.
				Name+=string.Format(":{0}.{1}({2})", 
					OracleNameConverter.Instance.Validate(info.unitOwner, ValidateOptions.LettersCase | ValidateOptions.IdentifierQuotes),
					OracleNameConverter.Instance.Validate(info.unitName, ValidateOptions.LettersCase | ValidateOptions.IdentifierQuotes),
					Connection.DataConnection.Name);
			}

			OracleDocumentContext dc = new OracleDocumentContext(
				info.unitName, 
				info.unitOwner, 
				info.nameSpace, 
				info.libunitType, 
				Name);
			
			dc.CurrentLine = info.line;
			Documents.Add(dc);
			return dc;
		}

		private void UpdateCallstack(int levels)
		{
			// Does nothing outside break mode; Continue sets break mode just before calling it.
			if(breakMode)
			{
				OracleStackFrame frame = null;
				Stack stack = MyDebugger.GetCallStack(levels);
				callStack.Clear();
				// levels becomes a 1-based count of popped entries. In a method call,
				// NameSpace.None entries are skipped but still counted.
				levels = 0;
				while(stack.Count>0)
				{
					levels++;
					ProgramInfo info = (ProgramInfo)stack.Pop();
					if(!methodCall || info.nameSpace != NameSpace.None)
					{
						if((frame = FindFrame(info.unitName, 
							info.unitOwner, 
							info.nameSpace, 
							info.libunitType, 
							levels)) == null)
						{
							frame = new OracleStackFrame(DocumentContext(info),this,levels);
							FramesCache.Add(frame);
						}						
						callStack.Add(frame);
						((OracleDocumentContext)frame.DocumentContext).CurrentLine = info.line;
					}
				}
				// обращаем список фреймов
				ArrayList tmp = new ArrayList(callStack);
				// Reverses the list: [A, B, C] gets C at 0 when i = 3, B at 1 and A at 2, so the
				// last entry popped becomes Frame.
				for(int i = tmp.Count; i > 0; i--)
				{
					callStack[callStack.Count-i] = tmp[i - 1];
				}
				Frame = (OracleStackFrame)callStack[0];
			}
		}
		
		private void OnEngineException(object sender, TargetEventArgs e)
		{		
			// Raised by the running session on failure and ignored once stopped; non-Oracle errors
			// are Engine errors except one message treated as an interpreter failure.
			if (Stoped) return;
			if (e.Exception != null)
			{
				if (!(e.Exception is OracleException))
				{
					if (e.Exception.Message.Equals(WizardText.ad()))
					{	// Внутренняя ошибка
						OnEngineError(ErrorCategory2.Interpreter, e.Exception);
					}
					else
					{	// На проверку на данном уровне
						OnEngineError(ErrorCategory2.Engine, e.Exception);
					}
				}
				else
				{
					// Codes from a() are grouped: the first group ends the run, the second is
					// reported and the run continues, 6543 is ignored, and any other code is an
					// Engine error.
					switch(((OracleException)e.Exception).a())
					{
						case 900:
						case 1405:
						case 6512: //Строка: 1 ORA-06512: на line 1, ошибка при вызове
						case 6550: 
						case 22062:
							OnEngineError(ErrorCategory2.Interpreter, e.Exception);
							break;
						case 1:
						case 51:
						case 1001:
						case 1012:
						case 1017:
						case 1403:
						case 1410:
						case 1422:
						case 1476:
						case 1722:
						case 6500:
						case 6501:
						case 6502:
						case 6504:
						case 6510:
						case 6511:
						case 6530:
						case 6531:
						case 6532:
						case 6533:
						case 6592:
						case 30625: OnEngineError(ErrorCategory2.Debuggable, e.Exception);
							break;
						case 6543:
							break;
						default: OnEngineError(ErrorCategory2.Engine, e.Exception);
							break;
					}
				}
			}
		}

		private void OnSQLplusFinish(object sender, TargetEventArgs e)
		{
			// Set before anything else so a Continue() in progress raises no break; a paused or
			// stopped run stops here.
			operationAborted = true;
			if (paused || Stoped)return;

			// Проверяем не было ли исключение до начала отладки (при генерации тестовой программы)
			try 
			{
				if(e.NeedStopDebug)
				{
					// вызывается в случае нормального завершения выполнения программы
					if(e.ExecutedCommand != null && !((System.Data.Common.DbCommand)e.ExecutedCommand).CommandText.Equals(DebugSql.DebugOff))
					{
						if (!paused && m_dbmsEnabled)
						{
							// Отображаем out переменные перед выходом из программы
							OracleDebugEngine.Invoke(new ShowParametersInvoker(MyDbConsole.ShowParametersEditor));
							
							CheckDebugExceptionOnTermination(e.ExecutedCommand);
						}
						MyDbConsole.StopDebugging();
						MyDebugger.Synchronize();
						MyDebugger.Continue(0);
						return;
					}
					else
					{
						// A DebugOff or null command detaches and falls through to the teardown
						// below.
						MyDebugger.DetachSession();						
					}
				}
			}
			catch(Exception ex)
			{
				// Failures are only traced, so the teardown below still runs.
				Tracer.WriteException(ex);
			}

			// выводим необработанное сообщение из буфера
			if(Connection.EnableDbmsOutput)
			{
				string dbmsOutput = MyDbConsole.GetConnectionInfo();
				if(dbmsOutput != string.Empty && dbmsOutput != null)
				{
					// выводим все строки одним сообщением !!!
					ServiceManager.Output.OutputString("DBMS_OUTPUT",dbmsOutput,true);
				}
			}

			// The field is set directly, and TerminateSessions stops the timer.
			breakMode = false;
			Stoped = true;
			TerminateSessions();		
			Debugger.OnProgramTerminated(this);
		}

		private void OnEngineError(ErrorCategory2 exceptionCategory, Exception e)
		{
			// The timer stops on every call, even for an OperationAbortedException that then
			// returns without a report.
			TS.Change(Timeout.Infinite,Timeout.Infinite); 
			if (e is OperationAbortedException)return;
			// Only the Debuggable case clears paused.
			paused = true;

			switch(exceptionCategory)
			{
				case ErrorCategory2.Interpreter: // Выполнение прервано ошибкой
				{
					Stoped=true;
					string Moniker = this.Moniker;
					if(Frame!=null)
						Moniker = Frame.DocumentContext.Document;
					IErrorProvider editor = ServiceManager.Documents.FindDocument(Moniker) as IErrorProvider;
					if(e is OracleException)
					{
						// Oracle errors go to DebugErrorHandler.a for the document's editor and
						// reach OnInterpreterError as null.
						OracleDebugEngine.Invoke(new ErrorReportHandler(DebugErrorHandler.a), new object[]{e, Moniker, Connection, editor, null});
					}

					Debugger.OnInterpreterError(this,e is OracleException ? null : e, Document);
					try 
					{
						TerminateSessions();
					}
					finally
					{
						Debugger.OnProgramTerminated(this);
					}
					break;
				}
				case ErrorCategory2.Debuggable:	// Отладочное исключение, можно продолжить отладку
				{
					// The run stays alive: the message is written, the engine notified, and paused
					// cleared so stepping can resume.
					ServiceManager.Output.OutputString(JallaRel.DbTools.Utils.ConfigRes.Debug, GetExceptionMessageText() + ":" + e.Message, true);
					Debugger.OnException(this, e, null);
					paused = false;
					return;
				}
				case ErrorCategory2.Engine: // e - ошибка выполнения DbTools, DebugEngine не пытаться обрабатывать, генерировать Debug Error
				{
					try 
					{
						ServiceManager.Output.OutputString(JallaRel.DbTools.Utils.ConfigRes.Debug, GetExceptionMessageText() + ":" + e.Message, true);
						// One message resynchronizes before terminating, the two below terminate
						// directly, and anything else closes the sessions; the engine error is
						// raised in every case.
						if(e.Message == WizardText.ia())
						{
							MyDebugger.Synchronize();
							Terminate();
						}
						// Connection lost. DataConnection has been closed, System error due to SQL*Plus launch failure.
						else if(e.Message == WizardText.h9() || e.Message == ResourceStrings2.m0())
						{
							Terminate();
						}
						else
						{
							try 
							{
								Stoped=true;
								TerminateSessions();
							}
							finally
							{
								Debugger.OnProgramTerminated(this);
							}
						}
					}
					finally
					{
						Debugger.OnEngineError(this,e);			
					}
					break;
				}
			}
		}
		// Проверка соединения с периодичностью в три раза чаще чем BREAK_INTERVAL
		private void OnIdleState(object stateObject)
		{
			// Runs on a thread-pool thread, and checks break mode so a late tick does nothing;
			// ping failures are traced and never stop the timer.
			if(!BreakMode)
			{
				return;
			}
			try 
			{
				if (Connection.ServerVersionNumber >= 110000) MyDebugger.Ping();
			}
			catch(Exception ex)
			{
				Tracer.WriteLine("Error during ping procedure:" + ex.Message);
			}
			return;
		}

		// Диалог сохранения
		private void ShowCheckUnsavedMessage(IDebugDocument document)
		{
			IMessageService mService = ServiceManager.Messages;
			int answer = mService.ShowCustomMessage(null, 
				ResourceStrings2.zc(),
				Application.SafeTopLevelCaptionFormat, 
				new String[] { ResourceStrings2.hc(), GlossaryRes.NoButton, ResourceStrings2.afv() }, 
				0, 
				2, 
				MessageBoxIcon.Asterisk);

			// Answer 0 saves, 2 throws OperationAbortedException to end the run quietly, and 1
			// continues with the unsaved text.
			if (answer==0)
			{
				ServiceManager.Documents.SaveDocument((IDocument)document,false,null);
			}
			else if (answer==2)
			{
				throw new OperationAbortedException();
			}
		}

		private string GetExceptionMessageText()
		{
			string excepMessage = string.Empty;
			if(this.Frame!=null)
			{
				OracleDocumentContext dc = (OracleDocumentContext)Frame.DocumentContext;
				// With a frame, an anonymous block is named by its document and other units as
				// OWNER.NAME; without one, the moniker's name part is used, or the whole moniker
				// if it does not split.
				excepMessage = dc.NameSpace==NameSpace.None ? dc.Document : 
					String.Format("{0}.{1}", dc.UnitOwner, dc.UnitName);
			}
			else
			{
				string[] parts = DocumentHelper.SplitMoniker(Moniker, OracleNameConverter.Instance.IdentQuote);
				excepMessage = parts!=null ? parts[1] : Moniker;
			}
			return excepMessage;
		}

		// Контроль обрыва соединения в случае закрытия DataConnection
		private void Connection_StateChange(object sender, EventArgs e)
		{
			// Any state change that leaves the connection closed terminates the run.
			if(!Connection.IsOpen)
			{
				Terminate();
			}
		}
	}
}
