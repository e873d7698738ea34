/*
 * Edits MySQL stored procedures and functions on top of the shared DbObjectEditor, adding a
 * comment box and an SQL security control. The constructor links the security control back to this
 * editor and sets the drop-before-alter flag. LoadToControls copies the comment and security
 * context from the local object and picks function or procedure messages. BeforeApplyChanges
 * rejects an empty name. ApplyChanges wraps the base apply: if applying changes to an existing
 * object fails after exactly one executed statement, it re-runs the DDL of the object from
 * GetDbObject and then rethrows.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbTypes.MySql;
using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlStoredProcedureEditor : DbObjectEditor
	{
        private Label lbComment;
        private System.Windows.Forms.TextBox edComment;

        private System.ComponentModel.IContainer components = null;
        private MySqlSqlSecurityControl sqlSecurityControl;

        public MySqlStoredProcedureEditor()
		{
			InitializeComponent();
            InitLocalizable();
            // This inherited flag is read by the base apply logic; ApplyChanges below handles a
            // failure after one statement ran.
            shouldDropBeforeAlter = true;

            sqlSecurityControl.Editor = this;

            // With large system fonts, the labels need more room, so the inputs move 8 px right.
            if (WinUtils.SystemHasLargeFonts)
            {
                edName.Left += 8; 
                cbOwner.Left += 8;
                edComment.Left += 8;
            }
            BackColor = SystemColors.Control;

            tpGeneral.Tag = HelpKeywords.StoredProcedureEditor;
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

        private MySqlProcedure LocalProcedure
        {
            get { return (MySqlProcedure)localObject; }
        }

        public override bool ApplyChanges()
        {
            try
            {
                return base.ApplyChanges();
            }
            catch (DbException)
            {
                // New objects have nothing to re-run. The bare throw keeps the original exception,
                // but if this re-execution throws, its exception propagates instead.
                if (!document.IsNew && executedStatementsCounter == 1)
                    LocalObject.ConnectionSupport.ExecuteNonQuery(GetDbObject().GetDdlText((IOptionGroup)null));
                throw;
            }
        }

        protected override void BeforeApplyChanges()
        {
            // Focus moves to the name box before the error is raised. Only an empty string is
            // rejected, so a name of spaces passes.
            if (LocalProcedure.Name == "")
            {
                edName.Focus();
                if (LocalProcedure.IsFunction)
                    throw new ArgumentException(JallaRel.DbTools.MySql.MySqlSR.NoFunctionName);
                else
                    throw new ArgumentException(JallaRel.DbTools.MySql.MySqlSR.NoProcedureName);
            }
        }

        protected override void LoadToControls(DbObject localObject)
        {
            base.LoadToControls(localObject);

            // The cast throws if the local object does not implement IMySqlSequrityContext.
            sqlSecurityControl.SequrityContext = (IMySqlSequrityContext)LocalObject;

            // Definer and security can be edited only for routines not yet created, on connections
            // that support the definer clause.
            sqlSecurityControl.ReadOnly = 
                !LocalObject.IsNotCreated ||
                !LocalObject.ConnectionSupport.IsSupported("SupportsProcedureDefinerClause");

            edComment.Text = LocalProcedure.Comment;
            if (LocalProcedure.IsFunction)
            {
                objectCreated = StringsRes.FunctionCreated;
                objectAltered = StringsRes.FunctionAltered;
            }
            else
            {
                objectCreated = StringsRes.ProcedureCreated;
                objectAltered = StringsRes.ProcedureAltered;
            }
        }

        private void edComment_TextChanged(object sender, EventArgs e)
        {
            // The loading flag suppresses change notifications while LoadToControls fills the
            // controls.
            if (!loading)
                OnDbObjectChanged();
        }

        private void InitLocalizable()
        {
            lbComment.Text = JallaRel.DbTools.MySql.MySqlObjectEditorsRes.MySqlProcedureEditor_lbCommentText;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The control is null for resizes that run before this class's InitializeComponent has
            // created it.
            if (sqlSecurityControl != null)
            {
                sqlSecurityControl.Left = 
                    lbComment.Left = lbName.Left;

                sqlSecurityControl.Width = 
                    edName.Right - lbName.Left + 10;
                
                // The comment row sits 18 px below the security control, with its label 4 px lower
                // to line up with the text box.
                edComment.Top = sqlSecurityControl.Bottom + 18;
                lbComment.Top = edComment.Top + 4;

                edComment.Width = edName.Width;
            }
        }

        private void edComment_Leave(object sender, System.EventArgs e)
        {
            // The comment reaches the object only here, on Leave; TextChanged just raises the
            // changed notification.
            LocalProcedure.Comment = edComment.Text;
        }

        #region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lbComment = new System.Windows.Forms.Label();
            this.edComment = new System.Windows.Forms.TextBox();
            this.sqlSecurityControl = new MySqlSqlSecurityControl();
            this.tabControl.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.SuspendLayout();
            // 
            // sqlSecurityControl
            // 
            this.sqlSecurityControl.Location = new System.Drawing.Point(0, 68);
            this.sqlSecurityControl.Name = "sqlSecurityControl";
            // 
            // lbComment
            // 
            this.lbComment.AutoSize = true;
            this.lbComment.Location = new System.Drawing.Point(8, 192);
            this.lbComment.Name = "lbComment";
            this.lbComment.Size = new System.Drawing.Size(56, 14);
            this.lbComment.TabIndex = 2;
            // 
            // edComment
            // 
            this.edComment.Location = new System.Drawing.Point(96, 188);
            this.edComment.Name = "edComment";
            this.edComment.Size = new System.Drawing.Size(152, 21);
            this.edComment.TabIndex = 7;
            this.edComment.Text = "";
            this.edComment.TextChanged += new System.EventHandler(this.edComment_TextChanged);
            this.edComment.Leave += new System.EventHandler(this.edComment_Leave);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.sqlSecurityControl,
                                                                                    this.edComment,
                                                                                    this.lbComment});
            // 
            // MySqlStoredProcedureEditor
            // 
            this.Name = "MySqlStoredProcedureEditor";
            this.tabControl.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion
    }
}
