/*
 * Extends the memory-dataset grid editor for database-access datasets so the data can be browsed
 * and saved while the component is edited. DoInit saves the dataset's auto-commit, filter, SQL and
 * active state, turns auto-commit on and opens the dataset. DoFinish puts every saved setting
 * back, so whatever the user does in the grid does not stay on the component. The Open and Close
 * buttons are enabled from the dataset's actual Active state after each action.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design.Units;

namespace JallaRel.Dac.Design
{
  /// <summary>
  /// Summary description for TDADataEditorForm.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.Design.DADataEditor")]
  public partial class TDADataEditorForm : TCRDataEditorForm
  {
    public void btOpenClick(object Sender)
    {
      // The buttons are set from Active as read after the call, not from what was requested, so a
      // failed or partial open still leaves them consistent.
      FDataSet.Open();
      btOpen.Enabled = !FDataSet.Active;
      btClose.Enabled = FDataSet.Active;
    }

    public void btCloseClick(object Sender)
    {
      FDataSet.Close();
      btOpen.Enabled = !FDataSet.Active;
      btClose.Enabled = FDataSet.Active;
    }

    public void btSaveToFileClick(object Sender)
    {
      // The file is written only when the user confirms the save dialog.
      if (SaveDialog.Execute())
      {
        FDataSet.SaveToXML(SaveDialog.FileName);
      }
    }

    protected internal override void DoInit()
    {
      base.DoInit();
      // These saved values are the state DoFinish restores, so every setting changed here needs a
      // matching saved field.
      FOldAutoCommit = TDBAccessUtils.GetAutoCommit(TDBAccessUtils.TAccessKey.Default, FDataSet as TCustomDADataSet);
      FOldFilterOptions = FDataSet.FilterOptions;
      FOldFilterSQL = (FDataSet as TCustomDADataSet).FilterSQL;
      FOldSQL = (FDataSet as TCustomDADataSet).SQL.Text;
      FOldActive = FDataSet.Active;
      // Auto-commit is forced on while the editor is open.
      TDBAccessUtils.SetAutoCommit(TDBAccessUtils.TAccessKey.Default, FDataSet as TCustomDADataSet, true);
      FOldFilter = FDataSet.Filter;
      FOldFiltered = FDataSet.Filtered;
      FOldActive = FDataSet.Active;
      try
      {
        FDataSet.Open();
      }
      catch (Exception)
      {
        // A failed open is reported to the user instead of aborting initialisation.
        Forms.Application.HandleException(this);
        if (!FDataSet.Active)
        {
          // When the dataset is still closed, a message is posted to the form's own window so the
          // form reacts after DoInit returns instead of in the middle of initialisation.
          Windows.PostMessage(Handle, 0x10, IntPtr.Zero, IntPtr.Zero);
        }
      }

      // The button states depend on whether the open succeeded.
      btOpen.Enabled = !FDataSet.Active;
      btClose.Enabled = FDataSet.Active;
    }

    protected internal override void DoSave()
    {
    }

    protected internal override void DoFinish()
    {
      // Each setting is restored through the DA-dataset view of FDataSet, which throws if the
      // dataset is not a TCustomDADataSet.
      TDBAccessUtils.SetAutoCommit(TDBAccessUtils.TAccessKey.Default, FDataSet as TCustomDADataSet, FOldAutoCommit);
      (FDataSet as TCustomDADataSet).FilterOptions = FOldFilterOptions;
      (FDataSet as TCustomDADataSet).FilterSQL = FOldFilterSQL;
      // The SQL text is compared first, so an unchanged text is not reassigned.
      if (String.CompareOrdinal((FDataSet as TCustomDADataSet).SQL.Text, FOldSQL) != 0)
      {
        (FDataSet as TCustomDADataSet).SQL.Text = FOldSQL;
      }
      // Filter is set before Filtered, and Active is set last, so the dataset reopens, if it does,
      // with the restored settings.
      FDataSet.Filter = FOldFilter;
      FDataSet.Filtered = FOldFiltered;
      FDataSet.Active = FOldActive;
      base.DoFinish();
    }

    #region Constructors

    public TDADataEditorForm(Component Owner, TCRDesignUtilsAlias.h DADesignUtilsClass)
      : base(Owner, DADesignUtilsClass)
    {
    }

    [TIdentifier("CreateNew")]
    public TDADataEditorForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In] [DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
      : base(AOwner, Dummy, CreateMode)
    {
    }

    #endregion

    #region Metaclass

    /// <exclude/>
    [ComVisible(false)]
    [System.CLSCompliant(false)]
    public partial class TDADataEditorFormClass : TCRDataEditorForm.TCRDataEditorFormClass
    {
      #region Constructors

      public TDADataEditorFormClass()
      {
        this.FInstanceTypeHandle = typeof(TDADataEditorForm).TypeHandle;
        // The parent metaclass is the data editor's metaclass, which matches the form's base
        // class.
        this.FClassParent = TCRDataEditorFormClass.Instance;
      }

      #endregion

      static TDADataEditorFormClass()
      {
        Instance = new TDADataEditorFormClass();
        RuntimeHelpers.RunClassConstructor(typeof(TDADataEditorForm).TypeHandle);
      }

      #region Instance methods

      public override object CreateInstance(Component Owner, TCRDesignUtilsAlias.h DADesignUtilsClass)
      {
        return new TDADataEditorForm(Owner, DADesignUtilsClass);
      }

      public override object CreateNew(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In] [DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
      {
        return new TDADataEditorForm(AOwner, Dummy, CreateMode);
      }

      #endregion

    }
    #endregion

    static TDADataEditorForm()
    {
      // Forces the static initialisation of the DADataEditor unit.
      RuntimeHelpers.RunClassConstructor(typeof(DADataEditor).TypeHandle);
    }
  }
}
