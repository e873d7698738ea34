/*
 * Builds a DSRef tree in one shared COM object so a table or view can be described to Visual
 * Studio designers. It also offers static helpers that ask the shell whether the dataset editor is
 * the active document and whether a DDEX provider is registered. Instance creates the COM object
 * once, through the managed CoCreateInstance wrapper that marshals the class and interface GUIDs
 * for the native call. Each BuildTreeFor call first runs CreateRootTree, which clears the tree and
 * adds a root node carrying the provider and connection string. It then adds one child node naming
 * the table or view and passes the caller's data object on to AddDSRefInformationOnDataObject.
 */
#define RELEASE
#define TRACE
#undef CaseSensitive
#define MONOTOUCH
namespace JallaRel.DbTools.DbObjects
{
    using System;

    internal partial class DSRefBuilder: IDisposable
    {
        /// <summary>
        /// Created lazily by Instance and reused afterwards, so every tree build goes through the
        /// same dsRef object.
        /// </summary>
        private static DSRefBuilder instance = null;
        /// <summary>
        /// COM object created from CLSID_DSRef and used through IDSRefProvider; it holds the tree
        /// being built, and each build clears and replaces the previous contents.
        /// </summary>
        private Object dsRef;
        public static Guid GUID_DataSetEditor = new Guid("07AC752B-D2B0-4dcd-AD9C-237BF561A30A");
        public static Guid GUID_QueryDesigner = new Guid("e0d7b2ab-9988-4444-80b5-4a0900582d87");
        public static Guid IID_IUnknown = new Guid("00000000-0000-0000-c000-000000000046");
        public static Guid guidVSData = new Guid("4614107F-217D-4bbf-9DFE-B9E165C65572");
        public static Guid CLSID_DSRef = new Guid("E09EE6AC-FEF0-41ae-9F77-3C394DA49849");
        public static Guid GUID_DSRefProperty_Provider = new Guid("B30985D6-6BBB-45f2-9AB8-371664F03270");
        public static Guid GUID_daVinciDSRefProperty_PreciseType = new Guid("39A5A7E7-513F-44a4-B79D-7652CD8962D9");
        /// <summary>
        /// Both node ids are zero; CreateRootTree passes DSREFNODEID_ROOT to CreateFirstChildNode
        /// to make the node that serves as the top of the tree.
        /// </summary>
        public static IntPtr DSREFNODEID_NIL = IntPtr.Zero;
        public static IntPtr DSREFNODEID_ROOT = IntPtr.Zero;
        public static Guid GUIG_MySQLDirectProvider = new Guid("01EFBC1C-AFC6-4d22-8845-40916919F6C4");

        /// <summary>
        /// A static field so it can be passed by ref to SetExtendedType; every node built here gets
        /// the empty GUID as its extended type.
        /// </summary>
        private static System.Guid Empty = System.Guid.Empty;

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern IntPtr GlobalAlloc(uint Flags, int Bytes);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern IntPtr GlobalFree(IntPtr hMem);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern IntPtr GlobalLock(IntPtr hMem);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern int GlobalUnlock(IntPtr hMem);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern int GlobalSize(IntPtr hMem);

        [System.Runtime.InteropServices.DllImport("ole32.dll")]
        public static extern int CreateStreamOnHGlobal(IntPtr hGlobal, int bDeleteOnRelease, IntPtr[] ppstm);

        [System.Runtime.InteropServices.DllImport("ole32.dll")]
        public static extern int OleSaveToStream(IntPtr pPStm, IntPtr pStm);

        /// <summary>
        /// Native entry point; the managed overload taking two Guid values prepares its pointer
        /// arguments.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ole32.dll")]
        public static extern int CoCreateInstance(IntPtr rclsid, IntPtr pUnkOuter, int dwClsContext, IntPtr riid, IntPtr[] ppv);

        private DSRefBuilder()
        {
            // The managed overload returns null when creation fails, and dsRef then stays null.
            dsRef = CoCreateInstance(CLSID_DSRef, IID_IUnknown);
        }

