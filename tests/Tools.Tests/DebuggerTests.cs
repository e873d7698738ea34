using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.Debugging.Sql;
using JallaRel.DbTools.Utils;
using Moq;
using Xunit;


namespace Tools.Tests
{
    public class DebuggerTests
    {
        static readonly Guid SqlEngine = typeof(SqlDebugEngine).GUID;

        static readonly Mock<IToolWindow> breakpointsWindow = new Mock<IToolWindow>();
        static DebuggerModule module;

        /// <summary>
        /// Loads the debugger module once, the way the shell does: its services are registered to
        /// its id and created by the module on first use. The shell's own services are mocks.
        /// </summary>
        internal static DebuggerModule LoadModule()
        {
            if (module != null)
                return module;
            var windows = new Mock<IWindowService>();
            windows.Setup(w => w.FindToolWindow(ConfigRes.BreakpointsWindowId)).Returns(breakpointsWindow.Object);
            module = new DebuggerModule();
            var modules = new Mock<IModuleManager>();
            modules.Setup(m => m.LoadModule(module.Info.Id)).Returns(module);
            ServiceManager.AddService(typeof(IModuleManager), modules.Object);
            ServiceManager.AddService(typeof(IWindowService), windows.Object);
            ServiceManager.AddService(typeof(IDocumentService), new Mock<IDocumentService> { DefaultValue = DefaultValue.Mock }.Object);
            ServiceManager.AddService(typeof(IDataConnectionService), new Mock<IDataConnectionService>().Object);
            ServiceManager.AddService(typeof(IGlobalsService), new Mock<IGlobalsService>().Object);
            ServiceManager.AddService(typeof(ITextEditorService), new Mock<ITextEditorService>().Object);
            ServiceManager.AddService(typeof(ICommandService), new Mock<ICommandService> { DefaultValue = DefaultValue.Mock }.Object);
            ServiceManager.RegisterService(typeof(IDebuggerService), module.Info.Id);
            module.PublishServices();
            module.Attach();
            return module;
        }

        static ICommand Command(string name)
        {
            var command = new Mock<ICommand>();
            command.SetupGet(c => c.Name).Returns(name);
            command.SetupGet(c => c.Group).Returns(ConfigRes.GroupDebugger);
            return command.Object;
        }

        [Fact]
        public void ModuleServesDebuggerAndEngineAndHandlesItsCommands()
        {
            DebuggerModule module = LoadModule();

            // One debugger service for the session; the engine it names is the published SQL engine.
            IDebuggerService debugger = ServiceManager.Debugger;
            Assert.Same(debugger, ServiceManager.Debugger);
            Assert.IsType<SqlDebugEngine>(ServiceManager.GetService(typeof(SqlDebugEngine)));
            Assert.IsType<SqlDebugEngine>(debugger.GetDebugEngine(SqlEngine));
            Assert.Null(module.CreateToolWindowControl("NoSuchWindow"));

            // The Breakpoints command brings up the breakpoints tool window.
            Assert.Equal(CommandStatus.Handled, module.InvokeCommand(Command(ConfigRes.CmdDebugBreakpoints)));
            breakpointsWindow.Verify(w => w.Activate());
        }

        [Fact]
        public void BreakpointsAreAddedOncePerLineToggledAndRemoved()
        {
            LoadModule();
            var breakpoints = (BreakpointManager)ServiceManager.Debugger.Breakpoints;
            int added = 0;
            breakpoints.BreakpointAdded += (s, e) => added++;

            var request = new BreakpointRequest(SqlEngine, "script.sql", Guid.Empty, new Point(0, 3));
            IBreakpoint breakpoint = breakpoints.Add(request, false);
            Assert.IsType<SqlBreakpoint>(breakpoint);
            // Outside a debug session a breakpoint waits to be bound.
            Assert.Equal(BreakpointStatus.Pending, breakpoint.Status);
            Assert.Same(breakpoint, breakpoints.Add(new BreakpointRequest(SqlEngine, "script.sql", Guid.Empty, new Point(0, 3)), false));
            Assert.Equal(1, breakpoints.Count);
            Assert.Equal(1, added);

            breakpoint.Enabled = false;
            Assert.False(breakpoints[0].Enabled);

            breakpoints.Remove(breakpoint);
            Assert.Equal(0, breakpoints.Count);
        }

