/*
 * Shows and edits the Oracle view options FORCE and a restriction, which is either read-only or a
 * check option with constraint text, on one page of the view editor. LoadToControls copies the
 * local view into the controls. Each change handler writes its control's value back to the local
 * view, and all handlers skip their work while the loading flag is set. Turning the restriction on
 * enables its group and selects read-only, and choosing the check option enables the constraint
 * text box.
 */
using System;
using System.Collections.Generic;
using JallaRel.DbTools.Oracle;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using System.Data;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleViewAdvancedEditorPage : EditorPage
	{
		private CheckBox cbRestrictions;
		private GroupBox gbRestrictions;
		private TextBox edConstraint;
		private Label lbConstraint;
		private RadioButton rbCheckOption;
		private RadioButton rbReadOnly;
		private CheckBox chkForce;

		private System.ComponentModel.IContainer components = null;

		public OracleViewAdvancedEditorPage(DbObjectEditor editor)
			: base(editor)
		{
			InitializeComponent();
			LoadLanguage();
            
            // With large fonts, the constraint box moves 20 pixels right and loses 20 pixels of
            // width, keeping its right edge in place, while the restriction checkbox gains 18
            // pixels of width.
            if (WinUtils.SystemHasLargeFonts)
            {
                this.edConstraint.Left += 20;
                this.edConstraint.Width -= 20;
                this.cbRestrictions.Width += 18;
            }
		}

		/// <summary>
		/// Освобождение ресурсов
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        private GroupBox gbOptions;

		private OracleView LocalView
		{
			get { return (OracleView)LocalObject; }
		}

		public override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls(localObject);
			chkForce.Checked = LocalView.Force;
			// FORCE can only be changed before the view is created.
			chkForce.Enabled = GetDbObject().IsNotCreated;
			gbRestrictions.Enabled = LocalView.Restriction;
			cbRestrictions.Checked = LocalView.Restriction;
			rbReadOnly.Checked = LocalView.ReadOnly;
			rbCheckOption.Checked = LocalView.CheckOption;
			edConstraint.Enabled = LocalView.CheckOption;
			edConstraint.Text = LocalView.Constraint;
		}

		public override Control CheckStartFocus(Control startFocus)
		{
			// Focus aimed at either radio button is moved to the checked one. If neither is
			// checked, startFocus is kept.
			if (startFocus == rbReadOnly || startFocus == rbCheckOption)
			{
				if (rbReadOnly.Checked)
					startFocus = rbReadOnly;
				if (rbCheckOption.Checked)
					startFocus = rbCheckOption;
			}
			return base.CheckStartFocus(startFocus);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// gbOptions is null until InitializeComponent creates it, so earlier resizes are
			// ignored.
			if (gbOptions != null)
			{
				// Example: an editor width of 1048 gives 1048/2.62 = 400, then 400*1.62 = 648, and
				// 648 - 8 (gbOptions.Left) = 640. For a width of 524 the result is 316, so the 400
				// minimum applies.
				int newWidth = (int)((editor.Width/2.62)*1.62) - gbOptions.Left;
				gbOptions.Width = newWidth < 400 ? 400 : newWidth;
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OracleViewEditor));
			this.cbRestrictions = new System.Windows.Forms.CheckBox();
			this.gbRestrictions = new System.Windows.Forms.GroupBox();
			this.edConstraint = new System.Windows.Forms.TextBox();
			this.lbConstraint = new System.Windows.Forms.Label();
			this.rbCheckOption = new System.Windows.Forms.RadioButton();
			this.rbReadOnly = new System.Windows.Forms.RadioButton();
			this.chkForce = new System.Windows.Forms.CheckBox();
			this.gbOptions = new System.Windows.Forms.GroupBox();
			this.gbRestrictions.SuspendLayout();
			this.gbOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbRestrictions
			// 
			this.cbRestrictions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbRestrictions.Location = new System.Drawing.Point(24, 48);
			this.cbRestrictions.Name = "cbRestrictions";
			this.cbRestrictions.Size = new System.Drawing.Size(96, 16);
			this.cbRestrictions.TabIndex = 6;
			this.cbRestrictions.CheckedChanged += new System.EventHandler(this.cbRestrictions_CheckedChanged);
			// 
			// gbRestrictions
			// 
			this.gbRestrictions.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.gbRestrictions.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.edConstraint,
																						 this.lbConstraint,
																						 this.rbCheckOption,
																						 this.rbReadOnly});
			this.gbRestrictions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbRestrictions.Location = new System.Drawing.Point(8, 48);
			this.gbRestrictions.Name = "gbRestrictions";
			this.gbRestrictions.Size = new System.Drawing.Size(336, 100);
			this.gbRestrictions.TabIndex = 5;
			this.gbRestrictions.TabStop = false;
			// 
			// edConstraint
			// 
			this.edConstraint.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.edConstraint.Enabled = false;
			this.edConstraint.Location = new System.Drawing.Point(110, 70);
			this.edConstraint.Name = "edConstraint";
			this.edConstraint.Size = new System.Drawing.Size(218, 21);
			this.edConstraint.TabIndex = 6;
			this.edConstraint.Text = "";
			this.edConstraint.TextChanged += new System.EventHandler(this.edConstraint_TextChanged);
			// 
			// lbConstraint
			// 
			this.lbConstraint.AutoSize = true;
			this.lbConstraint.Location = new System.Drawing.Point(32, 74);
			this.lbConstraint.Name = "lbConstraint";
			this.lbConstraint.Size = new System.Drawing.Size(59, 14);
			this.lbConstraint.TabIndex = 5;
			// 
			// rbCheckOption
			// 
			this.rbCheckOption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbCheckOption.Location = new System.Drawing.Point(16, 44);
			this.rbCheckOption.Name = "rbCheckOption";
			this.rbCheckOption.Size = new System.Drawing.Size(160, 24);
			this.rbCheckOption.TabIndex = 4;
			this.rbCheckOption.CheckedChanged += new System.EventHandler(this.rbCheckOption_CheckedChanged);
			// 
			// rbReadOnly
			// 
			this.rbReadOnly.Checked = true;
			this.rbReadOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbReadOnly.Location = new System.Drawing.Point(16, 21);
			this.rbReadOnly.Name = "rbReadOnly";
			this.rbReadOnly.Size = new System.Drawing.Size(160, 24);
			this.rbReadOnly.TabIndex = 3;
			this.rbReadOnly.TabStop = true;
			this.rbReadOnly.CheckedChanged += new System.EventHandler(this.rbReadOnly_CheckedChanged);
			// 
			// chkForce
			// 
			this.chkForce.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkForce.Location = new System.Drawing.Point(24, 24);
			this.chkForce.Name = "chkForce";
			this.chkForce.Size = new System.Drawing.Size(200, 16);
			this.chkForce.TabIndex = 4;
			this.chkForce.CheckedChanged += new System.EventHandler(this.chkForce_CheckedChanged);
			// 
			// gbOptions
			// 
			this.gbOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.chkForce,
																					this.cbRestrictions,
																					this.gbRestrictions});
			this.gbOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbOptions.Location = new System.Drawing.Point(8, 0);
			this.gbOptions.Name = "gbOptions";
			this.gbOptions.Size = new System.Drawing.Size(352, 157);
			this.gbOptions.TabIndex = 7;
			this.gbOptions.TabStop = false;
			// 
			// OracleViewAdvancedEditor
			// 
			this.AutoScroll = true;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.gbOptions});
			this.Name = "OracleViewAdvancedEditorPage";
			this.gbRestrictions.ResumeLayout(false);
			this.gbOptions.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		void LoadLanguage()
		{
			cbRestrictions.Text = OracleObjectEditorsRes.OracleViewAdvancedEditorPage_cbRestrictionsText;
			lbConstraint.Text = OracleObjectEditorsRes.OracleViewAdvancedEditorPage_lbConstraintText;
			rbCheckOption.Text = OracleObjectEditorsRes.OracleViewAdvancedEditorPage_rbCheckOptionText;
			rbReadOnly.Text = OracleObjectEditorsRes.OracleViewAdvancedEditorPage_rbReadOnlyText;
			chkForce.Text = OracleObjectEditorsRes.OracleViewAdvancedEditorPage_chkForceText;
			gbOptions.Text = OracleObjectEditorsRes.OracleViewAdvancedEditorPage_gbOptionsText;
		}

		void cbRestrictions_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!loading)
			{
				gbRestrictions.Enabled = cbRestrictions.Checked;
				LocalView.Restriction = cbRestrictions.Checked;

				// This handler does not call OnDbObjectChanged itself; changes are reported
				// through the radio-button handlers, which fire when these assignments change a
				// button's state.
				if (!LocalView.Restriction)
				{
					rbReadOnly.Checked = false;
					rbCheckOption.Checked = false;
				}
				else
					rbReadOnly.Checked = true;
			}
		}

		void rbCheckOption_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!loading)
			{
				// The two radio buttons share a group, so checking one unchecks the other, and
				// both handlers run and update the view.
				edConstraint.Enabled = rbCheckOption.Checked;
				LocalView.CheckOption = rbCheckOption.Checked;
				OnDbObjectChanged();
			}
		}

		void chkForce_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!loading)
			{
				LocalView.Force = chkForce.Checked;
				OnDbObjectChanged();
			}
		}

		void rbReadOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!loading)
			{
				LocalView.ReadOnly = rbReadOnly.Checked;
				OnDbObjectChanged();
			}
		}

		void edConstraint_TextChanged(object sender, System.EventArgs e)
		{
			if (!loading)
			{
				LocalView.Constraint = edConstraint.Text;
				OnDbObjectChanged();
			}
		}
	}
}
