/*
 * Adapts the ODP.NET provider to the library's ADO.NET provider layer. One shared instance,
 * created lazily and tied to OracleProviderModule, supplies the library's own OracleParameter
 * objects. It also rewrites a library connection string into ODP.NET keywords and wraps a
 * stored-procedure call in an anonymous PL/SQL block.
 */
namespace JallaRel.DbTools.Oracle
{
    using JallaRel.DbTools;
    using JallaRel.DbTools.Utils;
    using JallaRel.Oracle;
    using System.Data;
    using System.Text;

    internal class OdpNetSupport : AdoNetProviderSupport
    {
        private static OdpNetSupport instance = null;

        public static OdpNetSupport Instance
        {
            get
            {
                // The instance is built on first access, and its Factory is assigned once here, so
                // later reads return the same object with the same factory.
                if (instance == null)
                {
                    instance = new OdpNetSupport();
                    instance.Factory = OracleProviderModule.Instance;
                }
                return instance;
            }
        }

        /// <summary>
        /// The constructor is private, so Instance is the only way to get an object; both values go
        /// into fields inherited from AdoNetProviderSupport.
        /// </summary>
        private OdpNetSupport()
        {
            this.assemblyName = "Oracle.DataAccess";
            this.namespascePrefix = "Oracle.DataAccess.Client.Oracle";
        }

        protected override IDbDataParameter CreateParameter() => 
            new JallaRel.Oracle.OracleParameter();

        /// <summary>
        /// Parses the input with the library's OracleConnectionStringBuilder and emits only
        /// settings that carry information. Empty Server, UserId and Password are skipped, and the
        /// numeric and pooling values are written only when they differ from 0, 15, 100, 1 and true
        /// respectively. For example, Server orcl, user app and timeout 30, with everything else
        /// unchanged, give "Data Source=orcl;User ID=app;Connection Timeout=30;".
        /// </summary>
        public override string ConvertConnectionString(string connectionString)
        {
            StringBuilder builder = new StringBuilder();
            JallaRel.Oracle.OracleConnectionStringBuilder builder2 = new JallaRel.Oracle.OracleConnectionStringBuilder(connectionString);
            if (!MiscUtils.IsEmpty(builder2.Server))
            {
                builder.Append("Data Source=");
                builder.Append(builder2.Server);
                builder.Append(";");
            }
            if (!MiscUtils.IsEmpty(builder2.UserId))
            {
                builder.Append("User ID=");
                builder.Append(builder2.UserId);
                builder.Append(";");
            }
            if (!MiscUtils.IsEmpty(builder2.Password))
            {
                builder.Append("Password=");
                builder.Append(builder2.Password);
                builder.Append(";");
            }
            if (builder2.ConnectionLifetime != 0)
            {
                builder.Append("Connection Lifetime=");
                builder.Append(builder2.ConnectionLifetime.ToString());
                builder.Append(";");
            }
            if (builder2.ConnectionTimeout != 15)
            {
                builder.Append("Connection Timeout=");
                builder.Append(builder2.ConnectionTimeout.ToString());
                builder.Append(";");
            }
            if (builder2.MaxPoolSize != 100)
            {
                builder.Append("Max Pool Size=");
                builder.Append(builder2.MaxPoolSize.ToString());
                builder.Append(";");
            }
            if (builder2.MinPoolSize != 1)
            {
                builder.Append("Min Pool Size=");
                builder.Append(builder2.MinPoolSize.ToString());
                builder.Append(";");
            }
            if (!builder2.Pooling)
            {
                builder.Append("Pooling=false;");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Calls CommandText with each parameter's name in collection order, separated by commas.
        /// Names are inserted verbatim, so they must already carry any bind prefix the block needs.
        /// For pkg.run with parameters :a and :b the result is "DECLARE\nBEGIN\npkg.run(:a,
        /// :b);\nend;", and with no parameters it calls pkg.run().
        /// </summary>
        public override string CreateProcCall(IDbCommand command)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("DECLARE\nBEGIN\n");
            builder.Append(command.CommandText);
            builder.Append('(');
            for (int i = 0; i < command.Parameters.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(", ");
                }
                builder.Append(((IDataParameter) command.Parameters[i]).ParameterName);
            }
            builder.Append(");\nend;");
            return builder.ToString();
        }
    }
}
