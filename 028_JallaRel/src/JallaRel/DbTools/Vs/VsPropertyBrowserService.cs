namespace JallaRel.DbTools.Vs
{
    using System;
    using System.Windows.Forms;

    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.OLE.Interop;
    using Microsoft.VisualStudio.Package;
    using Microsoft.VisualStudio.Shell;

    using Microsoft.VisualStudio;

    using JallaRel.Common;
    using JallaRel.DbTools.Utils;

    /// <summary>
    /// The IToolWindowService implementation
    /// </summary>
    internal sealed class VsPropertyBrowserService : IPropertyBrowserService
    {
        /// <summary>
        /// Exposes the shell's Properties window as an IWindow and pushes selected objects to tool
        /// window frames through ITrackSelection.
        /// </summary>
        private DbToolsPackage m_Package;

        private VsToolWindow m_Window;

        private IVsUIShell m_UIShell;

        public VsPropertyBrowserService(DbToolsPackage package)
        {
            m_Package = package;
            // Create the window that we'll wrap
            m_Window = ServiceManager.Windows.CreateToolWindow((Control)null, null, null,
                ConfigRes.PropertyBrowserWindowId) as VsToolWindow;

            // We cache the UIShell first time

            this.m_UIShell = package.GetVsService(typeof(SVsUIShell), typeof(IVsUIShell)) as IVsUIShell;
        }

        /// <summary>
        /// Makes browsableObject the only selectable and selected object of the frame's selection
        /// container. A null object clears the selection. A null frame, the property browser's own
        /// frame, or a frame that has no service provider or ITrackSelection is skipped.
        /// </summary>
        public static void UpdateSelectionContainer(IVsWindowFrame windowFrame, object browsableObject)
        {
            if (windowFrame == null)
                return;

            Guid guid;
            windowFrame.GetGuidProperty((int)__VSFPROPID.VSFPROPID_GuidPersistenceSlot, out guid);
            // Don't deal with container of PropertyBrowser
            if (guid == new Guid(ConfigRes.PropertyBrowserWindowId))
                return;

            // Get its ServiceProvider
            object val = null;
            System.IServiceProvider sp = null;

            windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_SPFrame, out val); // Get ServiceProvider from Frame
            if (val is Microsoft.VisualStudio.OLE.Interop.IServiceProvider)
            {
                sp = new ServiceProvider(val as Microsoft.VisualStudio.OLE.Interop.IServiceProvider);
            }

            if (sp == null)
                return;

            // Get ISelectionContainer
            // Note: Some ToolWindow might not implement ITrackSelection and throw an exception with explicit message:
            // QueryInterface for interface Microsoft.VisualStudio.Shell.Interop.ITrackSelection failed.

            ITrackSelection ts = null;

            try
            {
                ts = (ITrackSelection)sp.GetService(typeof(ITrackSelection));
            }
            catch (Exception e)
            {
                // The caption is read only for the trace message; the failure is logged and the
                // method returns without changing the selection.
                windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_Caption, out val);
                Tracer.WriteLine(string.Format("Failed to retrieve TrackSelection for \"{0}\": {1}", val, e.Message));
            }
            if (ts == null)
                return;

            // Update
            System.Collections.ArrayList objs = new System.Collections.ArrayList();
            if (browsableObject != null)
                objs.Add(browsableObject);
            // The same list serves as both the selectable and the selected objects.
            ts.OnSelectChange(new SelectionContainer(false, false)
            {
                SelectableObjects = objs,
                SelectedObjects = objs
            });
        }
        /// <summary>
        /// The Window object
        /// </summary>
        public IWindow Window
        {
            get { return m_Window; }
        }

        public void ClearSelectedObject()
        {
        }
        /// <summary>
        /// To update the information in PropertyBrowse
        /// We need to just refresh it here. if we want to update the information in PropertyBrowse
        /// We just set the SelectedObject and write this function
        /// </summary>
        public void UpdateSelectedObject()
        {
            if (m_UIShell != null)
            {
                // -1 asks the shell to refresh all properties shown in the property browser.
                m_UIShell.RefreshPropertyBrowser(-1);
            }
        }

        /// <summary>
        /// Only drops the cached shell reference; later UpdateSelectedObject calls then do nothing.
        /// </summary>
        public void Unload()
        {
            m_UIShell = null;
        }
    }
}
