/*
 * Exposes the shared design utilities under an IBC type, adding only a forced run of its unit's
 * initializer.
 */
using Borland.Delphi;

namespace JallaRel.IbDac.Design
{
	[TUnitName("JallaRel.IbDac.Design.IBCDesignUtils")]
	public class TIBCDesignUtils : JallaRel.Dac.Design.TDADesignUtilsAlias
	{
			static TIBCDesignUtils()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.Units.IBCDesignUtils).TypeHandle);
		}
	} 
} 
