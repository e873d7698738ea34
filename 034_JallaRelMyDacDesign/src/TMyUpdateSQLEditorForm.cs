/*
 * Update SQL editor form with two tabs. DoInit adds the update-SQL frame on shEditSQL and the SQL
 * generator frame on shGenerator, using the shared frame classes, then runs the base
 * initialization. It adds no frames of its own subclasses and does no error routing.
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
  [TUnitName("JallaRel.MyDac.Design.MyUpdateSQLEditor")]
  public class TMyUpdateSQLEditorForm : TDAUpdateSQLEditorForm {
    /// <summary>
    /// Metaclass: Instance is the shared object, and FClassParent links it to the parent form's
    /// metaclass. The two overrides build a TMyUpdateSQLEditorForm with the matching constructor,
    /// so code holding only the metaclass gets this form type.
    /// </summary>
    [ComVisible(false)]
    [CLSCompliant(false)]
    public new class Meta : TDAUpdateSQLEditorForm.__n6c14c6888b6313789db104e4 {
      public static new Meta Instance;
      static Meta() {
        // Instance is created first, and then the form's static constructor is forced so the
        // MyUpdateSQLEditor unit initializes along with the metaclass.
        Instance = new Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TMyUpdateSQLEditorForm).TypeHandle);
      }
      public Meta() {
        FInstanceTypeHandle = typeof(TMyUpdateSQLEditorForm).TypeHandle;
        FClassParent = TDAUpdateSQLEditorForm.__n6c14c6888b6313789db104e4.__nb235c1e93c71e7796b98d39c;
      }
      public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) { return new TMyUpdateSQLEditorForm(Owner, DADesignUtilsClass); }
      public override object CreateNew(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)]TCustomForm.__n0be0df517a220723ab663310 s) { return new TMyUpdateSQLEditorForm(AOwner, Dummy, s); }
    }

    static TMyUpdateSQLEditorForm() {
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyUpdateSQLEditor).TypeHandle);
    }

    public TMyUpdateSQLEditorForm(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) : base(Owner, DADesignUtilsClass) {
    }

    [TIdentifier("CreateNew")]
    public TMyUpdateSQLEditorForm(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)]TCustomForm.__n0be0df517a220723ab663310 s) : base(AOwner, Dummy, s) {
    }

    protected internal override void DoInit() {
      // Unlike the query and stored procedure editors, only these two frames are created, and both
      // are assigned before base.DoInit runs.
      FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL);
      FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4.__nb235c1e93c71e7796b98d39c, shGenerator);
      base.DoInit();
    }
  }
}
