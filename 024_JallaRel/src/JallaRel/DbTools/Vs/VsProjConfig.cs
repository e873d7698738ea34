/*
 * Represents one named project configuration to Visual Studio. Requests for a configuration
 * interface go through get_CfgType, which picks a factory by interface GUID. The buildable path
 * creates a new VsBuildableCfg around this configuration on each request. The deployable and
 * debuggable factories return null, so those requests end in E_NOTIMPL, and any other GUID falls
 * back to this object itself. Most other configuration properties set their out value to zero,
 * empty or null and return E_NOTIMPL, and debug launching is reported as unavailable.
 */
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools.Vs
{
    public class VsProjConfig : IVsProjectCfg2, IVsDebuggableProjectCfg2
    {
        private VsProjCfgProvider provider;
        private string name = string.Empty;

        public VsProjConfig(VsProjCfgProvider provider, string name)
        {
            this.provider = provider;
            this.name = name;
        }

        public string Name
        {
            get { return name; }

            // The same name serves as both the canonical and the display name, so changing it
            // changes both.
            set { name = value; }
        }

        public bool Copy(VsProjConfig cfg)
        {
            return true;
        }

        /// <summary>
        /// Each call returns a fresh instance, so build status callbacks advised on one instance
        /// are not visible through another.
        /// </summary>
        public virtual IVsBuildableProjectCfg GetBuildableObj()
        {
            return new VsBuildableCfg(this);
        }

        /// <summary>
        /// Returns this for every GUID. get_CfgType then relies on QueryInterface to reject an
        /// interface the object doesn't implement.
        /// </summary>
        public virtual object GetCfgObject(Guid iid)
        {
            return this;
        }

        /// <summary>
        /// Virtual with a null default. A subclass that returns an object makes get_CfgType hand it
        /// out for deployable requests.
        /// </summary>
        public virtual IVsDeployableProjectCfg GetDeployableObj()
        {
            return null;
        }

        public virtual IVsDebuggableProjectCfg GetDebuggableObj()
        {
            return null;
        }

        #region IVsProjectCfg Members

        public int EnumOutputs(out IVsEnumOutputs ppIVsEnumOutputs)
        {
            ppIVsEnumOutputs = null;
            return VSConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Goes through the virtual factory, so a subclass override also changes what this returns.
        /// </summary>
        public int get_BuildableProjectCfg(out IVsBuildableProjectCfg ppIVsBuildableProjectCfg)
        {
            ppIVsBuildableProjectCfg = GetBuildableObj();
            return 0;
        }

        public int get_CanonicalName(out string pbstrCanonicalName)
        {
            pbstrCanonicalName = Name;
            return 0;
        }

        public int get_CfgType(ref Guid iidCfg, out IntPtr ppCfg)
        {
            object obj = null;

            // Both the base interface and its 2 version map to the same factory.
            if (iidCfg == typeof(IVsDeployableProjectCfg).GUID || iidCfg == typeof(IVsDeployableProjectCfg2).GUID)
                obj = GetDeployableObj();
            else if (iidCfg == typeof(IVsBuildableProjectCfg).GUID || iidCfg == typeof(IVsBuildableProjectCfg2).GUID)
                obj = GetBuildableObj();
            else if (iidCfg == typeof(IVsDebuggableProjectCfg).GUID || iidCfg == typeof(IVsDebuggableProjectCfg2).GUID)
                obj = GetDebuggableObj();
            else
                obj = GetCfgObject(iidCfg);
                        
            // A null result from a factory is reported as E_NOTIMPL with a zero pointer.
            if (obj == null)
            {
                ppCfg = IntPtr.Zero;
                return VSConstants.E_NOTIMPL;
            }

            // GetIUnknownForObject returns a counted reference, and QueryInterface adds another
            // for ppCfg. Releasing the first leaves the caller owning exactly one reference in
            // ppCfg. If QueryInterface fails, its HRESULT is returned unchanged.
            IntPtr ptr = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(obj);
            int result = System.Runtime.InteropServices.Marshal.QueryInterface(ptr, ref iidCfg, out ppCfg);
            System.Runtime.InteropServices.Marshal.Release(ptr);
            return result;
        }

        public int get_DisplayName(out string pbstrDisplayName)
        {
            // Reads the field directly, which holds the same value as Name.
            pbstrDisplayName = name;
            return 0;
        }

        /// <summary>
        /// Like the other unsupported properties below, the out value is still set to zero or
        /// empty, because C# requires out parameters to be assigned before returning.
        /// </summary>
        public int get_IsDebugOnly(out int pfIsDebugOnly)
        {
            pfIsDebugOnly = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int get_IsPackaged(out int pfIsPackaged)
        {
            pfIsPackaged = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int get_IsPrivate(out int pfPrivate)
        {
            pfPrivate = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int get_IsReleaseOnly(out int pfIsReleaseOnly)
        {
            pfIsReleaseOnly = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int get_IsSpecifyingOutputSupported(out int pfIsSpecifyingOutputSupported)
        {
            pfIsSpecifyingOutputSupported = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int get_OutputGroups(uint celt, IVsOutputGroup[] rgpcfg, uint[] pcActual)
        {
            // Writes only the count, reporting no output groups. Expects pcActual to have at least
            // one element.
            pcActual[0] = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int get_Platform(out Guid pguidPlatform)
        {
            pguidPlatform = Guid.Empty;
            return VSConstants.E_NOTIMPL;
        }

        public int get_ProjectCfgProvider(out IVsProjectCfgProvider ppIVsProjectCfgProvider)
        {
            ppIVsProjectCfgProvider = null;
            return VSConstants.E_NOTIMPL;
        }

        public int get_RootURL(out string pbstrRootURL)
        {
            pbstrRootURL = string.Empty;
            return VSConstants.E_NOTIMPL;
        }

        public int get_TargetCodePage(out uint puiTargetCodePage)
        {
            puiTargetCodePage = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int get_UpdateSequenceNumber(ULARGE_INTEGER[] puliUSN)
        {
            // The array is left untouched.
            return VSConstants.E_NOTIMPL;
        }

        public int get_VirtualRoot(out string pbstrVRoot)
        {
            pbstrVRoot = string.Empty;
            return VSConstants.E_NOTIMPL;
        }

        public int OpenOutput(string szOutputCanonicalName, out IVsOutput ppIVsOutput)
        {
            ppIVsOutput = null;
            return VSConstants.E_NOTIMPL;
        }

        public int OpenOutputGroup(string szCanonicalName, out IVsOutputGroup ppIVsOutputGroup)
        {
            ppIVsOutputGroup = null;
            return VSConstants.E_NOTIMPL;
        }

        public int OutputsRequireAppRoot(out int pfRequiresAppRoot)
        {
            pfRequiresAppRoot = 0;
            return VSConstants.E_NOTIMPL;
        }

        #endregion

        #region IVsDebuggableProjectCfg Members

        public int DebugLaunch(uint grfLaunch)
        {
            return VSConstants.E_FAIL;
        }

        public int OnBeforeDebugLaunch(uint grfLaunch)
        {
            return VSConstants.E_FAIL;
        }

        /// <summary>
        /// S_FALSE with pfCanLaunch at 0 tells the caller that launching is not possible, while the
        /// two launch methods above fail outright with E_FAIL.
        /// </summary>
        public int QueryDebugLaunch(uint grfLaunch, out int pfCanLaunch)
        {
            pfCanLaunch = 0;
            return VSConstants.S_FALSE;
        }

        #endregion
    }
}
