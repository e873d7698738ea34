using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Debugging.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using Xunit;
using static Shell.Tests.ExplorerTests;

namespace Shell.Tests
{
    /// <summary>
    /// The MySQL routine debugger in the shell, behind the MySQL module's trial check: the shell's load of the module
    /// registers its debug engine with the debugger module (listed in Modules.xml); the engine is then handed out as
    /// the module gives it, its documents' factory registered as its start does after the check.
    /// </summary>
    public class RoutineDebuggerTests : IDisposable
    {
        const string Procedure = "CREATE PROCEDURE dbg_loop()\r\nBEGIN\r\n  DECLARE i INT DEFAULT 0;\r\n  DECLARE total INT DEFAULT 0;\r\n" +
            "  WHILE i < 4 DO\r\n    SET i = i + 1;\r\n    SET total = total + i;\r\n  END WHILE;\r\n" +
            "  INSERT INTO dbg_result VALUES (total);\r\nEND";

        /// <summary>Clicks the button of that text on the next message box the shell shows.</summary>
        static Timer Answer(string button)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    foreach (Button b in form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>().Prepend(c)).OfType<Button>())
                        if (b.Text.Replace("&", "") == button.Replace("&", ""))
                        {
                            b.PerformClick();
                            return;
                        }
            };
            timer.Start();
            return timer;
        }

        static void WaitFor(Func<bool> condition)
        {
            for (DateTime end = DateTime.Now.AddSeconds(30); !condition(); System.Threading.Thread.Sleep(20))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
            }
        }

        static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => Descendants(child).Prepend(child));
        }

        /// <summary>Opens the shell's Debug menu (and its Windows submenu, for a window's command) as a user does, which
        /// updates its items, and clicks the item of the program's command.</summary>
        static void ClickDebugMenu(string command)
        {
            ToolStripMenuItem strip = Descendants(Shell.Start()).OfType<ToolStrip>().SelectMany(bar => bar.Items.OfType<ToolStripMenuItem>()).Single(item => item.Text == "&Debug");
            BarManager bars = (BarManager)ServiceManager.Globals["BarManager"];
            BarCustomContainerItem menu = (BarCustomContainerItem)bars.MainMenu.ItemLinks.Cast<BarItemLink>().Single(link => link.Caption == "&Debug").Item;
            // The shell brings its main menu's items up to date when it is idle.
            WaitFor(() => { Application.RaiseIdle(EventArgs.Empty); return menu.Enabled; });
            strip.ShowDropDown();
            BarItem item = menu.ItemLinks.Cast<BarItemLink>().Select(link => link.Item).FirstOrDefault(i => i.Name == command);
            if (item == null)
            {
                BarSubItem windows = menu.ItemLinks.Cast<BarItemLink>().Select(link => link.Item).OfType<BarSubItem>().Single();
                strip.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == windows.Caption).ShowDropDown();
                item = windows.ItemLinks.Cast<BarItemLink>().Select(link => link.Item).Single(i => i.Name == command);
            }
            strip.HideDropDown();
            Assert.True(item.Enabled);
            item.PerformClick();
            Application.DoEvents();
        }

        /// <summary>The rows a debugger window (opened from Debug > Windows) lists, each row's cells joined.</summary>
        static string[] WindowList(string command, string windowId)
        {
            ClickDebugMenu(command);
            DataGridView grid = Descendants(ServiceManager.Windows.FindToolWindow(windowId).HostedControl).OfType<DataGridView>().Single();
            return grid.Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow)
                .Select(row => string.Join("|", row.Cells.Cast<DataGridViewCell>().Select(cell => Convert.ToString(cell.Value)))).ToArray();
        }

        static object Scalar(IDataConnectionSupport support, string sql)
        {
            using (IDataReader reader = QueryHelper.ExecuteReader(support, sql))
                return reader.Read() ? reader.GetValue(0) : null;
        }

        static int LineOf(string text, string statement)
        {
            return Array.FindIndex(text.Replace("\r\n", "\n").Split('\n'), line => line.Trim() == statement);
        }

        private readonly object shellProviders;
        private readonly IDataConnectionSupport support;
        private readonly IDataConnection connection;
        private readonly IDebuggerService debugger;
        private readonly INode node;
        private readonly MenuItem debug;

        static RoutineDebuggerTests()
        {
            Shell.Start();
            Shell.PastTrialForm(() => ServiceManager.Providers[MySqlProviderModule.Instance.Guid].CreateObject("Factory"));
        }

        /// <summary>Deploy Debug Engine, then Compile for Debug on the procedure's node.</summary>
        public RoutineDebuggerTests()
        {
            Shell.Start();
            // The module registered its engine for the shell's debugger service.
            Assert.True(ServiceManager.IsServiceRegistered(typeof(MySqlDebugEngine)));
            ServiceManager.RemoveService(typeof(MySqlDebugEngine));
            ServiceManager.AddService(typeof(MySqlDebugEngine), MySqlProviderModule.Instance.GetService(typeof(MySqlDebugEngine).GUID));
            shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new Providers());
            Type factory = Type.GetType("JallaRel.DbTools.MySql.MySqlDocumentFactory, JallaRel.DbTools.MySql");
            ServiceManager.Documents.RegisterDocumentFactory((IDocumentFactory)Activator.CreateInstance(factory, MySqlProviderModule.Instance.Guid, ""));
            support = (IDataConnectionSupport)MySqlProviderModule.Instance.CreateObject("DataConnectionSupport");
            support.ConnectionString = "Host=" + Env("MYSQL_HOST", "127.0.0.1") + ";Port=" + Env("MYSQL_PORT", "3306") + ";User Id=" +
                Env("MYSQL_USER", "test") + ";Password=" + Env("MYSQL_PASSWORD", "test") + ";Database=" + Env("MYSQL_DATABASE", "test") + ";";
            support.ExecuteNonQuery("DROP TABLE IF EXISTS dbg_result; CREATE TABLE dbg_result (total INT); DROP PROCEDURE IF EXISTS dbg_loop");
            support.ExecuteNonQuery(Procedure);
            connection = ServiceManager.Connections.AddConnection(support);
            debugger = ServiceManager.Debugger;

            // Deploy Debug Engine (the Debug menu's command the engine set up; its handler is the module's, which the
            // shell binds after the check) creates the cr_debug schema.
            using (Answer(GlossaryRes.YesButton))
            using (Answer(GlossaryRes.OkButton))
                Assert.Equal(CommandStatus.Handled, ((ICommandTarget)MySqlProviderModule.Instance).InvokeCommand(
                    ServiceManager.Commands.FindCommand("DeployEngine", MySqlProviderModule.Instance.Info.CommandGroup)));
            Assert.True(MySqlDebugEngine.HasDebugEngine(support));

            IHierarchy tree = ((INode)connection).GetNestedHierarchy();
            node = Children(tree, Children(tree, null).Single(f => f.Text == "Procedures")).Single(n => n.Text == "dbg_loop");
            ArrayList items = new ArrayList();
            node.GetContextMenuItems(items);
            debug = items.Cast<MenuItem>().Single(item => item.Text == "Debug");
            using (Answer(GlossaryRes.OkButton))
                debug.MenuItems.Cast<MenuItem>().Single(item => item.Text == MySqlSR.MySqlDbObject_CompileDebugMenu).PerformClick();
            string text = (string)Scalar(support, "SELECT ROUTINE_DEFINITION FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = DATABASE() AND ROUTINE_NAME = 'dbg_loop'");
            Assert.Contains("cr_debug.TRACE", text);
        }

        public void Dispose()
        {
            if (debugger.HasDebugSession)
                debugger.TerminateDebugSession(false);
            ServiceManager.Documents.CloseDocuments(ServiceManager.Documents.Cast<IDocument>().ToList(), SaveChanges.No);
            foreach (Watch watch in debugger.Watches.Cast<Watch>().ToList())
                debugger.Watches.Remove(watch);
            support.ExecuteNonQuery("DROP TABLE IF EXISTS dbg_result; DROP PROCEDURE IF EXISTS dbg_loop");
            ServiceManager.Connections.RemoveConnection(connection);
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
        }

        [Fact]
        public void StepIntoStopsAtTheBreakpointShowsTheFramesAndWatchesAndContinueEndsTheRoutine()
        {
            // The routine's document (opened as a double click in the explorer does) is where the debugger shows it.
            Assert.True(node.OnDoubleClick());
            debugger.Watches.Add("total");
            // Step Into runs it and stops at its first statement.
            debug.MenuItems.Cast<MenuItem>().Single(item => item.Text == "Step Into").PerformClick();
            WaitFor(() => debugger.BreakMode);
            IStackFrame frame = (IStackFrame)((DebuggerService)debugger).CallStack[0];
            Assert.NotNull(((IDebugDocument)ServiceManager.Documents.FindDocument(frame.DocumentContext.Document)).Window);
            // Lines are those of the routine's text as the object model gives it (the debug calls left out).
            MySqlProcedure routine = new MySqlProcedure("dbg_loop", Env("MYSQL_DATABASE", "test"), false, support);
            routine.Describe(true);
            string ddl = routine.GetDdlText(null);
            Assert.DoesNotContain("cr_debug", ddl);
            Assert.Equal(LineOf(ddl, "WHILE i < 4 DO"), frame.DocumentContext.StatementRange.Y);

            // Debug > Step Over goes on to the loop's first statement.
            ClickDebugMenu(ConfigRes.CmdDebugStepOver);
            WaitFor(() => debugger.BreakMode);
            frame = (IStackFrame)((DebuggerService)debugger).CallStack[0];
            Assert.Equal(LineOf(ddl, "SET i = i + 1;"), frame.DocumentContext.StatementRange.Y);

            // A breakpoint on the loop's second statement, set in the routine's document.
            int second = LineOf(ddl, "SET total = total + i;");
            debugger.Breakpoints.Add(new BreakpointRequest(typeof(MySqlDebugEngine).GUID, frame.DocumentContext.Document,
                MySqlProviderModule.Instance.Guid, new Point(0, second)), false);

            // Debug > Continue (the Run command) runs to the breakpoint: there the Call Stack window lists the routine's
            // frame, and the Watches window the value the loop gave total.
            for (int pass = 1; pass <= 2; pass++)
            {
                ClickDebugMenu(ConfigRes.CmdDebugRun);
                WaitFor(() => debugger.BreakMode);
                frame = (IStackFrame)((DebuggerService)debugger).CallStack.Cast<IStackFrame>().Single();
                Assert.Equal(second, frame.DocumentContext.StatementRange.Y);
                Assert.Contains(WindowList(ConfigRes.CmdDebugCallStack, ConfigRes.CallStackWindowId),
                    row => row.Contains(".dbg_loop Line " + (second + 1) + "|"));
                Assert.Contains("|total|" + ((pass - 1) * pass / 2) + "|", WindowList(ConfigRes.CmdDebugWatches, ConfigRes.WatchesWindowId).Single(row => row.Contains("|total|")));
            }

            // Without the breakpoint, Continue runs the routine to its end with the right result.
            debugger.Breakpoints.Clear();
            ClickDebugMenu(ConfigRes.CmdDebugRun);
            WaitFor(() => !debugger.HasDebugSession);
            Assert.Equal(10, Convert.ToInt32(Scalar(support, "SELECT total FROM dbg_result")));
        }

        /// <summary>Compile for Debug on a routine with a labelled loop: the loop's debug calls go before its label, so the
        /// server takes the instrumented routine.</summary>
        [Fact]
        public void CompileForDebugPutsTheCallsOfALabelledLoopBeforeItsLabel()
        {
            support.ExecuteNonQuery("DROP PROCEDURE IF EXISTS dbg_label");
            support.ExecuteNonQuery("CREATE PROCEDURE dbg_label()\r\nBEGIN\r\n  DECLARE i INT DEFAULT 0;\r\n" +
                "  l1: WHILE i < 3 DO\r\n    SET i = i + 1;\r\n  END WHILE l1;\r\n  INSERT INTO dbg_result VALUES (i);\r\nEND");
            try
            {
                MySqlProcedure routine = new MySqlProcedure("dbg_label", Env("MYSQL_DATABASE", "test"), false, support);
                routine.Describe(true);
                MySqlProcedureNode.Compile(routine, true, false);
                string text = (string)Scalar(support, "SELECT ROUTINE_DEFINITION FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = DATABASE() AND ROUTINE_NAME = 'dbg_label'");
                Assert.Contains("cr_debug.TRACE", text);
                Assert.Contains("l1: WHILE i < 3 DO", text);
            }
            finally
            {
                support.ExecuteNonQuery("DROP PROCEDURE IF EXISTS dbg_label");
            }
        }

        // The sessions debugged routines run in.
        const string Running = "SELECT COUNT(*) FROM information_schema.PROCESSLIST p JOIN cr_debug.debuggings d ON p.ID = d.proc_id";

        /// <summary>Debug > Stop in break ends the session: the routine waiting at its statement is stopped on the server.</summary>
        [Fact]
        public void StopInBreakStopsTheRoutineOnTheServer()
        {
            Assert.True(node.OnDoubleClick());
            debug.MenuItems.Cast<MenuItem>().Single(item => item.Text == "Step Into").PerformClick();
            WaitFor(() => debugger.BreakMode);
            Assert.Equal(1L, Convert.ToInt64(Scalar(support, Running)));
            ClickDebugMenu(ConfigRes.CmdDebugStop);
            WaitFor(() => !debugger.HasDebugSession);
            Assert.Equal(0L, Convert.ToInt64(Scalar(support, Running)));
            Assert.Equal(0L, Convert.ToInt64(Scalar(support, "SELECT COUNT(*) FROM dbg_result")));
        }
    }
}
