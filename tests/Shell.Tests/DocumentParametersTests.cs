using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using Xunit;
using static Shell.Tests.ExplorerTests;

namespace Shell.Tests
{
    public partial class DocumentTests
    {
        /// <summary>Answers the next parameters dialogs as a user would (adding a parameter first if asked): types into
        /// the selected parameter's value box and presses the dialog's button; returns what each showed for it.</summary>
        static string[] AnswerParameterDialogs(Action run, bool add, params string[] values)
        {
            string[] shown = new string[values.Length];
            int next = 0;
            Timer answer = new Timer { Interval = 200 };
            answer.Tick += delegate
            {
                ParametersForm form = Application.OpenForms.OfType<ParametersForm>().FirstOrDefault(f => f.Visible);
                if (form == null || next == values.Length)
                    return;
                ParametersControl pane = form.Controls.OfType<ParametersControl>().Single();
                if (add && pane.Parameters.Count == 0)
                {
                    // The new parameter's name is edited first; the next tick goes on.
                    ((Button)typeof(ParametersControl).GetField("AddButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pane)).PerformClick();
                    return;
                }
                TextBox value = (TextBox)typeof(ParametersControl).GetField("ValueTextBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pane);
                shown[next] = value.Text;
                if (values[next] != null)
                {
                    // Typed in, then left (for the button) as a click elsewhere leaves it.
                    value.Text = values[next];
                    typeof(Control).GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, new object[] { EventArgs.Empty });
                }
                Button button = (Button)typeof(ParametersForm).GetField(values[next++] != null ? "btOK" : "btCancel",
                    BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                button.PerformClick();
            };
            answer.Start();
            try { run(); }
            finally { answer.Dispose(); }
            Assert.Equal(values.Length, next);
            return shown;
        }

        /// <summary>Execute on a procedure's node asks its IN value, runs it, shows its rows in the data view and its
        /// OUT value in the parameters dialog.</summary>
        [Fact]
        public void ExecuteOnAProcedureNodeAsksItsInValueAndShowsItsRowsAndOutValue()
        {
            connection.ConnectionSupport.ExecuteNonQuery("DROP PROCEDURE IF EXISTS document_double; CREATE PROCEDURE document_double(IN a INT, OUT b INT) " +
                "BEGIN SET b = a * 2; SELECT a + 1 AS next_one; END");
            try
            {
                IHierarchy tree = ((INode)connection).GetNestedHierarchy();
                INode node = Children(tree, Children(tree, null).Single(f => f.Text == "Procedures")).Single(n => n.Text == "document_double");
                System.Collections.ArrayList items = new System.Collections.ArrayList();
                node.GetContextMenuItems(items);
                MenuItem execute = items.Cast<MenuItem>().Single(item => item.Text == "Execute");
                // The data view starts closed, as in a new shell, not on an earlier test's result.
                ServiceManager.DataView.Window.Close();

                string[] shown = AnswerParameterDialogs(execute.PerformClick, false, "20", null);

                Assert.Equal("40", shown[1]);
                Control view = ((IToolWindow)ServiceManager.DataView.Window).HostedControl;
                // The data view shows the result's rows in a grid of their own (an earlier result's grid may stay beside it);
                Func<DataGridView, DataGridViewColumn> column = g => g.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.HeaderText == "next_one" || c.DataPropertyName == "next_one");
                Func<Control, DataGridView> result = null;
                result = c => c is DataGridView g && column(g) != null ? g : c.Controls.Cast<Control>().Select(result).FirstOrDefault(g => g != null);
                // It takes the rows in as the shell idles.
                Func<object> first = () => result(view) is DataGridView g && g.Rows.Count > 0 ? g.Rows[0].Cells[column(g).Index].Value : null;
                for (int i = 0; i < 100 && first() == null; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                Assert.Equal(21L, Convert.ToInt64(first()));
            }
            finally
            {
                connection.ConnectionSupport.ExecuteNonQuery("DROP PROCEDURE IF EXISTS document_double");
            }
        }

        /// <summary>Cancel in the dialog that asks a procedure's IN values runs nothing.</summary>
        [Fact]
        public void CancelOnAProceduresInValuesRunsNothing()
        {
            connection.ConnectionSupport.ExecuteNonQuery("DROP PROCEDURE IF EXISTS document_add; CREATE PROCEDURE document_add(IN a INT) " +
                "INSERT INTO document_rows VALUES (a, 'added')");
            try
            {
                IHierarchy tree = ((INode)connection).GetNestedHierarchy();
                INode node = Children(tree, Children(tree, null).Single(f => f.Text == "Procedures")).Single(n => n.Text == "document_add");
                System.Collections.ArrayList items = new System.Collections.ArrayList();
                node.GetContextMenuItems(items);
                AnswerParameterDialogs(items.Cast<MenuItem>().Single(item => item.Text == "Execute").PerformClick, false, (string)null);

                IDbCommandWrapper count = connection.ConnectionSupport.CreateCommand("SELECT COUNT(*) FROM document_rows");
                count.Connection = connection.ConnectionSupport.LockIDbConnection();
                try { Assert.Equal(2L, Convert.ToInt64(count.ExecuteScalar())); }
                finally { connection.ConnectionSupport.UnlockIDbConnection(count.Connection); }
            }
            finally
            {
                connection.ConnectionSupport.ExecuteNonQuery("DROP PROCEDURE IF EXISTS document_add");
            }
        }

        /// <summary>The SQL document's Parameters command edits the parameters of its text (one added in the pane gets the
        /// name Param1); Execute runs the text with them.</summary>
        [Fact]
        public void ParametersOfASqlTextAreAskedInThePaneAndUsedByExecute()
        {
            ISqlDocument document = (ISqlDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
            ServiceManager.Documents.ActiveDocument = document;
            document.Sql = "UPDATE document_rows SET name = :Param1 WHERE id = 1";
            AnswerParameterDialogs(() => ServiceManager.Commands.InvokeCommand("Parameters", "Document"), true, "four");
            Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Execute", "Document"));
            for (DateTime end = DateTime.Now.AddSeconds(20); !document.AsyncSqlOperation.IsDone && DateTime.Now < end; )
                Application.DoEvents();
            IDbCommandWrapper count = connection.ConnectionSupport.CreateCommand("SELECT name FROM document_rows WHERE id = 1");
            count.Connection = connection.ConnectionSupport.LockIDbConnection();
            try { Assert.Equal("four", count.ExecuteScalar()); }
            finally { connection.ConnectionSupport.UnlockIDbConnection(count.Connection); }
        }

        /// <summary>Removing the pane's only parameter marks the pane modified, so the document keeps the change.</summary>
        [Fact]
        public void RemovingTheOnlyParameterModifiesThePane()
        {
            ParametersControl pane = (ParametersControl)MySqlProviderModule.Instance.CreateObject("ParametersEditor");
            using (Form form = new Form())
            {
                form.Controls.Add(pane);
                form.Show();
                pane.EditableCollection = true;
                pane.Parameters = new System.Collections.ArrayList { new JallaRel.MySql.MySqlParameter("Param1", "one") };
                pane.FillControls();
                ((Button)typeof(ParametersControl).GetField("RemoveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pane)).PerformClick();
                Assert.Empty(pane.Parameters);
                Assert.True(pane.Modified);
            }
        }
    
        static CheckedListBox Columns(Control control)
        {
            return control as CheckedListBox ?? control.Controls.Cast<Control>().Select(Columns).FirstOrDefault(list => list != null);
        }

        /// <summary>A SELECT opened in the Design view shows its table with its columns; a column ticked there comes back
        /// in the SQL text.</summary>
        [Fact]
        public void DesignViewShowsTheTablesColumnsAndATickedColumnComesBackInTheSql()
        {
            ISqlDocument document = (ISqlDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
            ServiceManager.Documents.ActiveDocument = document;
            document.Sql = "SELECT id FROM document_rows";
            // The Design tab: its view is opened, then shown.
            document.OpenView(document.Views["Design"]);
            document.Window.ActiveView = document.Views["Design"];
            CheckedListBox columns = Columns(document.Views["Design"].Control);
            Assert.Equal(new[] { "id", "name" }, columns.Items.Cast<object>().Skip(1).Select(item => item.ToString()).ToArray());
            Assert.Equal(new[] { "id" }, columns.CheckedItems.Cast<object>().Select(item => item.ToString()).ToArray());

            columns.SetItemChecked(2, true);
            document.Window.ActiveView = document.Views["Text"];

            Assert.Equal("SELECT document_rows.id, document_rows.name FROM document_rows",
                System.Text.RegularExpressions.Regex.Replace(document.Sql, @"\s+", " "));
        }

        /// <summary>A SQL document saved as a query file keeps its parameters (one still without a value): opened again,
        /// its text has them with their values.</summary>
        [Fact]
        public void ParametersOfASavedQueryFileComeBackWhenItIsOpened()
        {
            SqlDocument document = (SqlDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
            ServiceManager.Documents.ActiveDocument = document;
            document.Sql = "UPDATE document_rows SET name = :Param1 WHERE id = :Param2";
            foreach (string name in new[] { "Param1", "Param2" })
            {
                IDbDataParameter parameter = document.SqlExecutor.CreateParameter();
                parameter.ParameterName = name;
                if (name == "Param1")
                    parameter.Value = "four";
                document.SqlExecutor.Parameters.Add(parameter);
            }
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".qry");
            ExceptionHandler shellHandler = ServiceManager.HandleExceptionDelegate;
            ServiceManager.HandleExceptionDelegate = (sender, e) => { throw new Exception("Shown to the user", e); };
            try
            {
                document.OnSave(file);
                SqlDocument opened = (SqlDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
                Assert.True(opened.Load(file));
                Assert.Equal(new[] { "Param1:four", "Param2:" }, opened.SqlExecutor.Parameters.Cast<IDbDataParameter>()
                    .Select(p => p.ParameterName + ":" + p.Value).ToArray());
            }
            finally
            {
                ServiceManager.HandleExceptionDelegate = shellHandler;
                System.IO.File.Delete(file);
            }
        }
    }
}
