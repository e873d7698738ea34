using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Data.Export;

namespace Devart.SytaTor.Wizards
{
    /// <summary>
    /// A page of a wizard. LoadState fills the page from the wizard when it is shown (reload is
    /// true the first time), SaveState writes it back when the page is left.
    /// </summary>
    public class WizardPage : UserControl
    {
        private readonly IWizard wizard;

        public WizardPage()
        {
        }

        public WizardPage(IWizard wizard)
        {
            this.wizard = wizard;
        }

        public IWizard Wizard
        {
            get { return wizard; }
        }

        public string Caption { get; set; }

        public string Description { get; set; }

        public string HelpKeyword { get; set; }

        /// <summary>Whether the Next button is enabled on this page.</summary>
        protected virtual bool CanContinue
        {
            get { return true; }
            set { }
        }

        internal bool CanGoNext
        {
            get { return CanContinue; }
        }

        protected void UpdateButtons()
        {
            if (wizard != null)
                wizard.UpdateButtons();
        }

        /// <summary>True while LoadState fills the page, so handlers can tell it from user edits.</summary>
        protected bool IsLoading { get; private set; }

        public void LoadState(bool reload)
        {
            IsLoading = true;
            try
            {
                LoadStateInternal(reload);
            }
            finally
            {
                IsLoading = false;
            }
        }

        protected virtual void LoadStateInternal(bool reload)
        {
        }

        public virtual void SaveState()
        {
        }
    }

    /// <summary>
    /// Asks for the file a data export writes.
    /// </summary>
    public class FileFormatPage : WizardPage
    {
        private readonly TextBox edFileName = new TextBox();

        public FileFormatPage(IWizard wizard) : base(wizard)
        {
            Label lbFileName = new Label();
            lbFileName.SetBounds(33, 40, 120, 20);
            lbFileName.Text = "File name:";
            edFileName.SetBounds(33, 62, 340, 20);
            edFileName.TextChanged += delegate { UpdateButtons(); };
            Button btBrowse = new Button();
            btBrowse.SetBounds(380, 60, 30, 24);
            btBrowse.Text = "...";
            btBrowse.Click += delegate
            {
                edFileName.Text = GetExportFileName(edFileName.Text, ((DataExportWizard)Wizard).ExportFormat);
            };
            Controls.AddRange(new Control[] { lbFileName, edFileName, btBrowse });
        }

        protected override bool CanContinue
        {
            get { return edFileName.Text.Length > 0; }
        }

        protected override void LoadStateInternal(bool reload)
        {
            edFileName.Text = ((DataExportWizard)Wizard).FileName;
            UpdateButtons();
        }

        public override void SaveState()
        {
            ((DataExportWizard)Wizard).FileName = edFileName.Text;
        }

