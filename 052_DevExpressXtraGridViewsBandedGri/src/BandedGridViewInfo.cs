/*
 * Declares a public class with no fields and no behaviour, whose parameterless constructor
 * performs no initialization at all.
 */
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Columns.Serializing;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid.Frames;

namespace DevExpress.XtraGrid.Views.BandedGrid {
	public class BandedGridViewInfo {
		public BandedGridViewInfo() {
		}
	}
}
