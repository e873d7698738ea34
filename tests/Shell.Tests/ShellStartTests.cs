using System;
using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools;
using Xunit;

namespace Shell.Tests
{
    public class ShellStartTests
    {
        [Fact]
        public void MainFormComesUpWithItsMenusAndTheProjectsModule()
        {
            Shell.Start();
            foreach (string menu in new[] { "CRFileMenu", "CRToolsMenu", "CRHelpMenu" })
                Assert.True(ServiceManager.CommandBars[menu].Controls.Count > 0, menu);
            // The projects module (053) was loaded from Modules.xml and gave its commands.
            Assert.NotNull(ServiceManager.Commands.FindCommand("OpenProject", "Project"));
            Assert.NotNull(ServiceManager.GetService(typeof(IProjectService)));
        }

        /// <summary>
        /// What File > Open, typing and File > Save do after the file dialogs (and before the first
        /// activation of a document, where the trial check stands).
        /// </summary>
        [Fact]
        public void SqlFileIsOpenedInTheTextEditorEditedAndSaved()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sql");
            File.WriteAllText(file, "select 1");
            Shell.Start();
            IDocument document = ServiceManager.Documents.CreateDocument(file, Guid.Empty, "Text", false, null, null);
            try
            {
                ITextEditor editor = (ITextEditor)document.Views["Text"].Control;
                Assert.Equal("select 1", editor.Text);
                editor.Text = "select 2";
                Assert.True(document.Modified);
                Assert.True(ServiceManager.Documents.SaveDocument(document, SaveOptions.Default, null));
                Assert.False(document.Modified);
                Assert.Equal("select 2", File.ReadAllText(file));
            }
            finally
            {
                // Closed unactivated: left open, it would be the document the shell activates when a later test closes the
                // active one, and that first activation ends the shell at its trial check.
                ServiceManager.Documents.CloseDocument(document, SaveChanges.No);
                File.Delete(file);
            }
        }

        /// <summary>The image strips the installer's part registers (install.sh, run before the README's start) fill the shell's image repository.</summary>
        [Fact]
        public void InstalledImageStripsAreInTheImageRepository()
        {
            Shell.Start();
            foreach (string strip in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ImageStrips.txt")))
                Assert.True(ServiceManager.ImageRepository.GetImageIndex(int.Parse(strip.Split(' ')[0]) * 100) >= 0, strip);
        }

        /// <summary>Database > New > New connection first builds the connection dialog, which cuts its pager icons from its strip.</summary>
        [Fact]
        public void ConnectionDialogCutsItsPagerIcons()
        {
            Shell.Start();
            using (Form form = (Form)Activator.CreateInstance(System.Reflection.Assembly.Load("054_SytaTor").GetType("ConnectionEditorForm"), true))
            {
                ImageList images = (ImageList)form.GetType().GetField("imageList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
                Assert.Equal(5, images.Images.Count);
            }
        }

        /// <summary>Enter on the start page's action list with no item selected does nothing.</summary>
        [Fact]
        public void StartPageActionsIgnoreEnterWithNoItemSelected()
        {
            Shell.Start();
            using (Control workspace = (Control)Activator.CreateInstance(System.Reflection.Assembly.Load("054_SytaTor").GetType("WorkspaceControl"), true))
            {
                ListBox actions = (ListBox)workspace.GetType().GetField("lbActions", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(workspace);
                Assert.Equal(-1, actions.SelectedIndex);
                typeof(ListBox).GetMethod("OnKeyPress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(actions, new object[] { new KeyPressEventArgs('\r') });
            }
        }

        /// <summary>A dialog comes back at the size it was closed with (kept unscaled by the font's scaling, rescaled on load).</summary>
        [Fact]
        public void DialogOpensAtTheSizeItClosedWith()
        {
            Shell.Start();
            System.Drawing.Size closed = System.Drawing.Size.Empty, opened = System.Drawing.Size.Empty;
            for (int i = 0; i < 2; i++)
                using (Form form = (Form)Activator.CreateInstance(System.Reflection.Assembly.Load("054_SytaTor").GetType("ConnectionEditorForm"), true))
                {
                    form.Show();
                    Application.DoEvents();
                    opened = form.Size;
                    if (i == 0)
                        // The user drags the dialog to another size (one of two, so that a size kept from an earlier run differs).
                        form.Size = closed = form.Size.Width == 760 ? new System.Drawing.Size(780, 620) : new System.Drawing.Size(760, 600);
                    form.Close();
                }
            Assert.Equal(closed, opened);
        }
    }
}