        [Fact]
        public void DisabledBreakpointFollowsItsMovedMarker()
        {
            LoadModule();
            var breakpoints = (BreakpointManager)ServiceManager.Debugger.Breakpoints;
            IBreakpoint breakpoint = breakpoints.Add(new BreakpointRequest(SqlEngine, "moved.sql", Guid.Empty, new Point(0, 3)), false);
            breakpoint.Enabled = false;
            var view = new Mock<IDocumentView>().Object;
            var document = new Mock<IDebugDocument>();
            document.SetupGet(d => d.Moniker).Returns("moved.sql");
            document.SetupGet(d => d.Debuggable).Returns(true);
            document.SetupGet(d => d.Views[ConfigRes.Text]).Returns(view);
            document.SetupGet(d => d.Window.ActiveView).Returns(view);
            var marker = new Mock<ITextMarker>();
            marker.SetupAllProperties();
            var editor = new Mock<ITextEditor>();
            editor.Setup(e => e.CreateTextMarker(It.IsAny<TextMarkerType>(), It.IsAny<Rectangle>())).Returns(marker.Object);
            try
            {
                breakpoints.RegisterTextEditor(editor.Object, document.Object);
                Assert.Equal(TextMarkerType.BreakpointDisabled, marker.Object.MarkerType);

                // Lines typed above the breakpoint move its marker down two lines.
                marker.Object.TextSpan = new Rectangle(0, 5, 0, 0);
                editor.Raise(e => e.TextMarkerChanged += null, editor.Object, new TextMarkerEventArgs(marker.Object));

                Assert.Equal(new Point(0, 5), breakpoint.BreakpointRequest.Position);
            }
            finally
            {
                breakpoints.Remove(breakpoint);
            }
        }

        [Fact]
        public void WatchesAreEvaluatedInTheStackFrame()
        {
            LoadModule();
            var watches = (WatchManager)ServiceManager.Debugger.Watches;
            watches.Clear();
            watches.Add("@count");
            watches.Add("@missing");
            watches.Add("@empty");

            var operation = new Mock<IAsyncSqlOperation>();
            operation.Setup(o => o.GetValue("@count")).Returns(42);
            operation.Setup(o => o.GetValue("@missing")).Throws(new DbToolsException("unknown variable"));
            var program = new SqlDebugProgram(new SqlDebugEngine(), new DebugTarget());
            var frame = new SqlStackFrame(new SqlDocumentContext("script.sql"), program, operation.Object);

            int changed = 0;
            watches.WatchValueChanged += (s, e) => changed++;
            watches.UpdateWatches(frame);

            Assert.Equal("42", watches[0].Value);
            Assert.True(watches[0].IsCorrect);
            // A failing expression shows its message and is marked wrong; a null value reads NULL.
            Assert.Equal("unknown variable", watches[1].Value);
            Assert.False(watches[1].IsCorrect);
            Assert.Equal("NULL", watches[2].Value);
            Assert.Equal(3, changed);
        }

        [Fact]
        public void StepOverBreaksOnTheNextStatementOfTheSameScript()
        {
            LoadModule();
            var operation = new Mock<IAsyncSqlOperation>();
            operation.SetupGet(o => o.Moniker).Returns("script.sql");
            var script = new Mock<IDebugDocument>();
            script.As<ISqlDocument>().SetupGet(d => d.AsyncSqlOperation).Returns(operation.Object);
            script.SetupGet(d => d.Moniker).Returns("script.sql");
            script.SetupGet(d => d.ConnectionSupport).Returns(new Mock<IDataConnectionSupport>().Object);
            var statement = new Mock<JallaRel.Data.ISqlStatement>();
            statement.SetupGet(s => s.Text).Returns("select 2");
            statement.SetupGet(s => s.Length).Returns(8);
            statement.SetupGet(s => s.LineNumber).Returns(2);
            var engine = new SqlDebugEngine();
            var program = new SqlDebugProgram(engine, new DebugTarget { TargetType = DebugTargetType.Document, TargetData = script.Object });
            int breaks = 0;
            var broke = new ManualResetEventSlim();
            engine.ProgramBreak += (s, e) => { breaks++; broke.Set(); };
            program.InitDebugProcess();
            // The executor announces its statements on its own thread, which the break holds.
            var executor = new Thread(() => operation.Raise(o => o.StatementExecuting += null, operation.Object, statement.Object));
            try
            {
                program.Continue(StepKind.StepOver);
                program.Continue();
                executor.Start();
                broke.Wait(5000);

                Assert.Equal(1, breaks);
            }
            finally
            {
                program.Terminate();
                executor.Join(5000);
            }
        }

