using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using EnvDTE;
using OleIInt = Microsoft.VisualStudio.OLE.Interop;

internal partial class DesignerHostService
{
    private static readonly Guid DesignerHostServiceGuid = new Guid("7494682A-37A0-11D2-A273-00C04F8EF4FF");

    /// <summary>
    /// Returns the current design surface of the current designer window as an IDesignerHost.
    /// If there is no designer open, it returns  null.
    /// </summary>
    /// <returns>design surface or null if there is no open designer.</returns>
    public override IDesignerHost GetDesignerHost()
    {
        // Only visible windows of the active document are checked. The first one that yields a
        // host ends the search, and so does an HTML window whose tab service is not a
        // DesignSurface.
        Document activeDoc = m_Application.ActiveDocument;
        if (activeDoc != null)
        {
			foreach (Window window in activeDoc.Windows)
			{
				if (window.Visible)
				{
					if (window.Object is IDesignerHost)
					{
						return (IDesignerHost)window.Object;
					}
					else if (window.Object is EnvDTE.HTMLWindow)
					{
						object currentTabObject = null;
						try
						{
							currentTabObject = ((EnvDTE.HTMLWindow)window.Object).CurrentTabObject;
						}
						catch (Exception ex)
						{
							ErrorLog.TraceException(ex);
							// do nothing. treat it like it's null.
						}
						if (currentTabObject != null)
						{
							OleIInt.IServiceProvider serviceProvider = currentTabObject as OleIInt.IServiceProvider;
							if (serviceProvider != null)
							{
								Guid ifaceGuid = DesignerHostServiceGuid;
								Guid svcGuid = DesignerHostServiceGuid;
								IntPtr outObjPtr = IntPtr.Zero;
								serviceProvider.QueryService(ref svcGuid, ref ifaceGuid, out outObjPtr);
								if (outObjPtr != IntPtr.Zero)
								{
									currentTabObject = Marshal.GetObjectForIUnknown(outObjPtr);
									// GetObjectForIUnknown holds its own reference, so the one
									// QueryService returned is released here.
									Marshal.Release(outObjPtr);
									DesignSurface ds = currentTabObject as DesignSurface;
									if (ds == null)
									{
										return null;
									}
									return ds.ComponentContainer as IDesignerHost;
								}
							}
						}
					}
				}
			}
        }
        return null;
    }

    /// <summary>
    /// Closes a designer window once it closes in the IDE.
    /// </summary>
    /// <param name="window">The IDE window that is closed.</param>
    private void CloseWindow(Window window)
    {
        foreach (DesignSurfaceReference designSurfaceReference in m_designSurfaceReferences)
        {
            if (designSurfaceReference.Window == window.Object)
            {
                OnDesignSurfaceClosing(new DesignerEventArgs(designSurfaceReference.Window));
                // Returns right after removing, so the enumeration never continues over the
                // changed collection.
                m_designSurfaceReferences.Remove(designSurfaceReference);
                return;
            }
        }
    }
}
