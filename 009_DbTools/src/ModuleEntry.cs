#region Using directives

using JallaRel.DbTools;

#endregion

/// <summary>
/// Module information descriptior.
/// </summary>
internal class ModuleEntry
{

    #region Fields

    /// <summary>
    /// Pairs the descriptor of a module with the loaded module object; both are settable after
    /// construction.
    /// </summary>
    private ModuleInfo moduleInfo;
    private IModule module;

    #endregion

    /// <summary>
    /// Constructor of module entry.
    /// </summary>
    /// <param name="moduleInfo">Module info of module.</param>
    /// <param name="module">Module object.</param>
    public ModuleEntry(ModuleInfo moduleInfo, IModule module)
    {
        this.moduleInfo = moduleInfo;
        this.module = module;
    }

    #region Properties

    /// <summary>
    /// Gets or sets module info of module.
    /// </summary>
    public ModuleInfo ModuleInfo
    {
        get { return moduleInfo; }
        set { moduleInfo = value; }
    }

    /// <summary>
    /// Gets or sets module object.
    /// </summary>
    public IModule Module
    {
        get { return module; }
        set { module = value; }
    }

    #endregion

}
