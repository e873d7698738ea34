using System.Runtime.InteropServices;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// The shell's VARIANT as the combo box protocol of VsCommandService reads and writes it (32-bit
	/// layout): the type word (with the reserved word after it) and the 32-bit value.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct RemoteVariant
	{
		public int vt;
		private int reserved;
		public int lVal;
		private int lValHigh;
	}

	/// <summary>
	/// One dimension of a safe array (SAFEARRAYBOUND): its element count and lower bound.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct SafeArrayBound
	{
		public int cElements;
		public int lLbound;
	}
}
