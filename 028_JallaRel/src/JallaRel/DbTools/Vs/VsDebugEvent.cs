using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// An event VsDebugEngine sends to the IDE: the interface id is the one of its kind, and the
	/// arguments are what that kind's interface hands back (the engine, the error breakpoint, the
	/// bound breakpoints and their pending breakpoint, the expression and its result).
	/// </summary>
	public class VsDebugEvent : IDebugEvent2, IDebugEngineCreateEvent2, IDebugProgramCreateEvent2,
		IDebugThreadCreateEvent2, IDebugLoadCompleteEvent2, IDebugBreakEvent2, IDebugStepCompleteEvent2,
		IDebugProgramDestroyEvent2, IDebugBreakpointBoundEvent2, IDebugBreakpointErrorEvent2,
		IDebugExpressionEvaluationCompleteEvent2
	{
		private DebugEvent m_kind;
		private object m_first;
		private object m_second;

		public VsDebugEvent(DebugEvent kind, object first, object second)
		{
			m_kind = kind;
			m_first = first;
			m_second = second;
		}

		public Guid InterfaceId
		{
			get
			{
				switch (m_kind)
				{
					case DebugEvent.EngineCreate: return typeof(IDebugEngineCreateEvent2).GUID;
					case DebugEvent.ProgramCreate: return typeof(IDebugProgramCreateEvent2).GUID;
					case DebugEvent.ThreadCreate: return typeof(IDebugThreadCreateEvent2).GUID;
					case DebugEvent.LoadComplete: return typeof(IDebugLoadCompleteEvent2).GUID;
					case DebugEvent.Break: return typeof(IDebugBreakEvent2).GUID;
					case DebugEvent.StepComplete: return typeof(IDebugStepCompleteEvent2).GUID;
					case DebugEvent.ProgramDestroy: return typeof(IDebugProgramDestroyEvent2).GUID;
					case DebugEvent.BreakpointBound: return typeof(IDebugBreakpointBoundEvent2).GUID;
					case DebugEvent.BreakpointError: return typeof(IDebugBreakpointErrorEvent2).GUID;
					case DebugEvent.ExpressionEvaluationComplete: return typeof(IDebugExpressionEvaluationCompleteEvent2).GUID;
				}
				throw new NotSupportedException(m_kind.ToString());
			}
		}

		/// <summary>
		/// Load complete, break and step complete stop the program; the others don't.
		/// </summary>
		public uint Attributes
		{
			get
			{
				bool stopping = m_kind == DebugEvent.LoadComplete || m_kind == DebugEvent.Break
					|| m_kind == DebugEvent.StepComplete;
				return (uint)(stopping ? DebugEventType.EVENT_ASYNC_STOP : DebugEventType.EVENT_ASYNCHRONOUS);
			}
		}

		public int GetAttributes(out uint pdwAttrib)
		{
			pdwAttrib = Attributes;
			return VSConstants.S_OK;
		}

		public int GetEngine(out IDebugEngine2 pEngine)
		{
			pEngine = m_first as IDebugEngine2;
			return VSConstants.S_OK;
		}

		public int GetExitCode(out uint pdwExit)
		{
			pdwExit = 0;
			return VSConstants.S_OK;
		}

		public int EnumBoundBreakpoints(out IEnumDebugBoundBreakpoints2 ppEnum)
		{
			ppEnum = m_first as IEnumDebugBoundBreakpoints2;
			return VSConstants.S_OK;
		}

		public int GetPendingBreakpoint(out IDebugPendingBreakpoint2 ppPendingBP)
		{
			ppPendingBP = m_second as IDebugPendingBreakpoint2;
			return VSConstants.S_OK;
		}

		public int GetErrorBreakpoint(out IDebugErrorBreakpoint2 ppErrorBP)
		{
			ppErrorBP = m_first as IDebugErrorBreakpoint2;
			return VSConstants.S_OK;
		}

		public int GetExpression(out IDebugExpression2 ppExpr)
		{
			ppExpr = m_first as IDebugExpression2;
			return VSConstants.S_OK;
		}

		public int GetResult(out IDebugProperty2 ppResult)
		{
			ppResult = m_second as IDebugProperty2;
			return VSConstants.S_OK;
		}
	}
}
