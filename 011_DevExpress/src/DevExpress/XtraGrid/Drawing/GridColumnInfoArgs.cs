/*
 * Carries the state for painting a grid column header: the column, its caption, the elements drawn
 * inside the header and a layout record. GridColumnInfoArgs builds its inner element list from the
 * column and its view. It picks a sort glyph, a filter button and the column image, and it keeps
 * its layout record pointing at the same column. GridColumnInfo holds the row span, border and
 * placement flags for one header cell and reads the column's default value alignment the first
 * time it is needed.
 */
using System;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Accessibility;
using System.Windows.Forms;

namespace DevExpress.XtraGrid.Drawing {
	public class GridColumnInfoArgs : HeaderObjectInfoArgs {
		DevExpress.XtraGrid.Columns.GridColumn column;
		DevExpress.XtraGrid.Views.Grid.ViewInfo.GridColumnInfoType type = DevExpress.XtraGrid.Views.Grid.ViewInfo.GridColumnInfoType.Column;
		GridColumnInfo info;
		object tag;
		bool customizationForm;
		/// <summary>
		/// Chains to the main constructor with no graphics cache.
		/// </summary>
		public GridColumnInfoArgs(DevExpress.XtraGrid.Columns.GridColumn column) : this(null, column) {
		}
		public GridColumnInfoArgs(DevExpress.Utils.Drawing.GraphicsCache cache, DevExpress.XtraGrid.Columns.GridColumn column) {
			this.customizationForm = false;
			this.Cache = cache;
			this.tag = null;
			this.type = DevExpress.XtraGrid.Views.Grid.ViewInfo.GridColumnInfoType.Column;
			this.column = column;
			// The column field is assigned first because CreateInnerCollection and UpdateCaption
			// both read it.
			this.info = new GridColumnInfo(column);
			CreateInnerCollection();
			// Runs after CreateInnerCollection, which assigns the raw column caption, so the final
			// caption respects ShowCaption and CustomizationForm.
			UpdateCaption();
		}
		protected void UpdateCaption() {
			// The caption is shown when the column allows it or the header is drawn in the
			// customization form. Otherwise it is empty, and it is also empty when there is no
			// column.
			Caption = (Column != null && (Column.OptionsColumn.ShowCaption || CustomizationForm)) ? Column.Caption : "";
		}
		public bool CustomizationForm {
			get { return customizationForm; }
			set {
				// Changing this flag recomputes the caption at once.
				customizationForm = value;
				UpdateCaption();
			}
		}
		protected DevExpress.XtraGrid.Views.Grid.GridView View {
			get {
				if(Column == null) return null;
				return Column.View as DevExpress.XtraGrid.Views.Grid.GridView; 
			}
		}
		protected virtual XtraGrid.Views.Grid.Drawing.GridElementsPainter ElementsPainter {
			get {
				if(View == null || View.Painter == null) return null;
				// Reaches the element painters through the view's painter cast to GridPainter.
				return (View.Painter as DevExpress.XtraGrid.Views.Grid.Drawing.GridPainter).ElementsPainter;
			}
		}
		public virtual void CreateInnerCollection() {
			// The list is rebuilt from scratch, so calling this again after a sort or filter
			// change does not duplicate elements. With no column or no view the list stays empty.
			InnerElements.Clear();
			if(Column == null || View == null) return;
			// A sort glyph is added only when the column is sorted, in either direction.
			if(Column.SortOrder != DevExpress.Data.ColumnSortOrder.None) {
				InnerElements.Add(ElementsPainter.SortedShape, new SortedShapeObjectInfoArgs());
			}
			if(View.CanShowFilterButton(Column)) {
				InnerElements.Add(ElementsPainter.FilterButton, new GridFilterButtonInfoArgs());
			}
			this.Caption = Column.Caption;
			// The image glyph is added last in every rebuild that has a column and a view,
			// positioned by the column's image alignment.
			InnerElements.Add(new DrawElementInfo(new GlyphElementPainter(), new GlyphElementInfoArgs(Column.Images, Column.ImageIndex, null), Column.ImageAlignment));
		}
		public GridColumnInfo Info { get { return info; } }
		public virtual object Tag { 
			get { return tag; }
			set { tag = value; }
		}
		public DevExpress.XtraGrid.Views.Grid.ViewInfo.GridColumnInfoType Type {
			get { return type; }
			set { type = value; }
		}
		public virtual DevExpress.XtraGrid.Columns.GridColumn Column {
			get { return column; }
			set {
				column = value;
				// Keeps the layout record pointing at the same column as these args.
				info.Column = value;
			}
		}
	}

	public class GridColumnInfo {
		bool allowBottomBorder, bottomColumn, validateCoord, allowEffects, allowRightBorder, inGroup;
		int rowCount, startRow, cellIndex;
		GridColumnLocation location;
		DevExpress.Utils.HorzAlignment defaultValueAlignment;
		DevExpress.XtraGrid.Columns.GridColumn column;
		public GridColumnInfo(DevExpress.XtraGrid.Columns.GridColumn column) {
			this.column = column;
			this.bottomColumn = true;
			// The defaults describe a one-row cell that starts at row 0 with both borders on; the
			// cell index is -1 until it is assigned.
			this.cellIndex = -1;
			this.allowBottomBorder = this.allowRightBorder = true;
			this.startRow = 0;
			this.rowCount = 1;
			this.allowEffects = true;
			this.inGroup = false;
			this.defaultValueAlignment = DevExpress.Utils.HorzAlignment.Default;
			this.validateCoord = true;
			this.location = GridColumnLocation.Center;
		}

		public GridColumnLocation Location {
			get { return location; }
			set { location = value; }
		}
		public int CellIndex {
			get { return cellIndex; }
			set { cellIndex = value; }
		}
		public int StartRow {
			get { return startRow; }
			set { startRow = value; }
		}
		public int RowCount {
			get { return rowCount; }
			set { rowCount = value; }
		}
		public bool BottomColumn {
			get { return bottomColumn; }
			set { bottomColumn = value; }
		}
		public bool AllowBottomBorder {
			get { return allowBottomBorder; }
			set { allowBottomBorder = value; }
		}
		public bool AllowRightBorder {
			get { return allowRightBorder; }
			set { allowRightBorder = value; }
		}
		public bool AllowEffects {
			get { return allowEffects; }
			set { allowEffects = value; }
		}
		public bool ValidateCoord {
			get { return validateCoord; }
			set { validateCoord = value; }
		}
		public bool InGroup {
			get { return inGroup; }
			set { inGroup = value; }
		}

		public DevExpress.XtraGrid.Columns.GridColumn Column {
			get { return column; }
			set { column = value; }
		}
		public DevExpress.Utils.HorzAlignment DefaultValueAlignment {
			get {
				// Default means not yet resolved: the column's alignment is copied and kept in the
				// field. Later changes to the column are not picked up unless the value is set
				// back to Default.
				if(defaultValueAlignment == DevExpress.Utils.HorzAlignment.Default && Column != null)
					defaultValueAlignment = Column.DefaultValueAlignment;
				return defaultValueAlignment;
			}
			set { defaultValueAlignment = value; }
		}
	}
}
