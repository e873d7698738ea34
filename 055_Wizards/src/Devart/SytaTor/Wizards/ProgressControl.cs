/*
 * Shows two labeled progress bars, both ranging from 0 to 100: the top one for the overall work
 * and the lower one for the current step. ShowProgress copies messages and positions from
 * WizardProgressEventArgs into them. The lower pair is updated only while it is visible.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Devart.SytaTor.Wizards
{
    /// <summary>
    /// Shows the progress of the overall operation and of the current one.
    /// </summary>
    public class ProgressControl : UserControl
    {
        private ProgressBarControl pbOperations;
        private ProgressBarControl pbCurrentOperation;
        private Label lbOperations;
        private Label lbCurrentOperation;
        private Container components;

        /// <summary>
        /// Write-only. It hides or shows the label and its bar together, so checking the label's
        /// visibility also tells whether the bar is visible.
        /// </summary>
        public bool ShowAdditionalOperation
        {
            set
            {
                lbCurrentOperation.Visible = value;
                pbCurrentOperation.Visible = value;
            }
        }

        public ProgressControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        public void ShowProgress(WizardProgressEventArgs e)
        {
            lbOperations.Text = e.MainMessage;
            pbOperations.Position = e.MainPosition;
            // While the lower pair is hidden, SubMessage and SubPosition are ignored.
            if (lbCurrentOperation.Visible)
            {
                lbCurrentOperation.Text = e.SubMessage;
                pbCurrentOperation.Position = e.SubPosition;
            }
        }

        private void InitializeComponent()
        {
            pbOperations = new ProgressBarControl();
            pbCurrentOperation = new ProgressBarControl();
            lbOperations = new Label();
            lbCurrentOperation = new Label();
            ((ISupportInitialize)pbOperations.Properties).BeginInit();
            ((ISupportInitialize)pbCurrentOperation.Properties).BeginInit();
            SuspendLayout();
            // pbOperations
            pbOperations.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            pbOperations.Location = new Point(7, 37);
            pbOperations.Name = "pbOperations";
            pbOperations.Size = new Size(385, 14);
            pbOperations.TabIndex = 1;
            pbOperations.TabStop = false;
            pbOperations.Properties.Maximum = 100;
            pbOperations.Properties.Minimum = 0;
            // pbCurrentOperation
            pbCurrentOperation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            pbCurrentOperation.Location = new Point(7, 77);
            pbCurrentOperation.Name = "pbCurrentOperation";
            pbCurrentOperation.Size = new Size(385, 14);
            pbCurrentOperation.TabIndex = 0;
            pbCurrentOperation.TabStop = false;
            pbCurrentOperation.Properties.Maximum = 100;
            pbCurrentOperation.Properties.Minimum = 0;
            // lbOperations
            lbOperations.AutoSize = true;
            lbOperations.Location = new Point(7, 21);
            lbOperations.Name = "lbOperations";
            lbOperations.Size = new Size(35, 13);
            lbOperations.TabIndex = 2;
            lbOperations.Text = "";
            // lbCurrentOperation
            lbCurrentOperation.AutoSize = true;
            lbCurrentOperation.Location = new Point(7, 61);
            lbCurrentOperation.Name = "lbCurrentOperation";
            lbCurrentOperation.Size = new Size(35, 13);
            lbCurrentOperation.TabIndex = 3;
            lbCurrentOperation.Text = "";
            // ProgressControl
            Controls.AddRange(new Control[] { pbCurrentOperation, pbOperations, lbOperations, lbCurrentOperation });
            Name = "ProgressControl";
            Size = new Size(400, 112);
            ResumeLayout(false);
            ((ISupportInitialize)pbOperations.Properties).EndInit();
            ((ISupportInitialize)pbCurrentOperation.Properties).EndInit();
        }
    }
}
