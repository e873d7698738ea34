/*
 * Edits a data adapter component at design time by copying its four commands into a private
 * working adapter, letting the user change them on four tabs, and copying the result back when
 * changes are accepted. The working adapter and its commands come from virtual factory methods
 * that return null here, and the rest of the form relies on a derived form overriding them. The
 * select command's result schema is read lazily and supplies the table names for the generator tab
 * and the column mappings written back to the component. activeUpdateCommand tracks which of the
 * three update commands the Update Commands tab shows. Several actions call PickConnection when
 * the select command has no connection, and it copies the chosen connection to the other three
 * commands.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace JallaRel.Common.Design
{
	/// <summary>
	/// Summary description for DataAdapterEditorForm.
	/// </summary>
	public class DataAdapterEditorForm : ComponentEditorForm
	{
		private const string NoConnection = "There are no suitable connections on form to use.\nYou need to create connection component first.";
		private const string Information = "Information";
		private TabControl tabControl;
		private TabPage tpSelectText;
		protected TabPage tpSelectParameters;
		private TabPage tpGenerator;
		private TabPage tpUpdateCommands;
		private RichTextBox edUpdateText;
		private GroupBox gbCommand;
		private Button btRemove;
		private Button btEdit;
		private RadioButton rbDelete;
		private RadioButton rbUpdate;
		private RadioButton rbInsert;
		protected ComboBox cbTableName;
		private Button btGetTableFields;
		private Label lbTableName;
		private GroupBox gbOptions;
		protected CheckBox chkDelete;
		protected CheckBox chkUpdate;
		protected CheckBox chkInsert;
		private Label lbKeyFields;
		protected ListBox lbxKeyFields;
		private Label lbUpdatingFields;
		protected ListBox lbxUpdatingFields;
		protected CheckBox chkQuoteNames;
		private Button btGenerate;
		private Button btPreview;
		protected CommandTextFrame selectCommandTextFrame;
		protected ParametersFrame selectParametersFrame;
		/// <summary>
		/// Takes the table name, key field list and quoting flag in GenerateUpdateCommands and
		/// produces the insert, update and delete commands.
		/// </summary>
		protected IDbCommandBuilder commandBuilder;
		/// <summary>
		/// Working copy of the edited adapter; its commands are edited in place and reach Component
		/// only in AcceptChanges.
		/// </summary>
		protected IDbDataAdapter localDataAdapter;
		/// <summary>
		/// One of localDataAdapter's Insert, Update or Delete commands, chosen by the radio
		/// buttons; it starts as InsertCommand because rbInsert starts checked.
		/// </summary>
		protected IDbCommand activeUpdateCommand;
		/// <summary>
		/// Cached schema of the select command's result; SelectCommand_Changed resets it to null
		/// and the next read of SchemaTable rebuilds it.
		/// </summary>
		private DataTable schemaTable;
		/// <summary>
		/// DataSet table name for the first table mapping; GenerateUpdateCommands sets it,
		/// otherwise AcceptChanges derives it.
		/// </summary>
		private string dataSetTableName;
		private System.ComponentModel.Design.IDesignerHost designerHost;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Parameter check of the incoming select command; RefreshSelectParameters restores
		/// NeedRegenerateParams to it after a regeneration.
		/// </summary>
		private bool originalParamCheck;

		/// <summary>
		/// When CreateDataAdapter returns null, as this class's version does, no commands are
		/// created and activeUpdateCommand stays null.
		/// </summary>
		public DataAdapterEditorForm()
		{
			localDataAdapter = CreateDataAdapter();
			if (localDataAdapter != null)
			{
				localDataAdapter.SelectCommand = CreateCommand();
				localDataAdapter.InsertCommand = CreateCommand();
				localDataAdapter.UpdateCommand = CreateCommand();
				localDataAdapter.DeleteCommand = CreateCommand();
				activeUpdateCommand = localDataAdapter.InsertCommand;
			}

			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Accessors

		/// <summary>
		/// Factory hooks for the provider-specific adapter and command; the rest of the form uses
		/// their results without null checks.
		/// </summary>
		protected virtual IDbDataAdapter CreateDataAdapter()
		{
			return null;
		}

		protected virtual IDbCommand CreateCommand()
		{
			return null;
		}

		/// <summary>
		/// Fills a stored procedure command's parameters; empty here, so stored procedure
		/// parameters stay unchanged unless a derived form overrides it.
		/// </summary>
		protected virtual void DescribeStoredProc(IDbCommand command)
		{
		}

		/// <summary>
		/// Rebuilds the select command's parameters when the text frame flags them for
		/// regeneration. If the collection is editable by hand, a Yes/No prompt decides, so
		/// answering No keeps the hand edits.
		/// </summary>
		private void RefreshSelectParameters()
		{
			// try to get default connection from db designer
			if (localDataAdapter.SelectCommand.CommandType == CommandType.StoredProcedure &&
				localDataAdapter.SelectCommand.Connection == null)
				PickConnection();

			if (selectParametersFrame.EditableCollection && selectCommandTextFrame.NeedRegenerateParams)
				selectCommandTextFrame.NeedRegenerateParams = 
					(MessageBox.Show(string.Format("Do you want to regenerate Parameters collection for {0}?", 
					Component.Site.Name), "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);

			if (selectCommandTextFrame.NeedRegenerateParams)
			{
				if (localDataAdapter.SelectCommand.CommandType == CommandType.Text)
				{
					// Switching the parameter check on and then off again is the step this form
					// uses to regenerate a text command's parameters.
					CommandEditorForm.SetParameterCheck(localDataAdapter.SelectCommand, true);
					CommandEditorForm.SetParameterCheck(localDataAdapter.SelectCommand, false);
				}
				else if (localDataAdapter.SelectCommand.CommandType == CommandType.StoredProcedure)
				{
					try
					{
						// An empty procedure name has nothing to describe, so the parameters are
						// just cleared; errors while describing are shown in a message box, not
						// thrown.
						if (Utils.IsEmpty(localDataAdapter.SelectCommand.CommandText))
							localDataAdapter.SelectCommand.Parameters.Clear();
						else
							DescribeStoredProc(localDataAdapter.SelectCommand);
					}
					catch (Exception err)
					{
						MessageBox.Show(err.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
					localDataAdapter.SelectCommand.Parameters.Clear();

				// Only a completed regeneration reaches this line; a No answer skips the block and
				// leaves the flag false.
				selectCommandTextFrame.NeedRegenerateParams = originalParamCheck;
			}
		}

		protected virtual CommandEditorForm CreateCommandEditorForm()
		{
			return new CommandEditorForm();
		}

		/// <summary>
		/// Key fields go to the builder as one string with a semicolon after each name, e.g. ID and
		/// Code selected give "ID;Code;". Only commands whose check box is ticked are replaced, and
		/// dataSetTableName takes the table name for AcceptChanges.
		/// </summary>
		protected virtual void GenerateUpdateCommands()
		{
			commandBuilder.UpdatingTable = cbTableName.Text;
			
			string keyFields = "";
			for (int i = 0; i < lbxKeyFields.SelectedItems.Count; i++)
				keyFields += lbxKeyFields.SelectedItems[i] + ";";
			commandBuilder.KeyFields = keyFields;
			
			commandBuilder.Quoted = chkQuoteNames.Checked;

			string[] updatingList = new string[lbxUpdatingFields.SelectedItems.Count];
			for (int i = 0; i < lbxUpdatingFields.SelectedItems.Count; i++)
				updatingList[i] = lbxUpdatingFields.SelectedItems[i] as string;

			if (chkInsert.Checked)
				CommandEditorForm.AssignCommand(commandBuilder.GetInsertCommand(updatingList), localDataAdapter.InsertCommand);

			if (chkUpdate.Checked)
				CommandEditorForm.AssignCommand(commandBuilder.GetUpdateCommand(updatingList), localDataAdapter.UpdateCommand);

			if (chkDelete.Checked)
				CommandEditorForm.AssignCommand(commandBuilder.GetDeleteCommand(), localDataAdapter.DeleteCommand);

			this.Modified = true;
			dataSetTableName = cbTableName.Text;
		}
		#endregion

		#region Evants Handlers
		/// <summary>
		/// The generator check boxes and rbInsert all start checked, matching the constructor's
		/// choice of activeUpdateCommand; btGenerate and btGetTableFields start disabled.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tpSelectText = new System.Windows.Forms.TabPage();
			this.tpGenerator = new System.Windows.Forms.TabPage();
			this.lbxUpdatingFields = new System.Windows.Forms.ListBox();
			this.lbxKeyFields = new System.Windows.Forms.ListBox();
			this.gbOptions = new System.Windows.Forms.GroupBox();
			this.chkDelete = new System.Windows.Forms.CheckBox();
			this.chkUpdate = new System.Windows.Forms.CheckBox();
			this.chkInsert = new System.Windows.Forms.CheckBox();
			this.chkQuoteNames = new System.Windows.Forms.CheckBox();
			this.btGenerate = new System.Windows.Forms.Button();
			this.btGetTableFields = new System.Windows.Forms.Button();
			this.cbTableName = new System.Windows.Forms.ComboBox();
			this.lbTableName = new System.Windows.Forms.Label();
			this.lbKeyFields = new System.Windows.Forms.Label();
			this.lbUpdatingFields = new System.Windows.Forms.Label();
			this.tpSelectParameters = new System.Windows.Forms.TabPage();
			this.tpUpdateCommands = new System.Windows.Forms.TabPage();
			this.gbCommand = new System.Windows.Forms.GroupBox();
			this.btEdit = new System.Windows.Forms.Button();
			this.btRemove = new System.Windows.Forms.Button();
			this.rbDelete = new System.Windows.Forms.RadioButton();
			this.rbUpdate = new System.Windows.Forms.RadioButton();
			this.rbInsert = new System.Windows.Forms.RadioButton();
			this.edUpdateText = new System.Windows.Forms.RichTextBox();
			this.btPreview = new System.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.tpGenerator.SuspendLayout();
			this.gbOptions.SuspendLayout();
			this.tpUpdateCommands.SuspendLayout();
			this.gbCommand.SuspendLayout();
			this.SuspendLayout();
			// 
			// btCancel
			// 
			this.btCancel.Visible = true;
			// 
			// btOK
			// 
			this.btOK.Visible = true;
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.tpSelectText,
																					 this.tpGenerator,
																					 this.tpSelectParameters,
																					 this.tpUpdateCommands});
			this.tabControl.Location = new System.Drawing.Point(8, 8);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(489, 254);
			this.tabControl.TabIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tpSelectText
			// 
			this.tpSelectText.Location = new System.Drawing.Point(4, 22);
			this.tpSelectText.Name = "tpSelectText";
			this.tpSelectText.Size = new System.Drawing.Size(481, 228);
			this.tpSelectText.TabIndex = 0;
			this.tpSelectText.Text = "Select Text";
			// 
			// tpGenerator
			// 
			this.tpGenerator.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.lbxUpdatingFields,
																					  this.lbxKeyFields,
																					  this.gbOptions,
																					  this.btGenerate,
																					  this.btGetTableFields,
																					  this.cbTableName,
																					  this.lbTableName,
																					  this.lbKeyFields,
																					  this.lbUpdatingFields});
			this.tpGenerator.Location = new System.Drawing.Point(4, 22);
			this.tpGenerator.Name = "tpGenerator";
			this.tpGenerator.Size = new System.Drawing.Size(481, 228);
			this.tpGenerator.TabIndex = 2;
			this.tpGenerator.Text = "Command Generator";
			this.tpGenerator.Resize += new System.EventHandler(this.tpGenerator_Resize);
			// 
			// lbxUpdatingFields
			// 
			this.lbxUpdatingFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lbxUpdatingFields.Location = new System.Drawing.Point(332, 24);
			this.lbxUpdatingFields.Name = "lbxUpdatingFields";
			this.lbxUpdatingFields.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.lbxUpdatingFields.Size = new System.Drawing.Size(140, 186);
			this.lbxUpdatingFields.TabIndex = 8;
			this.lbxUpdatingFields.SelectedIndexChanged += new System.EventHandler(this.lbxUpdatingFields_SelectedIndexChanged);
			// 
			// lbxKeyFields
			// 
			this.lbxKeyFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.lbxKeyFields.Location = new System.Drawing.Point(180, 24);
			this.lbxKeyFields.Name = "lbxKeyFields";
			this.lbxKeyFields.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.lbxKeyFields.Size = new System.Drawing.Size(140, 186);
			this.lbxKeyFields.TabIndex = 6;
			// 
			// gbOptions
			// 
			this.gbOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.gbOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.chkDelete,
																					this.chkUpdate,
																					this.chkInsert,
																					this.chkQuoteNames});
			this.gbOptions.Location = new System.Drawing.Point(8, 108);
			this.gbOptions.Name = "gbOptions";
			this.gbOptions.Size = new System.Drawing.Size(160, 112);
			this.gbOptions.TabIndex = 4;
			this.gbOptions.TabStop = false;
			this.gbOptions.Text = " &Options ";
			// 
			// chkDelete
			// 
			this.chkDelete.Checked = true;
			this.chkDelete.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkDelete.Location = new System.Drawing.Point(8, 56);
			this.chkDelete.Name = "chkDelete";
			this.chkDelete.Size = new System.Drawing.Size(64, 16);
			this.chkDelete.TabIndex = 2;
			this.chkDelete.Text = "&Delete";
			this.chkDelete.CheckedChanged += new System.EventHandler(this.chkInsert_CheckedChanged);
			// 
			// chkUpdate
			// 
			this.chkUpdate.Checked = true;
			this.chkUpdate.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUpdate.Location = new System.Drawing.Point(8, 36);
			this.chkUpdate.Name = "chkUpdate";
			this.chkUpdate.Size = new System.Drawing.Size(64, 16);
			this.chkUpdate.TabIndex = 1;
			this.chkUpdate.Text = "&Update";
			this.chkUpdate.CheckedChanged += new System.EventHandler(this.chkInsert_CheckedChanged);
			// 
			// chkInsert
			// 
			this.chkInsert.Checked = true;
			this.chkInsert.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkInsert.Location = new System.Drawing.Point(8, 16);
			this.chkInsert.Name = "chkInsert";
			this.chkInsert.Size = new System.Drawing.Size(56, 16);
			this.chkInsert.TabIndex = 0;
			this.chkInsert.Text = "&Insert";
			this.chkInsert.CheckedChanged += new System.EventHandler(this.chkInsert_CheckedChanged);
			// 
			// chkQuoteNames
			// 
			this.chkQuoteNames.Location = new System.Drawing.Point(8, 76);
			this.chkQuoteNames.Name = "chkQuoteNames";
			this.chkQuoteNames.Size = new System.Drawing.Size(92, 16);
			this.chkQuoteNames.TabIndex = 3;
			this.chkQuoteNames.Text = "&Quote names";
			// 
			// btGenerate
			// 
			this.btGenerate.Enabled = false;
			this.btGenerate.Location = new System.Drawing.Point(8, 80);
			this.btGenerate.Name = "btGenerate";
			this.btGenerate.Size = new System.Drawing.Size(160, 23);
			this.btGenerate.TabIndex = 3;
			this.btGenerate.Text = "&Generate Commands";
			this.btGenerate.Click += new System.EventHandler(this.btGenerate_Click);
			// 
			// btGetTableFields
			// 
			this.btGetTableFields.Enabled = false;
			this.btGetTableFields.Location = new System.Drawing.Point(8, 52);
			this.btGetTableFields.Name = "btGetTableFields";
			this.btGetTableFields.Size = new System.Drawing.Size(160, 23);
			this.btGetTableFields.TabIndex = 2;
			this.btGetTableFields.Text = "Get Table &Fields";
			this.btGetTableFields.Click += new System.EventHandler(this.btGetTableFields_Click);
			// 
			// cbTableName
			// 
			this.cbTableName.Location = new System.Drawing.Point(8, 24);
			this.cbTableName.Name = "cbTableName";
			this.cbTableName.Size = new System.Drawing.Size(160, 21);
			this.cbTableName.TabIndex = 1;
			this.cbTableName.DropDown += new System.EventHandler(this.cbTableName_DropDown);
			this.cbTableName.TextChanged += new System.EventHandler(this.cbTableName_TextChanged);
			// 
			// lbTableName
			// 
			this.lbTableName.AutoSize = true;
			this.lbTableName.Location = new System.Drawing.Point(8, 8);
			this.lbTableName.Name = "lbTableName";
			this.lbTableName.Size = new System.Drawing.Size(64, 14);
			this.lbTableName.TabIndex = 0;
			this.lbTableName.Text = "&Table Name";
			// 
			// lbKeyFields
			// 
			this.lbKeyFields.AutoSize = true;
			this.lbKeyFields.Location = new System.Drawing.Point(180, 8);
			this.lbKeyFields.Name = "lbKeyFields";
			this.lbKeyFields.Size = new System.Drawing.Size(54, 14);
			this.lbKeyFields.TabIndex = 5;
			this.lbKeyFields.Text = "&Key Fields";
			// 
			// lbUpdatingFields
			// 
			this.lbUpdatingFields.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbUpdatingFields.AutoSize = true;
			this.lbUpdatingFields.Location = new System.Drawing.Point(332, 8);
			this.lbUpdatingFields.Name = "lbUpdatingFields";
			this.lbUpdatingFields.Size = new System.Drawing.Size(77, 14);
			this.lbUpdatingFields.TabIndex = 7;
			this.lbUpdatingFields.Text = "U&pdatingFields";
			// 
			// tpSelectParameters
			// 
			this.tpSelectParameters.Location = new System.Drawing.Point(4, 22);
			this.tpSelectParameters.Name = "tpSelectParameters";
			this.tpSelectParameters.Size = new System.Drawing.Size(481, 228);
			this.tpSelectParameters.TabIndex = 1;
			this.tpSelectParameters.Text = "Select Parameters";
			// 
			// tpUpdateCommands
			// 
			this.tpUpdateCommands.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this.gbCommand,
																						   this.edUpdateText});
			this.tpUpdateCommands.Location = new System.Drawing.Point(4, 22);
			this.tpUpdateCommands.Name = "tpUpdateCommands";
			this.tpUpdateCommands.Size = new System.Drawing.Size(481, 228);
			this.tpUpdateCommands.TabIndex = 3;
			this.tpUpdateCommands.Text = "Update Commands";
			// 
			// gbCommand
			// 
			this.gbCommand.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbCommand.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.btEdit,
																					this.btRemove,
																					this.rbDelete,
																					this.rbUpdate,
																					this.rbInsert});
			this.gbCommand.Location = new System.Drawing.Point(8, 8);
			this.gbCommand.Name = "gbCommand";
			this.gbCommand.Size = new System.Drawing.Size(465, 48);
			this.gbCommand.TabIndex = 1;
			this.gbCommand.TabStop = false;
			this.gbCommand.Text = " Command ";
			// 
			// btEdit
			// 
			this.btEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btEdit.Location = new System.Drawing.Point(301, 16);
			this.btEdit.Name = "btEdit";
			this.btEdit.Size = new System.Drawing.Size(75, 25);
			this.btEdit.TabIndex = 3;
			this.btEdit.Text = "Edit...";
			this.btEdit.Click += new System.EventHandler(this.btEdit_Click);
			// 
			// btRemove
			// 
			this.btRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btRemove.Location = new System.Drawing.Point(381, 16);
			this.btRemove.Name = "btRemove";
			this.btRemove.TabIndex = 4;
			this.btRemove.Text = "Remove";
			this.btRemove.Size = new System.Drawing.Size(75, 25);
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// rbDelete
			// 
			this.rbDelete.Location = new System.Drawing.Point(160, 16);
			this.rbDelete.Name = "rbDelete";
			this.rbDelete.Size = new System.Drawing.Size(64, 24);
			this.rbDelete.TabIndex = 2;
			this.rbDelete.Text = "Delete";
			this.rbDelete.CheckedChanged += new System.EventHandler(this.rbDelete_CheckedChanged);
			// 
			// rbUpdate
			// 
			this.rbUpdate.Location = new System.Drawing.Point(88, 16);
			this.rbUpdate.Name = "rbUpdate";
			this.rbUpdate.Size = new System.Drawing.Size(72, 24);
			this.rbUpdate.TabIndex = 1;
			this.rbUpdate.Text = "Update";
			this.rbUpdate.CheckedChanged += new System.EventHandler(this.rbUpdate_CheckedChanged);
			// 
			// rbInsert
			// 
			this.rbInsert.Checked = true;
			this.rbInsert.Location = new System.Drawing.Point(16, 16);
			this.rbInsert.Name = "rbInsert";
			this.rbInsert.Size = new System.Drawing.Size(64, 24);
			this.rbInsert.TabIndex = 0;
			this.rbInsert.TabStop = true;
			this.rbInsert.Text = "Insert";
			this.rbInsert.CheckedChanged += new System.EventHandler(this.rbInsert_CheckedChanged);
			// 
			// edUpdateText
			// 
			this.edUpdateText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.edUpdateText.Location = new System.Drawing.Point(8, 64);
			this.edUpdateText.Name = "edUpdateText";
			this.edUpdateText.Size = new System.Drawing.Size(465, 156);
			this.edUpdateText.TabIndex = 0;
			this.edUpdateText.Text = "";
			this.edUpdateText.WordWrap = false;
			this.edUpdateText.Leave += new System.EventHandler(this.edUpdateText_Leave);
			// 
			// btPreview
			// 
			this.btPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btPreview.Location = new System.Drawing.Point(8, 273);
			this.btPreview.Name = "btPreview";
			this.btPreview.Size = new System.Drawing.Size(75, 25);
			this.btPreview.TabIndex = 98;
			this.btPreview.Text = "Preview...";
			this.btPreview.Click += new System.EventHandler(this.btPreview_Click);
			// 
			// DataAdapterEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(504, 305);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btCancel,
																		  this.btOK,
																		  this.btPreview,
																		  this.tabControl});
			this.MinimumSize = new System.Drawing.Size(512, 332);
			this.Name = "DataAdapterEditorForm";
			this.Text = "Data Adapter Editor";
			this.tabControl.ResumeLayout(false);
			this.tpGenerator.ResumeLayout(false);
			this.gbOptions.ResumeLayout(false);
			this.tpUpdateCommands.ResumeLayout(false);
			this.gbCommand.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Form to Data Adapter
		/// <summary>
		/// EmbedFrames places these frames on their tabs, so they must exist before it runs.
		/// </summary>
		protected override void CreateFrames()
		{
			selectCommandTextFrame = new CommandTextFrame();
			selectParametersFrame = new ParametersFrame();
		}

		protected override void EmbedFrames()
		{
			selectCommandTextFrame.Parent = tpSelectText;
			selectCommandTextFrame.Visible = true;
			// While the SQL text box has focus the form has no accept button, so Enter types a new
			// line instead of closing the dialog.
			selectCommandTextFrame.edText.Enter += new EventHandler(this.edText_Enter);
			selectCommandTextFrame.edText.Leave += new EventHandler(this.edText_Leave);
		
			selectParametersFrame.Parent = tpSelectParameters;
			selectParametersFrame.Visible = true;
			// Enter and Escape are released during a parameter name edit, so they end the label
			// edit rather than the form.
			selectParametersFrame.lvParamName.BeforeLabelEdit += new LabelEditEventHandler(this.lvParamName_BeforeLabelEdit);
			selectParametersFrame.lvParamName.AfterLabelEdit += new LabelEditEventHandler(this.lvParamName_AfterLabelEdit);
		}

		/// <summary>
		/// Each non-null command of the incoming adapter is copied into the working one; a null one
		/// leaves the empty working command. originalParamCheck comes from the source select
		/// command, or from the working one when the source has none; true means parameters are
		/// regenerated, false means they are edited by hand.
		/// </summary>
		public override Component Component
		{
			set 
			{ 
				base.Component = value;

				IDbDataAdapter source = value as IDbDataAdapter;
				if (source.SelectCommand != null)
				{
					CommandEditorForm.AssignCommand(source.SelectCommand, localDataAdapter.SelectCommand);
					originalParamCheck = CommandEditorForm.GetParameterCheck(source.SelectCommand);
				}
				else
					originalParamCheck = CommandEditorForm.GetParameterCheck(localDataAdapter.SelectCommand);

				if (source.InsertCommand != null)
					CommandEditorForm.AssignCommand(source.InsertCommand, localDataAdapter.InsertCommand);
				if (source.UpdateCommand != null)
					CommandEditorForm.AssignCommand(source.UpdateCommand, localDataAdapter.UpdateCommand);
				if (source.DeleteCommand != null)
					CommandEditorForm.AssignCommand(source.DeleteCommand, localDataAdapter.DeleteCommand);

				// Both frames edit the same working select command object.
				selectCommandTextFrame.Command = localDataAdapter.SelectCommand;
				selectParametersFrame.Command = localDataAdapter.SelectCommand;

				selectCommandTextFrame.NeedRegenerateParams = originalParamCheck;
				selectParametersFrame.EditableCollection = !originalParamCheck;
			}
		}

		public System.ComponentModel.Design.IDesignerHost DesignerHost
		{
			get {return designerHost;}
			set {designerHost = value;}
		}

		/// <summary>
		/// Frames are filled before their Modified flags are cleared and before the change handlers
		/// are attached, so loading the component's values neither counts as an edit nor clears the
		/// cached schema.
		/// </summary>
		protected override void Init()
		{
			if (DesignMode)
				return;

			base.Init();

			selectCommandTextFrame.FillControls();
			selectParametersFrame.FillControls();
			RefreshUpdateCommands();

			selectCommandTextFrame.Modified = false;
			selectParametersFrame.Modified = false;

			selectCommandTextFrame.edText.TextChanged += new EventHandler(this.SelectCommand_Changed);
			selectCommandTextFrame.cbCommandType.SelectedIndexChanged += new EventHandler(this.SelectCommand_Changed);
			selectCommandTextFrame.cbDBObject.TextChanged += new EventHandler(this.SelectCommand_Changed);

			tpSelectText.SelectNextControl(tpSelectText, true, true, true, false);
		}

		/// <summary>
		/// A text select command's parameters are refreshed here too, so they match the final SQL
		/// even when the parameters tab was not opened after the last edit.
		/// </summary>
		protected override void AcceptChanges()
		{
			base.AcceptChanges();

			if (localDataAdapter.SelectCommand.CommandType == CommandType.Text)
				RefreshSelectParameters();

			IDbDataAdapter destination = Component as IDbDataAdapter;

			// if we dropped out here, it means that connection wasn't set
			if (localDataAdapter.SelectCommand.Connection == null && 
				(!Utils.IsEmpty(localDataAdapter.SelectCommand.CommandText) && destination.SelectCommand == null ||
				!Utils.IsEmpty(localDataAdapter.InsertCommand.CommandText) && destination.InsertCommand == null ||
				!Utils.IsEmpty(localDataAdapter.UpdateCommand.CommandText) && destination.UpdateCommand == null ||
				!Utils.IsEmpty(localDataAdapter.DeleteCommand.CommandText) && destination.DeleteCommand == null))
			{
				this.DialogResult = DialogResult.OK;
				PickConnection();
			}

			// Empty select text removes the command from the component; otherwise the working
			// command is copied into the existing command, or into a new one.
			if (Utils.IsEmpty(localDataAdapter.SelectCommand.CommandText))
				destination.SelectCommand = null;
			else
			{
				if (destination.SelectCommand == null)
					destination.SelectCommand = CreateCommand();
				CommandEditorForm.AssignCommand(localDataAdapter.SelectCommand, destination.SelectCommand);
			}
		
			// retrive table names
			if (Utils.IsEmpty(dataSetTableName))
			{
				if (cbTableName.Items.Count > 0)
					dataSetTableName = cbTableName.Items[0] as string;
				else
				{
					string[] list = GetTableList();
					if (list.Length > 0)
						dataSetTableName = list[0];
					else
						dataSetTableName = "Table";
				}
			}
			// Only the first table mapping is kept up to date; it maps the adapter's default
			// source name "Table" to dataSetTableName, e.g. Table to Orders.
			if (destination.TableMappings.Count == 0)
				destination.TableMappings.Add("Table", dataSetTableName);
			else
			{
				((ITableMapping)destination.TableMappings[0]).SourceTable = "Table";
				((ITableMapping)destination.TableMappings[0]).DataSetTable = dataSetTableName;
			}

			// Column mappings are rebuilt on every accept as one identity mapping per schema
			// ColumnName; with no readable schema they stay empty.
			IColumnMappingCollection columns = ((ITableMapping)destination.TableMappings[0]).ColumnMappings;
			columns.Clear();
			if (SchemaTable != null)
				for (int i = 0; i < SchemaTable.Rows.Count; i++)
					columns.Add((string)SchemaTable.Rows[i]["ColumnName"], (string)SchemaTable.Rows[i]["ColumnName"]);

			// update commands
			if (Utils.IsEmpty(localDataAdapter.InsertCommand.CommandText))
				destination.InsertCommand = null;
			else
			{
				// Same rule as for the select command: the component's command object is reused
				// and created only when missing.
				if (destination.InsertCommand == null)
					destination.InsertCommand = CreateCommand();
				CommandEditorForm.AssignCommand(localDataAdapter.InsertCommand, destination.InsertCommand);
			}

			if (Utils.IsEmpty(localDataAdapter.UpdateCommand.CommandText))
				destination.UpdateCommand = null;
			else
			{
				if (destination.UpdateCommand == null)
					destination.UpdateCommand = CreateCommand();
				CommandEditorForm.AssignCommand(localDataAdapter.UpdateCommand, destination.UpdateCommand);
			}

			if (Utils.IsEmpty(localDataAdapter.DeleteCommand.CommandText))
				destination.DeleteCommand = null;
			else
			{
				if (destination.DeleteCommand == null)
					destination.DeleteCommand = CreateCommand();
				CommandEditorForm.AssignCommand(localDataAdapter.DeleteCommand, destination.DeleteCommand);
			}
		}
		#endregion

		#region Update Commands
		/// <summary>
		/// Bold radio labels mark which update commands have text. Remove is enabled only when the
		/// active command's text is not blank after trimming.
		/// </summary>
		protected void RefreshUpdateCommands()
		{
			if (Utils.IsEmpty(localDataAdapter.InsertCommand.CommandText))
				rbInsert.Font = new Font(rbInsert.Font, FontStyle.Regular);
			else
				rbInsert.Font = new Font(rbInsert.Font, FontStyle.Bold);
			
			if (Utils.IsEmpty(localDataAdapter.UpdateCommand.CommandText))
				rbUpdate.Font = new Font(rbUpdate.Font, FontStyle.Regular);
			else
				rbUpdate.Font = new Font(rbUpdate.Font, FontStyle.Bold);
			
			if (Utils.IsEmpty(localDataAdapter.DeleteCommand.CommandText))
				rbDelete.Font = new Font(rbDelete.Font, FontStyle.Regular);
			else
				rbDelete.Font = new Font(rbDelete.Font, FontStyle.Bold);

			edUpdateText.Text = activeUpdateCommand.CommandText;

			btRemove.Enabled = !Utils.IsEmpty(activeUpdateCommand.CommandText.Trim());
		}

		/// <summary>
		/// Delete needs no updating fields, so ticking it is enough; Insert or Update also need at
		/// least one selected updating field. E.g. Delete off, Insert on and no field selected
		/// leaves Generate disabled.
		/// </summary>
		protected void RefreshCommandGenerator()
		{
			btGenerate.Enabled = chkDelete.Checked || (lbxUpdatingFields.SelectedIndex != -1 && (chkInsert.Checked || chkUpdate.Checked));
		}
		#endregion

		#region Auxiliary procedures
		/// <summary>
		/// The picker works on the working select command and lists connections from the
		/// component's container. After OK, whatever connection the select command holds is copied
		/// to the other three commands, so all four share it. With an empty list, a message appears
		/// only while DialogResult is still None.
		/// </summary>
		protected void PickConnection()
		{
			ConnectionPickerForm picker = new ConnectionPickerForm();
			picker.Component = localDataAdapter.SelectCommand as Component;
			picker.ContainerForm = this.Component.Container;
			if (picker.lbxConnectionList.Items.Count > 0)
			{
				if (picker.ShowDialog() == DialogResult.OK)
				{
					localDataAdapter.InsertCommand.Connection = localDataAdapter.SelectCommand.Connection;
					localDataAdapter.UpdateCommand.Connection = localDataAdapter.SelectCommand.Connection;
					localDataAdapter.DeleteCommand.Connection = localDataAdapter.SelectCommand.Connection;
				}
			}
			else if (this.DialogResult == DialogResult.None)
				MessageBox.Show(NoConnection, 
					Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		#endregion

		#region Properties
		/// <summary>
		/// On first read with a connection, the select command runs with KeyInfo and SchemaOnly, so
		/// only column metadata comes back. The connection is closed afterwards only if this getter
		/// opened it. Any failure leaves the cache null, so the next read tries again.
		/// </summary>
		protected DataTable SchemaTable
		{
			get 
			{ 
				if (schemaTable == null && localDataAdapter.SelectCommand.Connection != null)
				{
					IDataReader dataReader = null;
					bool opened = false;
					try
					{
						if (localDataAdapter.SelectCommand.Connection.State == ConnectionState.Closed)
						{
							localDataAdapter.SelectCommand.Connection.Open();
							opened = true;
						}
						dataReader = localDataAdapter.SelectCommand.ExecuteReader(CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly);
						schemaTable = dataReader.GetSchemaTable();
					}
					catch 
					{}
					finally
					{
						if (dataReader != null)
							dataReader.Close();
						if (opened)
							localDataAdapter.SelectCommand.Connection.Close();
					}
				}
				return schemaTable; 
			}
			set { schemaTable = value; }
		}
		#endregion

		#region General Evants Handlers

		private void edText_Enter(object sender, EventArgs e)
		{
			this.AcceptButton = null;
		}

		private void edText_Leave(object sender, EventArgs e)
		{
			this.AcceptButton = btOK;
		}

		private void lvParamName_BeforeLabelEdit(object sender, LabelEditEventArgs e)
		{
			this.AcceptButton = null;
			this.CancelButton = null;
		}

		private void lvParamName_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			this.AcceptButton = btOK;
			this.CancelButton = btCancel;
		}

		/// <summary>
		/// A change to the select text, type or object makes the cached schema and its table list
		/// stale; the generator tab refills the list on its next visit.
		/// </summary>
		private void SelectCommand_Changed(object sender, EventArgs e)
		{
			SchemaTable = null;
			cbTableName.Items.Clear();
		}
		#endregion

		/// <summary>
		/// Distinct BaseTableName values from the select schema in first-seen order, skipping rows
		/// that have none; e.g. a join of Orders and Customers gives {"Orders", "Customers"}.
		/// Without a schema the array is empty.
		/// </summary>
		private string[] GetTableList()
		{
			if (SchemaTable != null)
			{
				ArrayList list = new ArrayList(SchemaTable.Rows.Count);
				string tableName = "";
				for (int i = 0; i < SchemaTable.Rows.Count; i++)
				{
					tableName = SchemaTable.Rows[i]["BaseTableName"] as string;
					if (tableName != null && list.IndexOf(tableName) < 0)
						list.Add(tableName);
				}
				string[] result = new string[list.Count];
				list.CopyTo(result);
				return result;
			}
			else
				return new string[0];
		}

		/// <summary>
		/// On the parameters tab, parameters are regenerated under a wait cursor and the frame is
		/// refilled in finally, even after a failure. The generator tab loads tables only when its
		/// list is empty and proposes the first one when no name is typed.
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (DesignMode)
				return;

			if (tabControl.TabPages[tabControl.SelectedIndex] == tpSelectParameters)
			{
				Cursor.Current = SQLCursors.WaitCursor;
				try
				{
					RefreshSelectParameters();
				}
				finally
				{
					Cursor.Current = Cursors.Default;
					selectParametersFrame.FillControls();
				}
			}
			else if (tabControl.TabPages[tabControl.SelectedIndex] == tpGenerator)
			{
				if (cbTableName.Items.Count == 0)
				{
					cbTableName.Items.AddRange(this.GetTableList());
					if (Utils.IsEmpty(cbTableName.Text) && cbTableName.Items.Count > 0)
						cbTableName.Text = cbTableName.Items[0].ToString();
				}
			}

			TabPage frame = tabControl.TabPages[tabControl.SelectedIndex];
			frame.SelectNextControl(frame, true, true, true, false);
		}

		/// <summary>
		/// The dialog edits a fresh copy of the active command, so Cancel discards its changes;
		/// only OK copies it back. Passing SchemaTable may open the connection to read the schema.
		/// </summary>
		private void btEdit_Click(object sender, System.EventArgs e)
		{
			CommandEditorForm cmdForm = CreateCommandEditorForm();
			IDbCommand command = CreateCommand();
			CommandEditorForm.AssignCommand(activeUpdateCommand, command);
			cmdForm.Component = command as Component;
			cmdForm.SchemaTable = SchemaTable;

			if (cmdForm.ShowDialog() == DialogResult.OK)
			{
				CommandEditorForm.AssignCommand(command, activeUpdateCommand);
				this.Modified = true;
				RefreshUpdateCommands();
			}
		}

		/// <summary>
		/// With empty text the command is set to null on the component by AcceptChanges.
		/// </summary>
		private void btRemove_Click(object sender, System.EventArgs e)
		{
			activeUpdateCommand.CommandText = "";
			activeUpdateCommand.CommandType = CommandType.Text;
			activeUpdateCommand.Parameters.Clear();
			RefreshUpdateCommands();
			this.Modified = true;
		}

		/// <summary>
		/// These handlers do not test Checked, so they also run for the button that loses the
		/// check.
		/// </summary>
		private void rbInsert_CheckedChanged(object sender, System.EventArgs e)
		{
			activeUpdateCommand = localDataAdapter.InsertCommand;
			RefreshUpdateCommands();
		}

		private void rbUpdate_CheckedChanged(object sender, System.EventArgs e)
		{
			activeUpdateCommand = localDataAdapter.UpdateCommand;
			RefreshUpdateCommands();
		}

		private void rbDelete_CheckedChanged(object sender, System.EventArgs e)
		{
			activeUpdateCommand = localDataAdapter.DeleteCommand;
			RefreshUpdateCommands();
		}

		/// <summary>
		/// Typed text reaches the active command only when focus leaves the editor, and only if it
		/// differs, so an unchanged text leaves Modified as it was.
		/// </summary>
		private void edUpdateText_Leave(object sender, System.EventArgs e)
		{
			if (edUpdateText.Text != activeUpdateCommand.CommandText)
			{
				activeUpdateCommand.CommandText = edUpdateText.Text;
				RefreshUpdateCommands();
				this.Modified = true;
			}
		}

		/// <summary>
		/// Both field lists belonged to the previous table name, so they are emptied and Generate
		/// is re-evaluated.
		/// </summary>
		private void cbTableName_TextChanged(object sender, System.EventArgs e)
		{
			btGetTableFields.Enabled = !Utils.IsEmpty(cbTableName.Text);
			lbxKeyFields.Items.Clear();
			lbxUpdatingFields.Items.Clear();
			RefreshCommandGenerator();
		}

		/// <summary>
		/// Reads the table's schema with a TableDirect command in schema-only mode. Every column
		/// goes into both lists; key columns are preselected as key fields. Updating fields are
		/// preselected where the select schema has the same column of the same base table, e.g.
		/// Orders with key ID plus Date and Note, selected as ID and Date, preselects ID and Date.
		/// </summary>
		private void btGetTableFields_Click(object sender, System.EventArgs e)
		{
			if (localDataAdapter.SelectCommand.Connection == null)
				PickConnection();

			lbxKeyFields.Items.Clear();
			lbxUpdatingFields.Items.Clear();

			if (localDataAdapter.SelectCommand.Connection == null)
				return;

			IDbCommand selectTableCommand = CreateCommand();
			selectTableCommand.Connection = localDataAdapter.SelectCommand.Connection;
			selectTableCommand.CommandType = CommandType.TableDirect;
			selectTableCommand.CommandText = cbTableName.Text;
			// The connection is closed again only if this method opened it.
			bool opened = selectTableCommand.Connection.State == ConnectionState.Closed;
			if (opened)
				selectTableCommand.Connection.Open();
			DataTable schema;
			try
			{
				IDataReader dataReader = selectTableCommand.ExecuteReader(CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly);
				schema = dataReader.GetSchemaTable();
				dataReader.Close();
			}
			finally
			{
				if (opened)
					selectTableCommand.Connection.Close();
			}
			string tableName = "";
			for (int i = 0; i < schema.Rows.Count; i++)
			{
				if (Utils.IsEmpty(tableName))
					tableName = (string)schema.Rows[i]["BaseTableName"];
				lbxKeyFields.SetSelected(lbxKeyFields.Items.Add(schema.Rows[i]["BaseColumnName"] as string), (bool)schema.Rows[i]["IsKey"]);
				lbxUpdatingFields.Items.Add(schema.Rows[i]["BaseColumnName"] as string);
			}
			if (SchemaTable != null)
				for (int i = 0; i < SchemaTable.Rows.Count; i++)
					if (tableName == SchemaTable.Rows[i]["BaseTableName"] as string)
					{
						int index = lbxUpdatingFields.Items.IndexOf((string)SchemaTable.Rows[i]["BaseColumnName"]);
						if (index >= 0)
							lbxUpdatingFields.SetSelected(index, true);
					}
			RefreshCommandGenerator();
		}

		private void lbxUpdatingFields_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			RefreshCommandGenerator();
		}

		private void chkInsert_CheckedChanged(object sender, System.EventArgs e)
		{
			RefreshCommandGenerator();
		}

		/// <summary>
		/// Generation stops silently when no connection was picked. Afterwards the Update Commands
		/// tab shows the first generated kind, Insert before Update before Delete.
		/// </summary>
		private void btGenerate_Click(object sender, System.EventArgs e)
		{
			if (localDataAdapter.SelectCommand.Connection == null)
				PickConnection();

			if (localDataAdapter.SelectCommand.Connection == null)
				return;

			this.GenerateUpdateCommands();
			this.RefreshUpdateCommands();

			tabControl.SelectedTab = tpUpdateCommands;
			if (chkInsert.Checked)
				rbInsert.Checked = true;
			else if (chkUpdate.Checked)
				rbUpdate.Checked = true;
			else 
				rbDelete.Checked = true;
		}

		/// <summary>
		/// Splits the space between the key list's left edge and the updating list's right edge
		/// into two equal lists with a 12-pixel gap, keeping the right edge fixed. E.g. key list at
		/// 180, updating list at 332 and 140 wide: width (472-180-12)/2 = 140, and the updating
		/// list stays at 332.
		/// </summary>
		private void tpGenerator_Resize(object sender, System.EventArgs e)
		{
			lbxKeyFields.Width = (lbxUpdatingFields.Left + lbxUpdatingFields.Width - lbxKeyFields.Left - 12) / 2;
			lbxUpdatingFields.Left = lbxUpdatingFields.Left - (lbxKeyFields.Width - lbxUpdatingFields.Width);
			lbxUpdatingFields.Width = lbxKeyFields.Width;
			lbUpdatingFields.Left = lbxUpdatingFields.Left;
		}

		/// <summary>
		/// The preview fills from the working adapter. Update commands with empty text are set to
		/// null on it while the dialog is shown and put back afterwards.
		/// </summary>
		private void btPreview_Click(object sender, System.EventArgs e)
		{
			if (localDataAdapter.SelectCommand.Connection == null)
				PickConnection();
			DataPreviewForm dataPreview = new DataPreviewForm(designerHost);
			dataPreview.Component = localDataAdapter as DbDataAdapter;
			dataPreview.Fill(false);
			IDbCommand tmpInsert = localDataAdapter.InsertCommand;
			IDbCommand tmpUpdate = localDataAdapter.UpdateCommand;
			IDbCommand tmpDelete = localDataAdapter.DeleteCommand;
			if (Utils.IsEmpty(localDataAdapter.InsertCommand.CommandText))
				localDataAdapter.InsertCommand = null;
			if (Utils.IsEmpty(localDataAdapter.UpdateCommand.CommandText))
				localDataAdapter.UpdateCommand = null;
			if (Utils.IsEmpty(localDataAdapter.DeleteCommand.CommandText))
				localDataAdapter.DeleteCommand = null;
			dataPreview.ShowDialog();
			localDataAdapter.InsertCommand = tmpInsert;
			localDataAdapter.UpdateCommand = tmpUpdate;
			localDataAdapter.DeleteCommand = tmpDelete;
		}

		/// <summary>
		/// With no connection yet, opening the list first offers one and then adds tables from the
		/// select schema, which needs that connection.
		/// </summary>
		private void cbTableName_DropDown(object sender, System.EventArgs e)
		{
			if (localDataAdapter.SelectCommand.Connection == null)
			{
				PickConnection();
				cbTableName.Items.AddRange(this.GetTableList());
			}
		}
	}
}
