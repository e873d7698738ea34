/*
 * Gives TIbDacAboutForm, a plain TForm subclass, a metaclass that names the form type, chains to
 * TForm's metaclass, and keeps one instance in bc. It can create the form either from an owner
 * alone or through the three-argument constructor.
 */
namespace JallaRel.IbDac.Design {
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Design;
    using JallaRel.Dac.Design;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCAbout")]
    public partial class TIbDacAboutForm : TForm {
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIbDacAboutForm : TForm.__n5b1e0a34e8ae09a62a0eb5a3 {
            
            /// <summary>
            /// FClassParent comes from TForm's metaclass, the metaclass of the direct parent type.
            /// </summary>
            public MetaTIbDacAboutForm() {
                this.FInstanceTypeHandle = typeof(TIbDacAboutForm).TypeHandle;
                this.FClassParent = TForm.__n5b1e0a34e8ae09a62a0eb5a3.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Sets bc before running TIbDacAboutForm's static constructor.
            /// </summary>
            static MetaTIbDacAboutForm() {
                JallaRel.IbDac.Design.TIbDacAboutForm.MetaTIbDacAboutForm.bc = new JallaRel.IbDac.Design.TIbDacAboutForm.MetaTIbDacAboutForm();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIbDacAboutForm).TypeHandle);
            }
            
            /// <summary>
            /// Owner-only creation path, overriding the TForm metaclass version.
            /// </summary>
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner) {
                object @as = new JallaRel.IbDac.Design.TIbDacAboutForm(AOwner);
                return @as;
            }
            
            /// <summary>
            /// Three-argument path: AOwner, Dummy (default 0) and the last argument go unchanged to
            /// the matching constructor.
            /// </summary>
            public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValueAttribute(0)] int Dummy, [InAttribute()] [DefaultParameterValueAttribute(((Borland.Vcl.TCustomForm.__n0be0df517a220723ab663310)(0)))] Borland.Vcl.TCustomForm.__n0be0df517a220723ab663310 @as) {
                return new JallaRel.IbDac.Design.TIbDacAboutForm(AOwner, Dummy, @as);
            }
        }
    }
}
