/*
 * Declares three design-time editor classes with no members of their own, so each behaves exactly
 * like its VCL base property editor; each attribute records the same Delphi unit name.
 */
using Borland.Vcl;
using JallaRel.SecureBridge;
using Borland.Vcl.Design;
using Borland.Delphi;

namespace JallaRel.SecureBridge.Design
{
    [TUnitNameAttribute("JallaRel.SecureBridge.Design.ScDesign")]
public class TScRootKeyEditor : TInt64Property {
}

    [TUnitNameAttribute("JallaRel.SecureBridge.Design.ScDesign")]
public class TProviderNameEditor : TStringProperty {
}

    [TUnitNameAttribute("JallaRel.SecureBridge.Design.ScDesign")]
public class TCertStoreNameEditor : TStringProperty {
}

}
