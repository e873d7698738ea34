/*
 * Shows a modal dialog that asks for a name for a new project configuration and an optional
 * existing configuration to copy from, then adds it through the provider when OK is accepted.
 * ConfirmNewConfiguration builds the form, whose combo box lists an empty entry followed by each
 * configuration from the provider. The OK handler checks the name, rejects names already in use,
 * and keeps the dialog open on failure.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

internal class ConfigurationAddGuard : SizeableDialog
{
    protected ConfigurationAddGuard(IProjectConfigurationProvider provider)
    {
        InitializeComponent();
        InitText();

        FileInfo projectDir = new FileInfo(provider.ActiveConfiguration.Project.ProjectPath);
        // Sums the full directory path length, the directory name length and 4. For example, a
        // 20-character path and a 5-character name give 29, so the name box below allows 259 - 31
        // = 228 characters.
        int projectPathLength = projectDir.Directory.FullName.Length + projectDir.Directory.Name.Length + 4;

        this.edName.MaxLength = 259 - (projectPathLength + 2);

        this.cbSettings.Items.Add("<" + GlossaryRes.Empty + ">");
        foreach (IProjectConfiguration config in provider)
        {
            this.cbSettings.Items.Add(config.Name);
        }

        this.provider = provider;

        // Preselects the active configuration when any exist; otherwise selects the empty entry at
        // index 0.
        if (this.provider != null && this.provider.ConfigurationCount > 0)
            cbSettings.SelectedItem = this.provider.ActiveConfiguration.Name;
        else
            cbSettings.SelectedIndex = 0;
    }

    public static bool ConfirmNewConfiguration(IProjectConfigurationProvider provider)
    {
        ConfigurationAddGuard form = new ConfigurationAddGuard(provider);
        return form.ShowDialog() == DialogResult.OK;
    }

    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
        this.edName = new TextBox();
        this.lbName = new Label();
        this.lbSettings = new Label();
        this.cbSettings = new ComboBox();
        this.btCancel = new Button();
        this.btOk = new Button();
        this.SuspendLayout();
        //
        // edName
        //
        this.edName.Location = new Point(8, 24);
        this.edName.Name = "edName";
        this.edName.Size = new System.Drawing.Size(328, 20);
        this.edName.TabIndex = 0;
        this.edName.Text = "";
        //
        // lbName
        //
        this.lbName.Location = new Point(8, 7);
        this.lbName.Name = "lbName";
        this.lbName.TabIndex = 1;
        //
        // lbSettings
        //
        this.lbSettings.Location = new Point(8, 58);
        this.lbSettings.Name = "lbSettings";
        this.lbSettings.Size = new System.Drawing.Size(144, 23);
        this.lbSettings.TabIndex = 2;
        //
        // cbSettings
        //
        this.cbSettings.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbSettings.Location = new Point(8, 75);
        this.cbSettings.Name = "cbSettings";
        this.cbSettings.Size = new Size(328, 21);
        this.cbSettings.TabIndex = 3;
        //
        // btCancel
        //
        this.btCancel.DialogResult = DialogResult.Cancel;
        this.btCancel.FlatStyle = FlatStyle.System;
        this.btCancel.Location = new Point(260, 120);
        this.btCancel.Name = "btCancel";
        this.btCancel.RightToLeft = RightToLeft.Yes;
        this.btCancel.Size = new Size(75, 25);
        this.btCancel.TabIndex = 7;
        //
        // btOk
        //
        this.btOk.DialogResult = DialogResult.OK;
        this.btOk.FlatStyle = FlatStyle.System;
        this.btOk.Location = new Point(180, 120);
        this.btOk.Name = "btOk";
        this.btOk.RightToLeft = RightToLeft.Yes;
        this.btOk.Size = new Size(75, 25);
        this.btOk.TabIndex = 6;
        this.btOk.Click += new EventHandler(btOk_Click);
        //
        // NewConfigurationForm
        //
        this.AcceptButton = this.btOk;
        this.CancelButton = this.btCancel;
        this.ClientSize = new Size(344, 150);
        this.Controls.AddRange(new Control[] {
                                                 this.btCancel,
                                                 this.btOk,
                                                 this.cbSettings,
                                                 this.edName,
                                                 this.lbSettings,
                                                 this.lbName});
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "NewConfigurationForm";
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.ResumeLayout(false);

    }
    #endregion

    protected override string HelpKeyword
    {
        get
        {
            return CommonHelpKeywords.ProjectNewConfigurationForm;
        }
    }

    private void InitText()
    {
        lbName.Text = ProjectsRes.NewConfigurationForm_lbNameText;
        lbSettings.Text = ProjectsRes.NewConfigurationForm_lbSettingsText;
        btCancel.Text = ProjectsRes.NewConfigurationForm_btCancelText;
        btOk.Text = ProjectsRes.NewConfigurationForm_btOkText;
        this.Text = ProjectsRes.NewConfigurationForm_Text;
    }

    private void btOk_Click(object sender, EventArgs e)
    {
        string configName = edName.Text.Trim();
        if (configName.Length <= 0 || !FileUtils.IsDirectoryNameValid(configName, false, string.Empty))
        {
            ServiceManager.Messages.ShowWarning(ServiceManager.MainWindow, ProjectsSR.ConfigurationNameNotValid);
            edName.Focus();
            // Resetting DialogResult overrides the OK result the button assigned, so the dialog
            // stays open for correction.
            DialogResult = DialogResult.None;
            return;
        }

        foreach (IProjectConfiguration config in provider)
        {
            // The comparison ignores case under the invariant culture, so "Debug" and "debug"
            // count as duplicates.
            if (string.Compare(config.Name, configName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                ServiceManager.Messages.ShowWarning(this, ProjectsSR.ConfigurationAlreadyExists);
                DialogResult = DialogResult.None;
                return;
            }
        }

        // Index 0 is the empty placeholder, so combo indexes are shifted by one: index 2 copies
        // provider[1], and index 0 passes null as the source.
        if (cbSettings.SelectedIndex >= 1)
        {
            provider.AddConfiguration(configName, provider[cbSettings.SelectedIndex - 1]);
        }
        else
        {
            provider.AddConfiguration(configName, null);
        }
    }

    private TextBox edName;
    private Label lbName;
    private Label lbSettings;
    private ComboBox cbSettings;
    private Button btCancel;
    private Button btOk;
    private System.ComponentModel.Container components = null;
    private IProjectConfigurationProvider provider;
}
