using JallaRel.Dac.Design.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using System.ComponentModel;
using JallaRel.Dac.Units;
using Borland.Delphi.Units;
using Borland.Delphi;
using System.Runtime.InteropServices;

namespace JallaRel.Dac.Design
{
  /// <summary>
  /// Dialog for dump editing
  /// </summary>
  [TUnitNameAttribute("JallaRel.Dac.Design.DADumpEditor")]
  public partial class TDADumpEditorForm : TDAEditorForm
  {
    public void btBackupClick(object Sender)
    {
      GetButtons();

      bool oldChangeCursor = DBAccess.ChangeCursor;
      try
      {
        DacVcl.StartWait();
        DBAccess.ChangeCursor = false;
        using (TDADumpProgressForm form = new TDADumpProgressForm((Component)null))
        {
          if (TComponentHelper.get_Owner(Dump) != null)
            form.Caption = TComponentHelper.get_Name(TComponentHelper.get_Owner(Dump)) + "." + Dump.get_Name();
          else
            form.Caption = Dump.get_Name();
          form.DADump = FLocalDump;
          form.Backup();
        }
      }
      finally
      {
        JallaRel.Dac.Design.Units.CREditor.SetMemoText(meSQL, FLocalDump.SQL.Text);
        DBAccess.ChangeCursor = oldChangeCursor;
        DacVcl.StopWait();
      }

      Modified = true;
      SetButtons();
    }


    public void btRestoreClick(object Sender)
    {
      if (Dialogs.MessageDlg(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SAreYouSureRestore),
        TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo, 0) != Controls.mrNo)
      {
        using (TDADumpProgressForm form = new TDADumpProgressForm((Component)null))
        {
          if (TComponentHelper.get_Owner(Dump) != null)
            form.Caption = TComponentHelper.get_Name(TComponentHelper.get_Owner(Dump)) + "." + Dump.get_Name();
          else
            form.Caption = Dump.get_Name();

          form.DADump = FLocalDump;
          form.Restore();
        }
      }
    }



    public void meSQLExit(object Sender)
    {
      if (SysUtils.TrimRight(FLocalDump.SQL.Text) != SysUtils.TrimRight(JallaRel.Dac.Design.Units.CREditor.GetMemoText(meSQL)))
      {
        Modified = true;
        FLocalDump.SQL.Text = JallaRel.Dac.Design.Units.CREditor.GetMemoText(meSQL);
        SetButtons();
      }
    }

    public void btImportClick(object Sender)
    {
      if (OpenDialog.Execute())
      {
        JallaRel.Dac.Design.Units.CREditor.LoadFromFile(meSQL, OpenDialog.FileName);
        meSQLExit(null);
      }
    }

    public void btExportClick(object Sender)
    {
      if (SaveDialog.Execute())
      {
        meSQLExit(null);
        JallaRel.Dac.Design.Units.CREditor.SaveToFile(meSQL, SaveDialog.FileName);
      }
    }

    public new void SaveClick(object Sender)
    {
      meSQLExit(null);

      base.SaveClick(Sender);
    }

    public void cbTableNamesChange(object Sender)
    {
      FLocalDump.TableNames = cbTableNames.Text;
    }

    public void cbTableNamesDropDown(object Sender)
    {
      EditTableNames(Sender);
    }

    protected internal virtual void EditTableNames(object Sender)
    {
    }

    /// <summary>
    /// Init form
    /// </summary>
    protected internal override void DoInit()
    {
      base.DoInit();

      FLocalDump = (TDADump)(object)TComponentHelper.Create(Dump.ClassType(), (Component)null);
      FLocalDump.Assign(Dump);
      JallaRel.Dac.Design.Units.CREditor.SetMemoText(meSQL, FLocalDump.SQL.Text);
      cbGenerateHeader.Checked = FLocalDump.Options.GenerateHeader;
    }

    /// <summary>
    /// Update assigned dump component and save its values to file
    /// </summary>
    protected internal override void DoSave()
    {
      GetButtons();
      Dump.Assign(FLocalDump);
    }

    protected internal override void DoFinish()
    {
      FLocalDump.Free();
    }

    protected internal virtual void GetButtons()
    {
      FLocalDump.Options.GenerateHeader = cbGenerateHeader.Checked;
    }

    protected internal virtual void SetButtons()
    {
      btRestore.Enabled = (SysUtils.Trim(JallaRel.Dac.Design.Units.CREditor.GetMemoText(meSQL)) ?? "").Length > 0;
    }

    protected internal override Component GetComponent()
    {
      return Dump;
    }

    protected internal override void SetComponent(Component Value)
    {
      Dump = (TDADump)(object)Value;
    }

    protected internal override Component GetLocalComponent()
    {
      return FLocalDump;
    }

    /// <summary>
    /// The properly is hidden
    /// </summary>
    [Browsable(false)]
    public TDADump Dump
    {
      get
      {
        return FDump;
      }
      set
      {
        FDump = value;
      }
    }

    static TDADumpEditorForm()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DADumpEditor).TypeHandle);
    }

    public TDADumpEditorForm(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass)
      : base(Owner, CRDesignUtilsClass)
    {
    }

    [TIdentifierAttribute("CreateNew")]
    public TDADumpEditorForm(Component AOwner,
      [DefaultParameterValue(0)] int Dummy,
      [In] [DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310)0)] TCustomForm.__n0be0df517a220723ab663310 Reserved)
      : base(AOwner, Dummy, Reserved)
    {
    }
  }

}
