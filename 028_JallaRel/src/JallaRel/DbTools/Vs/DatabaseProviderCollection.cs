/*
 * Keeps the list of database providers read from the registry and resolves one from an int
 * position, a Guid, or a string holding either a GUID or a display name. LoadProviders fills the
 * list from the subkeys of a machine-wide registry key, builds each entry through the overridable
 * CreateProvider and registers a matching module. Lookups see only what LoadProviders or
 * AddProvider has put in the list.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

#pragma warning disable

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// Provides a way to access data providers. Internal use only.
	/// </summary>
	class DatabaseProviderCollection : CollectionBase, IDatabaseProviderService
	{
		#region Container properties

		/// <summary>
		/// An int is a list position, a Guid or GUID-formatted string is matched by
		/// FindProviderById, and any other string is compared with display names ignoring case. A
		/// null index throws NullReferenceException at GetType, and an unmatched or other-typed
		/// index throws DbToolsException.
		/// </summary>
		public IDatabaseProvider this[object index] {
			get
			{
				if (index.GetType() == typeof(int))
					return (IDatabaseProvider)List[(int)index];

				if (index.GetType() == typeof(Guid))
				{
					IDatabaseProvider provider = FindProviderById((Guid)index);
					if (provider != null)
						return provider;
				}
				else if (index.GetType() == typeof(string))
				{
					string id = (string)index;
					try
					{
						// A string that parses as a GUID but matches no provider goes straight to
						// the throw; the display-name search runs only when parsing fails.
						Guid providerId = new Guid(id);
						IDatabaseProvider provider = FindProviderById(providerId);
						if (provider != null)
							return provider;
					}
					catch (FormatException)
					{
						foreach (IDatabaseProvider provider in List)
							if (provider.DisplayName.Length > 0 && provider.DisplayName.ToLower() == id.ToLower())
								return provider;
					}
				}

				throw new DbToolsException(ButtonCaptions.InvalidProviderRequest());
			}
		}

		#endregion

		/// <summary>
		/// Add database provider.
		/// </summary>
		/// <param name="provider"> Provider to be added.</param>
		public int AddProvider(PackageBase provider)
		{
			return List.Add(provider);
		}

		public IDatabaseProvider FindProviderById(Guid providerId)
		{
			foreach (IDatabaseProvider provider in List)
				if (provider.Guid.Equals(providerId))
					return provider;

			return null;
		}

		protected virtual PackageBase CreateProvider(Guid providerId, Guid moduleId)
		{
			return new PackageBase(providerId, moduleId);
		}

		public void LoadProviders()
		{
			int p_handle = Tracer.Enter("LoadProviders");

			RegistryKey providersKey = Registry.LocalMachine.OpenSubKey((string)(object)ServiceManager.Globals[ConfigRes.ProvidersKey]);
			if (providersKey != null)
			{
				try
				{
					string[] keys = providersKey.GetSubKeyNames();

					foreach (string key in keys)
					{
						try
						{
							Guid guid = new Guid(key);
							RegistryKey providerKey = providersKey.OpenSubKey(key);

							if (providerKey != null)
							{
								// Both ids come from the subkey name, so the module registered
								// below shares the provider's GUID.
								PackageBase provider = CreateProvider(guid, guid);

								ModuleInfo mod = new ModuleInfo();
								mod.Id = provider.ModuleId;
								mod.AssemblyFile = (string)providerKey.GetValue("Assembly", "");
								mod.ClassName = (string)providerKey.GetValue("ClassName", "");

								provider.SetDisplayName((string)providerKey.GetValue("DisplayName", ""));
								// Entries without a DisplayName or CommandGroup are skipped and
								// are neither listed nor registered.
								if (MiscUtils.IsEmpty(provider.DisplayName))
									continue;

								mod.Name = provider.DisplayName;
								mod.LoadBehaviour = LoadBehaviour.Static;
								mod.CommandGroup = (string)providerKey.GetValue("CommandGroup", "");
								if (MiscUtils.IsEmpty(mod.CommandGroup))
									continue;

								List.Add(provider);

								(ServiceManager.Modules as ModuleManager).RegisterModule(mod, null);

								providerKey.Close();
							}
						}
						catch (Exception e)
						{
							// A bad subkey, such as a name that isn't a GUID, is traced and
							// skipped so the remaining providers still load.
							Tracer.WriteException(e);
						}
					}
				}
				finally
				{
					providersKey.Close();
				}
			}

			Tracer.Leave(p_handle);
		}

	}
}
