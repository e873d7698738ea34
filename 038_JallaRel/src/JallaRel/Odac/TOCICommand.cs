/*
 * Provides a descriptor object for TOCICommand. One shared instance is created in the static
 * constructor. It links the command type to its parent TCRCommand descriptor, creates new
 * TOCICommand objects on request, and returns the TOCITableInfo and TOraParser descriptors through
 * overrides.
 */
namespace JallaRel.Odac
{
	using global::System;
	using global::System.ComponentModel;
	using global::System.Data;
	using global::System.Xml;
	using global::System.Runtime.CompilerServices;
	using global::System.Diagnostics;
	using global::System.Runtime.InteropServices;
	using global::System.Security.Permissions;
	using global::System.Reflection;
	using global::System.Globalization;
	using global::Borland.Delphi;
	using global::Borland.Delphi.System;
	using global::JallaRel.Dac;
	using global::Borland.Vcl;
	
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.OraClasses")]
	public partial class TOCICommand : TCRCommand
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ce : TCRCommand.__ne24cc889a3b1db99dd7c14a1
		{
			public ce() : base()
			{
				// Records which type this descriptor stands for and which descriptor is its
				// parent.
				@FInstanceTypeHandle = typeof(TOCICommand).TypeHandle;
				@FClassParent = TCRCommand.@__ne24cc889a3b1db99dd7c14a1.@__nb235c1e93c71e7796b98d39c;
			}
			
			static ce()
			{
				// The shared instance is stored in md before TOCICommand's static constructor is
				// forced to run.
				global::JallaRel.Odac.TOCICommand.ce.md = new global::JallaRel.Odac.TOCICommand.ce();
				RuntimeHelpers.RunClassConstructor(typeof(TOCICommand).TypeHandle);
			}

			public override object __n44d8890f883820620ec58307()
			{
				object Result;
				// Each call builds a fresh command, returned as object.
				Result = new TOCICommand();
				return Result;
			}

			[return: TAliasType(typeof(TCRTableInfo.__n70839da1c91b10f6441df297))]
			public override TCRTableInfo.__n70839da1c91b10f6441df297 GetTableInfoClass()
			{
				TCRTableInfo.__n70839da1c91b10f6441df297 Result;
				Result = TOCITableInfo.cf.me;
				return Result;
			}

			[return: TAliasType(typeof(TParser.__n73a5d83052b67db37e7d5dc5))]
			public override TParser.__n73a5d83052b67db37e7d5dc5 GetParserClass()
			{
				TParser.__n73a5d83052b67db37e7d5dc5 Result;
				Result = TOraParser.av.kv;
				return Result;
			}
		}
	}
}
