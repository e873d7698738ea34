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
  /// Form editing update SQL statements; it has only the edit-SQL and generator tabs.
  /// </summary>
  [TUnitName("JallaRel.MyDac.Design.MyUpdateSQLEditor")]
  public class TMyUpdateSQLEditorForm : TDAUpdateSQLEditorForm {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public new class Meta : TDAUpdateSQLEditorForm.Meta {
      public static new Meta Instance;
      static Meta() {
        Instance = new Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TMyUpdateSQLEditorForm).TypeHandle);
      }
      public Meta() {
        FInstanceTypeHandle = typeof(TMyUpdateSQLEditorForm).TypeHandle;
        FClassParent = TDAUpdateSQLEditorForm.Meta.Instance;
      }
      public override object Create(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.TDADesignUtils))]TDADesignUtilsAlias.TDADesignUtils DADesignUtilsClass) { return new TMyUpdateSQLEditorForm(Owner, DADesignUtilsClass); }
      public override object CreateNew(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.TFormStyle.fsNormal)]TCustomForm.TFormStyle s) { return new TMyUpdateSQLEditorForm(AOwner, Dummy, s); }
    }

    /// <summary>
    /// Forces the unit's class constructor before the form is used.
    /// </summary>
    static TMyUpdateSQLEditorForm() {
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyUpdateSQLEditor).TypeHandle);
    }

    public TMyUpdateSQLEditorForm(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.TDADesignUtils))]TDADesignUtilsAlias.TDADesignUtils DADesignUtilsClass) : base(Owner, DADesignUtilsClass) {
    }

    [TIdentifier("CreateNew")]
    public TMyUpdateSQLEditorForm(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.TFormStyle.fsNormal)]TCustomForm.TFormStyle s) : base(AOwner, Dummy, s) {
    }

    /// <summary>
    /// Both frames must be assigned before base.DoInit runs.
    /// </summary>
    protected internal override void DoInit() {
      FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.Meta.Instance, shEditSQL);
      FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TDASQLGeneratorFrame.Meta.Instance, shGenerator);
      base.DoInit();
    }
  }
}
