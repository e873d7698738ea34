/*
 * Query editor form that builds its tab pages and routes errors. DoInit creates one frame per tab
 * sheet through AddTab, using TMyParamsFrame and TMySPCallFrame for the parameter and stored
 * procedure call tabs and the shared frame classes for the others, then calls the base
 * initialization. DoError sends EMyError exceptions to MyCommandEditor.DoError and every other
 * exception to the base handler. Query is re-declared only to hide it from the property browser.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design.DesignIntf;
using Borland.Vcl.Design.DesignEditors;
using JallaRel.Dac.Design;
using JallaRel.Dac;
using JallaRel.MyDac;
using JallaRel.MyDac.Design;

namespace JallaRel.MyDac.Design {
  [TUnitName("JallaRel.MyDac.Design.MyQueryEditor")]
  public class TMyQueryEditorForm : TDAQueryEditorForm {
    /// <summary>
    /// Metaclass: Instance is the shared object, FClassParent links it to the parent form's
    /// metaclass, and the overrides build a TMyQueryEditorForm with the matching constructor.
    /// </summary>
    [CLSCompliant(false)]
    [ComVisible(false)]
    public new class Meta : TDAQueryEditorForm.__nd7b94f933ea8d546b9ea7d2f {
      public static new Meta Instance;
      static Meta() {
        Instance = new Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TMyQueryEditorForm).TypeHandle);
      }
      public Meta() {
        FInstanceTypeHandle = typeof(TMyQueryEditorForm).TypeHandle;
        FClassParent = TDAQueryEditorForm.__nd7b94f933ea8d546b9ea7d2f.__nb235c1e93c71e7796b98d39c;
      }
      public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) { return new TMyQueryEditorForm(Owner, DADesignUtilsClass); }
      public override object CreateNew(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)]TCustomForm.__n0be0df517a220723ab663310 s) { return new TMyQueryEditorForm(AOwner, Dummy, s); }
    }

    static TMyQueryEditorForm() {
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyQueryEditor).TypeHandle);
    }

    public TMyQueryEditorForm(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) : base(Owner, DADesignUtilsClass) {
    }

    [TIdentifier("CreateNew")]
    public TMyQueryEditorForm(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)]TCustomForm.__n0be0df517a220723ab663310 s) : base(AOwner, Dummy, s) {
    }

    protected internal override void DoInit() {
      // Every frame field is set before base.DoInit, which runs last. Each AddTab result is cast
      // to the field's frame type, so a frame class not derived from it throws here.
      FSQLFrame = (TDASQLFrame)AddTab(TDASQLFrame.__nfc7782fb4ca98d44f467d424.__nb235c1e93c71e7796b98d39c, shSQL);
      FParamsFrame = (TDAParamsFrame)AddTab(TMyParamsFrame.Meta.Instance, shParameters);
      FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros);
      // The SP-call tab gets the TMySPCallFrame subclass in place of a shared frame class.
      FSPCallFrame = (TDASPCallFrame)AddTab(TMySPCallFrame.Meta.Instance, shGeneratorSPC);
      FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL);
      FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4.__nb235c1e93c71e7796b98d39c, shGenerator);
      base.DoInit();
    }

    protected internal override void DoError(Exception E) {
      // The as cast below cannot yield null, since this is test has already passed.
      if (E is EMyError)
        JallaRel.MyDac.Design.Units.MyCommandEditor.DoError(this, E as EMyError);
      else
        base.DoError(E);
    }

    /// <summary>
    /// Browsable false keeps Query out of the property browser; get and set simply forward to
    /// base.Query.
    /// </summary>
    [Browsable(false)]
    public new TCustomDADataSet Query {
      get { return base.Query; }
      set { base.Query = value; }
    }
  }
}
