/*
 * Stored procedure editor form, set up like the query editor but with a different tab layout.
 * DoInit fills every frame field through AddTab, putting a TMySPCallFrame on both the SQL sheet
 * and the generator SP-call sheet. It then hides the generator sheet and runs the base
 * initialization. DoError passes EMyError to MyCommandEditor.DoError and leaves other exceptions
 * to the base handler, and StoredProc is re-declared to hide it from the property browser.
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
  [TUnitName("JallaRel.MyDac.Design.MyStoredProcEditor")]
  public class TMyStoredProcEditorForm : TDAStoredProcEditorForm {
    /// <summary>
    /// Metaclass: Instance is the shared object, FClassParent links the parent form's metaclass,
    /// and the two overrides build a TMyStoredProcEditorForm with the matching constructor.
    /// </summary>
    [ComVisible(false)]
    [CLSCompliant(false)]
    public new class Meta : TDAStoredProcEditorForm.__n4dc92755ee3af840efc1a1da {
      public static new Meta Instance;
      static Meta() {
        Instance = new Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TMyStoredProcEditorForm).TypeHandle);
      }
      public Meta() {
        FInstanceTypeHandle = typeof(TMyStoredProcEditorForm).TypeHandle;
        FClassParent = TDAStoredProcEditorForm.__n4dc92755ee3af840efc1a1da.__nb235c1e93c71e7796b98d39c;
      }
      public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) { return new TMyStoredProcEditorForm(Owner, DADesignUtilsClass); }
      public override object CreateNew(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)]TCustomForm.__n0be0df517a220723ab663310 s) { return new TMyStoredProcEditorForm(AOwner, Dummy, s); }
    }

    static TMyStoredProcEditorForm() {
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyStoredProcEditor).TypeHandle);
    }

    public TMyStoredProcEditorForm(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) : base(Owner, DADesignUtilsClass) {
    }

    [TIdentifier("CreateNew")]
    public TMyStoredProcEditorForm(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)]TCustomForm.__n0be0df517a220723ab663310 s) : base(AOwner, Dummy, s) {
    }

    protected internal override void DoInit() {
      // The SQL sheet holds a TMySPCallFrame stored in FSQLFrame, so the cast to TDASQLFrame
      // requires that class to derive from it; otherwise this line throws.
      FSQLFrame = (TDASQLFrame)AddTab(TMySPCallFrame.Meta.Instance, shSQL);
      FParamsFrame = (TDAParamsFrame)AddTab(TMyParamsFrame.Meta.Instance, shParameters);
      FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros);
      FSPCallFrame = (TDASPCallFrame)AddTab(TMySPCallFrame.Meta.Instance, shGeneratorSPC);
      FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL);
      FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4.__nb235c1e93c71e7796b98d39c, shGenerator);
      // The generator frame is still created and assigned like the others; only its sheet is
      // hidden from the user.
      shGenerator.TabVisible = false;
      // Base initialization comes last, after all six frame fields have been assigned.
      base.DoInit();
    }

    protected internal override void DoError(Exception E) {
      // Only EMyError gets the MyCommandEditor handling; any other exception type goes to
      // base.DoError.
      if (E is EMyError)
        JallaRel.MyDac.Design.Units.MyCommandEditor.DoError(this, E as EMyError);
      else
        base.DoError(E);
    }

    /// <summary>
    /// Browsable false keeps StoredProc out of the property browser; both accessors forward to the
    /// base property.
    /// </summary>
    [Browsable(false)]
    public new TCustomDADataSet StoredProc {
      get { return base.StoredProc; }
      set { base.StoredProc = value; }
    }
  }
}
