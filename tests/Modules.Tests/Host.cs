using System;
using System.IO;
using System.Text;
using DotNetNuke.Framework.Providers;

namespace Modules.Tests
{
    /// <summary>
    /// Does the portal host's part: the "data" provider configuration pointing at the test server (MariaDB on loopback
    /// unless the environment says otherwise), and the modules' install scripts.
    /// </summary>
    internal static class Host
    {
        static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static readonly string ServerString = "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306")
            + ";Database=" + Env("MYSQL_DATABASE", "test") + ";";
        public static readonly string User = Env("MYSQL_USER", "test");
        public static readonly string Password = Env("MYSQL_PASSWORD", "test");
        public static readonly string ConnectionString = ServerString + "User Id=" + User + ";Password=" + Password + ";";
        public static readonly string DatabaseOwner = Env("MYSQL_DATABASE", "test") + ".";
        public const string ObjectQualifier = "dnn_";

        static Host()
        {
            ProviderConfiguration data = new ProviderConfiguration("JallaRelMySqlDataProvider");
            Provider provider = new Provider("JallaRelMySqlDataProvider");
            provider.Attributes["connectionString"] = ConnectionString;
            provider.Attributes["providerPath"] = "~/Providers/DataProviders/JallaRelMySqlDataProvider/";
            provider.Attributes["databaseOwner"] = DatabaseOwner;
            provider.Attributes["objectQualifier"] = ObjectQualifier;
            data.Providers.Add(provider.Name, provider);
            ProviderConfiguration.SetProviderConfiguration("data", data);
        }

        static readonly Random random = new Random();

        /// <summary>A module or portal id no earlier run has used.</summary>
        public static int NewId()
        {
            lock (random)
                return random.Next(1000000, int.MaxValue);
        }

        /// <summary>
        /// Runs a module's install script with its owner and qualifier filled in; DELIMITER lines change the statement end.
        /// </summary>
        public static void Install(string script)
        {
            string text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, script))
                .Replace("{databaseOwner}", DatabaseOwner).Replace("{objectQualifier}", ObjectQualifier);
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                string delimiter = ";";
                StringBuilder statement = new StringBuilder();
                foreach (string line in text.Split('\n'))
                {
                    string trimmed = line.Trim();
                    if (trimmed.StartsWith("DELIMITER "))
                    {
                        delimiter = trimmed.Substring(10).Trim();
                        continue;
                    }
                    if (trimmed.StartsWith("--"))
                        continue;
                    statement.AppendLine(line);
                    if (trimmed.EndsWith(delimiter))
                    {
                        string sql = statement.ToString().Trim();
                        new MySqlCommand(sql.Substring(0, sql.Length - delimiter.Length), connection).ExecuteNonQuery();
                        statement.Length = 0;
                    }
                }
            }
        }

        public static void Run(string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                MySqlCommand command = new MySqlCommand(sql, connection);
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.Add("p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }
    }
}
