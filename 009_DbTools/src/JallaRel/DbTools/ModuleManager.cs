/*
 * Keeps module registrations in the collection's inner list as ModuleEntry records, each holding a
 * module's info and, once loaded, its instance, and finds them by id through a linear scan.
 * Registering a module also registers its command group with the command service under the
 * module's id. LoadModule creates an instance on first demand through reflection and attaches it.
 * UnloadModule detaches the instance and drops the record.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Implements IModuleManager
	/// </summary>
	
	public class ModuleManager : CollectionBase, IModuleManager
	{
		#region Constructors
		
		public ModuleManager()
		{
		}

		#endregion
		
		#region Methods

		/// <summary>
		/// A duplicate id throws. The entry is added before the command group is registered, so a
		/// failure there leaves the module entry in place.
		/// </summary>
		public void RegisterModule(ModuleInfo moduleInfo, IModule module)
		{
			ModuleEntry record = FindRecord(moduleInfo.Id);
			if (record != null)
			{
				throw new InvalidOperationException(string.Format("Module \"{0}\" is already registered.", moduleInfo.Name));
			}
			
			InnerList.Add(new ModuleEntry(moduleInfo, module));
			ServiceManager.Commands.RegisterCommandGroup(moduleInfo.CommandGroup, moduleInfo.Id);
		}
		
		private ModuleEntry FindRecord(Guid moduleID)
		{
			foreach (ModuleEntry r in InnerList)
			{
				if (r.GetInfo().Id == moduleID) return r;
			}

			return null;
		}
		
		#endregion

		#region IModuleManager Members

		public IModule this[Guid moduleId]
		{
			get
			{
				IModule module = null;
				
				ModuleEntry r = FindRecord(moduleId);
				if (r != null)
				{
					module = r.GetModule();
				}
				
				return module;
			}
			// An unregistered id registers the given instance. A registered id accepts an instance
			// only when none is loaded yet and the ids match. Neither path calls SetupUI or
			// Attach.
			set
			{
				if (value == null)
				{
					throw new ArgumentException("Module instance cannot be null.");
				}
				
				ModuleEntry r = FindRecord(moduleId);
				
				if (r == null)
				{
					RegisterModule(value.Info, value);
				}
				else
				{
					if (r.GetModule() != null)
					{
						throw new ArgumentException("You cannot replace loaded module instance.");
					}
					
					if (value.Info.Id != moduleId)
					{
						throw new ArgumentException("You cannot set a module instance with different ID.");
					}
					
					r.SetInfo(value.Info);
					r.SetModule(value);
				}
			}
		}

		public ModuleInfo this[int index]
		{
			get
			{
				if (index < 0 || index >= Count)
				{
					throw new IndexOutOfRangeException();
				}
				
				return ((ModuleEntry)(this.InnerList[index])).GetInfo();
			}
		}
		
		/// <summary>
		/// Returns the cached instance if the module is loaded. Otherwise AssemblyFile is used as a
		/// path when such a file exists, and as an assembly name if not. The class is built through
		/// a public parameterless constructor or, failing that, through the first public static
		/// property whose getter returns that exact type.
		/// </summary>
		public IModule LoadModule(Guid moduleId)
		{
			ModuleEntry r = FindRecord(moduleId);
			
			if (r == null)
			{
				throw new ArgumentOutOfRangeException(string.Format("Unknown module \"{0}\".", moduleId));
			}
			
			if (r.GetModule() != null)
			{
				return r.GetModule();
			}
			
			IModule module = null;
			
			// try to load it now
			ModuleInfo mi = r.GetInfo();

			Assembly assm;
			if (System.IO.File.Exists(mi.AssemblyFile))
			{
				assm = Assembly.LoadFrom(mi.AssemblyFile);
			}
			else
			{
				assm = Assembly.Load(mi.AssemblyFile);
			}

			if (assm == null)
			{
				throw new DbToolsException(string.Format("Failed to load module {0}.", mi.Name));
			}
			
			Type t = assm.GetType(mi.ClassName);
			
			if (t != null)
			{
				ConstructorInfo constructor = t.GetConstructor(new Type[0]);
				if (constructor != null)
				{
					module = (IModule)constructor.Invoke(new object[0]);
				}
				else
				{
					foreach (PropertyInfo pi in t.GetProperties())
					{
						MethodInfo m = pi.GetGetMethod();
						
						if (m.IsPublic && m.IsStatic && m.ReturnType.Equals(t))
						{
							module = (IModule)m.Invoke(null, new object[0]);
							break;
						}
					}
				}
			}
			
			if (module == null)
			{
				throw new DbToolsException(string.Format("Failed to load module {0}.", mi.Name));
			}
			
			// The instance is recorded before SetupUI and Attach run, so it stays marked as loaded
			// even if either of them throws.
			r.SetModule(module);
			
			// Only modules set to load on startup get their UI set up and their services
			// published; every loaded module is attached.
			if (mi.LoadBehaviour == ModuleLoadBehaviour.OnStartup)
			{
				module.SetupUI();
				
				if (module is IModuleServiceProvider)
				{
					((IModuleServiceProvider)module).PublishServices();
				}
			}
			
			module.Attach();
			return module;
		}

		/// <summary>
		/// The record is removed entirely, so the id is no longer registered, but its command group
		/// stays with the command service. Unknown ids are ignored.
		/// </summary>
		public void UnloadModule(Guid moduleId)
		{
			ModuleEntry r = FindRecord(moduleId);

			if (r != null)
			{
				IModule m = r.GetModule();
				if (m != null)
				{
					m.Detach();
				}
							
				InnerList.Remove(r);
			}
		}

		public bool IsModuleLoaded(Guid moduleId)
		{
			ModuleEntry r = FindRecord(moduleId);
			return r != null && r.GetModule() != null;
		}

		public bool IsModuleRegistered(Guid moduleId)
		{
			return FindRecord(moduleId) != null;
		}

		public IModuleInfo GetModuleInfo(Guid moduleId)
		{
			ModuleEntry r = FindRecord(moduleId);
			return r == null ? null : r;
		}

		/// <summary>
		/// Ids come back in registration order.
		/// </summary>
		public ICollection GetModuleList()
		{
			ArrayList ids = new ArrayList();
			foreach (ModuleEntry r in InnerList)
				ids.Add(r.GetInfo().Id);
			return ids;
		}

		#endregion
	}
}
