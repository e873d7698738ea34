/*
 * Offers a choice between taking the source as files or as directories, with the files option
 * checked by default. The constructor builds the controls, then fills in their texts from
 * resources, and then sets a bold font on both options. When the page saves, it stores whether
 * files is chosen as a wizard property. Each time the page loads, it turns off the Back button.
 */
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using JallaRel.DbTools.Utils;
using Devart.SytaTor.Wizards;

/// <summary>
/// The page for choosing whether the source is a set of files or of directories.
/// </summary>
internal class ChooseSourcePage2 : WizardPage
{
    private RadioButton rbDirectories;
    private RadioButton rbFiles;
    private Label lbFileModeDescription;
    private Label lbDirectoryModeDescription;
    /// <summary>
    /// Starts true, so Next is allowed as soon as the page opens.
    /// </summary>
    private bool canContinue = true;

    public ChooseSourcePage2(IWizard wizard) : base(wizard)
    {
        InitializeComponent();
        // Must run after InitializeComponent, because the controls it fills are created there.
        ApplyResources();
        rbDirectories.Font = rbFiles.Font = WinUtils.FontTahomaBold;
    }

    public override void SaveState()
    {
        // The base state is saved first. A stored false means directories, because the two radio
        // buttons share a parent and only one can be checked.
        base.SaveState();
        ((IPropertyProvider)Wizard).SetProperty("WizardPropertySourceIsFiles", rbFiles.Checked);
    }

    protected override bool CanContinue
    {
        get { return canContinue; }
        set
        {
            // UpdateButtons runs only when the value really changes.
            if (canContinue != value)
            {
                canContinue = value;
                UpdateButtons();
            }
        }
    }

    protected override void LoadStateInternal(bool reload)
    {
        base.LoadStateInternal(reload);
        // Back is turned off on every load, whether or not it is a reload.
        Wizard.SetButtonsState(WizardButtons.Back, false);
    }

    private void InitializeComponent()
    {
        rbDirectories = new RadioButton();
        rbFiles = new RadioButton();
        lbFileModeDescription = new Label();
        lbDirectoryModeDescription = new Label();
        SuspendLayout();
        // rbDirectories
        rbDirectories.AutoSize = true;
        rbDirectories.Location = new Point(42, 120);
        rbDirectories.Name = "rbDirectories";
        rbDirectories.Size = new Size(75, 17);
        rbDirectories.TabIndex = 3;
        rbDirectories.UseVisualStyleBackColor = true;
        // rbFiles
        rbFiles.AutoSize = true;
        rbFiles.Checked = true;
        rbFiles.Location = new Point(42, 49);
        rbFiles.Name = "rbFiles";
        rbFiles.Size = new Size(46, 17);
        rbFiles.TabIndex = 2;
        rbFiles.TabStop = true;
        rbFiles.UseVisualStyleBackColor = true;
        // lbFileModeDescription
        lbFileModeDescription.AutoSize = true;
        lbFileModeDescription.Location = new Point(60, 69);
        lbFileModeDescription.Name = "lbFileModeDescription";
        lbFileModeDescription.Size = new Size(103, 13);
        lbFileModeDescription.TabIndex = 4;
        // lbDirectoryModeDescription
        lbDirectoryModeDescription.AutoSize = true;
        lbDirectoryModeDescription.Location = new Point(60, 140);
        lbDirectoryModeDescription.Name = "lbDirectoryModeDescription";
        lbDirectoryModeDescription.Size = new Size(290, 13);
        lbDirectoryModeDescription.TabIndex = 5;
        // ChooseSourcePage
        Controls.Add(lbDirectoryModeDescription);
        Controls.Add(lbFileModeDescription);
        Controls.Add(rbDirectories);
        Controls.Add(rbFiles);
        Location = new Point(0, 72);
        Name = "ChooseSourcePage";
        Size = new Size(488, 344);
        ResumeLayout(false);
        PerformLayout();
    }

    private void ApplyResources()
    {
        rbDirectories.Text = WizardsRes.ChooseSourcePage_rbDirectoriesText;
        rbFiles.Text = WizardsRes.ChooseSourcePage_rbFilesText;
        lbFileModeDescription.Text = WizardsRes.ChooseSourcePage_lbFileModeDescriptionText;
        lbDirectoryModeDescription.Text = WizardsRes.ChooseSourcePage_lbDirectoryModeDescriptionText;
    }
}
