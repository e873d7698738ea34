/*
 * Lists the kinds of debugger event and how each one is delivered. DebugEvent numbers its members
 * 0 to 30 without gaps. DebugEventType gives the delivery modes.
 */
namespace JallaRel.DbTools.Vs
{
  public enum DebugEvent
  {
    ActivateDocument = 0,
    Break = 1,
    BreakpointBound = 2,
    BreakpointError = 3,
    BreakpointUnbound = 4,
    Breakpoint = 5,
    CanStop = 6,
    DocumentText = 7,
    EngineCreate = 8,
    EntryPoint = 9,
    Error = 10,
    Exception = 11,
    ExpressionEvaluationComplete = 12,
    InterceptExceptionComplete = 13,
    LoadComplete = 14,
    Message = 15,
    ModuleLoad = 16,
    OutputString = 17,
    ProgramCreate = 18,
    ProgramDestroy = 19,
    PropertyCreate = 20,
    PropertyDestroy = 21,
    ReturnValue = 22,
    StopComplete = 23,
    StepComplete = 24,
    SymbolSearch = 25,
    ThreadCreate = 26,
    ThreadDestroy = 27,
    ThreadNameChanged = 28,
    ProcessCreate = 29,
    ProcessDestroy = 30
  }

  public enum DebugEventType
  {
    EVENT_ASYNCHRONOUS = 0,
    EVENT_SYNCHRONOUS = 1,
    EVENT_STOPPING = 2,
    /// <summary>
    /// EVENT_ASYNC_STOP and EVENT_STOPPING are both 2. EVENT_SYNC_STOP is 3, which is the bits of
    /// EVENT_SYNCHRONOUS (1) and EVENT_STOPPING (2) together.
    /// </summary>
    EVENT_ASYNC_STOP = 2,
    EVENT_SYNC_STOP = 3,
    EVENT_IMMEDIATE = 4,
    EVENT_EXPRESSION_EVALUATION = 8
  }
}
