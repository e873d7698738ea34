using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.Wizards;
using Xunit;

namespace Shell.Tests
{
    /// <summary>The MySQL schema dump (export and import) against the MariaDB test server.</summary>
    public class SchemaDumpTests
    {
        private static ObjectFilter Filter(string objectType, string name)
        {
            ObjectFilter filter = new ObjectFilter();
            filter.ObjectType = objectType;
            filter.ObjectNames = new string[] { name };
            return filter;
        }

        /// <summary>The value of the last of the statements, run on one of the connection's sessions.</summary>
        internal static object Scalar(IDataConnectionSupport support, params string[] statements)
        {
            IDbConnection connection = support.LockIDbConnection();
            try
            {
                object value = null;
                foreach (string sql in statements)
                    using (IDbCommand command = connection.CreateCommand())
                    {
                        command.CommandText = sql;
                        value = command.ExecuteScalar();
                    }
                return value;
            }
            finally { support.UnlockIDbConnection(connection, false); }
        }

        [Fact]
        public void ADumpFileRebuildsTheTablesViewsRoutinesAndRowsItWasWrittenFrom()
        {
            // The test user may create no database: the dumped objects are dropped and the file run into the same one.
            const string drop = "DROP VIEW IF EXISTS mdump_v; DROP PROCEDURE IF EXISTS mdump_p; DROP TABLE IF EXISTS mdump_t";
            string file = Path.GetTempFileName();
            WizardJobsTests.WithConnection(drop + "; CREATE TABLE mdump_t (id INT PRIMARY KEY, name VARCHAR(20))", drop, connection =>
            {
                List<string> errors = new List<string>();
                DumpErrorEventHandler onError = (sender, e) => { errors.Add(e.Operation + ": " + e.Exception.Message); e.DialogResult = DdlErrorDialogResult.Abort; };
                IDataConnectionSupport support = connection.ConnectionSupport;
                support.ExecuteNonQuery("INSERT INTO mdump_t VALUES (1, 'it''s'), (2, NULL)");
                support.ExecuteNonQuery("CREATE VIEW mdump_v AS SELECT name FROM mdump_t WHERE id = 1");
                support.ExecuteNonQuery("CREATE PROCEDURE mdump_p(OUT n INT) BEGIN SELECT COUNT(*) INTO n FROM mdump_t; SET n = n + 1; END");

                MySqlDump dump = new MySqlDump();
                dump.ConnectionSupport = support;
                dump.GenerateHeader = true;
                dump.Error += onError;
                ObjectFilterCollection objects = new ObjectFilterCollection();
                objects.Add(Filter("Table", "mdump_t"));
                objects.Add(Filter("Table Data", "mdump_t"));
                objects.Add(Filter("View", "mdump_v"));
                objects.Add(Filter("Procedure", "mdump_p"));
                dump.Backup(file, objects);

                support.ExecuteNonQuery(drop);
                dump = new MySqlDump();
                dump.ConnectionSupport = support;
                dump.Database = support.Database;
                dump.Error += onError;
                dump.Restore(file);
                Assert.Empty(errors);

                Assert.Equal("1:it's,2:", Convert.ToString(Scalar(support, "SELECT GROUP_CONCAT(id, ':', IFNULL(name, '') ORDER BY id) FROM mdump_t")));
                Assert.Equal("it's", Convert.ToString(Scalar(support, "SELECT name FROM mdump_v")));
                Assert.Equal(3L, Convert.ToInt64(Scalar(support, "CALL mdump_p(@mdump_n)", "SELECT @mdump_n")));
            });
            File.Delete(file);
        }

        [Fact]
        public void ADataOnlyDumpWithDataNextToTheTablesWritesTheRows()
        {
            string file = Path.GetTempFileName();
            WizardJobsTests.WithConnection("DROP TABLE IF EXISTS mdump_d; CREATE TABLE mdump_d (id INT); INSERT INTO mdump_d VALUES (7)",
                "DROP TABLE IF EXISTS mdump_d", connection =>
            {
                MySqlDump dump = new MySqlDump();
                dump.ConnectionSupport = connection.ConnectionSupport;
                dump.Mode = DumpMode.Data;
                dump.DataNextToDDL = true;
                ObjectFilterCollection objects = new ObjectFilterCollection();
                objects.Add(Filter("Table", "mdump_d"));
                objects.Add(Filter("Table Data", "mdump_d"));
                dump.Backup(file, objects);
                Assert.Contains("(7)", File.ReadAllText(file));
            });
            File.Delete(file);
        }

        [Fact]
        public void ARestoreIntoADatabaseItCannotSwitchToReportsTheServersRefusal()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "DO 1;\r\n");
            WizardJobsTests.WithConnection("DO 1", "DO 1", connection =>
            {
                List<Exception> errors = new List<Exception>();
                MySqlDump dump = new MySqlDump();
                dump.ConnectionSupport = connection.ConnectionSupport;
                dump.Database = "mdump_missing_db";
                dump.Error += (sender, e) => errors.Add(e.Exception);
                dump.Restore(file);
                // The switch's own error, not a statement run on the connection it left behind.
                Assert.IsType<JallaRel.MySql.MySqlException>(Assert.Single(errors));
            });
            File.Delete(file);
        }
    }
}
