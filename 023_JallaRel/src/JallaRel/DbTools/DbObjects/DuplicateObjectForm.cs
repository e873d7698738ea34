/*
 * Duplicates a database object under a new name and, optionally, into another database chosen by
 * the user. btOk_Click asks the source object for a duplicate and rejects it if the object already
 * exists. When "show DDL" is off, it runs the DDL at once through CreateNewObject. When it is on,
 * the static Show opens DuplicateDdlForm after this dialog closes, passing CreateNewObject as the
 * callback. CreateNewObject executes the DDL, registers the new object, optionally copies table
 * rows and selects the object in the explorer tree. The database list is loaded lazily on the
 * first drop-down.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	internal class DuplicateObjectForm : SizeableDialog
	{
		private System.Windows.Forms.Label lbSchema;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.TextBox edName;
		private DevExpress.XtraEditors.ComboBoxEdit cbDatabase;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Button btCancel;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.CheckBox chkCopyData;
		private System.Windows.Forms.CheckBox chkShowDdl;
		private System.Windows.Forms.Label lbBottomPan;

        /// <summary>
        /// Set by the constructor; read by UpdateForm, btOk_Click and CreateNewObject.
        /// </summary>
        private DbObject? sourceObject;
        /// <summary>
        /// Built in btOk_Click; read later by Show and CreateNewObject, so both depend on OK having
        /// run first.
        /// </summary>
        private DbObject? newObject;

        /// <summary>
        /// Guards the one-time loading of database names in cbDatabase_QueryPopUp. UpdateForm
        /// resets it.
        /// </summary>
        bool initialized;

        /// <summary>
        /// Entry point. A second dialog opens only when the user confirmed and "show DDL" was still
        /// checked. Otherwise btOk_Click has already created the object, or nothing is done on
        /// Cancel. Errors while building or showing the DDL dialog are shown and traced.
        /// </summary>
        public static void Show(DbObject dbObject)
        {
            DuplicateObjectForm fDuplicate = new DuplicateObjectForm(dbObject);
            if (fDuplicate.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK && fDuplicate.chkShowDdl.Checked)
            {
                try
                {
                    using (DuplicateDdlForm fDdl = new DuplicateDdlForm(
                        fDuplicate.newObject.GetDdlText(null), new CreateNewObject(fDuplicate.CreateNewObject),
                        dbObject.ConnectionSupport.Factory))
                    {
                        // Titles the DDL dialog with this dialog's title plus the new object's
                        // full name.
                        fDdl.Text = fDuplicate.Text + " " + fDuplicate.newObject.FullName;
                        fDdl.ShowDialog(ServiceManager.MainWindow);
                    }
                }
                catch (Exception ex)
                {
                    ServiceManager.Messages.ShowError(null, ex);
                    Tracer.WriteException(ex);
                }
            }
        }
            
		public DuplicateObjectForm()
		{
            useBarManager = true;
            InitializeComponent();
            InitAmbientProperties();

			this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ResumeLayout(false);

            LayoutInfo = LayoutInfo.WithoutVertFlags;
            HelpKeyword = CommonHelpKeywords.DuplicateObjectForm;
		}

        public DuplicateObjectForm(DbObject dbObject)
            : this()
        {
            this.sourceObject = dbObject;
            UpdateForm();
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Fills the form from sourceObject. The default name is the source name, "_" and the
        /// converter's validated form of "copy". The database combo starts at the source owner with
        /// an empty item list. Copying data is offered only for tables. For DbSourceObject sources
        /// "show DDL" is forced off and disabled, so OK always creates them directly.
        /// </summary>
        void UpdateForm()
        {
            SchemaObjectNameConverter schemaNameConverter = (SchemaObjectNameConverter)
                sourceObject!.ConnectionSupport!.Factory!.CreateObject("SchemaObjectNameConverter");

            // Runs after InitAmbientProperties set the base title, so the connection name is
            // appended to it.
            this.Text += " - [" + sourceObject.ConnectionSupport.DataConnection.Name + "]";
            edName!.Text = sourceObject!.Name + "_" + schemaNameConverter.Validate("copy", ValidateOptions.Copy);
            cbDatabase!.Properties!.Items.Clear();
            cbDatabase.Text = sourceObject.Owner;
            initialized = false;

            chkCopyData!.Enabled = sourceObject is DbTable;

            if (sourceObject is DbSourceObject)
            {
                chkShowDdl!.Checked = false;
                chkShowDdl.Enabled = false;
            }
        }

        /// <summary>
        /// Runs the DDL first. If that throws, the exception reaches the caller's btOk_Click, which
        /// shows it and keeps its dialog open. Only after the DDL succeeds is the new object
        /// described, added to the object manager and reported in the "General" output.
        /// </summary>
        public void CreateNewObject(string ddlText)
        {
            DataConnectionSupport connection = sourceObject!.ConnectionSupport! as DataConnectionSupport;
            MiscUtils.AddSqlToOutput(null, ddlText, true);
            connection.ExecuteNonQuery(ddlText);
            try
            {
                newObject!.PartialDescribe(true, "General");
                connection.DbObjectManager!.AddObject(newObject);
                ServiceManager.Output.OutputString("General", string.Format(SR.ObjectDuplicatedTo,
                    sourceObject.FullName, newObject!.FullName), ServiceManager.Output.ActivePane != "SQL Log");

                try
                {
                    // copy data
                    if (chkCopyData!.Checked)
                    {
                        // Copies rows by column position, so it relies on the duplicate having the
                        // source's column order.
                        string sql = "INSERT INTO " + newObject.FullName + " SELECT * FROM " + sourceObject.FullName;
                        MiscUtils.AddSqlToOutput(null, sql, true);
                        connection.ExecuteNonQuery(sql);
                    }
                }
                catch (System.Data.Common.DbException ex)
                {
                    if (connection.IsFatalError(ex))
                        throw;
                    ServiceManager.HandleException(this, ex);
                }

                // Adds the object to the explorer tree when the provider uses schemas or the copy
                // lives in the current database. For example, with SchemaType.NoSchema and a copy
                // made into another database, no node is added.
                if (newObject!.ConnectionSupport!.SchemaType != SchemaType.NoSchema || newObject.Owner == connection.Database)
                {
                    INode? node = ((HierarchyBase)connection.Hierarchy!).AddObject(newObject)!;
                    ServiceManager.Explorer.HierarchyWindow.SelectNode(node, true);
                }
            }
            catch (NotExistedException ex)
            {
                Tracer.WriteException(ex);
            }
        }

        /// <summary>
        /// OK is enabled only when both the name and the database are non-empty.
        /// </summary>
        void EnableButtons()
        {
            btOk!.Enabled = (edName!.Text != string.Empty) && (cbDatabase!.Text != string.Empty);
        }


		private void InitializeComponent()
		{
            lbSchema = new System.Windows.Forms.Label();
            lbName = new System.Windows.Forms.Label();
            edName = new System.Windows.Forms.TextBox();
            cbDatabase = new DevExpress.XtraEditors.ComboBoxEdit();
            btOk = new System.Windows.Forms.Button();
            btCancel = new System.Windows.Forms.Button();
            chkCopyData = new System.Windows.Forms.CheckBox();
            chkShowDdl = new System.Windows.Forms.CheckBox();
            lbBottomPan = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(cbDatabase.Properties)).BeginInit();
            SuspendLayout();
            // 
            // lbSchema
            // 
            lbSchema!.AutoSize = true;
            lbSchema.Location = new System.Drawing.Point(8, 20);
            lbSchema.Name = "lbSchema";
            lbSchema.Size = new System.Drawing.Size(0, 17);
            lbSchema.TabIndex = 0;
            // 
            // lbName
            // 
            lbName!.AutoSize = true;
            lbName.Location = new System.Drawing.Point(8, 54);
            lbName.Name = "lbName";
            lbName.Size = new System.Drawing.Size(0, 17);
            lbName.TabIndex = 2;
            // 
            // edName
            // 
            edName!.Location = new System.Drawing.Point(136, 50);
            edName.Name = "edName";
            edName.Size = new System.Drawing.Size(168, 21);
            edName.TabIndex = 3;
            edName.Text = "";
            edName.TextChanged += new System.EventHandler(edName_TextChanged);
            // 
            // cbDatabase
            // 
            cbDatabase!.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            cbDatabase.EditValue = "";
            cbDatabase.Location = new System.Drawing.Point(136, 16);
            cbDatabase.Name = "cbDatabase";
            cbDatabase.TabIndex = 1;
            cbDatabase.TextChanged += new System.EventHandler(cbDatabase_TextChanged);
            cbDatabase.Properties!.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            cbDatabase.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            cbDatabase.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            cbDatabase.Properties.LookAndFeel.UseWindowsXPTheme = true;
            cbDatabase.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                          new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            cbDatabase.Size = new System.Drawing.Size(168, 20);
            cbDatabase.TabIndex = 1;
            cbDatabase.QueryPopUp += new System.ComponentModel.CancelEventHandler(cbDatabase_QueryPopUp);
            // 
            // btOk
            // 
            btOk!.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            btOk.Enabled = false;
            btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btOk.Location = new System.Drawing.Point(79, 130);
            btOk.Name = "btOk";
            btOk.TabIndex = 5;
            btOk.Click += new System.EventHandler(btOk_Click);
            // 
            // btCancel
            // 
            btCancel!.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btCancel.Location = new System.Drawing.Point(168, 130);
            btCancel.Name = "btCancel";
            btCancel.TabIndex = 6;
            // 
            // chkCopyData
            // 
            chkCopyData!.FlatStyle = System.Windows.Forms.FlatStyle.System;
            chkCopyData.Location = new System.Drawing.Point(136, 82);
            chkCopyData.Name = "chkCopyData";
            chkCopyData.Size = new System.Drawing.Size(84, 24);
            chkCopyData.TabIndex = 4;
            // 
            // chkShowDdl
            // 
            chkShowDdl!.FlatStyle = System.Windows.Forms.FlatStyle.System;
            chkShowDdl.Location = new System.Drawing.Point(232, 82);
            chkShowDdl.Name = "chkShowDdl";
            chkShowDdl.Size = new System.Drawing.Size(84, 24);
            chkShowDdl.TabIndex = 4;
            chkShowDdl.Checked = true;
            chkShowDdl.CheckState = System.Windows.Forms.CheckState.Checked;
            // 
            // lbBottomPan
            // 
            lbBottomPan!.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            lbBottomPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            lbBottomPan.Location = new System.Drawing.Point(8, 113);
            lbBottomPan.Name = "lbBottomPan";
            lbBottomPan.Size = new System.Drawing.Size(304, 2);
            lbBottomPan.TabIndex = 7;
            // 
            // DuplicateObjectForm
            // 
            AcceptButton = btOk;
            AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            CancelButton = btCancel;
            ClientSize = new System.Drawing.Size(320, 168);
            Controls.Add(lbBottomPan);
            Controls.Add(cbDatabase);
            Controls.Add(edName);
            Controls.Add(lbSchema);
            Controls.Add(lbName);
            Controls.Add(chkCopyData);
            Controls.Add(chkShowDdl);
            Controls.Add(btCancel);
            Controls.Add(btOk);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            HelpButton = true;
            Name = "DuplicateObjectForm";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			((System.ComponentModel.ISupportInitialize)(cbDatabase.Properties)).EndInit();
            ResumeLayout(false);

		}

        void InitAmbientProperties()
        {
            lbSchema!.Text = CommonRes.CommonRes.DuplicateObjectForm_lbSchemaText;
            lbName!.Text = CommonRes.CommonRes.DuplicateObjectForm_lbNameText;
            btOk!.Text = CommonRes.CommonRes.DuplicateObjectForm_btOkText;
            btCancel!.Text = CommonRes.CommonRes.DuplicateObjectForm_btCancelText;
            chkCopyData!.Text = CommonRes.CommonRes.DuplicateObjectForm_chkCopyDataText;
            chkShowDdl!.Text = CommonRes.CommonRes.DuplicateObjectForm_chkShowDdlText;
            this.Text = CommonRes.CommonRes.DuplicateObjectForm_Text;
        }

        /// <summary>
        /// Describe(false) runs before Duplicate. If the target already exists, an error is shown
        /// and DialogResult.None keeps the dialog open. With "show DDL" checked nothing is created
        /// here; Show does that after the dialog closes.
        /// </summary>
        private void btOk_Click(object? sender, System.EventArgs e)
        {
            try
            {
				sourceObject!.Describe(false);
                newObject = sourceObject.Duplicate(cbDatabase!.Text, edName!.Text);
                if (newObject!.GetObjectState() != DbObjectState.NotExists)
                {
                    ServiceManager.Messages.ShowError(this, string.Format(SR.ObjectExists,
                        "Object", newObject.FullName));
                    DialogResult = DialogResult.None;
                }
                else if (!chkShowDdl!.Checked)
                    CreateNewObject(newObject.GetDdlText(null));
            }
            catch (Exception ex)
            {
                ServiceManager.Messages.ShowError(this, ex);
                DialogResult = DialogResult.None;
            }
        }

        private void edName_TextChanged(object? sender, System.EventArgs e)
        {
            EnableButtons();
        }

        private void cbDatabase_TextChanged(object? sender, System.EventArgs e)
        {
            EnableButtons();
        }

        /// <summary>
        /// Fills the list on the first drop-down only. The finally block marks it loaded even after
        /// a failure, so it is not retried until UpdateForm runs again.
        /// </summary>
        private void cbDatabase_QueryPopUp(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            if (initialized)
                return;
            try
            {
                sourceObject!.ConnectionSupport!.Open();
                cbDatabase!.Properties!.Items.AddRange((sourceObject.ConnectionSupport!
                    as DataConnectionSupport)!.GetDatabaseNames(false));
            }
            catch (Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }
            finally
            {
                initialized = true;
            }
        }
	}
}