        /// <summary>
        /// Asks for the file to write in the given format; the current name is kept when the user
        /// cancels.
        /// </summary>
        public static string GetExportFileName(string fileName, ExportFormat format)
        {
            string extension = format == ExportFormat.Access ? "mdb" : format == ExportFormat.Text ? "txt" : format.ToString().ToLowerInvariant();
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.FileName = fileName;
                dialog.DefaultExt = extension;
                dialog.Filter = string.Format("{0} files (*.{1})|*.{1}|All files (*.*)|*.*", format, extension);
                dialog.OverwritePrompt = format != ExportFormat.Access;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : fileName;
            }
        }
    }

    /// <summary>
    /// Shows the wizard's progress while its action runs.
    /// </summary>
    public class ProgressPage : WizardPage
    {
        private readonly ProgressControl progress = new ProgressControl();

        public ProgressPage(IWizard wizard) : base(wizard)
        {
            progress.Dock = DockStyle.Fill;
            progress.ShowAdditionalOperation = false;
            Controls.Add(progress);
            wizard.Progress += delegate(object sender, WizardProgressEventArgs e) { progress.ShowProgress(e); };
        }
    }

    /// <summary>
    /// Lets the user pick files, or folders with a file mask, for the wizard's action
    /// ("WizardPropertySelectedItems", "...FileMask", "...IncludeSubFolders",
    /// "...KeepModifiedfilesOpen").
    /// </summary>
    public class ChooseItemsPage : WizardPage
    {
        private readonly ListBox lbItems = new ListBox();
        private readonly Button btAdd = new Button();
        private readonly Button btRemove = new Button();
        private readonly TextBox edMask = new TextBox();
        private readonly CheckBox chSubFolders = new CheckBox();
        private readonly CheckBox chKeepOpen = new CheckBox();
        private bool files;

        public ChooseItemsPage(IWizard wizard) : base(wizard)
        {
            lbItems.SetBounds(12, 8, 370, 180);
            lbItems.SelectionMode = SelectionMode.MultiExtended;
            btAdd.SetBounds(392, 8, 90, 24);
            btAdd.Text = "&Add...";
            btRemove.SetBounds(392, 38, 90, 24);
            btRemove.Text = "&Remove";
            edMask.SetBounds(12, 196, 200, 20);
            chSubFolders.SetBounds(224, 196, 200, 20);
            chSubFolders.Text = "Include subfolders";
            chKeepOpen.SetBounds(12, 224, 370, 20);
            chKeepOpen.Text = "Keep modified files open";
            btAdd.Click += delegate { AddItems(); };
            btRemove.Click += delegate
            {
                while (lbItems.SelectedIndices.Count > 0)
                    lbItems.Items.RemoveAt(lbItems.SelectedIndices[0]);
                UpdateButtons();
            };
            Controls.AddRange(new Control[] { lbItems, btAdd, btRemove, edMask, chSubFolders, chKeepOpen });
        }

        protected override bool CanContinue
        {
            get { return lbItems.Items.Count > 0; }
        }

        protected override void LoadStateInternal(bool reload)
        {
            files = (bool)Wizard.GetProperty("WizardPropertySourceIsFiles");
            edMask.Visible = chSubFolders.Visible = !files;
            if (reload)
            {
                edMask.Text = (string)Wizard.GetProperty("WizardPropertyFileMask");
                if (edMask.Text.Length == 0)
                    edMask.Text = "*.sql";
                chSubFolders.Checked = (bool)Wizard.GetProperty("WizardPropertyIncludeSubFolders");
                chKeepOpen.Checked = (bool)Wizard.GetProperty("WizardPropertyKeepModifiedfilesOpen");
            }
            UpdateButtons();
        }

        public override void SaveState()
        {
            string[] items = new string[lbItems.Items.Count];
            lbItems.Items.CopyTo(items, 0);
            Wizard.SetProperty("WizardPropertySelectedItems", items);
            Wizard.SetProperty("WizardPropertyFileMask", edMask.Text);
            Wizard.SetProperty("WizardPropertyIncludeSubFolders", chSubFolders.Checked);
            Wizard.SetProperty("WizardPropertyKeepModifiedfilesOpen", chKeepOpen.Checked);
        }

        private void AddItems()
        {
            if (files)
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Multiselect = true;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        lbItems.Items.AddRange(dialog.FileNames);
                }
            }
            else
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        lbItems.Items.Add(dialog.SelectedPath);
            }
            UpdateButtons();
        }
    }

    /// <summary>
    /// Asks before files are formatted in place; it can switch to keeping them open in editors
    /// and can stop asking.
    /// </summary>
    public class FormatConfirmDialog : Form
    {
        private readonly CheckBox chDontAsk = new CheckBox();
        private readonly CheckBox chKeepOpen = new CheckBox();

        public FormatConfirmDialog()
        {
            Text = "SQL Formatting";
            ClientSize = new Size(400, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Label lbText = new Label();
            lbText.SetBounds(12, 10, 376, 32);
            lbText.Text = "The selected files will be overwritten with the formatted text. Continue?";
            chKeepOpen.SetBounds(12, 46, 376, 20);
            chKeepOpen.Text = "Open the modified files in editors instead";
            chDontAsk.SetBounds(12, 70, 376, 20);
            chDontAsk.Text = "Do not show this message again";
            Button btYes = new Button();
            btYes.SetBounds(220, 98, 80, 24);
            btYes.Text = "&Yes";
            btYes.DialogResult = DialogResult.Yes;
            Button btNo = new Button();
            btNo.SetBounds(308, 98, 80, 24);
            btNo.Text = "&No";
            btNo.DialogResult = DialogResult.No;
            AcceptButton = btYes;
            CancelButton = btNo;
            Controls.AddRange(new Control[] { lbText, chKeepOpen, chDontAsk, btYes, btNo });
        }

        /// <summary>True while the message is still to be shown next time.</summary>
        public bool CheckTagStatus()
        {
            return !chDontAsk.Checked;
        }

        public bool KeepOpenStatus()
        {
            return chKeepOpen.Checked;
        }
    }

    /// <summary>
    /// Base of the option pages of the table-drawing formats (HTML, RTF, PDF): table border.
    /// </summary>
    public class GraphicsBaseOptionsPage : WizardPage
    {
        protected NumericUpDown edBorderWidth = new NumericUpDown();
        private readonly Button btBorderColor = new Button();

        public GraphicsBaseOptionsPage(IWizard wizard) : base(wizard)
        {
            Label lbBorder = new Label();
            lbBorder.SetBounds(33, 94, 120, 20);
            lbBorder.Text = "Border width:";
            edBorderWidth.SetBounds(161, 92, 60, 20);
            edBorderWidth.Maximum = 10;
            btBorderColor.SetBounds(230, 90, 110, 24);
            btBorderColor.Text = "Border color...";
            btBorderColor.Click += delegate
            {
                using (ColorDialog dialog = new ColorDialog())
                {
                    dialog.Color = btBorderColor.BackColor;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        btBorderColor.BackColor = dialog.Color;
                }
            };
            Controls.AddRange(new Control[] { lbBorder, edBorderWidth, btBorderColor });
        }

        protected void LoadTableStyle(TableStyle style)
        {
            edBorderWidth.Value = style.BorderWidth;
            btBorderColor.BackColor = style.BorderColor;
        }

        protected void SaveTableStyle(TableStyle style, int borderWidth)
        {
            style.BorderWidth = borderWidth;
            style.BorderColor = btBorderColor.BackColor;
        }
    }
}
