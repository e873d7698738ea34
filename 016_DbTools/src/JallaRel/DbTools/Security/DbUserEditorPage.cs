/*
 * Edits a user's name and password in two text boxes, with a third box to confirm the password. A
 * name typed by the user is checked and corrected through a schema name converter before it is
 * stored on LocalObject. The password is written to the object as it changes, and key handlers
 * clear the confirm box, and sometimes the password box, whenever the password is edited. They
 * also raise a flag that makes BeforeApplyChanges demand that both boxes match before changes are
 * applied.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security
{
    /// <exclude/>
    public class DbUserEditorPage : SecurityEditorPage
    {
        #region Designer Help File

        /// <exclude/>
        protected TextBox edConfirmPassword;
        /// <exclude/>
        protected Label lbConfirmPassword;
        /// <exclude/>
        protected TextBox edPassword;
        /// <exclude/>
        protected Label lbPassword;
        /// <summary>
        /// Created on the first name edit from the connection's object factory and kept for later
        /// edits.
        /// </summary>
        protected SchemaObjectNameConverter nameConverter;
        /// <exclude/>
        protected TextBox edPrivilegeGroupName;
        /// <exclude/>
        protected Label lbName;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Implementation

        public DbUserEditorPage(DbObjectEditor editor) : base(editor)
        {
            InitializeComponent();
            InitLabelsResources();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        public override string Id
        {
            get
            {
                // Fixed page identifier; this page serves as the general page of the user editor.
                return "General";
            }
        }


        public override void LoadToControls(DbObject localObject)
        {
            base.LoadToControls(localObject);
            needUpdatePassword = false;

            // A user that is not yet created starts with an empty password; an existing one shows
            // a placeholder, since its real password is not loaded.
            edPassword.Text = LocalObject.IsNotCreated ? String.Empty : ConfigRes.UnknownPassword;
            // Mirrors the password box so the two fields match until the user edits one of them.
            edConfirmPassword.Text = edPassword.Text;
        }

        public override void BeforeApplyChanges()
        {
            if (needUpdatePassword)
            {
                // On a mismatch both boxes are emptied and focused, and the exception stops the
                // apply; the flag stays set so the check runs again on the next try.
                if (!edPassword.Text.Equals(edConfirmPassword.Text))
                {
                    edPassword.Text = String.Empty;
                    edConfirmPassword.Text = String.Empty;
                    edPassword.Focus();
                    throw new DbToolsException(ErrorsRes.DbUserEditor_IncorrectPassword);
                }

                needUpdatePassword = false;
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            if (Parent != null && edPrivilegeGroupName != null)
            {
                // The width is taken as at least 400, and each box ends at about 0.618 of it; for
                // example, a parent 500 wide gives 500 / 2.62 * 1.62 ≈ 309, so a box at Left 136
                // becomes 173 wide.
                int pw = Parent.Width > 400 ? Parent.Width : 400;
                edPrivilegeGroupName.Width = (int)(pw / 2.62 * 1.62) - edPrivilegeGroupName.Left;
                edPassword.Width = (int)(pw / 2.62 * 1.62) - edPassword.Left;
                edConfirmPassword.Width = (int)(pw / 2.62 * 1.62) - edConfirmPassword.Left;
            }
        }

        // устанавливаем новое имя учетной записи
        protected virtual void OnPrivilegeGroupNameTextChanged()
        {
            if (!loading && edPrivilegeGroupName.Enabled)
            {
                string name = edPrivilegeGroupName.Text;
                if (nameConverter == null)
                {
                    nameConverter = (SchemaObjectNameConverter)LocalObject.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
                }
                // проверяем корректность имени
                // еслм имя не заключено в ковычки
                if (!nameConverter.IsQuoted(name))
                {
                    // проверяем имя и корректируем в случае некорректного имени (добавляем в некорректных символах при таком способе добавления ковычек)
                    name = nameConverter.Validate(name, ValidateOptions.PreventKeywords | ValidateOptions.PreventSpaces | ValidateOptions.PreventSpecialCharacters);
                }
                // если имя заключено в ковычки 
                if (nameConverter.IsQuoted(name))
                {
                    // то вырезаем ковычки, так как они добавлятись ДО-автоматом и в конец не добавились
                    name = nameConverter.ClearQuotes(name);
                }
                // Only the object's name takes the corrected value; the text box keeps what the
                // user typed.
                LocalObject.Name = name;
                WasChanged = true;
            }
        }

        /// <summary>
        /// Becomes true once the user edits a password; BeforeApplyChanges checks that the boxes
        /// match only while it is set.
        /// </summary>
        private bool needUpdatePassword = false;
        /// <summary>
        /// Clears the confirm box every time and the password box only when clear is true, and
        /// wipes undo so the old text cannot be brought back; the user must then type the password
        /// again.
        /// </summary>
        private void SetNeedPasswordUpdate(bool clear)
        {
            if (clear)
            {
                edPassword.Clear();
            }
            edConfirmPassword.Clear();
            edPassword.ClearUndo();
            edConfirmPassword.ClearUndo();
            needUpdatePassword = true;
            WasChanged = true;
        }

        private void InitLabelsResources()
        {
            lbConfirmPassword.Text = ResourceStrings.UserConfirmPasswordLabelText();
            lbPassword.Text = ResourceStrings.UserPasswordLabelText();
            lbName.Text = ResourceStrings.UserNameLabelText();
        }

        #endregion

        #region Event routines

        private void edPassword_TextChanged(object sender, System.EventArgs e)
        {
            if (!loading && edPassword.Enabled)
            {
                ((IPrivilegeGroup)LocalObject).Password = edPassword.Text;
                needUpdatePassword = true;
                WasChanged = true;
            }
        }

        private void edPrivilegeGroupName_TextChanged(object sender, System.EventArgs e)
        {
            OnPrivilegeGroupNameTextChanged();
        }

        private void ProccessKeyDown(object sender, KeyEventArgs ev)
        {
            // Delete, Backspace and Shift+Insert, which pastes, change the text without typing a
            // printable character. An edit in the password box clears both boxes; an edit in the
            // confirm box clears only that box.
            if (ev.KeyCode == Keys.Delete || ev.KeyCode == Keys.Back || (ev.Shift && ev.KeyCode == Keys.Insert))
            {
                SetNeedPasswordUpdate(sender == edPassword);
            }
        }

        private void ProccessKeyPress(object sender, KeyPressEventArgs ev)
        {
            if (loading)
            {
                return;
            }

            // Control characters such as Backspace are skipped here, because ProccessKeyDown
            // already handles them.
            if (char.IsControl(ev.KeyChar))
            {
                return;
            }

            // A printable key typed into the password box clears only the confirm box; typing into
            // the confirm box changes no state here.
            if (sender == edPassword)
            {
                SetNeedPasswordUpdate(false);
            }
        }

        private void OnValidateItem(object sender, CancelEventArgs e)
        {
            // Copies the password to the object only after a user edit, never while loading.
            if (loading || !needUpdatePassword)
            {
                return;
            }

            ((IPrivilegeGroup)LocalObject).Password = edPassword.Text;
        }

        private void InitializeComponent()
        {
            this.edConfirmPassword = new System.Windows.Forms.TextBox();
            this.lbConfirmPassword = new System.Windows.Forms.Label();
            this.edPassword = new System.Windows.Forms.TextBox();
            this.lbPassword = new System.Windows.Forms.Label();
            this.edPrivilegeGroupName = new System.Windows.Forms.TextBox();
            this.lbName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // edConfirmPassword
            // 
            this.edConfirmPassword.Location = new System.Drawing.Point(136, 72);
            this.edConfirmPassword.Name = "edConfirmPassword";
            this.edConfirmPassword.PasswordChar = '*';
            this.edConfirmPassword.Size = new System.Drawing.Size(168, 20);
            this.edConfirmPassword.TabIndex = 5;
            this.edConfirmPassword.Text = "";
            this.edConfirmPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ProccessKeyDown);
            this.edConfirmPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ProccessKeyPress);
            // 
            // lbConfirmPassword
            // 
            this.lbConfirmPassword.AutoSize = true;
            this.lbConfirmPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbConfirmPassword.Location = new System.Drawing.Point(16, 76);
            this.lbConfirmPassword.Name = "lbConfirmPassword";
            this.lbConfirmPassword.TabIndex = 4;
            // 
            // edPassword
            // 
            this.edPassword.Location = new System.Drawing.Point(136, 40);
            this.edPassword.Name = "edPassword";
            this.edPassword.PasswordChar = '*';
            this.edPassword.Size = new System.Drawing.Size(168, 20);
            this.edPassword.TabIndex = 3;
            this.edPassword.Text = "";
            this.edPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ProccessKeyDown);
            this.edPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ProccessKeyPress);
            this.edPassword.TextChanged += new System.EventHandler(this.edPassword_TextChanged);
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbPassword.Location = new System.Drawing.Point(16, 44);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new System.Drawing.Size(57, 16);
            this.lbPassword.TabIndex = 2;
            // 
            // edPrivilegeGroupName
            // 
            this.edPrivilegeGroupName.Location = new System.Drawing.Point(136, 8);
            this.edPrivilegeGroupName.Name = "edPrivilegeGroupName";
            this.edPrivilegeGroupName.Size = new System.Drawing.Size(168, 20);
            this.edPrivilegeGroupName.TabIndex = 1;
            this.edPrivilegeGroupName.Text = "";
            this.edPrivilegeGroupName.TextChanged += new System.EventHandler(this.edPrivilegeGroupName_TextChanged);
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbName.Location = new System.Drawing.Point(16, 12);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(38, 16);
            this.lbName.TabIndex = 0;
            // 
            // DbUserEditorPage
            // 
            this.Controls.Add(this.edPrivilegeGroupName);
            this.Controls.Add(this.edConfirmPassword);
            this.Controls.Add(this.edPassword);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.lbConfirmPassword);
            this.Controls.Add(this.lbPassword);
            this.AutoScroll = true;
            this.Name = "DbUserEditor";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
