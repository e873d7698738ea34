/*
 * Exposes this package's projects to the Visual Studio object browser as an IVsLibrary. Each
 * instance makes a fresh GUID, keeps an unmanaged copy of it for callers that need a pointer, and
 * owns one VsProjectList as its root list. Project manager events add or remove projects in that
 * list. Each change that takes effect bumps an update counter, which the shell reads through
 * UpdateCounter. Only the physical-containers list is served, and most other members report
 * E_NOTIMPL or E_FAIL.
 */
using System;
using System.Runtime.InteropServices;

using JallaRel.DbTools;
using JallaRel.Common;
using JallaRel.DbTools.Utils;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Interfaces;



namespace JallaRel.DbTools
{
    /// <summary>
    /// 实现IVsLibrary接口，为对象浏览器提供工程列表
    /// </summary>
    public class VsLibrary : IVsLibrary, IDisposable
    {
        #region Fields

        /// <summary>
        /// Raised by Invalidate; as a uint it wraps to 0 after 4294967295 increments.
        /// </summary>
        uint m_updateCounter = 0;
        /// <summary>
        /// Set in the constructor and reset to Zero by Dispose, which is then also what
        /// LibraryGuidPtr returns.
        /// </summary>
        IntPtr m_pLibGuid = IntPtr.Zero;
        Guid m_guid = Guid.Empty;
        /// <summary>
        /// Root list handed out by GetList, the same instance on every call.
        /// </summary>
        VsProjectList m_projects;
        string m_name;

        #endregion

        #region Constructor

        /// <summary>
        /// A new GUID per instance, so the library's identity differs on each construction.
        /// </summary>
        public VsLibrary(string name)
        {
            this.m_name = name;
            m_guid = Guid.NewGuid();
            // Unmanaged 16-byte copy of the GUID, kept until Dispose.
            m_pLibGuid = Marshal.AllocHGlobal(16);
            // fDeleteOld is false because the block was just allocated and holds no earlier
            // structure.
            Marshal.StructureToPtr(m_guid, m_pLibGuid, false);

            m_projects = new VsProjectList(this);

            ServiceManager.ProjectManager.ProjectAdded += new ProjectEventHandler(projectManager_ProjectAdded);
            ServiceManager.ProjectManager.ProjectRemoved += new ProjectEventHandler(projectManager_ProjectRemoved);
        }

        #endregion

        #region Properties

        public Guid LibraryGuid
        {
            get { return m_guid; }
        }

        public IntPtr LibraryGuidPtr
        {
            get { return m_pLibGuid; }
        }

