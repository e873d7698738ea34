/*
 * Options page for the global DDL group. It hides the category list, widens the grid and shows a
 * header label with a rule line. LoadToControls edits a clone of the stored group, and
 * ApplyChanges copies that clone back, so LoadToControls must run first.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools;

internal class GenerateDdlGeneralOptions : DdlOptionsControl
{
	private System.ComponentModel.IContainer components = null;

	private Label lbSettings;
	private Label lbSettingsPan;
	
	public GenerateDdlGeneralOptions()
	{
		InitializeComponent();
		// Runs after the designer code, because it sets the label created there.
		InitializeComponent2();

		id = ConfigRes.OptionPageDdlGlobal;
		// Only the Global flag is set, so FillCategories lists a single category.
		Categories = DdlCategory.Global;
		SelectedCategory = DdlCategory.Global;
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Component Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.lbSettingsPan = new System.Windows.Forms.Label();
		this.lbSettings = new System.Windows.Forms.Label();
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
		// lbSettingsPan
		// 
		this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
		this.lbSettingsPan.Name = "lbSettingsPan";
		this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
		this.lbSettingsPan.TabIndex = 0;
		// 
		// categoryList
		// 
		this.categoryList.Visible = false;
		//
		// gridControl
		// 
		this.gridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
			System.Windows.Forms.AnchorStyles.Left)));
		this.gridControl.Location = new System.Drawing.Point(8, 20);
		this.gridControl.Size = new System.Drawing.Size(382, 268);
		// 
		// GenerateDdlGeneralOptions
		// 
		this.Controls.Add(this.lbSettings);
		this.Controls.Add(this.lbSettingsPan);
		this.Name = "GenerateDdlGeneralOptions";
		this.Size = new System.Drawing.Size(528, 432);
		this.ResumeLayout(false);
	}

	#endregion

	private void InitializeComponent2()
	{
		lbSettings.Text = FormattingLabels.GeneralSettings();
	}


	public override void LoadToControls()
	{
		base.LoadToControls ();
		// Cloning keeps the stored options unchanged until ApplyChanges.
		LoadOptions(((ICloneable)ServiceManager.Options.GetOptionGroup(ConfigRes.OptionGroupDdlGlobal)).Clone() as OptionGroup);
	}

	public override void ApplyChanges()
	{
		// Copies the edits into the stored group that has the same Id.
		currentOptionGroup.CopyTo(ServiceManager.Options.GetOptionGroup(currentOptionGroup.Id));
	}
}
