using Borland.Delphi;

namespace JallaRel.IbDac.Units
{
	/// <summary>Gives the class of the login dialog a connection shows (set by the VCL unit when it is loaded).</summary>
	public delegate TClass TConnectDialogClassProc();

	public sealed partial class IBC
	{
		public static TConnectDialogClassProc DefConnectDialogClassProc;
	}
}
