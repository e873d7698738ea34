/*
 * Keeps the installed database providers in a list and finds one by list position, GUID or display
 * name. LoadProviders fills the list from registry subkeys under a path stored in the globals
 * service, so that setting must exist before it runs. Each accepted subkey gives a provider whose
 * GUID is also its module id, plus a module description that is registered with the module
 * manager.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using System.Reflection;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

internal class DatabaseProviderCollection : CollectionBase, IDatabaseProviderService
{
    public IDatabaseProvider this[object index]
    {
        get
        {
            // An int picks by list position; a Guid, or a string that parses as one, picks by
            // provider GUID; any other string is matched against display names. Every miss ends at
            // the exception below.
            if (index.GetType() == typeof(int))
                return ((IDatabaseProvider)(List[(int)index]));
            else if (index.GetType() == typeof(System.Guid))
            {
                IDatabaseProvider provider = this.FindProvider(((System.Guid)(index)));
                if ((provider != null))
                    return provider;
            }
            else if (index.GetType() == typeof(string))
            {
                string str = ((string)(index));
                try
                {
                    // A string that parses as a GUID but matches no provider is not tried as a
                    // display name; it falls through to the exception.
                    System.Guid guid = new System.Guid(str);
                    IDatabaseProvider provider = this.FindProvider(guid);
                    if ((provider != null))
                        return provider;
                }
                catch (FormatException)
                {
                    foreach (IDatabaseProvider provider in List)
                    {
                        // The match ignores case, so "abc" finds a provider shown as "ABC".
                        // Providers with an empty display name never match.
                        if (((provider.DisplayName.Length > 0) 
                            && (provider.DisplayName.ToLower() == str.ToLower())))
                            return provider;
                    }
                }
            }
            throw new DbToolsException(ResourceStrings.NoDatabaseProviderFound());
        }
    }

    public int AddProvider(DatabaseProvider provider)
    {
        return List.Add(provider);
    }

    public IDatabaseProvider FindProvider(System.Guid providerId)
    {
        foreach (IDatabaseProvider provider in List)
        {
            // Linear scan that returns the first provider with this GUID, or null when none has
            // it.
            if (provider.Guid.Equals(providerId))
                return provider;
        }
        return null;
    }

    protected virtual DatabaseProvider CreateProvider(System.Guid providerId, System.Guid moduleId)
    {
        return new DatabaseProvider(providerId, moduleId);
    }

    public void LoadProviders()
    {
        int taskId = Tracer.Enter("LoadProviders");

        // The Globals indexer throws if the providers key path was never set. A missing registry
        // key just leaves the list empty.
        RegistryKey regKey = Registry.LocalMachine.OpenSubKey((string)
            ServiceManager.Globals[ConfigRes.ProvidersKey]);

        if (regKey != null)
        {
            try
            {
                string[] names = regKey.GetSubKeyNames();

                foreach (string name in names)
                {
                    try
                    {
                        // Subkey names must be GUIDs; any other name throws FormatException, which
                        // is caught below, and that subkey is skipped.
                        System.Guid guid = new System.Guid(name);
                        RegistryKey regKey2 = regKey.OpenSubKey(name);

                        if (regKey2 != null)
                        {
                            DatabaseProvider provider = CreateProvider(guid, guid);
                            ModuleInfo module = new ModuleInfo();

                            module.Id = provider.ModuleId;
                            module.AssemblyFile = (string)regKey2.GetValue("Assembly", "");
                            module.ClassName = (string)regKey2.GetValue("ClassName", "");

                            // A subkey without Assembly or ClassName is skipped. One without
                            // DisplayName or CommandGroup is skipped by the continue statements
                            // below, before the provider is added.
                            if (module.AssemblyFile != "" && module.ClassName != "")
                            {
                                provider.SetDisplayName((string)regKey2.GetValue("DisplayName", ""));

                                if (MiscUtils.IsEmpty(provider.DisplayName))
                                    continue;

                                module.Name = provider.DisplayName;
                                module.LoadBehaviour = ModuleLoadBehaviour.Always;
                                module.CommandGroup = (string)regKey2.GetValue("CommandGroup", "");

                                if (MiscUtils.IsEmpty(module.CommandGroup))
                                    continue;

                                List.Add(provider);

                                ((ModuleManager)ServiceManager.Modules).RegisterModule(module, null);
                            }

                            regKey2.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteException(ex);
                    }
                }
            }
            finally
            {
                regKey.Close();
            }
        }

        Tracer.Leave(taskId);
    }
}
