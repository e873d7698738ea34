using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The base of the IDE hosts' window services: the list of the host's windows, the active
	/// window (raising the activation events and switching the command bar context of the window's
	/// control) and the service members that do not depend on the host. The hosts create the windows.
	/// </summary>
	internal abstract class WindowService : CollectionBase, IWindowService
	{
		private VisualStyle style;
		private IWindow activeWindow;

		public event WindowEventHandler WindowActivated;
		public event WindowEventHandler WindowDeactivated;
		public event DocumentWindowEventHandler WindowActiveViewChanged;

		/// <summary>While set, a change of ActiveWindow leaves the command bar contexts as they are.</summary>
		protected bool suppressContextChange;

		protected WindowService(VisualStyle style)
		{
			this.style = style;
		}

		public IWindow this[int index]
		{
			get { return (IWindow)List[index]; }
		}

		public IWindow ActiveWindow
		{
			get { return activeWindow; }
			set
			{
				if (value == activeWindow)
					return;
				IWindow oldWindow = activeWindow;
				activeWindow = value;
				if (!suppressContextChange)
				{
					SetContextActive(oldWindow, false);
					SetContextActive(value, true);
				}
				if (oldWindow != null && WindowDeactivated != null)
					WindowDeactivated(oldWindow);
				if (value != null && WindowActivated != null)
					WindowActivated(value);
			}
		}

		/// <summary>The window the host tracks as the current document (a document or an MDI tool window).</summary>
		public abstract IWindow ActiveDocumentWindow { get; }

		IDocumentWindow IWindowService.ActiveDocumentWindow
		{
			get { return ActiveDocumentWindow as IDocumentWindow; }
		}

		public VisualStyle Style
		{
			get { return style; }
		}

		public string CurrentTheme
		{
			get { return Application.RenderWithVisualStyles ? "Default" : string.Empty; }
		}

		public IWin32Window DialogOwner
		{
			get { return ServiceManager.MainWindow; }
		}

		public WindowsLayout Layout { get; set; }

		public abstract IDocumentWindow CreateDocumentWindow(IDocument document);
		public abstract IToolWindow CreateToolWindow(Control control, string caption, Image icon, string id);
		public abstract IToolWindow CreateToolWindow(ControlCreatorCallback callback, string caption, Image icon, string id);
		public abstract IToolWindow CreateToolWindow(Guid moduleId, string caption, Image icon, string id);

		public IToolWindow FindToolWindow(string id)
		{
			foreach (object window in List)
				if (window is IToolWindow && ((IToolWindow)window).Id == id)
					return (IToolWindow)window;
			return null;
		}

		/// <summary>The window whose hosted control is the control or one of its parents; null when none is.</summary>
		public IWindow GetWindowFromControl(Control control)
		{
			for (; control != null; control = control.Parent)
				foreach (IWindow window in List)
					if (window.HostedControl == control)
						return window;
			return null;
		}

		public void ShowWindowThreadSafe(IWindow window, bool activate)
		{
			Control marshal = ServiceManager.MarshalingControl;
			if (marshal != null && marshal.InvokeRequired)
			{
				marshal.BeginInvoke(new MethodInvoker(delegate { ShowWindowThreadSafe(window, activate); }));
				return;
			}
			if (activate)
				window.Activate();
			else
				window.ShowNoActivate();
		}

		/// <summary>Disables the main window while a modal dialog of the host is open (when it is a WinForms one).</summary>
		public void EnterModalMode(IntPtr handle)
		{
			Control main = Control.FromHandle(ServiceManager.MainWindow.Handle);
			if (main != null)
				main.Enabled = false;
		}

		public void LeaveModalMode()
		{
			Control main = Control.FromHandle(ServiceManager.MainWindow.Handle);
			if (main != null)
				main.Enabled = true;
		}

		/// <summary>Gives a floating tool window the client size its control asks for, where a Windows Forms form holds it.</summary>
		public void SetFloatingSize(IToolWindow window, Size size)
		{
			Form form = window.IsFloating && window.HostedControl != null ? window.HostedControl.FindForm() : null;
			if (form != null)
				form.ClientSize = size;
		}

		/// <summary>Raises WindowActiveViewChanged: a document window's host (028's DocumentHostControl) switched its view.</summary>
		public void Win32WindowSetActiveView(IDocumentWindow window, IDocumentView view, IDocumentView oldView)
		{
			if (WindowActiveViewChanged != null)
				WindowActiveViewChanged(window, view, oldView);
		}

		/// <summary>Takes a closed window off the list.</summary>
		public void Remove(IWindow window)
		{
			if (List.Contains(window))
				List.Remove(window);
		}

		/// <summary>A window's frame closed (028's VsWindowService tells it); nothing in the tree listens for it.</summary>
		protected void OnWindowClosed(IWindow window)
		{
		}

		/// <summary>Disposes the windows that can be disposed and empties the list.</summary>
		public virtual void Unload()
		{
			foreach (object window in new ArrayList(InnerList))
				if (window is IDisposable)
					((IDisposable)window).Dispose();
			List.Clear();
			activeWindow = null;
		}

		private static void SetContextActive(IWindow window, bool active)
		{
			IToolWindowControl control = window == null ? null : window.HostedControl as IToolWindowControl;
			if (control != null && control.CommandBarContext != null)
				control.CommandBarContext.IsActive = active;
		}
	}
}
