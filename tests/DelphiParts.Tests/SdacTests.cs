using JallaRel.Sdac;
using Xunit;

namespace DelphiParts.Tests
{
    // The SQL Server components' offline jobs (no SQL Server OLE DB provider can be had here).
    [Collection("Modal forms")]
    public class SdacTests
    {
        // A connection string is read into the connection's settings and written back from them.
        [Fact]
        public void ConnectionStringRoundTrips()
        {
            var Connection = new TMSConnection(null);
            Connection.ConnectString = "Provider=SQLNCLI.1;User ID=sa;Password=pw;Data Source=127.0.0.1;Initial Catalog=pubs";
            Assert.Equal("127.0.0.1", Connection.Server);
            Assert.Equal("pubs", Connection.Database);
            Assert.Equal(TOLEDBProvider.prNativeClient, Connection.Options.Provider);
            Assert.Equal("Provider=SQLNCLI.1;User ID=sa;Password=pw;Data Source=127.0.0.1;Initial Catalog=pubs", Connection.ConnectString);
        }

        // Connecting stops at the trial check, with its own message (no Delphi IDE has marked the process).
        [Fact]
        public void ConnectStopsAtTrialCheck()
        {
            var Connection = new TMSConnection(null) { Server = "dbhost", Username = "sa" };
            Assert.Equal("SDAC trial version requires Delphi IDE", Assert.Throws<System.Exception>(() => Connection.Connect()).Message);
        }

        // A pair with no value at the end of the string is refused; it does not take the previous pair's value.
        [Fact]
        public void ConnectStringRefusesEmptyLastValue()
        {
            var Connection = new TMSConnection(null);
            Assert.Equal("Parameter value missing",
                Assert.Throws<System.Exception>(() => Connection.ConnectString = "User ID=sa;Password=").Message);
        }

        // A Compact connection reads its file, open mode and sizes from the string and writes back only what differs
        // from the defaults, the file quoted.
        [Fact]
        public void CompactConnectionStringRoundTrips()
        {
            var Connection = new TMSCompactConnection(null);
            Connection.ConnectString = "Data Source=data.sdf;ssce: mode=\"Read Only\";ssce: max database size=256";
            Assert.Equal("data.sdf", Connection.Database);
            Assert.Equal(TMSInitMode.imReadOnly, Connection.InitMode);
            Assert.Equal(256, Connection.Options.MaxDatabaseSize);
            Assert.Equal("Provider=Microsoft.SQLSERVER.MOBILE.OLEDB.3.0;Data Source=\"data.sdf\";ssce: max database size=256;ssce: mode=\"Read Only\"",
                Connection.ConnectString);
        }

        // A new string resets what it leaves out: encryption asked by an earlier string is off again.
        [Fact]
        public void CompactConnectStringResetsEncrypt()
        {
            var Connection = new TMSCompactConnection(null);
            Connection.ConnectString = "Data Source=data.sdf;ssce: encrypt database=True";
            Connection.ConnectString = "Data Source=data.sdf";
            Assert.False(Connection.Options.Encrypt);
        }

        // A script splits at ';' and at GO; a procedure (CREATE PROCEDURE ... BEGIN ... END) stays one statement.
        [Fact]
        public void ScriptSplitsAtGoAndKeepsProcedureWhole()
        {
            var Script = new TMSScript(null);
            Script.SQL.Text = "create table t (a int);\ninsert into t values (1)\nGO\n" +
                "create procedure p as begin select 1; select 2; end\nGO\nselect * from t";
            var Statements = Script.Statements;
            Assert.Equal("insert into t values (1)", Statements[1].SQL.Trim());
            Assert.Equal("create procedure p as begin select 1; select 2; end", Statements[2].SQL.Trim());
            Assert.Equal("select * from t", Statements[Statements.Count - 1].SQL.Trim());
        }

        // A query's parameters come from its SQL; an '@' before a name is taken off when looked up.
        [Fact]
        public void QueryTakesParametersFromSql()
        {
            var Query = new TMSQuery(null);
            Query.SQL.Text = "SELECT * FROM Orders WHERE OrderID = :id AND ShipCity = :city";
            Assert.Equal(2, Query.Params.Count);
            Assert.Same(Query.Params[1], Query.ParamByName("@city"));
        }

        // A table builds its SELECT with SQL Server's bracket quotes, and a condition goes before ORDER BY.
        [Fact]
        public void TableBuildsSelectAndAddsWhere()
        {
            var Table = new TMSTable(null);
            Table.TableName = "Order Details";
            Table.OrderFields = "OrderID";
            Table.PrepareSQL();
            Assert.Equal("SELECT * FROM [Order Details] ORDER BY OrderID", Table.SQL.Text.Trim());
            Table.AddWhere("Quantity > 10");
            Assert.Equal("SELECT * FROM [Order Details] WHERE Quantity > 10 ORDER BY OrderID",
                System.Text.RegularExpressions.Regex.Replace(Table.SQL.Text, @"\s+", " ").Trim());
        }

        // A binary parameter set from a wide string keeps its binary type.
        [Fact]
        public void BinaryParamKeepsTypeWhenSetFromWideString()
        {
            var Query = new TMSQuery(null);
            Query.SQL.Text = "UPDATE t SET b = :b";
            var Param = Query.Params[0];
            Param.DataType = Borland.Vcl.TFieldType.ftVarBytes;
            Param.AsWideString = "ab";
            Assert.Equal(Borland.Vcl.TFieldType.ftVarBytes, Param.DataType);
        }

        class BrokerOnQueue : TMSServiceBroker
        {
            public BrokerOnQueue() : base(null) { FQueue = "q"; }
            public string ReceiveSQL => FQuery.SQL.Text.Trim();
        }

        // A receive for one conversation names its handle in a quoted literal; the next receive, for any
        // conversation, reads the whole queue (both stop at the trial check once their statement is set).
        [Fact]
        public void BrokerReceivesOneConversationThenAll()
        {
            var Broker = new BrokerOnQueue { Connection = new TMSConnection(null) { Server = "dbhost", Username = "sa" } };
            var Conversation = new TMSConversation(Broker, new System.Guid("0f8fad5b-d9cb-469f-a165-70867728950e"), true);
            const string Receive = "RECEIVE message_id, message_body, status, queuing_order, conversation_group_id, conversation_handle, " +
                "message_sequence_number, service_contract_name, service_contract_id, message_type_name, message_type_id, validation FROM q";
            Assert.ThrowsAny<System.Exception>(() => Broker.Receive(Conversation));
            Assert.Equal(Receive + " WHERE conversation_handle = CONVERT(uniqueidentifier, '0F8FAD5B-D9CB-469F-A165-70867728950E')", Broker.ReceiveSQL);
            Assert.ThrowsAny<System.Exception>(() => Broker.Receive(null));
            Assert.Equal(Receive, Broker.ReceiveSQL);
        }
    }
}
