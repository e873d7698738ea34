// Written from its callers (the project factories and wizards, 028's provider loader) and its implementer
// VsDatabasePackage: a provider package that reports its load error.
namespace JallaRel.DbTools.Vs
{
    public interface IVsDatabasePackage
    {
        /// <summary>True when the package failed to load (the error is shown, or was just shown).</summary>
        bool ShowLoadError(bool forceShow);
    }
}
