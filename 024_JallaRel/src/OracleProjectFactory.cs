using System;
using System.Runtime.InteropServices;
using JallaRel.DbTools;

/// <summary>
/// Project factory of Oracle connection projects.
/// </summary>
[Guid("CC3EE7D7-6ECC-4941-8CAB-F9C27E436506")]
public partial class OracleProjectFactory : ProjectFactoryBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OracleProjectFactory"/> class.
    /// </summary>
    public OracleProjectFactory(IServiceProvider pkg)
    {
        // Empty strings mark the values as not yet loaded, for the lazy getters below.
        fileExtension = string.Empty;
        projectFilter = string.Empty;
        serviceProvider = pkg;
    }

    /// <summary>
    /// Gets the unique ClassID of this project type.
    /// </summary>
    /// <value>The class ID.</value>
    public override Guid FactoryId
    {
        // Taken from the Guid attribute on the runtime type.
        get { return this.GetType().GUID; }
    }
    /// <summary>
    /// Instantiates a new project.
    /// </summary>
    /// <param name="projectFilePath">Path to the existing connection file.</param>
    /// <param name="load">if set to <c>true</c> [load].</param>
    /// <returns>Instance of the project.</returns>
    public override FactoryProject CreateProjectNode(String projectFilePath, bool load)
    {
        // load is forwarded unchanged: false for a fresh copy, true for an opened file.
        return new global::OracleProject(serviceProvider, this, projectFilePath, load);
    }
    /// <summary>
    /// Gets the project provider factory GUID.
    /// </summary>
    /// <value>The project provider class ID.</value>
    public override Guid ProviderGuid
    {
        get
        {
            return typeof(JallaRel.DbTools.Oracle.OracleProviderObjectFactory).GUID;
        }
    }
    /// <summary>
    /// Gets the file extension.
    /// </summary>
    /// <value>The file extension.</value>
    public override string ProjectExtension
    {
        get {
            if (fileExtension == string.Empty)
            {
                // Read from the resource on first use only. If the resource is empty, it is read
                // again on every call.
                fileExtension = JallaRel.DbTools.Oracle.DbToolsOraclePackage.GetResourceString(55);
            }
            return fileExtension;
        }
    }
    /// <summary>
    /// Gets the project filter string.
    /// </summary>
    /// <value>The project filter.</value>
    public override string ProjectSuffix
    {
        get
        {
            if (projectFilter == string.Empty)
            {
                // The resource value gets a leading dot, e.g. "x" becomes ".x".
                projectFilter = string.Concat(".", JallaRel.DbTools.Oracle.DbToolsOraclePackage.GetResourceString(56));
            }
            return projectFilter;
        }
    }
}
