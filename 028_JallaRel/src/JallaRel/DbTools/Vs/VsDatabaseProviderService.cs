/*
 * Reuses the registry loading of DatabaseProviderService but makes each provider a
 * VsDatabaseProvider tied to the package.
 */
using System;

namespace JallaRel.DbTools.Vs
{
	internal class VsDatabaseProviderService : DatabaseProviderService
	{
		DbToolsPackage package;

		public VsDatabaseProviderService(DbToolsPackage package)
		{
			this.package = package;
		}

		protected override DatabaseProvider CreateProvider(Guid providerId, Guid moduleId)
		{
			return new VsDatabaseProvider(package, providerId, moduleId);
		}
	}
}
