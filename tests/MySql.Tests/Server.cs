using System;
using JallaRel.MySql;

namespace MySql.Tests
{
    /// <summary>The test server (MariaDB on loopback unless the environment says otherwise).</summary>
    internal static class Server
    {
        static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static readonly string Host = Env("MYSQL_HOST", "127.0.0.1");
        public static readonly string Port = Env("MYSQL_PORT", "3306");
        public static readonly string User = Env("MYSQL_USER", "test");
        public static readonly string Password = Env("MYSQL_PASSWORD", "test");
        public static readonly string Database = Env("MYSQL_DATABASE", "test");

        public static string ConnectionString(string extra = "")
        {
            return "Host=" + Host + ";Port=" + Port + ";User Id=" + User + ";Password=" + Password + ";Database=" + Database + ";" + extra;
        }

        public static MySqlConnection Open(string extra = "")
        {
            MySqlConnection connection = new MySqlConnection(ConnectionString(extra));
            connection.Open();
            return connection;
        }

        public static void Run(MySqlConnection connection, string sql)
        {
            new MySqlCommand(sql, connection).ExecuteNonQuery();
        }
    }
}
