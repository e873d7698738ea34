using System.Linq;
using JallaRel.Dac.Design.Units;
using JallaRel.MyDac.Design;
using Xunit;
using WF = System.Windows.Forms;

namespace DelphiParts.Tests
{
    [Collection("Modal forms")]
    public class DownloadFormTests
    {
        // As the MyDAC menu's developer tools item: the MyDAC design rules set the tools' download offer (the DAC's
        // Download unit keeps it) and the download form shows it, here in the developer edition notice's layout: its
        // caption and, in the wrapping third line, the tools' name.
        [Fact]
        public void DownloadFormShowsTheOfferTheProductSet()
        {
            string caption = null, wrap = null;
            bool wrapShown = false, text3Shown = true;
            var timer = new WF.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = WF.Application.OpenForms.Cast<WF.Form>().LastOrDefault(f => f.Controls.Find("lblText3Wrap", true).Length > 0);
                if (form == null) return;
                timer.Stop();
                caption = form.Text;
                var w = form.Controls.Find("lblText3Wrap", true).Single();
                wrap = w.Text;
                wrapShown = w.Visible;
                text3Shown = form.Controls.Find("lblText3", true).Single().Visible;
                form.Close();
            };
            timer.Start();
            try
            {
                TMyDesignUtilsAlias.f.bo.SetDBToolsDownloadParams(false, false);
                Assert.False(Download.DownloadTools(true));
            }
            finally { timer.Dispose(); }
            Assert.Equal(Download.DialogCaptionStr, caption);
            Assert.Contains(Download.ToolsNameStr, wrap);
            Assert.NotEqual(Download.ToolsNameStr, wrap);
            Assert.True(wrapShown);
            Assert.False(text3Shown);
            Assert.Equal("http://www.vendor.example/mysqldevtools/mysqldevbds5dac.exe", Download.UrlExeStr);
        }
    }
}
