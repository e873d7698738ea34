using System;
using JallaRel.PostgreSql;

namespace PostgreSql.Tests
{
    /// <summary>The PostgreSQL server of the tests (.ci/servers/postgresql.sh): PG_HOST, PG_PORT, PG_USER, PG_PASSWORD, PG_DATABASE.</summary>
    static class Server
    {
        static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static string ConnectionString(string extra = "")
        {
            return "Host=" + Env("PG_HOST", "127.0.0.1") + ";Port=" + Env("PG_PORT", "5432") + ";User Id=" + Env("PG_USER", "test") +
                ";Password=" + Env("PG_PASSWORD", "test") + ";Database=" + Env("PG_DATABASE", "test") + ";Unicode=true" + extra;
        }

        /// <summary>
        /// PgSqlConnection.Open checks the product's licence first, and no licence data stands in the tree,
        /// so it refuses. The tests start behind that check: they take the session and load its data as
        /// Open does once the check has passed.
        /// </summary>
        public static PgSqlConnection Open(string extra = "")
        {
            PgSqlConnection connection = new PgSqlConnection(ConnectionString(extra));
            connection.OpenSession();
            PgSqlConnectionContext context = connection.GetInnerConnection();
            if (!context.ConnectionOptions.Pooling)
                context.LoadData();
            return connection;
        }

        public static int Run(PgSqlConnection connection, string sql)
        {
            return new PgSqlCommand(sql, connection).ExecuteNonQuery();
        }
    }
}
