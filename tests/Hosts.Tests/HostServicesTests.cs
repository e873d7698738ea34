using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// The host's module manager and document service, on mocks of the IDE services they call
    /// and 026's real text editor module.
    /// </summary>
    public class HostServicesTests
    {
        static readonly Guid TextEditorId = typeof(TextEditorModule).GUID;

        /// <summary>
        /// Starts from an empty service manager with the host's module manager; the other IDE
        /// services are mocks.
        /// </summary>
        static ModuleManager StartHost(Mock<ICommandService> commands)
        {
            ServiceManager.RemoveAllServices();
            ModuleManager modules = new ModuleManager();
            ServiceManager.AddService(typeof(IModuleManager), modules);
            ServiceManager.AddService(typeof(ICommandService), commands.Object);
            foreach (Type type in new[] { typeof(ICommandBarService), typeof(IOptionService), typeof(IImageRepository),
                typeof(IFileChangeService), typeof(IProjectService), typeof(IMessageService), typeof(IPropertyBrowserService) })
            {
                Mock mock = (Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(type));
                mock.DefaultValue = DefaultValue.Mock;
                ServiceManager.AddService(type, mock.Object);
            }
            return modules;
        }

        [Fact]
        public void ModuleManagerLoadsTheTextEditorModuleFromItsAssemblyOnce()
        {
            var commands = new Mock<ICommandService> { DefaultValue = DefaultValue.Mock };
            ModuleManager modules = StartHost(commands);

            // As the Borland host's Connect registers it: the module's own Info, the module made on the first load.
            modules.RegisterModule(new TextEditorModule().Info, null);
            Assert.False(modules.IsModuleLoaded(TextEditorId));

            IModule module = modules.LoadModule(TextEditorId);

            Assert.IsType<TextEditorModule>(module);
            Assert.Same(module, modules.LoadModule(TextEditorId));
            Assert.True(modules.IsModuleLoaded(TextEditorId));
            commands.Verify(c => c.RegisterCommandGroup("TextEditor", TextEditorId));
        }

        [Fact]
        public void DocumentServiceOpensATextFileInTheEditorAndSavesItsEdits()
        {
            // The editor module is loaded once a run (its commands are registered once); its
            // editor service is used directly here.
            StartHost(new Mock<ICommandService> { DefaultValue = DefaultValue.Mock });
            ServiceManager.AddService(typeof(ITextEditorService), new TextEditorService());
            var provider = new Mock<IDatabaseProvider>();
            var providers = new Mock<IDatabaseProviderService>();
            providers.SetupGet(p => p.Count).Returns(1);
            providers.Setup(p => p.GetEnumerator()).Returns(() => new[] { provider.Object }.GetEnumerator());
            ServiceManager.AddService(typeof(IDatabaseProviderService), providers.Object);
            DocumentService documents = new DocumentService();
            ServiceManager.AddService(typeof(IDocumentService), documents);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllText(file, "select 1");
            try
            {
                IDocument document = documents.CreateDocument(file, Guid.Empty, "Text", false, null, null);
                ITextEditor editor = (ITextEditor)document.Views[0].Control;
                Assert.Equal("select 1", editor.Text);
                Assert.False(document.Modified);

                editor.Text = "select 2";
                Assert.True(document.Modified);
                Assert.True(documents.SaveDocument(document, false, null));

                Assert.Equal("select 2", File.ReadAllText(file));
                Assert.False(document.Modified);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// A document window's tabs: a view opened after another was hidden gets a slot of its own, so a hidden view
        /// comes back on its own page at its first position.
        /// </summary>
        [Fact]
        public void DocumentHostReopensAHiddenViewAtItsPlaceAfterAnotherViewOpened()
        {
            DataViewTests.StartServices();
            IDocumentView[] views = Enumerable.Range(0, 3).Select(i =>
            {
                var view = new Mock<IDocumentView>();
                view.SetupProperty(v => v.Visible, true);
                view.SetupGet(v => v.Caption).Returns("View " + i);
                view.SetupGet(v => v.SmallIconId).Returns(-1);
                view.SetupGet(v => v.Control).Returns(new Control());
                return view.Object;
            }).ToArray();
            var list = new Mock<IDocumentViewCollection>();
            list.SetupGet(l => l.Count).Returns(views.Length);
            list.Setup(l => l.GetEnumerator()).Returns(() => views.GetEnumerator());
            var document = new Mock<IDocument> { DefaultValue = DefaultValue.Mock };
            document.SetupGet(d => d.Views).Returns(list.Object);

            using (DocumentHostControl host = new DocumentHostControl(document.Object))
            {
                var tabs = (Crownwood.DotNetMagic.Controls.TabControl)host.Controls[0];
                host.OpenView(views[0]);
                host.OpenView(views[1]);
                Control secondPage = views[1].Control.Parent;
                host.CloseView(views[0]);
                host.OpenView(views[2]);
                host.CloseView(views[1]);
                host.OpenView(views[1]);

                Assert.Same(secondPage, views[1].Control.Parent);
                Assert.Equal(new[] { views[1], views[2] }, tabs.TabPages.Cast<Control>().Select(page => page.Tag));
            }
        }
    }
}
