/*
 * Finds the designer host behind the active Visual Studio document and adds assembly references to
 * the project that owns it. AddReference builds on GetDesignerHost: it asks the returned host for
 * its EnvDTE project item, then picks the reference API by project kind. OnWindowClosing matches a
 * closing window against the entries kept in avd. Unload detaches the WindowClosing handler held
 * in windowEvents and windowClosingHandler.
 */
using JallaRel.DbTools.Utils;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.OLE.Interop;
using System;
using System.CodeDom;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.InteropServices;
using VSLangProj;
using VsWebSite;

internal class DesignerHost : DesignerServiceBase
{
    private EnvDTE._DTE dte;
    private WindowEvents windowEvents;
    private EnvDTE._dispWindowEvents_WindowClosingEventHandler windowClosingHandler;
    /// <summary>
    /// Passed as both the service id and the interface id when an HTML window's current tab is
    /// queried for its design surface.
    /// </summary>
    private static Guid designSurfaceGuid = new Guid("{7494682A-37A0-11D2-A273-00C04F8EF4FF}");

    public override bool AddReference(Assembly assembly)
    {
        // With no designer host there is no project item to reach, so no reference is added.
        IDesignerHost host = this.GetDesignerHost();
        if (host == null)
        {
            return false;
        }
        EnvDTE.ProjectItem service = (EnvDTE.ProjectItem) host.GetService(typeof(EnvDTE.ProjectItem));
        if (service != null)
        {
            // Regular code projects expose VSProject, whose References.Add is given the simple
            // assembly name.
            VSProject obj2 = service.ContainingProject.Object as VSProject;
            if (obj2 != null)
            {
                string fullName = assembly.FullName;
                // Keeps the text before the first comma of the full name, which is the simple
                // name; for example "System.Xml, Version=..., Culture=neutral, ..." becomes
                // "System.Xml".
                fullName = fullName.Substring(0, fullName.IndexOf(","));
                obj2.References.Add(fullName);
                return true;
            }
            // Web site projects expose VSWebSite instead, and AddFromGAC is given the full display
            // name rather than the simple one.
            VsWebSite.VSWebSite vSWebSite = service.ContainingProject.Object as VsWebSite.VSWebSite;
            if (vSWebSite != null)
            {
                vSWebSite.References.AddFromGAC(assembly.FullName);
                return true;
            }
        }
        return false;
    }

    private void OnWindowClosing(EnvDTE.Window window)
    {
        // Only the first entry whose designer host is the closing window's object is handled. The
        // loop breaks right after Remove, so enumeration never continues over the changed
        // collection.
        foreach (ComponentChangeWatcher item in base.avd)
        {
            if (item.DesignerHost() == window.Object)
            {
                base.a(new DesignerEventArgs(item.DesignerHost()));
                base.avd.Remove(item);
                break;
            }
        }
    }

    public override void Unload()
    {
        if (this.windowEvents != null)
        {
            // WindowClosing is a COM event, so the handler is removed through ComAwareEventInfo.
            // Both fields are cleared afterwards, so a second Unload skips the removal.
            new ComAwareEventInfo(typeof(_dispWindowEvents_Event), "WindowClosing").RemoveEventHandler(this.windowEvents, this.windowClosingHandler);
        }
        this.windowEvents = null;
        this.windowClosingHandler = null;
    }

    public override IDesignerHost GetDesignerHost()
    {
        if (this.dte == null)
        {
            return null;
        }
        EnvDTE.Document activeDocument = this.dte.ActiveDocument;
        if (activeDocument != null)
        {
            // Visible windows of the active document are checked in order and the first one that
            // yields a host wins; hidden windows are ignored.
            foreach (EnvDTE.Window current in activeDocument.Windows)
            {
                if (current.Visible)
                {
                    if (current.Object is IDesignerHost)
                    {
                        return (IDesignerHost) current.Object;
                    }
                    if (current.Object is HTMLWindow)
                    {
                        object currentTabObject = null;
                        try
                        {
                            // Reading CurrentTabObject can throw; the exception is traced and the
                            // window is treated as having no tab object.
                            currentTabObject = ((HTMLWindow) current.Object).CurrentTabObject;
                        }
                        catch (Exception exception)
                        {
                            Tracer.WriteException(exception);
                        }
                        if (currentTabObject != null)
                        {
                            Microsoft.VisualStudio.OLE.Interop.IServiceProvider provider = currentTabObject as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
                            if (provider != null)
                            {
                                Guid empty = designSurfaceGuid;
                                Guid riid = designSurfaceGuid;
                                IntPtr ppvObject;
                                // QueryService hands back a raw COM pointer, or IntPtr.Zero when
                                // the service is not found.
                                provider.QueryService(ref empty, ref riid, out ppvObject);
                                if (ppvObject != IntPtr.Zero)
                                {
                                    // GetObjectForIUnknown gives a runtime callable wrapper that
                                    // holds its own reference, so the raw pointer from
                                    // QueryService is released at once.
                                    currentTabObject = Marshal.GetObjectForIUnknown(ppvObject);
                                    Marshal.Release(ppvObject);
                                    DesignSurface surface = currentTabObject as DesignSurface;
                                    // If the returned object is not a DesignSurface, the whole
                                    // search stops with null instead of trying the remaining
                                    // windows.
                                    if (surface == null)
                                    {
                                        return null;
                                    }
                                    return surface.ComponentContainer as IDesignerHost;
                                }
                            }
                        }
                    }
                }
            }
        }
        return null;
    }
}
