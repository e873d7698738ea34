/*
 * Edits three Oracle DDL option profiles on one options page, chosen from a combo box.
 * LoadToControls fills the combo box with clones of the backup, DDL and project wizard groups and
 * selects the second. That selection makes OnProfileSelected load the clone into the inherited
 * grids. Edits change only the clones until ApplyChanges copies each one back into the stored
 * group with the same Id.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;

internal class DdlOptionPage : OptionsControl
{
    private System.ComponentModel.Container components = null;
    private Label lbSettings;
    private Label splitter;
    private ComboBox cbProfiles;
    private Label lbProfile;

    #region Construction/Destruction

    public DdlOptionPage()
    {
        // This call is required by the Windows.Forms Designer.
        InitializeComponent();

        LocalizeResources();

        id = "OracleDdlOptions";
    }

    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
                components.Dispose();
        }
        base.Dispose( disposing );
    }
    #endregion

    #region overrided members

    public override void LoadToControls()
    {
        base.LoadToControls ();

        var optionsService = ServiceManager.Options;

        // Clearing first drops clones from an earlier load, so a reload discards unapplied edits
        // instead of adding duplicates.
        cbProfiles.Items.Clear();
        cbProfiles.Items.AddRange(new object[]{
            ((OptionGroup)optionsService.GetOptionGroup("OracleBackupWizard")).Clone(),
            ((OptionGroup)optionsService.GetOptionGroup("OracleDdlWizard")).Clone(),
            ((OptionGroup)optionsService.GetOptionGroup("OracleProjectWizard")).Clone()
        });

        // After Clear the index is -1, so setting it to 1 raises SelectedIndexChanged, and
        // OnProfileSelected shows the OracleDdlWizard clone.
        cbProfiles.SelectedIndex = 1;
    }

    public override void ApplyChanges()
    {
        // Each profile's Id picks the stored group to overwrite, so all three clones are written
        // back, changed or not.
        foreach (OptionGroup profile in cbProfiles.Items)
        {
            profile.CopyTo(ServiceManager.Options.GetOptionGroup(profile.Id));
        }
    }
    #endregion

    #region private methods

    private void InitializeComponent()
    {
        this.splitter = new System.Windows.Forms.Label();
        this.lbSettings = new System.Windows.Forms.Label();
        cbProfiles = new System.Windows.Forms.ComboBox();
        this.lbProfile = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.categoriesGrid)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.settingsGrid)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.description)).BeginInit();
        this.SuspendLayout();
        // 
        // lbSettings
        // 
        this.lbSettings.AutoSize = true;
        this.lbSettings.Location = new System.Drawing.Point(8, 0);
        this.lbSettings.Name = "lbSettings";
        this.lbSettings.Size = new System.Drawing.Size(45, 13);
        this.lbSettings.TabIndex = 0;
        // 
        // splitter
        // 
        this.splitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.splitter.Location = new System.Drawing.Point(52, 6);
        this.splitter.Name = "lbSettingsPan";
        this.splitter.Size = new System.Drawing.Size(352, 2);
        this.splitter.TabIndex = 0;
        // 
        // cbProfiles
        // 
        cbProfiles.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        cbProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        cbProfiles.Location = new System.Drawing.Point(8, 20);
        cbProfiles.Name = "cbOptionsProfile";
        cbProfiles.Size = new System.Drawing.Size(150, 22);
        cbProfiles.TabIndex = 1;
        cbProfiles.SelectedIndexChanged += new System.EventHandler(this.OnProfileSelected);
        cbProfiles.DrawItem+=new DrawItemEventHandler(cbProfiles_DrawItem);
        // 
        // lbProfile
        // 
        this.lbProfile.AutoSize = true;
        this.lbProfile.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbProfile.Location = new System.Drawing.Point(8, 24);
        this.lbProfile.Name = "lbOptionsProfile";
        this.lbProfile.Size = new System.Drawing.Size(109, 17);
        this.lbProfile.TabIndex = 0;
        this.lbProfile.Visible = false;
        // 
        // settingsGridPan
        // 
        this.settingsGridPan.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left));
        this.settingsGridPan.Location = new System.Drawing.Point(8, 48);
        this.settingsGridPan.Size = new System.Drawing.Size(116, 240);
        this.settingsGridPan.TabIndex = 2;
        // 
        // settingsGrid
        // 
        this.settingsGrid.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left));
        this.settingsGrid.Location = new System.Drawing.Point(128 + 1, 48);
        this.settingsGrid.Size = new System.Drawing.Size(261, 240);
        this.settingsGrid.TabIndex = 3;
        // 
        // OracleDdlOptions
        // 
        this.Controls.Add(cbProfiles);
        this.Controls.Add(this.lbSettings);
        this.Controls.Add(this.splitter);
        this.Controls.Add(this.lbProfile);
        this.Location = new System.Drawing.Point(0, 72);
        this.Name = "OracleDdlOptions";
        this.Size = new System.Drawing.Size(400, 290);
        ((System.ComponentModel.ISupportInitialize)(this.categoriesGrid)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.settingsGrid)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.description)).EndInit();
        this.ResumeLayout(false);
    }

    private void LocalizeResources()
    {
        lbSettings.Text = ResourceStrings.OracleDdlOptionsSettingsLabelText;
        lbProfile.Text = ResourceStrings.OracleDdlOptionsProfileLabelText;
    }

    #endregion

    #region events

    private void OnProfileSelected(object sender, EventArgs e)
    {
        var oldCategoryFlags = categoryFlags;
        // Categories get All access, plus Create for OracleDataOptionGroup profiles.
        // InitCategories runs only when this result differs from the previous one, so switching
        // between two profiles of the same kind keeps the category list.
        categoryFlags = AccessFlags.All;

        if (cbProfiles.SelectedItem is OracleDataOptionGroup)
        {
            categoryFlags |= AccessFlags.Create;
        }

        if (categoryFlags != oldCategoryFlags)
        {
            InitCategories();
        }

        var group = cbProfiles.SelectedItem as OracleDdlOptionGroup;
        base.LoadOptions(group);

    }

    void cbProfiles_DrawItem(object sender, DrawItemEventArgs e)
    {
        // The index is -1 when there is no item to draw, for example while the list is empty.
        if (e.Index < 0)
        {
            return;
        }

        object item = cbProfiles.Items[e.Index];

        e.DrawBackground();

        e.Graphics.DrawString(item.ToString(),
            e.Font, new SolidBrush(e.ForeColor),
            e.Bounds.X, e.Bounds.Y + 1);

        if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
        {
            e = new DrawItemEventArgs(e.Graphics, e.Font,
                new Rectangle(e.Bounds.X, e.Bounds.Y,
                e.Bounds.Width, e.Bounds.Height), e.Index, e.State);
            e.DrawFocusRectangle();
        }
    }
    #endregion
}
