/*
 * Static helpers over Visual Studio COM interfaces: finding the Solution Explorer hierarchy
 * window, fetching a service through an OLE service provider, and reading or writing IVsUserData
 * values. GetService and GetUserData return null, and SetUserData does nothing, when an argument
 * is missing or of the wrong type.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.Win32;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using OLE = Microsoft.VisualStudio.OLE.Interop;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Vs
{
	public class VsHelper
	{
		#region VsShell

		public static IVsUIHierarchyWindow GetSolutionExplorer(IServiceProvider sp)
		{
			object windowFrame = null;
			IVsWindowFrame pWindowFrame = null;
			IVsUIHierarchyWindow result = null;
			IVsUIShell uiShell = sp.GetService(typeof(SVsUIShell)) as IVsUIShell;
			Guid guid = new Guid(ConfigRes.ProjectManagerWindowId);
			try
			{
				uiShell.FindToolWindow((uint)0x00000000, ref guid, out pWindowFrame);
				pWindowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out windowFrame);
			}
			finally
			{
				// result stays null unless the frame yields a DocView. The finally still runs if
				// FindToolWindow or GetProperty throws, and that exception then propagates.
				if (windowFrame != null)
				{
					IVsWindowPane pane = (IVsWindowPane)windowFrame;
					result = (IVsUIHierarchyWindow)pane;
				}
			}
			return result;
		}

		public static object GetService(Type serviceType, OLE.IServiceProvider serviceProvider)
		{
			if (serviceType == null || serviceProvider == null)
				return null;

			IntPtr pService;
			Guid serviceGuid = serviceType.GUID;
			Guid iid = new Guid("00000000-0000-0000-C000-000000000046");
			serviceProvider.QueryService(ref serviceGuid, ref iid, out pService);
			if (pService == IntPtr.Zero)
				return null;

			// GetObjectForIUnknown returns a runtime wrapper that holds its own reference, so the
			// raw pointer from QueryService is released right after.
			object result = Marshal.GetObjectForIUnknown(pService);
			Marshal.Release(pService);
			return result;
		}

		public static object GetUserData(object ivsUserData, Guid propId)
		{
			if (!(ivsUserData is IVsUserData))
				return null;

			object result;
			int res = ((IVsUserData)ivsUserData).GetData(ref propId, out result);
			// Any result other than S_OK gives null, which looks the same to callers as a stored
			// null value.
			if (res != VSConstants.S_OK)
				return null;
			return result;
		}

		public static void SetUserData(object ivsUserData, Guid propId, object data)
		{
			if (!(ivsUserData is IVsUserData))
				return;

			int res = ((IVsUserData)ivsUserData).SetData(ref propId, data);
		}

		#endregion
	}
}
