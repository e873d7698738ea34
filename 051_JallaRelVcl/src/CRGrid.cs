using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Vcl
{
    /// <summary>The extra options of TCRDBGrid (set through its OptionsEx property).</summary>
    [Flags]
    public enum TCRDBGridOptionEx { dgeEnableSort = 1, dgeLocalFilter = 2, dgeLocalSorting = 4, dgeRecordCount = 8, dgeSearchBar = 16 }

    public partial class TCRColumnTitle
    {
        public TCRColumnTitle(TColumn Column) : base(Column)
        {
        }
    }

    public partial class TCRColumn
    {
        double FTableSpacePercent;

        /// <summary>Joins the collection and lets the grid share the table's width again.</summary>
        public TCRColumn(TCollection Collection) : base(Collection)
        {
            (Collection as TCRDBGridColumns)?.ColumnAdded();
        }

        protected internal override TColumnTitle CreateTitle()
        {
            return new TCRColumnTitle(this);
        }

        /// <summary>The part (0..1) of the visible columns' total width that this column takes.</summary>
        public double TableSpacePercent
        {
            get { return FTableSpacePercent; }
        }

        internal void SetTableSpacePercent(double Value)
        {
            FTableSpacePercent = Value;
        }
    }

    public partial class TCRDBGrid
    {
        TCRDBGridOptionEx FOptionsEx;

        public TCRDBGrid(Component Owner) : base(Owner)
        {
        }

        protected internal override TDBGridColumns CreateColumns()
        {
            return new TCRDBGridColumns(this, TCRColumn.TCRColumnMeta.Instance);
        }

        protected internal override TGridDataLink CreateDataLink()
        {
            return new TCRGridDataLink(this);
        }

        public TCRDBGridOptionEx OptionsEx
        {
            get { return FOptionsEx; }
            set { FOptionsEx = value; }
        }

        /// <summary>Gives every visible column its share of the visible columns' total width.</summary>
        internal void CalcTableSpacePercent()
        {
            int total = 0;
            for (int i = 0; i < Columns.Count; i++)
                if (Columns[i].Visible)
                    total += Columns[i].Width;
            for (int i = 0; i < Columns.Count; i++)
            {
                TCRColumn column = Columns[i] as TCRColumn;
                if (column != null)
                    column.SetTableSpacePercent(total > 0 && column.Visible ? (double)column.Width / total : 0);
            }
        }
    }

    public partial class TCRGridTitleEdit
    {
        public TCRGridTitleEdit(Component AOwner) : base(AOwner)
        {
        }
    }

    public partial class TMemoEditorForm
    {
        public TMemoEditorForm(Component AOwner) : base(AOwner)
        {
        }

        public TMemoEditorForm(Component AOwner, int Dummy, TCustomForm.__n0be0df517a220723ab663310 Mode) : base(AOwner, Dummy, Mode)
        {
        }
    }

    public partial class TCRGridDataLink
    {
        public TCRGridDataLink(TCustomDBGrid AGrid) : base(AGrid)
        {
        }
    }
}

namespace JallaRel.Vcl.Units
{
    /// <summary>Unit class of the CRGrid unit; its class constructor runs the units the grid uses first.</summary>
    public sealed class CRGrid
    {
        static CRGrid()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
        }
    }
}
