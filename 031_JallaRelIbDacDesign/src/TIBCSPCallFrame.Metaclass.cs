/*
 * Holds the metaclass for TIBCSPCallFrame, which derives from TDASPCallFrame. It names the frame
 * type, links to the parent frame's metaclass, keeps one instance in bh, and builds frames for an
 * owner component.
 */
namespace JallaRel.IbDac.Design {
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac.Design;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCSPCallFrame")]
    public partial class TIBCSPCallFrame : TDASPCallFrame {
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIBCSPCallFrame : TDASPCallFrame.__n9abb57621a7a9a1c89975021 {
            
            /// <summary>
            /// FInstanceTypeHandle names TIBCSPCallFrame, and FClassParent is the TDASPCallFrame
            /// metaclass.
            /// </summary>
            public MetaTIBCSPCallFrame() {
                this.FInstanceTypeHandle = typeof(TIBCSPCallFrame).TypeHandle;
                this.FClassParent = TDASPCallFrame.__n9abb57621a7a9a1c89975021.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// bh is filled before TIBCSPCallFrame's static constructor is forced.
            /// </summary>
            static MetaTIBCSPCallFrame() {
                JallaRel.IbDac.Design.TIBCSPCallFrame.MetaTIBCSPCallFrame.bh = new JallaRel.IbDac.Design.TIBCSPCallFrame.MetaTIBCSPCallFrame();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCSPCallFrame).TypeHandle);
            }
            
            /// <summary>
            /// Overrides the parent's owner-taking creation method and passes Owner unchanged to
            /// the new frame.
            /// </summary>
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner) {
                object @as = new JallaRel.IbDac.Design.TIBCSPCallFrame(Owner);
                return @as;
            }
        }
    }
}
