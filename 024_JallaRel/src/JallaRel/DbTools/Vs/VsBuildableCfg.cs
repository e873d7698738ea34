/*
 * Answers Visual Studio's build-configuration queries for one project configuration without doing
 * any build work. A build is reported as supported, ready and already done, while clean and
 * up-to-date checks are reported as unsupported. Build status callbacks are kept in a table keyed
 * by the cookie handed out on advise. StartBuild, also reached through StartBuildEx, walks that
 * table to send each callback a begin and then a successful end.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools.Vs
{
    public class VsBuildableCfg : IVsBuildableProjectCfg, IVsBuildableProjectCfg2
    {
        private IVsProjectCfg projectCfg;
        /// <summary>
        /// Cookies start at 1 and grow by one per advise. In the default unchecked context the uint
        /// wraps to 0 after its maximum.
        /// </summary>
        private uint nextCallbackId = 1;
        /// <summary>
        /// Keys are boxed uint cookies, so lookups must also pass a uint: a boxed int with the same
        /// number would not match.
        /// </summary>
        private Hashtable callbacks;

        public VsBuildableCfg(IVsProjectCfg projCfg)
        {
            projectCfg = projCfg;
            callbacks = new Hashtable();
        }

        #region IVsBuildableProjectCfg Members

        public int AdviseBuildStatusCallback(IVsBuildStatusCallback pIVsBuildStatusCallback, out uint pdwCookie)
        {
            pdwCookie = nextCallbackId++;
            // Hashtable.Add throws on a key already present, which can happen here only after the
            // counter wraps onto a cookie still registered.
            callbacks.Add(pdwCookie, pIVsBuildStatusCallback);
            return 0;
        }

        public int UnadviseBuildStatusCallback(uint dwCookie)
        {
            // Removing a cookie that is not present does nothing.
            callbacks.Remove(dwCookie);
            return 0;
        }

        public int get_ProjectCfg(out IVsProjectCfg ppIVsProjectCfg)
        {
            ppIVsProjectCfg = projectCfg;
            return 0;
        }

        public int QueryStartBuild(uint dwOptions, int[] pfSupported, int[] pfReady)
        {
            // The flag arrays may be null. Only their first element is written, with 1 meaning
            // yes.
            if (pfSupported != null)
                pfSupported[0] = 1;

            if (pfReady != null)
                pfReady[0] = 1;

            return 0;
        }

        public int QueryStartClean(uint dwOptions, int[] pfSupported, int[] pfReady)
        {
            // Clean is reported as unsupported but ready, and so is the up-to-date check below.
            if (pfSupported != null)
                pfSupported[0] = 0;

            if (pfReady != null)
                pfReady[0] = 1;

            return 0;
        }

        public int QueryStartUpToDateCheck(uint dwOptions, int[] pfSupported, int[] pfReady)
        {
            if (pfSupported != null)
                pfSupported[0] = 0;

            if (pfReady != null)
                pfReady[0] = 1;

            return 0;
        }

        public int QueryStatus(out int pfBuildDone)
        {
            pfBuildDone = 1;
            return 0;
        }

        public int StartBuild(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions)
        {
            // Passed by reference to each BuildBegin call in turn.
            int result = 1;
            foreach (DictionaryEntry entry in callbacks)
            {
                IVsBuildStatusCallback callback = entry.Value as IVsBuildStatusCallback;
                callback.BuildBegin(ref result);
            }

            // The callbacks are copied to a list before BuildEnd, so the table is not being
            // enumerated if a callback unadvises during that call. Changing a Hashtable breaks any
            // enumerator over it.
            ArrayList list = new ArrayList();
            foreach (DictionaryEntry entry in callbacks)
            {
                list.Add(entry.Value);
            }
            foreach (IVsBuildStatusCallback callback in list)
            {
                // A callback unadvised by an earlier BuildEnd is no longer in the table and is
                // skipped. The argument 1 reports success.
                if (callback != null && callbacks.ContainsValue(callback))
                    callback.BuildEnd(1);
            }

            return 0;
        }

        public int StartClean(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions)
        {
            return 0;
        }

        public int StartUpToDateCheck(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions)
        {
            return 0;
        }

        public int Stop(int fSync)
        {
            return 0;
        }

        public int Wait(uint dwMilliseconds, int fTickWhenMessageQNotEmpty)
        {
            return 0;
        }

        #endregion

        #region IVsBuildableProjectCfg2 Members

        public int GetBuildCfgProperty(int propid, out object pvar)
        {
            // Only the multi-threaded build property is answered, with false. Every other id
            // yields a null value and E_NOTIMPL.
            __VSBLDCFGPROPID vsPropId = (__VSBLDCFGPROPID)propid;
            switch (vsPropId)
            {
                case __VSBLDCFGPROPID.VSBLDCFGPROPID_SupportsMTBuild:
                    pvar = false;
                    break;

                default:
                    pvar = null;
                    return VSConstants.E_NOTIMPL;
            }
            return VSConstants.S_OK;
        }

        public int StartBuildEx(uint dwBuildId, IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions)
        {
            // The build id is not used, and the call does the same as StartBuild.
            return StartBuild(pIVsOutputWindowPane, dwOptions);
        }

        #endregion
    }
}
