/*
 * An options page with one drop-down list of Oracle providers. LoadToControls selects the provider
 * stored in the "OracleOptions" group, and ApplyChanges writes the selected item back to that
 * group. With large system fonts the combo box is right-aligned to the end of the separator line,
 * both on load and each time values are loaded.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

internal class OracleProviderOptionsPage : BaseOptionsControl
{
    private ComboBox cbCurrentProvider;
    private Label lbCurrentProvider;
    private Label lbSettings;
    private Label lbSettingsPan;
    
    private System.ComponentModel.IContainer components;

	public OracleProviderOptionsPage() 
    {
        InitializeComponent();

        this.cbCurrentProvider.Items.AddRange(OracleOptionGroup.AdoNetProviders);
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

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad (e);

        // Stretches the separator label to 8 pixels short of the client area's right edge; the
        // large-font alignment below depends on this width.
        this.lbSettingsPan.Width = this.ClientRectangle.Right - this.lbSettingsPan.Left - 8;
        if( WinUtils.SystemHasLargeFonts )
            cbCurrentProvider.Left = lbSettingsPan.Left + lbSettingsPan.Width - cbCurrentProvider.Width;
    }

    public override void LoadToControls()
    {
        if( WinUtils.SystemHasLargeFonts )
            cbCurrentProvider.Left = lbSettingsPan.Left + lbSettingsPan.Width - cbCurrentProvider.Width;
        
        OracleOptionGroup Opt = (OracleOptionGroup)ServiceManager.Options.GetOptionGroup("OracleOptions");
        // IndexOf gives -1 for a provider that is not in the list, which leaves nothing selected.
        this.cbCurrentProvider.SelectedIndex = this.cbCurrentProvider.Items.IndexOf(Opt.CurrentProvider);
    }

    public override void ApplyChanges()
    {
        OracleOptionGroup Opt = (OracleOptionGroup)ServiceManager.Options.GetOptionGroup("OracleOptions");
        Opt.CurrentProvider = (string)this.cbCurrentProvider.SelectedItem;
    }

    #region Component Designer generated code
	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
        this.cbCurrentProvider = new System.Windows.Forms.ComboBox();
        this.lbCurrentProvider = new System.Windows.Forms.Label();
        this.lbSettings = new System.Windows.Forms.Label();
        this.lbSettingsPan = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // cbCurrentProvider
        // 
        this.cbCurrentProvider.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbCurrentProvider.Location = new System.Drawing.Point(144, 28);
        this.cbCurrentProvider.Name = "cbCurrentProvider";
        this.cbCurrentProvider.Size = new System.Drawing.Size(180, 21);
        this.cbCurrentProvider.TabIndex = 1;
        // 
        // lbCurrentProvider
        // 
        this.lbCurrentProvider.AutoSize = true;
        this.lbCurrentProvider.Location = new System.Drawing.Point(8, 32);
        this.lbCurrentProvider.Name = "lbCurrentProvider";
        this.lbCurrentProvider.Size = new System.Drawing.Size(136, 13);
        this.lbCurrentProvider.TabIndex = 0;
        this.lbCurrentProvider.Text = "Generate components for:";
        // 
        // lbSettings
        // 
        this.lbSettings.AutoSize = true;
        this.lbSettings.Location = new System.Drawing.Point(8, 0);
        this.lbSettings.Name = "lbSettings";
        this.lbSettings.Size = new System.Drawing.Size(45, 13);
        this.lbSettings.TabIndex = 2;
        this.lbSettings.Text = "Settings";
        // 
        // lbSettingsPan
        // 
        this.lbSettingsPan.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
        this.lbSettingsPan.Name = "lbSettingsPan";
        this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
        this.lbSettingsPan.TabIndex = 2;
        // 
        // OracleOptionsPage
        // 
        this.Controls.Add(this.lbSettings);
        this.Controls.Add(this.cbCurrentProvider);
        this.Controls.Add(this.lbCurrentProvider);
        this.Controls.Add(this.lbSettingsPan);
        this.Name = "OracleOptionsPage";
        this.Size = new System.Drawing.Size(296, 56);
        this.ResumeLayout(false);

	}
	#endregion
}
