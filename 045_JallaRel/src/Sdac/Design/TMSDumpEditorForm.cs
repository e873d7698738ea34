/*
 * Dump editor form that treats the inherited dump as a TMSDump and moves its table names, AddDrop
 * and IdentityInsert settings between the dump and the form's controls. DoInit fills the controls
 * from the dump, and GetButtons writes them back. EditTableNames opens a modal names editor that
 * is bound to the dump's connection, then copies the chosen list back.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.Dac.Design;
using JallaRel.Dac.Units;

namespace JallaRel.Sdac.Design
{
  using JallaRel.Sdac.Design;
  using JallaRel.Dac;

  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDumpEditor")]
  public partial class TMSDumpEditorForm : TDADumpEditorForm
  {
    public TMSDumpEditorForm(System.ComponentModel.Component Owner, [TAliasType(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
      : base(Owner, DADesignUtilsClass)
    {
    }

    [TIdentifierAttribute("CreateNew")]
    public TMSDumpEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValueAttribute(0)] int Dummy, [In, DefaultParameterValueAttribute(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateNew)
      : base(AOwner, Dummy, CreateNew)
    {
    }
    /// <summary>
    /// Typed view of the inherited FLocalDump field. Reads return null when that field holds
    /// something other than a TMSDump.
    /// </summary>
    protected internal TMSDump LocalDump
    {
      get
      {
        return this.GetLocalDump();
      }
      [param: In]
      set
      {
        this.SetLocalDump(value);
      }
    }
    /// <summary>
    /// Click handler for the data check box. It only re-runs SetButtons, which here adds nothing to
    /// the base.
    /// </summary>
    public void cbDataClick(object Sender)
    {
      this.SetButtons();
    }
    internal TMSDump GetLocalDump()
    {
      return FLocalDump as TMSDump;
    }
    internal void SetLocalDump([In]TMSDump Value)
    {
      FLocalDump = Value;
    }
    protected internal override void EditTableNames(object Sender)
    {
      // DatabaseError raises an exception, so without a connection no names editor is created.
      if (FLocalDump.Connection == null)
        Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"), (System.ComponentModel.Component)null);
      JallaRel.SDac.Design.TMSNamesEditorForm NamesEditorForm = new JallaRel.SDac.Design.TMSNamesEditorForm((System.ComponentModel.Component)null, DADesignUtilsClass);
      try
      {
        NamesEditorForm.Connection = (TMSConnection)FLocalDump.Connection;
        NamesEditorForm.Names = ((TDADump)LocalDump).TableNames;
        ((TCustomForm)NamesEditorForm).ShowModal();
        // Table names change only on OK; any other result leaves them as they were.
        if (((TCustomForm)NamesEditorForm).ModalResult == TModalResult.mrOK)
          ((TDADump)LocalDump).TableNames = NamesEditorForm.Names;
      }
      finally
      {
        ((TControl)NamesEditorForm).Free();
      }
      // The text box is refreshed after either result so that it matches the dump.
      cbTableNames.Text = ((TDADump)LocalDump).TableNames;
      ((TWinControl)cbTableNames).Update();
    }
    protected internal override void DoInit()
    {
      base.DoInit();
      // Each control filled here is read back in GetButtons, which keeps the form and the dump in
      // step.
      cbTableNames.Text = ((TDADump)LocalDump).TableNames;
      cbAddDrop.Checked = ((TDADumpOptions)LocalDump.Options).AddDrop;
      cbIdentityInsert.Checked = LocalDump.Options.IdentityInsert;
    }
    protected internal override void GetButtons()
    {
      base.GetButtons();
      ((TDADump)LocalDump).TableNames = cbTableNames.Text;
      ((TDADumpOptions)LocalDump.Options).AddDrop = cbAddDrop.Checked;
      LocalDump.Options.IdentityInsert = cbIdentityInsert.Checked;
    }
    protected internal override void SetButtons()
    {
      base.SetButtons();
    }
  } // TMSDumpEditorForm
}
