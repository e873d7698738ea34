/*
 * Adds HTML handling to the shared graphics options page. After the base logic runs, the
 * HtmlExport table style is written or read through the inherited SaveTableStyle and
 * LoadTableStyle helpers, along with the inherited border-width editor.
 */
using System.Windows.Forms;
using Devart.Data.Export.Html;

namespace Devart.SytaTor.Wizards
{
    public class HtmlOptionsPage : GraphicsBaseOptionsPage
    {
        public HtmlOptionsPage(IWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
        }

        public override void SaveState()
        {
            base.SaveState();
            HtmlExport export = (HtmlExport)((DataExportWizard)Wizard).ExportInstance;
            // The decimal editor value is truncated to an int for the border width.
            SaveTableStyle(export.Options.TableStyle, (int)edBorderWidth.Value);
        }

        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);
            HtmlExport export = (HtmlExport)((DataExportWizard)Wizard).ExportInstance;
            LoadTableStyle(export.Options.TableStyle);
            edBorderWidth.Value = export.Options.TableStyle.BorderWidth;
        }

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HtmlOptionsPage
            // 
            this.Name = "HtmlOptionsPage";
            this.Location = new System.Drawing.Point(0, 72);
            this.Size = new System.Drawing.Size(495, 268);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
