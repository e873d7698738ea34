/*
 * Subclasses TAliasTypeBase so that GetOriginalType reports the nested type v of TCommonFieldAttr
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

    public class TCommonFieldAttrClass : TAliasTypeBase
    {
        
        public TCommonFieldAttrClass()
        {
        }
        
        public override Type GetOriginalType()
        {
            // typeof resolves at compile time, so every call yields the same Type.
            return typeof(JallaRel.Dac.DsManager.TCommonFieldAttr.v);
        }
    }
}
