using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;

using JallaRel.DbTools.Utils;
using Microsoft.VisualStudio.TextManager.Interop;


namespace JallaRel.DbTools.Vs {
	public class VsHelper {
		/// <summary>
		/// Returns null when the window frame gives no document view. An exception from the find or
		/// query still propagates after the finally block.
		/// </summary>
		public static IVsUIHierarchyWindow GetSolutionExplorer(System.IServiceProvider sp) {
			object pvar = null;
			IVsWindowFrame pframe = null;
			IVsUIHierarchyWindow projWin = null;
			IVsUIShell uiShell = sp.GetService(typeof(SVsUIShell)) as IVsUIShell;
			Guid slnProjId = new Guid(ConfigRes.ProjectManagerWindowId);

			try {
				uiShell.FindToolWindow(0, ref slnProjId, out pframe);
				pframe.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out pvar);
			} finally {
				if (pvar != null) {
					IVsWindowPane panewin = (IVsWindowPane)pvar;
					projWin = (IVsUIHierarchyWindow)panewin;
				}
			}

			return projWin;
		}

		/// <summary>
		/// Get a service given its GUID
		/// </summary>
		/// <returns>A Com object representing the service</returns>
		public static object GetService(Type serviceType,
				Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider) {

			if (serviceType == null || serviceProvider == null) {
				return null;
			}

			IntPtr service = IntPtr.Zero;
			Guid guid = serviceType.GUID;
			// The iid parameter is the GUID of the interface to return. In most cases, it is also 
			// the first parameter (the guidService) which is the class ID of the service to return. 
			// Sometimes, the second parameter is different (iid) from the service (guidService), 
			// in order to get a secondary interface once it has located the object that provides 
			// the service. For example, we always access the interface IVsUIHierarchyWindow 
			// through the service SVsUIHierarchyWindow. However, SVsUIHierarchyWindow can return 
			// the IVsUIHierarchyWindow2 interface via the guidService parameter or IVsUIHierarchyWindow 
			// via the iid parameter.
			Guid iUnknownGuid = new Guid("00000000-0000-0000-C000-000000000046");
			serviceProvider.QueryService(ref guid, ref iUnknownGuid,
							out service);

			if (service == IntPtr.Zero) {
				return null;
			}

			Object newObject = Marshal.GetObjectForIUnknown(service);
			// GetObjectForIUnknown adds its own reference, so the reference from QueryService is
			// released to keep the count balanced.
			Marshal.Release(service);
			return newObject;

		}

		/// <summary>
		/// Returns user data
		/// </summary>
		/// <param name="ivsUserData">IVsUserData to query data in</param>
		/// <param name="propId">Property ID to query</param>
		/// <returns>Data on specified ID</returns>
		public static object GetUserData(object ivsUserData, Guid propId) {
			// A non-IVsUserData object and any HRESULT other than S_OK both yield null, so null
			// cannot be told apart from a stored null.
			if (!(ivsUserData is IVsUserData))
				return null;

			object retObj;
			int hr = ((IVsUserData)ivsUserData).GetData(ref propId, out retObj);

			if (hr != VSConstants.S_OK)
				return null;

			return retObj;
		}

		/// <summary>
		/// Sets user data
		/// </summary>
		/// <param name="ivsUserData">IVsUserData to set data in</param>
		/// <param name="propId">Property ID to set</param>
		public static void SetUserData(object ivsUserData, Guid propId, object data) {
			if (!(ivsUserData is IVsUserData))
				return;

			// The HRESULT is discarded, so a failed set is silent.
			int hr = ((IVsUserData)ivsUserData).SetData(ref propId, data);
		}
	}
}
