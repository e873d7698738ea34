/*
 * Gives TIBCMenu, a TDAProductMenu subclass, its nested metaclass. The constructor ties the
 * metaclass to TIBCMenu and its parent's metaclass, the static constructor stores one instance in
 * bd before running TIBCMenu's static constructor, and the creation method builds a parameterless
 * menu.
 */
namespace JallaRel.IbDac.Design {
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac.Design;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCMenu")]
    public partial class TIBCMenu : TDAProductMenu {
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIBCMenu : TDAProductMenu.__nebf931d6606381819081a1cb {
            
            /// <summary>
            /// FClassParent comes from the TDAProductMenu metaclass, which places this metaclass
            /// directly below it in the chain.
            /// </summary>
            public MetaTIBCMenu() {
                this.FInstanceTypeHandle = typeof(TIBCMenu).TypeHandle;
                this.FClassParent = TDAProductMenu.__nebf931d6606381819081a1cb.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// bd is assigned first, so it is already set before TIBCMenu's own static
            /// initialization runs.
            /// </summary>
            static MetaTIBCMenu() {
                JallaRel.IbDac.Design.TIBCMenu.MetaTIBCMenu.bd = new JallaRel.IbDac.Design.TIBCMenu.MetaTIBCMenu();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCMenu).TypeHandle);
            }
            
            /// <summary>
            /// Overrides the parent's constructor entry point so that calls made through the
            /// parent type create the InterBase menu.
            /// </summary>
            public override object __n44d8890f883820620ec58307() {
                object @as = new JallaRel.IbDac.Design.TIBCMenu();
                return @as;
            }
        }
    }
}
