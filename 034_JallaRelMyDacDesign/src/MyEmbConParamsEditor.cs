/*
 * Provides a dialog for editing the raw parameter lines of an embedded connection in a memo.
 * DoActivate copies the connection's Params into the memo and clears Modified, and any later memo
 * edit sets Modified again. DoSave writes the memo lines back to Params before the base save runs.
 * The connection being edited is the TMyEmbConnection held in FConnection, set through the
 * Connection property or SetComponent.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JallaRel.Dac.Design;
using Borland.Vcl;
using System.ComponentModel;
using JallaRel.MyDac;
    
namespace JallaRel.MyDac.Design
{
public partial class
TMyEmbConParamsEditorForm : TCREditorForm
{
public void MemoChange(Object Sender)
{
Modified = true;
}
protected internal override void DoActivate()
{
base.DoActivate();
Memo.Lines = Connection.Params;
// Cleared after loading, so the freshly loaded text counts as unmodified.
Modified = false;
}
protected internal override void DoSave()
{
// Params is written before base.DoSave runs.
Connection.Params = Memo.Lines;
base.DoSave();
}
protected internal override Component GetComponent()
{
Component result = FConnection;
return result;
}
protected internal override void SetComponent(Component Value)
{
// The cast throws InvalidCastException for any non-null component that is not a TMyEmbConnection.
FConnection = (TMyEmbConnection)Value;
}
[Browsable(false)]
public TMyEmbConnection Connection
{
    get
    {
        TMyEmbConnection result = FConnection;
        return result;
    }
    set
    {
        FConnection = value;
    }
}
    static TMyEmbConParamsEditorForm()
    {
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyEmbConParamsEditor).TypeHandle);
    }

    public TMyEmbConParamsEditorForm(Component Owner, DACDesignUtilsClass DADesignUtilsClass) : 
            base(Owner, DADesignUtilsClass)
    {
    }

    public TMyEmbConParamsEditorForm(Component AOwner, int Dummy = 0, TCustomForm.TCreateNewKind s = 0) : 
            base(AOwner, Dummy, s)
    {
    }
    
    /// <summary>
    /// Class object that records the form's type handle and parent class object and creates the
    /// form through either constructor overload.
    /// </summary>
    [ComVisible(false)]
    [CLSCompliant(false)]
    public new class __Class : TCREditorForm.__Class
    {
        
        static __Class()
        {
            // Creates the shared __instance, then runs the form's own static constructor.
            __instance = new TMyEmbConParamsEditorForm.__Class();
            RuntimeHelpers.RunClassConstructor(typeof(TMyEmbConParamsEditorForm).TypeHandle);
        }
        
        public __Class()
        {
            FInstanceTypeHandle = typeof (TMyEmbConParamsEditorForm).TypeHandle;
            FClassParent = TCREditorForm.__Class.__instance;
        }

        public override object Create(Component Owner, DACDesignUtilsClass DADesignUtilsClass)
        {
            object result = new TMyEmbConParamsEditorForm(Owner, DADesignUtilsClass);
            return result;
        }

        public override object Create(Component AOwner, int Dummy = 0, TCustomForm.TCreateNewKind s = 0)
        {
            object result = new TMyEmbConParamsEditorForm(AOwner, Dummy, s);
            return result;
        }
        
        internal static new __Class __instance;
    }
}

} /* namespace JallaRel.MyDac.Design */
