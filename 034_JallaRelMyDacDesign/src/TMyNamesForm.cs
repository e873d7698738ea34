/*
 * Dual-list dialog for picking table or stored procedure names from a connection. Callers set
 * Connection, Mode and Names before showing it, and Mode picks the list captions and which
 * connection call fills the source list. Names is a single string: GetDstListItems splits it into
 * the destination list through MyAccess.TableNamesToList, and DoSave joins the destination list
 * back through MyAccess.TableNamesFromList. GetComponent and SetComponent map the base form's
 * generic component onto FConnection, so Connection and the base component are one value.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Vcl.Design.DesignIntf;
using Borland.Vcl.Design.DesignEditors;
using JallaRel.Dac.Design;
using JallaRel.Dac;
using JallaRel.MyDac.Units;
using JallaRel.MyDac.Design;

namespace JallaRel.MyDac.Design {
  [TUnitName("JallaRel.MyDac.Design.MyNamesEditor")]
  public partial class TMyNamesForm : TDADualListEditorForm {
    /// <summary>
    /// Chooses between table and stored procedure names; read by the caption and list-filling
    /// overrides.
    /// </summary>
    protected internal TNamesMode FMode;
    protected internal TCustomDAConnection FConnection;
    /// <summary>
    /// Name list passed into and out of the dialog, in the string form MyAccess converts to and
    /// from list items.
    /// </summary>
    protected internal string FNames;
    /// <summary>
    /// Metaclass for this form: Instance is the shared object, FClassParent links the parent form's
    /// metaclass, and the two overrides build a TMyNamesForm with the matching constructor.
    /// </summary>
    [ComVisible(false)]
    [CLSCompliant(false)]
    public new class Meta : TDADualListEditorForm.__n61a794e766261683d9e68577 {
      public static new Meta Instance;
      static Meta() {
        Instance = new Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TMyNamesForm).TypeHandle);
      }
      public Meta() {
        FInstanceTypeHandle = typeof(TMyNamesForm).TypeHandle;
        FClassParent = TDADualListEditorForm.__n61a794e766261683d9e68577.__nb235c1e93c71e7796b98d39c;
      }
      public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) { return new TMyNamesForm(Owner, DADesignUtilsClass); }
      public override object CreateNew(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)]TCustomForm.__n0be0df517a220723ab663310 s) { return new TMyNamesForm(AOwner, Dummy, s); }
    }

    static TMyNamesForm() {
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyNamesEditor).TypeHandle);
    }

    public TMyNamesForm(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) : base(Owner, DADesignUtilsClass) {
    }

    [TIdentifier("CreateNew")]
    public TMyNamesForm(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)]TCustomForm.__n0be0df517a220723ab663310 s) : base(AOwner, Dummy, s) {
    }

    protected internal override Component GetComponent() {
      return FConnection;
    }

    protected internal override void SetComponent(Component Value) {
      // The hard cast throws InvalidCastException for a component that is not a
      // TCustomDAConnection; null passes through unchanged.
      FConnection = (TCustomDAConnection)Value;
    }

    protected internal override void DoInit() {
      // Abort raises a silent exception, so with no connection the base initialization never runs.
      if (Connection == null)
        SysUtils.Abort();
      base.DoInit();
    }
    
    protected internal override void DoSave() {
      // Names is replaced by the destination list's contents, not merged with its earlier value.
      Names = MyAccess.TableNamesFromList(DstList.Items);
    }

    protected internal override string GetSrcLabelCaption() {
      string result = "";
      switch (Mode) {
        case TNamesMode.nmTables: result = "Available tables"; break;
        case TNamesMode.nmSProc: result = "Available stored procedures"; break;
        // Any other mode fails the assertion and the caption stays an empty string.
        default: Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyNamesEditor.pas", 114); break;
      }
      return result;
    }

    protected internal override void GetSrcListItems(TStrings Items) {
      switch (Mode) {
        // Source names come from the connection itself; in nmSProc mode stored procedure names are
        // listed instead of table names.
        case TNamesMode.nmTables: Connection.GetTableNames(Items); break;
        case TNamesMode.nmSProc: Connection.GetStoredProcNames(Items); break;
        default: Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyNamesEditor.pas", 126); break;
      }
    }

    protected internal override string GetDestLabelCaption() {
      string result = "";
      switch (Mode) {
        case TNamesMode.nmTables: result = "Selected tables"; break;
        case TNamesMode.nmSProc: result = "Selected stored procedures"; break;
        default: Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyNamesEditor.pas", 97); break;
      }
      return result;
    }

    protected internal override void GetDstListItems(TStrings Items) {
      // The destination list is rebuilt from the Names string, so names chosen before the dialog
      // opened start on the selected side.
      MyAccess.TableNamesToList(Names, DstList.Items);
    }

    [Browsable(false)]
    public TNamesMode Mode {
      get { return FMode; }
      set { FMode = value; }
    }

    [Browsable(false)]
    public TCustomDAConnection Connection {
      get { return FConnection; }
      set { FConnection = value; }
    }

    [Browsable(false)]
    public String Names {
      get { return FNames; }
      set { FNames = value; }
    }
  }
}
