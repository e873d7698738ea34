/*
 * Edits the precision of a DBF export with a spin editor that takes whole numbers from 0 to 18 and
 * shows 2 until state is loaded. LoadStateInternal and SaveState run the base page logic first,
 * then copy Options.Precision into or out of the editor.
 */
using System.Drawing;
using System.Windows.Forms;
using Devart.Data.Export.Dbf;
using static JallaRel.DbTools.ServiceManager;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace Devart.SytaTor.Wizards
{
    public class DbfOptionsPage : WizardPage
    {
        private Label lbScale;
        private Label lbDescription;
        private SpinEdit edScale;

        public DbfOptionsPage(IWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            InitializeLocalization();

            // When the product language value equals 1049, the editor moves from x=95 to x=130.
            if ((int)Shell.ProductInfo.Language == 1049)
            {
                SuspendLayout();
                edScale.Location = new Point(130, 30);
                ResumeLayout();
            }
        }

        public override void SaveState()
        {
            base.SaveState();
            // The byte cast below fits, because the editor's range is 0 to 18.
            DataExportWizard wizard = (DataExportWizard)Wizard;
            ((DbfExport)wizard.ExportInstance).Options.SetPrecision((byte)edScale.Value);
        }

        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);
            DataExportWizard wizard = (DataExportWizard)Wizard;
            edScale.Value = ((DbfExport)wizard.ExportInstance).Options.Precision;
        }

        private void InitializeComponent()
        {
            this.lbScale = new System.Windows.Forms.Label();
            this.lbDescription = new System.Windows.Forms.Label();
            this.edScale = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.edScale.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // edScale
            // 
            this.edScale.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.edScale.Location = new System.Drawing.Point(95, 30);
            this.edScale.Name = "edScale";
            this.edScale.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.edScale.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edScale.Properties.IsFloatValue = false;
            this.edScale.Properties.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.edScale.Properties.MaxValue = new decimal(new int[] {
            18,
            0,
            0,
            0});
            this.edScale.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.edScale.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.edScale.Properties.Mask.EditMask = "N00";
            this.edScale.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.edScale.Size = new System.Drawing.Size(50, 22);
            this.edScale.TabIndex = 2;
            // 
            // lbDescription
            // 
            this.lbDescription.AutoSize = true;
            this.lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbDescription.Location = new System.Drawing.Point(17, 10);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(304, 15);
            this.lbDescription.TabIndex = 0;
            // 
            // lbScale
            // 
            this.lbScale.AutoSize = true;
            this.lbScale.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbScale.Location = new System.Drawing.Point(17, 33);
            this.lbScale.Name = "lbScale";
            this.lbScale.Size = new System.Drawing.Size(0, 13);
            this.lbScale.TabIndex = 1;
            // 
            // DbfOptionsPage
            // 
            this.Controls.Add(this.lbDescription);
            this.Controls.Add(this.edScale);
            this.Controls.Add(this.lbScale);
            this.Name = "DbfOptionsPage";
            this.Location = new System.Drawing.Point(0, 72);
            this.Size = new System.Drawing.Size(495, 268);
            ((System.ComponentModel.ISupportInitialize)(this.edScale.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        private void InitializeLocalization()
        {
            lbScale.Text = WizardSR.DbfOptionsPage_ScaleText;
            lbDescription.Text = WizardSR.DbfOptionsPage_DescriptionText;
        }
    }
}
