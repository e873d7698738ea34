/*
 * Design-time editor dialog for an IDbCommand that edits a working copy rather than the component
 * itself. Assigning Component clones the command once into localCommand and hands that copy to the
 * text frame and the parameters frame, which sit on two tab pages. Parameters are regenerated from
 * the command when the user switches to the Parameters tab, clicks Execute or accepts the dialog.
 * Accepting then copies the working copy back onto the component. The ParameterCheck property,
 * read and written through TypeDescriptor, decides both whether regeneration is wanted and whether
 * the parameter list may be edited by hand.
 */
namespace JallaRel.Common.Design
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Data;
    using JallaRel.PostgreSql.Design;

    public class CommandEditorForm : ComponentEditorForm
    {
        internal const string Confirmation = "Confirmation";
        /// <summary>
        /// Used by RefreshParameters, with {0} filled by the component's site name.
        /// </summary>
        internal const string ConfirmRegenerate = "Do you want to regenerate Parameters collection for {0}?";

        public CommandEditorForm()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void CreateFrames()
        {
            commandTextFrame = new CommandTextFrame();
            parametersFrame = new ParametersFrame();
        }

        protected override void EmbedFrames()
        {
            commandTextFrame.Parent = tpText;
            commandTextFrame.Visible = true;
            commandTextFrame.edText.Enter += new EventHandler(edText_Enter);
            commandTextFrame.edText.Leave += new EventHandler(edText_Leave);

            parametersFrame.Parent = tpParameters;
            parametersFrame.Visible = true;
            parametersFrame.lvParamName.BeforeLabelEdit += new LabelEditEventHandler(lvParamName_BeforeLabelEdit);
            parametersFrame.lvParamName.AfterLabelEdit += new LabelEditEventHandler(lvParamName_AfterLabelEdit);
        }

        // some frames can change command type, so it is easy to expose this functions
        public void SelectTextTab()
        {
            tabControl.SelectedTab = tpText;
        }

        public void SelectParametersTab()
        {
            tabControl.SelectedTab = tpParameters;
        }

        /// <summary>
        /// The value must implement both IDbCommand and ICloneable, or the casts throw. The clone
        /// is made only on the first non-null assignment; later assignments reuse it and overwrite
        /// its contents.
        /// </summary>
        public override Component Component
        {
            set
            {
                base.Component = value;
                if (localCommand == null && value != null)
                {
                    //       prevent generating in GetProperties
                    localCommand = (IDbCommand)((ICloneable)value).Clone();
                    SetParameterCheck(localCommand, false);
                }

                // The working copy gets the component's text, type, connection, row source and
                // parameters, so edits stay off the component until AcceptChanges copies them
                // back.
                AssignCommand((IDbCommand)value, localCommand);
                commandTextFrame.Command = localCommand;
                // NeedRegenerateParams and EditableCollection start as opposites: a component with
                // ParameterCheck on gets regeneration and a read-only list, one with it off gets a
                // hand-editable list.
                commandTextFrame.NeedRegenerateParams = GetParameterCheck(value);
                parametersFrame.Command = localCommand;
                parametersFrame.EditableCollection = !GetParameterCheck(value);
            }
        }

        /// <summary>
        /// The source-column list is rebuilt only when a different table reference is assigned.
        /// Each row contributes its "ColumnName" value, and null switches the combo to Simple style
        /// with no items.
        /// </summary>
        public DataTable SchemaTable
        {
            get
            {
                return schemaTable;
            }
            set
            {
                if (value != schemaTable)
                {
                    schemaTable = value;
                    parametersFrame.cbSourceColumn.Items.Clear();
                    if (schemaTable != null)
                    {       
                        parametersFrame.cbSourceColumn.DropDownStyle = ComboBoxStyle.DropDown;
                        for (int i = 0; i < schemaTable.Rows.Count; i++)
                        {
                            parametersFrame.cbSourceColumn.Items.Add((string)schemaTable.Rows[i]["ColumnName"]);
                        }
                    }
                    else
                    {
                        parametersFrame.cbSourceColumn.DropDownStyle = ComboBoxStyle.Simple;
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites dest from source. Parameters are cleared first, then each one is added as its
        /// Clone() result rather than as the same instance. The connection object itself is shared.
        /// </summary>
        public static void AssignCommand(IDbCommand source, IDbCommand dest)
        {
            dest.CommandText = source.CommandText;
            dest.CommandType = source.CommandType;
            dest.Connection = source.Connection;
            dest.UpdatedRowSource = source.UpdatedRowSource;
            dest.Parameters.Clear();

            for (int i = 0; i < source.Parameters.Count; i++)
            {
                dest.Parameters.Add(((ICloneable)source.Parameters[i]).Clone());
            }
        }

        public static bool GetParameterCheck(object command)
        {
            // The property is looked up by name ignoring case. A command type without it yields
            // false.
            PropertyDescriptor prop = TypeDescriptor.GetProperties(command).Find("ParameterCheck", true);
            return (prop != null) && (bool)prop.GetValue(command);
        }

        /// <summary>
        /// Commands without a ParameterCheck property are left untouched.
        /// </summary>
        public static void SetParameterCheck(object command, bool value)
        {
            PropertyDescriptor prop = TypeDescriptor.GetProperties(command).Find("ParameterCheck", true);
            if (prop != null)
            {
                prop.SetValue(command, value);
            }
        }

        protected override void Init()
        {
            base.Init();
            // Frames are filled only when a command has been assigned. Modified is reset
            // afterwards so that filling does not count as a user edit.
            if (localCommand != null)
            {
                commandTextFrame.FillControls();
                parametersFrame.FillControls();
            }
            commandTextFrame.Modified = false;
            parametersFrame.Modified = false;
        }

        protected override void AcceptChanges()
        {
            base.AcceptChanges();
            if (localCommand == null)
            {
                return;
            }

            // should refresh parameters only when command's text was changed
            if (localCommand.CommandType == CommandType.Text)
            {
                // Only Text commands reach RefreshParameters here, so stored-procedure parameters
                // are not regenerated on accept.
                RefreshParameters();
            }

            // reflect changed from local command back to source command
            AssignCommand(localCommand, (IDbCommand)Component);
        }

        // coders can redefine how to refresh parameters for StoredProcedure, we can't do it for database-specific command
        protected virtual void DescribeStoredProc(IDbCommand command)
        {
        }

        private void RefreshParameters()
        {
            // When the list is hand-editable, regeneration would overwrite manual parameters, so
            // the user is asked first. Answering No clears the flag and keeps them.
            if (parametersFrame.EditableCollection && commandTextFrame.NeedRegenerateParams)
            {
                commandTextFrame.NeedRegenerateParams = (MessageBox.Show(
                    String.Format(ConfirmRegenerate, Component.Site.Name), Confirmation,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
            }

            if (commandTextFrame.NeedRegenerateParams)
            {
                // fill Command.Parameters now
                if (localCommand.CommandType == CommandType.Text)
                {
                    SetParameterCheck(localCommand, true);
                    // Turning the property straight back off leaves the copy in the same
                    // non-generating state the Component setter gave it.
                    SetParameterCheck(localCommand, false);
                }
                else if (localCommand.CommandType == CommandType.StoredProcedure)
                {
                    // prevent of raising SQL errors if SP doesn't exist
                    try
                    {
                        // An empty stored-procedure name clears the parameters instead of
                        // describing a procedure. DescribeStoredProc does nothing unless a
                        // subclass overrides it.
                        if (Utils.IsEmpty(localCommand.CommandText))
                        {
                            localCommand.Parameters.Clear();
                        }
                        else
                        {
                            DescribeStoredProc(localCommand);
                        }
                    }
                    catch (Exception E)
                    {
                        // A failure is only reported. Whatever parameters the describe left in
                        // place remain, and the flag is still reset below.
                        MessageBox.Show(E.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    // Command types other than Text and StoredProcedure end up with no parameters.
                    localCommand.Parameters.Clear();
                }

                // The flag is reset from the original component's ParameterCheck, not simply
                // cleared. A component with the check on therefore keeps regenerating each time.
                commandTextFrame.NeedRegenerateParams = GetParameterCheck(Component);
            }       
        }

        private void edText_Enter(object sender, EventArgs e)
        {
            // With no AcceptButton, Enter in the text box stays in the editor instead of closing
            // the dialog.
            AcceptButton = null;
        }

        private void edText_Leave(object sender, EventArgs e)
        {
            AcceptButton = btOK;
        }

        void lvParamName_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            // Enter and Escape then finish or cancel the label edit instead of pressing OK or
            // Cancel. AfterLabelEdit restores both.
            AcceptButton = null;
            CancelButton = null;
        }

        void lvParamName_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            AcceptButton = btOK;
            CancelButton = btCancel;
        }

        private void InitializeComponent()
        {
            tabControl = new System.Windows.Forms.TabControl();
            tpText = new System.Windows.Forms.TabPage();
            tpParameters = new System.Windows.Forms.TabPage();
            btExecute = new System.Windows.Forms.Button();
            tabControl.SuspendLayout();
            SuspendLayout();
            // 
            // btCancel and btOK are visible now
            // 
            this.btCancel.Visible = true;
            this.btOK.Visible = true;
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.tpText,
            this.tpParameters});
            this.tabControl.Location = new System.Drawing.Point(8, 9);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(489, 254);
            this.tabControl.TabIndex = 101;
            this.tabControl.TabStop = false;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tpText
            // 
            this.tpText.Location = new System.Drawing.Point(4, 22);
            this.tpText.Name = "tpText";
            this.tpText.Size = new System.Drawing.Size(481, 228);
            this.tpText.TabIndex = 1;
            this.tpText.Text = "Text";
            // 
            // tpParameters
            // 
            this.tpParameters.Location = new System.Drawing.Point(4, 22);
            this.tpParameters.Name = "tpParameters";
            this.tpParameters.Size = new System.Drawing.Size(481, 228);
            this.tpParameters.TabIndex = 0;
            this.tpParameters.Text = "Parameters";
            // btExecute
            // 
            this.btExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btExecute.Location = new System.Drawing.Point(8, 273);
            this.btExecute.Name = "btExecute";
            this.btExecute.Size = new System.Drawing.Size(70, 25);
            this.btExecute.TabIndex = 102;
            this.btExecute.Text = "Execute";
            this.btExecute.Click += new System.EventHandler(this.btExecute_Click);
            // 
            // CommandEditorForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(504, 305);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.btCancel,
            this.btOK,
            this.btExecute,
            this.tabControl});
            this.MinimumSize = new System.Drawing.Size(512, 332);
            this.Name = "CommandEditorForm";
            this.Text = "Command Editor";
            this.Load += new System.EventHandler(this.CommandEditorForm_Load);
            tabControl.ResumeLayout(false);
            ResumeLayout(false);
        }

        protected System.Windows.Forms.TabControl tabControl;
        protected System.Windows.Forms.TabPage tpParameters;
        private System.Windows.Forms.TabPage tpText;
        private System.Windows.Forms.Button btExecute;
        private System.ComponentModel.IContainer components = null;
        protected CommandTextFrame commandTextFrame;
        protected ParametersFrame parametersFrame;
        /// <summary>
        /// Working copy edited by both frames; null until a non-null Component is assigned.
        /// </summary>
        protected IDbCommand localCommand;
        private DataTable schemaTable;

        private void btExecute_Click(object sender, EventArgs e)
        {
            Cursor.Current = SQLCursors.WaitCursor;
            bool opened = false;
            try
            {
                // The connection is opened only if it is closed, and opened records that. The
                // finally block then closes only a connection this method opened.
                if (localCommand.Connection != null && localCommand.Connection.State == ConnectionState.Closed)
                {
                    localCommand.Connection.Open();
                    opened = true;
                }
                RefreshParameters();
                localCommand.ExecuteNonQuery();
                // Refilled after execution so parameter values changed by the command show in the
                // list.
                parametersFrame.FillControls();
            }
            catch (Exception E)
            {
                MessageBox.Show(E.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (opened)
                {
                    localCommand.Connection.Close();
                }
                Cursor.Current = Cursors.Default;
            }
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped in design mode so that switching tabs in the designer runs no database work.
            if (DesignMode)
            {
                return;
            }

            ResetActiveControl();

            // prepare Parameters tab
            if (tabControl.TabPages[tabControl.SelectedIndex] == tpParameters)
            {
                Cursor.Current = SQLCursors.WaitCursor;
                try
                {
                    RefreshParameters();
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                    // Refilled in finally so the list matches the command even when
                    // RefreshParameters throws.
                    parametersFrame.FillControls();
                }
            }

            // Moves focus to the first tab stop of the newly selected page.
            tabControl.SelectedTab.SelectNextControl(tabControl.SelectedTab, true, true, true, false);
        }

        private void CommandEditorForm_Load(object sender, EventArgs e)
        {
            // The Text page is selected at start (SelectedIndex 0), so focus begins on its first
            // tab stop.
            tabControl.SelectedTab.SelectNextControl(tabControl.SelectedTab, true, true, true, false);
        }
    }
}
