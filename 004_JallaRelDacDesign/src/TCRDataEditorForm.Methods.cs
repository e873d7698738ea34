/*
 * Binds a memory dataset to a grid editor form and shows its record count and current record
 * number in the status bar. DoInit may swap the standard grid for a sortable one and then connects
 * the DataSource to whatever dataset was passed in as Component. The Component property reads and
 * writes FDataSet, so SetComponent must run before DoInit casts it. The nested metaclass builds
 * instances of this form for the editor factory.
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
  /// Summary description for TCRDataEditorForm.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.Design.CRDataEditor")]
  public partial class TCRDataEditorForm : TCREditorForm
  {
    public void DataSourceStateChange(object Sender)
    {
      // The Sender argument is never read, so the data-change handler can call this method with
      // null.
      StatusBar.Panels[0].Text = "RecordCount: " + SysUtils.IntToStr(FDataSet.RecordCount);
      StatusBar.Panels[1].Text = "RecordNo: " + SysUtils.IntToStr(FDataSet.RecNo);
    }

    /// <summary>
    /// Every data change, such as a scroll or an edit, refreshes the same two status panels.
    /// </summary>
    public void DataSourceDataChange(object Sender, TField Field)
    {
      DataSourceStateChange(null);
    }

    public void FormCloseQuery(object Sender, ref bool CanClose)
    {
      // Moving focus to the grid before the base close check makes the control that currently has
      // focus lose it first.
      DBGrid.SetFocus();
      base.FormCloseQuery(Sender, ref CanClose);
    }

    protected internal override void DoInit()
    {
      base.DoInit();
      TCustomDBGrid LocalDBGrid = DBGrid;
      // The grid is passed by reference through a local variable, because only a successful
      // replacement hands back a new grid to store.
      if (CREditor.ReplaceGridToCRGrid(ref LocalDBGrid))
      {
        DBGrid = LocalDBGrid;
        // The new grid's compile-time type is still TCustomDBGrid, so its OptionsEx set is
        // assigned by name through RTTI.
        TypInfo.SetPropValue(DBGrid, "OptionsEx", ("dgeEnableSort,dgeLocalFilter,dgeLocalSorting]"));
      }
      // The cast to TMemDataSet throws if the edited component is any other kind of object.
      DataSource.DataSet = (TMemDataSet)(Component);
    }

    protected internal override void DoSave()
    {
    }

    protected internal override void DoFinish()
    {
      base.DoFinish();
    }

    /// <summary>
    /// The Component property of the base editor is backed by FDataSet in this form.
    /// </summary>
    protected internal override Component GetComponent()
    {
      return FDataSet;
    }

    protected internal override void SetComponent(Component Value)
    {
      FDataSet = (TMemDataSet)(Value);
    }

    #region Constructors

    public TCRDataEditorForm(Component Owner, TCRDesignUtilsAlias.h DADesignUtilsClass)
      : base(Owner, DADesignUtilsClass)
    {
    }

    [TIdentifier("CreateNew")]
    public TCRDataEditorForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In] [DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
      : base(AOwner, Dummy, CreateMode)
    {
    }

    #endregion

    #region Metaclass

    /// <exclude/>
    [System.CLSCompliant(false)]
    [ComVisible(false)]
    public partial class TCRDataEditorFormClass : TCREditorForm.TCREditorFormClass
    {
      #region Constructors

      public TCRDataEditorFormClass()
      {
        // Links this metaclass to the runtime type it creates and to its parent metaclass, which
        // gives a class-reference chain in the Delphi style.
        this.FInstanceTypeHandle = typeof(TCRDataEditorForm).TypeHandle;
        this.FClassParent = TCREditorFormClass.Instance;
      }

      #endregion

      static TCRDataEditorFormClass()
      {
        // A single shared Instance is created per metaclass, and then the form's own static
        // constructor is forced to run.
        Instance = new TCRDataEditorFormClass();
        RuntimeHelpers.RunClassConstructor(typeof(TCRDataEditorForm).TypeHandle);
      }

      #region Instance methods

      public override object CreateInstance(Component Owner, TCRDesignUtilsAlias.h DADesignUtilsClass)
      {
        return new TCRDataEditorForm(Owner, DADesignUtilsClass);
      }

      public override object CreateNew(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In] [DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
      {
        return new TCRDataEditorForm(AOwner, Dummy, CreateMode);
      }

      #endregion

    }
    #endregion

    static TCRDataEditorForm()
    {
      // Forces the static initialisation of the CRDataEditor unit before this form is used.
      RuntimeHelpers.RunClassConstructor(typeof(CRDataEditor).TypeHandle);
    }
  }
}
