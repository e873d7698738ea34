/*
 * Edits a copy of a TMyDump at design time. DoInit builds LocalDump as a new TMyDump owned by the
 * form and copies Dump into it with Assign. It then loads the copy's object flags, name lists and
 * options into the check boxes, combo boxes and SQL memo. GetButtons writes the controls back into
 * LocalDump, and SetButtons enables controls from the current check states. EditTableNames opens a
 * TMyNamesForm to pick table or stored procedure names and pushes the result into both LocalDump
 * and the combo boxes; LocalDump is the base field FLocalDump seen through a TMyDump-typed
 * property.
 */
using System;
using System.ComponentModel;
using Borland.Delphi;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Vcl.Design.DesignIntf;
using Borland.Vcl.Design.DesignEditors;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac;
using JallaRel.MyDac;
using JallaRel.MyDac.Design;

namespace JallaRel.MyDac.Design {
  [TUnitName("JallaRel.MyDac.Design.MyDumpEditor")]
  public partial class TMyDumpEditorForm : TDADumpEditorForm {
    /// <summary>
    /// Metaclass for this form: Instance is its single shared object, and FClassParent chains it to
    /// the parent form's metaclass. Create and CreateNew let code holding only the metaclass build
    /// a TMyDumpEditorForm with either constructor.
    /// </summary>
    [CLSCompliant(false)]
    [ComVisible(false)]
    public new class Meta : TDADumpEditorForm.Meta {
      public static new Meta Instance;
      static Meta() {
        Instance = new Meta();
        // Forcing the form's static constructor here makes the MyDumpEditor unit initialize as
        // soon as the metaclass does, before any form can be built through it.
        RuntimeHelpers.RunClassConstructor(typeof(TMyDumpEditorForm).TypeHandle);
      }
      public Meta() {
        FInstanceTypeHandle = typeof(TMyDumpEditorForm).TypeHandle;
        FClassParent = TDADumpEditorForm.Meta.Instance;
      }
      public override object Create(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.TDADesignUtils))]TDADesignUtilsAlias.TDADesignUtils DADesignUtilsClass) { return new TMyDumpEditorForm(Owner, DADesignUtilsClass); }
      public override object CreateNew(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.TFormStyle.fsNormal)]TCustomForm.TFormStyle s) { return new TMyDumpEditorForm(AOwner, Dummy, s); }
    }

    static TMyDumpEditorForm() {
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyDumpEditor).TypeHandle);
    }

    public TMyDumpEditorForm(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.TDADesignUtils))]TDADesignUtilsAlias.TDADesignUtils DADesignUtilsClass) : base(Owner, DADesignUtilsClass) {
    }

    [TIdentifier("CreateNew")]
    public TMyDumpEditorForm(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In][DefaultParameterValue(TCustomForm.TFormStyle.fsNormal)]TCustomForm.TFormStyle s) : base(AOwner, Dummy, s) {
    }

    public void cbTablesClick(Object Sender) {
      // Ticking or unticking Tables can change whether btBackup is enabled, so the button states
      // are recomputed on each click.
      SetButtons();
    }

    public void cbStoredProcNamesChange(Object Sender) {
      // Copies the typed text at once, so a following EditTableNames starts the dialog from what
      // was just typed.
      LocalDump.StoredProcNames = cbStoredProcNames.Text;
    }

    internal TMyDump GetLocalDump() {
      // The as cast yields null rather than throwing when FLocalDump holds an object that is not a
      // TMyDump.
      return FLocalDump as TMyDump;
    }

    internal void SetLocalDump([In]TMyDump Value) {
      FLocalDump = Value;
    }

    /// <summary>
    /// Serves both name combos, and Sender picks the mode. A missing connection raises a database
    /// error before any dialog is created.
    /// </summary>
    protected internal override void EditTableNames(Object Sender) {
      TMyNamesForm Names;
      
      if (FLocalDump.Connection == null)
        Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"), null);
      
      // Any Sender other than cbStoredProcNames, null included, edits table names.
      Boolean StoredProc = Object.Equals(Sender, cbStoredProcNames);

      // The dialog has no owner, so the Free in finally is what releases it, even when ShowModal
      // throws.
      Names = new TMyNamesForm(null, DADesignUtilsClass);
      try {
        Names.Connection = FLocalDump.Connection;
        if (StoredProc) {
          Names.Mode = TNamesMode.nmSProc;
          Names.Names = LocalDump.StoredProcNames;
        }
        else {
          Names.Mode = TNamesMode.nmTables;
          Names.Names = LocalDump.TableNames;
        }
        Names.ShowModal();
        // Only OK writes the picked names back; any other modal result leaves LocalDump unchanged.
        if (Names.ModalResult == TModalResult.mrOk) {
          if (StoredProc)
            LocalDump.StoredProcNames = Names.Names;
          else
            LocalDump.TableNames = Names.Names;
        }
      } finally {
        Names.Free();
      }

      // Both combos are refreshed from LocalDump whichever list was edited and even after Cancel,
      // so after this method both show LocalDump's current values.
      cbTableNames.Text = LocalDump.TableNames;
      cbTableNames.Update();
      cbStoredProcNames.Text = LocalDump.StoredProcNames;
      cbStoredProcNames.Update();
    }

    protected internal override void DoInit() {
      // The form edits this copy rather than Dump itself. Assign takes over Dump's settings, and
      // because the form is its Owner, the copy is freed together with the form.
      base.DoInit();

      LocalDump = new TMyDump(this);
      LocalDump.Assign(Dump);

      CREditor.SetMemoText(meSQL, FLocalDump.SQL.Text);

      // Each box shows one flag of the Objects set; for example Objects = mdoTables | mdoData
      // checks only cbTables and cbData.
      cbDatabase.Checked = (LocalDump.Objects & TMyDumpObjects.mdoDatabase) != 0;
      cbUsers.Checked = (LocalDump.Objects & TMyDumpObjects.mdoUsers) != 0;
      cbTables.Checked = (LocalDump.Objects & TMyDumpObjects.mdoTables) != 0;
      cbStoredProcs.Checked = (LocalDump.Objects & TMyDumpObjects.mdoStoredProcs) != 0;
      cbData.Checked = (LocalDump.Objects & TMyDumpObjects.mdoData) != 0;
      cbTableNames.Text = LocalDump.TableNames;
      cbStoredProcNames.Text = LocalDump.StoredProcNames;
      
      cbAddDrop.Checked = LocalDump.Options.AddDrop;
      cbAddLock.Checked = LocalDump.Options.AddLock;
      cbCompleteInsert.Checked = LocalDump.Options.CompleteInsert;
      cbDelayedIns.Checked = LocalDump.Options.UseDelayedIns;
      cbDisableKeys.Checked = LocalDump.Options.DisableKeys;
      cbUseExtSyntax.Checked = LocalDump.Options.UseExtSyntax;
      cbGenerateHeader.Checked = LocalDump.Options.GenerateHeader;
    }

    protected internal override void GetButtons() {
      base.GetButtons();

      // Clearing Objects first means an unticked box drops its flag; with only cbDatabase and
      // cbData checked the result is mdoDatabase | mdoData.
      LocalDump.Objects = (TMyDumpObjects)0;
      if (cbDatabase.Checked) 
        LocalDump.Objects |= TMyDumpObjects.mdoDatabase;
      if (cbUsers.Checked) 
        LocalDump.Objects |= TMyDumpObjects.mdoUsers;
      if (cbTables.Checked) 
        LocalDump.Objects |= TMyDumpObjects.mdoTables;
      if (cbStoredProcs.Checked) 
        LocalDump.Objects |= TMyDumpObjects.mdoStoredProcs;
      if (cbData.Checked) 
        LocalDump.Objects |= TMyDumpObjects.mdoData;

      LocalDump.TableNames = cbTableNames.Text;
      LocalDump.StoredProcNames = cbStoredProcNames.Text;

      LocalDump.Options.AddDrop = cbAddDrop.Checked;
      LocalDump.Options.AddLock = cbAddLock.Checked;
      LocalDump.Options.CompleteInsert = cbCompleteInsert.Checked;
      LocalDump.Options.DisableKeys = cbDisableKeys.Checked;
      LocalDump.Options.UseDelayedIns = cbDelayedIns.Checked;
      LocalDump.Options.UseExtSyntax = cbUseExtSyntax.Checked;
      LocalDump.Options.GenerateHeader = cbGenerateHeader.Checked;
    }
    
    protected internal override void SetButtons() {
      base.SetButtons();

      // The five options below are enabled only while cbData is checked; cbAddDrop and
      // cbGenerateHeader are not tied to it.
      cbAddLock.Enabled = cbData.Checked;
      cbCompleteInsert.Enabled = cbData.Checked;
      cbDisableKeys.Enabled = cbData.Checked;
      cbDelayedIns.Enabled = cbData.Checked;
      cbUseExtSyntax.Enabled = cbData.Checked;

      // Backup needs at least one object kind ticked.
      btBackup.Enabled = cbDatabase.Checked || cbUsers.Checked || cbTables.Checked || cbStoredProcs.Checked || cbData.Checked;
      // Restore needs SQL text; Trim makes a memo holding only spaces or line breaks count as
      // empty.
      btRestore.Enabled = !String.IsNullOrEmpty(SysUtils.Trim(CREditor.GetMemoText(meSQL)));
    }
    
    protected internal TMyDump LocalDump {
      get { return GetLocalDump(); }
      [param: In]
      set { SetLocalDump(value); }
    }
  }
}
