/*
 * Creates database providers as loaders bound to one shared package.
 */
using System;
using JallaRel.DbTools.Vs;

internal class PackageProviderFactory : DatabaseProviderCollection
{
    private DbToolsPackage _package;

    public PackageProviderFactory(DbToolsPackage package)
    {
        _package = package;
    }

    protected override PackageBase CreateProvider(Guid providerId, Guid moduleId)
    {
        // Each call makes a new loader that shares the package given to the constructor.
        return new DatabaseProviderLoader(_package, providerId, moduleId);
    }
}
