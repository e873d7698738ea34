/*
 * Window service that creates managed windows on top of a native window service and adds each one
 * to the inherited list. Tool windows get a native window named by the caption, or a hidden one
 * named by the id. A document window first registers its document with the document manager, and
 * the window is then created and activated. ReleaseNativeWindows disposes the managed windows
 * before it releases the native service's COM object.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using JallaRel.DbTools;

/*<summary cref="IWindow">
* Serviço de uso interno responsável por gerenciar as janelas abertas na aplicação.
* </summary>*/
/// <include file='doc.xml' path='doc/class[@name="WindowService"]/*' />
internal class WindowService : WindowListBase
{
	private NativeWindowService nativeWindowService;

	#region WindowService()
	/// <include file='doc.xml' path='doc/member[@name="WindowService.WindowService(JallaRel.DbTools.VisualStyle,NativeWindowService)"]/*' />
	public WindowService(VisualStyle style, NativeWindowService nativeWindowService) :
		base(style)
	{
		int instrumentationToken = Tracer.InstrumentationBegin("BdsWindowsService");
		this.nativeWindowService = nativeWindowService;
		Tracer.InstrumentationEnd(instrumentationToken);
	}
	#endregion

	#region ReleaseNativeWindows()
	/// <include file='doc.xml' path='doc/member[@name="WindowService.ReleaseNativeWindows"]/*' />
	public override void ReleaseNativeWindows()
	{
		// Managed windows are disposed first, while the native service they were built on has not
		// yet been released.
		base.Unload();

		// The null check makes a second call skip the release.
		if (nativeWindowService != null)
		{
			Marshal.ReleaseComObject(nativeWindowService);
			nativeWindowService = null;
		}

		GC.SuppressFinalize(this);
	}
	#endregion

	#region CreateNamedToolWindow()
	/// <include file='doc.xml' path='doc/member[@name="WindowService.CreateNamedToolWindow(System.String)"]/*' />
	public ToolWindow CreateNamedToolWindow(string id)
	{
		// The id names the hidden native window and the managed wrapper. The managed wrapper gets
		// no control, caption or icon.
		ToolWindow window = new ToolWindow(
			nativeWindowService.CreateHiddenWindow(id), (Control) null, null, null, id);
		// Being listed lets FindToolWindow find the window by id and lets Unload dispose it.
		List.Add(window);
		return window;
	}
	#endregion
	
	#region CreateDocumentWindow()
	/// <include file='doc.xml' path='doc/member[@name="WindowService.CreateDocumentWindow(JallaRel.DbTools.IDocument)"]/*' />
	public override IDocumentWindow CreateDocumentWindow(IDocument document)
	{
		((DocumentManager) ServiceManager.Documents).AddDocument(document);
		// The cast above requires the document service to be a DocumentManager, and the document
		// is already in its list here. The new window is activated before it joins this list.
		DocumentWindow window = new DocumentWindow(nativeWindowService, document);
		window.Activate();
		List.Add(window);
		return window;
	}
	#endregion

	#region CreateToolWindow()
	/// <include file='doc.xml' path='doc/member[@name="WindowService.CreateToolWindow(System.Windows.Forms.Control,System.String,System.Drawing.Image,System.String)"]/*' />
	public override IToolWindow CreateToolWindow(Control control, string caption, Image icon, string id)
	{
		// The native window is named by the caption; the id goes only to the managed wrapper.
		ToolWindow toolWindow = new ToolWindow(nativeWindowService.CreateNamedWindow(caption), control, caption, icon, id);
		List.Add(toolWindow);
		return toolWindow;
	}
	#endregion

	#region CreateToolWindow()
	/// <include file='doc.xml' path='doc/member[@name="WindowService.CreateToolWindow(JallaRel.DbTools.ControlCreatorCallback,System.String,System.Drawing.Image,System.String)"]/*' />
	public override IToolWindow CreateToolWindow(ControlCreatorCallback callback, string caption, Image icon, string id)
	{
		// Same as the overload above, except that the control comes from the callback instead of
		// being passed in.
		ToolWindow toolWindow = new ToolWindow(nativeWindowService.CreateNamedWindow(caption), callback, caption, icon, id);
		List.Add(toolWindow);
		return toolWindow;
	}
	#endregion
}
