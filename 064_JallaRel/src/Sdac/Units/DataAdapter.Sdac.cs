/*
 * Forces the static constructors of four unit classes, including the shared adapter unit, to run
 * the first time this adapter class is used.
 */
using System.Runtime.CompilerServices;

namespace JallaRel.Sdac.Units
{
	public sealed class DataAdapter
	{
		static DataAdapter()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DataAdapter).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
			EnsureInitialized();
		}

		public static void EnsureInitialized()
		{
		}
	}
}
