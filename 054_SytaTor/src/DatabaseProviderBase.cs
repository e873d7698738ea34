/*
 * Wraps one database provider whose object factory is loaded lazily from a module by id, and hands
 * out objects through that factory. CreateObject calls Initialize when it needs to. Initialize
 * loads the module once and records any failure in loadError, which ThrowLoadError turns into
 * exceptions on later calls.
 */
using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

#region DatabaseProviderBase class

internal class DatabaseProviderBase: IDatabaseProvider
{
    protected Guid providerGuid;
    protected Guid providerModuleId;
    protected IDatabaseProviderObjectFactory objectFactory = null;
    protected string name = "";
    protected Exception loadError = null;
    
    public DatabaseProviderBase(Guid guid, Guid moduleId, string name)
    {
        this.providerGuid = guid;
        this.providerModuleId = moduleId;
        this.name = name;
    }

    public string DisplayName
    {
        get { return name; }
    }
    public void SetDisplayName(string displayName)
    {
        this.name = displayName;
    }

    public IDatabaseProviderObjectFactory GetObjectFactory()
    {
        return objectFactory;
    }

    public Guid Guid
    {
        get { return providerGuid; }
    }

    public Guid ModuleId
    {
        get { return providerModuleId; }
    }

    /// <summary>
    /// True until a load has failed. loadError is never cleared here, so after any failure this
    /// stays false.
    /// </summary>
    internal bool IsLoaded()
    {
        return loadError == null;
    }

    public object CreateObject(string objectType)
    {
        // Initialize runs when no factory exists yet, and also on every request other than
        // "Factory" or "ProductInfo", so a stored load error comes back on those requests.
        if (objectFactory == null || (objectType != "Factory" && objectType != "ProductInfo"))
            Initialize();

        if (objectType == "Factory")
            return objectFactory;

        if (objectFactory == null)
            return null;

        return objectFactory.CreateObject(objectType);
    }

    public virtual void Initialize()
    {
        // In this IDE type no module is loaded, so objectFactory stays null. CreateObject then
        // returns null for every request, "Factory" included.
        if (ServiceManager.Shell.IdeType == "VS")
            return;

        ThrowLoadError(false);

        if (objectFactory == null)
        {
            try
            {
                objectFactory = (IDatabaseProviderObjectFactory)(ServiceManager.Modules as ModuleManager).LoadModule(providerModuleId);
            }
            catch (Exception exc) 
            {
                loadError = exc;
                ThrowLoadError(true);
                throw;
            }
        }
    }

    /// <summary>
    /// With all false, only a non-abort error is thrown, wrapped with the display name. An
    /// OperationAbortedException is rethrown as is only when all is true, so after an aborted load
    /// the next Initialize tries the module again.
    /// </summary>
    protected void ThrowLoadError(bool all)
    {
        if (loadError is OperationAbortedException && all)
            throw loadError;

        if (loadError != null && !(loadError is OperationAbortedException))
            throw new DbToolsException(string.Format("Failed to load database provider for {0}.", DisplayName), loadError);
    }
}

#endregion
