/*
 * Subclasses TAliasTypeBase so that GetOriginalType reports the nested type r of TDataSetAttr as
 * its original type.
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

    public class TDataSetAttrClass : TAliasTypeBase
    {
        
        public TDataSetAttrClass()
        {
        }
        
        public override Type GetOriginalType()
        {
            // No instance state is read here, and typeof yields one fixed Type per call.
            return typeof(JallaRel.Dac.DsManager.TDataSetAttr.r);
        }
    }
}
