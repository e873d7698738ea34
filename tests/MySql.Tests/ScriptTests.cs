using System;
using JallaRel.MySql;
using Xunit;

namespace MySql.Tests
{
    public class ScriptTests
    {
        [Fact]
        public void RunsScriptStatementByStatement()
        {
            using (MySqlConnection connection = Server.Open())
            {
                MySqlScript script = new MySqlScript(
                    "DROP TABLE IF EXISTS sc_log;\nCREATE TABLE sc_log (id INT, note VARCHAR(20));\n" +
                    "INSERT INTO sc_log VALUES (1, 'a;b');\nINSERT INTO sc_log VALUES (2, 'c')", connection);
                script.Execute();
                Assert.Equal(4, script.Statements.Count);
                Assert.Equal("a;b,c", Convert.ToString(new MySqlCommand("SELECT GROUP_CONCAT(note ORDER BY id) FROM sc_log", connection).ExecuteScalar()));
            }
        }
    }
}
