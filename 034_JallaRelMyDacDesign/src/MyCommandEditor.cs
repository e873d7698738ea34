using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.MyDac;
using JallaRel.MyDac.Design.Units;
using Borland.Vcl;
using System.ComponentModel;
    
namespace JallaRel.MyDac.Design
{
  
public class
TMyCommandEditorForm : TDASQLEditorForm
{
protected internal override void DoInit()
{
// Frames are created before base.DoInit, which expects these fields to be assigned.
FSQLFrame = (TDASQLFrame)AddTab(TDASQLFrame.__Class.__instance, shSQL);
// The parameters and stored-procedure-call tabs use the MySQL-specific frame classes; SQL and
// macros use the generic ones.
FParamsFrame = (TDAParamsFrame)AddTab(TMyParamsFrame.__Class.__instance, shParameters);
FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.__Class.__instance, shMacros);
FSPCallFrame = (TDASPCallFrame)AddTab(TMySPCallFrame.__Class.__instance, shGeneratorSPC);
base.DoInit();
}
protected internal override void DoError(Exception E)
{
// MySQL errors go to the unit-level handler for MySQL-specific display; all other errors keep the
// base behaviour.
if (E is EMyError)
  MyCommandEditor.DoError(this, E as EMyError);
else
  base.DoError(E);
}

    [Browsable(false)]
    public new TCustomDASQL SQL
    {
      get
      {
        TCustomDASQL result = base.SQL;
        return result;
      }
      set
      {
        base.SQL = value;
      }
    }
    static TMyCommandEditorForm()
    {
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyCommandEditor).TypeHandle);
    }

    public TMyCommandEditorForm(Component Owner, DACDesignUtilsClass DADesignUtilsClass)
        : base(Owner, DADesignUtilsClass)
    {
    }

    public TMyCommandEditorForm(Component AOwner, int Dummy = 0, TCustomForm.TCreateNewKind s = 0)
        : base(AOwner, Dummy, s)
    {
    }
    
    [ComVisible(false)][CLSCompliant(false)]public class __Class : TDASQLEditorForm.__Class
    {
        internal static new __Class __instance;

        public __Class()
        {
            FInstanceTypeHandle = typeof(TMyCommandEditorForm).TypeHandle;
            FClassParent = TDASQLEditorForm.__Class.__instance;
        }

        public override object Create(Component Owner, DACDesignUtilsClass DADesignUtilsClass)
        {
            TMyCommandEditorForm result = null;
            result = new TMyCommandEditorForm(Owner, DADesignUtilsClass);
            return result;
        }

        public override object Create(Component AOwner, int Dummy = 0, TCustomForm.TCreateNewKind s = 0)
        {
            TMyCommandEditorForm result = null;
            result = new TMyCommandEditorForm(AOwner, Dummy, s);
            return result;
        }
        
        static __Class()
        {
            __instance = new TMyCommandEditorForm.__Class();
            RuntimeHelpers.RunClassConstructor(typeof(TMyCommandEditorForm).TypeHandle);
        }
    }
}

} /* namespace JallaRel.MyDac.Design */
