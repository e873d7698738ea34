/*
 * Subclasses TAliasTypeBase so that GetOriginalType reports the nested type m of
 * TCustomComponentAttr as its original type.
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

    public class TCustomComponentAttrClass : TAliasTypeBase
    {
        
        public TCustomComponentAttrClass()
        {
        }
        
        public override Type GetOriginalType()
        {
            // typeof is resolved at compile time, so every instance returns the same Type.
            return typeof(JallaRel.Dac.DsManager.TCustomComponentAttr.m);
        }
    }
}
