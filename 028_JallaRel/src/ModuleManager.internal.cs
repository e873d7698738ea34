using JallaRel.DbTools;

/// <summary>
/// Pairs a module's info with its instance. The instance stays null until the module is loaded.
/// </summary>
internal class ModuleEntry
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
}
