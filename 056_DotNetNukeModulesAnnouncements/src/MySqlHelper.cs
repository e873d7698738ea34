using System;
using System.Data;

using DotNetNuke.Framework.Providers;

namespace JallaRel.MySql.DNN.DataProvider
{
    /// <summary>
    /// Settings and stored procedure calls shared by the DotNetNuke module data providers on MySQL (056-059).
    /// Each call opens its own connection and binds the procedure's arguments by position.
    /// </summary>
    public class MySqlHelper
    {
        private const string ProviderType = "data";

        /// <summary>
        /// Fills the settings from the default provider of the portal's "data" provider configuration. The owner
        /// and qualifier are taken as written there (e.g. "test." and "dnn_"); an owner left unset keeps its value.
        /// </summary>
        public static void InitModule(ref ProviderConfiguration providerConfiguration, ref string connectionString, ref string providerPath, ref string databaseOwner, ref string objectQualifier)
        {
            providerConfiguration = ProviderConfiguration.GetProviderConfiguration(ProviderType);
            Provider provider = (Provider)providerConfiguration.Providers[providerConfiguration.DefaultProvider];
            connectionString = provider.Attributes["connectionString"];
            providerPath = provider.Attributes["providerPath"];
            databaseOwner = provider.Attributes["databaseOwner"] ?? databaseOwner ?? "";
            objectQualifier = provider.Attributes["objectQualifier"] ?? "";
        }

        public static int ExecuteNonQuery(string connectionString, string procedureName, params object[] parameterValues)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                return CreateCommand(connection, procedureName, parameterValues).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The first column of the first row the procedure selects, e.g. the id of a new item.
        /// </summary>
        public static object ExecuteScalar(string connectionString, string procedureName, params object[] parameterValues)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                return CreateCommand(connection, procedureName, parameterValues).ExecuteScalar();
            }
        }

        /// <summary>
        /// The reader owns its connection: closing the reader closes it.
        /// </summary>
        public static IDataReader ExecuteReader(string connectionString, string procedureName, params object[] parameterValues)
        {
            MySqlConnection connection = new MySqlConnection(connectionString);
            connection.Open();
            try
            {
                return CreateCommand(connection, procedureName, parameterValues).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Close();
                throw;
            }
        }

        /// <summary>
        /// A CALL of the procedure with one input parameter per value, in the order given.
        /// </summary>
        private static MySqlCommand CreateCommand(MySqlConnection connection, string procedureName, object[] parameterValues)
        {
            MySqlCommand command = new MySqlCommand(procedureName, connection);
            command.CommandType = CommandType.StoredProcedure;
            for (int i = 0; i < parameterValues.Length; i++)
                command.Parameters.Add("p" + i, parameterValues[i]);
            return command;
        }
    }
}