        public static DSRefBuilder Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DSRefBuilder();
                }
                return instance;
            }
        }

        /// <summary>
        /// Always returns 0. CreateRootTree runs first as the argument to CreateFirstChildNode, so
        /// the tree is cleared and rooted before the table node is added beneath the root.
        /// </summary>
        public int BuildTreeForTable(ref System.Windows.Forms.IDataObject dataObject, Guid provider, String connectionString, String tableName, String ownerName)
        {
            IDSRefProvider dsTree = dsRef as IDSRefProvider;

            IntPtr hFirstChild = dsTree.CreateFirstChildNode(CreateRootTree(provider, connectionString));

            dsTree.SetName(hFirstChild, tableName);
            dsTree.SetOwner(hFirstChild, ownerName);
            dsTree.SetType(hFirstChild, __DSREFTYPE.DSREFTYPE_TABLE);
            dsTree.SetExtendedType(hFirstChild, ref Empty);

            // dataObject is passed by ref, so the helper can replace the caller's object.
            AddDSRefInformationOnDataObject(ref dataObject);

            return 0;
        }

        /// <summary>
        /// Same steps as BuildTreeForTable; only the child node's type differs, marking it as a
        /// view.
        /// </summary>
        public int BuildTreeForView(ref System.Windows.Forms.IDataObject dataObject, Guid provider, String connectionString, String viewName, String ownerName)
        {
            IDSRefProvider dsTree = dsRef as IDSRefProvider;

            IntPtr hFirstChild = dsTree.CreateFirstChildNode(CreateRootTree(provider, connectionString));

            dsTree.SetName(hFirstChild, viewName);
            dsTree.SetOwner(hFirstChild, ownerName);
            dsTree.SetType(hFirstChild, __DSREFTYPE.DSREFTYPE_VIEW);
            dsTree.SetExtendedType(hFirstChild, ref Empty);

            AddDSRefInformationOnDataObject(ref dataObject);

            return 0;
        }

        private IntPtr CreateRootTree(Guid provider, string connectionString)
        {
            const int DSREFTYPE_EXTENDEDINFO = 0x4000;
            const int DSREFTYPE_NORMAL = 0x0800;
            const int DSREFTYPE_ROOT = 0x0010;
            // Combined type for the root node: 0x4000 | 0x0800 | 0x0010 = 0x4810.
            const int DSREFTYPE_ = DSREFTYPE_EXTENDEDINFO | DSREFTYPE_NORMAL | DSREFTYPE_ROOT;
            IDSRefProvider dsTree = dsRef as IDSRefProvider;

            // Clearing first discards whatever an earlier build left on the shared dsRef, so the
            // new tree holds only this root and the node added after it.
            dsTree.Clear();
            IntPtr hItem = dsTree.CreateFirstChildNode(DSREFNODEID_ROOT);
            // The provider GUID is stored in its string form, while the precise-type property gets
            // the integer 1.
            dsTree.SetProperty(hItem, ref GUID_DSRefProperty_Provider, provider.ToString());
            dsTree.SetProperty(hItem, ref GUID_daVinciDSRefProperty_PreciseType, 1);

            dsTree.SetType(hItem, (__DSREFTYPE)DSREFTYPE_);
            dsTree.SetExtendedType(hItem, ref Empty);
            dsTree.SetName(hItem, connectionString);

            return hItem;
        }

        /// <summary>
        /// Only drops the managed reference to the COM object; Instance goes on returning this same
        /// builder afterwards.
        /// </summary>
        public void Dispose()
        {
            dsRef = null;
        }

        /// <summary>
        /// Returns true only when the active document frame's editor type equals
        /// GUID_DataSetEditor. A null provider, a missing selection service, or a current element
        /// that is not an IVsWindowFrame all give false.
        /// </summary>
        public static bool IsDataSetDesignerActive(Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp)
        {
            if (sp == null)
                return false;
            Microsoft.VisualStudio.Shell.ServiceProvider serviceProvider = new Microsoft.VisualStudio.Shell.ServiceProvider(sp);
            Microsoft.VisualStudio.Shell.Interop.IVsMonitorSelection vsMonitorSelection = (Microsoft.VisualStudio.Shell.Interop.IVsMonitorSelection)serviceProvider.GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SVsShellMonitorSelection));
            if (vsMonitorSelection == null)
                return false;
            object result = null;
            vsMonitorSelection.GetCurrentElementValue((uint)Microsoft.VisualStudio.VSConstants.VSSELELEMID.SEID_DocumentFrame, out result);
            if (result == null || !(result is Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame))
                return false;
            // The HRESULT of GetGuidProperty is not checked; editorType starts as Empty, which
            // does not equal GUID_DataSetEditor.
            Guid editorType = Guid.Empty;
            ((Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame)result).GetGuidProperty((int)Microsoft.VisualStudio.Shell.Interop.__VSFPROPID.VSFPROPID_guidEditorType, out editorType);
            return editorType == GUID_DataSetEditor;
        }

        /// <summary>
        /// Gets the object's IUnknown pointer and releases the reference GetIUnknownForObject
        /// added, so the caller receives the raw pointer without owning a reference count on it.
        /// </summary>
        public static IntPtr Obj2IUnknown(object obj)
        {
            IntPtr iUnknown = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(obj);
            System.Runtime.InteropServices.Marshal.Release(iUnknown);
            return iUnknown;
        }

        /// <summary>
        /// Creates an in-process COM object and returns its runtime callable wrapper, or null when
        /// the HRESULT is negative; an empty iid falls back to IUnknown.
        /// </summary>
        public static object CoCreateInstance(Guid clsid, Guid iid)
        {
            const int CLSCTX_INPROC_SERVER = 1;

            int hr;
            IntPtr clsidPtr;
            IntPtr iidPtr;
            
            IntPtr InProc = IntPtr.Zero;
            IntPtr[] ppv = new IntPtr[1];

            if (iid == Guid.Empty)
                iid = new Guid("00000000-0000-0000-C000-000000000046"); // IID_IUnknown
            ppv[0] = IntPtr.Zero;

            // A Guid is 16 bytes, so each block holds exactly one marshaled GUID for the native
            // call to read.
            clsidPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(16);
            iidPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(16);
            System.Runtime.InteropServices.Marshal.StructureToPtr(clsid, clsidPtr, true);
            System.Runtime.InteropServices.Marshal.StructureToPtr(iid, iidPtr, true);
            hr = CoCreateInstance(clsidPtr, InProc, CLSCTX_INPROC_SERVER, iidPtr, ppv);

            // Both blocks are freed right after the call, whether or not it succeeded.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(clsidPtr);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(iidPtr);
            if (hr < 0)
                return null;

            // On success ppv[0] holds the created interface pointer, which is wrapped as a managed
            // object here.
            object result = System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(ppv[0]);
            return result;
        }

        /// <summary>
        /// Looks for the provider's key under the Visual Studio registry root in HKLM;
        /// braces format, e.g. "DataProviders\{...}".
        /// </summary>
        public static bool IsDdexProviderExist(Guid ddexProviderId, Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp)
        {
            if (sp == null)
                return false;
            Microsoft.VisualStudio.Shell.ServiceProvider serviceProvider = new Microsoft.VisualStudio.Shell.ServiceProvider(sp);
            Microsoft.VisualStudio.Shell.Interop.IVsShell vsShell = serviceProvider.GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SVsShell)) as Microsoft.VisualStudio.Shell.Interop.IVsShell;
            if (vsShell == null)
                return false;
            object pvar;
            int hr = vsShell.GetProperty((int)Microsoft.VisualStudio.Shell.Interop.__VSSPROPID.VSSPROPID_VirtualRegistryRoot, out pvar);
            // A failing HRESULT or a non-string registry root means the provider counts as
            // absent.
            if (hr != 0 || !(pvar is string))
                return false;
            try
            {
                string path = System.IO.Path.Combine((string)pvar, "DataProviders\\" + ddexProviderId.ToString("B"));
                // The key is opened read-only and closed straight away, since only its presence
                // matters.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path, false);
                if (key != null)
                {
                    key.Close();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any registry or path error is traced and counted as the provider being absent.
                Utils.Tracer.WriteException(ex);
                return false;
            }

            return false;
        }
    }
}
