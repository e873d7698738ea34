/*
 * Runs the class constructors of the System, Variants, SysUtils, MyCall, MySqlType, DateUtils and
 * SysConst units, in that order, the first time MySqlBind is touched, then calls its empty
 * Initialize.
 */
using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.MyDac.Units 
{
	using Classes = Borland.Vcl.Units.Classes;
	using DateUtils = Borland.Vcl.Units.DateUtils;
	
	public sealed class MySqlBind 	
	{ 
		private class UnitTypes
		{
			//Declarations
			private System.Text.Encoding EncodingClass;
			private TMySqlBind TMySqlBind;
			private TMySqlBinds TMySqlBinds;
		}
		
		static MySqlBind () 
		{
			// The runtime does not rerun a class constructor already running on this thread, so
			// this self-reference returns at once.
			RuntimeHelpers.RunClassConstructor (typeof (MySqlBind).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (Borland.Delphi.Units.System).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Variants).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.SysUtils).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (MyCall).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (MySqlType).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.DateUtils).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.SysConst).TypeHandle);
			Initialize();
		}
		
		/// <summary>
		/// Empty; calling it from elsewhere is enough to make the static constructor and its chain
		/// run first.
		/// </summary>
		public static void Initialize () { }
	}
}
