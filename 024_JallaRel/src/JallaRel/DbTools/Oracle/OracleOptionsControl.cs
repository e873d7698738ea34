/*
 * Options page for choosing the ADO.NET provider used when generating Oracle components. The combo
 * box is filled from OracleOptionGroup.AdoNetProviders. LoadToControls selects the current
 * provider of the "OracleOptions" group and ApplyChanges writes the selection back to it. OnLoad
 * stretches the separator line to the page width and, under large fonts, right-aligns the combo
 * box with it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;



namespace JallaRel.DbTools.Oracle
{
	/// <summary>
	/// Options page control of Oracle
	/// </summary>
	internal class OracleOptionsControl : BaseOptionsControl
	{
		private System.Windows.Forms.ComboBox cbCurrentProvider;
		private System.Windows.Forms.Label lbCurrentProvider;
		private System.Windows.Forms.Label lbSettings;
		private System.Windows.Forms.Label lbSettingsPan;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public OracleOptionsControl()
		{			
			InitializeComponent();
											   
			cbCurrentProvider.Items.AddRange(OracleOptionGroup.AdoNetProviders);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.lbSettings,
                this.cbCurrentProvider,
                this.lbCurrentProvider,
                this.lbSettingsPan});
            this.Name = "OracleOptionsPage";
            this.Size = new System.Drawing.Size(296, 56);
            this.ResumeLayout(false);

		}
        
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
            // Stretches the separator to the client width, leaving an 8 pixel right margin.
            lbSettingsPan.Width = ClientRectangle.Right - lbSettingsPan.Left - 8;

            // Under large fonts the combo box is moved so its right edge lines up with the
            // separator's.
            if (WinUtils.SystemHasLargeFonts)				   
				cbCurrentProvider.Left = lbSettingsPan.Left + lbSettingsPan.Width - cbCurrentProvider.Width;
		}

		/// <summary>
		/// Loads standard options to binded controls.
		/// </summary>
		public override void LoadToControls()
		{
            if (WinUtils.SystemHasLargeFonts)
				cbCurrentProvider.Left = lbSettingsPan.Left + lbSettingsPan.Width - cbCurrentProvider.Width;
			
			OracleOptionGroup option = (OracleOptionGroup)ServiceManager.Options.GetOptionGroup("OracleOptions");
			// IndexOf gives -1 when the stored provider is not in the list, which leaves the combo
			// box with no selection.
			cbCurrentProvider.SelectedIndex = cbCurrentProvider.Items.IndexOf(option.CurrentProvider);
		}

		/// <summary>
		/// Applies changes need to be made when user clicks "OK".
		/// </summary>
		public override void ApplyChanges()
		{
			OracleOptionGroup option = (OracleOptionGroup)ServiceManager.Options.GetOptionGroup("OracleOptions");

			// With no selection, SelectedItem is null and CurrentProvider is set to null.
			option.CurrentProvider = (string)cbCurrentProvider.SelectedItem;
		}
	
	}
}
