/*
 * Edits the dump-file and parameter-file paths for the export or import wizard, and an index-file
 * path for import only. LoadState copies the paths and an OverwriteFiles flag set from the wizard;
 * for export, the first load replaces the paths with names built from the mode, server and schema.
 * Paths typed by hand add flags at SaveState; paths picked in a browse dialog clear them; both are
 * tracked through TextBox.Modified. Browsing starts in the wizard's default folder and updates it.
 * CanContinue stays true only while the dump and parameter paths are both non-empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Xml;
using JallaRel.Oracle;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.Export
{
    /// <summary>
    /// Summary description for UseFilePage.
    /// </summary>
    public class UseFilePage : ScalableControl, IWizardPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label lbOut;
        private System.Windows.Forms.Button btParFile;
        private System.Windows.Forms.TextBox edParFile;
        private System.Windows.Forms.Label lbParfile;
        private System.Windows.Forms.Button btOut;
        private System.Windows.Forms.TextBox edOut;
        private System.Windows.Forms.Button btIndex;
        private System.Windows.Forms.TextBox edIndex;
        private System.Windows.Forms.Label lbIndex;

        private bool isExport = true;
        /// <summary>
        /// Backs CanContinue. It starts true even though the text boxes start empty, and is updated
        /// only by edOut_TextChanged.
        /// </summary>
        private bool isCompleted = true;
        /// <summary>
        /// Each bit marks a path whose file may be overwritten; the set is reloaded from the wizard
        /// on every LoadState.
        /// </summary>
        private OverwriteFiles overwriteFiles = OverwriteFiles.None;
        /// <summary>
        /// Stored by LoadState and needed by DefaultFolder, so the browse buttons only work after
        /// LoadState has run.
        /// </summary>
        private IWizard wizard = null;

        public UseFilePage(bool export)
        {
            this.InitializeComponent();
            TranslateControls();

            isExport = export;

            // The index controls are hidden by the designer and appear only for import; export
            // swaps in its own parameter-file label.
            if (!export)
            {
                lbIndex.Visible = edIndex.Visible = btIndex.Visible = true;
            }
            else
            {
                lbParfile.Text = CheckBoxTexts.PromptUsefilePExportParfile();
            }
        }

        private void TranslateControls()
        {
            btOut.Text = CheckBoxTexts.StrBrowse();
            lbOut.Text = CheckBoxTexts.PromptUsefilePDumpfile();
            btParFile.Text = CheckBoxTexts.StrBrowseParFile();
            lbParfile.Text = CheckBoxTexts.PromptUsefilePImportParfile();
            btIndex.Text = CheckBoxTexts.StrBrowseIndex();
            lbIndex.Text = CheckBoxTexts.PromptUsefilePIndexfile();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region IWizardPage implementation
        public string Caption
        {
            get
            {
                if (isExport)
                    return WizardText.GlsUseFilesExportWizard();
                else
                    return WizardText.GlsUseFilesImportWizard();
            }
        }

        public string Description
        {
            get
            {
                if (isExport)
                    return WizardText.PromptUseFilesExportWizard();
                else
                    return WizardText.PromptUseFilesImportWizard();
            }
        }

        public bool CanContinue
        {
            get
            {
                return isCompleted;
            }
            set
            {
                isCompleted = value;
            }
        }

        public string HelpKeyword
        {
            get
            {
                if (isExport)
                    return OracleKeywords.ExportUseFile;
                else
                    return OracleKeywords.ImportUseFile;
            }
        }

        public void LoadState(IWizard wizard)
        {
            this.wizard = wizard;

            // Only one of the two as-casts below can match, so just one branch runs per call.
            ExportWizard work = wizard as ExportWizard;
            if (work != null)
            {
                string dumpFilePath, configFilePath;
                work.GetFilePaths(out dumpFilePath, out configFilePath);

                edOut.Text = dumpFilePath;
                edParFile.Text = configFilePath;

                overwriteFiles = work.GetOverwriteOption();

                // Later loads keep the paths the wizard already holds; only the first load builds
                // default names.
                if (autoAdded)
                    return;
                autoAdded = true;

                // For example, Table mode with schema name HR gives DefaultFolder\HR_tables. That
                // yields HR_tables plus ExtDMP for the dump, HR_tables_exp plus ExtPAR for the
                // parameters, and HR_tables plus ExtIDX for the hidden index box.
                string baseDumpFileName = GetBasePathFromMode(work.GetExportMode(), work);

                edIndex.Text = baseDumpFileName + "." + CommandIds.ExtIDX;
                edOut.Text = baseDumpFileName + "." + CommandIds.ExtDMP;
                edParFile.Text = baseDumpFileName + "_exp." + CommandIds.ExtPAR;
                // Cleared so that SaveState doesn't treat the generated names as hand edits and
                // add overwrite flags for them.
                edIndex.Modified = edOut.Modified = edParFile.Modified = false;
            }

            ImportWizard importWizard = wizard as ImportWizard;
            if (importWizard != null)
            {
                string dumpFilePath;
                string configFilePath;
                string indexFilePath;

                importWizard.GetPaths(out dumpFilePath, out configFilePath, out indexFilePath);

                edOut.Text = dumpFilePath;
                edParFile.Text = configFilePath;
                edIndex.Text = indexFilePath;
                overwriteFiles = importWizard.OverwriteFiles;
            }
        }

        public void SaveState(IWizard wizard)
        {
            // A hand-edited parameter path adds the Config flag for both wizard types.
            if (edParFile.Modified)
                overwriteFiles |= OverwriteFiles.Config;

            ExportWizard work = wizard as ExportWizard;
            if (work != null)
            {
                // Only export flags a hand-edited dump path.
                if (edOut.Modified)
                    overwriteFiles |= OverwriteFiles.Dump;
                work.SetOverwriteOption(overwriteFiles);
                work.SetFilePaths(edOut.Text, edParFile.Text);
            }

            ImportWizard importWizard = wizard as ImportWizard;
            if (importWizard != null)
            {
                // An index path counts only when it was edited by hand and is not left empty.
                if (edIndex.Modified && edIndex.Text != String.Empty)
                    overwriteFiles |= OverwriteFiles.Index;
                importWizard.OverwriteFiles = overwriteFiles;
                importWizard.SetPaths(edOut.Text, edParFile.Text, edIndex.Text);
            }

            // Clearing the edit marks means a later SaveState adds flags only for edits made after
            // this one.
            edParFile.Modified = false;
            edOut.Modified = false;
            edIndex.Modified = false;
        }

        public void LoadFromXml(XmlTextReader reader)
        {
        }

        public void SaveToXml(XmlTextWriter writer)
        {
        }

        public event EventHandler CanContinueChanged;
        public event EventHandler ImmediateChanges;

        protected virtual void OnCanContinueChanged(EventArgs e)
        {
            if (this.CanContinueChanged != null)
                this.CanContinueChanged(this, e);
        }

        protected virtual void OnImmediateChanges(EventArgs e)
        {
            if (this.ImmediateChanges != null)
                this.ImmediateChanges(this, e);
        }
        #endregion

        private void UpdateCanContinue(bool b)
        {
            // Fires CanContinueChanged only on an actual change, not on every keystroke.
            if (b != isCompleted)
            {
                this.isCompleted = b;
                this.OnCanContinueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Drops the extension but keeps the dot, so that callers can insert a suffix before it:
        /// the directory "d" and the file "hr.dmp" give the path "d\hr.".
        /// </summary>
        private string ChangeExtensionToPoint(string path)
        {
            string resultPath = Path.GetDirectoryName(path);
            resultPath = Path.Combine(resultPath, Path.GetFileNameWithoutExtension(path));
            return resultPath + ".";
        }

        /// <summary>
        /// Uses the schema name, or the user id when there is no schema, for the Table names and
        /// for default-connection User names. Full and Space names, and User names on other
        /// connections, use the server name instead. An unknown mode gives an empty base, so the
        /// names become just the suffix and extension.
        /// </summary>
        private string GetBasePathFromMode(Modes mode, ExportWizard wiz)
        {
            string dbName;
            if (wiz.GetSchema() != null)
                dbName = wiz.GetSchema().Name;
            else
                dbName = wiz.GetUserId();
            string hostName = wiz.GetServer();

            string basePath;
            switch (mode)
            {
                case Modes.Full:
                    basePath = Path.Combine(DefaultFolder, hostName + "_full");
                    break;
                case Modes.Space:
                    basePath = Path.Combine(DefaultFolder, hostName + "_tablespaces");
                    break;
                case Modes.Table:
                    basePath = Path.Combine(DefaultFolder, dbName + "_tables");
                    break;
                case Modes.User:
                    if (wiz.GetConnectMode() == JallaRel.Oracle.OracleConnectMode.Default.ToString())
                        basePath = Path.Combine(DefaultFolder, dbName + "_full");
                    else
                        basePath = Path.Combine(DefaultFolder, hostName + "_users");
                    break;
                default:
                    basePath = string.Empty;
                    break;
            }

            return basePath;
        }

        private bool BrowseForOpenFile(
            ref string fileName, string filter, string title)
        {
            ValidatePathOptions options =
                ValidatePathOptions.MakeFullPathIfDefaultNameGiven;

            // ValidatePath may rewrite fileName against DefaultFolder; its result decides whether
            // the dialog preselects the file or only opens in that folder.
            ValidatePathResult validationResult =
                FileUtils.ValidatePath(
                    ref fileName, DefaultFolder, options);

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.CheckFileExists = true;
            ofd.CheckPathExists = true;
            ofd.RestoreDirectory = true;
            ofd.Filter = filter;

            switch (validationResult)
            {
                case ValidatePathResult.FileExists:
                    ofd.FileName = fileName;
                    break;
                case ValidatePathResult.OnlyPath:
                    ofd.InitialDirectory = fileName;
                    break;
                default:
                    // do nothing
                    break;
            }

            ofd.Multiselect = false;
            ofd.Title = title;

            bool result = false;

            // Only the open dialog guards ShowDialog. An InvalidOperationException is shown to the
            // user and traced, and result stays false.
            try
            {
                result = ofd.ShowDialog(this) == DialogResult.OK;
            }
            catch (InvalidOperationException e)
            {
                ServiceManager.Messages.ShowError(this, e);
                JallaRel.DbTools.Utils.Tracer.WriteException(e);
            }

            // A chosen file also becomes the wizard's default folder for later browsing.
            if (result)
            {
                fileName = ofd.FileName;
                DefaultFolder = Path.GetDirectoryName(fileName);
            }

            return result;
        }

        private bool BrowseForSaveFile(
            ref string fileName, string defaultExt,
            string filter, string title)
        {
            ValidatePathOptions options =
                ValidatePathOptions.MakeFullPathIfDefaultNameGiven;

            ValidatePathResult validationResult =
                FileUtils.ValidatePath(
                    ref fileName, DefaultFolder, options);

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.AddExtension = true;
            sfd.DefaultExt = defaultExt;
            sfd.Filter = filter;
            sfd.RestoreDirectory = true;

            // Any result other than FileExists treats fileName as the starting directory.
            if (validationResult == ValidatePathResult.FileExists)
                sfd.FileName = fileName;
            else
                sfd.InitialDirectory = fileName;

            sfd.OverwritePrompt = true;
            sfd.Title = title;
            sfd.ValidateNames = true;

            bool result = sfd.ShowDialog(this) == DialogResult.OK;

            if (result)
            {
                fileName = sfd.FileName;
                DefaultFolder = Path.GetDirectoryName(fileName);
            }

            return result;
        }

		#region Component Designer generated code
        private bool autoAdded = false;

        /// <summary>
        /// Casts the stored wizard according to isExport, so it needs wizard to have been set by
        /// LoadState.
        /// </summary>
        private string DefaultFolder
        {
            get
            {
                if (isExport)
                    return ((ExportWizard)wizard).GetExportFolder();
                else
                    return ((ImportWizard)wizard).DefaultFolder;
            }
            set
            {
                if (isExport)
                    ((ExportWizard)wizard).SetExportFolder(value);
                else
                    ((ImportWizard)wizard).DefaultFolder = value;
            }
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btOut = new System.Windows.Forms.Button();
            this.edOut = new System.Windows.Forms.TextBox();
            this.lbOut = new System.Windows.Forms.Label();
            this.btParFile = new System.Windows.Forms.Button();
            this.edParFile = new System.Windows.Forms.TextBox();
            this.lbParfile = new System.Windows.Forms.Label();
            this.btIndex = new System.Windows.Forms.Button();
            this.edIndex = new System.Windows.Forms.TextBox();
            this.lbIndex = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btOut
            // 
            this.btOut.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOut.Location = new System.Drawing.Point(368, 40);
            this.btOut.Name = "btOut";
            this.btOut.Size = new System.Drawing.Size(75, 21);
            this.btOut.TabIndex = 2;
            this.btOut.Click += new System.EventHandler(this.btOut_Click);
            // 
            // edOut
            // 
            this.edOut.Location = new System.Drawing.Point(48, 40);
            this.edOut.Name = "edOut";
            this.edOut.Size = new System.Drawing.Size(304, 21);
            this.edOut.TabIndex = 1;
            this.edOut.Text = "";
            this.edOut.TextChanged += new System.EventHandler(this.edOut_TextChanged);
            // 
            // lbOut
            // 
            this.lbOut.AutoSize = true;
            this.lbOut.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbOut.Location = new System.Drawing.Point(48, 24);
            this.lbOut.Name = "lbOut";
            this.lbOut.Size = new System.Drawing.Size(91, 14);
            this.lbOut.TabIndex = 0;
            // 
            // btParFile
            // 
            this.btParFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btParFile.Location = new System.Drawing.Point(368, 88);
            this.btParFile.Name = "btParFile";
            this.btParFile.Size = new System.Drawing.Size(75, 21);
            this.btParFile.TabIndex = 5;
            this.btParFile.Click += new System.EventHandler(this.btParFile_Click);
            // 
            // edParFile
            // 
            this.edParFile.Location = new System.Drawing.Point(48, 88);
            this.edParFile.Name = "edParFile";
            this.edParFile.Size = new System.Drawing.Size(304, 21);
            this.edParFile.TabIndex = 4;
            this.edParFile.Text = "";
            this.edParFile.TextChanged += new System.EventHandler(this.edOut_TextChanged);
            // 
            // lbParfile
            // 
            this.lbParfile.AutoSize = true;
            this.lbParfile.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbParfile.Location = new System.Drawing.Point(48, 72);
            this.lbParfile.Name = "lbParfile";
            this.lbParfile.Size = new System.Drawing.Size(78, 14);
            this.lbParfile.TabIndex = 3;
            // 
            // btIndex
            // 
            this.btIndex.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btIndex.Location = new System.Drawing.Point(368, 136);
            this.btIndex.Name = "btIndex";
            this.btIndex.Size = new System.Drawing.Size(75, 21);
            this.btIndex.TabIndex = 8;
            this.btIndex.Visible = false;
            this.btIndex.Click += new System.EventHandler(this.btIndex_Click);
            // 
            // edIndex
            // 
            this.edIndex.Location = new System.Drawing.Point(48, 136);
            this.edIndex.Name = "edIndex";
            this.edIndex.Size = new System.Drawing.Size(304, 21);
            this.edIndex.TabIndex = 7;
            this.edIndex.Text = "";
            this.edIndex.Visible = false;
            // 
            // lbIndex
            // 
            this.lbIndex.AutoSize = true;
            this.lbIndex.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbIndex.Location = new System.Drawing.Point(48, 120);
            this.lbIndex.Name = "lbIndex";
            this.lbIndex.Size = new System.Drawing.Size(55, 14);
            this.lbIndex.TabIndex = 6;
            this.lbIndex.Visible = false;
            // 
            // UseFilePage
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.btIndex,
                                                                          this.edIndex,
                                                                          this.lbIndex,
                                                                          this.btOut,
                                                                          this.edOut,
                                                                          this.lbOut,
                                                                          this.btParFile,
                                                                          this.edParFile,
                                                                          this.lbParfile});
            this.Location = new System.Drawing.Point(0, 72);
            this.Name = "UseFilePage";
            this.Size = new System.Drawing.Size(500, 270);
            this.ResumeLayout(false);
        }
		#endregion

        private void btParFile_Click(object sender, EventArgs e)
        {
            string fileName = edParFile.Text;
            string filter = String.Format("{0}|{1}",
                WizardText.FileFilterParamFile(),
                GlossaryRes.AnyFileFilter);
            if (BrowseForSaveFile(ref fileName, CommandIds.ExtPAR, filter,
                WizardText.StrConfigFilename()))
            {
                edParFile.Text = fileName;
                edParFile.Modified = false;
                // The save dialog's overwrite prompt has already covered an existing file, so the
                // Config flag is removed.
                overwriteFiles &= ~OverwriteFiles.Config;
            }
        }

        private void btOut_Click(object sender, EventArgs e)
        {
            string fileName = edOut.Text;
            string filter = String.Format("{0}|{1}",
                WizardText.FileFilterDumpFile(),
                GlossaryRes.AnyFileFilter);
            bool success;

            // Export picks a file to create, while import must pick an existing dump because
            // CheckFileExists is set.
            if (isExport)
                success = BrowseForSaveFile(ref fileName, CommandIds.ExtDMP, filter,
                    WizardText.StrDumpFilename());
            else
                success = BrowseForOpenFile(ref fileName, filter,
                    WizardText.StrDumpFilename());

            if (success)
            {
                edOut.Text = fileName;
                edOut.Modified = false;
                overwriteFiles &= ~OverwriteFiles.Dump;

                // if the par filename not modified, then guess it
                string basePath = ChangeExtensionToPoint(edOut.Text);
                // The parameter path is generated only when it wasn't typed by hand or is empty.
                // For example, dump d\hr.dmp gives the base d\hr., "_exp" is inserted before the
                // dot, and ExtPAR is appended after it.
                if (!edParFile.Modified ||
                    edParFile.Text == String.Empty)
                {
                    string paramFileName = basePath.Insert(basePath.Length - 1,
                        isExport ? "_exp" : "_imp") + CommandIds.ExtPAR;

                    // A new generated name has not been confirmed by any dialog, so it is marked
                    // as overwritable.
                    if (edParFile.Text != paramFileName)
                    {
                        overwriteFiles |= OverwriteFiles.Config;
                    }

                    // Setting Text raises edOut_TextChanged, which re-checks CanContinue.
                    edParFile.Text = paramFileName;
                }
            }
        }

        private void btIndex_Click(object sender, EventArgs e)
        {
            string fileName = edIndex.Text;
            string filter = String.Format("{0}|{1}",
                WizardText.FileFilterIndexFile(),
                GlossaryRes.AnyFileFilter);
            if (BrowseForSaveFile(ref fileName, CommandIds.ExtIDX, filter,
                WizardText.StrIndexFilename()))
            {
                edIndex.Text = fileName;
                edIndex.Modified = false;
                overwriteFiles &= ~OverwriteFiles.Index;
            }
        }

        /// <summary>
        /// The designer wires this handler to both edOut and edParFile but not to edIndex, so the
        /// index path never affects CanContinue.
        /// </summary>
        private void edOut_TextChanged(object sender, System.EventArgs e)
        {
            this.UpdateCanContinue(edOut.Text != String.Empty
                && edParFile.Text != String.Empty);
        }
    }
}
