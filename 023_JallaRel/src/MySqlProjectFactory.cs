/*
 * Builds the MySQL flavour of the project factory on top of ProjectFactoryBase. It supplies the
 * provider GUID and a display name and file extension that are read from the package's string
 * resources on first use and cached. It creates MySqlProject instances that share the factory's
 * service provider.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools.MySql;

[Guid("DD36D964-F183-4927-A747-45F9DB4ECE02")]
public partial class MySqlProjectFactory : ProjectFactoryBase
{
    public MySqlProjectFactory(System.IServiceProvider serviceProvider)
    {
        // Empty marks a value not yet read. If the resource itself comes back empty, it is read
        // again on the next access.
        displayName = string.Empty;
        defaultExtension = string.Empty;
        this.serviceProvider = serviceProvider;
    }

    #region Overrides de ProjectFactoryBase

    public override Guid ProviderGuid
    {
        get { return typeof(MySqlProviderModule).GUID; }
    }

    public override string DisplayName
    {
        get
        {
            if (displayName == string.Empty)
            {
                displayName = DbToolsMySqlPackage.GetString(55);
            }
            return displayName;
        }
    }
    public override string DefaultExtension
    {
        get
        {
            if (defaultExtension == string.Empty)
            {
                // The resource holds the extension without its dot, so the dot is added here.
                defaultExtension = "." + DbToolsMySqlPackage.GetString(56);
            }
            return defaultExtension;
        }
    }
    #endregion
    /// <summary>
    /// Called by the base OpenProjectFile, which then sites the returned project.
    /// </summary>
    public override Project CreateProjectInstance(string fileName, bool openInPlace)
    {
        return new MySqlProject(serviceProvider, this, fileName, openInPlace);
    }
}
