/*
 * Supplies the frame's constructor, which passes the owner to the base frame, and the helper that
 * raises EAssertionFailed when a key-editing precondition fails.
 */
namespace JallaRel.SecureBridge.Design
{
	using System.ComponentModel;

	using Borland.Vcl;
	using Borland.Vcl.Units;
	
	
	[global::Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.Design.ScKeysFrame")]
	public partial class TScKeysFrame : TScColFrame
	{
		public TScKeysFrame(Component AOwner) : base(AOwner)
		{
		}

		private static void AssertFailure(string AMessage, string AFileName, int ALineNumber)
		{
			throw new EAssertionFailed(AMessage + " (" + AFileName + ", line " + SysUtils.IntToStr(ALineNumber) + ")");
		}
	}
}
