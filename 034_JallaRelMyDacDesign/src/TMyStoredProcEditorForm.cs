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
  /// <summary>
  /// Form editing a MySQL stored procedure component, built on the shared stored procedure editor.
  /// </summary>
  [TUnitName("JallaRel.MyDac.Design.MyStoredProcEditor")]
  public class TMyStoredProcEditorForm : TDAStoredProcEditorForm {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public new class Meta : TDAStoredProcEditorForm.Meta {
      public static new Meta Instance;
      /// <summary>
      /// Instance is created first, then the form's class constructor is forced so its unit is
      /// initialized.
      /// </summary>
      static Meta() {
        Instance = new Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TMyStoredProcEditorForm).TypeHandle);
      }
      public Meta() {
        FInstanceTypeHandle = typeof(TMyStoredProcEditorForm).TypeHandle;
        FClassParent = TDAStoredProcEditorForm.Meta.Instance;
      }
      public override object Create(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.TDADesignUtils))]TDADesignUtilsAlias.TDADesignUtils DADesignUtilsClass) { return new TMyStoredProcEditorForm(Owner, DADesignUtilsClass); }
      public override object CreateNew(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.TFormStyle.fsNormal)]TCustomForm.TFormStyle s) { return new TMyStoredProcEditorForm(AOwner, Dummy, s); }
    }

    static TMyStoredProcEditorForm() {
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyStoredProcEditor).TypeHandle);
    }

    public TMyStoredProcEditorForm(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.TDADesignUtils))]TDADesignUtilsAlias.TDADesignUtils DADesignUtilsClass) : base(Owner, DADesignUtilsClass) {
    }

    [TIdentifier("CreateNew")]
    public TMyStoredProcEditorForm(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.TFormStyle.fsNormal)]TCustomForm.TFormStyle s) : base(AOwner, Dummy, s) {
    }

    /// <summary>
    /// Tabs are added before base.DoInit, which relies on the frame fields being assigned.
    /// </summary>
    protected internal override void DoInit() {
      // The SQL tab shows a stored-procedure call frame instead of a plain SQL frame, so the cast
      // to TDASQLFrame depends on that frame type deriving from it.
      FSQLFrame = (TDASQLFrame)AddTab(TMySPCallFrame.Meta.Instance, shSQL);
      FParamsFrame = (TDAParamsFrame)AddTab(TMyParamsFrame.Meta.Instance, shParameters);
      FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.Meta.Instance, shMacros);
      FSPCallFrame = (TDASPCallFrame)AddTab(TMySPCallFrame.Meta.Instance, shGeneratorSPC);
      FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.Meta.Instance, shEditSQL);
      FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TDASQLGeneratorFrame.Meta.Instance, shGenerator);
      // The generator frame is still created so its field is set, but its tab is hidden for stored
      // procedures.
      shGenerator.TabVisible = false;
      base.DoInit();
    }

    /// <summary>
    /// MySQL errors are routed to the command editor's handler; every other exception goes to the
    /// base form.
    /// </summary>
    protected internal override void DoError(Exception E) {
      if (E is EMyError)
        JallaRel.MyDac.Design.Units.MyCommandEditor.DoError(this, E as EMyError);
      else
        base.DoError(E);
    }

    [Browsable(false)]
    public new TCustomDADataSet StoredProc {
      get { return base.StoredProc; }
      set { base.StoredProc = value; }
    }
  }
}
