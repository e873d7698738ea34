using System.Runtime.CompilerServices;

namespace JallaRel.Dac.Units
{
	/// <summary>
	/// Unit class of the MemUtils unit, whose class constructor the DataAdapter unit runs first. The unit's
	/// routines (used by the big runtime part 003 and the provider families) are not here: none is called from
	/// the parts that build.
	/// </summary>
	public sealed class MemUtils
	{
		static MemUtils()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
		}
	}
}
