/*
 * Describes one procedure parameter as a record with sequential layout and a packing of 1, for
 * passing to unmanaged code. The layout is a name, three integers and a value, in that order. The
 * static constructor forces the OraToolsIntf unit's type initializer to run before the record is
 * used.
 */
using global::System.Collections;
using global::JallaRel.Odac;
using global::System;
using global::Borland.Delphi;
using global::Borland.Vcl;
using global::Borland.Delphi.Units;
using global::Borland.Vcl.Units;
using global::JallaRel.Odac.Design.Units;
using global::System.Runtime.InteropServices;
namespace JallaRel.Odac{
	namespace Design
	{
			[StructLayoutAttribute(LayoutKind.Sequential, Pack=1, CharSet=CharSet.Auto)]
			[Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.Design.OraToolsIntf")]
			public struct TParameter {/* TParameterRec */
				/// <summary>
				/// Name is marshalled as a pointer to a null-terminated ANSI string.
				/// </summary>
				[MarshalAs(UnmanagedType.LPStr)]
				public string Name;
				public  int ParamType ;
				public  int DataType ;
				public  int Size ;
				/// <summary>
				/// For a field of type object, UnmanagedType.Struct marshals Value as a COM
				/// VARIANT.
				/// </summary>
				[MarshalAs(UnmanagedType.Struct)]
				public object Value ;
				static TParameter(){
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraToolsIntf).TypeHandle);
				}
			} /* TParameter */
	} // namespace Design
} // namespace JallaRel.Odac
