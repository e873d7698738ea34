/*
 * Edits a check constraint's name and search condition in two text boxes bound to the object the
 * base form holds in localObject. LoadToControls copies the object's values into the boxes. Each
 * TextChanged handler then writes its text straight back to the object as the user types.
 */
namespace JallaRel.DbTools.DbObjects
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using JallaRel.DbTools.Utils;

	public class DbCheckConstraintEditorForm : DbObjectEditorForm
	{
		#region Contructor

		public DbCheckConstraintEditorForm()
		{
			InitializeComponent();
			UpdateLanguage();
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

		#endregion

		#region Properties

		/// <summary>
		/// The cast throws if the form was initialized with an object that is not a
		/// DbCheckConstraint.
		/// </summary>
		private DbCheckConstraint LocalConstraint
		{
			get {return (DbCheckConstraint)localObject;}
		}

		#endregion

		#region Methods

		protected override void LoadToControls()
		{
			base.LoadToControls();
			// The stored name goes through nameConverter with the Editing option before it is
			// shown.
			edName.Text = nameConverter.Validate(localObject.Name, ValidateOptions.Editing);
			edSearchCondition.Text = LocalConstraint.SearchCondition;
			UpdateControls();
		}

		#endregion

		#region Windows Forms Designer generated code
		
		private void InitializeComponent()
		{
            this.edSearchCondition = new System.Windows.Forms.TextBox();
            this.lbSearchCondition = new System.Windows.Forms.Label();
            this.edName = new System.Windows.Forms.TextBox();
            this.lbName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btHelp
            // 
            this.btHelp.Location = new System.Drawing.Point(290, 243);
            this.btHelp.Visible = true;
            // 
            // btCancel
            // 
            this.btCancel.Location = new System.Drawing.Point(210, 243);
            this.btCancel.Visible = true;
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(130, 243);
            this.btOK.Visible = true;
            // 
            // edSearchCondition
            // 
            this.edSearchCondition.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.edSearchCondition.Location = new System.Drawing.Point(8, 54);
            this.edSearchCondition.Multiline = true;
            this.edSearchCondition.Name = "edSearchCondition";
            this.edSearchCondition.Size = new System.Drawing.Size(352, 106);
            this.edSearchCondition.TabIndex = 3;
            this.edSearchCondition.Text = "";
            this.edSearchCondition.TextChanged += new System.EventHandler(this.EdSearchConditionChanged);
            // 
            // lbSearchCondition
            // 
            this.lbSearchCondition.AutoSize = true;
            this.lbSearchCondition.Location = new System.Drawing.Point(8, 38);
            this.lbSearchCondition.Name = "lbSearchCondition";
            this.lbSearchCondition.Size = new System.Drawing.Size(85, 14);
            this.lbSearchCondition.TabIndex = 2;
            // 
            // edName
            // 
            this.edName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.edName.Location = new System.Drawing.Point(56, 8);
            this.edName.Name = "edName";
            this.edName.Size = new System.Drawing.Size(304, 21);
            this.edName.TabIndex = 1;
            this.edName.Text = "";
            this.edName.TextChanged += new System.EventHandler(this.EdNameTextChanged);
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Location = new System.Drawing.Point(8, 12);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(37, 14);
            this.lbName.TabIndex = 0;
            // 
            // DbCheckConstraintEditorForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(372, 273);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.edName);
            this.Controls.Add(this.edSearchCondition);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.lbSearchCondition);
            this.Name = "DbCheckConstraintEditorForm";
            this.ResumeLayout(false);

		}
		#endregion

		private System.ComponentModel.Container components;
		protected TextBox edSearchCondition;
		private Label lbSearchCondition;

		private void UpdateLanguage()
		{
			lbSearchCondition.Text = ResourceStrings.CheckConstraintSearchConditionLabelText();
			lbName.Text = ResourceStrings.CheckConstraintEditorNameLabelText();
			this.Text = ResourceStrings.CheckConstraintEditorTitle();
		}

		private void EdSearchConditionChanged(object sender, EventArgs e)
		{
			// This handler has no loading guard, so the assignment in LoadToControls also fires it
			// and writes the loaded condition back unchanged.
			LocalConstraint.SearchCondition = edSearchCondition.Text;
		}

		private void EdNameTextChanged(object sender, EventArgs e)
		{
			// The typed name is stored only after ValidateName, and UpdateControls then refreshes
			// the form's state for the new name.
			localObject.Name = ValidateName(edName.Text);
			UpdateControls();
		}

		public TextBox edName;
		public Label lbName;
	}
}
