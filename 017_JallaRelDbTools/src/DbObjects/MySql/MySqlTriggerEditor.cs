/*
 * Adapts the generic trigger editor to MySQL: it sets the base flag shouldDropBeforeAlter, swaps
 * in a MySQL page type for the Event tab, and fills the table-name combo. A trigger that is not
 * yet created can pick any table of its owner database, and the list is reloaded when the owner
 * changes outside loading. An existing trigger's combo holds only its current table. Applying
 * stops early with an error when no table name is entered, and a database error on an existing
 * trigger runs the trigger's DDL text once before the error is rethrown.
 */
using System;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
    internal class MySqlTriggerEditor : DbTriggerEditor
    {
        private System.ComponentModel.IContainer components = null;

        public MySqlTriggerEditor()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            InitializeLocalization();
            shouldDropBeforeAlter = true;
            // Lines the table combo up with the name box above it.
            cbTableName.Left = edName.Left;
            //usability
            tpGeneral.Tag = HelpKeywords.TriggerEditorGeneral;
            // The help keyword is passed to the body editor only when it implements ITextEditor.
            if (edBody is ITextEditor) ((ITextEditor)edBody).HelpKeyword = HelpKeyword;
            tpEvent.Tag = HelpKeywords.TriggerEditorEvent;
            // The indexer replaces whatever page type the base editor set for this tab.
            editorPages[tpEvent] = typeof(MySqlTriggerEventEditorPage);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        MySqlTrigger LocalTrigger
        {
            get { return (MySqlTrigger)localObject; }
        }

        protected override void LoadToControls(DbObject localObject)
        {
            base.LoadToControls(localObject);
            // Only a trigger that is not yet created lists the owner's tables; an existing one
            // gets a single item, its own table.
            if (localObject.IsNotCreated)
                RefreshTableNames();
            else
            {
                cbTableName.Items.Clear();
                cbTableName.Items.Add(LocalTrigger.TableName);
            }
            // Selects the trigger's table after the list has been filled by either branch.
            cbTableName.SelectedItem = LocalTrigger.TableName;
        }

        private void RefreshTableNames()
        {
            cbTableName.Items.Clear();
            System.Data.IDataReader reader = null;
            try
            {
                string colName = "TABLE_NAME";
                IDataConnectionSupport con = localObject.ConnectionSupport;
                // The capability check picks the query, and colName tracks the column holding the
                // table name in each result.
                bool isInformationSchemaSupported = con.IsSupported("SupportsInformationSchema");
                if (isInformationSchemaSupported)
                {
                    // Owner is inserted as a quoted string literal; rows are kept for base tables,
                    // system views, temporary tables, or any non-view with create options set,
                    // ordered by name.
                    reader = QueryHelper.ExecuteReader(con,
                                                       string.Format("SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = '{0}' AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name",
                                                       MySqlNameConverter.Instance.DoubleStringQuote(LocalTrigger.Owner)));
                }
                else
                {
                    // Owner is inserted as an identifier, quoted when needed; the rows are
                    // filtered by MySqlDatabase.IsTable below.
                    reader = QueryHelper.ExecuteReader(con, string.Format("SHOW TABLE STATUS FROM {0}",
                                                                          MySqlNameConverter.Instance.
                                                                              Validate(LocalTrigger.Owner,
                                                                                       ValidateOptions.
                                                                                           SeparateBySpace |
                                                                                       ValidateOptions.
                                                                                           QuoteIfNeed)));
                    // SHOW TABLE STATUS reports the table name in its "Name" column.
                    colName = "Name";
                }
                if (reader != null)
                    while (reader.Read())
                    {
                        // information_schema rows are already filtered by the query's WHERE
                        // clause, so IsTable is consulted only for SHOW TABLE STATUS rows.
                        if ((isInformationSchemaSupported || MySqlDatabase.IsTable(con, reader)))
                            cbTableName.Items.Add(reader.GetString(reader.GetOrdinal(colName)));
                    }
            }
            finally
            {
                // Closes the reader even when the query or reading throws.
                if (reader != null && !reader.IsClosed)
                    reader.Close();
            }
        }

        protected override void BeforeApplyChanges()
        {
            // An empty table name moves the user to the General tab, focuses the combo and throws,
            // so base.BeforeApplyChanges is never reached.
            if (cbTableName.Text == "")
            {
                tabControl.SelectedTab = tpGeneral;
                cbTableName.Focus();
                throw new DbToolsException(ErrorsRes.DbTriggerEditor_EmptyTableName);
            }
            base.BeforeApplyChanges();
        }

        public override bool ApplyChanges()
        {
            try
            {
                return base.ApplyChanges();
            }
            catch (JallaRel.Common.DbException)
            {
                // Only for an existing trigger with exactly one statement executed, the DDL text
                // of GetDbObject() is run before the original DbException is rethrown with its
                // stack trace.
                if (!document.IsNew && executedStatementsCounter == 1)
                    LocalObject.ConnectionSupport.ExecuteNonQuery(this.GetDbObject().GetDdlText(null));
                throw;
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tpEvent.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbOwner
            // 
            this.cbOwner.SelectedIndexChanged += new EventHandler(cbOwner_SelectedIndexChanged);
            // 
            // edBody
            // 
            this.edBody.Location = new System.Drawing.Point(8, 116);
            this.edBody.Visible = true;
            // 
            // MySqlTriggerEditor
            // 
            this.Name = "MySqlTriggerEditor";
            this.tpEvent.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        #region Localization
        private void InitializeLocalization()
        {
            lbTableName.Text = MySqlObjectEditorsRes.MySqlTriggerEditor_lbTableNameText;
        }
        #endregion

        void cbOwner_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while loading and while the owner box is disabled, so only a user's owner
            // change reloads the table list.
            if (!loading && cbOwner.Enabled)
                RefreshTableNames();
        }
    }
}
