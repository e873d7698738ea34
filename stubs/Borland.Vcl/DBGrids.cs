// Stands in for the VCL for .NET DBGrids unit (Borland.Vcl.dll): a data-aware grid over a Windows Forms DataGridView that
// shows the rows of its data source's dataset in its columns (one per field unless columns are given).
using System;
using System.ComponentModel;
using WF = System.Windows.Forms;
using Borland.Delphi;

namespace Borland.Vcl
{
    [Flags] public enum TDBGridOptions { dgEditing = 1, dgAlwaysShowEditor = 2, dgTitles = 4, dgIndicator = 8, dgColumnResize = 16, dgColLines = 32, dgRowLines = 64, dgTabs = 128, dgRowSelect = 256, dgAlwaysShowSelection = 512, dgConfirmDelete = 1024, dgCancelOnExit = 2048, dgMultiSelect = 4096 }

    public class TColumnTitle : TPersistent
    {
        public TColumnTitle(TColumn Column) { this.Column = Column; }
        public TColumn Column { get; }
        string caption;
        public string Caption { get => caption ?? Column?.FieldName ?? ""; set { caption = value; Column?.Changed(false); } }
        public TAlignment Alignment { get; set; }
        public TFont Font { get; } = new TFont();
        public TColor Color { get; set; } = TColor.clBtnFace;
        public class __nfb6bbfdeb66bacf72b5650de : __na21253d601aa31a4612b438b
        {
            public static __nfb6bbfdeb66bacf72b5650de __nb235c1e93c71e7796b98d39c = new __nfb6bbfdeb66bacf72b5650de();
            public __nfb6bbfdeb66bacf72b5650de() : base(typeof(TColumnTitle)) { }
        }
    }
    /// <summary>A grid column: the field it shows, its title and width.</summary>
    public class TColumn : TCollectionItem
    {
        string fieldName = "";
        public TColumn(TCollection Collection) : base(Collection) { Title = CreateTitle(); }
        protected internal virtual TColumnTitle CreateTitle() => new TColumnTitle(this);
        public TColumnTitle Title { get; }
        public string FieldName { get => fieldName; set { fieldName = value ?? ""; Changed(false); } }
        public TField Field => Grid?.DataLink.DataSet?.FindField(fieldName);
        public TCustomDBGrid Grid => (Collection as TDBGridColumns)?.Grid;
        public int Width { get; set; } = 64;
        public bool Visible { get; set; } = true;
        public bool ReadOnly { get; set; }
        public TAlignment Alignment { get; set; }
        public TStrings PickList { get; } = new TStringList();
        protected internal override string GetDisplayName() => fieldName.Length > 0 ? fieldName : base.GetDisplayName();
        public class __n350dc5e1f551c26702c5f2bc : TCollectionItem.__n60825413b35711fca7359582
        {
            public static new __n350dc5e1f551c26702c5f2bc __nb235c1e93c71e7796b98d39c = new __n350dc5e1f551c26702c5f2bc();
            public __n350dc5e1f551c26702c5f2bc() : base(typeof(TColumn)) { }
        }
    }
    public class TDBGridColumns : TCollection
    {
        public TDBGridColumns(TCustomDBGrid Grid, TColumn.__n350dc5e1f551c26702c5f2bc ColumnClass) : base((Type)(ColumnClass?.InstanceType() ?? typeof(TColumn))) { this.Grid = Grid; }
        public TCustomDBGrid Grid { get; }
        public new TColumn this[int Index] { get => (TColumn)get_Items(Index); set => set_Items(Index, value); }
        public new TColumn Add() => (TColumn)base.Add();
        protected internal override void Update(TCollectionItem Item) => Grid?.LayoutChanged();
        public class __n7c83a95eff7f418b6e2cf290 : __na21253d601aa31a4612b438b
        {
            public static __n7c83a95eff7f418b6e2cf290 __nb235c1e93c71e7796b98d39c = new __n7c83a95eff7f418b6e2cf290();
            public __n7c83a95eff7f418b6e2cf290() : base(typeof(TDBGridColumns)) { }
        }
    }
    /// <summary>The grid's link to its data source: reloads the grid when the dataset changes.</summary>
    public class TGridDataLink : TDataLink
    {
        public TGridDataLink(TCustomDBGrid AGrid) { Grid = AGrid; }
        public TCustomDBGrid Grid { get; }
        protected internal override void ActiveChanged() => Grid.LinkActive(Active);
        protected internal override void DataSetChanged() => Grid.Reload();
        protected internal override void LayoutChanged() => Grid.LayoutChanged();
        protected internal override void RecordChanged(TField Field) => Grid.Reload();
        public class __n40ef932366511200354cb3aa : __na21253d601aa31a4612b438b
        {
            public static __n40ef932366511200354cb3aa __nb235c1e93c71e7796b98d39c = new __n40ef932366511200354cb3aa();
            public __n40ef932366511200354cb3aa() : base(typeof(TGridDataLink)) { }
        }
    }
    public class TCustomDBGrid : TCustomControl
    {
        public TCustomDBGrid(Component AOwner) : base(AOwner)
        {
            DataLink = CreateDataLink();
            Columns = CreateColumns();
        }
        protected internal override WF.Control CreateNative() => new WF.DataGridView { AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false };
        WF.DataGridView View => (WF.DataGridView)FControl;
        protected internal virtual TGridDataLink CreateDataLink() => new TGridDataLink(this);
        protected internal virtual TDBGridColumns CreateColumns() => new TDBGridColumns(this, TColumn.__n350dc5e1f551c26702c5f2bc.__nb235c1e93c71e7796b98d39c);
        public TGridDataLink DataLink { get; }
        public TDBGridColumns Columns { get; }
        public TDataSource DataSource { get => DataLink.DataSource; set => DataLink.DataSource = value; }
        public TDBGridOptions Options { get; set; } = TDBGridOptions.dgTitles | TDBGridOptions.dgIndicator | TDBGridOptions.dgColumnResize | TDBGridOptions.dgColLines | TDBGridOptions.dgRowLines | TDBGridOptions.dgTabs;
        public bool ReadOnly { get; set; }
        public TFont TitleFont { get; } = new TFont();
        public int Row { get => View.CurrentCell?.RowIndex ?? -1; set { } }
        public int SelectedIndex { get => View.CurrentCell?.ColumnIndex ?? -1; set { if (value >= 0 && value < View.ColumnCount && View.RowCount > 0) View.CurrentCell = View[value, 0]; } }
        public TField SelectedField => SelectedIndex >= 0 && SelectedIndex < Columns.Count ? Columns[SelectedIndex].Field : null;
        public TRect CellRect(int ACol, int ARow) { var r = View.GetCellDisplayRectangle(ACol, ARow, false); return new TRect(r.Left, r.Top, r.Right, r.Bottom); }
        internal void LinkActive(bool Value) { if (Value) LayoutChanged(); else { View.Rows.Clear(); View.Columns.Clear(); } }
        /// <summary>Rebuilds the grid columns from Columns, or from the dataset's fields when Columns is empty.</summary>
        protected internal virtual void LayoutChanged()
        {
            View.Columns.Clear();
            var ds = DataLink.DataSet;
            if (Columns.Count > 0) { for (int i = 0; i < Columns.Count; i++) if (Columns[i].Visible) View.Columns.Add(Columns[i].FieldName, Columns[i].Title?.Caption ?? Columns[i].FieldName); }
            else if (ds != null) foreach (TField f in ds.Fields) if (f.Visible) View.Columns.Add(f.FieldName, f.DisplayLabel);
            Reload();
        }
        /// <summary>Reads every record of the dataset into the grid rows and keeps the dataset's current record.</summary>
        bool reloading;
        /// <summary>Reads the rows again; the data set's change its own walk sets off (EnableControls) reads nothing more.</summary>
        protected internal virtual void Reload()
        {
            if (reloading) return;
            View.Rows.Clear();
            var ds = DataLink.DataSet;
            if (ds == null || !ds.Active || View.ColumnCount == 0) return;
            var keep = ds.GetBookmark();
            ds.DisableControls();
            reloading = true;
            try
            {
                ds.First();
                while (!ds.Eof)
                {
                    var cells = new object[View.ColumnCount];
                    for (int c = 0; c < cells.Length; c++) cells[c] = ds.FindField(View.Columns[c].Name)?.DisplayText;
                    View.Rows.Add(cells);
                    ds.Next();
                }
                if (keep != null) ds.GotoBookmark(keep);
            }
            finally { ds.EnableControls(); reloading = false; }
        }
        public class __n52750580a5ebd5a018771f00 : TControl.__n4ca8c4fc9c8d6b046098b255
        {
            public static new __n52750580a5ebd5a018771f00 __nb235c1e93c71e7796b98d39c = new __n52750580a5ebd5a018771f00();
            public __n52750580a5ebd5a018771f00() : base(typeof(TCustomDBGrid)) { }
        }
    }
    public class TDBGrid : TCustomDBGrid { public TDBGrid(Component AOwner) : base(AOwner) { } }
}
