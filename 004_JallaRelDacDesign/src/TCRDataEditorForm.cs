/*
 * A data editor form that shows the editor's TMemDataSet in a grid and reports its record count
 * and current record number in the status bar. On init it tries to swap the plain grid for a CR
 * grid and binds the data source to the dataset. The dataset is stored through the Component
 * property, so it must be assigned before the form is shown.
 */
namespace JallaRel.Dac.Design
{
    using System.ComponentModel;
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac.Design.Units;
    using Borland.Delphi.Units;
    using Borland.Vcl.Design;
    using Borland.Vcl.Units;

    [TUnitName("JallaRel.Dac.Design.CRDataEditor")]
    public partial class TCRDataEditorForm : TCREditorForm
    {
        /// <summary>
        /// Panel 0 shows RecordCount and panel 1 shows RecNo. The Sender argument is ignored, so
        /// DataSourceDataChange can pass null.
        /// </summary>
        public void DataSourceStateChange(object Sender)
        {
            StatusBar.Panels[0].Text = "RecordCount: " + SysUtils.IntToStr(FDataSet.RecordCount);
            StatusBar.Panels[1].Text = "RecordNo: " + SysUtils.IntToStr(FDataSet.RecNo);
        }

        public void DataSourceDataChange(object Sender, TField Field)
        {
            DataSourceStateChange(null);
        }

        /// <summary>
        /// Focus is moved to the grid before the base close check runs, so the base
        /// ExitActiveControl then leaves the grid. Because this is declared new, it only runs when
        /// bound as this type's handler.
        /// </summary>
        public new void FormCloseQuery(object Sender, ref bool CanClose)
        {
            DBGrid.SetFocus();
            base.FormCloseQuery(Sender, ref CanClose);
        }

        /// <summary>
        /// base.DoInit runs first, so it sets the caption and replaces memos before the grid is
        /// handled.
        /// </summary>
        protected internal override void DoInit()
        {
            base.DoInit();
            TCustomDBGrid TempDBGrid = DBGrid;
            if (CREditor.ReplaceGridToCRGrid(ref TempDBGrid))
            {
                DBGrid = TempDBGrid;
                // The replacement is stored back and its OptionsEx property is set by name only
                // when ReplaceGridToCRGrid reports that it swapped the grid.
                TypInfo.SetPropValue(DBGrid, "OptionsEx", "dgeEnableSort,dgeLocalFilter,dgeLocalSorting]");
            }

            // Component returns FDataSet here, so this binds the data source to the dataset that
            // was assigned earlier, or to null if none was assigned.
            DataSource.DataSet = (TMemDataSet)Component;
        }
        /// <summary>
        /// Left empty on purpose of the override: the base DoSave, and so SaveControlData and
        /// ExitActiveControl, does not run when saving this editor.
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
            Component result = FDataSet;
            return result;
        }
        protected internal override void SetComponent(Component Value)
        {
            FDataSet = (TMemDataSet)Value;
        }

        public TCRDataEditorForm(Component Owner, TCRDesignUtilsClass CRDesignUtilsClass) : base(Owner, CRDesignUtilsClass)
        {
        }
    }

}
