using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A service kept by ServiceManager; Unload is called when the services are removed.
	/// </summary>
	public interface IService
	{
		void Unload();
	}

	/// <summary>
	/// Named values shared by the whole shell (the marshalling control, the bar manager, ...).
	/// </summary>
	[System.Runtime.InteropServices.Guid("953CE458-DA9E-469D-908E-B67FC974B17C")]
	public interface IGlobalsService : IService
	{
		/// <summary>The value of a variable; null when it is not set.</summary>
		object this[string variableName] { get; set; }
		bool GetVariableExists(string variableName);
		string[] GetVariableNames();
		bool GetVariablePersists(string variableName);
		void SetVariablePersists(string variableName, bool value);
	}

	/// <summary>
	/// The output window and its named panes.
	/// </summary>
	[System.Runtime.InteropServices.Guid("496B2CE9-9D0A-4924-A0A1-CA9B615CB6B8")]
	public interface IOutputService : IService
	{
		/// <summary>Name of the pane shown in the output window.</summary>
		string ActivePane { get; set; }
		IWindow Window { get; }

		object GetPane(string paneName);
		void OutputString(string paneName, string text);
		void OutputString(string paneName, string text, bool activatePane);
		void OutputErrorString(string paneName, string text, IError error);
		void Clear(string paneName);
		void AddPane(string paneName, string caption, int iconIndex, bool showTime);
	}

	/// <summary>
	/// The status bar of the shell.
	/// </summary>
	[System.Runtime.InteropServices.Guid("E502128B-92B7-40AE-916D-E62789662678")]
	public interface IStatusBarService
	{
		Bitmap Animation { get; set; }

		void SetText(string text);
		void SetText(string text, Color foreColor, Color backColor);
		void SetLineColumnChar(int line, int column, int character);
		void Progress(bool inProgress, string label, int complete, int total);
		void Clear();
	}

	/// <summary>
	/// Shows the wait cursor; Start and Stop calls nest.
	/// </summary>
	[System.Runtime.InteropServices.Guid("D8465C3A-92E5-4DEE-BFE1-005B6678CE34")]
	public interface IWaitService : IService
	{
		Cursor DefaultWaitCursor { get; }

		void Start();
		void Start(Cursor waitCursor);
		void Stop();
	}

	/// <summary>
	/// Message boxes of the shell, all with the product's caption.
	/// </summary>
	[System.Runtime.InteropServices.Guid("E52F68EA-5D1E-4A01-BF75-E30AF969805E")]
	public interface IMessageService
	{
		string DefaultCaption { get; set; }

		bool AskQuestion(IWin32Window owner, string question);
		bool AskQuestion(IWin32Window owner, string question, string caption);
		bool AskQuestion(IWin32Window owner, string caption, string format, params object[] args);
		bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args);
		/// <summary>Shows a box with the given buttons and returns the index of the one chosen.</summary>
		int ShowCustomMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon);
		int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon);
		void ShowError(IWin32Window owner, Exception ex);
		void ShowError(IWin32Window owner, string message);
		void ShowError(IWin32Window owner, string format, params object[] args);
		void ShowMessage(IWin32Window owner, string message);
		void ShowMessage(IWin32Window owner, string message, string caption);
		void ShowMessage(IWin32Window owner, string caption, string format, params object[] args);
		void ShowMessageFormatted(IWin32Window owner, string format, params object[] args);
		void ShowWarning(IWin32Window owner, string message);
		void ShowWarning(IWin32Window owner, string format, params object[] args);
	}

	/// <summary>
	/// The help system.
	/// </summary>
	[System.Runtime.InteropServices.Guid("B4A7B237-B2A9-4EF7-84CC-D5EEE74380F8")]
	public interface IHelpService : IService
	{
		bool IsAvailable { get; }

		void ShowHelpFromF1Keyword(string keyword);
		void ShowHelpFromKeyword(string keyword);
		void ShowHelpFromUrl(string url);
	}

	/// <summary>
	/// The property browser, which shows the SelectedObject of the active window.
	/// </summary>
	[System.Runtime.InteropServices.Guid("492FFCBF-B92B-4D3F-A89D-1A8E1D2EBB98")]
	public interface IPropertyBrowserService : IService
	{
		IWindow Window { get; }

		void UpdateSelectedObject();
	}

	/// <summary>
	/// Links form designers to the shell.
	/// </summary>
	[System.Runtime.InteropServices.Guid("E653E0A5-47B2-4FEE-A96F-66C1296B8AFA")]
	public interface IFormDesignerService : IService
	{
		bool CanSerialize { get; }

		bool AddReference(Assembly assembly);
		IDataObject SerializeToolboxItem(ToolboxItem toolboxItem);
		void RegisterFormDesigner(IDesignerHost designerHost);
		void UnregisterFormDesigner(IDesignerHost designerHost);
		void OnComponentChanged(ComponentChangedEventArgs e);

		event ComponentChangedEventHandler ComponentChanged;
		event ComponentEventHandler ComponentDeleted;
		event DesignerEventHandler DesignerClosing;
	}

	/// <summary>
	/// The shared image list; image strips of modules are added to it under an id.
	/// </summary>
	[System.Runtime.InteropServices.Guid("F5E18A05-566B-4A70-9924-C870FEF208C7")]
	public interface IImageRepository
	{
		ImageList Images { get; }
		/// <summary>The same list as Images.</summary>
		ImageList ImageList { get; }

		/// <summary>Adds the strip embedded as resourceName in the assembly; its images get the ids from stripId on.</summary>
		void AddImageStrip(string assemblyName, string resourceName, int stripId, Color transparentColor);
		Image GetImage(int imageId);
		int GetImageIndex(int imageId);
	}

	/// <summary>
	/// The shell's web browser window.
	/// </summary>
	[System.Runtime.InteropServices.Guid("36657E33-E89E-498A-8C18-29CE005C8538")]
	public interface IWebBrowserService
	{
		void Navigate(string url);
		void ShowBrowser();
	}
}
