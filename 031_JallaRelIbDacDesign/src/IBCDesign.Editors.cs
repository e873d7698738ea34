/*
 * Design-time property editors and component editors for the InterBase data-access components. The
 * transaction property editor adds a "<Default>" choice. Reading the property works out whether
 * that choice applies. Writing it clears the assignment through TIBCUtils and then calls Modified.
 * The key-generator editor fills a sorted drop-down with the connection's generator names. The
 * component editors each register context-menu verbs, and each static constructor first forces the
 * Units.IBCDesign class constructor to run.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;
using JallaRel.Dac;
using JallaRel.Dac.Design;

namespace JallaRel.IbDac.Design {
  [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCTransactionProperty : TComponentProperty {
    /// <summary>
    /// Forces the Units.IBCDesign class constructor to run before this type is first used, so that
    /// unit's initialization is already done; every class in this file repeats the pattern.
    /// </summary>
    static TIBCTransactionProperty() {
      RuntimeHelpers.RunClassConstructor(typeof(Units.IBCDesign).TypeHandle);
    }
    public TIBCTransactionProperty([In]IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount) {
    }

    /// <summary>
    /// Puts "&lt;Default&gt;" first, ahead of whatever the base editor lists, so the designer can
    /// pick it to drop an explicit transaction.
    /// </summary>
    public override void GetValues(TGetStrProc Proc) {
      Proc("<Default>");
      base.GetValues(Proc);
    }

    /// <summary>
    /// Looks up two transactions per component kind, the one TIBCUtils reports and the one held in
    /// the Transaction property, then compares them to choose between "&lt;Default&gt;" and the
    /// base text.
    /// </summary>
    public override string GetValue() {
      Component C;
      TIBCTransaction Defaulttx;
      TIBCTransaction tx;
      string Result = null;


      C = (Component)this.GetComponent(0);

      // Determine default transaction & actual Transaction

      Defaulttx = null;
      tx = null;
      if (C is TCustomIBCDataSet) {
        Defaulttx = TIBCUtils.GetTransaction((TCustomIBCDataSet)C);
        tx = ((TCustomIBCDataSet)C).Transaction;
      }
      else if (C is TIBCSQL) {
        Defaulttx = TIBCUtils.GetTransaction((TIBCSQL)C);
        tx = ((TIBCSQL)C).Transaction;
      }
      else if (C is TIBCScript) {
        // A script has no Transaction of its own, so both lookups go through its command cast to
        // TIBCSQL; the next line dereferences that cast, so this branch needs the command to be a
        // TIBCSQL.
        Defaulttx = TIBCUtils.GetTransaction(TDAScriptUtils.GetCommand((TDAScript)C) as TIBCSQL);
        tx = (TDAScriptUtils.GetCommand((TDAScript)C) as TIBCSQL).Transaction;
      }
      else if (C is TIBCConnection) {
        // For a connection only the default transaction is looked up; tx stays null and is not
        // used below.
        Defaulttx = TIBCUtils.GetDefaultTransaction((TIBCConnection)C);
      }
      else
        System.Diagnostics.Debug.Assert(false);

      // Get component value Result

      if (C is TIBCConnection) {
        // A connection shows "<Default>" when no default transaction is reported, otherwise the
        // base editor's text.
        if (Defaulttx == null)
          Result = "<Default>";
        else
          Result = base.GetValue();
      }
      else if ((C is TCustomIBCDataSet) || (C is TIBCSQL) || (C is TIBCScript)) {
        // Example: Transaction assigned but GetTransaction returns null gives "<Default>"; both
        // null, or GetTransaction non-null, gives the base text.
        if ((Defaulttx == null) && (tx != null))
          Result = "<Default>";
        else
          Result = base.GetValue();
      }
      else
        System.Diagnostics.Debug.Assert(false);

      // If C matched none of the kinds, Result is still null here, since Debug.Assert only acts in
      // debug builds.
      return Result;
    }

    public override void SetValue([In] string Value) {
      // Exact, case-sensitive match against the same literal GetValues offers; any other string
      // goes to the base SetValue.
      if (Value == "<Default>") {
        Component C;
        C = (Component)this.GetComponent(0);
        if (C is TCustomIBCDataSet)
          TIBCUtils.SetTransaction((TCustomIBCDataSet)C, null);
        else if (C is TIBCSQL)
          TIBCUtils.SetTransaction((TIBCSQL)C, null);
        else if (C is TIBCScript)
          TIBCUtils.SetTransaction(TDAScriptUtils.GetCommand((TDAScript)C) as TIBCSQL, null);
        else if (C is TIBCConnection)
          TIBCUtils.SetDefaultTransaction((TIBCConnection)C, null);
        else
          System.Diagnostics.Debug.Assert(false);
        // Modified is called here because the clearing goes through TIBCUtils instead of
        // base.SetValue, so the designer still sees a change.
        this.Modified();
      }
      else
        base.SetValue(Value);
    }
  }

  [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCKeyGeneratorProperty : TStringProperty {
    static TIBCKeyGeneratorProperty() {
      RuntimeHelpers.RunClassConstructor(typeof(Units.IBCDesign).TypeHandle);
    }
    public TIBCKeyGeneratorProperty([In]IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount) {
    }

    /// <summary>
    /// Lists generator names from the dataset's connection; with no connection the list stays
    /// empty, and the asserts only act in debug builds.
    /// </summary>
    public override void GetValues(TGetStrProc Proc) {
      if (this.PropCount <= 0)
        System.Diagnostics.Debug.Assert(false, "PropCount = 0");

      Component C;

      C = (Component)this.GetComponent(0);

      if (!(C is TCustomIBCDataSet))
        System.Diagnostics.Debug.Assert(false, C.GetType().Name);

      if (((TCustomIBCDataSet)C).Connection != null) {
        // The temporary list is freed in the finally block even if GetGeneratorNames or Proc
        // throws.
        TStringList List = new TStringList();
        try {
          ((TCustomIBCDataSet)C).Connection.GetGeneratorNames((Borland.Vcl.TStrings)List);
          // Sorted before being handed to Proc, so the drop-down shows names in sorted order
          // whatever order the connection returns.
          List.Sort();
          for (int i = 0; i < List.Count; i++)
            Proc(List.get_Strings(i));
        }
        finally {
          List.Free();
        }
      }
    }

    public override TPropertyAttributes GetAttributes() {
      // Marks the property as having a value list, so the Object Inspector shows a drop-down
      // filled by GetValues.
      return TPropertyAttributes.paValueList;
    }

    public override bool AutoFill() {
      // Turns off auto-completion from the list while typing, so a name that is not in the list
      // can still be entered.
      return false;
    }
  }

  [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCConnectionEditor : TDAConnectionEditor {
    static TIBCConnectionEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(Units.IBCDesign).TypeHandle);
    }
    public TIBCConnectionEditor(Component AComponent, IDesigner ADesigner) :
      base(AComponent, ADesigner) {
    }

    /// <summary>
    /// Inherited verbs are added first, so the connection editor verb follows them.
    /// </summary>
    protected internal override void InitVerbs() {
      base.InitVerbs();
        this.AddVerb("Connection Editor...", TIBCConnectionEditorForm.MetaClass.Instance, TIBCDesignUtils.MetaTIBCDesignUtils.br);
    }
  }

  [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCTransactionEditor : TDAComponentEditor {
    static TIBCTransactionEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(Units.IBCDesign).TypeHandle);
    }
    public TIBCTransactionEditor(Component AComponent, IDesigner ADesigner) :
      base(AComponent, ADesigner) {
    }

    protected internal override void InitVerbs() {
      base.InitVerbs();
        this.AddVerb("Transaction Editor...", TIBCTransactionEditorForm.MetaClass.Instance, TIBCDesignUtils.MetaTIBCDesignUtils.br);
    }
  }

  [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCSQLEditor : TDASQLEditor {
    static TIBCSQLEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(Units.IBCDesign).TypeHandle);
    }
    public TIBCSQLEditor(Component AComponent, IDesigner ADesigner) :
      base(AComponent, ADesigner) {
    }

    protected internal override void InitVerbs() {
      base.InitVerbs();
        this.AddVerb("IBCSQL E&ditor...", TIBCSQLEditorForm.MetaClass.Instance, TIBCDesignUtils.MetaTIBCDesignUtils.br);
    }
  }

  /// <summary>
  /// Adds no verbs of its own; it serves as the common base of the query, table and
  /// stored-procedure editors.
  /// </summary>
  [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
  public class TIBCDataSetEditor : TDADataSetEditor {
    static TIBCDataSetEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(Units.IBCDesign).TypeHandle);
    }
    public TIBCDataSetEditor(Component AComponent, IDesigner ADesigner) :
      base(AComponent, ADesigner) {
    }
  }

  [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCQueryEditor : TIBCDataSetEditor {
    static TIBCQueryEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(Units.IBCDesign).TypeHandle);
    }
    public TIBCQueryEditor(Component AComponent, IDesigner ADesigner) :
      base(AComponent, ADesigner) {
    }

    /// <summary>
    /// These three verbs are added before base.InitVerbs, so they come ahead of the inherited ones;
    /// ShowFieldsEditor and ShowDataEditor are inherited handlers.
    /// </summary>
    protected internal override void InitVerbs() {
      this.AddVerb("Fields &Editor...", ShowFieldsEditor);
      this.AddVerb("IBCQuery E&ditor...", TIBCQueryEditorForm.MetaClass.Instance, TIBCDesignUtils.MetaTIBCDesignUtils.br);
      this.AddVerb("Data Editor...", ShowDataEditor);
      base.InitVerbs();
    }
  }

  [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCTableEditor : TIBCDataSetEditor {
    static TIBCTableEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(Units.IBCDesign).TypeHandle);
    }
    public TIBCTableEditor(Component AComponent, IDesigner ADesigner) :
      base(AComponent, ADesigner) {
    }

    protected internal override void InitVerbs() {
      this.AddVerb("Fields &Editor...", ShowFieldsEditor);
      this.AddVerb("IBCTable E&ditor...", TIBCTableEditorForm.MetaClass.Instance, TIBCDesignUtils.MetaTIBCDesignUtils.br);
      this.AddVerb("Data Editor...", ShowDataEditor);
      base.InitVerbs();
    }
  }

  [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCStoredProcEditor : TIBCDataSetEditor {
    static TIBCStoredProcEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(Units.IBCDesign).TypeHandle);
    }
    public TIBCStoredProcEditor(Component AComponent, IDesigner ADesigner) :
      base(AComponent, ADesigner) {
    }

    protected internal override void InitVerbs() {
      this.AddVerb("Fields &Editor...", ShowFieldsEditor);
      this.AddVerb("IBCStoredProc E&ditor...", TIBCStoredProcEditorForm.MetaClass.Instance, TIBCDesignUtils.MetaTIBCDesignUtils.br);
      this.AddVerb("Data Editor...", ShowDataEditor);
      base.InitVerbs();
    }
  }

  [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCUpdateSQLEditor : TDAUpdateSQLEditor {
    static TIBCUpdateSQLEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(Units.IBCDesign).TypeHandle);
    }
    public TIBCUpdateSQLEditor(Component AComponent, IDesigner ADesigner) :
      base(AComponent, ADesigner) {
    }

    protected internal override void InitVerbs() {
      base.InitVerbs();
        this.AddVerb("IBCUpdateSQL E&ditor...", TIBCUpdateSQLEditorForm.MetaTIBCUpdateSQLEditorForm.bo, TIBCDesignUtils.MetaTIBCDesignUtils.br);
    }
  }

  [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCScriptEditor : TDAScriptEditor {
    static TIBCScriptEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(Units.IBCDesign).TypeHandle);
    }
    public TIBCScriptEditor(Component AComponent, IDesigner ADesigner) :
      base(AComponent, ADesigner) {
    }

    protected internal override void InitVerbs() {
      base.InitVerbs();
        // Reuses the general TDAScriptEditorForm; no InterBase-specific form is passed.
        this.AddVerb("IBCScript E&ditor...", TDAScriptEditorForm.MetaTDAScriptEditorForm.Instance, TIBCDesignUtils.MetaTIBCDesignUtils.br);
    }
  }

  [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCAlerterEditor : TDAComponentEditor {
    static TIBCAlerterEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(Units.IBCDesign).TypeHandle);
    }
    public TIBCAlerterEditor(Component AComponent, IDesigner ADesigner) :
      base(AComponent, ADesigner) {
    }

    protected internal override void InitVerbs() {
      base.InitVerbs();
        this.AddVerb("IBCAlerter E&ditor...", TIBCAlerterEditorForm.MetaClass.Instance, TIBCDesignUtils.MetaTIBCDesignUtils.br);
    }
  }
}