        public string Name
        {
            get { return m_name; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The list rejects anything that is not a ProjectHierarchy, and the counter then stays
        /// unchanged; a project that is not an IHierarchy reaches AddProject as null and is
        /// rejected the same way.
        /// </summary>
        private void projectManager_ProjectAdded(IProject project)
        {
            if (m_projects.AddProject(project as IHierarchy))
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Only a project found in the list bumps the counter.
        /// </summary>
        private void projectManager_ProjectRemoved(IProject project)
        {
            if (m_projects.RemoveProject(project as IHierarchy))
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Touches nothing but the counter; a changed value is what tells the browser to fetch its
        /// lists again.
        /// </summary>
        public void Invalidate()
        {
            m_updateCounter++;
        }

        #endregion

        #region IVsLibrary Members

        /// <summary>
        /// Browse containers cannot be added, removed or listed; these three members report
        /// E_NOTIMPL.
        /// </summary>
        public int AddBrowseContainer(VSCOMPONENTSELECTORDATA[] pcdComponent, ref uint pgrfOptions, out string pbstrComponentAdded)
        {
            pbstrComponentAdded = string.Empty;
            return VSConstants.E_NOTIMPL;
        }

        public int RemoveBrowseContainer(uint dwReserved, string pszLibName)
        {
            return VSConstants.E_NOTIMPL;
        }

        public int GetBrowseContainersForHierarchy(IVsHierarchy pHierarchy, uint celt, VSBROWSECONTAINER[] rgBrowseContainers, uint[] pcActual)
        {
            return VSConstants.E_NOTIMPL;
        }

        public int GetGuid(out Guid pguidLib)
        {
            pguidLib = m_guid;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Declares a project library that can be expanded and is hidden from the library picker.
        /// </summary>
        public int GetLibFlags(out uint pgrfFlags)
        {
            pgrfFlags = (uint)(_LIB_FLAGS.LF_PROJECT | _LIB_FLAGS.LF_EXPANDABLE | _LIB_FLAGS.LF_HIDEINLIBPICKER);

            return VSConstants.S_OK;
        }

        /// <summary>
        /// No lite tree list is offered, and nothing is persisted: LoadState and SaveState below
        /// report E_NOTIMPL.
        /// </summary>
        public int GetLibList(LIB_PERSISTTYPE lptType, out IVsLiteTreeList pplist)
        {
            pplist = null;
            return VSConstants.E_FAIL;
        }

        /// <summary>
        /// Search-filtered requests are refused before the list type is looked at.
        /// </summary>
        public int GetList(uint ListType, uint flags, VSOBSEARCHCRITERIA[] pobSrch, out IVsObjectList pplist)
        {
            pplist = null;

            if ((flags & (uint)_LIB_LISTFLAGS.LLF_USESEARCHFILTER) != 0)
                return VSConstants.E_NOTIMPL;

            _LIB_LISTTYPE listType = (_LIB_LISTTYPE)ListType;

            switch (listType)
            {
                case _LIB_LISTTYPE.LLT_PHYSICALCONTAINERS:
                    // The root list is shared rather than rebuilt, so the browser sees later
                    // additions through it.
                    pplist = this.m_projects;
                    break;
                default:
                    return VSConstants.E_FAIL;
            }
            return VSConstants.S_OK;
        }

        /// <summary>
        /// pszSeparator must hold at least one element; "." separates the parts of a name.
        /// </summary>
        public int GetSeparatorString(string[] pszSeparator)
        {
            pszSeparator[0] = ".";
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Each listed category gets a fixed mask; an unlisted one gets 0 and E_FAIL.
        /// </summary>
        public int GetSupportedCategoryFields(LIB_CATEGORY Category, out uint pgrfCatField)
        {
            pgrfCatField = 0;

            switch (Category)
            {
                case LIB_CATEGORY.LC_MEMBERTYPE:
                    pgrfCatField = 0x3FFF; // 所有成员类型
                    break;
                case LIB_CATEGORY.LC_MEMBERACCESS:
                    pgrfCatField = (uint)_LIBCAT_MEMBERACCESS.LCMA_PUBLIC;
                    break;
                case LIB_CATEGORY.LC_CLASSTYPE:
                    pgrfCatField = 0x3FFE; // 除命名空间外的所有类类型
                    break;
                case LIB_CATEGORY.LC_CLASSACCESS:
                    pgrfCatField = (uint)_LIBCAT_CLASSACCESS.LCCA_PUBLIC;
                    break;
                case LIB_CATEGORY.LC_MODIFIER:
                    pgrfCatField = (uint)_LIBCAT_MODIFIERTYPE.LCMDT_STATIC;
                    break;
                case LIB_CATEGORY.LC_VISIBILITY:
                    pgrfCatField = (uint)_LIBCAT_VISIBILITY.LCV_VISIBLE;
                    break;
                case LIB_CATEGORY.LC_ACTIVEPROJECT:
                    pgrfCatField = (uint)_LIBCAT_ACTIVEPROJECT.LCAP_SHOWALWAYS;
                    break;
                case LIB_CATEGORY.LC_LISTTYPE:
                    pgrfCatField = (uint)(_LIB_LISTTYPE.LLT_NAMESPACES | _LIB_LISTTYPE.LLT_CLASSES | _LIB_LISTTYPE.LLT_MEMBERS | _LIB_LISTTYPE.LLT_PHYSICALCONTAINERS | _LIB_LISTTYPE.LLT_DEFINITIONS | _LIB_LISTTYPE.LLT_REFERENCES);
                    break;
                default:
                    pgrfCatField = 0;
                    return VSConstants.E_FAIL;
            }
            return VSConstants.S_OK;
        }

        public int LoadState(IStream pIStream, LIB_PERSISTTYPE lptType)
        {
            return VSConstants.E_NOTIMPL;
        }

        public int SaveState(IStream pIStream, LIB_PERSISTTYPE lptType)
        {
            return VSConstants.E_NOTIMPL;
        }

        public int UpdateCounter(out uint pCurUpdate)
        {
            pCurUpdate = m_updateCounter;
            return VSConstants.S_OK;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// A second call does nothing, since the pointer is reset to Zero after being freed.
        /// </summary>
        public void Dispose()
        {
            if (m_pLibGuid != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_pLibGuid);
                m_pLibGuid = IntPtr.Zero;
            }
        }

        #endregion
    }
}
