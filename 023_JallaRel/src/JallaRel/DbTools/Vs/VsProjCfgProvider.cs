/*
 * Implements the shell's configuration-provider interface for one project, backed by two lists:
 * configuration objects and platform name strings. Names are matched without regard to case by
 * lower-casing both sides. Adding, deleting or renaming a configuration, or adding or deleting a
 * platform, changes the list first and then calls each sink registered through
 * AdviseCfgProviderEvents. The name and config getters follow a two-call pattern: a zero or
 * mismatched count returns only the total, and a matching buffer is filled.
 */
using System.Collections;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using VsConst = Microsoft.VisualStudio.VSConstants;
using VSCFGPROPID = Microsoft.VisualStudio.Shell.Interop.__VSCFGPROPID;

namespace JallaRel.DbTools.Vs
{
    public class VsProjCfgProvider : IVsCfgProvider2
    {
        /// <summary>
        /// Maps each cookie (a uint, starting at 1) to its IVsCfgProviderEvents sink.
        /// </summary>
        private VsProject fProject;
        private Hashtable fEventSinks;
        private uint fNextSinkKey = 1;

        protected ArrayList platforms;
        protected ArrayList configs;

        public VsProjCfgProvider(VsProject project)
        {
            fProject = project;
            fEventSinks = new Hashtable();

            platforms = new ArrayList();
            configs = new ArrayList();
        }

        public virtual VsProject Project { get { return fProject; } }
        public VsProjConfig GetConfig(string name)
        {
            if (name == null)
                return null;
            name = name.ToLower();

            foreach (VsProjConfig cfg in configs)
                if (cfg.Name.ToLower() == name)
                    return cfg;
            return null;
        }
        public bool IsPlatformExists(string name)
        {
            if (name == null)
                return false;
            name = name.ToLower();
            foreach (string platform in platforms)
                if (platform.ToLower() == name)
                    return true;
            return false;
        }

        public ArrayList Configs { get { return configs; } }
        public ArrayList Platforms { get { return platforms; } }


        /// <summary>
        /// Both are false in the base, and GetCfgProviderProperty reports them as the add, delete
        /// and rename capabilities.
        /// </summary>
        public virtual bool CanModifyConfigs { get { return false; } }
        public virtual bool CanModifyPlatforms { get { return false; } }

        /// <summary>
        /// Factory used by AddCfgsOfCfgName; subclasses can return derived configurations.
        /// </summary>
        public virtual VsProjConfig CreateConfig(string name)
        {
            return new VsProjConfig(this, name);
        }

        /// <summary>
        /// Fails with E_FAIL if the name already exists in any letter case. A clone source that is
        /// not found is not an error: the new configuration is simply created without copying. If
        /// Copy fails, the new configuration is dropped before it is added and no sink is told.
        /// </summary>
        public int AddCfgsOfCfgName(string pszCfgName, string pszCloneCfgName, int fPrivate)
        {
            if (this.GetConfig(pszCfgName) != null)
                return VSConstants.E_FAIL;

            VsProjConfig clonedCfg = this.GetConfig(pszCloneCfgName);

            VsProjConfig cfg = CreateConfig(pszCfgName);
            if (clonedCfg != null)
            {
                if (!cfg.Copy(clonedCfg))
                    return VSConstants.E_FAIL;
            }

            configs.Add(cfg);

            foreach (DictionaryEntry sink in fEventSinks)
                (sink.Value as IVsCfgProviderEvents).OnCfgNameAdded(pszCfgName);

            return VsConst.S_OK;
        }
        /// <summary>
        /// Stores only the new name; an existing name in any letter case fails with E_FAIL.
        /// </summary>
        public int AddCfgsOfPlatformName(string pszPlatformName, string pszClonePlatformName)
        {
            if (IsPlatformExists(pszPlatformName))
                return VSConstants.E_FAIL;

            platforms.Add(pszPlatformName);

            foreach (DictionaryEntry sink in fEventSinks)
                (sink.Value as IVsCfgProviderEvents).OnPlatformNameAdded(pszPlatformName);

            return VsConst.S_OK;
        }

        /// <summary>
        /// Removes the first case-insensitive match. Sinks receive the lower-cased name, not the
        /// caller's spelling. E_INVALIDARG if there is no match; a null name throws
        /// NullReferenceException at ToLower.
        /// </summary>
        public int DeleteCfgsOfCfgName(string pszCfgName)
        {
            pszCfgName = pszCfgName.ToLower();
            for (int i = 0; i < configs.Count; i++)
            {
                VsProjConfig config = (VsProjConfig)configs[i];
                if (config.Name.ToLower() == pszCfgName)
                {
                    configs.RemoveAt(i);
                    foreach (DictionaryEntry sink in fEventSinks)
                        (sink.Value as IVsCfgProviderEvents).OnCfgNameDeleted(pszCfgName);

                    return VsConst.S_OK;
                }
            }

            return VsConst.E_INVALIDARG;
        }
        public int DeleteCfgsOfPlatformName(string pszPlatformName)
        {
            pszPlatformName = pszPlatformName.ToLower();
            for (int i = 0; i < platforms.Count; i++)
            {
                string platform = (string)platforms[i];
                if (platform.ToLower() == pszPlatformName)
                {
                    platforms.RemoveAt(i);
                    foreach (DictionaryEntry sink in fEventSinks)
                        (sink.Value as IVsCfgProviderEvents).OnPlatformNameDeleted(pszPlatformName);

                    return VsConst.S_OK;
                }
            }

            return VsConst.E_INVALIDARG;
        }

