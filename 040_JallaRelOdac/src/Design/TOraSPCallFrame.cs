/*
 * Declares TOraSPCallFrame as a TDASPCallFrame subclass. It gives the frame a class-reference
 * object chained to the base frame's TypeInstance, whose Create returns a new TOraSPCallFrame for
 * the owner.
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
    [Borland.Delphi.TUnitName("JallaRel.Odac.Design.OraSPCallFrame")]
    public partial class TOraSPCallFrame : TDASPCallFrame
    {
        [ComVisible(false)]
		[CLSCompliant(false)]
		public class __TOraSPCallFrameClass : TDASPCallFrame.__TDASPCallFrameClass
		{
			public __TOraSPCallFrameClass() 
			{
				FInstanceTypeHandle = typeof(TOraSPCallFrame).TypeHandle;
				FClassParent = TDASPCallFrame.__TDASPCallFrameClass.TypeInstance;
			}

			/// <summary>
			/// Makes the single TypeInstance and runs the frame's static constructor.
			/// </summary>
			static __TOraSPCallFrameClass()
			{
				TypeInstance = new TOraSPCallFrame.__TOraSPCallFrameClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraSPCallFrame).TypeHandle);
			}

			/// <summary>
			/// Creates a new frame owned by AOwner.
			/// </summary>
			public override object Create(Component AOwner)
			{
				object Result = new TOraSPCallFrame(AOwner);
				return Result;
			}
		}
#pragma warning restore 1591
	}
}
