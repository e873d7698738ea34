/*
 * Options page that picks how text is compared for the schema comparer: one radio button per
 * engine from the text compare service, plus a panel for an external comparer's path and command
 * line. The constructor builds the buttons and places the panel under them. LoadToControls opens
 * the "SchemaComparer" group for editing and checks the stored engine, and the radio handler
 * tracks the choice in m_engine and enables the panel only for a user comparer. ValidateControls
 * checks the panel's values, and ApplyChanges or DiscardChanges closes the edit that
 * LoadToControls started.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
    #region SchemaComparerGeneralOptions

    public class SchemaComparerGeneralOptions : BaseOptionsControl
    {
        #region Init

        public SchemaComparerGeneralOptions()
        {
            InitializeComponent();
            UpdateResStrings();
            m_textCompareService = ServiceManager.GetService(typeof(ITextCompareService)) as ITextCompareService;
            if (m_textCompareService != null)
            {
                SuspendLayout();
                ITextCompareEngine[] engines = m_textCompareService.Engines;
                // Buttons stack from y = 35, each placed its height plus 2 pixels below the last;
                // with two engines of height 17 the panel's Top ends at 35 + 19 + 19 = 73.
                int y = 35;
                for (int i = 0; i < engines.Length; ++i)
                {
                    ITextCompareEngine engine = engines[i];
                    RadioButton radioButton = new RadioButton();
                    radioButton.Tag = engine;
                    radioButton.AutoSize = true;
                    radioButton.FlatStyle = FlatStyle.System;
                    radioButton.Location = new System.Drawing.Point(24, y);
                    radioButton.Name = "rb" + engine.Id;
                    radioButton.TabIndex = 2 + i;
                    // The leading & makes the engine name's first letter the button's keyboard
                    // mnemonic.
                    radioButton.Text = "&" + engine.Name;
                    radioButton.CheckedChanged += new EventHandler(radioButtonComparer_CheckedChanged);
                    Controls.Add(radioButton);
                    y += radioButton.Height + 2;
                }
                // Moves the panel just under the last button, replacing the designer's Top of 60.
                gbComparerArgs.Top = y;
                ResumeLayout(false);
            }
            else
            {
                // With no service there are no engine buttons to switch the panel on, so it is
                // enabled outright and the path and arguments stay editable.
                gbComparerArgs.Enabled = true;
            }
            // In the "VS" shell the panel takes the default page width and the arguments box fills
            // it less twice its left margin and the browse button's width. The location box gets
            // the same width, and the button shifts by as much as that box changed. For a width of
            // 400 both boxes become 400 - 48 - 22 = 330, so the button moves 4 pixels right, from
            // 355 to 359.
            if (ServiceManager.Shell.IdeType == "VS")
            {
                SuspendLayout();
                gbComparerArgs.Width = DefaultPageSize.Width;
                edCommandLineArgs.Width = gbComparerArgs.Width - edCommandLineArgs.Left * 2 - btnBrowseForComparer.Width;
                int width = edComparerLocation.Width - edCommandLineArgs.Width;
                edComparerLocation.Width = edCommandLineArgs.Width;
                btnBrowseForComparer.Left -= width;
                ResumeLayout(false);
            }
            toolTip.SetToolTip(btnBrowseForComparer, SR.BrowseForComparerToolTip);
        }

        /// <summary>
        /// Disposes the designer container only on explicit disposal; base.Dispose then disposes
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Fields

        private Label lbSettings;
        private LineControl lbSettingsPan;
        private Label lbUseComparer;
        /// <summary>
        /// Group returned by StartEditGroup in LoadToControls; ApplyChanges dereferences it, so a
        /// load must come first.
        /// </summary>
        private SchemaComparerOptionGroup m_comparerOptions;
        /// <summary>
        /// Currently chosen engine, set from the stored id on load and from the checked button
        /// afterwards; null when there is no service or no engine matched.
        /// </summary>
        private ITextCompareEngine m_engine;
        private ITextCompareService m_textCompareService;
        private Label lbComparerLocation;
        private TextBox edComparerLocation;
        private Button btnBrowseForComparer;
        private Label lbCommandLineArgs;
        private TextBox edCommandLineArgs;
        private Label lbComment;
        /// <summary>
        /// Plain container for the path and arguments controls; its Enabled flag switches all of
        /// them on or off together.
        /// </summary>
        private Control gbComparerArgs;
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip;

        #endregion

        #region IHelpTopic overrides

        public override string HelpKeyword
        {
            get { return CommonHelpKeywords.OptionsSchemaComparer; }
        }

        #endregion

        #region Reading and saving settings

        public override void LoadToControls()
        {
            // The cast throws if the "SchemaComparer" group is not a SchemaComparerOptionGroup.
            m_comparerOptions = (SchemaComparerOptionGroup)ServiceManager.Options.StartEditGroup("SchemaComparer");

            edComparerLocation.Text = m_comparerOptions.ComparerPath;
            edCommandLineArgs.Text = m_comparerOptions.ComparerArgs;

            if (m_textCompareService != null)
            {
                m_engine = m_textCompareService.GetEngine(m_comparerOptions.ComparerEngineId);
                if (m_engine != null)
                {
                    // Checking the button whose Tag is the same engine object fires
                    // radioButtonComparer_CheckedChanged, which sets the panel state. If no button
                    // matches, nothing is checked and the panel keeps its current Enabled value.
                    foreach (Control ctrl in Controls)
                    {
                        if (ctrl is RadioButton)
                        {
                            if (((RadioButton)ctrl).Tag == m_engine)
                            {
                                ((RadioButton)ctrl).Checked = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        public override void ValidateControls()
        {
            // Runs only when there is no service or a user comparer is chosen. The path must name
            // an existing file only when a service exists, and the arguments must contain both
            // %file1% and %file2% in any letter case, so "%FILE1% %file2%" passes but "%file1%"
            // alone throws.
            if (m_textCompareService == null || IsUserComparerSelected(m_engine))
            {
                String path = edComparerLocation.Text;
                if (m_textCompareService != null && !File.Exists(path))
                {
                    throw new DbToolsException(SR.SchemaComparerInvalidComparerLocation);
                }
                path = edCommandLineArgs.Text;
                if (path.IndexOf("%file1%", StringComparison.OrdinalIgnoreCase) < 0 ||
                    path.IndexOf("%file2%", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    throw new DbToolsException(SR.SchemaComparerInvalidCommandLineArgs);
                }
            }
        }

        public override void ApplyChanges()
        {
            // The engine id is saved whenever an engine is selected. Path and arguments are
            // written only under the same condition ValidateControls checks, so with any other
            // engine the stored values stay as they were. FinishEditGroup with true then commits
            // the group.
            if (m_engine != null)
                m_comparerOptions.ComparerEngineId = m_engine.Id;
            if (m_textCompareService == null || IsUserComparerSelected(m_engine))
            {
                m_comparerOptions.ComparerPath = edComparerLocation.Text;
                m_comparerOptions.ComparerArgs = edCommandLineArgs.Text;
            }
            ServiceManager.Options.FinishEditGroup("SchemaComparer", true);
        }

        public override void DiscardChanges()
        {
            base.DiscardChanges();
            // Ends the edit with false so the group's changes are not committed.
            ServiceManager.Options.FinishEditGroup("SchemaComparer", false);
        }

        #endregion

        #region Helper methods

        private static bool IsUserComparerSelected(ITextCompareEngine engine)
        {
            // True only when the capabilities equal exactly CanBeDefault together with CanBeTused;
            // any extra or missing flag, or a null engine, gives false.
            return engine != null && engine.Capabilities == (TextEngineCaps.CanBeDefault | TextEngineCaps.CanBeTused);
        }

        #endregion

        private void btnBrowseForComparer_Click(object sender, EventArgs e)
        {
            // Opens in the folder and with the file name split from the current location text, and
            // writes back the path only when the user confirms with OK.
            OpenFileDialog openDlg = new OpenFileDialog();
            openDlg.CheckFileExists = true;
            openDlg.CheckPathExists = true;
            String initialDir, fileName;
            FileUtils.DecomposePath(edComparerLocation.Text, out initialDir, out fileName);
            openDlg.InitialDirectory = initialDir;
            openDlg.FileName = fileName;
            openDlg.Filter = GlossaryRes.ExecutableFilesFilter;
            if (openDlg.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
            {
                edComparerLocation.Text = openDlg.FileName;
            }
        }

        private void radioButtonComparer_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            // Unchecking also raises CheckedChanged for the button losing its check; returning
            // early leaves the update to the newly checked button's call.
            if (!rb.Checked)
                return;
            ITextCompareEngine engine = (ITextCompareEngine)rb.Tag;
            // Enables the path and arguments panel only for a user comparer and records the choice
            // so that ValidateControls and ApplyChanges use it.
            gbComparerArgs.Enabled = IsUserComparerSelected(engine);
            m_engine = engine;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSettings = new System.Windows.Forms.Label();
            this.lbSettingsPan = new Devart.SytaTor.LineControl();
            this.lbComparerLocation = new System.Windows.Forms.Label();
            this.lbUseComparer = new System.Windows.Forms.Label();
            this.edComparerLocation = new System.Windows.Forms.TextBox();
            this.btnBrowseForComparer = new System.Windows.Forms.Button();
            this.lbCommandLineArgs = new System.Windows.Forms.Label();
            this.edCommandLineArgs = new System.Windows.Forms.TextBox();
            this.lbComment = new System.Windows.Forms.Label();
            this.gbComparerArgs = new System.Windows.Forms.Control();
            this.toolTip = new System.Windows.Forms.ToolTip();
            this.SuspendLayout();
            this.gbComparerArgs.SuspendLayout();
            // 
            // lbSettings
            // 
            this.lbSettings.AutoSize = true;
            this.lbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbSettings.Location = new System.Drawing.Point(8, 0);
            this.lbSettings.Name = "lbSettings";
            this.lbSettings.Size = new System.Drawing.Size(45, 13);
            this.lbSettings.TabIndex = 0;
            // 
            // lbSettingsPan
            // 
            this.lbSettingsPan.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
            this.lbSettingsPan.Name = "lbSettingsPan";
            this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
            // 
            // lbComparerLocation
            // 
            this.lbComparerLocation.AutoSize = true;
            this.lbComparerLocation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbComparerLocation.Location = new System.Drawing.Point(24, 0);
            this.lbComparerLocation.Name = "lbComparerLocation";
            this.lbComparerLocation.Size = new System.Drawing.Size(45, 13);
            this.lbComparerLocation.TabIndex = 4;
            // 
            // lbUseComparer
            // 
            this.lbUseComparer.AutoSize = true;
            this.lbUseComparer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbUseComparer.Location = new System.Drawing.Point(16, 20);
            this.lbUseComparer.Name = "lbUseComparer";
            this.lbUseComparer.Size = new System.Drawing.Size(45, 13);
            this.lbUseComparer.TabIndex = 0;
            // 
            // edComparerLocation
            // 
            this.edComparerLocation.Location = new System.Drawing.Point(24, 15);
            this.edComparerLocation.Name = "edComparerLocation";
            this.edComparerLocation.Size = new System.Drawing.Size(326, 20);
            this.edComparerLocation.TabIndex = 5;
            this.edComparerLocation.Text = "";
            // 
            // btnBrowseForComparer
            // 
            this.btnBrowseForComparer.Location = new System.Drawing.Point(355, 15);
            this.btnBrowseForComparer.Name = "btnBrowseForComparer";
            this.btnBrowseForComparer.Size = new System.Drawing.Size(22, 21);
            this.btnBrowseForComparer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnBrowseForComparer.TabIndex = 6;
            this.btnBrowseForComparer.UseVisualStyleBackColor = true;
            this.btnBrowseForComparer.Click += new System.EventHandler(this.btnBrowseForComparer_Click);
            // 
            // lbCommandLineArgs
            // 
            this.lbCommandLineArgs.AutoSize = true;
            this.lbCommandLineArgs.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbCommandLineArgs.Location = new System.Drawing.Point(24, 45);
            this.lbCommandLineArgs.Name = "lbCommandLineArgs";
            this.lbCommandLineArgs.Size = new System.Drawing.Size(45, 13);
            this.lbCommandLineArgs.TabIndex = 7;
            // 
            // edCommandLineArgs
            // 
            this.edCommandLineArgs.Location = new System.Drawing.Point(24, 60);
            this.edCommandLineArgs.Name = "edCommandLineArgs";
            this.edCommandLineArgs.Size = new System.Drawing.Size(326, 20);
            this.edCommandLineArgs.TabIndex = 8;
            this.edCommandLineArgs.Text = "";
            // 
            // lbComment
            // 
            this.lbComment.AutoSize = true;
            this.lbComment.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbComment.Location = new System.Drawing.Point(24, 90);
            this.lbComment.Name = "lbComment";
            this.lbComment.Size = new System.Drawing.Size(85, 13);
            this.lbComment.TabIndex = 0;
            // 
            // gbComparerArgs
            // 
            this.gbComparerArgs.Enabled = false;
            this.gbComparerArgs.Location = new System.Drawing.Point(0, 60);
            this.gbComparerArgs.Size = new System.Drawing.Size(400, 180);
            this.gbComparerArgs.Controls.Add(this.lbComment);
            this.gbComparerArgs.Controls.Add(this.edComparerLocation);
            this.gbComparerArgs.Controls.Add(this.edCommandLineArgs);
            this.gbComparerArgs.Controls.Add(this.lbComparerLocation);
            this.gbComparerArgs.Controls.Add(this.lbCommandLineArgs);
            this.gbComparerArgs.Controls.Add(this.btnBrowseForComparer);
            // 
            // SchemaComparerGeneralOptions
            // 
            this.Controls.Add(this.lbSettings);
            this.Controls.Add(this.lbSettingsPan);
            this.Controls.Add(this.lbUseComparer);
            this.Controls.Add(this.gbComparerArgs);
            this.Name = "SchemaComparerGeneralOptions";
            this.gbComparerArgs.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Fills captions from resources; the constructor calls it right after InitializeComponent,
        /// which leaves these texts unset.
        /// </summary>
        private void UpdateResStrings()
        {
            lbSettings.Text = OptionsRes.SchemaComparerGeneralOptions_lbSettingsText;
            lbUseComparer.Text = OptionsRes.SchemaComparerGeneralOptions_lbUseComparerText;
            lbComparerLocation.Text = OptionsRes.SchemaComparerGeneralOptions_lbComparerLocationText;
            btnBrowseForComparer.Text = OptionsRes.SchemaComparerGeneralOptions_btnBrowseForComparerText;
            lbCommandLineArgs.Text = OptionsRes.SchemaComparerGeneralOptions_lbCommandLineArgsText;
            lbComment.Text = OptionsRes.SchemaComparerGeneralOptions_lbCommentText;
        }
    }
    #endregion
}
