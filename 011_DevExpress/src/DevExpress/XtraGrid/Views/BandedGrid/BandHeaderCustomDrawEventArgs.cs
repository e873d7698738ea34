using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Frames;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.BandedGrid {
	/// <summary>
	/// Provides data for the CustomDrawBandHeader event.
	/// </summary>
	public class BandHeaderCustomDrawEventArgs : DevExpress.XtraGrid.Views.Base.CustomDrawObjectEventArgs {
		/// <summary>
		/// Initializes a new instance of the BandHeaderCustomDrawEventArgs class with the specified settings.
		/// </summary>
		/// <param name="cache">GraphicsCache object to be used for drawing.</param>
		/// <param name="painter">Band header painter.</param>
		/// <param name="info">Band header information.</param>
		public BandHeaderCustomDrawEventArgs(GraphicsCache cache, DevExpress.Utils.Drawing.HeaderObjectPainter painter, GridBandInfoArgs info) : base(cache, painter, info, info.Appearance) {
		}
		/// <summary>
		/// Gets the viewinfo of the band being painted.
		/// </summary>
		public GridBandInfoArgs Info { get { return base.Info as GridBandInfoArgs; } }
		/// <summary>
		/// Gets the band being painted.
		/// </summary>
		public GridBand Band { get { return Info.Band; } }
	}
}
