using System;

namespace DevExpress.XtraGrid.Views.BandedGrid {
	/// <summary>
	/// Provides data for the band change events.
	/// </summary>
	public class BandEventArgs : System.EventArgs {
		/// <summary>
		/// Set once by the constructor; handlers receive read-only access.
		/// </summary>
		GridBand band;
		/// <summary>
		/// Initializes a new instance of the BandEventArgs class with the specified band.
		/// </summary>
		/// <param name="band">The band that raised the event.</param>
		public BandEventArgs(GridBand band) {
			this.band = band;
		}
		/// <summary>
		/// Gets the band that raised the event.
		/// </summary>
		public GridBand Band { get { return band; } }
	}
}
