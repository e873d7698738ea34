using System;
using System.ComponentModel;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraGrid.Views.Grid {
	/// <summary>
	/// Represents a class encapsulating all styles and appearances available in a Grid-style view.
	/// </summary>
	public class GridViewStylesInfo : BaseStylesInfo {
		/// <summary>
		/// Must be non-null. Styles and every style accessor dereference it.
		/// </summary>
		GridView view;
		/// <summary>
		/// Initializes a new instance of the GridViewStylesInfo class with specified settings.
		/// </summary>
		/// <param name="view">An object specifying the grid view that uses the styles described in the object being created.</param>
		public GridViewStylesInfo(GridView view) : base() { 
			this.view = view;
		}
		/// <summary>
		/// Gets the view that uses the styles described in this object.
		/// </summary>
		[Browsable(false)]
		public GridView View { get { return view; } }
		/// <summary>
		/// Provides access to the collection of global styles and appearances available in all views associated with the parent GridControl.
		/// </summary>
		public override ViewStyleHashtable Styles { get { return View.GridControl.Styles; } }
		/// <summary>
		/// Sets the style in the GridView with the specified name identical to the one assigned to the specified DevExpress.Utils.ViewStyle.
		/// </summary>
		/// <param name="name">A String object which specifies the name of the style to be modified.</param>
		/// <param name="style">A DevExpress.Utils.ViewStyle object which specifies the style whose settings you want to apply.</param>
		public override void SetStyle(string name, ViewStyle style) {
			// A null style falls back to the view's own style registered under the same name.
			if(style == null) style = View.GetStyleByName(name);
			// Only the style's name is stored under the slot name, so the slot refers to the style
			// by name. Example: assigning a style named "X" to Row stores "X" under "Row". Later
			// changes to that style's settings follow through the name.
			View.ViewStyles[name] = style.StyleName;
		}
		/// <summary>
		/// Yields null when the style found for the name is not a ViewStyleEx, so every getter
		/// below can return null.
		/// </summary>
		protected ViewStyleEx GetStyle(string name) { return View.GetStyleByViewNameCore(name) as ViewStyleEx; }
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the HeaderPanel name.
		/// </summary>
		public virtual ViewStyleEx HeaderPanel { 
			// Getter and setter must use the same literal. A mismatch would read one slot and
			// write another.
			get { return GetStyle("HeaderPanel"); } 
			set { SetStyle("HeaderPanel", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the GroupPanel name.
		/// </summary>
		public virtual ViewStyleEx GroupPanel { 
			get { return GetStyle("GroupPanel"); } 
			set { SetStyle("GroupPanel", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the FooterPanel name.
		/// </summary>
		public virtual ViewStyleEx FooterPanel { 
			get { return GetStyle("FooterPanel"); } 
			set { SetStyle("FooterPanel", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the Row name.
		/// </summary>
		public virtual ViewStyleEx Row { 
			get { return GetStyle("Row"); } 
			set { SetStyle("Row", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the RowSeparator name.
		/// </summary>
		public virtual ViewStyleEx RowSeparator { 
			get { return GetStyle("RowSeparator"); } 
			set { SetStyle("RowSeparator", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the GroupRow name.
		/// </summary>
		public virtual ViewStyleEx GroupRow { 
			get { return GetStyle("GroupRow"); } 
			set { SetStyle("GroupRow", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the EvenRow name.
		/// </summary>
		public virtual ViewStyleEx EvenRow { 
			get { return GetStyle("EvenRow"); } 
			set { SetStyle("EvenRow", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the OddRow name.
		/// </summary>
		public virtual ViewStyleEx OddRow { 
			get { return GetStyle("OddRow"); } 
			set { SetStyle("OddRow", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the HorzLine name.
		/// </summary>
		public virtual ViewStyleEx HorzLine { 
			get { return GetStyle("HorzLine"); } 
			set { SetStyle("HorzLine", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the VertLine name.
		/// </summary>
		public virtual ViewStyleEx VertLine { 
			get { return GetStyle("VertLine"); } 
			set { SetStyle("VertLine", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the Preview name.
		/// </summary>
		public virtual ViewStyleEx Preview { 
			get { return GetStyle("Preview"); } 
			set { SetStyle("Preview", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the FocusedRow name.
		/// </summary>
		public virtual ViewStyleEx FocusedRow { 
			get { return GetStyle("FocusedRow"); } 
			set { SetStyle("FocusedRow", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the FocusedCell name.
		/// </summary>
		public virtual ViewStyleEx FocusedCell { 
			get { return GetStyle("FocusedCell"); } 
			set { SetStyle("FocusedCell", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the GroupButton name.
		/// </summary>
		public virtual ViewStyleEx GroupButton { 
			get { return GetStyle("GroupButton"); } 
			set { SetStyle("GroupButton", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the DetailTip name.
		/// </summary>
		public virtual ViewStyleEx DetailTip { 
			get { return GetStyle("DetailTip"); } 
			set { SetStyle("DetailTip", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the FilterPanel name.
		/// </summary>
		public virtual ViewStyleEx FilterPanel { 
			get { return GetStyle("FilterPanel"); } 
			set { SetStyle("FilterPanel", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the GroupFooter name.
		/// </summary>
		public virtual ViewStyleEx GroupFooter { 
			get { return GetStyle("GroupFooter"); } 
			set { SetStyle("GroupFooter", value); }
		}		
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the Empty name.
		/// </summary>
		public virtual ViewStyleEx Empty { 
			get { return GetStyle("Empty"); } 
			set { SetStyle("Empty", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the SelectedRow name.
		/// </summary>
		public virtual ViewStyleEx SelectedRow { 
			get { return GetStyle("SelectedRow"); } 
			set { SetStyle("SelectedRow", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the HideSelectionRow name.
		/// </summary>
		public virtual ViewStyleEx HideSelectionRow { 
			get { return GetStyle("HideSelectionRow"); } 
			set { SetStyle("HideSelectionRow", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the ColumnFilterButton name.
		/// </summary>
		public virtual ViewStyleEx ColumnFilterButton { 
			get { return GetStyle("ColumnFilterButton"); } 
			set { SetStyle("ColumnFilterButton", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the ColumnFilterButtonActive name.
		/// </summary>
		public virtual ViewStyleEx ColumnFilterButtonActive { 
			get { return GetStyle("ColumnFilterButtonActive"); } 
			set { SetStyle("ColumnFilterButtonActive", value); }
		}
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the GridView with the FilterCloseButton name.
		/// </summary>
		public virtual ViewStyleEx FilterCloseButton { 
			get { return GetStyle("FilterCloseButton"); } 
			set { SetStyle("FilterCloseButton", value); }
		}
		/// <summary>
		/// FixedLine follows the same name-keyed pattern as the other slots and can also read back
		/// null.
		/// </summary>
		public virtual ViewStyleEx FixedLine { 
			get { return GetStyle("FixedLine"); } 
			set { SetStyle("FixedLine", value); }
		}
	}
}
