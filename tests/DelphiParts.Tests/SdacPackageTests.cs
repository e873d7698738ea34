using System;
using System.Linq;
using Borland.Vcl.Design.Units;
using JallaRel.Sdac;
using JallaRel.Sdac.Design;
using JallaRel.Sdac.Design.Units;
using Xunit;
using WF = System.Windows.Forms;

namespace DelphiParts.Tests
{
    // The SDAC design package as the IDE loads it: its registration (once per process, as the IDE installs the package).
    [Collection("Modal forms")]
    public class SdacPackageTests
    {
        // The package's start marks the process with the IDE's atom, as the IDE's load does; the mark is taken away again,
        // so that the other tests stay behind the SDAC trial check (SdacTests runs in the same collection, not alongside).
        static SdacPackageTests()
        {
            MSDesign.Register();
            Borland.Vcl.GlobalAtoms.Delete(Borland.Vcl.GlobalAtoms.Find("EC31E0F6A84A-404D-BD7F-DF2AAFBB6A31"));
        }

        static WF.Control Find(WF.Control Parent, string Name) =>
            Parent.Name == Name ? Parent : Parent.Controls.Cast<WF.Control>().Select(c => Find(c, Name)).FirstOrDefault(c => c != null);

        // The palette registration (MSReg) puts the DAC's batch-move component and the SQL Server components on their pages.
        [Fact]
        public void PaletteRegistrationPutsTheComponentsOnTheirPages()
        {
            MSReg.Register();
            Assert.Contains(Borland.Vcl.Units.Classes.Palette["Data Access"], c => c.InstanceType() == typeof(JallaRel.Dac.TCRBatchMove));
            Assert.Contains(Borland.Vcl.Units.Classes.Palette["SQL Server Access"], c => c.InstanceType() == typeof(TMSTransaction));
        }

        // The registration gives the IDE stand-in the connection's component editor; that editor, as the IDE makes it for
        // a TMSConnection, offers the connection editor among its verbs, and the verb opens the connection editor form on
        // the connection (other forms, such as the offer of the missing database tools, are declined).
        [Fact]
        public void RegisteredConnectionEditorVerbOpensTheConnectionEditorOnTheConnection()
        {
            Assert.Equal(typeof(TMSConnectionEditor),
                DesignIntf.ComponentEditors.Single(e => e.Key.InstanceType() == typeof(TMSConnection)).Value.InstanceType());
            var connection = new TMSConnection(null) { Server = "dbhost", Username = "sa" };
            string server = null;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = WF.Application.OpenForms.Cast<WF.Form>().LastOrDefault();
                if (form == null) return;
                if (Find(form, "edServer") != null) { timer.Stop(); server = Find(form, "edServer").Text; }
                form.Close();
            };
            timer.Start();
            try
            {
                var editor = new TMSConnectionEditor(connection, null);
                int verb = Enumerable.Range(0, editor.GetVerbCount()).Single(i => editor.GetVerb(i) == "Connection Editor...");
                editor.ExecuteVerb(verb);
            }
            finally { timer.Dispose(); }
            Assert.Equal("dbhost", server);
        }
    }
}