        /// <summary>
        /// Example: celt 3 with a three-slot rgbstr and two configurations writes two names and
        /// sets pcActual[0] to 2; celt 0 only reports the count.
        /// </summary>
        public int GetCfgNames(uint celt, string[] rgbstr, uint[] pcActual)
        {
            if (celt != 0 && rgbstr.Length == celt)
            {
                int i = 0;
                for (; i < celt && i < configs.Count; i++)
                    rgbstr[i] = ((VsProjConfig)configs[i]).Name;

                pcActual[0] = (uint)i;
            }
            else
                pcActual[0] = (uint)configs.Count;

            return VsConst.S_OK;
        }

        /// <summary>
        /// A null platform skips the platform check; otherwise the platform must exist. The same
        /// configuration object is returned whichever platform is named.
        /// </summary>
        public int GetCfgOfName(string pszCfgName, string pszPlatformName, out IVsCfg ppCfg)
        {
            ppCfg = null;

            if (pszPlatformName != null && !IsPlatformExists(pszPlatformName))
                return VsConst.E_INVALIDARG;

            VsProjConfig cfg = GetConfig(pszCfgName);
            if (cfg == null)
                return VsConst.E_INVALIDARG;

            ppCfg = cfg;

            return VsConst.S_OK;
        }
        public int GetCfgs(uint celt, IVsCfg[] rgpcfg, uint[] pcActual, uint[] prgfFlags)
        {
            // Flags are written as 0 only when prgfFlags is given and its length equals celt.
            if (celt != 0 && celt == rgpcfg.Length)
            {
                int i = 0;
                for (; i < celt && i < configs.Count; i++)
                {
                    rgpcfg[i] = configs[i] as IVsCfg;
                    if (prgfFlags != null && prgfFlags.Length == celt)
                        prgfFlags[i] = 0;
                }

                pcActual[0] = (uint)i;
            }
            else
                pcActual[0] = (uint)configs.Count;

            return VsConst.S_OK;
        }

        /// <summary>
        /// Rename support follows CanModifyConfigs, like add and delete. Unlisted properties return
        /// E_NOTIMPL with pvar null.
        /// </summary>
        public int GetCfgProviderProperty(int propid, out object pvar)
        {
            pvar = null;

            switch (propid)
            {
                case (int)VSCFGPROPID.VSCFGPROPID_SupportsCfgAdd:
                    pvar = CanModifyConfigs;
                    break;
                case (int)VSCFGPROPID.VSCFGPROPID_SupportsCfgDelete:
                    pvar = CanModifyConfigs;
                    break;
                case (int)VSCFGPROPID.VSCFGPROPID_SupportsCfgRename:
                    pvar = CanModifyConfigs;
                    break;
                case (int)VSCFGPROPID.VSCFGPROPID_SupportsPlatformAdd:
                    pvar = CanModifyPlatforms;
                    break;
                case (int)VSCFGPROPID.VSCFGPROPID_SupportsPlatformDelete:
                    pvar = CanModifyPlatforms;
                    break;
                default:
                    return VsConst.E_NOTIMPL;
            }
            return VsConst.S_OK;
        }

        public int GetPlatformNames(uint celt, string[] rgbstr, uint[] pcActual)
        {
            if (celt != 0 && rgbstr.Length == celt)
            {
                int i = 0;
                for (; i < celt && i < platforms.Count; i++)
                    rgbstr[i] = (string)platforms[i];

                pcActual[0] = (uint)i;
            }
            else
                pcActual[0] = (uint)platforms.Count;

            return VsConst.S_OK;
        }

        /// <summary>
        /// There is no separate list of supported platforms; it answers exactly as GetPlatformNames
        /// does.
        /// </summary>
        public int GetSupportedPlatformNames(uint celt, string[] rgbstr, uint[] pcActual)
        {
            pcActual[0] = 0;
            int result = this.GetPlatformNames(celt, rgbstr, pcActual);
            return result;
        }

        /// <summary>
        /// Because matching ignores case, renaming Debug to debug fails with E_FAIL: GetConfig
        /// finds the existing configuration itself under the new name.
        /// </summary>
        public int RenameCfgsOfCfgName(string pszOldName, string pszNewName)
        {
            VsProjConfig cfg = GetConfig(pszOldName);
            if (cfg == null)
                return VsConst.E_INVALIDARG;

            if (GetConfig(pszNewName) != null)
                return VSConstants.E_FAIL;

            cfg.Name = pszNewName;

            foreach (DictionaryEntry sink in fEventSinks)
                (sink.Value as IVsCfgProviderEvents).OnCfgNameRenamed(pszOldName, pszNewName);

            return VsConst.S_OK;
        }


        /// <summary>
        /// A sink already registered (compared by value) is refused with E_FAIL and cookie 0;
        /// otherwise it gets the next cookie.
        /// </summary>
        public int AdviseCfgProviderEvents(IVsCfgProviderEvents pCPE, out uint pdwCookie)
        {
            pdwCookie = 0;
            if (fEventSinks.ContainsValue(pCPE))
                return VSConstants.E_FAIL;

            fEventSinks.Add(fNextSinkKey, pCPE);
            pdwCookie = fNextSinkKey++;

            return VsConst.S_OK;
        }
        /// <summary>
        /// An unknown cookie makes the Hashtable indexer return null, which yields E_INVALIDARG.
        /// </summary>
        public int UnadviseCfgProviderEvents(uint dwCookie)
        {
            if (fEventSinks[dwCookie] == null)
                return VsConst.E_INVALIDARG;

            fEventSinks.Remove(dwCookie);

            return VsConst.S_OK;
        }
    }
}
