/*
 * Provides a wizard page with two radio groups: one for the user to import into and one for the
 * incremental import method. The target-user combo box is enabled only while the "specify" option
 * is checked. LoadState fills the combo once from an ImportWizard's user list and preselects the
 * wizard's current schema. SaveState writes the choices back to the wizard as NewSchema and
 * Increment. If SaveState runs before LoadState, the combo is empty, so NewSchema becomes an empty
 * string.
 */
using System;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Xml;
using JallaRel.XUtils;
using JallaRel.XUtils.Controls;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.Controls;
using IDataObject = System.Windows.Forms.IDataObject;

namespace JallaRel.DbTools.Wizards.Export
{
	public class ImportFullPage : ScalableControl, IWizardPage
	{	
		#region Fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		private System.Windows.Forms.Label lbImportUser;
		private DevExpress.XtraEditors.ImageComboBoxEdit cbToUser;
		private System.Windows.Forms.Panel pnToUser;
		private System.Windows.Forms.RadioButton rbSpecify;
		private System.Windows.Forms.RadioButton rbOriginal;
		private System.Windows.Forms.Label lbIncrementalImport;
		private System.Windows.Forms.Panel pnIncrementalImport;
		private System.Windows.Forms.RadioButton rbRestore;
		private System.Windows.Forms.RadioButton rbSystem;
		private System.Windows.Forms.RadioButton rbNone;
		private System.Windows.Forms.Label lbTopPan;
		private System.Windows.Forms.Label lbBottomPan;
		
		#endregion

		#region Constructors

		public ImportFullPage()
		{
			InitializeComponent();
			// The controls must exist before their captions are set, so this follows
			// InitializeComponent; rbOriginal's caption comes from WizardText rather than
			// CheckBoxTexts.
			LoadStrings();

			rbOriginal.Text = WizardText.ImportFullForm_SelectOriginalUser();
		}

		#endregion

		#region Disposing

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

		#endregion

		#region Form Design

