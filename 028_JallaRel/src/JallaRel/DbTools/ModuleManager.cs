/*
 * Keeps a registry of entries, each pairing a module's ModuleInfo with an instance that may not
 * exist yet, and finds them by Guid. Registering rejects an Id that is already present and
 * registers the module's command group. LoadModule builds the instance on demand through
 * reflection and caches it on the entry. Modules marked OnStartup get their UI set up and their
 * services published before Attach. UnloadModule detaches the instance and drops the entry.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Internal implementation of IModuleManager interface.
	/// </summary>
	public class ModuleManager:CollectionBase,IModuleManager
	{
		public ModuleManager()
		{
		}

		public void RegisterModule(ModuleInfo moduleInfo, IModule module)
		{
			// Duplicates are detected by Id, while the error message shows the Name.
			ModuleEntry info = GetModuleInfo(moduleInfo.Id);
			if (info != null)
				throw new InvalidOperationException(String.Format("Module \"{0}\" is already registered.",moduleInfo.Name));
			InnerList.Add(new ModuleEntry(moduleInfo,module));
			ServiceManager.Commands.RegisterCommandGroup(moduleInfo.CommandGroup,moduleInfo.Id);
		}

		#region IModuleManager

		/// <summary>
		/// Linear scan over the entries; returns null when no entry has the Id.
		/// </summary>
		private ModuleEntry GetModuleInfo(Guid moduleId)
		{
			ModuleEntry result = null;
			foreach (ModuleEntry info in InnerList)
				if (info.GetInfo().Id == moduleId)
				{
					result = info;
					break;
				}
			return result;
		}
		
		public IModule this[Guid moduleId]
		{
			get
			{
				IModule result = null;
				ModuleEntry info = GetModuleInfo(moduleId);
				if (info != null)
					result = info.GetModule();
				return result;
			}
			set
			{
				if (value == null)
					throw new ArgumentException("Module instance cannot be null.");
				ModuleEntry info = GetModuleInfo(moduleId);
				if (info == null)
				{
					// An unknown key registers the module under value.Info.Id, so the Id the
					// module carries is the one that ends up in the list.
					RegisterModule(value.Info,value);
				}
				else
				{
					// An entry registered without an instance can receive one exactly once, and
					// only if the instance's own Id matches the key.
					if (info.GetModule() != null)
						throw new ArgumentException("You cannot replace loaded module instance.");
					if (value.Info.Id != moduleId)
						throw new ArgumentException("You cannot set a module instance with different ID.");
					info.SetInfo(value.Info);
					info.SetModule(value);
				}
			}
		}

		public ModuleInfo this[int index]
		{
			get
			{
				// Bounds are checked explicitly, so a bad index raises IndexOutOfRangeException.
				if (index<0 || index>=Count)
					throw new IndexOutOfRangeException();
				return ((ModuleEntry)InnerList[index]).GetInfo();
			}
		}

		public IModule LoadModule(Guid moduleId)
		{
			ModuleEntry info = GetModuleInfo(moduleId);
			if (info==null)
				throw new ArgumentOutOfRangeException(String.Format("Unknown module \"{0}\".",moduleId));
			// An already loaded module is returned as is, so Attach and SetupUI are not run a
			// second time.
			if (info.GetModule() != null)
				return info.GetModule();

			IModule result = null;
			ModuleInfo moduleInfo = info.GetInfo();
			Assembly moduleAssembly = Assembly.Load(moduleInfo.AssemblyFile);
            if (moduleAssembly == null)
                throw new DbToolsException(String.Format("Failed to load module {0}.",moduleInfo.Name));
			Type moduleClassType = moduleAssembly.GetType(moduleInfo.ClassName);
            if (moduleClassType != null)
			{
				// The class's parameterless constructor is tried first.
				ConstructorInfo moduleClassConstructorInfo = moduleClassType.GetConstructor(new Type[0]);
				if (moduleClassConstructorInfo != null) {
					result = (IModule)moduleClassConstructorInfo.Invoke(new object[0]);
				} else {
					// Without such a constructor, the first public static property whose getter
					// returns the module class supplies the instance.
					foreach(PropertyInfo propertyInfo in moduleClassType.GetProperties()) {
						MethodInfo project = propertyInfo.GetGetMethod();
						if (project.IsPublic && project.IsStatic && project.ReturnType.Equals(moduleClassType)) {
							result = (IModule)project.Invoke(null,new object[0]);
							break;
						}
					}
				}
			}
            // Reached with a null result when the class is missing or neither creation route
            // applies.
            if (result == null)
                throw new DbToolsException(String.Format("Failed to load module {0}.",moduleInfo.Name));
			// The instance is cached before SetupUI and Attach run, so the entry keeps it even if
			// either of those throws.
			info.SetModule(result);
			if (moduleInfo.LoadBehaviour == ModuleLoadBehaviour.OnStartup)
			{
				result.SetupUI();
				if (result is IModuleServiceProvider)
					((IModuleServiceProvider)result).PublishServices();
			}
			result.Attach();
			return result;
		}

		public void UnloadModule(Guid moduleId)
		{
			ModuleEntry info = GetModuleInfo(moduleId);
			if (info!=null)
			{
				IModule module = info.GetModule();
				if (module!=null)
					module.Detach();
				// The whole entry is removed, so a later LoadModule with this Id throws
				// ArgumentOutOfRangeException until the module is registered again.
				InnerList.Remove(info);
			}
		}
		#endregion
	}
}
