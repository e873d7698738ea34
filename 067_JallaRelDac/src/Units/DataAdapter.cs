/*
 * Makes sure the static initializers of several Borland runtime unit classes have run before this
 * class calls its own Initialize hook, so their setup is finished first.
 */
using Borland.Vcl.Units;
using System.Data;
using System.Runtime.CompilerServices;


namespace JallaRel.Dac.Units
{
	public sealed class DataAdapter
	{
		static DataAdapter()
		{
			RuntimeHelpers.RunClassConstructor(typeof(DataAdapter).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Db).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Variants).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
			// Runs last, after each listed unit type's class constructor, so any setup added here
			// can rely on those units.
			Initialize();
		}
			
			
		public static void Initialize()
		{
		}
		
		
		private static class ParameterBuffers
		{
			private static DataTable[] TDataTableArr = null;
			private static IDataParameter[] IDataParameterArr = null;
		}	
	}
}
