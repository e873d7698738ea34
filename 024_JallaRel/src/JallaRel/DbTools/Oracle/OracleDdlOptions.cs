/*
 * Options page where the user picks one of three Oracle wizard option profiles from an owner-drawn
 * combo box and edits it in the inherited category list and grid. LoadToControls fills the combo
 * with clones of the backup, DDL and project wizard option groups, so edits change only the
 * copies. Selecting a profile rebuilds the category list when its category set changes, then loads
 * that group's options. ApplyChanges copies each clone back onto the stored group with the same
 * Id.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Borland.Studio.ToolsAPI;
using JallaRel.XGrid;
using JallaRel.DbTools;
using JallaRel.DbTools.Options;
using JallaRel.DbTools.Options.Export;
using JallaRel.DbTools.Utils;

#endregion

namespace JallaRel.DbTools.Oracle
{
	internal class OracleDdlOptions : DdlOptionsControl
	{
		private System.Windows.Forms.ComboBox cbOptionsProfile;
		private System.Windows.Forms.Label lbSettings;
		private System.Windows.Forms.Label lbSettingsPan;
		private System.Windows.Forms.Label lbOptionsProfile;
		private System.ComponentModel.Container components;

		public OracleDdlOptions() 
		{
			InitializeComponent();
			SetResources();
			id = "OracleDdlOptions";
		}

#region Constructors and destroyer implementation

		/// <summary>
		/// Disposes resources of the current <see cref="OracleDdlOptions"/> instance.
		/// </summary>
		/// <param name="disposing">Specifies whether resources are disposing.</param>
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

		/// <summary>
		/// Loads settings to the current <see cref="OracleDdlOptions"/> instance controls.
		/// </summary>
		public override void LoadToControls()
		{
			base.LoadToControls();
			IOptionService options = ServiceManager.Options;
			cbOptionsProfile.Items.Clear();
			cbOptionsProfile.Items.AddRange(new object[]{options.GetOptionGroup("OracleBackupWizard").Clone(),
				options.GetOptionGroup("OracleDdlWizard").Clone(), options.GetOptionGroup("OracleProjectWizard").Clone()});
			// The Clear above leaves the selection at -1, so setting index 1 always counts as a
			// change and raises SelectedIndexChanged, which loads the DDL wizard group into the
			// grid.
			cbOptionsProfile.SelectedIndex = 1;
		}

		/// <summary>
		/// Applies user changes, which have taken place in the option pages, and 
		/// saves them in the configuration file.
		/// </summary>
		public override void ApplyChanges()
		{
			foreach (OptionGroup group in cbOptionsProfile.Items)
				group.CopyTo((OptionGroup)ServiceManager.Options.GetOptionGroup(group.Id));
		}

#region Visual components implementation
		private void InitializeComponent()
		{
			this.lbSettingsPan = new System.Windows.Forms.Label();
			this.lbSettings = new System.Windows.Forms.Label();
			this.cbOptionsProfile = new System.Windows.Forms.ComboBox();
			this.lbOptionsProfile = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dtOptions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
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
			// cbOptionsProfile
			// 
			this.cbOptionsProfile.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbOptionsProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOptionsProfile.Location = new System.Drawing.Point(8, 20);
			this.cbOptionsProfile.Name = "cbOptionsProfile";
			this.cbOptionsProfile.Size = new System.Drawing.Size(150, 22);
			this.cbOptionsProfile.TabIndex = 1;
			this.cbOptionsProfile.SelectedIndexChanged += new System.EventHandler(this.cbOptionsProfile_SelectedIndexChanged);
			this.cbOptionsProfile.DrawItem += new System.Windows.Forms.DrawItemEventHandler(cbOptionsProfile_DrawItem);
			// 
			// lbOptionsProfile
			// 
			this.lbOptionsProfile.AutoSize = true;
			this.lbOptionsProfile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbOptionsProfile.Location = new System.Drawing.Point(8, 24);
			this.lbOptionsProfile.Name = "lbOptionsProfile";
			this.lbOptionsProfile.Size = new System.Drawing.Size(109, 17);
			this.lbOptionsProfile.TabIndex = 0;
			this.lbOptionsProfile.Visible = false;
			// 
			// lbxCategory
			// 
			this.lbxCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left));
			this.lbxCategory.Location = new System.Drawing.Point(8, 48);
			this.lbxCategory.Size = new System.Drawing.Size(116, 240);
			this.lbxCategory.TabIndex = 2;
			// 
			// gridControl
			// 
			this.gridControl.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left));
			this.gridControl.Location = new System.Drawing.Point(129, 48);
			this.gridControl.Size = new System.Drawing.Size(261, 240);
			this.gridControl.TabIndex = 3;
			// 
			// OracleDdlOptions
			// 
			this.Controls.Add(this.cbOptionsProfile);
			this.Controls.Add(this.lbSettings);
			this.Controls.Add(this.lbSettingsPan);
			this.Controls.Add(this.lbOptionsProfile);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "OracleDdlOptions";
			this.Size = new System.Drawing.Size(400, 290);
			((System.ComponentModel.ISupportInitialize)(this.dtOptions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
			this.ResumeLayout(false);
		}
#endregion

		private void SetResources()
		{
			lbSettings.Text = OracleRes.OracleDdlOptions_lbSettingsText;
			lbOptionsProfile.Text = OracleRes.OracleDdlOptions_lbOptionsProfileText;
		}

		private void cbOptionsProfile_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DdlCategory oldCategories = categories;
			// Every profile gets All, and only an OracleDataOptionGroup adds Data, so switching
			// between two profiles of the same kind leaves the category list as it is.
			categories = DdlCategory.All;
			if (cbOptionsProfile.SelectedItem is OracleDataOptionGroup)
				categories |= DdlCategory.Data;
			if (categories != oldCategories)
				ReNewCategories();
			LoadGroupOptions(cbOptionsProfile.SelectedItem as OracleDdlOptionGroup);
		}

		private void cbOptionsProfile_DrawItem(object sender, DrawItemEventArgs e)
		{
			// An index of -1 arrives when there is no item to draw, and indexing Items with it
			// would throw.
			if (e.Index < 0) return;
			object option = cbOptionsProfile.Items[e.Index];
			e.DrawBackground();
			e.Graphics.DrawString(option.ToString(), e.Font, new SolidBrush(e.ForeColor), e.Bounds.X, e.Bounds.Y + 1);
			if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
			{
				e = new DrawItemEventArgs(e.Graphics, e.Font, new Rectangle(e.Bounds.X, e.Bounds.Y,
					e.Bounds.Width, e.Bounds.Height), e.Index, e.State);
				e.DrawFocusRectangle();
			}
		}
	}
}
