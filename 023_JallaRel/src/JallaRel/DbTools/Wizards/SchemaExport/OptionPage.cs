/*
 * Provides a wizard page of check boxes for MySQL schema export options. LoadState copies settings
 * from the wizard's MySqlDump into the boxes and disables the ones that do not apply to
 * structure-only or data-only exports. SaveState writes every box back to the dump. Three
 * CheckedChanged handlers keep "lock table" mutually exclusive with delayed inserts and single
 * transaction. CanContinue starts true and changes only through EnableContinue, which raises
 * CanContinueChanged.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Data.MySql;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	/// <summary>
	/// Summary description for OptionPage.
	/// </summary>
	public class OptionPage : ScalableControl, JallaRel.DbTools.Wizards.IWizardPage
	{
		private System.Windows.Forms.CheckBox chkIncludeUsers;
		private System.Windows.Forms.CheckBox chkDatabaseInfo;
		private System.Windows.Forms.CheckBox chkUseExtSyntax;
		private System.Windows.Forms.CheckBox chkUseDelayedIns;
		private System.Windows.Forms.CheckBox chkDisableKeys;
		private System.Windows.Forms.CheckBox chkRecreate;
		private System.Windows.Forms.CheckBox chkGenerateHeader;
		private System.Windows.Forms.CheckBox chkLockTable;
		private System.Windows.Forms.CheckBox chkSingleTransaction;
		private System.Windows.Forms.CheckBox chkDataOrder;
		private System.Windows.Forms.GroupBox gbData;
		private System.Windows.Forms.GroupBox gbGeneral;

		/// <summary>
		/// Copied from the wizard in LoadState. The single-transaction handler reads it so that the
		/// lock box stays disabled for structure-only exports.
		/// </summary>
		private bool _structureOnly;

		/// <summary>
		/// Occurs when values of one or more properties that affect <see cref="IWizardPage.CanContinue"/> 
		/// have changed.
		/// </summary>
		public event EventHandler CanContinueChanged;

		/// <summary>
		/// Occurs when option to disable intermediate wizard pages changed.
		/// </summary>
		public event EventHandler ImmediateChanges;

		/// <summary>
		/// Constructs new <see cref="OptionPage"/> instance.
		/// </summary>
		public OptionPage()
		{
			InitializeComponent();
			// Must run after InitializeComponent, because it sets Text on the controls created
			// there.
			LocalizeComponent();
		}

		#region IWizardPage implemetation

		/// <summary>
		/// Gets the caption to be displayed at the top of the wizard page when it is active.
		/// </summary>
		public string Caption
		{
			get { return MySqlSR.OptionPage_Caption; }
		}

		/// <summary>
		/// Gets the brief description of the wizard page.
		/// </summary>
		public string Description
		{
			get { return MySqlSR.OptionPage_Description; }
		}

		/// <summary>
		/// Gets the help keyword of this page.
		/// </summary>
		public string HelpKeyword
		{
			get { return HelpKeywords.BackupOptionsPage; }
		}

		/// <summary>
		/// Gets whether the wizard can progress to the next page.
		/// </summary>
		public bool CanContinue
		{
			get { return _canContinue; }
		}

		bool _canContinue = true;

		/// <summary>
		/// Loads state of page from the wizard.
		/// </summary>
		/// <param name="wizard">Wizard, data is loaded from.</param>
		public void LoadState(IWizard wizard)
		{
			// Throws InvalidCastException if the page is used with any other wizard type.
			MySqlSchemaExportWizard w = (MySqlSchemaExportWizard)wizard;
			MySqlDump dump = w.MySqlDump;
			chkGenerateHeader.Checked = dump.GenerateHeader;
			chkSingleTransaction.Checked = dump.UseTransaction;
			_structureOnly = w.StructureOnly;
			// Structure-only disables the data options but leaves their Checked values untouched,
			// so SaveState still stores whatever they hold.
			if (_structureOnly)
			{
				chkDisableKeys.Enabled = false;
				chkUseDelayedIns.Enabled = false;
				chkUseExtSyntax.Enabled = false;
				chkLockTable.Enabled = false;
				chkSingleTransaction.Enabled = false;
			}
			else
			{
				// Assigning Checked raises the handlers below, so order matters. With
				// UseDelayedIns and IncludeLock both true, setting delayed inserts clears the lock
				// box; setting lock table then checks it again, and its handler clears delayed
				// inserts and single transaction.
				chkDisableKeys.Checked = dump.DisableKeys;
				chkUseDelayedIns.Checked = dump.UseDelayedIns;
				chkUseExtSyntax.Checked = dump.UseExtSyntax;
				chkLockTable.Checked = dump.IncludeLock;
			}
			// Data order is editable only when both structure and data are exported.
			if (w.DataOnly || _structureOnly)
				chkDataOrder.Enabled = false;
			else
				chkDataOrder.Checked = dump.DataNextToDDL;
			// Data-only exports disable database info, users and recreate, since these concern
			// DDL.
			if (w.DataOnly)
			{
				chkDatabaseInfo.Enabled = false;
				chkIncludeUsers.Enabled = false;
				chkRecreate.Enabled = false;
			}
			else
			{
				chkDatabaseInfo.Checked = dump.IncludeDatabase;
				chkIncludeUsers.Checked = dump.IncludeUsers;
				chkRecreate.Checked = dump.IncludeDrop;
			}
		}

		/// <summary>
		/// Saves state of page to the wizard.
		/// </summary>
		/// <param name="wizard">Wizard, data is saved to.</param>
		public void SaveState(IWizard wizard)
		{
			// All ten boxes are written, disabled ones included. A box that LoadState never set
			// keeps the CheckBox default of false.
			MySqlSchemaExportWizard w = (MySqlSchemaExportWizard)wizard;
			MySqlDump dump = w.MySqlDump;
			dump.GenerateHeader = chkGenerateHeader.Checked;
			dump.UseTransaction = chkSingleTransaction.Checked;
			dump.DisableKeys = chkDisableKeys.Checked;
			dump.UseDelayedIns = chkUseDelayedIns.Checked;
			dump.UseExtSyntax = chkUseExtSyntax.Checked;
			dump.IncludeLock = chkLockTable.Checked;
			dump.IncludeDatabase = chkDatabaseInfo.Checked;
			dump.IncludeUsers = chkIncludeUsers.Checked;
			dump.DataNextToDDL = chkDataOrder.Checked;
			dump.IncludeDrop = chkRecreate.Checked;
		}

		/// <summary>
		/// Loads the state of the wizard page from the XML file.
		/// </summary>
		/// <param name="reader">An <see cref="XmlTextReader"/> value.</param>
		public void LoadFromXml(XmlTextReader reader)
		{
		}

		/// <summary>
		/// Saves the state of the wizard page to the XML file.
		/// </summary>
		/// <param name="writer">An <see cref="XmlTextWriter"/> value.</param>
		public void SaveToXml(XmlTextWriter writer)
		{
		}

		#endregion

		/// <summary>
		/// Raises the <see cref="CanContinueChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			// The null test skips raising the event when there are no subscribers.
			if (CanContinueChanged != null)
				CanContinueChanged(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ImmediateChanges"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
				ImmediateChanges(this, e);
		}

		private void EnableContinue(bool value)
		{
			// The early return means CanContinueChanged fires only on a real change.
			if (_canContinue == value)
				return;
			_canContinue = value;
			OnCanContinueChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Lays out two 221x208 group boxes. Boxes that share a location, such as users and
		/// extended syntax at (8,168), are in different groups. Only three boxes get CheckedChanged
		/// handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.chkIncludeUsers = new System.Windows.Forms.CheckBox();
			this.chkDatabaseInfo = new System.Windows.Forms.CheckBox();
			this.chkUseExtSyntax = new System.Windows.Forms.CheckBox();
			this.chkUseDelayedIns = new System.Windows.Forms.CheckBox();
			this.chkDisableKeys = new System.Windows.Forms.CheckBox();
			this.chkRecreate = new System.Windows.Forms.CheckBox();
			this.chkGenerateHeader = new System.Windows.Forms.CheckBox();
			this.chkLockTable = new System.Windows.Forms.CheckBox();
			this.chkSingleTransaction = new System.Windows.Forms.CheckBox();
			this.chkDataOrder = new System.Windows.Forms.CheckBox();
			this.gbData = new System.Windows.Forms.GroupBox();
			this.gbGeneral = new System.Windows.Forms.GroupBox();
			this.gbData.SuspendLayout();
			this.gbGeneral.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkIncludeUsers
			// 
			this.chkIncludeUsers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkIncludeUsers.Location = new System.Drawing.Point(8, 168);
			this.chkIncludeUsers.Name = "chkIncludeUsers";
			this.chkIncludeUsers.Size = new System.Drawing.Size(208, 32);
			this.chkIncludeUsers.TabIndex = 4;
			// 
			// chkDatabaseInfo
			// 
			this.chkDatabaseInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDatabaseInfo.Location = new System.Drawing.Point(8, 24);
			this.chkDatabaseInfo.Name = "chkDatabaseInfo";
			this.chkDatabaseInfo.Size = new System.Drawing.Size(200, 32);
			this.chkDatabaseInfo.TabIndex = 0;
			// 
			// chkUseExtSyntax
			// 
			this.chkUseExtSyntax.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUseExtSyntax.Location = new System.Drawing.Point(8, 168);
			this.chkUseExtSyntax.Name = "chkUseExtSyntax";
			this.chkUseExtSyntax.Size = new System.Drawing.Size(200, 32);
			this.chkUseExtSyntax.TabIndex = 4;
			// 
			// chkUseDelayedIns
			// 
			this.chkUseDelayedIns.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUseDelayedIns.Location = new System.Drawing.Point(8, 96);
			this.chkUseDelayedIns.Name = "chkUseDelayedIns";
			this.chkUseDelayedIns.Size = new System.Drawing.Size(166, 32);
			this.chkUseDelayedIns.TabIndex = 2;
			this.chkUseDelayedIns.CheckedChanged += new System.EventHandler(chkUseDelayedIns_CheckedChanged);
			// 
			// chkDisableKeys
			// 
			this.chkDisableKeys.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDisableKeys.Location = new System.Drawing.Point(8, 132);
			this.chkDisableKeys.Name = "chkDisableKeys";
			this.chkDisableKeys.Size = new System.Drawing.Size(208, 32);
			this.chkDisableKeys.TabIndex = 3;
			// 
			// chkRecreate
			// 
			this.chkRecreate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRecreate.Location = new System.Drawing.Point(8, 60);
			this.chkRecreate.Name = "chkRecreate";
			this.chkRecreate.Size = new System.Drawing.Size(200, 32);
			this.chkRecreate.TabIndex = 1;
			// 
			// chkGenerateHeader
			// 
			this.chkGenerateHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkGenerateHeader.Location = new System.Drawing.Point(8, 96);
			this.chkGenerateHeader.Name = "chkGenerateHeader";
			this.chkGenerateHeader.Size = new System.Drawing.Size(208, 32);
			this.chkGenerateHeader.TabIndex = 2;
			// 
			// chkLockTable
			// 
			this.chkLockTable.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkLockTable.Location = new System.Drawing.Point(8, 24);
			this.chkLockTable.Name = "chkLockTable";
			this.chkLockTable.Size = new System.Drawing.Size(208, 32);
			this.chkLockTable.TabIndex = 0;
			this.chkLockTable.CheckedChanged += new System.EventHandler(chkLockTable_CheckedChanged);
			// 
			// chkSingleTransaction
			// 
			this.chkSingleTransaction.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSingleTransaction.Location = new System.Drawing.Point(8, 60);
			this.chkSingleTransaction.Name = "chkSingleTransaction";
			this.chkSingleTransaction.Size = new System.Drawing.Size(208, 32);
			this.chkSingleTransaction.TabIndex = 1;
			this.chkSingleTransaction.CheckedChanged += new System.EventHandler(chkSingleTransaction_CheckedChanged);
			// 
			// chkDataOrder
			// 
			this.chkDataOrder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDataOrder.Location = new System.Drawing.Point(8, 132);
			this.chkDataOrder.Name = "chkDataOrder";
			this.chkDataOrder.Size = new System.Drawing.Size(201, 32);
			this.chkDataOrder.TabIndex = 3;
			// 
			// gbData
			// 
			this.gbData.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbData.Controls.AddRange(new System.Windows.Forms.Control[] {
					this.chkUseExtSyntax,
					this.chkUseDelayedIns,
					this.chkDisableKeys,
					this.chkSingleTransaction,
					this.chkLockTable});
			this.gbData.Location = new System.Drawing.Point(260, 16);
			this.gbData.Name = "gbData";
			this.gbData.Size = new System.Drawing.Size(221, 208);
			this.gbData.TabIndex = 1;
			this.gbData.TabStop = false;
			// 
			// gbGeneral
			// 
			this.gbGeneral.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
					this.chkGenerateHeader,
					this.chkRecreate,
					this.chkIncludeUsers,
					this.chkDataOrder,
					this.chkDatabaseInfo});
			this.gbGeneral.Location = new System.Drawing.Point(19, 16);
			this.gbGeneral.Name = "gbGeneral";
			this.gbGeneral.Size = new System.Drawing.Size(221, 208);
			this.gbGeneral.TabIndex = 0;
			this.gbGeneral.TabStop = false;
			// 
			// OptionPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
					this.gbGeneral,
					this.gbData});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "OptionPage";
			this.Size = new System.Drawing.Size(488, 344);
			this.gbData.ResumeLayout(false);
			this.gbGeneral.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Check box and group texts come from MySqlRes, whereas Caption and Description use
		/// MySqlSR.
		/// </summary>
		private void LocalizeComponent()
		{
			chkIncludeUsers.Text = MySqlRes.OptionPage_chkIncludeUsersText;
			chkDatabaseInfo.Text = MySqlRes.OptionPage_chkDatabaseInfoText;
			chkUseExtSyntax.Text = MySqlRes.OptionPage_chkUseExtSyntaxText;
			chkUseDelayedIns.Text = MySqlRes.OptionPage_chkUseDelayedInsText;
			chkDisableKeys.Text = MySqlRes.OptionPage_chkDisableKeysText;
			chkRecreate.Text = MySqlRes.OptionPage_chkRecreateText;
			chkGenerateHeader.Text = MySqlRes.OptionPage_chkGenerateHeaderText;
			chkLockTable.Text = MySqlRes.OptionPage_chkLockTableText;
			chkSingleTransaction.Text = MySqlRes.OptionPage_chkSingleTransactionText;
			chkDataOrder.Text = MySqlRes.OptionPage_chkDataOrderText;
			gbData.Text = MySqlRes.OptionPage_gbDataText;
			gbGeneral.Text = MySqlRes.OptionPage_gbGeneralText;
		}

		private void chkUseDelayedIns_CheckedChanged(object sender, EventArgs e)
		{
			// Lock table stays enabled only while neither delayed inserts nor single transaction
			// is checked, and disabling it also unchecks it.
			chkLockTable.Enabled = !chkUseDelayedIns.Checked && !chkSingleTransaction.Checked;
			if (!chkLockTable.Enabled)
				chkLockTable.Checked = false;
		}

		private void chkLockTable_CheckedChanged(object sender, EventArgs e)
		{
			// Checking lock table disables and clears both other options. Setting Checked to its
			// current value raises no event, so if both were already clear nothing cascades.
			chkUseDelayedIns.Enabled = !chkLockTable.Checked;
			chkSingleTransaction.Enabled = !chkLockTable.Checked;
			if (!chkUseDelayedIns.Enabled)
			{
				chkUseDelayedIns.Checked = false;
				chkSingleTransaction.Checked = false;
			}
		}

		private void chkSingleTransaction_CheckedChanged(object sender, EventArgs e)
		{
			// This applies the same rule as the delayed-inserts handler, and structure-only
			// additionally keeps lock table disabled.
			chkLockTable.Enabled = !_structureOnly && !chkSingleTransaction.Checked && !chkUseDelayedIns.Checked;
			if (!chkLockTable.Enabled)
				chkLockTable.Checked = false;
		}
	}
}
