using System.Data;
using System.IO;

namespace JallaRel.Common
{
    /// <summary>
    /// Simple interface for factory to retrieve a metadata collection
    /// </summary>
    internal class DbMetaDataFactory
    {
        /// <summary>
        /// The arguments are not kept.
        /// </summary>
        public DbMetaDataFactory(Stream xmlStream, string serverVersion, string normalizedServerVersion)
        { }

        /// <summary>
        /// Subclasses override this; the base returns null for every collection.
        /// </summary>
        public virtual DataTable GetSchema(System.Data.Common.DbConnection connection, DbConnectionInternal internalConnection, string collectionName, string[] restrictions)
        {
            return null;
        }
    }
}
