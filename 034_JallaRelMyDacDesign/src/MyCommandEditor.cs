/*
 * Defines the design-time SQL editor form for a command component. On initialization it adds four
 * tabs (SQL text, parameters, macros and stored-procedure call generation), each built from a
 * frame class object, and only then runs the base initialization. Errors of type EMyError go to
 * the static MyCommandEditor.DoError together with this form; any other exception goes to the base
 * handler. The nested __Class object records the form's type handle and parent class object and
 * can create the form through either constructor.
 */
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
/// <summary>
/// The parameters and stored-procedure call tabs use the provider-specific TMyParamsFrame and
/// TMySPCallFrame class objects, while the SQL and macros tabs use the shared frame classes. Each
/// AddTab result is cast to the type of the field it fills, and the fields are set before
/// base.DoInit is called.
/// </summary>
protected internal override void DoInit()
{
FSQLFrame = (TDASQLFrame)AddTab(TDASQLFrame.__nfc7782fb4ca98d44f467d424.__nb235c1e93c71e7796b98d39c, shSQL);
FParamsFrame = (TDAParamsFrame)AddTab(TMyParamsFrame.Meta.Instance, shParameters);
FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros);
FSPCallFrame = (TDASPCallFrame)AddTab(TMySPCallFrame.Meta.Instance, shGeneratorSPC);
base.DoInit();
}
protected internal override void DoError(Exception E)
{
// The 'as' cast cannot yield null here because the 'is' test has just passed.
if (E is EMyError)
  MyCommandEditor.DoError(this, E as EMyError);
else
  base.DoError(E);
}

    /// <summary>
    /// Redeclared with 'new' only so it can carry Browsable(false); both accessors pass straight
    /// through to the base SQL property.
    /// </summary>
    [Browsable(false)]
    public new TCustomDASQL SQL
    {
      get
      {
        return base.SQL;
      }
      set
      {
        base.SQL = value;
      }
    }
    static TMyCommandEditorForm()
    {
        // Forces the static constructor of the MyCommandEditor unit class to run before this form
        // type is first used.
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyCommandEditor).TypeHandle);
    }

    public TMyCommandEditorForm(Component Owner, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
        : base(Owner, DADesignUtilsClass)
    {
    }

    public TMyCommandEditorForm(Component AOwner, int Dummy = 0, TCustomForm.__n0be0df517a220723ab663310 s = 0)
        : base(AOwner, Dummy, s)
    {
    }
    
    [ComVisible(false)][CLSCompliant(false)]public class __Class : TDASQLEditorForm.__n442d365ebfb2ff409c9b6e33
    {
        internal static new __Class __instance;

        public __Class()
        {
            FInstanceTypeHandle = typeof(TMyCommandEditorForm).TypeHandle;
            FClassParent = TDASQLEditorForm.__n442d365ebfb2ff409c9b6e33.__nb235c1e93c71e7796b98d39c;
        }

        public override object __n44d8890f883820620ec58307(Component Owner, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
        {
            TMyCommandEditorForm result = null;
            result = new TMyCommandEditorForm(Owner, DADesignUtilsClass);
            return result;
        }

        public override object CreateNew(Component AOwner, int Dummy = 0, TCustomForm.__n0be0df517a220723ab663310 s = 0)
        {
            TMyCommandEditorForm result = null;
            result = new TMyCommandEditorForm(AOwner, Dummy, s);
            return result;
        }
        
        /// <summary>
        /// Creates the single shared __instance, then runs the form's own static constructor.
        /// </summary>
        static __Class()
        {
            __instance = new TMyCommandEditorForm.__Class();
            RuntimeHelpers.RunClassConstructor(typeof(TMyCommandEditorForm).TypeHandle);
        }
    }
}

} /* namespace JallaRel.MyDac.Design */
