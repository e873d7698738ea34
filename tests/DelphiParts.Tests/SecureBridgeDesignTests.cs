using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Borland.Vcl.Design;
using Borland.Vcl.Design.Units;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Design.Units;
using Xunit;
using WF = System.Windows.Forms;

namespace DelphiParts.Tests
{
    // The SecureBridge design package's editors as the IDE opens them after the package's registration. The package's
    // start marks the process with the IDE's atom (which the SSH key exchange's trial check looks for), so each test
    // runs in an application domain of its own and reads back what the editor did there.
    [Collection("Modal forms")]
    public class SecureBridgeDesignTests
    {
        static string[] InDomain(CrossAppDomainDelegate Job, string Dir)
        {
            var domain = AppDomain.CreateDomain("SecureBridge design package", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("dir", Dir);
                domain.DoCallBack(Job);
                return (string[])domain.GetData("read");
            }
            finally { AppDomain.Unload(domain); }
        }

        static WF.Control Find(WF.Control Parent, string Name) =>
            Parent.Name == Name ? Parent : Parent.Controls.Cast<WF.Control>().Select(c => Find(c, Name)).FirstOrDefault(c => c != null);

        // Runs the steps one a tick on the top form; a step that opens a modal dialog clicks from a timer of its own.
        static WF.Timer Steps(params Action<WF.Form>[] Steps)
        {
            var queue = new Queue<Action<WF.Form>>(Steps);
            var timer = new WF.Timer { Interval = 300 };
            timer.Tick += (s, e) => { if (queue.Count > 0) queue.Dequeue()(WF.Application.OpenForms.Cast<WF.Form>().Last()); };
            timer.Start();
            return timer;
        }

        static void ClickLater(WF.Control Button)
        {
            var timer = new WF.Timer { Interval = 1 };
            timer.Tick += (s, e) => { timer.Dispose(); ((WF.Button)Button).PerformClick(); };
            timer.Start();
        }

        // The save dialog: the file name box and its Save button.
        static void SaveAs(WF.Form Dialog, string FileName)
        {
            Dialog.Controls.OfType<WF.ComboBox>().Where(c => c.GetType() == typeof(WF.ComboBox)).ElementAt(1).Text = FileName;
            Dialog.Controls.OfType<WF.Button>().Single(b => b.Text == "Save").PerformClick();
        }

        static void ExportKeysFromTheStorageEditor()
        {
            string dir = (string)AppDomain.CurrentDomain.GetData("dir");
            var storage = new TScFileStorage(null) { Path = Path.Combine(dir, "storage") };
            var key = new TScKey(storage.Keys) { KeyName = "sshkey" };
            key.ImportFrom(Path.Combine(dir, "id_rsa"), "");
            ScDesign.Register();
            var editorClass = DesignIntf.ComponentEditors.Single(e => e.Key.InstanceType() == typeof(TScFileStorage)).Value;
            var editor = (TComponentEditor)Activator.CreateInstance(editorClass.InstanceType(), storage, null);
            string listed = null, overlaps = null;
            var timer = Steps(
                form =>
                {
                    var list = Find(form, "lbItemName");
                    listed = string.Join(",", ((WF.ListBox)list).Items.Cast<string>());
                    // The key's fields stand beside the list, not under it.
                    overlaps = string.Join(",", new[] { "edKeyName", "btExportPublic" }.Where(n => list.RectangleToScreen(list.ClientRectangle).IntersectsWith(Find(form, n).RectangleToScreen(Find(form, n).ClientRectangle))));
                    ClickLater(Find(form, "btExportPublic"));
                },
                dialog => SaveAs(dialog, Path.Combine(dir, "exported")),
                form => ClickLater(Find(form, "btExportPrivate")),
                dialog => SaveAs(dialog, Path.Combine(dir, "exported_private")),
                form => ((WF.Button)Find(form, "btCancel")).PerformClick());
            try { editor.ExecuteVerb(0); }
            finally { timer.Dispose(); }
            AppDomain.CurrentDomain.SetData("read", new[] { listed, overlaps });
        }

        // The storage editor on a file storage whose folder holds a key that ssh-keygen made lists the key on its Keys
        // tab; its Export public writes the OpenSSH public key file and its Export private the SSH private key file,
        // which ssh-keygen reads as the original key.
        [Fact]
        public void StorageEditorListsTheKeyAndExportsItsPublicAndPrivateKeys()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sbdesign_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "storage"));
            try
            {
                SecureBridgeKeyFileTests.Run("ssh-keygen", "-q -t rsa -b 2048 -m PEM -N \"\" -f " + Path.Combine(dir, "id_rsa"));
                string[] read = InDomain(ExportKeysFromTheStorageEditor, dir);
                Assert.Equal("sshkey", read[0]);
                Assert.Equal("", read[1]);
                Assert.Equal(SecureBridgeKeyFileTests.Run("ssh-keygen", "-l -f " + Path.Combine(dir, "id_rsa.pub")).Split(' ')[1],
                    SecureBridgeKeyFileTests.Run("ssh-keygen", "-l -f " + Path.Combine(dir, "exported.pub")).Split(' ')[1]);
                string exportedPrivate = Path.Combine(dir, "exported_private.ssl");
                SecureBridgeKeyFileTests.Run("chmod", "600 " + exportedPrivate);
                Assert.Equal(string.Join(" ", File.ReadAllText(Path.Combine(dir, "id_rsa.pub")).Split(' ').Take(2)),
                    SecureBridgeKeyFileTests.Run("ssh-keygen", "-y -f " + exportedPrivate));
            }
            finally { Directory.Delete(dir, true); }
        }

        static void MoveCipherInTheAlgorithmsEditor()
        {
            ScDesign.Register();
            var client = new TScSSHClient(null);
            string before = client.CiphersClient.AsString;
            var entry = DesignIntf.PropertyEditors.Single(e => e.ComponentClass?.InstanceType() == typeof(TScSSHClient) && e.PropertyName == "CiphersClient");
            var editor = (TPropertyEditor)Activator.CreateInstance(entry.EditorClass.InstanceType(), (IDesigner)null, 1);
            editor.SetPropEntry(0, client, typeof(TScSSHClient).GetProperty("CiphersClient"));
            var timer = Steps(form =>
            {
                var used = (WF.ListBox)Find(form, "DstList");
                used.ClearSelected();
                used.SetSelected(2, true);
                typeof(WF.Control).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(used, new object[] { EventArgs.Empty });
                ((WF.Button)Find(form, "UpBtn")).PerformClick();
                ((WF.Button)Find(form, "btOk")).PerformClick();
            });
            try { editor.Edit(); }
            finally { timer.Dispose(); }
            AppDomain.CurrentDomain.SetData("read", new[] { before, client.CiphersClient.AsString });
        }

        // The algorithms editor on an SSH client's CiphersClient lists the ciphers in use in their order; moving the
        // third one up and saving puts it second in the client's cipher list.
        [Fact]
        public void AlgorithmsEditorSavesTheMovedCipherOrder()
        {
            string[] read = InDomain(MoveCipherInTheAlgorithmsEditor, null);
            string[] before = read[0].Split(',');
            Assert.Equal(new[] { before[0], before[2], before[1], before[3] }, read[1].Split(','));
        }
    }
}
