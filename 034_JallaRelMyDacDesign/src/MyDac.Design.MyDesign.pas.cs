/*
 * Design-time property editors for MyDac components. The stored-procedure names editor finds a
 * connection for the edited component and opens a modal names dialog in stored-procedure mode.
 * When that dialog returns OK, it writes the chosen names back to a TMyDump. The index editor
 * offers a drop-down value list without auto-fill. The connect-dialog editor narrows the
 * designer's component list to TMyConnectDialog instances.
 */
namespace JallaRel.MyDac.Design {
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.MyDac;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Vcl;
using Borland.Vcl.Design;

public partial class TMyStoredProcNamesEditor : TStringProperty
{
    public override TPropertyAttributes GetAttributes() {
        return TPropertyAttributes.paDialog;
    }
    
    public override void Edit() {
        Component component;
        TMyNamesForm Dialog;
        // Only the first selected component is used, even when the property is edited across
        // several components.
        component = GetComponent(0) as Component;
        TCustomDAConnection connection = TMyDesignUtilsAlias.f.bo.GetConnection(component);
        // Without a connection the dialog is never created, so the property stays unchanged.
        if (connection != null) {
            Dialog = new TMyNamesForm(null, TMyDesignUtilsAlias.f.bo);
            try {
                Dialog.Connection = connection;
                Dialog.Mode = TNamesMode.nmSProc;
                if (component is TMyDump) {
                    // Replaces the connection set above with the dump's own when it has one;
                    // otherwise the looked-up connection is kept.
                    Dialog.Connection = ((TMyDump)component).Connection ?? connection;
                    Dialog.Names = ((TMyDump)component).StoredProcNames;
                }
                else
                    Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesign.pas", 445);
                Dialog.ShowModal();
                // Names are written back only on OK; any other result leaves StoredProcNames as it
                // was.
                if (Dialog.ModalResult == TModalResult.mrOk) {
                    if (component is TMyDump)
                        ((TMyDump)component).StoredProcNames = Dialog.Names;
                    else
                        Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesign.pas", 452);
                }
            } finally {Dialog.Free();}
        }
    }
    public TMyStoredProcNamesEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) {
    }
    static TMyStoredProcNamesEditor() {
        // Forces the MyDesign unit's class constructor to run before this editor is first used.
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyDesign).TypeHandle);
    }
}
public partial class TMyTableOptionsHandlerIndexEditor : TStringProperty
{
    public override TPropertyAttributes GetAttributes() {
        return TPropertyAttributes.paValueList;
    }
    
    /// <summary>
    /// Returning false stops the Object Inspector from completing typed text from the value list.
    /// </summary>
    public override bool AutoFill() {
        return false;
    }
    public TMyTableOptionsHandlerIndexEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) {
    }
    static TMyTableOptionsHandlerIndexEditor() {
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyDesign).TypeHandle);
    }
}
public partial class TMyConnectDialogPropertyEditor : TComponentProperty
{
    /// <summary>
    /// Holds the caller's callback for the duration of GetValues, so CheckComponent can forward
    /// accepted names to it.
    /// </summary>
    internal TGetStrProc FCheckProc;
    internal void CheckComponent(string Value) {
        Component TheComponent;
        TheComponent = ((IDesigner60)Designer).GetComponent(Value);
        // Names the designer cannot resolve to a component pass through, as do TMyConnectDialog
        // instances; names of other component types are dropped.
        if ((TheComponent == null) || (TheComponent is TMyConnectDialog)) {
            FCheckProc(Value);
        }
    }
    public override void GetValues(TGetStrProc Proc) {
        FCheckProc = Proc;
        // The base enumerates candidate names through CheckComponent, which filters them before
        // handing them on to Proc.
        base.GetValues(CheckComponent);
    }
    public TMyConnectDialogPropertyEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) {
    }
    static TMyConnectDialogPropertyEditor() {
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyDesign).TypeHandle);
    }
}
}
