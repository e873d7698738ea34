/*
 * Wizard page where the user chooses how tables are picked for an import (all objects, a
 * selection, or a typed list) and the user names to import from and to. LoadState copies the
 * wizard's table mode onto the radio buttons and fills both user lists on the first call only. The
 * radio handlers keep fTableMode and the table box in step. SaveState writes the mode, the typed
 * list and both user names back to the ImportWizard.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.Export
{
	public class ImportTablePage : ScalableControl, IWizardPage
	{
		private System.ComponentModel.Container components;
		private ImageComboBoxEdit cbToUser;
		private ComboBoxEdit cbFromUser;
		private GroupBox gbImportMethod;
		private RadioButton rbSelect;
		private RadioButton rbManual;
		private RadioButton rbAll;
		private TextBox edTables;
		private Label lbTableList;
		private Label lbFromUser;
		private Label lbToUser;
		private bool fInit;
		/// <summary>
		/// Current table mode, set from the wizard in LoadState and from whichever radio button
		/// becomes checked, then written back by SaveState.
		/// </summary>
		private TableModes fTableMode;

		public ImportTablePage()
		{
			InitializeComponent();
			LoadLanguage();

			// Each radio button carries its TableModes value in Tag, so OnMethodChanged can read
			// the mode straight from the sender.
			rbAll.Tag = TableModes.TableAll;
			rbManual.Tag = TableModes.TableManual;
			rbSelect.Tag = TableModes.TableSelect;
		}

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

		#region IWizardPage Members

		public string Caption
		{
			get { return WizardText.ImportTablePageCaption(); }
		}

		public string Description
		{
			get { return WizardText.ImportTablePageDescription(); }
		}

		public bool CanContinue
		{
			get 
			{ 
				// Manual mode needs a non-empty table list, while All and Select can always
				// continue.
				return rbAll.Checked || rbSelect.Checked || (edTables.TextLength > 0); 
			}
		}

		public string HelpKeyword
		{
			get { return OracleKeywords.ImportTables; }
		}

		public void LoadState(IWizard wizard)
		{   
			ImportWizard imWizard = wizard as ImportWizard;
			if (imWizard == null)
				return;

			// Checking a radio button below raises OnMethodChanged, which sets fTableMode again
			// and enables the table box only for manual mode.
			fTableMode = imWizard.TableMode;
			switch (fTableMode)
			{
				case TableModes.TableAll:
					rbAll.Checked = true;
					break;
				case TableModes.TableManual:
					rbManual.Checked = true;
					break;
				case TableModes.TableSelect:
					rbSelect.Checked = true;
					break;
			}

			// The radio buttons are resynced on every visit, but the user lists are filled only on
			// the first call so their items are not added twice.
			if (fInit)
				return;
			fInit = true;

			// A blank entry sits at index 0 of both lists and means no user; both lists then
			// receive the same names in the same order.
			cbToUser.Properties.Items.Add(new ImageComboBoxItem(" ", string.Empty));
			cbFromUser.Properties.Items.Add(string.Empty);

			cbToUser.Properties.SmallImages = imWizard.DbImages;
			foreach (string userName in imWizard.AvailableUsers)
			{
				cbToUser.Properties.Items.Add(new ImageComboBoxItem(
					userName, userName, 0));
				cbFromUser.Properties.Items.Add(userName); 
			}

			if (imWizard.Schema != null)
			{
				cbFromUser.SelectedItem = ((DbObject)imWizard.Schema).Name;
				// Because the two lists hold matching items at matching indexes, copying the index
				// selects the same user as the target.
				cbToUser.SelectedIndex = cbFromUser.SelectedIndex;
			}
		}

		public void SaveState(IWizard wizard)
		{
			ImportWizard imWizard = wizard as ImportWizard;
			if (imWizard == null)
				return;

			imWizard.TableMode = fTableMode;
			if (fTableMode == TableModes.TableManual)
				imWizard.TableList = edTables.Text;
			else
				imWizard.TableList = string.Empty;

			// The source user comes from the box text, so any non-empty text is passed through
			// FormUserName.
			if (cbFromUser.Text.Length > 0)
				imWizard.FromUser = ImportWizard.FormUserName(cbFromUser.Text); 
			else
				imWizard.FromUser = string.Empty;

			// The target user is taken only when a real entry is selected; index 0 (the blank
			// entry) or no selection (-1) gives an empty string.
			if (cbToUser.SelectedIndex > 0)
				imWizard.ToUser = ImportWizard.FormUserName(cbToUser.Text); 
			else
				imWizard.ToUser = string.Empty;
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}
    
		public void SaveToXml(XmlTextWriter writer)
		{
		}

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		protected virtual void OnCanContinueChanged(EventArgs e) 
		{
			if (CanContinueChanged != null) 
				CanContinueChanged(this, e); 
		}

		protected virtual void OnImmediateChanges(EventArgs e) 
		{
			if (ImmediateChanges != null) 
				ImmediateChanges(this, e); 
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbToUser = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.cbFromUser = new DevExpress.XtraEditors.ComboBoxEdit();
			this.gbImportMethod = new System.Windows.Forms.GroupBox();
			this.rbSelect = new System.Windows.Forms.RadioButton();
			this.rbManual = new System.Windows.Forms.RadioButton();
			this.rbAll = new System.Windows.Forms.RadioButton();
			this.edTables = new System.Windows.Forms.TextBox();
			this.lbTableList = new System.Windows.Forms.Label();
			this.lbFromUser = new System.Windows.Forms.Label();
			this.lbToUser = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.cbToUser.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbFromUser.Properties)).BeginInit();
			this.gbImportMethod.SuspendLayout();
			this.SuspendLayout();

			// 
			// cbToUser
			// 
			this.cbToUser.Enabled = true;
			this.cbToUser.Location = new System.Drawing.Point(168, 216);
			this.cbToUser.Name = "cbToUser";
			this.cbToUser.Size = new System.Drawing.Size(200, 22);
			this.cbToUser.TabIndex = 8;
			this.cbToUser.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbToUser.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbToUser.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			// 
			// cbFromUser
			// 
			this.cbFromUser.Enabled = true;
			this.cbFromUser.Location = new System.Drawing.Point(168, 184);
			this.cbFromUser.Name = "cbFromUser";
			this.cbFromUser.Size = new System.Drawing.Size(200, 20);
			this.cbFromUser.TabIndex = 6;
			this.cbFromUser.Text = "";
			this.cbFromUser.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbFromUser.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbFromUser.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			// 
			// gbImportMethod
			// 
			this.gbImportMethod.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbImportMethod.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.rbSelect,
																						 this.rbManual,
																						 this.rbAll});
			this.gbImportMethod.Location = new System.Drawing.Point(64, 16);
			this.gbImportMethod.Name = "gbImportMethod";
			this.gbImportMethod.Size = new System.Drawing.Size(304, 120);
			this.gbImportMethod.TabIndex = 0;
			this.gbImportMethod.TabStop = false;
			// 
			// rbSelect
			// 
			this.rbSelect.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbSelect.Location = new System.Drawing.Point(16, 56);
			this.rbSelect.Name = "rbSelect";
			this.rbSelect.Size = new System.Drawing.Size(152, 16);
			this.rbSelect.TabIndex = 1;
			this.rbSelect.CheckedChanged += new System.EventHandler(this.OnMethodChanged);
			// 
			// rbManual
			// 
			this.rbManual.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbManual.Location = new System.Drawing.Point(16, 88);
			this.rbManual.Name = "rbManual";
			this.rbManual.Size = new System.Drawing.Size(152, 16);
			this.rbManual.TabIndex = 2;
			this.rbManual.CheckedChanged += new System.EventHandler(this.OnMethodChanged);
			// 
			// rbAll
			// 
			this.rbAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbAll.Location = new System.Drawing.Point(16, 24);
			this.rbAll.Name = "rbAll";
			this.rbAll.Size = new System.Drawing.Size(152, 16);
			this.rbAll.TabIndex = 0;
			this.rbAll.CheckedChanged += new System.EventHandler(this.OnMethodChanged);
			// 
			// edTables
			// 
			this.edTables.Enabled = false;
			this.edTables.Location = new System.Drawing.Point(168, 152);
			this.edTables.Name = "edTables";
			this.edTables.Size = new System.Drawing.Size(200, 20);
			this.edTables.TabIndex = 4;
			this.edTables.Text = "";
			this.edTables.TextChanged += new System.EventHandler(this.OnTextChanged);
			// 
			// lbTableList
			// 
			this.lbTableList.AutoSize = true;
			this.lbTableList.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTableList.Location = new System.Drawing.Point(64, 156);
			this.lbTableList.Name = "lbTableList";
			this.lbTableList.Size = new System.Drawing.Size(64, 16);
			this.lbTableList.TabIndex = 3;
			// 
			// lbFromUser
			// 
			this.lbFromUser.AutoSize = true;
			this.lbFromUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbFromUser.Location = new System.Drawing.Point(64, 188);
			this.lbFromUser.Name = "lbFromUser";
			this.lbFromUser.Size = new System.Drawing.Size(64, 16);
			this.lbFromUser.TabIndex = 5;
			// 
			// lbToUser
			// 
			this.lbToUser.AutoSize = true;
			this.lbToUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbToUser.Location = new System.Drawing.Point(64, 220);
			this.lbToUser.Name = "lbToUser";
			this.lbToUser.Size = new System.Drawing.Size(64, 16);
			this.lbToUser.TabIndex = 7;
			// 
			// ImportTablePage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lbToUser,
																		  this.lbFromUser,
																		  this.lbTableList,
																		  this.edTables,
																		  this.gbImportMethod,
																		  this.cbToUser,
																		  this.cbFromUser});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ImportTablePage";
			this.Size = new System.Drawing.Size(500, 270);
			((System.ComponentModel.ISupportInitialize)(this.cbFromUser.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbToUser.Properties)).EndInit();
			this.gbImportMethod.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void LoadLanguage()
		{
			gbImportMethod.Text = CheckBoxTexts.ImportMethod();
			rbSelect.Text = CheckBoxTexts.SelectTables();
			rbManual.Text = CheckBoxTexts.ManualTables();
			rbAll.Text = CheckBoxTexts.AllObjects();
			lbTableList.Text = CheckBoxTexts.TableList();
			lbFromUser.Text = CheckBoxTexts.FromUser();
			lbToUser.Text = CheckBoxTexts.ToUser();
		}

		private void OnMethodChanged(object sender, EventArgs e)
		{
			RadioButton rb = (sender as RadioButton);
			// CheckedChanged also fires for the button being unchecked, so only the newly checked
			// one updates the mode.
			if ((rb == null) || !rb.Checked)
				return;

			fTableMode = (TableModes)rb.Tag;
			edTables.Enabled = rbManual.Checked; 

			// This event is raised with the radio button as sender rather than the page.
			if (CanContinueChanged != null) 
				CanContinueChanged(sender, e); 
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			// Editing the table list can change CanContinue in manual mode, so listeners are told
			// on each change.
			if (CanContinueChanged != null) 
				CanContinueChanged(sender, e); 
		}

	}
}
