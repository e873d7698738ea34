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
  /// Form editing a MySQL query component; it adds MySQL-specific parameter and stored-procedure
  /// call frames to the shared query editor.
  /// </summary>
  [TUnitName("JallaRel.MyDac.Design.MyQueryEditor")]
  public class TMyQueryEditorForm : TDAQueryEditorForm {
    [CLSCompliant(false)]
    [ComVisible(false)]
    public new class Meta : TDAQueryEditorForm.Meta {
      public static new Meta Instance;
      /// <summary>
      /// Runs the form's own class constructor once the metaclass exists, so unit initialization
      /// happens before any instance is created.
      /// </summary>
      static Meta() {
        Instance = new Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TMyQueryEditorForm).TypeHandle);
      }
      public Meta() {
        FInstanceTypeHandle = typeof(TMyQueryEditorForm).TypeHandle;
        // Links to the parent metaclass so class-level lookups walk up to TDAQueryEditorForm.
        FClassParent = TDAQueryEditorForm.Meta.Instance;
      }
      public override object Create(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.TDADesignUtils))]TDADesignUtilsAlias.TDADesignUtils DADesignUtilsClass) { return new TMyQueryEditorForm(Owner, DADesignUtilsClass); }
      public override object CreateNew(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.TFormStyle.fsNormal)]TCustomForm.TFormStyle s) { return new TMyQueryEditorForm(AOwner, Dummy, s); }
    }

    static TMyQueryEditorForm() {
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyQueryEditor).TypeHandle);
    }

    public TMyQueryEditorForm(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.TDADesignUtils))]TDADesignUtilsAlias.TDADesignUtils DADesignUtilsClass) : base(Owner, DADesignUtilsClass) {
    }

    [TIdentifier("CreateNew")]
    public TMyQueryEditorForm(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.TFormStyle.fsNormal)]TCustomForm.TFormStyle s) : base(AOwner, Dummy, s) {
    }

    /// <summary>
    /// Frames are assigned before base.DoInit runs, since the base initialization works with the
    /// frame fields set here.
    /// </summary>
    protected internal override void DoInit() {
      FSQLFrame = (TDASQLFrame)AddTab(TDASQLFrame.Meta.Instance, shSQL);
      // The parameters tab uses the MySQL frame while the field keeps the generic frame type.
      FParamsFrame = (TDAParamsFrame)AddTab(TMyParamsFrame.Meta.Instance, shParameters);
      FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.Meta.Instance, shMacros);
      FSPCallFrame = (TDASPCallFrame)AddTab(TMySPCallFrame.Meta.Instance, shGeneratorSPC);
      FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.Meta.Instance, shEditSQL);
      FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TDASQLGeneratorFrame.Meta.Instance, shGenerator);
      base.DoInit();
    }

    /// <summary>
    /// MySQL errors are shown through the command editor's handler; any other exception goes to the
    /// base handler.
    /// </summary>
    protected internal override void DoError(Exception E) {
      if (E is EMyError)
        JallaRel.MyDac.Design.Units.MyCommandEditor.DoError(this, E as EMyError);
      else
        base.DoError(E);
    }

    /// <summary>
    /// Hidden from the property browser; it only passes through to the base property.
    /// </summary>
    [Browsable(false)]
    public new TCustomDADataSet Query {
      get { return base.Query; }
      set { base.Query = value; }
    }
  }
}
