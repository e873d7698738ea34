using System;
using System.Reflection;

using Devart.SytaTor;
using Devart.SytaTor.Utils;

/// <summary>
/// ModuleRecord class is used internally for storing information about a module.
/// </summary>
internal sealed class ModuleRecord : IModuleInfo
{
	public Guid moduleId = Guid.Empty;
	private string name = null;
	private string assemblyName = null;
	private string location = null;
	public string displayName = null;
	public string descriptionResourceName = null;
	private string description = null;
	public int state = 0;
	public bool isEnabled = false;
	public IModule module = null;
	public Assembly assembly = null;
	public bool isFaulted = false;
	public bool isInitialized = false;
	public Exception loadException = null;

	public ModuleRecord(Guid moduleId)
	{
		this.moduleId = moduleId;
	}

	#region IModuleInfo Members

	/// <summary>
	/// A GUID identifier of the module
	/// </summary>
	public Guid Id
	{
		get
		{
			return this.moduleId;
		}
	}

	/// <summary>
	/// Gets the name of the module.
	/// </summary>
	public string Name
	{
		get
		{
			return this.name;
		}
	}

	public void SetName(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// Gets the text description of the module.
	/// </summary>
	public string Description
	{
		get
		{
			// The description is loaded lazily and cached once it is non-null. With no resource
			// name the result is always null. If the assembly fails to load, null is returned and
			// the next call tries again.
			if (this.description == null)
			{
				if (string.IsNullOrEmpty(this.descriptionResourceName))
				{
					return null;
				}

				((ModuleManager)ServiceManager.Modules).LoadAssembly(this);

				if (this.assembly != null)
					this.description = MiscUtils.GetStringResource(this.assemblyName, this.descriptionResourceName);
			}
			return this.description;
		}
	}

	public string AssemblyName
	{
		get
		{
			return this.assemblyName;
		}
	}

	public void SetAssemblyName(string assemblyName)
	{
		this.assemblyName = assemblyName;
	}

	public string GetLocation()
	{
		return this.location;
	}

	public void SetLocation(string location)
	{
		this.location = location;
	}

	#endregion
}
