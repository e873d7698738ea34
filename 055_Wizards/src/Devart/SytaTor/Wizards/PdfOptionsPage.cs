/*
 * Adds PDF handling to the shared graphics options page. After the base logic runs, the PdfExport
 * table style and border width are written or read through the inherited SaveTableStyle and
 * LoadTableStyle helpers and the inherited border-width editor.
 */
using System.Windows.Forms;
using Devart.Data.Export.Pdf;

namespace Devart.SytaTor.Wizards
{
    public class PdfOptionsPage : GraphicsBaseOptionsPage
    {
        public PdfOptionsPage(IWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
        }

        public override void SaveState()
        {
            base.SaveState();
            PdfExport export = (PdfExport)((DataExportWizard)Wizard).ExportInstance;
            // The decimal editor value is truncated to an int for the border width.
            SaveTableStyle(export.Options.TableStyle, (int)edBorderWidth.Value);
        }

        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);
            PdfExport export = (PdfExport)((DataExportWizard)Wizard).ExportInstance;
            LoadTableStyle(export.Options.TableStyle);
            edBorderWidth.Value = (decimal)export.Options.TableStyle.BorderWidth;
        }

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PdfOptionsPage
            // 
            this.Name = "PdfOptionsPage";
            this.Location = new System.Drawing.Point(0, 72);
            this.Size = new System.Drawing.Size(495, 268);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
