/*
 * Connects the tool's objects to the Visual Studio property browser. The static
 * ShowInPropertyBrowser pushes one object as the selection of a given window frame, through that
 * frame's ITrackSelection service. UpdateSelectedObject asks the shell to refresh the browser. The
 * shell service is looked up once in the constructor and cleared by Unload, after which refreshes
 * do nothing.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections;

internal sealed class PropertyBrowserService : IPropertyBrowserService, IService
{
    private JallaRel.DbTools.Vs.DbToolsPackage package;
    private OutputToolWindow window;
    private IVsUIShell uiShell;

    public PropertyBrowserService(JallaRel.DbTools.Vs.DbToolsPackage package)
    {
        this.package = package;
        this.window = ServiceManager.Windows.CreateToolWindow(null, null, null, ConfigRes.PropertyBrowserWindowId) as OutputToolWindow;
        this.uiShell = package.GetVsService(typeof(SVsUIShell), typeof(IVsUIShell)) as IVsUIShell;
    }

    public static void ShowInPropertyBrowser(IVsWindowFrame frame, object selectedObject)
    {
        if (frame != null)
        {
            Guid guid;
            object pvar;
            // The frame's GUID property is compared with the property browser's own window id, and
            // a matching frame is skipped.
            frame.GetGuidProperty(-5000, out guid);
            if (guid != new Guid(ConfigRes.PropertyBrowserWindowId))
            {
                System.IServiceProvider site = null;
                frame.GetProperty(-3002, out pvar);
                // Only a frame whose property is an OLE service provider can be asked for
                // ITrackSelection; anything else ends the call.
                if (pvar is Microsoft.VisualStudio.OLE.Interop.IServiceProvider)
                {
                    site = new ServiceProvider(pvar as Microsoft.VisualStudio.OLE.Interop.IServiceProvider);
                }
                if (site != null)
                {
                    ITrackSelection selection = null;
                    try
                    {
                        selection = (ITrackSelection) site.GetService(typeof(ITrackSelection));
                    }
                    catch (Exception exception)
                    {
                        // When the lookup throws, a further frame property is read only to name
                        // the frame in the trace message, and the selection is left unchanged.
                        frame.GetProperty(-3004, out pvar);
                        Tracer.WriteLine(string.Format("Failed to retrieve TrackSelection for \"{0}\": {1}", pvar, exception.Message));
                    }
                    if (selection != null)
                    {
                        ArrayList list = new ArrayList();
                        // A null object yields an empty list, which clears the selection shown for
                        // the frame.
                        if (selectedObject != null)
                        {
                            list.Add(selectedObject);
                        }
                        SelectionContainer container = new SelectionContainer(false, false);
                        // The same list serves as both the selectable and the selected objects.
                        container.SelectableObjects = container.SelectedObjects = list;
                        SelectionContainer changedContainer = container;
                        selection.OnSelectChange(changedContainer);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    public void ClearSelectedObject()
    {
    }

    public void UpdateSelectedObject()
    {
        // Without the shell service, which is the case after Unload, the refresh is skipped.
        if (this.uiShell != null)
        {
            this.uiShell.RefreshPropertyBrowser(-1);
        }
    }

    public void Unload()
    {
        this.uiShell = null;
    }

    public JallaRel.DbTools.IWindow Window
    {
        get
        {
            return this.window;
        }
    }
}
