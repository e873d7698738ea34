/*
 * Dialog for a unique or primary key. The name box and the column picker both edit the local
 * clone, and OK is enabled only when the base rules pass and at least one column is chosen. On
 * apply the chosen columns are flagged unique, and also primary for a primary key, before the
 * clone is copied back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;

namespace JallaRel.DbTools.DbObjects
{
	public class DbUniqueKeyEditorForm : DbObjectEditorForm
	{

		#region Subcomponents
		
		private System.ComponentModel.Container components = null;
		public System.Windows.Forms.TextBox edName;
		public System.Windows.Forms.Label lbName;
		protected IndexColumnsControl icColumns;

		#endregion

		public DbUniqueKeyEditorForm()
		{
			InitializeComponent();
			SetLabelsText();
		}

		#region Внутренние Методы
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

		#region Properties
		
		private DbUniqueKey LocalConstraint
		{
			get
			{
				return (DbUniqueKey)localObject;
			}
		}
		#endregion

		#region Методы - переопределения

		protected override void LoadToControls()
		{
			base.LoadToControls ();
			// Runs after SetLabelsText, so for a primary key this title replaces the one set
			// there.
			if (LocalConstraint.IsPrimary)
			{
				Text = GlossaryRes.PrimaryKeyProperties;
			}
			edName.Text = LocalConstraint.Name;
			// The column picker works on the clone; its ColumnsChanged event runs UpdateControls
			// again.
			icColumns.Index = LocalConstraint;
			UpdateControls();
		}

		protected override void ApplyChanges()
		{
			// The flags are set on the clone's columns before base.ApplyChanges copies the clone
			// into the original.
			foreach(DbColumn col in LocalConstraint.Columns)
			{
				if (LocalConstraint.IsPrimary)
					col.IsPrimary = true;
				col.IsUnique = true;
			}
			base.ApplyChanges ();
		}

		protected override void UpdateControls()
		{
			base.UpdateControls ();
			// Only narrows the base result: a named key with zero columns still has OK disabled.
			if (btOK.Enabled)
			{
				btOK.Enabled = LocalConstraint.Columns.Count > 0;
			}
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.edName = new System.Windows.Forms.TextBox();
			this.lbName = new System.Windows.Forms.Label();
			this.icColumns = new IndexColumnsControl();
			this.SuspendLayout();
			// 
			// btHelp
			// 
			this.btHelp.Location = new System.Drawing.Point(264, 248);
			this.btHelp.Visible = true;
			// 
			// btCancel
			// 
			this.btCancel.Location = new System.Drawing.Point(184, 248);
			this.btCancel.Visible = true;
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(104, 248);
			this.btOK.Visible = true;
			// 
			// edName
			// 
			this.edName.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.edName.Location = new System.Drawing.Point(56, 8);
			this.edName.Name = "edName";
			this.edName.Size = new System.Drawing.Size(280, 21);
			this.edName.TabIndex = 1;
			this.edName.Text = "";
			this.edName.TextChanged += new System.EventHandler(this.OnObjectPropertyChanged);
			// 
			// lbName
			// 
			this.lbName.AutoSize = true;
			this.lbName.Location = new System.Drawing.Point(8, 12);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(37, 14);
			this.lbName.TabIndex = 0;
			// 
			// icColumns
			// 
			this.icColumns.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.icColumns.Index = null;
			this.icColumns.Location = new System.Drawing.Point(8, 40);
			this.icColumns.Name = "icColumns";
			this.icColumns.ReadOnly = false;
			this.icColumns.Size = new System.Drawing.Size(328, 144);
			this.icColumns.TabIndex = 2;
			this.icColumns.ColumnsChanged += new System.EventHandler(this.IndexColumnsControl_ColumnsChanged);
			// 
			// DbUniqueKeyEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(346, 279);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btHelp,
																		  this.btCancel,
																		  this.btOK,
																		  this.lbName,
																		  this.edName,
																		  this.icColumns});
			this.Name = "DbUniqueKeyEditorForm";
			this.ResumeLayout(false);

		}

		#endregion

		private void SetLabelsText()
		{
			icColumns.AvailableLabel =	ResourceStrings.UniqueKeyColumnsAvailableLabelText();
			icColumns.SelectionLabel =	ResourceStrings.UniqueKeyColumnsSelectionLabelText();
			lbName.Text = 				ResourceStrings.UniqueKeyNameLabelText();
			Text = 						ResourceStrings.UniqueKeyEditorTitle();
		}

		private void OnObjectPropertyChanged(object sender, EventArgs e)
		{
			// Each keystroke writes the name into the clone, so UpdateControls sees the current
			// text.
			LocalConstraint.Name = edName.Text;
			UpdateControls();
		}

		private void IndexColumnsControl_ColumnsChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}
	}
}
