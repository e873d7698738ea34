// Stands in for Visual Studio's web-site project automation (VsWebSite.Interop): the object a web site project's
// EnvDTE.Project.Object is, and its assembly references. The IDE implements them; a plain host has none.
namespace VsWebSite
{
    /// <summary>A web site project, as its EnvDTE project's Object.</summary>
    public interface VSWebSite
    {
        AssemblyReferences References { get; }
    }

    /// <summary>The web site's assembly references.</summary>
    public interface AssemblyReferences
    {
        /// <summary>Adds a reference to the assembly of this full name, resolved from the global assembly cache.</summary>
        void AddFromGAC(string bstrAssemblyName);
    }
}
