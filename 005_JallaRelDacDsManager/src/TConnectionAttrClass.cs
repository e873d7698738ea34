/*
 * Subclasses TAliasTypeBase so that GetOriginalType reports the nested type ag of TConnectionAttr
 * as its original type.
 */
namespace JallaRel.Dac.DsManager
{
    using System;
    using Borland.Delphi;
    using JallaRel.Dac;
    using Borland.Vcl;
    using Borland.Vcl.Design.DesignIntf;
    using Borland.Vcl.Design.DesignEditors;
    using Borland.Studio.Vcl.Design.ColEditors;
    using System.Runtime.CompilerServices;

    public class TConnectionAttrClass : TAliasTypeBase
    {
        
        public TConnectionAttrClass()
        {
        }
        
        public override Type GetOriginalType()
        {
            // The class keeps no state, and typeof fixes the returned Type at compile time.
            return typeof(JallaRel.Dac.DsManager.TConnectionAttr.ag);
        }
    }
}
