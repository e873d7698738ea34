/*
 * Builds a DSRef tree in a COM node provider that describes one table or view under a
 * provider-and-connection root, and offers static helpers for COM creation and for checking IDE
 * state. A single lazily created instance owns the COM object, which its constructor creates
 * through the CoCreateInstance wrapper below. Each BuildTreeFor* call first runs CreateRootNode,
 * which clears the provider's tree, so every build replaces the previous one and calls on the
 * shared instance must not overlap. After the nodes are set, OutputDsRef receives the caller's
 * data object. The static helpers need only an IDE service provider and keep no state.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	internal partial class DSRefBuilder : IDisposable
	{
		#region Interoperating NativeMethods

		#region Kernel32
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern IntPtr GlobalAlloc(uint Flags, Int32 Bytes);

		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern IntPtr GlobalFree(IntPtr hMem);

		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern IntPtr GlobalLock(IntPtr hMem);

		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern Int32 GlobalUnlock(IntPtr hMem);

		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		public static extern Int32 GlobalSize(IntPtr hMem);
		#endregion // Kernel32

		#region Ole32
		/// <summary>
		/// ppstm is a one-element array that receives the created stream pointer in its first slot.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("ole32.dll")]
		public static extern Int32 CreateStreamOnHGlobal(
			IntPtr hGlobal,
			Int32 bDeleteOnRelease,
			System.IntPtr[] ppstm);

		[System.Runtime.InteropServices.DllImport("ole32.dll")]
		public static extern Int32 OleSaveToStream(
			IntPtr pPStm,
			IntPtr pStm);

		/// <summary>
		/// Takes raw pointers to the CLSID and IID, so callers must copy both GUIDs to unmanaged
		/// memory first; the interface pointer comes back in ppv[0].
		/// </summary>
		[System.Runtime.InteropServices.DllImport("ole32.dll")]
		public static extern Int32 CoCreateInstance(
			IntPtr rclsid,
			IntPtr pUnkOuter,
			Int32 dwClsContext,
			IntPtr riid,
			IntPtr[] ppv);
		#endregion // Ole32

		#endregion // Interoperating NativeMethods

		/// <summary>
		/// Compared with the active document frame's GUID in IsDataSetDesignerActive.
		/// </summary>
		public static Guid GUID_DataSetEditor = new Guid("07AC752B-D2B0-4dcd-AD9C-237BF561A30A");
		public static Guid GUID_QueryDesigner = new Guid("e0d7b2ab-9988-4444-80b5-4a0900582d87");

		public static Guid IID_IUnknown = new Guid("00000000-0000-0000-c000-000000000046");
		public static Guid guidVSData = new Guid("4614107F-217D-4bbf-9DFE-B9E165C65572");
		// CLSID_DSRef {E09EE6AC-FEF0-41ae-9F77-3C394DA49849}
		public static Guid CLSID_DSRef = new Guid(0xE09EE6AC, 0xFEF0, 0x41ae, 0x9F, 0x77, 0x3C, 0x39, 0x4D, 0xA4, 0x98, 0x49);
		// GUID_DSRefProperty_Provider {B30985D6-6BBB-45f2-9AB8-371664F03270}
		public static Guid GUID_DSRefProperty_Provider = new Guid(0xB30985D6, 0x6BBB, 0x45f2, 0x9A, 0xB8, 0x37, 0x16, 0x64, 0xF0, 0x32, 0x70);
		// GUID_daVinciDSRefProperty_PreciseType {39A5A7E7-513F-44a4-B79D-7652CD8962D9}
		public static Guid GUID_daVinciDSRefProperty_PreciseType = new Guid(0x39A5A7E7, 0x513F, 0x44a4, 0xB7, 0x9D, 0x76, 0x52, 0xCD, 0x89, 0x62, 0xD9);

		/// <summary>
		/// Both node IDs are zero, so CreateRootNode passing DSREFNODEID_ROOT to
		/// CreateFirstChildNode makes the first node directly under the tree's root.
		/// </summary>
		public static IntPtr DSREFNODEID_NIL = System.IntPtr.Zero;
		public static IntPtr DSREFNODEID_ROOT = System.IntPtr.Zero;
		
		public static Guid GUIG_MySQLDirectProvider = new Guid(0x01EFBC1C, 0xafc6,0x4d22,0x88,0x45,0x40,0x91,0x69,0x19,0xf6,0xc4);
	
		/// <summary>
		/// Always Guid.Empty here; it is passed by ref as the extended type of every node these
		/// methods build.
		/// </summary>
		private static Guid extendedType = Guid.Empty;

		private static DSRefBuilder _instance = null;

		/// <summary>
		/// Held as a plain object; each use casts it to IDSRefProvider.
		/// </summary>
		private object nodeProvider = null;

		private DSRefBuilder()
		{
			// Requests IUnknown; if creation fails the wrapper returns null and nodeProvider stays
			// null.
			nodeProvider = CoCreateInstance(CLSID_DSRef, IID_IUnknown);
		}

		/// <summary>
		/// Creates the instance on first access and returns that same object afterwards.
		/// </summary>
		public static DSRefBuilder Instance
		{
			get
			{
				if (_instance == null)
					_instance = new DSRefBuilder();

				return _instance;
			}
		}


		/// <summary>
		/// Builds the root plus one table child, then passes the tree out through OutputDsRef; the
		/// return value is always 0.
		/// </summary>
		public Int32 BuildTreeForTable(ref IDataObject dataObject, Guid provider, string connectionString, string tableName, string ownerName)
		{
			IDSRefProvider idsRefProvider = nodeProvider as IDSRefProvider;

			// CreateRootNode clears and rebuilds the root, and the table node becomes its first
			// child.
			IntPtr hParentNode = idsRefProvider.CreateFirstChildNode(CreateRootNode(provider, connectionString));
			idsRefProvider.SetName(hParentNode, tableName);
			idsRefProvider.SetOwner(hParentNode, ownerName);
			idsRefProvider.SetType(hParentNode, __DSREFTYPE.DSREFTYPE_TABLE);
			idsRefProvider.SetExtendedType(hParentNode, ref extendedType);
			OutputDsRef(ref dataObject);
			return 0;

		}

		/// <summary>
		/// Same steps as BuildTreeForTable; only the node type differs, DSREFTYPE_VIEW.
		/// </summary>
		public Int32 BuildTreeForView(ref IDataObject dataObject, Guid provider, string connectionString, string viewName, string ownerName)
		{
			IDSRefProvider idsRefProvider = nodeProvider as IDSRefProvider;

			IntPtr hParentNode = idsRefProvider.CreateFirstChildNode(CreateRootNode(provider, connectionString));
			idsRefProvider.SetName(hParentNode, viewName);
			idsRefProvider.SetOwner(hParentNode, ownerName);
			idsRefProvider.SetType(hParentNode, __DSREFTYPE.DSREFTYPE_VIEW);
			idsRefProvider.SetExtendedType(hParentNode, ref extendedType);
			OutputDsRef(ref dataObject);
			return 0;
		}
         

		/// <summary>
		/// Resets the tree, then tags a new root with the provider GUID as a string, the xSQL
		/// precise type, the combined provider and connection type, and the connection string as
		/// its name.
		/// </summary>
		private IntPtr CreateRootNode(Guid provider, string connectionString)
		{
			IDSRefProvider idsRefProvider = nodeProvider as IDSRefProvider;
			idsRefProvider.Clear();
			IntPtr rootNode = idsRefProvider.CreateFirstChildNode(DSRefBuilder.DSREFNODEID_ROOT);
			idsRefProvider.SetProperty(rootNode, ref DSRefBuilder.GUID_DSRefProperty_Provider, provider.ToString());
			idsRefProvider.SetProperty(rootNode, ref DSRefBuilder.GUID_daVinciDSRefProperty_PreciseType, (int)__DSREFDATAB.xSQL);
			idsRefProvider.SetType(rootNode, __DSREFTYPE.DSREFTYPE_PROVIDER | __DSREFTYPE.DSREFTYPE_CONNECTION);
			idsRefProvider.SetExtendedType(rootNode, ref extendedType);
			idsRefProvider.SetName(rootNode, connectionString);
			return rootNode;
		}


		#region IDisposable members
		/// <summary>
		/// Only drops the managed reference to the COM object; _instance still holds this object.
		/// </summary>
		public void Dispose()
		{
			nodeProvider = null;
		}
		#endregion
		
		/// <summary>
		/// Returns true only when the active document frame reports the DataSet editor GUID; a null
		/// service provider, a missing selection service or a non-frame value gives false.
		/// </summary>
		public static bool IsDataSetDesignerActive(Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp)
		{
            if (sp == null)
				return false;
			Microsoft.VisualStudio.Shell.ServiceProvider vsShellProvider = new Microsoft.VisualStudio.Shell.ServiceProvider(sp);
			Microsoft.VisualStudio.Shell.Interop.IVsMonitorSelection monSel = (Microsoft.VisualStudio.Shell.Interop.IVsMonitorSelection)vsShellProvider.GetService(
				typeof(Microsoft.VisualStudio.Shell.Interop.SVsShellMonitorSelection));
			if (monSel == null)
				return false;
			object varValue = null;
			
			// Asks the selection monitor for the document frame currently active in the IDE.
			monSel.GetCurrentElementValue((uint)Microsoft.VisualStudio.VSConstants.VSSELELEMID.SEID_DocumentFrame, out varValue);
			if ((varValue == null) || !(varValue is Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame))
				return false;
			// A GUID property of that frame is read and compared with GUID_DataSetEditor.
			Guid guidValue = Guid.Empty;
			((Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame)varValue).GetGuidProperty(-4009, out guidValue);
			return guidValue == DSRefBuilder.GUID_DataSetEditor;
		}

		/// <summary>
		/// Returns the IUnknown pointer without keeping an extra reference: GetIUnknownForObject
		/// adds one and Release removes it, so the pointer stays valid only while obj is kept alive
		/// elsewhere.
		/// </summary>
		public static IntPtr Obj2IUnknown(object obj)
		{
			IntPtr iunknown = Marshal.GetIUnknownForObject(obj);
			Marshal.Release(iunknown);
			return iunknown;
		}

		/// <summary>
		/// Creates a COM object and wraps it as a managed object, or returns null when the HRESULT
		/// is negative.
		/// </summary>
		public static object CoCreateInstance(Guid clsid, Guid iid)
		{
			
			Int32 returnValue;
			IntPtr pUnkOuter = System.IntPtr.Zero;
			// 1 is CLSCTX_INPROC_SERVER, so only in-process servers are used.
			Int32 dwClsContext = 1;
			IntPtr ptrCLS;
			IntPtr ptrIID;
			IntPtr[] ppv = new IntPtr[1];

			// An empty IID falls back to the IUnknown IID, the same value as IID_IUnknown.
			if (iid == Guid.Empty)
				iid = new Guid("00000000-0000-0000-C000-000000000046");

			ppv[0] = (System.IntPtr) 0;


			// Each GUID takes 16 bytes; the native call needs pointers to them, so they are copied
			// into unmanaged buffers that are freed right after the call.
			ptrCLS = Marshal.AllocHGlobal(16);
			ptrIID = Marshal.AllocHGlobal(16);
			
			Marshal.StructureToPtr(clsid, ptrCLS, true);
			Marshal.StructureToPtr(iid, ptrIID, true);
			
			returnValue = DSRefBuilder.CoCreateInstance(ptrCLS, pUnkOuter, dwClsContext, ptrIID, ppv);
			
			Marshal.FreeHGlobal(ptrCLS);
			Marshal.FreeHGlobal(ptrIID);
			
			// Failure HRESULTs are negative; both buffers are already freed by this point, so both
			// paths release them.
			if (returnValue<0)
				return null;
			
			object returnObject = Marshal.GetObjectForIUnknown(ppv[0]);
			return returnObject;
		}

        /// <summary>
        /// Checks for the provider key under the IDE's per-version registry root in the
        /// local-machine registry; any failure or missing key gives false.
        /// </summary>
        public static bool IsDdexProviderExist(Guid ddexProviderId, Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp)
        {
            if (sp == null)
                return false;

            Microsoft.VisualStudio.Shell.ServiceProvider vsShellProvider = new Microsoft.VisualStudio.Shell.ServiceProvider(sp);

            Microsoft.VisualStudio.Shell.Interop.IVsShell vsShell = vsShellProvider.GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SVsShell)) as Microsoft.VisualStudio.Shell.Interop.IVsShell;
            if (vsShell == null)
                return false;

            object varValue = null;
            // 0 is S_OK; only a successful call that yields a string leads to the registry lookup.
            if (vsShell.GetProperty((int)Microsoft.VisualStudio.Shell.Interop.__VSSPROPID.VSSPROPID_VirtualRegistryRoot, out varValue) == 0)
            {
                if (varValue is string)
                {
                    try
                    {
						//Тут по СОБСТВЕННОМУ ProviderId смотрим есть ли вообще он в системе. 
						var ddexProviderIdPath = System.IO.Path.Combine((string)varValue,
                            "DataProviders\\" + ddexProviderId.ToString("B"));
						// ToString("B") wraps the GUID in braces, so the key is the root path plus
						// DataProviders\{guid}; it is opened read-only and closed at once, since
						// only its existence matters.
						RegistryKey subkey = Registry.LocalMachine.OpenSubKey(ddexProviderIdPath, false);
						if (subkey != null)
						{
							subkey.Close();
							return true;
						}
					}
					catch (Exception e)
					{
						// Registry errors are traced and reported as a missing provider.
						Tracer.WriteException(e);
						return false;
					}
                }
            }
            return false;
        }
	}
}
