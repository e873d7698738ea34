/*
 * Extends the shared graphics options page for RTF export with a Unicode checkbox. After the base
 * logic runs, SaveState writes the checkbox value, then the table style and border width, into the
 * RtfExport options. LoadStateInternal reads them back in the same order.
 */
using System.Windows.Forms;
using Devart.Data.Export.Rtf;

namespace Devart.SytaTor.Wizards
{
    public class RtfOptionsPage : GraphicsBaseOptionsPage
    {
        /// <summary>
        /// The only control this page adds. Its caption is set by InitializeLocalization after
        /// InitializeComponent.
        /// </summary>
        private CheckBox chkUseUnicode;

        public RtfOptionsPage(IWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            InitializeLocalization();
        }

        public override void SaveState()
        {
            base.SaveState();
            RtfExport export = (RtfExport)((DataExportWizard)Wizard).ExportInstance;
            export.Options.SetUnicode(chkUseUnicode.Checked);
            SaveTableStyle(export.Options.TableStyle, (int)edBorderWidth.Value);
        }

        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);
            RtfExport export = (RtfExport)((DataExportWizard)Wizard).ExportInstance;
            chkUseUnicode.Checked = export.Options.Unicode;
            LoadTableStyle(export.Options.TableStyle);
            edBorderWidth.Value = (decimal)export.Options.TableStyle.BorderWidth;
        }


        #region InitializeComponent

        private void InitializeComponent()
        {
            this.chkUseUnicode = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // chkUseUnicode
            // 
            this.chkUseUnicode.AutoSize = true;
            this.chkUseUnicode.Location = new System.Drawing.Point(366, 92);
            this.chkUseUnicode.Name = "chkUseUnicode";
            this.chkUseUnicode.Size = new System.Drawing.Size(86, 17);
            this.chkUseUnicode.TabIndex = 24;
            this.chkUseUnicode.UseVisualStyleBackColor = true;
            // 
            // RtfOptionsPage
            // 
            this.Controls.Add(this.chkUseUnicode);
            this.Name = "RtfOptionsPage";
            this.Location = new System.Drawing.Point(0, 72);
            this.Size = new System.Drawing.Size(495, 268);
            this.ResumeLayout(false);

        }

        private void InitializeLocalization()
        {
            chkUseUnicode.Text = WizardsRes.RtfOptionsPage_chkUseUnicodeText;
        }
        #endregion
    }
}
