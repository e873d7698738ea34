/*
 * Declares TOraParamsFrame as a TDAParamsFrame subclass. It gives the frame a class-reference
 * object whose parent is the base frame's TypeInstance and whose Create builds a TOraParamsFrame
 * for a given owner.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Dac.Design;
namespace JallaRel.Odac.Design
{
#pragma warning disable 1591
#pragma warning disable 169
#pragma warning disable 649
    [Borland.Delphi.TUnitName("JallaRel.Odac.Design.OraParamsFrame")]
    public partial class TOraParamsFrame : TDAParamsFrame
    {
        [ComVisible(false)]
		[CLSCompliant(false)]
		public class __TOraParamsFrameClass : TDAParamsFrame.__TDAParamsFrameClass
		{
			public __TOraParamsFrameClass() 
			{
				FInstanceTypeHandle = typeof(TOraParamsFrame).TypeHandle;
				FClassParent = TDAParamsFrame.__TDAParamsFrameClass.TypeInstance;
			}

			/// <summary>
			/// Makes the single TypeInstance and runs the frame's static constructor.
			/// </summary>
			static __TOraParamsFrameClass()
			{
				TypeInstance = new TOraParamsFrame.__TOraParamsFrameClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraParamsFrame).TypeHandle);
			}

			/// <summary>
			/// Creates a new frame owned by AOwner.
			/// </summary>
			public override object Create(Component AOwner)
			{
				object Result = new TOraParamsFrame(AOwner);
				return Result;
			}
		}
#pragma warning restore 1591
	}
}
