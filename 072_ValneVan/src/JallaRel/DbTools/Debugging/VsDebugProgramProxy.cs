using System;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JallaRel.DbTools.Debugging
{
	/// <summary>
	/// The remoting singleton through which the ValneVan helper process reaches the debug program
	/// of the IDE. The helper fills in its own process and thread ids and calls OnCreate; the IDE
	/// side then wires the program objects in and the helper publishes this object as the program
	/// node. The helper keeps running while Alive stays true.
	/// Belongs to the debugging group (022/028) once that comes into the build.
	/// </summary>
	public class VsDebugProgramProxy : MarshalByRefObject, IDebugProgramNode2, IDebugProgramNodeAttach2
	{
		private const int E_NOTIMPL = unchecked((int)0x80004001);

		/// <summary>
		/// Raised in the IDE process when the helper has connected; the sender is the proxy.
		/// </summary>
		public static event EventHandler OnProgramCreate;

		public IDebugProgram2 Program { get; set; }
		public IDebugProgramNode2 ProgramNode { get; set; }
		public IDebugProgramNodeAttach2 ProgramNodeAttach { get; set; }
		public IDebugThread2 Thread { get; set; }

		public uint ProcessId { get; set; }
		public uint ThreadId { get; set; }
		public bool Alive { get; set; }

		public void OnCreate()
		{
			Alive = true;
			if (OnProgramCreate != null)
				OnProgramCreate(this, EventArgs.Empty);
		}

		/// <summary>
		/// The singleton lives as long as the session, not for the default lease.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		#region IDebugProgramNode2 Members

		int IDebugProgramNode2.GetProgramName(out string pbstrProgramName)
		{
			pbstrProgramName = null;
			return ProgramNode == null ? E_NOTIMPL : ProgramNode.GetProgramName(out pbstrProgramName);
		}

		int IDebugProgramNode2.GetHostName(enum_GETHOSTNAME_TYPE dwHostNameType, out string pbstrHostName)
		{
			pbstrHostName = null;
			return ProgramNode == null ? E_NOTIMPL : ProgramNode.GetHostName(dwHostNameType, out pbstrHostName);
		}

		/// <summary>
		/// The program runs in the helper process, so its id is the host pid.
		/// </summary>
		int IDebugProgramNode2.GetHostPid(AD_PROCESS_ID[] pHostProcessId)
		{
			pHostProcessId[0].ProcessIdType = (uint)enum_AD_PROCESS_ID.AD_PROCESS_ID_SYSTEM;
			pHostProcessId[0].dwProcessId = ProcessId;
			return 0;
		}

		int IDebugProgramNode2.GetHostMachineName_V7(out string pbstrHostMachineName)
		{
			pbstrHostMachineName = null;
			return E_NOTIMPL;
		}

		int IDebugProgramNode2.Attach_V7(IDebugProgram2 pMDMProgram, IDebugEventCallback2 pCallback, uint dwReason)
		{
			return E_NOTIMPL;
		}

		int IDebugProgramNode2.GetEngineInfo(out string pbstrEngine, out Guid pguidEngine)
		{
			pbstrEngine = null;
			pguidEngine = Guid.Empty;
			return ProgramNode == null ? E_NOTIMPL : ProgramNode.GetEngineInfo(out pbstrEngine, out pguidEngine);
		}

		int IDebugProgramNode2.DetachDebugger_V7()
		{
			return E_NOTIMPL;
		}

		#endregion

		#region IDebugProgramNodeAttach2 Members

		int IDebugProgramNodeAttach2.OnAttach(ref Guid guidProgramId)
		{
			return ProgramNodeAttach == null ? E_NOTIMPL : ProgramNodeAttach.OnAttach(ref guidProgramId);
		}

		#endregion
	}
}
