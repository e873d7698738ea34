/*
 * Describes the main window as a container and Win32 window: handle state, bar manager, docking
 * container with inner and outer controls, tooltip, visual style and caption refresh. The Guid
 * attribute gives the interface a fixed COM identifier.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace Devart.SytaTor
{
	[Guid("7553B534-9B95-4e47-A926-4EFEEEBE8DB1")]
	public interface IMainForm : IContainerControl, IWin32Window
	{
		bool IsHandleCreated { get; }
		object BarManager { get; }
		ContainerControl DockingContainer { get; }
		Control DockingInnerControl { get; }
		Control DockingOuterControl { get; }
		ToolTip ToolTip { get; }
		VisualStyle VisualStyle { get; }

		void UpdateCaption();
	}
}
