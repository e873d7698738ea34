/*
 * Provides the metaclass for TIBCSQLGeneratorFrame, a TDASQLGeneratorFrame subclass. The instance
 * its static constructor stores in bk is the value that TIBCUpdateSQLEditorForm.DoInit passes to
 * AddTab to create the generator tab.
 */
namespace JallaRel.IbDac.Design {
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac.Design;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCSQLGeneratorFrame")]
    public partial class TIBCSQLGeneratorFrame : TDASQLGeneratorFrame {
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIBCSQLGeneratorFrame : TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4 {
            
            /// <summary>
            /// Records the frame type and chains FClassParent to the TDASQLGeneratorFrame
            /// metaclass.
            /// </summary>
            public MetaTIBCSQLGeneratorFrame() {
                this.FInstanceTypeHandle = typeof(TIBCSQLGeneratorFrame).TypeHandle;
                this.FClassParent = TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Assigns bk, then runs the frame class's static constructor. Reading bk from
            /// elsewhere triggers this constructor first.
            /// </summary>
            static MetaTIBCSQLGeneratorFrame() {
                JallaRel.IbDac.Design.TIBCSQLGeneratorFrame.MetaTIBCSQLGeneratorFrame.bk = new JallaRel.IbDac.Design.TIBCSQLGeneratorFrame.MetaTIBCSQLGeneratorFrame();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCSQLGeneratorFrame).TypeHandle);
            }
            
            /// <summary>
            /// Creates a TIBCSQLGeneratorFrame owned by AOwner, overriding the parent frame's
            /// creation method.
            /// </summary>
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner) {
                object @as = new JallaRel.IbDac.Design.TIBCSQLGeneratorFrame(AOwner);
                return @as;
            }
        }
    }
}
