using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Debugger.Interop
{
	/// <summary>
	/// The debugger's program publisher (coclass ProgramPublisher of the debugger SDK), which the
	/// interop package declares only as the IDebugProgramPublisher2 interface.
	/// </summary>
	[ComImport]
	[Guid("D04D550D-1EA8-4E37-830E-700FEA447688")]
	public class DebugProgramPublisher
	{
	}
}
