/*
 * Lets the user choose whether the export covers structure and data, structure only or data only,
 * plus whether all objects are exported. LoadState copies the wizard's ExportAll, StructureOnly
 * and DataOnly flags into the controls, and SaveState writes them back. When any of these flags
 * differs from the user's choice, SaveState also marks the wizard so that later pages rebuild
 * their trees, and drops the previously chosen objects. Both methods do nothing for wizards that
 * are not a SchemaExportWizard.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

#endregion

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	public class ModePage : JallaRel.DbTools.Controls.ScalableControl, IWizardPage
	{
		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		private RadioButton btStructureAndData;
		private RadioButton btStructure;
		private RadioButton btData;
		private CheckBox chkAllObjects;
		private Label lbChoose;

		public ModePage()
		{
			this.InitializeComponent();
			this.LocalizeComponent();

		}

		public string Caption
		{
			get
			{
				return SR.ModePage_Caption;
			}
		}

		public string Description
		{
			get
			{
				return SR.ModePage_Description;
			}
		}
		
		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.BackupModePage;
			}
		}
		/// <summary>
		/// Starts true and changes only through SetCanContinue.
		/// </summary>
		private bool canContinue = true;
		public bool CanContinue
		{
			get
			{
				return canContinue;
			}
		}

		public void LoadState(IWizard wizard)
		{
			SchemaExportWizard schemaWizard = wizard as SchemaExportWizard;

			if (schemaWizard == null)
				return;					
			chkAllObjects.Checked = schemaWizard.ExportAll;
			btStructure.Checked = schemaWizard.StructureOnly;
			btData.Checked = schemaWizard.DataOnly;
			// The combined option has no wizard flag of its own; it is checked when neither
			// single-mode flag is set.
			btStructureAndData.Checked = !schemaWizard.DataOnly && !schemaWizard.StructureOnly;
		}

		public void SaveState(IWizard wizard)
		{
			SchemaExportWizard schemaWizard = wizard as SchemaExportWizard;

			if (schemaWizard == null)
				return;
			
			// The comparison must run before the assignments below, or a change would never be
			// detected.
			if (schemaWizard.ExportAll != chkAllObjects.Checked ||
				schemaWizard.DataOnly != btData.Checked ||
				schemaWizard.StructureOnly != btStructure.Checked)
			{
				// ObjectPage.LoadState reads UpdateObjectTree to rebuild its hierarchy, and
				// clearing ObjectsCollection discards object filters chosen under the old mode.
				schemaWizard.ChangeSequence = true;

				schemaWizard.UpdateObjectTree = true;
				schemaWizard.UpdateTableTree = true;

				schemaWizard.ObjectsCollection.Clear();
			}
			schemaWizard.ExportAll = chkAllObjects.Checked;
			schemaWizard.DataOnly = btData.Checked;
			schemaWizard.StructureOnly = btStructure.Checked;

		}

		public void LoadFromXml(System.Xml.XmlTextReader reader)
		{
		}

		public void SaveToXml(System.Xml.XmlTextWriter writer)
		{
		}
		protected virtual void OnCanContinueChanged(System.EventArgs e)
		{
			if (CanContinueChanged != null) CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(System.EventArgs e)
		{
			if (ImmediateChanges != null) ImmediateChanges(this, e);
		}

		private void SetCanContinue(bool value)
		{
			// Returning early keeps CanContinueChanged from firing when the value does not
			// actually change.
			if (canContinue == value)
				return;
			canContinue = value;
            			
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void InitializeComponent()
		{
			this.btStructureAndData = new System.Windows.Forms.RadioButton();
			this.btStructure = new System.Windows.Forms.RadioButton();
			this.btData = new System.Windows.Forms.RadioButton();
			this.chkAllObjects = new System.Windows.Forms.CheckBox();
			this.lbChoose = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.btStructureAndData.Checked = true;
			this.btStructureAndData.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btStructureAndData.Location = new System.Drawing.Point(56, 40);
			this.btStructureAndData.Name = "btStructureAndData";
			this.btStructureAndData.Size = new System.Drawing.Size(180, 24);
			this.btStructureAndData.TabIndex = 4;
			this.btStructureAndData.TabStop = true;
			this.btStructure.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btStructure.Location = new System.Drawing.Point(56, 68);
			this.btStructure.Name = "btStructure";
			this.btStructure.Size = new System.Drawing.Size(184, 24);
			this.btStructure.TabIndex = 5;
			this.btData.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btData.Location = new System.Drawing.Point(56, 96);
			this.btData.Name = "btData";
			this.btData.Size = new System.Drawing.Size(184, 24);
			this.btData.TabIndex = 6;
			this.chkAllObjects.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAllObjects.Location = new System.Drawing.Point(40, 136);
			this.chkAllObjects.Name = "chkAllObjects";
			this.chkAllObjects.Size = new System.Drawing.Size(232, 24);
			this.chkAllObjects.TabIndex = 7;
			this.lbChoose.AutoSize = true;
			this.lbChoose.Location = new System.Drawing.Point(40, 16);
			this.lbChoose.Name = "lbChoose";
			this.lbChoose.Size = new System.Drawing.Size(216, 23);
			this.lbChoose.TabIndex = 8;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btData,
																		  this.btStructure,
																		  this.btStructureAndData,
																		  this.lbChoose,
																		  this.chkAllObjects});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ModePage";
			this.Size = new System.Drawing.Size(488, 344);
			this.ResumeLayout(false);
			
		}

		private void LocalizeComponent()
		{
			btStructureAndData.Text = WizardsRes.ModePage_btStructureAndDataText;
			btStructure.Text = WizardsRes.ModePage_btStructureText;
			btData.Text = WizardsRes.ModePage_btDataText;
			chkAllObjects.Text = WizardsRes.ModePage_chkAllObjectsText;
			lbChoose.Text = WizardsRes.ModePage_lbChooseText;
		}
	}
}
