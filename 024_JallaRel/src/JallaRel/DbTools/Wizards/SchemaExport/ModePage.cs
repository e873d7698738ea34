/*
 * Lets the user choose whether a backup writes structure and data, structure only or data only,
 * plus one checkbox, and moves these choices between the controls and the export wizard. LoadState
 * copies the wizard's DataOnly, MetadataOnly and UseTransaction values into the radio buttons and
 * checkbox. SaveState writes them back. Both do nothing for a wizard that is not a
 * SchemaExportWizardBase.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	public class ModePage : ScalableControl, IWizardPage
	{
		private System.Windows.Forms.RadioButton btStructureAndData;
		private System.Windows.Forms.RadioButton btStructure;
		private System.Windows.Forms.RadioButton btData;
		/// <summary>
		/// Bound to the wizard's UseTransaction setting by LoadState and SaveState.
		/// </summary>
		private System.Windows.Forms.CheckBox chkAllObjects;
		private System.Windows.Forms.Label lbChoose;

		private bool continueRequired = true;

		//
		// ctors

		public ModePage()
		{
			InitializeComponent();
			InitializeControls();
		}
        
		//
		// IWizardPage implementation
		#region IWizardPage implementation

		public string Caption
		{
			get { return ResourceStrings2.ModeCaption; }
		}

		public string Description
		{
			get { return ResourceStrings2.ModeDescription; }
		}

		public string HelpKeyword
		{
			get { return CommonHelpKeywords.BackupModePage;	}
		}

		public bool CanContinue
		{
			get { return continueRequired;	} 
		}

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		public void LoadState( IWizard wizard )
		{
			SchemaExportWizardBase wiz = wizard as SchemaExportWizardBase;
			if ( wiz == null ) return;

			chkAllObjects.Checked = wiz.GetUseTransaction();
			btStructure.Checked = wiz.GetMetadataOnly();
			btData.Checked = wiz.GetDataOnly();
			// Structure and data is checked only when neither DataOnly nor MetadataOnly is set. If
			// both were set, two radio buttons would be checked at once.
			btStructureAndData.Checked = !wiz.GetDataOnly() && !wiz.GetMetadataOnly();
		}

		public void SaveState( IWizard wizard )
		{
			SchemaExportWizardBase wiz = wizard as SchemaExportWizardBase;
			if ( wiz == null ) return;

			// Compared before the setters below overwrite the wizard's values. Any change marks
			// later pages dirty, enables Next and Finish, and clears the object filters so they
			// are chosen again for the new mode.
			if ( wiz.GetUseTransaction() != chkAllObjects.Checked ||
				wiz.GetDataOnly() != btData.Checked ||
				wiz.GetMetadataOnly() != btStructure.Checked)
			{
				wiz.SetPagesDirty( true );
				wiz.SetAllowNext( true );
				wiz.SetAllowFinish( true );
				wiz.GetObjectFilters().Clear();
			}
			wiz.SetUseTransaction( chkAllObjects.Checked );
			wiz.SetDataOnly( btData.Checked );
			wiz.SetMetadataOnly( btStructure.Checked );
		}

		public void LoadFromXml( XmlTextReader reader ) {}
		public void SaveToXml( XmlTextWriter writer ) {}
		#endregion 

		protected virtual void OnCanContinueChanged( EventArgs e )
		{
			if ( CanContinueChanged != null )
				CanContinueChanged( this, e );
		}

		protected virtual void OnImmediateChanges( EventArgs e )
		{
			if ( ImmediateChanges != null )
				ImmediateChanges( this, e );
		}

		private void SetCanContinue( bool value )
		{
			if ( continueRequired == value ) return;
			continueRequired = value;
			OnCanContinueChanged( System.EventArgs.Empty );
		}

		private void InitializeComponent()
		{
			this.btStructureAndData = new System.Windows.Forms.RadioButton();
			this.btStructure = new System.Windows.Forms.RadioButton();
			this.btData = new System.Windows.Forms.RadioButton();
			this.chkAllObjects = new System.Windows.Forms.CheckBox();
			this.lbChoose = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btStructureAndData
			// 
			this.btStructureAndData.Checked = true;
			this.btStructureAndData.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btStructureAndData.Location = new System.Drawing.Point(56, 40);
			this.btStructureAndData.Name = "btStructureAndData";
			this.btStructureAndData.Size = new System.Drawing.Size(180, 24);
			this.btStructureAndData.TabIndex = 4;
			this.btStructureAndData.TabStop = true;
			// 
			// btStructure
			// 
			this.btStructure.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btStructure.Location = new System.Drawing.Point(56, 68);
			this.btStructure.Name = "btStructure";
			this.btStructure.Size = new System.Drawing.Size(184, 24);
			this.btStructure.TabIndex = 5;
			// 
			// btData
			// 
			this.btData.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btData.Location = new System.Drawing.Point(56, 96);
			this.btData.Name = "btData";
			this.btData.Size = new System.Drawing.Size(184, 24);
			this.btData.TabIndex = 6;
			// 
			// chkAllObjects
			// 
			this.chkAllObjects.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAllObjects.Location = new System.Drawing.Point(40, 136);
			this.chkAllObjects.Name = "chkAllObjects";
			this.chkAllObjects.Size = new System.Drawing.Size(232, 24);
			this.chkAllObjects.TabIndex = 7;
			// 
			// lbChoose
			// 
			this.lbChoose.AutoSize = true;
			this.lbChoose.Location = new System.Drawing.Point(40, 16);
			this.lbChoose.Name = "lbChoose";
			this.lbChoose.Size = new System.Drawing.Size(216, 23);
			this.lbChoose.TabIndex = 8;
			// 
			// ModePage
			// 
		    this.Name = "ModePage";
			this.Location = new System.Drawing.Point(0, 72);
            this.Size = new System.Drawing.Size(488, 344);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
			    this.btData,
			    this.btStructure,
			    this.btStructureAndData,
                this.lbChoose, 
								this.chkAllObjects} );
			this.ResumeLayout(false);

		}

		private void InitializeControls()
		{
			btStructureAndData.Text = ControlTexts.StructureAndData;
			btStructure.Text = ControlTexts.StructureOnly;
			btData.Text = ControlTexts.DataOnly;
			chkAllObjects.Text = ControlTexts.All;
			lbChoose.Text = ControlTexts.Choose;
		}
	}
}
