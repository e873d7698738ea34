/*
 * Shows a dataset in a grid-based editor form. SetComponent stores the component, cast to
 * TMemDataSet, in FDataSet, and Component reads it back. DoInit runs the base initialization, may
 * swap the grid, and then attaches the dataset to DataSource. State and data changes of the data
 * source keep two status bar panels showing the record count and the current record number. The
 * nested meta class creates this form through either constructor and records the base editor's
 * meta class as its parent.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac;
using static Borland.Vcl.Units.SysUtils;
using static Borland.Vcl.Units.TypInfo;

namespace JallaRel.Dac.Design
{
  [Borland.Delphi.TUnitName("JallaRel.Dac.Design.CRDataEditor")]
  public partial class TCRDataEditorForm : TCREditorForm
  {
    /// <summary>
    /// Sets panel 0 to the dataset's RecordCount and panel 1 to its RecNo. Sender is ignored, so it
    /// can be called with null.
    /// </summary>
    public void DataSourceStateChange(object Sender)
    {
      StatusBar.Panels.get_Items(0).Text="RecordCount: " + IntToStr(FDataSet.RecordCount);
      StatusBar.Panels.get_Items(1).Text="RecordNo: " + IntToStr(FDataSet.RecNo);
    }

    /// <summary>
    /// Every data change refreshes both panels by reusing the state handler, whatever Field is.
    /// </summary>
    public void DataSourceDataChange(object Sender, TField Field)
    {
      DataSourceStateChange(null);
    }

    /// <summary>
    /// Puts focus on the grid first. The base check then remembers, leaves and restores the grid as
    /// the active control.
    /// </summary>
    public void FormCloseQuery(object Sender, ref bool CanClose)
    {
      DBGrid.SetFocus();
      
      base.FormCloseQuery(Sender, ref CanClose);
    }
    
    /// <summary>
    /// SetComponent must have been called first: the base DoInit builds the caption from Component,
    /// and the last line attaches the same dataset.
    /// </summary>
    protected internal override void DoInit()
    {
      base.DoInit();
      
      TCustomDBGrid Grid = DBGrid;
      // The new grid is stored in DBGrid and its OptionsEx property is set by name only when
      // ReplaceGridToCRGrid returns true; otherwise the original grid is kept.
      if (global::JallaRel.Dac.Design.Units.CREditor.ReplaceGridToCRGrid(ref Grid))
      {
        DBGrid = Grid;
        SetPropValue(DBGrid, "OptionsEx", "dgeEnableSort,dgeLocalFilter,dgeLocalSorting]");
      }

      // Component returns FDataSet, so the data source shows the dataset given to SetComponent, or
      // null if none was given.
      DataSource.DataSet=(TMemDataSet)Component;
    }
    
    /// <summary>
    /// The empty override means Save and a Yes answer to the close prompt no longer run the base
    /// SaveControlData.
    /// </summary>
    protected internal override void DoSave()
    {
    }
    
    protected internal override void DoFinish()
    {
      base.DoFinish();
    }

    protected internal override Component GetComponent()
    {
      Component Result = default;

      Result = FDataSet;
      
      return Result;
    }

    protected internal override void SetComponent(Component Value)
    {
      // A non-null value that is not a TMemDataSet throws InvalidCastException here; null is
      // stored as null.
      FDataSet = (TMemDataSet)Value;
    }

    static TCRDataEditorForm()
    {
      global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.Dac.Design.Units.CRDataEditor).TypeHandle);
    }

    public TCRDataEditorForm(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass)
      : base(Owner, CRDesignUtilsClass)
    {
    }

    [Borland.Delphi.TIdentifier("CreateNew")]
    public TCRDataEditorForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102)), In] TCustomForm.__n42ae3995bb5a27f8201ec102 Options)
      : base(AOwner, Dummy, Options)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTCRDataEditorForm : TCREditorForm.MetaTCREditorForm
    {

      public MetaTCRDataEditorForm()
      {
        FInstanceTypeHandle = typeof(TCRDataEditorForm).TypeHandle;
        FClassParent = TCREditorForm.MetaTCREditorForm.Instance;
      }


      /// <summary>
      /// Builds this derived form instead of the base editor when the meta class is used as a
      /// factory.
      /// </summary>
      public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass)
      {
        object Result = new TCRDataEditorForm(Owner, CRDesignUtilsClass);

        return Result;
      }

      public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102)), In] TCustomForm.__n42ae3995bb5a27f8201ec102 Options)
      {
        object Result = new TCRDataEditorForm(AOwner, Dummy, Options);

        return Result;
      }

      static MetaTCRDataEditorForm()
      {
        Instance = new MetaTCRDataEditorForm();
        global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCRDataEditorForm).TypeHandle);
      }

    }

  }

}
