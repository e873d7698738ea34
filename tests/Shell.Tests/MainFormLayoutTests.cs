using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using Xunit;

namespace Shell.Tests
{
    /// <summary>The shell's main window lays an open document out below its menu and tool bars (the MySQL module's SQL
    /// document, behind the module's trial check, as ModuleJobsTests opens it).</summary>
    public class MainFormLayoutTests
    {
        static MainFormLayoutTests()
        {
            Shell.Start();
            Shell.LoadMySqlModule();
        }

        /// <summary>The SQL document's tab page starts below the bottom of the bars docked at the window's top.</summary>
        [Fact]
        public void DocumentStartsBelowTheBars()
        {
            Form form = Shell.Start();
            object shellProviders = ServiceManager.GetService(typeof(IDatabaseProviderService));
            object shellMessages = ServiceManager.GetService(typeof(IMessageService));
            ServiceManager.RemoveService(typeof(IDatabaseProviderService));
            ServiceManager.AddService(typeof(IDatabaseProviderService), new ExplorerTests.Providers());
            ServiceManager.RemoveService(typeof(IMessageService));
            ServiceManager.AddService(typeof(IMessageService), new ProjectWizardTests.Answers());
            Type factory = Type.GetType("JallaRel.DbTools.MySql.MySqlDocumentFactory, JallaRel.DbTools.MySql");
            ServiceManager.Documents.RegisterDocumentFactory((IDocumentFactory)Activator.CreateInstance(factory, MySqlProviderModule.Instance.Guid, "sql"));
            IDocument document = (IDocument)MySqlProviderModule.Instance.CreateObject("SqlEditor");
            try
            {
                ServiceManager.Documents.ActiveDocument = document;
                Application.DoEvents();
                Control page = document.Window.HostedControl;
                BarDockControl bars = ((BarManager)((Devart.SytaTor.IMainForm)form).BarManager).DockControls[BarDockStyle.Top];
                Assert.True(bars.Height > 0 && page.Visible);
                Assert.True(page.RectangleToScreen(page.ClientRectangle).Top >= bars.RectangleToScreen(bars.ClientRectangle).Bottom);
            }
            finally
            {
                ServiceManager.Documents.CloseDocuments(new[] { document }, SaveChanges.No);
                ServiceManager.RemoveService(typeof(IDatabaseProviderService));
                ServiceManager.AddService(typeof(IDatabaseProviderService), shellProviders);
                ServiceManager.RemoveService(typeof(IMessageService));
                ServiceManager.AddService(typeof(IMessageService), shellMessages);
            }
        }
    }
}