		private void InitializeComponent()
		{
            this.lbImportUser = new System.Windows.Forms.Label();
            this.cbToUser = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.pnToUser = new System.Windows.Forms.Panel();
            this.rbSpecify = new System.Windows.Forms.RadioButton();
            this.rbOriginal = new System.Windows.Forms.RadioButton();
            this.lbIncrementalImport = new System.Windows.Forms.Label();
            this.pnIncrementalImport = new System.Windows.Forms.Panel();
            this.rbRestore = new System.Windows.Forms.RadioButton();
            this.rbSystem = new System.Windows.Forms.RadioButton();
            this.rbNone = new System.Windows.Forms.RadioButton();
            this.lbTopPan = new System.Windows.Forms.Label();
            this.lbBottomPan = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.cbToUser.Properties)).BeginInit();
            this.pnToUser.SuspendLayout();
            this.pnIncrementalImport.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbImportUser
            // 
            this.lbImportUser.AutoSize = true;
            this.lbImportUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbImportUser.Location = new System.Drawing.Point(40, 32);
            this.lbImportUser.Name = "lbImportUser";
            this.lbImportUser.TabIndex = 0;
            // 
            // cbToUser
            // 
            this.cbToUser.Location = new System.Drawing.Point(216, 88);
            this.cbToUser.Name = "cbToUser";
            this.cbToUser.Size = new System.Drawing.Size(152, 22);
            this.cbToUser.TabIndex = 1;
            this.cbToUser.Enabled = false;
            this.cbToUser.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbToUser.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.cbToUser.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            // 
            // pnToUser
            // 
            this.pnToUser.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.rbSpecify,
            this.rbOriginal});
            this.pnToUser.Location = new System.Drawing.Point(96, 48);
            this.pnToUser.Name = "pnToUser";
            this.pnToUser.Size = new System.Drawing.Size(120, 72);
            this.pnToUser.TabIndex = 0;
            // 
            // rbSpecify
            // 
            this.rbSpecify.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbSpecify.Location = new System.Drawing.Point(8, 40);
            this.rbSpecify.Name = "rbSpecify";
            this.rbSpecify.Size = new System.Drawing.Size(90, 24);
            this.rbSpecify.TabIndex = 1;
            this.rbSpecify.CheckedChanged += new EventHandler(rbcbToUserUpdate);
            // 
            // rbOriginal
            // 
            this.rbOriginal.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbOriginal.Checked = true;
            this.rbOriginal.Location = new System.Drawing.Point(8, 8);
            this.rbOriginal.Name = "rbOriginal";
            this.rbOriginal.TabIndex = 0;
            this.rbOriginal.TabStop = true;
            // 
            // lbIncrementalImport
            // 
            this.lbIncrementalImport.AutoSize = true;
            this.lbIncrementalImport.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbIncrementalImport.Location = new System.Drawing.Point(40, 136);
            this.lbIncrementalImport.Name = "lbIncrementalImport";
            this.lbIncrementalImport.TabIndex = 5;
            // 
            // pnIncrementalImport
            // 
            this.pnIncrementalImport.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.rbRestore,
            this.rbSystem,
            this.rbNone});
            this.pnIncrementalImport.Location = new System.Drawing.Point(96, 160);
            this.pnIncrementalImport.Name = "pnIncrementalImport";
            this.pnIncrementalImport.Size = new System.Drawing.Size(120, 80);
            this.pnIncrementalImport.TabIndex = 2;
            // 
            // rbRestore
            // 
            this.rbRestore.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbRestore.Location = new System.Drawing.Point(8, 56);
            this.rbRestore.Name = "rbRestore";
            this.rbRestore.Size = new System.Drawing.Size(96, 16);
            this.rbRestore.TabIndex = 2;
            // 
            // rbSystem
            // 
            this.rbSystem.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbSystem.Location = new System.Drawing.Point(8, 32);
            this.rbSystem.Name = "rbSystem";
            this.rbSystem.Size = new System.Drawing.Size(96, 16);
            this.rbSystem.TabIndex = 1;
            // 
            // rbNone
            // 
            this.rbNone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbNone.Checked = true;
            this.rbNone.Location = new System.Drawing.Point(8, 8);
            this.rbNone.Name = "rbNone";
            this.rbNone.Size = new System.Drawing.Size(96, 16);
            this.rbNone.TabIndex = 0;
            this.rbNone.TabStop = true;
            // 
            // lbTopPan
            // 
            this.lbTopPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbTopPan.Location = new System.Drawing.Point(128, 40);
            this.lbTopPan.Name = "lbTopPan";
            this.lbTopPan.Size = new System.Drawing.Size(328, 2);
            this.lbTopPan.TabIndex = 7;
            // 
            // lbBottomPan
            // 
            this.lbBottomPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbBottomPan.Location = new System.Drawing.Point(136, 144);
            this.lbBottomPan.Name = "lbBottomPan";
            this.lbBottomPan.Size = new System.Drawing.Size(320, 2);
            this.lbBottomPan.TabIndex = 8;
            // 
            // ImportFullPage
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.lbIncrementalImport,
            this.lbImportUser,
            this.lbBottomPan,
            this.lbTopPan,
            this.pnIncrementalImport,
            this.pnToUser,
            this.cbToUser});
            this.Location = new System.Drawing.Point(0, 72);
            this.Name = "ImportFullPage";
            this.Size = new System.Drawing.Size(500, 270);
            ((System.ComponentModel.ISupportInitialize)(this.cbToUser.Properties)).EndInit();
            this.pnToUser.ResumeLayout(false);
            this.pnIncrementalImport.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		private void LoadStrings()
		{
			lbImportUser.Text = CheckBoxTexts.ImportFullForm_ImportTo();
			rbSpecify.Text = CheckBoxTexts.ImportFullForm_SelectSpecifiedUser();
			lbIncrementalImport.Text = CheckBoxTexts.ImportFullForm_SelectIncrementalMethod();
			rbRestore.Text = CheckBoxTexts.ImportFullForm_SelectRestoreMethod();
			rbSystem.Text = CheckBoxTexts.ImportFullForm_SelectSystemMethod();
			rbNone.Text = CheckBoxTexts.ImportFullForm_SelectNoneMethod();
		}
		#endregion

		#region Events

		/// <summary>
		/// This is wired only to rbSpecify.CheckedChanged, but rbSpecify and rbOriginal share
		/// pnToUser, so choosing either one fires it. The combo starts disabled because rbOriginal
		/// is checked at design time.
		/// </summary>
		private void rbcbToUserUpdate(object sender, EventArgs e)
		{			
			cbToUser.Enabled = rbSpecify.Checked;
			
		}

		#endregion

		#region IWizardPage Members

		public string Caption
		{
			get
			{
                return WizardText.ImportWizard_FormTitle();
			}
		}

		public string Description
		{
			get
			{
                return WizardText.ImportWizard_FormDescription();
			}
		}

		public bool CanContinue
		{
			get
			{
				// Always true and CanContinueChanged is never raised here, so nothing on this page
				// can block the wizard.
				return true;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return OracleKeywords.ImportFull;
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Guards LoadState so the user list is added to the combo only once, not again on each
		/// revisit.
		/// </summary>
		private bool loadState = false;

		#endregion

		#region IWizardPage Members

		public void LoadState(IWizard wizard)
        {
            if (loadState)
                return;

            // The flag is set before the wizard type check, so a call with a wizard that is not an
            // ImportWizard also blocks later loads.
            loadState = true;
			var wiz = wizard as ImportWizard;
			if( wiz == null )
				return;

			// fill cbToUser with users
			cbToUser.Properties.SmallImages = wiz.DbImages;

			// Defaults to 0, so the first user is selected when no name matches the schema. With
			// duplicate names the last match wins. For example, users [A, B, C] and schema B give
			// si = 1.
			int si = 0;
			for( int i = 0; i < wiz.AvailableUsers.Count; i++ )
			{
				var userName = (string)wiz.AvailableUsers[i];

                // The user name serves as both the item's text and its value, and every item shows
                // the schema image.
                cbToUser.Properties.Items.Add(new ImageComboBoxItem(userName, userName, (int)DbImages.Schema));
				
				if( userName == ((DbObject)wiz.Schema).Name )
					si = i;
            }

            cbToUser.SelectedIndex = si;			
        }

        /// <summary>
        /// NewSchema is filled from FormUserName only when the specify option is checked and an
        /// item is selected, and is otherwise reset to empty. Increment falls through to Restore
        /// when neither None nor System is checked.
        /// </summary>
        public void SaveState(IWizard wizard)
        {
            var wiz = wizard as ImportWizard;
            if( wiz == null )
                return;

            // Set new schema
            if( !rbOriginal.Checked && cbToUser.SelectedItem != null )
                wiz.NewSchema = ImportWizard.FormUserName(cbToUser.SelectedItem.ToString());
            else
                wiz.NewSchema = string.Empty;

            // Set increment
            if (rbNone.Checked)
                wiz.Increment = IncrementType.None;
            else if (rbSystem.Checked)
                wiz.Increment = IncrementType.System;
            else
                wiz.Increment = IncrementType.Restore;
        }

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if( CanContinueChanged != null )
				CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if( ImmediateChanges != null )
				ImmediateChanges(this, e);
		}

		/// <summary>
		/// Both XML methods do nothing, so this page's choices are neither read from nor written to
		/// XML.
		/// </summary>
		public void LoadFromXml(XmlTextReader reader)
		{
			// no params yet
		}

		public void SaveToXml(XmlTextWriter writer)
		{
			// no params yet
		}

		#endregion
	}
}
