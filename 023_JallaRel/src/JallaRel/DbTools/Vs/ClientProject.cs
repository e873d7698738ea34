using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using JallaRel.XData;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using HResult = Microsoft.VisualStudio.VSConstants;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// VSDbProject implementation of IVsDeployableProjectCfg.
	/// </summary>
	public class VsDeployableCfg : IVsDeployableProjectCfg2
	{
		/// <summary>
		/// Cookies start at 1 so that no callback ever receives 0, which the shell treats as a nil
		/// cookie.
		/// </summary>
		private IVsProjectCfg _projCfg;
		Hashtable _callbacks = new Hashtable();
		uint _cookieNext = 1;

		public VsDeployableCfg(IVsProjectCfg projCfg)
		{
			_projCfg = projCfg;
			_callbacks = new Hashtable();
		}

		#region IVsDeployableProjectCfg methods

		/// <summary>
		/// Called by the deployment manager to request support for deployment status calls 
		/// from the configuration objects.
		/// </summary>
		/// <param name="pIVsDeployStatusCallback">Pointer to the IVsDeployStatusCallback interface provided by the environment.</param>
		/// <param name="pdwCookie">On return, pointer to the cookie value that the environment returns to identify this particular connection point.</param>
		/// <returns>If the method succeeds, it returns HRESULT.S_OK.  If it fails, it returns an HRESULT error code.</returns>
		public int AdviseDeployStatusCallback(IVsDeployStatusCallback pIVsDeployStatusCallback, out uint pdwCookie)
		{
			pdwCookie = _cookieNext++;
			// Hashtable.Add throws on a duplicate key. Because the counter only increases, a
			// duplicate can occur only after the uint counter wraps past 4,294,967,295.
			_callbacks.Add(pdwCookie, pIVsDeployStatusCallback);
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the deployment manager to remove support for deployment status calls 
		/// from the configuration objects.
		/// </summary>
		/// <param name="dwCookie">pointer to the cookie value that the environment Advise method returns to identify this particular connection point</param>
		/// <returns>If the method succeeds, it returns HRESULT.S_OK.  If it fails, it returns an HRESULT error code.</returns>
		public int UnadviseDeployStatusCallback(uint dwCookie)
		{
			// Removing a cookie that is not registered does nothing, so unadvising twice is
			// harmless.
			_callbacks.Remove(dwCookie);
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the deployment manager as a commit event. Deployment is considered final 
		/// and cleanup operations can be performed.
		/// </summary>
		/// <param name="dwReserved">Reserved for future use, must be 0.</param>
		/// <returns>If the method succeeds, it returns HRESULT.S_OK.  If it fails, it returns an HRESULT error code.</returns>
		public int Commit(uint dwReserved)
		{
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the deployment manager to determine if deployment is supported and 
		/// if the dependent external objects are ready for deployment.
		/// </summary>
		/// <param name="dwOptions">
		/// Reserved for future use, must be VSDEPLOYOPTION.DEPLOYOPT_DEPLOYDEFAULT.
		/// </param>
		/// <param name="pfSupported">1 if this method is supported.</param>
		/// <param name="pfReady">1 if the project is ready.</param>
		/// <returns>If the method succeeds, it returns HRESULT.S_OK.  If it fails, it returns an HRESULT error code.</returns>
		public int QueryStartDeploy(uint dwOptions, int[] pfSupported, int[] pfReady)
		{
			// Both arrays are written at index 0 unconditionally, so the caller must pass arrays
			// with at least one element.
			pfReady[0] = 1;
			pfSupported[0] = 1;
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the deployment manager to query a deployment operation that is in progress.
		/// </summary>
		/// <param name="pfDeployDone">1 if deployment is complete.</param>
		/// <returns>If the method succeeds, it returns HRESULT.S_OK.  If it fails, it returns an HRESULT error code.</returns>
		public int QueryStatusDeploy(out int pfDeployDone)
		{
			// Deployment runs to completion inside StartDeploy, so any later status query reports
			// it as done.
			pfDeployDone = 1;
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the deployment manager as a rollback event. 
		/// Deployment is cancelled and rollback cleaning up should be performed.
		/// </summary>
		/// <param name="dwReserved">Reserved for future use, must be 0.</param>
		/// <returns>If the method succeeds, it returns HRESULT.S_OK.  If it fails, it returns an HRESULT error code.</returns>
		public int Rollback(uint dwReserved)
		{
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the deployment manager to begin a clean deployment operation.
		/// </summary>
		/// <param name="pIVsOutputWindowPane">A pointer to the output window interface.</param>
		/// <param name="dwOptions">Reserved for future use, must be VSDEPLOYOPTION.DEPLOYOPT_DEPLOYDEFAULT.</param>
		/// <returns>If the method succeeds, it returns HRESULT.S_OK.  If it fails, it returns an HRESULT error code.</returns>
		public int StartCleanDeploy(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions)
		{
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the deployment manager to begin the deployment operation.
		/// </summary>
		/// <param name="pIVsOutputWindowPane">A pointer to the output window interface.</param>
		/// <param name="dwOptions">Reserved for future use, must be VSDEPLOYOPTION.DEPLOYOPT_DEPLOYDEFAULT.</param>
		/// <returns>If the method succeeds, it returns HRESULT.S_OK.  If it fails, it returns an HRESULT error code.</returns>
		public int StartDeploy(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions)
		{
			try
			{
				// Status is passed by ref so that a callback can change it, but the value is not
				// read afterwards.
				int status = 1;
				foreach (DictionaryEntry item in _callbacks)
				{
					(item.Value as IVsDeployStatusCallback).OnStartDeploy(ref status);
				}

				// This text is written to the pane before the end notifications, so it appears
				// even if a callback fails during OnEndDeploy.
				pIVsOutputWindowPane.OutputString("Deploy succeeded!\r\n");

				foreach (DictionaryEntry item in _callbacks)
				{
					(item.Value as IVsDeployStatusCallback).OnEndDeploy(1);
				}
			}
			catch(Exception)
			{
			}
			// The return is S_OK whether or not a callback threw an exception.
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the deployment manager to stop an asynchronous deployment operation.
		/// </summary>
		/// <param name="fSync">
		/// 1 if synchronous cancellation is specified; 0 if asynchronous cancellation is specified.
		/// </param>
		/// <returns>If the method succeeds, it returns HRESULT.S_OK.  If it fails, it returns an HRESULT error code.</returns>
		public int StopDeploy(int fSync)
		{
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the deployment manager to wait for the deployment operation to finish.
		/// </summary>
		/// <param name="dwMilliseconds">the value of VSDEPLOY_WAIT_ALL to wait for the deployment operation to finish.</param>
		/// <param name="fTickWhenMessageQNotEmpty">
		/// 1 if the wait operation is time-limited and terminates within one second; 
		/// 0 if this call should return for every check interval in which there are messages in the Windows queue.
		/// </param>
		/// <returns>If the method succeeds, it returns HRESULT.S_OK.  If it fails, it returns an HRESULT error code.</returns>
		public int WaitDeploy(uint dwMilliseconds, int fTickWhenMessageQNotEmpty)
		{
			return HResult.S_OK;
		}
		#endregion
	}

	/// <summary>
	/// VSDbProject implementation of IVsBuildableProjectCfg.
	/// </summary>
	public class VsBuildableCfg : IVsBuildableProjectCfg, IVsBuildableProjectCfg2
	{
		private IVsProjectCfg _projCfg;
		Hashtable _callbacks = new Hashtable();
		uint _cookieNext = 1;

		public VsBuildableCfg(IVsProjectCfg projCfg)
		{
			_projCfg = projCfg;
			_callbacks = new Hashtable();
		}

		#region IVsBuildableProjectCfg methods

		/// <summary>
		/// Called by the build manager to request build status callbacks when the project 
		/// is built, or to remove previously advised callbacks.
		/// </summary>
		/// <param name="pIVsBuildStatusCallback">
		/// A reference to an IVsBuildStatusCallback interface defined by the build manager.
		/// </param>
		/// <param name="pdwCookie">
		/// Pointer to a value returned that the advisor can use to unadvise the build manager 
		/// if it does not want to be called if the project is built again.
		/// This is the same cookie as used in the IVsBuildStatusCallback::BuildEnd method. 
		/// To unadvise the build manager, call the AdviseBuildStatusCallback method again 
		/// with this cookie and a null pointer for the pIVsBuildStatusCallback.
		/// </param>
		public int AdviseBuildStatusCallback(IVsBuildStatusCallback pIVsBuildStatusCallback, out uint pdwCookie)
		{
			// Cookies follow the same scheme as the deploy configuration: they start at 1 and are
			// never reused until the counter wraps.
			pdwCookie = _cookieNext++;
			_callbacks.Add(pdwCookie, pIVsBuildStatusCallback);
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by a build manager to remove a previously advised callback.
		/// </summary>
		/// <param name="dwCookie">
		/// A build manager passes the value returned from the Advise method.
		/// </param>
		public int UnadviseBuildStatusCallback(uint dwCookie)
		{
			_callbacks.Remove(dwCookie);
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the build manager to determine the IVsProjectCfg interface to the configuration of the project to build.
		/// </summary>
		/// <param name="ppIVsProjectCfg">
		/// A reference to the project's IVsProjectCfg implementation.
		/// </param>
		public int get_ProjectCfg(out IVsProjectCfg ppIVsProjectCfg)
		{
			ppIVsProjectCfg = _projCfg;
			return HResult.S_OK;
		}
		/// <summary>
		/// Called by the build manager to check if a given project configuration will build on the call to the StartBuild method.
		/// </summary>
		/// <param name="dwOptions">
		/// Reserved; must be 0.
		/// </param>
		/// <param name="pfSupported">
		/// A reference to a value of 1 if the project can build with the given option 
		/// values or 0 if it cannot.
		/// </param>
		/// <param name="pfReady">
		/// A reference to a value of 1 if the project can build now or 0 if it cannot 
		/// (for example, the project has other dependent projects that must build first). 
		/// If IVsProjectCfg. QueryStartBuild returns pfReady set to 0, the build manager will 
		/// check IVsProjectCfg.QueryStartBuild for each dependent project for which it has IVsBuildStatusCallback support.
		/// </param>
		public int QueryStartBuild(uint dwOptions, int[] pfSupported, int[] pfReady)
		{
			// Unlike the deploy configuration, each out array is checked for null here because it
			// is optional in this interface.
			if (pfSupported != null)
				pfSupported[0] = 1;
			if (pfReady != null)
				pfReady[0] = 1;

			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the build manager to ask if a project can clean intermediate outputs.
		/// </summary>
		/// <param name="dwOptions">
		/// Reserved; must be 0.
		/// </param>
		/// <param name="pfSupported">
		/// Out,Optional] A reference to a value of 1 if the project can clean with the 
		/// given options or 0 if it cannot build with the given option values.
		/// </param>
		/// <param name="pfReady">
		/// Out,Optional] A reference to a value of 1 if the project can clean now or 0 if 
		/// it cannot (for example, the project has other dependent projects that must clean first). 
		/// If IVsProjectCfg.QueryStartClean returns pfReady set to 0, the build manager will check 
		/// IVsProjectCfg.QueryStartClean for each dependent project for which it has 
		/// IVsBuildStatusCallback support.
		/// </param>
		public int QueryStartClean(uint dwOptions, int[] pfSupported, int[] pfReady)
		{
			// Clean is reported as unsupported but ready, so the build manager does not call
			// StartClean for this configuration.
			if (pfSupported != null)
				pfSupported[0] = 0;
			if (pfReady != null)
				pfReady[0] = 1;

			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the build manager to ask if a project's build system can check if 
		/// content in a project is up to date in comparison to the content in its source files.
		/// </summary>
		/// <param name="dwOptions">
		/// Must be 0 (reserved).
		/// </param>
		/// <param name="pfSupported">
		/// Out,Optional] A reference to a value of 1 if the project's build system can check 
		/// up-to-date status with the given options, or 0 if it cannot check status with the 
		/// given option values.
		/// </param>
		/// <param name="pfReady">
		/// A reference to a value of 1 if the project can check status now or 0 if it cannot 
		/// (for example, the project has other dependent projects that must check up-to-date first). 
		/// If IVsProjectCfg. QueryStartUpToDateCheck returns pfReady set to 0, the build manager 
		/// will check IVsProjectCfg.QueryStartUpToDateCheck for each dependent project for which 
		/// it has IVsBuildStatusCallback support.
		/// </param>
		public int QueryStartUpToDateCheck(uint dwOptions, int[] pfSupported, int[] pfReady)
		{
			// Up-to-date checking is reported as unsupported, so the build manager does not use
			// StartUpToDateCheck.
			if (pfSupported != null)
				pfSupported[0] = 0;
			if (pfReady != null)
				pfReady[0] = 1;

			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the build manager to ask if configured buildable project has stopped building.
		/// </summary>
		/// <param name="pfBuildDone">
		/// Out,Optional] A reference to a value of 1 if the project has stopped building or 
		/// 0 if a build is still underway.
		/// </param>
		public int QueryStatus(out int pfBuildDone)
		{
			// The build runs synchronously inside StartBuild, so it is always reported as
			// finished.
			pfBuildDone = 1;
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the build manager to begin a build operation for a given project configuration.
		/// </summary>
		/// <param name="pIVsOutputWindowPane">
		/// [in] IVsOutputWindowPane interface to an output pane for displaying messages.
		/// </param>
		/// <param name="dwOptions">
		/// Must be 0 (reserved).
		/// </param>
		public int StartBuild(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions)
		{
			// Callbacks can modify res through ref, but the value is not read again.
			int res = 1;

			foreach (DictionaryEntry item in _callbacks)
			{
				(item.Value as IVsBuildStatusCallback).BuildBegin(ref res);
			}

			// The callbacks are copied into a list so that a callback which unadvises during
			// BuildEnd does not change the Hashtable while it is being enumerated.
			ArrayList callbacks = new ArrayList();
			foreach (DictionaryEntry item in _callbacks)
			{
				callbacks.Add(item.Value);
			}

			foreach (IVsBuildStatusCallback cb in callbacks)
			{
				// Callbacks removed by an earlier BuildEnd in this same loop are skipped, so every
				// callback still registered gets exactly one BuildEnd call.
				if (cb != null && _callbacks.ContainsValue(cb))
				{
					cb.BuildEnd(1);
				}
			}
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the build manager to begin cleaning the project configuration's intermediate outputs.
		/// </summary>
		/// <param name="pIVsOutputWindowPane">
		/// [in] IVsOutputWindowPane interface to an output pane for displaying messages.
		/// </param>
		/// <param name="dwOptions">
		/// Must be 0 (reserved).
		/// </param>
		public int StartClean(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions)
		{
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the build manager to begin an up-to-date check of the project configuration.
		/// </summary>
		/// <param name="pIVsOutputWindowPane">
		/// [in] IVsOutputWindowPane interface to an output pane for displaying messages.
		/// </param>
		/// <param name="dwOptions">
		/// Must be 0 (reserved).
		/// </param>
		public int StartUpToDateCheck(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions)
		{
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the build manager to stop the build process, if the project supports it.
		/// </summary>
		/// <param name="fSync">
		/// Must be 0 (reserved).
		/// </param>
		public int Stop(int fSync)
		{
			return HResult.S_OK;
		}

		/// <summary>
		/// Called by the build manager to block execution until the build is complete, or a time-out interval has passed.
		/// </summary>
		/// <param name="dwMilliseconds">
		/// Number of milliseconds to wait for the build process to complete. 
		/// Can be VSBUILD_WAIT_ALL (infinite wait).
		/// </param>
		/// <param name="fTickWhenMessageQNotEmpty">
		/// Must be 0 (reserved).
		/// </param>
		public int Wait(uint dwMilliseconds, int fTickWhenMessageQNotEmpty)
		{
			return HResult.S_OK;
		}
		#endregion

		#region IVsBuildableProjectCfg2 methods

		/// <summary>
		/// Called by a build manager to begin a build operation for a given project configuration.
		/// </summary>
		/// <param name="dwBuildId">
		/// [in] (Reserved parameter, to be used in a future release).
		/// </param>
		/// <param name="pIVsOutputWindowPane">
		/// [in] IVsOutputWindowPane interface to an output pane for displaying messages.
		/// </param>
		/// <param name="dwOptions">
		/// [in] Must be 0 (reserved).
		/// </param>
		public int StartBuildEx(uint dwBuildId, IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions)
		{
			// The build ID is ignored, so StartBuildEx behaves exactly like StartBuild.
			return StartBuild(pIVsOutputWindowPane, dwOptions);
		}

		/// <summary>
		/// Gets the value of a build configuration property.
		/// Multi-threaded build is reported as not supported.
		/// </summary>
		/// <param name="propid">The property identifier.</param>
		/// <param name="pvar">The property value.</param>
		public int GetBuildCfgProperty(int propid, out object pvar)
		{
			__VSBLDCFGPROPID id = (__VSBLDCFGPROPID)propid;

			// Reporting false for multi-threaded builds tells the build manager not to build this
			// configuration in parallel with other projects.
			if (id == __VSBLDCFGPROPID.VSBLDCFGPROPID_SupportsMTBuild)
			{
				pvar = false;
				return HResult.S_OK;
			}
			// Any other property ID returns E_NOTIMPL with a null value.
			pvar = null;
			return HResult.E_NOTIMPL;
		}

		#endregion

	}

	/// <summary>
	/// VSDbProject implementation of IVsProjectCfg.
	/// </summary>
	public class VsProjConfig : IVsProjectCfg2, IVsDebuggableProjectCfg2
	{
		private VsProjCfgProvider _provider;
		private String _name = String.Empty; // configutration's name

		/// <summary>
		/// Initializes a new instance of the <see cref="VsProjConfig"/> class.
		/// </summary>
		/// <param name="provider">The owning object.</param>
		/// <param name="name">The name of the configuration.</param>
		public VsProjConfig(VsProjCfgProvider provider, String name)
		{
			_provider = provider;
			_name = name;
		}

		#region properties
		/// <summary>
		/// Configutration's name, such as "Debug" or "Release".
		/// </summary>
		public String Name
		{
			get { return _name; }
			set { _name = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Copies the specified cfg.
		/// </summary>
		/// <param name="cfg">The cfg.</param>
		/// <returns></returns>
		public bool Copy(VsProjConfig cfg)
		{
			return true;
		}

		/// <summary>
		/// Gets the buildable obj.
		/// </summary>
		/// <returns></returns>
		public virtual IVsBuildableProjectCfg GetBuildableObj()
		{
			// A new buildable object is created on every call, so callbacks advised on one
			// instance are not seen by another.
			return new VsBuildableCfg(this);
		}

		/// <summary>
		/// Gets the configuration (non-CLSID) object associated with the feature. 
		/// </summary>
		public virtual object GetCfgObject(Guid iid)
		{
            // This returns this object for any IID. Whether that object really supports the
            // interface is decided later, by the QueryInterface call in get_CfgType.
            return this;
		}

		/// <summary>
		/// Gets the deployable obj.
		/// </summary>
		/// <returns></returns>
		public virtual IVsDeployableProjectCfg GetDeployableObj()
		{
			// Because this returns null, requests for the deployable interfaces in get_CfgType
			// return E_NOTIMPL.
			return null;
		}

		public virtual IVsDebuggableProjectCfg GetDebuggableObj()
		{
			return null;
		}

		#endregion

		#region IVsProjectCfg Methods

		#pragma warning disable 1591
		public int EnumOutputs(out IVsEnumOutputs ppIVsEnumOutputs)
		{
			ppIVsEnumOutputs = null;
			return HResult.E_NOTIMPL;
		}

		public int get_BuildableProjectCfg(out IVsBuildableProjectCfg ppIVsBuildableProjectCfg)
		{
			ppIVsBuildableProjectCfg = this.GetBuildableObj();
			return HResult.S_OK;
		}

		public int get_CanonicalName(out string pbstrCanonicalName)
		{
			pbstrCanonicalName = String.Empty;
			return HResult.E_NOTIMPL;
		}

		public int get_CfgType(ref Guid iidCfg, out IntPtr ppCfg)
		{
			// Delegate to GetDeployableObj, GetBuildableObj, or GetDebuggableObj based on the type.
			object pcfg = null;

			// Both the original and the "2" IID of each interface go to the same factory method,
			// because QueryInterface later picks the exact interface requested.
			if (iidCfg == typeof(IVsDeployableProjectCfg).GUID || iidCfg == typeof(IVsDeployableProjectCfg2).GUID)
			{
				pcfg = this.GetDeployableObj();
			}
			else if (iidCfg == typeof(IVsBuildableProjectCfg).GUID || iidCfg == typeof(IVsBuildableProjectCfg2).GUID)
			{
				pcfg = this.GetBuildableObj();
			}
			else if (iidCfg == typeof(IVsDebuggableProjectCfg).GUID || iidCfg == typeof(IVsDebuggableProjectCfg2).GUID)
			{
				pcfg = this.GetDebuggableObj();
			}
			else
			{
				pcfg = this.GetCfgObject(iidCfg);
			}

			// A null factory result is reported as E_NOTIMPL with a zero pointer, instead of being
			// passed on to the marshaller.
			if (pcfg == null)
			{
				ppCfg = IntPtr.Zero;
				return HResult.E_NOTIMPL;
			}

			// GetIUnknownForObject adds a reference, which Release then balances. The pointer
			// returned through ppCfg carries its own reference from QueryInterface, and the caller
			// owns it.
			IntPtr pUnk = Marshal.GetIUnknownForObject(pcfg);
			int hr = Marshal.QueryInterface(pUnk, ref iidCfg, out ppCfg);
			Marshal.Release(pUnk);

			// If the object does not implement iidCfg, the QueryInterface failure code is returned
			// unchanged.
			return hr;
		}

		public int get_DisplayName(out string pbstrDisplayName)
		{
			// The display name is the same as the configuration name passed to the constructor or
			// set through Name.
			pbstrDisplayName = this._name;
			return HResult.S_OK;
		}

		public int get_IsDebugOnly(out int pfIsDebugOnly)
		{
			pfIsDebugOnly = 0;
			return HResult.E_NOTIMPL;
		}

		public int get_IsPackaged(out int pfIsPackaged)
		{
			pfIsPackaged = 0;
			return HResult.E_NOTIMPL;
		}

		public int get_IsPrivate(out int pfPrivate)
		{
			pfPrivate = 0;
			return HResult.E_NOTIMPL;
		}

		public int get_IsReleaseOnly(out int pfIsReleaseOnly)
		{
			pfIsReleaseOnly = 0;
			return HResult.E_NOTIMPL;
		}

		public int get_IsSpecifyingOutputSupported(out int pfIsSpecifyingOutputSupported)
		{
			pfIsSpecifyingOutputSupported = 0;
			return HResult.E_NOTIMPL;
		}

		public int get_OutputGroups(uint celt, IVsOutputGroup[] rgpcfg, uint[] pcActual)
		{
			// Element 0 of pcActual is written before returning, so the caller must pass a
			// non-null array.
			pcActual[0] = 0;
			return HResult.E_NOTIMPL;
		}

		public int get_Platform(out Guid pguidPlatform)
		{
			pguidPlatform = System.Guid.Empty;
			return HResult.E_NOTIMPL;
		}

		public int get_ProjectCfgProvider(out IVsProjectCfgProvider ppIVsProjectCfgProvider)
		{
			ppIVsProjectCfgProvider = null;
			return HResult.E_NOTIMPL;
		}

		public int get_RootURL(out string pbstrRootURL)
		{
			pbstrRootURL = String.Empty;
			return HResult.E_NOTIMPL;
		}

		public int get_TargetCodePage(out uint puiTargetCodePage)
		{
			puiTargetCodePage = 0;
			return HResult.E_NOTIMPL;
		}

		public int get_UpdateSequenceNumber(ULARGE_INTEGER[] puliUSN)
		{
			return HResult.E_NOTIMPL;
		}

		public int get_VirtualRoot(out string pbstrVRoot)
		{
			pbstrVRoot = String.Empty;
			return HResult.E_NOTIMPL;
		}

		public int OpenOutput(string szOutputCanonicalName, out IVsOutput ppIVsOutput)
		{
			ppIVsOutput = null;
			return HResult.E_NOTIMPL;
		}

		public int OpenOutputGroup(string szCanonicalName, out IVsOutputGroup ppIVsOutputGroup)
		{
			ppIVsOutputGroup = null;
			return HResult.E_NOTIMPL;
		}

		public int OutputsRequireAppRoot(out int pfRequiresAppRoot)
		{
			pfRequiresAppRoot = 0;
			return HResult.E_NOTIMPL;
		}

		#endregion

		#region IVsDebuggableProjectCfg2 methods

		//This method executes the active configuration's debugger.
		public int DebugLaunch(uint grfLaunch)
		{
			// Debug launch always fails, and QueryDebugLaunch below reports that launching is not
			// possible.
			return HResult.E_FAIL;
		}

		public int OnBeforeDebugLaunch(uint grfLaunch)
		{
			return HResult.E_FAIL;
		}

		public int QueryDebugLaunch(uint grfLaunch, out int pfCanLaunch)
		{
			pfCanLaunch = 0;
			// S_FALSE together with pfCanLaunch set to 0 reports that the debugger cannot be
			// launched for this configuration.
			return HResult.S_FALSE;
		}

		#pragma warning restore 1591
		#endregion
	}

	/// <summary>
	/// Bridge between client and Visual Studio command targets.
	/// </summary>
	public class CommandTargetBridge : IOleCommandTarget
	{
		#region Fields (1) 

		private JallaRel.DbTools.ICommandTarget _commandTarget;

		#endregion Fields 

		#region Constructors (1) 
		/// <summary>
		/// Bridge between client and Visual Studio command targets.
		/// </summary>
		public CommandTargetBridge(JallaRel.DbTools.ICommandTarget commandTarget)
		{
			_commandTarget = commandTarget;
		}
		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// Command target.
		/// </summary>
		public JallaRel.DbTools.ICommandTarget CommandTarget
		{
			get
			{
				return _commandTarget;
			}
		}

		#endregion Properties 


		#region IOleCommandTarget members

		/// <summary>
		/// Executes command.
		/// </summary>
		public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, System.IntPtr pvaIn, System.IntPtr pvaOut)
		{
			// Execution is forwarded to the add-in's command service together with the wrapped
			// target. ServiceManager.Commands must implement IVsCommandService, or the cast
			// throws.
			return ((IVsCommandService)ServiceManager.Commands).Exec(
				ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, _commandTarget, null);
		}

		/// <summary>
		/// Queries command status.
		/// </summary>
		public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, System.IntPtr pCmdText)
		{
			// Status queries go through the same service and target as Exec, so a command's status
			// and its execution are resolved the same way.
			return ((IVsCommandService)ServiceManager.Commands).QueryStatus(
				ref pguidCmdGroup, cCmds, prgCmds, pCmdText, _commandTarget, null);
		}

		#endregion 
	}
}
