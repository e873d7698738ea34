using System;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A window of the shell: a document window or a tool window.
	/// </summary>
	public interface IWindow
	{
		string Caption { get; }
		bool Visible { get; set; }
		/// <summary>The object the property browser shows while this window is active.</summary>
		object SelectedObject { get; set; }
		/// <summary>The help keyword of what the window shows (null: none).</summary>
		string HelpContext { get; set; }

		void Activate();
		void ShowNoActivate();
		void Close();
		/// <summary>The control shown in the window (the owner of the dialogs it opens).</summary>
		System.Windows.Forms.Control HostedControl { get; }
	}

	/// <summary>
	/// A control that names the help keyword of what it shows.
	/// </summary>
	public interface IHelpContextProvider
	{
		string HelpContext { get; }
	}

	/// <summary>
	/// A dockable tool window that hosts a control, created at once or on first show.
	/// </summary>
	public interface IToolWindow : IWindow
	{
		string Id { get; }
		string FullCaption { get; set; }
		bool AutoHides { get; }
		bool IsFloating { get; }
		bool Linkable { get; }
		Control HostedControl { get; }
		bool IsControlCreated { get; }
	}

	/// <summary>
	/// The control hosted by a tool window.
	/// </summary>
	public interface IToolWindowControl
	{
		IToolWindow Window { get; set; }
		string ShortcutContext { get; }
		ICommandBarContext CommandBarContext { get; }
		Size FloatingSize { get; }

		event EventHandler Activated;
		event EventHandler FloatingSizeChanged;
	}

	/// <summary>
	/// Creates, finds and tracks the windows of the shell.
	/// </summary>
	[System.Runtime.InteropServices.Guid("82F48B20-2860-478A-94E6-6D947AC5B8DF")]
	public interface IWindowService : IService, System.Collections.ICollection
	{
		IWindow this[int index] { get; }
		IWindow ActiveWindow { get; }
		IDocumentWindow ActiveDocumentWindow { get; }
		VisualStyle Style { get; }
		/// <summary>Name of the Windows visual theme in use; empty when themes are off.</summary>
		string CurrentTheme { get; }
		IWin32Window DialogOwner { get; }
		WindowsLayout Layout { get; set; }

		IDocumentWindow CreateDocumentWindow(IDocument document);
		IToolWindow CreateToolWindow(Control control, string caption, Image icon, string id);
		IToolWindow CreateToolWindow(ControlCreatorCallback callback, string caption, Image icon, string id);
		IToolWindow CreateToolWindow(Guid moduleId, string caption, Image icon, string id);
		IToolWindow FindToolWindow(string id);
		IWindow GetWindowFromControl(Control control);
		void ShowWindowThreadSafe(IWindow window, bool activate);
		void EnterModalMode(IntPtr handle);
		void LeaveModalMode();

		event WindowEventHandler WindowActivated;
		event WindowEventHandler WindowDeactivated;
		event DocumentWindowEventHandler WindowActiveViewChanged;
	}
}
