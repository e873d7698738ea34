using System;
using System.Runtime.InteropServices;


namespace JallaRel.DbTools.Oracle {
	/// <summary>
	/// This class implements the tool window exposed by this package and hosts a user control.
	///
	/// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
	/// usually implemented by the package implementer.
	///
	/// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
	/// implementation of the IVsWindowPane interface.
	/// </summary>
	[Guid("8BFD8DCF-49E0-428b-A443-365F82C567F3")]
	public class SessionManagerPane:JallaRel.DbTools.Vs.VsToolWindowPane {
		/// <summary>
		/// Standard constructor for the tool window.
		/// </summary>
		public SessionManagerPane(): base() {
			// Set the image that will appear on the tab of the window frame
			// when docked with an other window
			// The resource ID correspond to the one defined in the resx file
			// while the Index is the offset in the bitmap strip. Each image in
			// the strip being 16x16.
			this.BitmapIndex = 0;
			// Resource 202 is the tab bitmap strip for this pane; index 0 picks its first image.
			this.BitmapResourceID = 202;
		}
	}
}
