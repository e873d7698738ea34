/*
 * Wraps a ToolsControl for a tool bar pane: GetControl returns the ToolsControl built in the
 * constructor, not the control handed to the base, and IsEnabled always reports true.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IOleCommandTarget = Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget;

using JallaRel.DbTools;
using JallaRel.DbTools.Vs;

internal class ControlBarPane : ControlBarBase {

	/// <summary>
	/// Passes Guid.Empty to the base as the identifier; the control argument goes only to the base.
	/// </summary>
	public ControlBarPane(DbToolsPackage package, Control control, ControlCreatorCallback createControl, string caption, Image icon, string type) 
		: base(package, Guid.Empty, control, createControl, caption, icon, type) {
		// Vytvorime control
		toolsControl = new ToolsControl();
	}

	private ToolsControl toolsControl;

	public override Control GetControl {
		get {
			return toolsControl;
		}
	}

	public override bool IsEnabled {
		get {
			return true;
		}
	}
}
