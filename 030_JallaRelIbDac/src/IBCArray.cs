/*
 * Provides the Meta class objects for TIBCArray and TDescAccessor, so either can be created
 * through a class object. TIBCArray's Meta is also linked to the TDBObject parent class object.
 * Both follow one pattern: the constructor records the type handle, and the static constructor
 * stores a Meta in a field and then runs the outer type's static constructor.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac;

namespace JallaRel.IbDac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCArray")]
	public partial class TIBCArray : JallaRel.Dac.TDBObject
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TDBObject.__nf9603910797327e52f700c92
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCArray).TypeHandle;
				FClassParent = JallaRel.Dac.TDBObject.__nf9603910797327e52f700c92.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				en = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCArray).TypeHandle);
			}
			/// <summary>
			/// These four TIBCArray overloads take handles only, handles plus table and column
			/// names, handles plus a TField, or no arguments. None checks its inputs before passing
			/// them on.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(System.IntPtr DbHandle, System.IntPtr TrHandle)
			{
				return new TIBCArray(DbHandle, TrHandle);
			}
			public virtual object __n44d8890f883820620ec58307(System.IntPtr DbHandle, System.IntPtr TrHandle, string TableName, string ColumnName)
			{
				return new TIBCArray(DbHandle, TrHandle, TableName, ColumnName);
			}
			public virtual object __n44d8890f883820620ec58307(System.IntPtr DbHandle, System.IntPtr TrHandle, Borland.Vcl.TField Field)
			{
				return new TIBCArray(DbHandle, TrHandle, Field);
			}
			public virtual object __n44d8890f883820620ec58307()
			{
				return new TIBCArray();
			}
		}
	}
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCArray")]
	public partial class TDescAccessor
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : Borland.Delphi.__na21253d601aa31a4612b438b
		{
			public Meta()
			{
				// Only the type handle is set, so FClassParent stays as the base Meta class leaves
				// it.
				FInstanceTypeHandle = typeof(TDescAccessor).TypeHandle;
			}
			static Meta()
			{
				eo = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDescAccessor).TypeHandle);
			}
			/// <summary>
			/// ArrayDescType and Desc are forwarded as given, and an IntPtr.Zero Desc is not
			/// rejected here.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(TARRAYDESCType ArrayDescType, System.IntPtr Desc)
			{
				return new TDescAccessor(ArrayDescType, Desc);
			}
		}
	}
}
