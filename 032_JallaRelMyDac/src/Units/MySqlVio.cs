/*
 * Declares two read-size constants. The first time MySqlVio is touched, it runs the class
 * constructors of the System, Classes, SysUtils, MyCall, Variants, Windows, Math and MemUtils
 * units, in that order, and then calls its empty Initialize.
 */
using System;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.MyDac.Units 
{
	using Classes = Borland.Vcl.Units.Classes;
	using SysUtils = Borland.Vcl.Units.SysUtils;
	using Variants = Borland.Vcl.Units.Variants;
	using Windows = Borland.Vcl.Units.Windows;
	using Math = Borland.Vcl.Units.Math;
	using MemUtils = JallaRel.Dac.Units.MemUtils;
	
	public sealed class MySqlVio 	
	{ 
		/// <summary>
		/// Both values are UInt16 constant conversions, so a value outside 0 to 65535 would be
		/// rejected at compile time rather than wrapping.
		/// </summary>
		public const System.UInt16 VIO_READ_BUFFER_SIZE = (System.UInt16)(16384);
		public const System.UInt16 VIO_UNBUFFERED_READ_MIN_SIZE = (System.UInt16)(2048);
		
		private class UnitTypes
		{
			//Declarations
			private TMySqlVio TMySqlVio;
			private object TMyIOHandle;
			private TMySqlVioHandler TMySqlVioHandler;
			private TMyIOHandlerUtils TMyIOHandlerUtils;
		}
		
		static MySqlVio () 
		{
			// This is a no-op because this class constructor is already running on the current
			// thread.
			RuntimeHelpers.RunClassConstructor (typeof (MySqlVio).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (Borland.Delphi.Units.System).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Classes).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.SysUtils).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (MyCall).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Variants).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Windows).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Math).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof (JallaRel.Dac.Units.MemUtils).TypeHandle);
			// This is reached only after every listed dependency's class constructor has finished.
			Initialize();
		}
		
		public static void Initialize () { }
	}
}
