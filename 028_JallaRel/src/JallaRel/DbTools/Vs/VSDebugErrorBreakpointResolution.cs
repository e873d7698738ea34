using System;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// Resolution of a breakpoint that could not be bound: a general error in the single program
	/// and its thread.
	/// </summary>
	public class VSDebugErrorBreakpointResolution : IDebugErrorBreakpointResolution2
	{
		private VsDebugProgram _program;

		public VSDebugErrorBreakpointResolution(VsDebugProgram program, IDebugBreakpointRequest2 request)
		{
			_program = program;
		}

		public int GetBreakpointType(enum_BP_TYPE[] pBPType)
		{
			pBPType[0] = enum_BP_TYPE.BPT_CODE;
			return VsDebugConstants.S_OK;
		}

		public int GetResolutionInfo(enum_BPERESI_FIELDS dwFields, BP_ERROR_RESOLUTION_INFO[] pErrorResolutionInfo)
		{
			pErrorResolutionInfo[0].dwFields = 0;
			if ((dwFields & enum_BPERESI_FIELDS.BPERESI_PROGRAM) != 0 && _program != null)
			{
				pErrorResolutionInfo[0].pProgram = _program;
				pErrorResolutionInfo[0].dwFields |= enum_BPERESI_FIELDS.BPERESI_PROGRAM;
			}
			if ((dwFields & enum_BPERESI_FIELDS.BPERESI_THREAD) != 0 && _program != null)
			{
				pErrorResolutionInfo[0].pThread = _program;
				pErrorResolutionInfo[0].dwFields |= enum_BPERESI_FIELDS.BPERESI_THREAD;
			}
			if ((dwFields & enum_BPERESI_FIELDS.BPERESI_TYPE) != 0)
			{
				pErrorResolutionInfo[0].dwType = enum_BP_ERROR_TYPE.BPET_GENERAL_ERROR;
				pErrorResolutionInfo[0].dwFields |= enum_BPERESI_FIELDS.BPERESI_TYPE;
			}
			return VsDebugConstants.S_OK;
		}
	}
}
