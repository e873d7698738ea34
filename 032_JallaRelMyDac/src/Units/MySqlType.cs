/*
 * Runs the Borland System unit's class constructor the first time MySqlType is touched, then calls
 * its empty Initialize; MySqlBind's static constructor reaches this chain too.
 */
using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.MyDac.Units 
{
	using Classes = Borland.Vcl.Units.Classes;
	using DateUtils = Borland.Vcl.Units.DateUtils;
	
	public sealed class MySqlType 	
	{ 
		private class UnitTypes
		{
			//Declarations
			private TMySqlType TMySqlType;
		}
		
		static MySqlType () 
		{
			RuntimeHelpers.RunClassConstructor (typeof (MySqlType).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (Borland.Delphi.Units.System).TypeHandle);
			Initialize();
		}
		
		public static void Initialize () { }
	}
}
