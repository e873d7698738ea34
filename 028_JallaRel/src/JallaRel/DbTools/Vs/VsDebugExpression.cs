/*
 * Lets the debugger evaluate an expression either at once or on a worker thread. Evaluating wraps
 * the frame, code and expression text in a VsDebugProperty. The async path runs the same sync
 * evaluation on a new thread, then reports the result through the debug engine as an
 * ExpressionEvaluationComplete event. Only one async evaluation can run at a time, and Abort stops
 * it.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Microsoft.VisualStudio.Debugger.Interop;
using System;
using System.Threading;
using Microsoft.VisualStudio;

namespace JallaRel.DbTools.Vs {
  public class VsDebugExpression : IDebugExpression2, IDisposable {
    public VsDebugExpression(IStackFrame frame, string code, string exp, VsDebugEngine de) {
      m_Frame = frame;
      m_Code = code;
      m_Exp = exp;
      m_DebugEngine = de;
    }

    string m_Code = string.Empty;
    string m_Exp = string.Empty;

    private VsDebugEngine m_DebugEngine = null;
    private IStackFrame m_Frame = null;
    private Thread m_AsyncThread = null;

    private void ThreadProc() {
      IDebugProperty2 result = null;
      EvaluateSync(0, uint.MaxValue, null, out result);
      // Cleared before the event is sent, so a handler can start a new async evaluation.
      m_AsyncThread = null;
      m_DebugEngine.SendEvent(DebugEvent.ExpressionEvaluationComplete, this, result);
    }

    public int Abort() {
      // E_FAIL when no async evaluation is running.
      if (m_AsyncThread == null)
        return VSConstants.E_FAIL;
      try {
        m_AsyncThread.Abort();
      }
      catch (Exception ex) {
        Tracer.WriteException(ex);
      }
      m_AsyncThread = null;
      return VSConstants.S_OK;
    }

    public int EvaluateAsync(enum_EVALFLAGS dwFlags, IDebugEventCallback2 pExprCallback) {
      // A second call while one is still running is refused.
      if (m_AsyncThread != null)
        return VSConstants.E_FAIL;
      m_AsyncThread = new Thread(ThreadProc);
      m_AsyncThread.Start();
      return VSConstants.S_OK;
    }

    public int EvaluateSync(enum_EVALFLAGS dwFlags, uint dwTimeout, IDebugEventCallback2 pExprCallback, out IDebugProperty2 ppResult) {
      // Flags, timeout and callback are ignored; the property is built right away, and the method
      // returns S_OK in every case.
      ppResult = new VsDebugProperty(m_Frame, m_Code, m_Exp, null);
      return VSConstants.S_OK;
    }

    public void Dispose() {
      m_DebugEngine = null;
      m_Frame = null;
    }
  }
}
