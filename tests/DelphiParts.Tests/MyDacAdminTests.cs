using System;
using JallaRel.MyDac;
using Xunit;

namespace DelphiParts.Tests
{
    public class MyDacAdminTests
    {
        static TMyConnection Connection() =>
            new TMyConnection(null) { Server = "127.0.0.1", Username = "test", Password = "test", Database = "test", LoginPrompt = false };

        // A MySQL script splits at ';' and, after a DELIMITER line, at the new delimiter (so a routine body keeps
        // its ';'); the DELIMITER lines are the script's own and are not sent. Running it against a connection
        // stops at the components' trial check, which stays in force.
        [Fact]
        public void ScriptSplitsAtDelimitersAndStopsAtTrialCheck()
        {
            var script = new TMyScript(null);
            script.SQL.Text = "create table t (a int);\ninsert into t values (1);\nDELIMITER $$\n" +
                "create procedure p() begin select 1; end $$\nDELIMITER ;\nselect * from t;";
            var statements = script.Statements;
            Assert.Equal(6, statements.Count);
            Assert.Equal("insert into t values (1)", statements[1].SQL);
            Assert.Equal("create procedure p() begin select 1; end", statements[3].SQL.TrimEnd());
            Assert.True(statements[2].Omit);
            Assert.False(statements[3].Omit);

            script.Connection = Connection();
            Assert.Equal("MyDAC trial version requires Delphi IDE", Assert.Throws<Exception>(() => script.Execute()).Message);
        }

        // Dumping a table and loading rows through the components each need the connection first, and there the
        // trial check stops them.
        [Fact]
        public void DumpAndLoaderStopAtTrialCheck()
        {
            var connection = Connection();
            var dump = new TMyDump(null) { Connection = connection, TableNames = "t" };
            Assert.Equal("MyDAC trial version requires Delphi IDE", Assert.Throws<Exception>(() => dump.Backup()).Message);
            var loader = new TMyLoader(null) { Connection = connection, TableName = "t" };
            Assert.Equal("MyDAC trial version requires Delphi IDE", Assert.Throws<Exception>(() => loader.CreateColumns()).Message);
        }

        // With RowsPerQuery set, the batch of rows for one INSERT starts with the first row put, not an all-NULL row
        // before it (the loader is prepared here without connecting, which the trial check would stop).
        [Fact]
        public void LoaderBatchStartsWithFirstRow()
        {
            var loader = new BatchLoader { Connection = Connection(), RowsPerQuery = 5 };
            ((JallaRel.Dac.TDAColumn)loader.Columns.Add()).FieldType = Borland.Vcl.TFieldType.ftInteger;
            loader.PutColumnData(0, 1, 1);
            loader.PutColumnData(0, 2, 2);
            Assert.Equal("INSERT INTO t (a) VALUES (1)", loader.Buffer);
        }

        class BatchLoader : TMyLoader
        {
            public BatchLoader() : base(null) { }
            protected override void Prepare()
            {
                FInsHeader = "INSERT INTO t (a) VALUES ";
                Clear();
                FValues = new object[Columns.Count];
            }
            public string Buffer => FBuffer.ToString();
        }

        // The server control writes its maintenance statements over the tables it is given ("a;b" becomes "a, b")
        // with the options asked for; running them stops at the trial check, after the statement is written.
        [Fact]
        public void ServerControlWritesMaintenanceStatements()
        {
            var control = new TMyServerControl(null) { Connection = Connection(), TableNames = "a;b" };
            Assert.Throws<Exception>(() => control.CheckTable(TMyCheckTypes.ctQuick | TMyCheckTypes.ctExtended));
            Assert.Equal("CHECK TABLE a, b QUICK EXTENDED", control.SQL.Text.Trim());
            Assert.Throws<Exception>(() => control.Flush((TMyFlushTypes)(1 << (int)TMyFlushType.foHosts | 1 << (int)TMyFlushType.foTables)));
            Assert.Equal("FLUSH HOSTS, TABLES a, b", control.SQL.Text.Trim());
        }
    }
}
