/*
 * Main application window that hosts the DevExpress bars and docking panels and exposes them
 * through IMainForm. The constructor builds the components, sizes the window to 80% of the primary
 * screen's working area, applies the Office2007Blue paint style and publishes the bar manager in
 * ServiceManager.Globals. Caption changes are coalesced: UpdateCaption sets a flag and posts a
 * message, and the next WndProc rebuilds the title from the product name, a debugging mark and the
 * active tool window or document. WndProc also gives registered message filters the first chance
 * at each message and moves the maximized window position. Window placement is loaded from the
 * registry when the handle is created and saved on close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using System.Text;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.LookAndFeel;
using DevExpress.XtraBars;

using JallaRel.Common;
using Devart.SytaTor;
using Devart.SytaTor.App;
using JallaRel.DbTools.Controls;
using Devart.SytaTor.Utils;

/// <summary>
/// Summary description for MainForm.
/// </summary>
internal sealed class MainForm : Form, Devart.SytaTor.IMainForm
{
	#region Private members
	/// <summary>
	/// Recorded in ServiceManager.Globals when seen.
	/// </summary>
	private const int WM_SYSCOLORCHANGE = 0x0015;
	/// <summary>
	/// Handled after the base WndProc to change the maximized position.
	/// </summary>
	private const int WM_GETMINMAXINFO = 0x0024;
	/// <summary>
	/// GetSystemMetrics indices for the edge sizes used to push the maximized borders off screen.
	/// </summary>
	private const int SM_CXEDGE = 45;
	private const int SM_CYEDGE = 46;

	private ToolTip		_toolTip;
  	private BarAndDockingController barAndDockingController1;
	private DevExpress.XtraBars.BarDockControl barDockControlTop;
	private DevExpress.XtraBars.BarDockControl barDockControlBottom;
	private DevExpress.XtraBars.BarDockControl barDockControlLeft;
	private DevExpress.XtraBars.BarDockControl barDockControlRight;
	private DevExpress.XtraBars.Bar bar1;
	private DevExpress.XtraBars.BarManager barManager;
	private System.Windows.Forms.UserControl _backgroundControl;
	private System.Windows.Forms.Panel _dockingOuterControl;
	private System.Windows.Forms.Panel _dockingInnerControl;
	private JallaRel.DbTools.VisualStyle visualStyle;
	/// <summary>
	/// Multicast filter delegate that WndProc invokes before base processing; it is changed only
	/// under the synchronized add and remove methods.
	/// </summary>
	private WndProcHandler _processWindowMessage;
	private System.ComponentModel.IContainer components = null;

	/// <summary>
	/// Product name taken once in the constructor; it begins every caption.
	/// </summary>
	private string _productInfo = string.Empty;
	/// <summary>
	/// Set by UpdateCaption and cleared by WndProc just before the rebuild, so many requests
	/// between two messages cause only one rebuild.
	/// </summary>
	private bool _pendingCaptionUpdate = false;
	/// <summary>
	/// Makes a repeated OnClosed return without saving window info again.
	/// </summary>
	private bool _pendingCloseForm = false;
	#endregion

	#region constructors and destructors
	/// <summary>
	/// Creates instance of the <see cref="MainForm"/> class
	/// </summary>
	public MainForm()
	{
		int helpId = Tracer.Enter("MainForm");

		InitializeComponent();

		this.Font = WinUtils.FontTahoma;

		barManager.UseF10KeyForMenu = false;

		// set up an icon for the main form
		Icon = new Icon(typeof(MainForm).Assembly.GetManifestResourceStream("App.ico"));
		// For a 1920x1040 working area this gives 1536x832; CreateHandle then applies stored
		// placement through RegUtils.
		this.Width = Screen.PrimaryScreen.WorkingArea.Width * 80 / 100;
		this.Height = Screen.PrimaryScreen.WorkingArea.Height * 80 / 100;

		this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

		this.visualStyle = VisualStyle.Office2007Blue;
		this.barAndDockingController1.PaintStyleName = ControlsHelper.GetDevExpressStyle(this.visualStyle);

  		_productInfo = ServiceManager.Shell.ProductInfo.ProductName;

		// Other code can reach the bar manager through Globals under this key.
		ServiceManager.Globals["BarManager"] = this.barManager;
	}
	#endregion

	#region Private methods
	private void UpdateCaptionTimerTick()
	{
		StringBuilder title = new StringBuilder(256);

		// put product information
		title.Append(_productInfo);

		// if debugging then add a debugging mark
		if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) && ServiceManager.Debugger.HasDebugSession)
			title.Append(" [" + GlossaryRes.Debugging + "]");

		// A tool window caption takes precedence; the document part is added only when no tool
		// window tab is active.
		bool gotTitle = false;
		// put toolwindow title into the main window
		if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
		{
            Crownwood.DotNetMagic.Controls.TabPage page = ((AppWindowService)ServiceManager.Windows).DocumentManager.ActiveTabPage;
			if (page != null && page.Tag is IToolWindow)
			{
				title.Append(" - " + ((IToolWindow)page.Tag).Caption);
				gotTitle = true;
			}
		}
		
		// put document name and file path if a document service is active
		if (ServiceManager.IsServiceLoaded(typeof(IDocumentService)) && !gotTitle)
		{
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			if (doc != null)
			{
				title.Append(" - ");
				// The read-only marker is added only when the document has a non-empty name.
				if (doc.Name != String.Empty)
				{
					title.Append(doc.Name); 
					if (doc.ReadOnly)
					{
						title.Append(' ');
						title.Append(SR.CaptionReadOnly);
					}
				}
				else
					title.Append(doc.Name);

				// A trailing asterisk marks unsaved changes.
				if (doc.Modified)
					title.Append('*');
			}
		}
		
		// set the form title
		Text = title.ToString();
	}
	#endregion

	#region Window message filters
	/// <summary>
	/// Synchronized locks on the instance, so concurrent add and remove calls cannot lose a handler
	/// from the delegate.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddMessageFilter(WndProcHandler handler)
	{
		_processWindowMessage += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveMessageFilter(WndProcHandler handler)
	{
		_processWindowMessage -= handler;
	}
	#endregion

	#region Overridable functions
	protected override CreateParams CreateParams
	{
		get
		{
			CreateParams cp = base.CreateParams;

			// the window accepts dropped files
			cp.ExStyle |= 0x00000010; //WS_EX_ACCEPTFILES

			return cp;
		}
	}

	/// <summary>
	/// When overridden in a derived class, creates the form's handle.
	/// </summary>
	protected override void CreateHandle()
	{
		base.CreateHandle();

		// accept owner drag and drop
		UnsafeNativeMethods.DragAcceptFiles(this.Handle, true);

		// Stored placement is read from a MainForm key under the shell's registry root; OnClosed
		// saves to the same key.
		RegUtils.LoadRegistryWindowInfo(ServiceManager.Shell.RegistryRoot + @"Windows\MainForm", this, LayoutInfo.Maximized);
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		// The form registers itself as the main window once a handle exists; OnHandleDestroyed
		// clears it.
		ServiceManager.MainWindow = this;
	}

	protected override void OnLoad(EventArgs e)
	{
		if (DesignMode)
			return;

		// Bars and categories are sorted by their string form before base.OnLoad raises Load.
		System.Collections.IComparer comparer = new ObjectToStringComparer();
		barManager.Bars.Sort(comparer);
		barManager.Categories.Sort(comparer);
		
		base.OnLoad(e);

		// The handle exists by now, so this posts the message that triggers the first caption
		// build.
		UpdateCaption();
	}


	/// <summary>
	/// Overriden WndProc to process optional windows messages.
	/// </summary>
	protected override void WndProc(ref System.Windows.Forms.Message m)
	{
		// Any message, including the one posted by UpdateCaption, triggers a pending caption
		// rebuild.
		if (_pendingCaptionUpdate)
		{
			// UpdateCaption can call user's code, so update flag must be reset before it is called
			_pendingCaptionUpdate = false;
			UpdateCaptionTimerTick();
		}

		// external process message first
		if (_processWindowMessage != null && _processWindowMessage(ref m))
			return;

		// ObjectDisposedException from base processing or the follow-up handling is swallowed.
		try
		{
		// let base handle window message
			base.WndProc (ref m);

			// The base fills MINMAXINFO first, then the maximized position is overwritten: with an
			// edge size of 2 the window is placed at (-4, -4).
			if (m.Msg == WM_GETMINMAXINFO)
			{
				// place the borders of the maximized window outside the screen
				NativeMethods.MINMAXINFO mmi = (NativeMethods.MINMAXINFO)Marshal.PtrToStructure(m.LParam, typeof(NativeMethods.MINMAXINFO));
				mmi.ptMaxPosition.X = -UnsafeNativeMethods.GetSystemMetrics(SM_CXEDGE) * 2;
				mmi.ptMaxPosition.Y = -UnsafeNativeMethods.GetSystemMetrics(SM_CYEDGE) * 2;
				Marshal.StructureToPtr(mmi, m.LParam, true);
			}
			else if (m.Msg == WM_SYSCOLORCHANGE)
			{
				ServiceManager.Globals["WM_SYSCOLORCHANGE"] = true;
			}
		}
		catch (System.ObjectDisposedException)
		{
		}
	}

	/// <summary>
	/// Raises the closed event.
	/// </summary>
	/// <param name="e"></param>
	protected override void OnClosed(EventArgs e)
	{
		// Guard against a repeated close.
		if (_pendingCloseForm)
			return;

		_pendingCloseForm = true;
		
		base.OnClosed(e);

		RegUtils.SaveRegistryWindowInfo(ServiceManager.Shell.RegistryRoot + @"Windows\MainForm", this, LayoutInfo.Maximized);
		// The window is hidden only after its placement has been saved.
		this.Visible = false;
	}

	protected override void OnHandleDestroyed(EventArgs e)
	{
		base.OnHandleDestroyed(e);

		try
		{
			// Only string-valued formats are copied into a new DataObject and passed back to the
			// clipboard helper.
			IDataObject ido = MiscUtils.GetDataFromClipboard();
			if (ido != null)
			{
				string[] formats = ido.GetFormats();
				DataObject dob = new DataObject();

				foreach (string format in formats)
				{
					object oData = ido.GetData(format);
					if (oData is string)
						dob.SetData(format, oData);
				}

				MiscUtils.SetDataToClipboard(dob, true);
			}
		}
		finally
		{
			// The finally block clears the main window reference even if the clipboard work
			// throws.
			ServiceManager.MainWindow = null;
		}
	}

	/// <summary>
	/// Disposes resources used by the form
	/// </summary>
	/// <param name="disposing"></param>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// The bar manager is created without the components container, so it is disposed here
			// explicitly.
			if (barManager != null)
			{
				barManager.Dispose();
				barManager = null;
			}

			if (components != null)
				components.Dispose();
		}
		base.Dispose(disposing);
	}


	protected override void OnHelpRequested(HelpEventArgs e)
	{
		// if form is disabled, we want no help for the form and its children
		if (UnsafeNativeMethods.IsWindowEnabled(Handle))
		{
			// try geting web browser service
			IWebBrowserService webService = ServiceManager.GetService(typeof(IWebBrowserService)) as IWebBrowserService;

			if (webService != null)
				webService.ShowBrowser();

			// The request is marked handled after the browser is shown; when the window is
			// disabled nothing happens.
			e.Handled = true;

			base.OnHelpRequested(e);
		}
		return;

	}
	#endregion

	#region Interface IMainForm

	/// <summary>
	/// Gets the BarManager control
	/// </summary>
	public object BarManager
	{
		get	{	return barManager;	}
	}

	public Control DockingOuterControl
	{
		get	{	return _dockingOuterControl;	}
	}

	public Control DockingInnerControl
	{
		get	{	return _dockingInnerControl;	}
	}
	/// <summary>
	/// Gets the docking container.
	/// </summary>
	public ContainerControl DockingContainer
	{
		get	{	return _backgroundControl;	}
	}

	public ToolTip ToolTip
	{
		get	{	return _toolTip;	}
	}

	public JallaRel.DbTools.VisualStyle VisualStyle
	{
		get	{	return this.visualStyle;	}
	}

	public void UpdateCaption()
	{
		if (_pendingCaptionUpdate)
			return;

		_pendingCaptionUpdate = true;

		// Without a handle the flag stays set, and the first WndProc call after creation performs
		// the rebuild.
		if(!IsHandleCreated)
			return;

		UnsafeNativeMethods.PostMessage(this.Handle, 0, 0, 0); // -> MainForm.WndProc to call UpdateCaptionTimerTick()
	}

	bool IMainForm.IsHandleCreated
	{
		get { return IsHandleCreated; }
	}
	#endregion

	#region Windows Form Designer generated code
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this._toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.barManager = new DevExpress.XtraBars.BarManager();
		this.bar1 = new DevExpress.XtraBars.Bar();
		this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
		this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
		this._backgroundControl = new System.Windows.Forms.UserControl();
		this._dockingOuterControl = new System.Windows.Forms.Panel();
		this._dockingInnerControl = new System.Windows.Forms.Panel();
		((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
		this.SuspendLayout();
		// 
		// barManager
		// 
		this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
			this.bar1});
		this.barManager.Controller = this.barAndDockingController1;
		this.barManager.DockControls.Add(this.barDockControlTop);
		this.barManager.DockControls.Add(this.barDockControlBottom);
		this.barManager.DockControls.Add(this.barDockControlLeft);
		this.barManager.DockControls.Add(this.barDockControlRight);
		this.barManager.Form = this;
		this.barManager.MaxItemId = 0;
		this.barManager.StatusBar = this.bar1;
		this.barManager.CreateCustomizationForm += new DevExpress.XtraBars.CreateCustomizationFormEventHandler(this.barManager_CreateCustomizationForm);
		this.barManager.CreateToolbar += new DevExpress.XtraBars.CreateToolbarEventHandler(this.barManager_CreateToolbar);
		this.barManager.ShortcutItemClick += new DevExpress.XtraBars.ShortcutItemClickEventHandler(this.barManager_ShortcutItemClick);
		// 
		// bar1
		// 
		this.bar1.BarName = "StatusBar";
		this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
		this.bar1.DockCol = 0;
		this.bar1.DockRow = 0;
		this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
		this.bar1.OptionsBar.AllowQuickCustomization = false;
		this.bar1.OptionsBar.DisableClose = true;
		this.bar1.OptionsBar.DisableCustomization = true;
		this.bar1.OptionsBar.DrawDragBorder = false;
		this.bar1.OptionsBar.DrawSizeGrip = true;
		this.bar1.OptionsBar.Hidden = true;
		this.bar1.OptionsBar.UseWholeRow = true;
		// 
		// barAndDockingController1
		// 
		this.barAndDockingController1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.barAndDockingController1.LookAndFeel.UseDefaultLookAndFeel = false;
		this.barAndDockingController1.PaintStyleName = "Office2003";
		this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
		this.barAndDockingController1.PropertiesBar.ScaleIcons = false;
		// 
		// _dockingOuterControl
		// 
		this._dockingOuterControl.Dock = System.Windows.Forms.DockStyle.Top;
		this._dockingOuterControl.Name = "dockingOuterControl";
		this._dockingOuterControl.Size = new System.Drawing.Size(792, 0);
		this._dockingOuterControl.TabIndex = 4;
		// 
		// _dockingInnerControl
		// 
		this._dockingInnerControl.Dock = System.Windows.Forms.DockStyle.Fill;
		this._dockingInnerControl.Name = "dockingInnerControl";
		this._dockingInnerControl.Size = new System.Drawing.Size(792, 573);
		this._dockingInnerControl.TabIndex = 5;
		// 
		// _backgroundControl
		// 
		this._backgroundControl.BackColor = System.Drawing.SystemColors.ControlDark;
		this._backgroundControl.Dock = System.Windows.Forms.DockStyle.Fill;
		this._backgroundControl.Name = "backgroundControl";
		this._backgroundControl.TabIndex = 0;
		this._backgroundControl.Controls.AddRange(new System.Windows.Forms.Control[] {
			this._dockingInnerControl,
			this.barDockControlLeft,
			this.barDockControlRight,
			this.barDockControlBottom,
			this.barDockControlTop,
			this._dockingOuterControl});
		// 
		// MainForm
		// 
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.ClientSize = new System.Drawing.Size(792, 573);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this._backgroundControl});
		this.MinimumSize = new System.Drawing.Size(200, 200);
		this.Name = "MainForm";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
		this.ResumeLayout(false);
	}
	#endregion

	#region Bar manager event handlers
	private void barManager_CreateCustomizationForm(object sender, CreateCustomizationFormEventArgs e)
	{
		BarCustomizationForm customizationForm = new BarCustomizationForm();
		customizationForm.Init(this.barManager);
		e.CustomizationForm = customizationForm;
	}

	private void barManager_CreateToolbar(object sender, CreateToolbarEventArgs e)
	{
		// Bars are re-sorted only while the form is visible.
		if (this.Visible)
			this.barManager.Bars.Sort(new ObjectToStringComparer());
	}

	private void barManager_ShortcutItemClick(object sender, ShortcutItemClickEventArgs e)
	{
		// Every shortcut click raised by the bar manager is cancelled.
		e.Cancel = true;
	}
	#endregion
}
