/*
 * Edits a MySQL user-defined function held as the base editor's local object. The constructor
 * fills the return-type list from the UdfReturnType values. LoadToControls then copies the
 * function's return type, library name and aggregate flag into the controls. Each control's change
 * handler writes back to the function and calls OnDbObjectChanged, except while loading is set.
 * Before changes are applied, BeforeApplyChanges rejects an empty name or library. ApplyChanges
 * re-runs the object's DDL when an existing function fails after exactly one executed statement.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.UI;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Editors;
using JallaRel.DbTools.Grid;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Utils.MySql;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlUdfEditor : DbObjectEditor
	{
		private IContainer components = null;
		private Label lbReturnType;
		private ComboBox cbReturnType;
		private CheckBox chkAggregate;
		private Label lbLibrary;
		private TextBox edLibrary;
		private GroupBox gbOptions;

		public MySqlUdfEditor()
		{
			InitializeComponent();
			ApplyLanguage();

			shouldDropBeforeAlter = true;

			// AddRange takes object[], so the enum values are copied out of the Array first.
			// cbReturnType_SelectedIndexChanged casts SelectedIndex straight back to
			// UdfReturnType, so this list order must stay in step with the enum's underlying
			// values.
			Array rtypes = Enum.GetValues(typeof(UdfReturnType));
			object[] items = new object[rtypes.Length];
			rtypes.CopyTo(items, 0);
			cbReturnType.Items.AddRange(items);

			tpGeneral.Tag = HelpKeywords.UdfEditor;
			this.BackColor = SystemColors.Control;

			objectCreated = StringsRes.FunctionCreated;
			objectAltered = StringsRes.FunctionAltered;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Utility Properties

		private MySqlUdf LocalUdf
		{
			get { return (MySqlUdf)localObject; }
		}

		#endregion

		/// <summary>
		/// Controls are saved into the object before validation. Only an exactly empty string is
		/// rejected, and focus moves to the offending field before the exception leaves.
		/// </summary>
		protected override void BeforeApplyChanges()
		{
			base.BeforeApplyChanges();
			base.SaveControlsState();

			if (LocalUdf.Name == "")
			{
				edName.Focus();
				throw new ArgumentException(MySqlSR.NoFunctionName);
			}
			if (LocalUdf.LibraryName == "")
			{
				edLibrary.Focus();
				throw new DbToolsException(MySqlSR.NoLibraryName);
			}
		}

		public override bool ApplyChanges()
		{
			try
			{
				return base.ApplyChanges();
			}
			catch (DbException)
			{
				// The DDL of GetDbObject() is executed only for an existing object when exactly
				// one statement ran before the failure. `throw;` then rethrows the original
				// DbException, unless the re-run itself throws first.
				if(!this.document.IsNew && executedStatementsCounter == 1)
					this.LocalObject.ConnectionSupport.ExecuteNonQuery(
						this.GetDbObject().GetDdlText(null));
				throw;
			}
		}

		protected override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls(localObject);

			edName.Enabled = true;
			cbOwner.Enabled = false;
			lbOwner.Enabled = false;

			// SelectedItem takes the boxed enum value, which matches one of the items added in the
			// constructor.
			cbReturnType.SelectedItem = LocalUdf.Returns;
			edLibrary.Text = LocalUdf.LibraryName;
			chkAggregate.Checked = LocalUdf.Aggregate;
		}

		#region Event Handlers

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// edLibrary is null until InitializeComponent has run, and a resize can arrive before
			// that.
			if (edLibrary == null)
				return;

			edLibrary.Width = cbReturnType.Width = chkAggregate.Width = edName.Width;
			// The group box ends at the name box's right edge: with edName.Left 88 and Width 152
			// it becomes 240 wide.
			gbOptions.Width = edName.Left + edName.Width;
		}

		private void edLibrary_TextChanged(object sender, System.EventArgs e)
		{
			if(!loading)
			{
				LocalUdf.LibraryName = edLibrary.Text;
				OnDbObjectChanged();
			}
		}

		private void cbReturnType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!loading)
			{
				LocalUdf.Returns = (UdfReturnType)cbReturnType.SelectedIndex;
				OnDbObjectChanged();
			}
		}

		private void chkAggregate_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!loading)
			{
				LocalUdf.Aggregate = chkAggregate.Checked;
				OnDbObjectChanged();
			}
		}

		#endregion

		#region Windows Forms Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbReturnType = new System.Windows.Forms.Label();
			this.cbReturnType = new System.Windows.Forms.ComboBox();
			this.chkAggregate = new System.Windows.Forms.CheckBox();
			this.lbLibrary = new System.Windows.Forms.Label();
			this.edLibrary = new System.Windows.Forms.TextBox();
			this.gbOptions = new System.Windows.Forms.GroupBox();
			this.tabControl.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.gbOptions.SuspendLayout();
			this.SuspendLayout();
			//
			// tpGeneral
			//
			this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.gbOptions});
			//
			// lbOwner
			//
			this.lbOwner.Enabled = false;
			//
			// cbOwner
			//
			this.cbOwner.Enabled = false;
			//
			// lbReturnType
			//
			this.lbReturnType.AutoSize = true;
			this.lbReturnType.Location = new System.Drawing.Point(8, 52);
			this.lbReturnType.Name = "lbReturnType";
			this.lbReturnType.Size = new System.Drawing.Size(47, 14);
			this.lbReturnType.TabIndex = 2;
			//
			// cbReturnType
			//
			this.cbReturnType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbReturnType.Location = new System.Drawing.Point(88, 48);
			this.cbReturnType.Name = "cbReturnType";
			this.cbReturnType.Size = new System.Drawing.Size(152, 21);
			this.cbReturnType.TabIndex = 3;
			this.cbReturnType.SelectedIndexChanged += new System.EventHandler(this.cbReturnType_SelectedIndexChanged);
			//
			// chkAggregate
			//
			this.chkAggregate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAggregate.Location = new System.Drawing.Point(88, 78);
			this.chkAggregate.Name = "chkAggregate";
			this.chkAggregate.Size = new System.Drawing.Size(170, 18);
			this.chkAggregate.TabIndex = 4;
			this.chkAggregate.CheckedChanged += new System.EventHandler(this.chkAggregate_CheckedChanged);
			//
			// lbLibrary
			//
			this.lbLibrary.AutoSize = true;
			this.lbLibrary.Location = new System.Drawing.Point(8, 24);
			this.lbLibrary.Name = "lbLibrary";
			this.lbLibrary.Size = new System.Drawing.Size(42, 14);
			this.lbLibrary.TabIndex = 0;
			//
			// edLibrary
			//
			this.edLibrary.Location = new System.Drawing.Point(88, 20);
			this.edLibrary.Name = "edLibrary";
			this.edLibrary.Size = new System.Drawing.Size(152, 21);
			this.edLibrary.TabIndex = 1;
			this.edLibrary.Text = "";
			this.edLibrary.TextChanged += new System.EventHandler(this.edLibrary_TextChanged);
			//
			// gbOptions
			//
			this.gbOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lbLibrary,
																					this.chkAggregate,
																					this.lbReturnType,
																					this.cbReturnType,
																					this.edLibrary});
			this.gbOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbOptions.Location = new System.Drawing.Point(8, 68);
			this.gbOptions.Name = "gbOptions";
			this.gbOptions.Size = new System.Drawing.Size(384, 104);
			this.gbOptions.TabIndex = 4;
			this.gbOptions.TabStop = false;
			//
			// MySqlUdfEditor
			//
			this.Name = "MySqlUdfEditor";
			this.tabControl.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.gbOptions.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#region Initializing

		/// <summary>
		/// Must run after InitializeComponent, which creates these controls.
		/// </summary>
		private void ApplyLanguage()
		{
			lbReturnType.Text = MySqlObjectEditorsRes.MySqlUdfEditor_lbReturnTypeText;
			chkAggregate.Text = MySqlObjectEditorsRes.MySqlUdfEditor_chkAggregateText;
			lbLibrary.Text = MySqlObjectEditorsRes.MySqlUdfEditor_lbLibraryText;
			gbOptions.Text = MySqlObjectEditorsRes.MySqlUdfEditor_gbOptionsText;
		}

		#endregion
	}
}
