/*
 * Adapts an internal debugger program to the Visual Studio debug-engine interfaces, and one object
 * serves as both the program and its only thread. Break, run, continue and step requests from the
 * IDE go to the wrapped IDebugProgram. The resuming calls then release execution through
 * ContinueFromSynchronizePoint on that program's engine. Most other interface members return
 * E_NOTIMPL with null outputs. The debugEngine and debugProgram fields are set through the
 * write-only properties. Detach terminates the program and then Dispose clears both fields and
 * marks the proxy as no longer alive.
 */
using System;
using Microsoft.VisualStudio.Debugger.Interop;
using System.Diagnostics;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Vs
{		
	/// <summary>
	/// Implements IDebugThread2 on the same object, so the IDE sees a single thread whose program
	/// is this instance.
	/// </summary>
	public class VsDebugProgram :
		IDebugProgram2,
		IDebugProgramNode2,
		IDebugProgramNodeAttach2,
		IDebugThread2
	{
		/// <summary>
		/// COM HRESULT values handed back to the IDE. CanDetach answers S_FALSE, and unsupported
		/// members answer E_NOTIMPL.
		/// </summary>
		private const int S_OK = 0;
		private const int S_FALSE = 1;
		private const int E_NOTIMPL = unchecked((int)0x80004001);
		private const int E_FAIL = unchecked((int)0x80004005);
		private const int E_UNEXPECTED = unchecked((int)0x8000FFFF);

		/// <summary>
		/// Stays Guid.Empty until OnAttach stores the id the IDE assigns. GetProgramId returns
		/// whatever is held here.
		/// </summary>
		Guid programGuid = Guid.Empty;
		/// <summary>
		/// Owned by this object: Dispose sets its Alive flag to false, disposes it if it is
		/// IDisposable, and drops the reference.
		/// </summary>
		Debugging.VsDebugProgramProxy proxy;
		public VsDebugProgram(Debugging.VsDebugProgramProxy proxy)
		{
			Out("VsDebugProgram");
			this.proxy = proxy;
		}

		/// <summary>
		/// Empty trace hook, so every Out call in this class has no effect.
		/// </summary>
		public static void Out(string str)
		{
		}

		public VsDebugEngine DebugEngine
		{
			set
			{
				debugEngine = value;
			}
		}

		public IDebugProgram DebugProgram
		{
			set
			{
				debugProgram = value;
			}
		}

		#region public properties

		/// <summary>
		/// Backing fields for the setters above. Both are null before setup and again after
		/// Dispose.
		/// </summary>
		public VsDebugEngine debugEngine;
		public IDebugProgram debugProgram;

		#endregion

		#region IDebugProgram2 Members
		
		int IDebugProgram2.Attach(IDebugEventCallback2 pCallback)
		{
			Out("IDebugProgram2.Attach");
			return E_NOTIMPL;
		}

		int IDebugProgram2.CanDetach()
		{
			Out("IDebugProgram2.CanDetach");
			return S_FALSE;
		}

		/// <summary>
		/// A null or failing program makes the call throw; the exception is traced and E_FAIL is
		/// returned.
		/// </summary>
		int IDebugProgram2.CauseBreak()
		{
			Out("IDebugProgram2.CauseBreak");
			try
			{
				debugProgram.CauseBreak();
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return E_FAIL;
			}
			return S_OK;
		}

		/// <summary>
		/// Always runs freely with StepKind.Run and ignores any step kind staged on the session
		/// manager. The program gets its run mode before the engine is released from the
		/// synchronize point.
		/// </summary>
		int IDebugProgram2.Execute()
		{
			Out("IDebugProgram2.Execute");

			if (debugProgram == null)
			{
				return E_UNEXPECTED;
			}

			debugProgram.Continue(StepKind.Run);
			debugProgram.DebugEngine.ContinueFromSynchronizePoint();

			return S_OK;
		}

		int IDebugProgram2.Continue(IDebugThread2 pThread)
		{
			Out("IDebugProgram2.Continue");
			if (debugProgram == null)
			{
				return E_UNEXPECTED;
			}
			try
			{
				// Reads the step kind staged on the session manager, then resets it to Run before
				// continuing, so a staged step applies to this one continue only. Later continues
				// run freely unless a new step kind is set.
				StepKind sk = ((VsDebugSessionManager)ServiceManager.Debugger).GetStepKind();
				((VsDebugSessionManager)ServiceManager.Debugger).SetStepKind(StepKind.Run);
				debugProgram.Continue(sk);
				debugProgram.DebugEngine.ContinueFromSynchronizePoint();
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return E_FAIL;
			}
			return S_OK;
		}

		/// <summary>
		/// Maps the IDE step kind to the internal one, for example STEP_INTO becomes StepInto. Any
		/// other kind returns E_FAIL before the program is touched, and the step unit is not used.
		/// A null program surfaces as E_FAIL through the catch.
		/// </summary>
		int IDebugProgram2.Step(IDebugThread2 pThread, enum_STEPKIND sk, enum_STEPUNIT Step)
		{
			Out("IDebugProgram2.Step");
			JallaRel.DbTools.StepKind stepKind;
			if (sk == enum_STEPKIND.STEP_OVER)
			{
				stepKind = StepKind.StepOver;
			}
			else if (sk == enum_STEPKIND.STEP_INTO)
			{
				stepKind = StepKind.StepInto;
			}
			else if (sk == enum_STEPKIND.STEP_OUT)
			{
				stepKind = StepKind.StepOut;
			}
			else
			{
				return E_FAIL;
			}
			try
			{
				debugProgram.Continue(stepKind);
				debugProgram.DebugEngine.ContinueFromSynchronizePoint();
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return E_FAIL;
			}
			return S_OK;
		}

		/// <summary>
		/// Terminate must run before Dispose, because Dispose nulls debugProgram and debugEngine,
		/// which Terminate reads.
		/// </summary>
		int IDebugProgram2.Detach()
		{
			Out("IDebugProgram2.Detach");
			(this as IDebugProgram2).Terminate();
			Dispose();
			return S_OK;
		}

		int IDebugProgram2.Terminate()
		{
			Out("IDebugProgram2.Terminate");
			// With a program present, termination is delegated to it. Without one, the engine is
			// told directly, with this object as sender, so it still learns that the program
			// ended.
			if (debugProgram != null)
			{
				debugProgram.Terminate();
			}
			else if (debugEngine != null)
			{
				debugEngine.OnDebugProgramTerminated(this, null);
			}
			return S_OK;
		}

		int IDebugProgram2.EnumCodeContexts(IDebugDocumentPosition2 pDocPos, out IEnumDebugCodeContexts2 ppEnum)
		{
			Out("IDebugProgram2.EnumCodeContexts");
			ppEnum = null;
			return E_NOTIMPL;
		}

		int IDebugProgram2.EnumCodePaths(string pszHint, IDebugCodeContext2 pStart, IDebugStackFrame2 pFrame, int fSource, out IEnumCodePaths2 ppEnum, out IDebugCodeContext2 ppSafety)
		{
			Out("IDebugProgram2.EnumCodePaths");
			ppEnum = null;
			ppSafety = null;
			return E_NOTIMPL;
		}

		int IDebugProgram2.EnumModules(out IEnumDebugModules2 ppEnum)
		{
			Out("IDebugProgram2.EnumModules");
			ppEnum = null;
			return E_NOTIMPL;
		}

		int IDebugProgram2.EnumThreads(out IEnumDebugThreads2 ppEnum)
		{
			Out("IDebugProgram2.EnumThreads");
			ppEnum = null;
			return E_NOTIMPL;
		}

		int IDebugProgram2.GetDebugProperty(out IDebugProperty2 ppProperty)
		{
			Out("IDebugProgram2.GetDebugProperty");
			ppProperty = null;
			return E_NOTIMPL;
		}

		int IDebugProgram2.GetDisassemblyStream(enum_DISASSEMBLY_STREAM_SCOPE dwScope, IDebugCodeContext2 pCodeContext, out IDebugDisassemblyStream2 ppDisassemblyStream)
		{
			Out("IDebugProgram2.GetDisassemblyStream");
			ppDisassemblyStream = null;
			return E_NOTIMPL;
		}

		int IDebugProgram2.GetENCUpdate(out object ppUpdate)
		{
			Out("IDebugProgram2.GetENCUpdate");
			ppUpdate = null;
			return E_NOTIMPL;
		}

		int IDebugProgram2.GetEngineInfo(out string pbstrEngine, out Guid pguidEngine)
		{
			// Forwards to the node implementation, so both interfaces report the same engine name
			// and GUID.
			return (this as IDebugProgramNode2).GetEngineInfo(out pbstrEngine, out pguidEngine);
		}

		int IDebugProgram2.GetMemoryBytes(out IDebugMemoryBytes2 ppMemoryBytes)
		{
			Out("IDebugProgram2.GetMemoryBytes");
			ppMemoryBytes = null;
			return E_NOTIMPL;
		}

		int IDebugProgram2.GetName(out string pbstrName)
		{
			pbstrName = string.Empty;
			return S_OK;
		}

		int IDebugProgram2.GetProcess(out IDebugProcess2 ppProcess)
		{
			Out("IDebugProgram2.GetProcess");
			ppProcess = null;
			return E_NOTIMPL;
		}

		int IDebugProgram2.GetProgramId(out Guid pguidProgramId)
		{
			Out("IDebugProgram2.GetProgramId");
			pguidProgramId = this.programGuid;
			return S_OK;
		}

		int IDebugProgram2.WriteDump(enum_DUMPTYPE DUMPTYPE, string pszDumpUrl)
		{
			Out("IDebugProgram2.WriteDump");
			return E_NOTIMPL;
		}

		#endregion

		#region IDebugProgramNode2 Members

		int IDebugProgramNode2.GetEngineInfo(out string pbstrEngine, out Guid pguidEngine)
		{
			Out("IDebugProgramNode2.GetEngineInfo");
			// The engine GUID is the runtime type GUID of VsDebugEngine.
			pguidEngine = typeof(VsDebugEngine).GUID;
			pbstrEngine = "ValneVan";
			return S_OK;
		}

		int IDebugProgramNode2.GetProgramName(out string pbstrProgramName)
		{
			pbstrProgramName = "Simple Program";
			return S_OK;
		}

		int IDebugProgramNode2.Attach_V7(IDebugProgram2 pMDMProgram, IDebugEventCallback2 pCallback, uint dwReason)
		{
			return E_NOTIMPL;
		}

		int IDebugProgramNode2.DetachDebugger_V7()
		{
			return E_NOTIMPL;
		}

		int IDebugProgramNode2.GetHostMachineName_V7(out string pbstrHostMachineName)
		{
			pbstrHostMachineName = string.Empty;
			return E_NOTIMPL;
		}

		int IDebugProgramNode2.GetHostName(enum_GETHOSTNAME_TYPE dwHostNameType, out string pbstrHostName)
		{
			pbstrHostName = string.Empty;
			return E_NOTIMPL;
		}

		int IDebugProgramNode2.GetHostPid(AD_PROCESS_ID[] pHostProcessId)
		{
			return E_NOTIMPL;
		}

		#endregion

		#region IDebugProgramNodeAttach2 Members

		/// <summary>
		/// Records the program id given at attach time, which GetProgramId later returns.
		/// </summary>
		int IDebugProgramNodeAttach2.OnAttach(ref Guid guidProgramId)
		{
			Out("IDebugProgramNodeAttach2.OnAttach");
			this.programGuid = guidProgramId;
			return S_OK;
		}

		#endregion
		#region IDebugThread2 Members

		int IDebugThread2.EnumFrameInfo(enum_FRAMEINFO_FLAGS dwFieldSpec, uint nRadix, out IEnumDebugFrameInfo2 ppEnum)
		{
			// Builds a new enumerator on each call from the current program and engine, passing on
			// the requested fields and radix. The fields are read at call time, so after Dispose
			// both are null.
			ppEnum = new VsDebugStackFrameEnumerator(debugProgram, dwFieldSpec, nRadix, debugEngine);
			return S_OK;
		}

		int IDebugThread2.GetProgram(out IDebugProgram2 ppProgram)
		{
			Out("IDebugThread2.GetProgram");
			// Returns this same object, which is both the thread and its program.
			ppProgram = this;
			return S_OK;
		}

		int IDebugThread2.CanSetNextStatement(IDebugStackFrame2 pStackFrame, IDebugCodeContext2 pCodeContext)
		{
			Out("IDebugThread2.CanSetNextStatement");
			return E_NOTIMPL;
		}

		int IDebugThread2.SetNextStatement(IDebugStackFrame2 pStackFrame, IDebugCodeContext2 pCodeContext)
		{
			Out("IDebugThread2.SetNextStatement");
			return E_NOTIMPL;
		}

		int IDebugThread2.GetLogicalThread(IDebugStackFrame2 pStackFrame, out IDebugLogicalThread2 ppLogicalThread)
		{
			Out("IDebugThread2.GetLogicalThread");
			ppLogicalThread = null;
			return E_NOTIMPL;
		}

		int IDebugThread2.GetName(out string pbstrName)
		{
			pbstrName = "Simple Thread";
			return S_OK;
		}

		int IDebugThread2.SetThreadName(string pszName)
		{
			Out("IDebugThread2.SetThreadName");
			return E_NOTIMPL;
		}

		int IDebugThread2.GetThreadId(out uint pdwThreadId)
		{
			Out("IDebugThread2.GetThreadId");
			// The single thread is always reported with id 0.
			pdwThreadId = (uint)0;
			return S_OK;
		}

		int IDebugThread2.GetThreadProperties(enum_THREADPROPERTY_FIELDS dwFields, THREADPROPERTIES[] ptp)
		{
			Out("IDebugThread2.GetThreadProperties");
			return E_NOTIMPL;
		}

		int IDebugThread2.Suspend(out uint pdwSuspendCount)
		{
			Out("IDebugThread2.Suspend");
			pdwSuspendCount = 0;
			return E_NOTIMPL;
		}

		int IDebugThread2.Resume(out uint pdwSuspendCount)
		{
			Out("IDebugThread2.Resume");
			pdwSuspendCount = 0;
			return E_NOTIMPL;
		}

		#endregion

		/// <summary>
		/// Clears the engine and program references first, so later control calls see null fields.
		/// Setting proxy to null means a second call does nothing to it.
		/// </summary>
		public void Dispose()
		{
			Out("VsDebugProgram.Dispose");
			debugEngine = null;
			debugProgram = null;
			if (proxy != null)
			{
				proxy.Alive = false;
				if (proxy is IDisposable)
				{
					(proxy as IDisposable).Dispose();
				}
				proxy = null;
			}
		}
	}
}
