/*
 * An options page for global DDL generation settings. It fills its controls from a clone of the
 * stored global DDL option group, so edits do not touch the live options until ApplyChanges copies
 * the edited group onto the stored group that has the same Id.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class GenerateDdlGeneralOptions : DdlOptionsControl
	{
		public GenerateDdlGeneralOptions()
		{
			InitializeComponent();
			TranslateResources();

			// Limits the page to the Global category only; the inherited category list is hidden
			// in InitializeComponent.
			this.id = ConfigRes.OptionPageDdlGlobal;
			Categories = DdlCategory.Global;
			ActiveCategory = DdlCategory.Global;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		public override void LoadToControls()
		{
			base.LoadToControls ();

			// The group is cloned through ICloneable, so cancelling the page leaves the stored
			// options untouched.
			LoadGroupOptions(
				((ICloneable)
				ServiceManager.Options.GetOptionGroup
					(ConfigRes.OptionGroupDdlGlobal)).Clone() as OptionGroup);
		}

		public override void ApplyChanges()
		{
			// The target group is looked up by the edited group's own Id, not by
			// ConfigRes.OptionGroupDdlGlobal.
			editedOptionGroup.CopyTo(ServiceManager.Options.GetOptionGroup(editedOptionGroup.Id));
		}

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
			this.lbxCategory.Visible = false;
			this.gridControl.Anchor = AnchorStyles.Left | AnchorStyles.Top;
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

		private void TranslateResources()
		{
			this.lbSettings.Text = OptionsRes.GenerateDdlGeneralOptions_lbSettingsText;
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lbSettings;
		private System.Windows.Forms.Label lbSettingsPan;
	}
}
