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

        /// <summary>A failing statement raises Error with its text; a handler that sets Ignore lets the script go on,
        /// otherwise the error ends it.</summary>
        [Fact]
        public void ErrorHandlerDecidesWhetherTheScriptGoesOn()
        {
            using (MySqlConnection connection = Server.Open())
            {
                string failed = null;
                MySqlScript script = new MySqlScript("DROP TABLE IF EXISTS sc_err;\nSELECT * FROM sc_missing;\nCREATE TABLE sc_err (id INT)", connection);
                script.Error += (sender, e) => { failed = e.Text; e.Ignore = true; };
                script.Execute();
                Assert.Equal("SELECT * FROM sc_missing", failed);
                Assert.Equal(0L, Convert.ToInt64(new MySqlCommand("SELECT COUNT(*) FROM sc_err", connection).ExecuteScalar()));

                script = new MySqlScript("SELECT * FROM sc_missing;\nDROP TABLE sc_err", connection);
                script.Error += (sender, e) => { };
                Assert.ThrowsAny<Exception>(() => script.Execute());
                new MySqlCommand("DROP TABLE sc_err", connection).ExecuteNonQuery();
            }
        }

        /// <summary>A routine body keeps its inner ';' under a culture whose upper case of "i" is not "I".</summary>
        [Fact]
        public void KeepsARoutineBodyWholeUnderTurkishCulture()
        {
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                using (MySqlConnection connection = Server.Open())
                {
                    MySqlScript script = new MySqlScript("drop procedure if exists sc_tr;\ncreate procedure sc_tr() begin select 1; select 2; end", connection);
                    script.Execute();
                    Assert.Equal(2, script.Statements.Count);
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
