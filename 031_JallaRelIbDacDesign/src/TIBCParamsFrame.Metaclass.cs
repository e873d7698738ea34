/*
 * Supplies the metaclass for TIBCParamsFrame, a TDAParamsFrame subclass, so frames can be created
 * from a metaclass value given only an owner component. One metaclass instance is stored in bi
 * when the metaclass type initializes.
 */
namespace JallaRel.IbDac.Design {
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac.Design;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCParamsFrame")]
    public partial class TIBCParamsFrame : TDAParamsFrame {
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIBCParamsFrame : TDAParamsFrame.__n6612461db8282018ef4e69bf {
            
            /// <summary>
            /// Chains to the TDAParamsFrame metaclass as parent.
            /// </summary>
            public MetaTIBCParamsFrame() {
                this.FInstanceTypeHandle = typeof(TIBCParamsFrame).TypeHandle;
                this.FClassParent = TDAParamsFrame.__n6612461db8282018ef4e69bf.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Stores bi, then runs TIBCParamsFrame's static constructor if it has not already run.
            /// </summary>
            static MetaTIBCParamsFrame() {
                JallaRel.IbDac.Design.TIBCParamsFrame.MetaTIBCParamsFrame.bi = new JallaRel.IbDac.Design.TIBCParamsFrame.MetaTIBCParamsFrame();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCParamsFrame).TypeHandle);
            }
            
            /// <summary>
            /// AOwner goes straight to the frame constructor. This override is what a call typed
            /// against the parent metaclass reaches.
            /// </summary>
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner) {
                object @as = new JallaRel.IbDac.Design.TIBCParamsFrame(AOwner);
                return @as;
            }
        }
    }
}