        /// <summary>A break holds the executor's thread until Continue, called from another thread, lets it go on.</summary>
        [Fact]
        public void ContinueFromAnotherThreadReleasesThePausedStatement()
        {
            LoadModule();
            var operation = new Mock<IAsyncSqlOperation>();
            operation.SetupGet(o => o.Moniker).Returns("script.sql");
            var script = new Mock<IDebugDocument>();
            script.As<ISqlDocument>().SetupGet(d => d.AsyncSqlOperation).Returns(operation.Object);
            script.SetupGet(d => d.Moniker).Returns("script.sql");
            script.SetupGet(d => d.ConnectionSupport).Returns(new Mock<IDataConnectionSupport>().Object);
            var statement = new Mock<JallaRel.Data.ISqlStatement>();
            statement.SetupGet(s => s.Text).Returns("select 2");
            statement.SetupGet(s => s.Length).Returns(8);
            statement.SetupGet(s => s.LineNumber).Returns(2);
            var engine = new SqlDebugEngine();
            var program = new SqlDebugProgram(engine, new DebugTarget { TargetType = DebugTargetType.Document, TargetData = script.Object });
            var broke = new ManualResetEventSlim();
            engine.ProgramBreak += (s, e) => broke.Set();
            program.InitDebugProcess();
            var executor = new Thread(() => operation.Raise(o => o.StatementExecuting += null, operation.Object, statement.Object));
            try
            {
                program.Continue(StepKind.StepOver);
                program.Continue();
                executor.Start();
                Assert.True(broke.Wait(5000));
                Assert.False(executor.Join(200));

                program.Continue();

                Assert.True(executor.Join(5000));
            }
            finally
            {
                program.Terminate();
            }
        }

        /// <summary>The id a debug engine that fails to launch is served under.</summary>
        [Guid("5C0D2E8A-61B4-4F7E-9A3D-0E2B7C4F1A96")]
        interface IFailingEngine { }

        [Fact]
        public void FailedLaunchLeavesTheScriptFileWritable()
        {
            LoadModule();
            var engine = new Mock<IDebugEngine>();
            engine.Setup(e => e.LaunchSuspended(It.IsAny<DebugTarget>())).Throws(new DbToolsException("no server"));
            var errorWindow = new Mock<IToolWindow>();
            errorWindow.SetupGet(w => w.HostedControl).Returns(new Control());
            var errors = new Mock<IErrorListService>();
            errors.SetupGet(e => e.Window).Returns(errorWindow.Object);
            ServiceManager.AddService(typeof(IFailingEngine), engine.Object);
            ServiceManager.AddService(typeof(IErrorListService), errors.Object);
            ServiceManager.AddService(typeof(IMessageService), new Mock<IMessageService>().Object);
            string file = Path.GetTempFileName();
            var script = new Mock<IDebugDocument>();
            script.SetupGet(d => d.Moniker).Returns(file);
            try
            {
                ServiceManager.Debugger.StartDebugSession(new DebugTarget { DebugEngineId = typeof(IFailingEngine).GUID, TargetData = script.Object });

                File.WriteAllText(file, "select 2");
            }
            finally
            {
                ServiceManager.RemoveService(typeof(IFailingEngine));
                ServiceManager.RemoveService(typeof(IErrorListService));
                ServiceManager.RemoveService(typeof(IMessageService));
                ServiceManager.Debugger.TerminateDebugSession(false);
                File.Delete(file);
            }
        }
    }
}
