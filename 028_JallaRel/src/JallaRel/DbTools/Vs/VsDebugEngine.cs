using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger.Interop;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// The debug engine the IDE's debugger creates for a database debug session (its class id is the
	/// engine id the session manager launches with). It attaches the session's VsDebugProgram to the
	/// database engine of the session's target and reports that engine's program events to the IDE.
	/// </summary>
	[ComVisible(true)]
	// The class id is chosen here: the code gives none for the engine.
	[Guid("AC78E72C-E43F-477E-8222-D3C003316F3E")]
	public class VsDebugEngine : IDebugEngine2
	{
		private IDebugEventCallback2 m_callback;
		private VsDebugProgram m_program;
		private IDebugEngine m_debugEngine;

		/// <summary>
		/// The database engine that runs the program.
		/// </summary>
		public IDebugEngine DebugEngine
		{
			get { return m_debugEngine; }
		}

		/// <summary>
		/// The program (and its only thread) the IDE debugs.
		/// </summary>
		public VsDebugProgram DebugProgram
		{
			get { return m_program; }
		}

		/// <summary>
		/// Reports an event to the IDE for the program and its thread.
		/// </summary>
		public void SendEvent(DebugEvent kind, object first, object second = null)
		{
			if (m_callback == null)
				return;
			VsDebugEvent ev = new VsDebugEvent(kind, first, second);
			Guid iid = ev.InterfaceId;
			m_callback.Event(this, null, m_program, m_program, ev, ref iid, ev.Attributes);
		}

		/// <summary>
		/// The database program has ended (or there was none): the IDE is told the program is gone.
		/// </summary>
		public void OnDebugProgramTerminated(object sender, DebugProgramEventArgs e)
		{
			SendEvent(DebugEvent.ProgramDestroy, null);
		}

		private void OnDebugProgramLaunched(object sender, DebugProgramEventArgs e)
		{
			m_program.DebugProgram = e.DebugProgram;
			SendEvent(DebugEvent.LoadComplete, null);
		}

		private void OnDebugProgramBreak(object sender, DebugProgramEventArgs e)
		{
			SendEvent(e.BreakReason == BreakReasons.Breakpoint ? DebugEvent.Break : DebugEvent.StepComplete, null);
		}

		#region IDebugEngine2 Members

		/// <summary>
		/// Takes the session manager's program and the database engine of its target, then launches
		/// the target suspended; the engine's events drive the rest.
		/// </summary>
		public int Attach(IDebugProgram2[] rgpPrograms, IDebugProgramNode2[] rgpProgramNodes, uint celtPrograms,
			IDebugEventCallback2 pCallback, enum_ATTACH_REASON dwReason)
		{
			VsDebugSessionManager manager = (VsDebugSessionManager)ServiceManager.Debugger;
			DebugTarget target = manager.GetDebugTarget();
			m_callback = pCallback;
			m_program = manager.GetVsDebugProgram();
			if (m_program == null)
				return VSConstants.E_UNEXPECTED;
			m_program.DebugEngine = this;
			m_debugEngine = manager.GetDebugEngine(target.DebugEngineId);
			m_debugEngine.ProgramLaunched += new DebugProgramEventHandler(OnDebugProgramLaunched);
			m_debugEngine.ProgramBreak += new DebugProgramEventHandler(OnDebugProgramBreak);
			m_debugEngine.ProgramTerminated += new DebugProgramEventHandler(OnDebugProgramTerminated);
			SendEvent(DebugEvent.EngineCreate, this);
			SendEvent(DebugEvent.ProgramCreate, null);
			SendEvent(DebugEvent.ThreadCreate, null);
			try
			{
				m_debugEngine.LaunchSuspended(target);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return VSConstants.E_FAIL;
			}
			return VSConstants.S_OK;
		}

		public int CauseBreak()
		{
			return m_program == null ? VSConstants.E_UNEXPECTED : ((IDebugProgram2)m_program).CauseBreak();
		}

		public int ContinueFromSynchronousEvent(IDebugEvent2 pEvent)
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// A pending breakpoint that can't be made (no open document, no engine breakpoint) is
		/// refused.
		/// </summary>
		public int CreatePendingBreakpoint(IDebugBreakpointRequest2 pBPRequest, out IDebugPendingBreakpoint2 ppPendingBP)
		{
			ppPendingBP = null;
			try
			{
				ppPendingBP = new VsDebugPendingBreakpoint(this, pBPRequest);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return VSConstants.E_FAIL;
			}
			return VSConstants.S_OK;
		}

		public int DestroyProgram(IDebugProgram2 pProgram)
		{
			if (m_debugEngine != null)
			{
				m_debugEngine.ProgramLaunched -= new DebugProgramEventHandler(OnDebugProgramLaunched);
				m_debugEngine.ProgramBreak -= new DebugProgramEventHandler(OnDebugProgramBreak);
				m_debugEngine.ProgramTerminated -= new DebugProgramEventHandler(OnDebugProgramTerminated);
				if (m_program != null && m_program.debugProgram != null)
					m_debugEngine.DestroyProgram(m_program.debugProgram);
			}
			m_program = null;
			m_callback = null;
			return VSConstants.S_OK;
		}

		public int EnumPrograms(out IEnumDebugPrograms2 ppEnum)
		{
			ppEnum = null;
			return VSConstants.E_NOTIMPL;
		}

		public int GetEngineId(out Guid pguidEngine)
		{
			pguidEngine = GetType().GUID;
			return VSConstants.S_OK;
		}

		public int RemoveAllSetExceptions(ref Guid guidType)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int RemoveSetException(EXCEPTION_INFO[] pException)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int SetException(EXCEPTION_INFO[] pException)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int SetLocale(ushort wLangID)
		{
			return VSConstants.S_OK;
		}

		public int SetMetric(string pszMetric, object varValue)
		{
			return VSConstants.S_OK;
		}

		public int SetRegistryRoot(string pszRegistryRoot)
		{
			return VSConstants.S_OK;
		}

		#endregion
	}
}
