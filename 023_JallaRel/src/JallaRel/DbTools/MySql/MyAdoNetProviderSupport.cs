/*
 * Adapts the application's MySQL handling to the MySql.Data ADO.NET provider. It rewrites the
 * internal connection string into provider keywords and builds CALL statements for
 * stored-procedure commands. It also creates parameters of the internal MySqlParameter type. One
 * instance is shared through the lazily created Instance.
 */
using System.Data;
using System.Text;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
    internal class MyAdoNetProviderSupport : AdoNetProviderSupport
    {
        static MyAdoNetProviderSupport? instance;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static MyAdoNetProviderSupport Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MyAdoNetProviderSupport();
                }
                return instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get an object. It sets the provider assembly
        /// name and type-name prefix fields inherited from AdoNetProviderSupport.
        /// </summary>
        private MyAdoNetProviderSupport()
        {
            assemblyName = "MySql.Data";
            namespascePrefix = "MySql.Data.MySqlClient.MySql";
        }

        /// <summary>
        /// Emits only non-empty values, each with a trailing ";". The port is written only when it
        /// differs from MySQL's default 3306. For example, host db1 with port 3307 and nothing else
        /// gives "Server=db1;Port=3307;".
        /// </summary>
        public override string ConvertConnectionString(string connectionString)
        {
            StringBuilder sb = new StringBuilder();
            JallaRel.MySql.MySqlConnectionStringBuilder builder = new JallaRel.MySql.MySqlConnectionStringBuilder(connectionString);
            if (!MiscUtils.IsEmpty(builder.Host))
            {
                sb.Append("Server=");
                sb.Append(QuoteValue(builder.Host));
                sb.Append(";");
            }
            if (!MiscUtils.IsEmpty(builder.Database))
            {
                sb.Append("Database=");
                sb.Append(QuoteValue(builder.Database));
                sb.Append(";");
            }
            if (!MiscUtils.IsEmpty(builder.UserId))
            {
                sb.Append("Uid=");
                sb.Append(QuoteValue(builder.UserId));
                sb.Append(";");
            }
            if (!MiscUtils.IsEmpty(builder.Password))
            {
                sb.Append("Password=");
                sb.Append(QuoteValue(builder.Password));
                sb.Append(";");
            }
            if (builder.Port != 3306)
            {
                sb.Append("Port=");
                sb.Append(builder.Port.ToString());
                sb.Append(";");
            }
            return sb.ToString();
        }

        public override string CreateProcCall(IDbCommand command)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("CALL ");
            sb.Append(command.CommandText);
            sb.Append('(');
            for (int i = 0; i < command.Parameters.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(((IDbDataParameter)command.Parameters[i]).ParameterName);
            }

            sb.Append(')');

            return sb.ToString();
        }

        protected override IDbDataParameter CreateParameter()
        {
            return new JallaRel.MySql.MySqlParameter();
        }

        /// <summary>
        /// Leaves a value as is unless it contains ; = ' or " or has leading or trailing
        /// whitespace. In that case it wraps the value in double quotes and doubles any inner
        /// double quote, so pa"ss becomes "pa""ss".
        /// </summary>
        private static string QuoteValue(string value)
        {
            if (value.IndexOfAny(new[] { ';', '=', '\'', '"' }) < 0 && value.Trim().Length == value.Length)
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
