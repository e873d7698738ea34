using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Design;

namespace DevExpress.XtraGrid.Views.BandedGrid {
	/// <summary>
	/// Represents a class encapsulating all styles and appearances available in a BandedGridView.
	/// </summary>
	public class BandedGridViewStylesInfo : GridViewStylesInfo {
		/// <summary>
		/// Initializes a new instance of the BandedGridViewStylesInfo class with the specified settings.
		/// </summary>
		/// <param name="view">An object specifying the grid view that uses the styles described in the object being created.</param>
		public BandedGridViewStylesInfo(GridView view) : base(view) { }
		/// <summary>
		/// Gets or sets the DevExpress.Utils.ViewStyleEx object which specifies the settings of the style in the BandedGrid view with the BandPanel name.
		/// </summary>
		public virtual ViewStyleEx BandPanel { 
			// The inherited name-based lookup is used, so the getter yields null when the view's
			// style under this name is not a ViewStyleEx.
			get { return GetStyle("BandPanel"); } 
			set { SetStyle("BandPanel", value); }
		}
	}
}
