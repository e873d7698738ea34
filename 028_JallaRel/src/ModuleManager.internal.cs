/*
 * Mutable record of a module's ModuleInfo and its instance, which is null until the module manager
 * loads one. It also exposes the ModuleInfo through IModuleInfo, where AssemblyName maps to
 * AssemblyFile.
 */
using JallaRel.DbTools;

internal class ModuleEntry : IModuleInfo
{
    #region Fields
    private ModuleInfo _moduleInfo;
    private IModule _module;
    #endregion
    #region Constructors and Destructors
    public ModuleEntry(ModuleInfo moduleInfo,IModule module)
    {
	    _moduleInfo = moduleInfo;
	    _module = module;
    }
    #endregion
    #region Accessors
    public ModuleInfo GetInfo()
    {
	    return _moduleInfo;
    }

    public void SetInfo(ModuleInfo value)
    {
	    _moduleInfo = value;
    }

    public IModule GetModule()
    {
        return _module;
    }

    public void SetModule(IModule value)
    {
        _module = value;
    }
    #endregion
    #region IModuleInfo
    /// <summary>
    /// These explicit members are reachable only through an IModuleInfo reference. Each one reads
    /// the current _moduleInfo, so SetInfo changes what they return.
    /// </summary>
    System.Guid IModuleInfo.Id { get { return _moduleInfo.Id; } }
    string IModuleInfo.Name { get { return _moduleInfo.Name; } }
    string IModuleInfo.Description { get { return _moduleInfo.Description; } }
    string IModuleInfo.AssemblyName { get { return _moduleInfo.AssemblyFile; } }
    #endregion
}
