/*
 * Supplies the Oracle-specific pieces that the shared connection factory base needs. A single
 * instance parses connection strings into Oracle options, turns those options into pool settings
 * when pooling is on, and builds internal connections and metadata factories from them. The casts
 * below assume the options passed in were made by CreateConnectionOptions.
 */
namespace JallaRel.Oracle
{
    internal class OracleConnectionFactory : JallaRel.Common.DbConnectionFactory
    {
        private static readonly OracleConnectionFactory instance;

        /// <summary>
        /// Runs once, before first use, so instance holds the only object of this type; the private
        /// constructor keeps anyone else from making another.
        /// </summary>
        static OracleConnectionFactory()
        {
            instance = new OracleConnectionFactory();
        }

        private OracleConnectionFactory()
        {
        }

        protected override JallaRel.Common.DbConnectionOptions CreateConnectionOptions(string connectionString, JallaRel.Common.DbConnectionOptions previous)
        {
            // The previous options are ignored, so each call parses the connection string afresh.
            return new OracleConnectionOptions(connectionString);
        }

        protected override JallaRel.Common.DbConnectionPoolOptions CreateConnectionPoolOptions(JallaRel.Common.DbConnectionOptions connectionOptions)
        {
            OracleConnectionOptions options = (OracleConnectionOptions)connectionOptions;
            // With pooling off, no pool settings are built and null is returned.
            if (options.Pooling)
            {
                return new JallaRel.Common.DbConnectionPoolOptions(false, options.MinPoolSize, options.MaxPoolSize, 30, options.ConnectionLifetime, false, true);
            }
            return null;
        }

        public override JallaRel.Common.DbProviderFactory ProviderFactory
        {
            get
            {
                return OracleProviderFactory.Instance;
            }
        }

        protected override JallaRel.Common.DbMetaDataFactory CreateMetaDataFactory(JallaRel.Common.DbConnectionInternal internalConnection)
        {
            // Metadata is chosen from the server version that the internal connection reports.
            return new OracleMetaDataFactory(internalConnection.ServerVersion, internalConnection.ServerVersionNormalized);
        }

        protected override JallaRel.Common.DbConnectionInternal CreateConnection(JallaRel.Common.DbConnectionOptions options, object poolGroupProviderInfo, JallaRel.Common.DbConnectionBase owningConnection)
        {
            return new OracleConnectionInternal((OracleConnectionOptions)options);
        }
    }
}
