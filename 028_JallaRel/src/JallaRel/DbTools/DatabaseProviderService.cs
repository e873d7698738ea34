/*
 * Keeps the list of database providers and finds them by position, GUID or display name.
 * LoadProviders reads one registry subkey per provider and builds each provider through the
 * overridable CreateProvider. It then registers a matching module with the module manager, so
 * subclasses can supply their own provider type while reusing the loading steps.
 */
using Microsoft.Win32;
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	internal class DatabaseProviderService : CollectionBase, IDatabaseProviderService
	{
		#region Constructors and Destructor
	
		public DatabaseProviderService()
		{
		}
		#endregion

		#region Public Members

		/// <summary>
		/// An int is a list position. A Guid, or a string that parses as one, is looked up only by
		/// GUID. Any other string is matched case-insensitively against non-empty display names. A
		/// GUID or name that matches nothing ends in a DbToolsException.
		/// </summary>
		public IDatabaseProvider this[object index]
		{
			get 
			{
				if (index.GetType() == typeof(int))
					return (IDatabaseProvider) List[(int) index];
				
				if (index.GetType() == typeof(Guid))
				{
					IDatabaseProvider provider = GetProvider((Guid) index);
					if (provider != null)
						return provider;
				}
				else if (index.GetType() == typeof(string))
				{
					string s = (string) index;
					try
					{
						Guid guid = new Guid(s);
						IDatabaseProvider provider = GetProvider(guid);
						if (provider != null)
							return provider;
					}
					catch (FormatException)
					{
						foreach (IDatabaseProvider p in List)
						{
							if (p.DisplayName.Length > 0
								&& p.DisplayName.ToLower() == s.ToLower())
							{
								return p;
							}
						}
					}
				}
				throw new DbToolsException(SR.UnknownProvider);
			}
		}

		public int Add(DatabaseProvider provider)
		{
			return List.Add(provider);
		}

		public IDatabaseProvider GetProvider(Guid providerId)
		{
			foreach (IDatabaseProvider provider in List)
			{
				if (provider.Guid.Equals(providerId))
					return provider;
			}
			return null;
		}

		#endregion

		protected virtual DatabaseProvider CreateProvider(Guid providerId, Guid moduleId)
		{
			return new DatabaseProvider(providerId, moduleId);
		}

		public void LoadProviders()
		{
			int trid = Utils.Tracer.Enter("LoadProviders");
			RegistryKey rk = Registry.LocalMachine.OpenSubKey((string)ServiceManager.Globals[Utils.ConfigRes.ProvidersKey]);

			if (rk != null)
			{
				try
				{
					string[] subkeyNames = rk.GetSubKeyNames();
					foreach (string keyName in subkeyNames)
					{
						try
						{
							// A subkey whose name is not a GUID throws here and is only traced by
							// the catch below. The same GUID serves as both provider id and module
							// id.
							Guid moduleGuid = new Guid(keyName);
						  
							RegistryKey provKey = rk.OpenSubKey(keyName);
							if (provKey != null)
							{
								DatabaseProvider p = CreateProvider(moduleGuid, moduleGuid);

								ModuleInfo info = new ModuleInfo();
								info.Id = p.ModuleId;
								info.AssemblyFile = (string) provKey.GetValue("Assembly", "");
								info.ClassName = (string) provKey.GetValue("ClassName", "");
								p.DisplayName = (string) provKey.GetValue("DisplayName", "");
								// Entries with an empty DisplayName or CommandGroup are skipped:
								// they are neither listed nor registered as modules.
								if (Utils.MiscUtils.IsEmpty(p.DisplayName))
									continue;
								info.Name = p.DisplayName;
								info.LoadBehaviour = 0;
								info.CommandGroup = (string) provKey.GetValue("CommandGroup", "");
								if (Utils.MiscUtils.IsEmpty(info.CommandGroup))
									continue;
								List.Add(p);
								(ServiceManager.Modules as ModuleManager).RegisterModule(info, null);

								provKey.Close();
							}
						}
						catch (Exception e)
						{
							// One bad entry is traced and the loop carries on with the next
							// subkey.
							Utils.Tracer.WriteException(e);
						}
					}
				}
				finally
				{
					rk.Close();
				}
			}
			Utils.Tracer.Leave(trid);
		}
	}
}
