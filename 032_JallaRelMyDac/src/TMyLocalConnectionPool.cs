/*
 * Builds pooled MySQL connections. CreateNewConnector copies the pool's parameters onto a new
 * TMySQLConnection as numbered properties and chooses a client API. It then sets the credentials
 * and server and connects, so the pool receives a connection that is already open. The static
 * constructor makes the MyConnectionPool unit initialize before this class is used.
 */
using System;
using Borland.Delphi;
using Borland.Delphi.System;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.MyDac;

namespace JallaRel.MyDac
{
    [TUnitName("JallaRel.MyDac.MyConnectionPool")]
    public partial class TMyLocalConnectionPool : TCRLocalConnectionPool
    {

        /// <summary>
        /// Runs the static constructor of Units.MyConnectionPool ahead of any use of this class, so
        /// that unit's setup is done first.
        /// </summary>
        static TMyLocalConnectionPool()
        {
            Type type = typeof(Units.MyConnectionPool);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }

        public TMyLocalConnectionPool(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters) :
            base(Manager, ConnectionParameters)
        {
        }

        protected override TCRConnection CreateNewConnector()
        {
          // Requires the pool to have been given TMyConnectionParameters. Every later read of
          // parameters relies on this cast.
          TMyConnectionParameters parameters = base.ConnectionParameters as TMyConnectionParameters;
          TCRConnection connection = new TMySQLConnection();
          connection.SetProp(1000, parameters.Database);
          connection.SetProp(1001, parameters.ConnectionTimeout);
          connection.SetProp(1002, parameters.Port);
          connection.SetProp(1008, (int)parameters.IsolationLevel);
          (connection as TMySQLConnection).IOHandler = parameters.IOHandler;
          // Embedded wins over Direct. The client-library API is chosen only when both flags are
          // false.
          if (parameters.Embedded)
            SetMySQLAPI(connection, Units.MySqlApi.MyAPIEmbedded);
          else
            if (parameters.Direct)
              SetMySQLAPI(connection, Units.MySqlApiDirect.MyAPIDirect);
            else
              SetMySQLAPI(connection, Units.MySqlApi.MyAPIClient);
          connection.SetProp(1007, parameters.Compress);
          connection.SetProp(1018, parameters.UseUnicode);
          connection.SetProp(1009, parameters.Charset);
          connection.SetProp(1011, (int)parameters.Protocol);
          connection.SetProp(1013, (int)parameters.NumericType);
          connection.SetProp(1020, parameters.SSL_Chipher);
          connection.SetProp(1021, parameters.SSL_CA);
          connection.SetProp(1022, parameters.SSL_Key);
          connection.SetProp(1023, parameters.SSL_Cert);
          // The finally block makes StopWait run even if Connect throws. The exception then
          // propagates and no connection is returned.
          MemData.StartWait();
          try
          {
            connection.SetUsername(base.ConnectionParameters.Username);
            connection.SetPassword(base.ConnectionParameters.Password);
            connection.SetServer(base.ConnectionParameters.Server);
            connection.Connect("");
          }
          finally
          {
            MemData.StopWait();
          }
          return connection;
        }
        /// <summary>
        /// Stores the chosen API object on the connection under a numeric property key, as the
        /// other settings are stored.
        /// </summary>
        private static void SetMySQLAPI(TCRConnection CRConnection, TMySQLAPI MySQLAPI)
        {
          CRConnection.SetProp(1010, MySQLAPI);
        }
    }
}
