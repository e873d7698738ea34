/*
 * A WinForms/DevExpress page that edits an Oracle cluster's type (index or hash), hash settings
 * and size, reading them from and writing them back to the OracleCluster held as the editor's
 * LocalObject. LoadToControls copies the cluster into the controls and then calls
 * UpdateVisibility. UpdateVisibility both enables the hash group and writes the chosen mode back
 * to the cluster. Control event handlers push single edits into the cluster and raise
 * OnDbObjectChanged, which stays silent while the inherited loading flag is set. Size is stored in
 * bytes, while the page shows it as a number plus a Bytes/KBytes/MBytes unit, so it is converted
 * in both directions.
 */
namespace JallaRel.DbTools.DbObjects
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using DevExpress.XtraEditors;
	using JallaRel.DbTools.DbObjects.Oracle;
	using JallaRel.DbTools.Oracle;
	using JallaRel.DbTools.Utils;

	/// <summary>
	/// Options page of the cluster editor.
	/// </summary>
	internal class OracleClusterOptionsEditorPage : EditorPage
	{
		#region Controls

		private System.Windows.Forms.Label lbSize;
		private DevExpress.XtraEditors.TextEdit edSize;
		private System.Windows.Forms.ComboBox cbxSize;
		private System.Windows.Forms.GroupBox gbClusterType;
		private System.Windows.Forms.RadioButton rbIndex;
		private System.Windows.Forms.Button btIndex;
		private System.Windows.Forms.RadioButton rbHash;
		private System.Windows.Forms.GroupBox gbHash;
		private System.Windows.Forms.Label lbKeys;
		private DevExpress.XtraEditors.SpinEdit nuKeys;
		private System.Windows.Forms.RadioButton rbDefault;
		private System.Windows.Forms.RadioButton rbExpression;
		private System.Windows.Forms.TextBox edExpression;
		private System.Windows.Forms.Label lbHash;
		private System.Windows.Forms.Panel pnSize;
		private System.Windows.Forms.CheckBox chkSingleTable;

		#endregion

		/// <summary>
		/// Cleaning all used resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public OracleClusterOptionsEditorPage(DbObjectEditor editor) : base(editor)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponents();

			// Must run after InitializeComponents because it sets the text of controls that call
			// creates.
			InitializeLocalComponents();

			// Add items in combobox
			cbxSize.Items.AddRange(new object[] {GlossaryRes.UnitsBytes,
				                                 GlossaryRes.UnitsKBytes,
												 GlossaryRes.UnitsMBytes
											});

			// Initialize Windows Style
			if (!ServiceManager.DesignMode)
			{
				WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
			}
		}

		private IContainer components = null;

		private OracleCluster LocalCluster
		{
			// Casts without checking, so this page assumes the edited object is an OracleCluster.
			get { return (OracleCluster)LocalObject; }
		}

		public override string Id
		{
			get { return "ClusterOptions"; }
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// Resize can fire before InitializeComponents has created the controls, and the fields
			// are still null then.
			if (gbClusterType != null)
			{
				// Sizes the group and size panel to about 0.618 of the editor width, with a floor
				// of 350. Example: width 800 gives 800 / 2.62 * 1.62 ≈ 494, while width 500 gives
				// 309 and is raised to 350.
				int width = (int)(editor.Width / 2.62 * 1.62);
				if (width < 350)
					width = 350;

				pnSize.Width = gbClusterType.Width = width;
			}
		}

		public override void LoadToControls(DbObject dbObject)
		{
			base.LoadToControls(dbObject);

			// The index follows the unit order added in the constructor.
			cbxSize.SelectedIndex = 0; // Default is SizeUnitBytes

			if (LocalCluster.IsNotCreated)
			{
				edSize.Text = string.Empty;
				cbxSize.SelectedIndex = 0;
			}
			else
			{
				// Bytes
				long size = LocalCluster.Size;
				string sizeUnit = string.Empty;
				// Both values are passed by ref, so afterwards size holds the scaled number and
				// sizeUnit holds the unit letter matched below.
				LocalCluster.StorageOptions.GetDimension(ref size, ref sizeUnit);

				// A zero size is shown as an empty box rather than "0", and UpdateLocalCluster
				// reads an empty box back as 0.
				edSize.Text = (size == 0) ? string.Empty : size.ToString();
				// "K" selects KBytes, "M" selects MBytes, and any other letter, including an empty
				// one, falls back to Bytes.
				if (sizeUnit == "K")
				{
					cbxSize.SelectedIndex = 1;
				}
				else if (sizeUnit == "M")
				{
					cbxSize.SelectedIndex = 2;
				}
				else
				{
					cbxSize.SelectedIndex = 0;
				}
			}

			// Size can be edited for a new cluster of either type, but for an existing cluster
			// only when it is not a hash cluster.
			pnSize.Enabled = LocalCluster.IsNotCreated || !LocalCluster.IsHash;

			nuKeys.Value = LocalCluster.HashKeys;

			// An empty Expression means the default hash function, and any other text selects the
			// expression option.
			rbExpression.Checked = LocalCluster.Expression != string.Empty;
			edExpression.Text = LocalCluster.Expression;
			rbDefault.Checked = !rbExpression.Checked;
			edExpression.Text = LocalCluster.Expression;
			chkSingleTable.Checked = LocalCluster.SingleTable;

			// Hash Cluster
			rbHash.Checked = LocalCluster.IsHash;
			rbIndex.Checked = !rbHash.Checked;

			// Runs after both radio pairs are set, because it reads rbHash and rbDefault and
			// writes HashKeys and Expression back to the cluster from the controls.
			UpdateVisibility();
			// The cluster type can be chosen only while the cluster has not been created.
			rbHash.Enabled = rbIndex.Enabled = LocalCluster.IsNotCreated;

			// If focus sits on the radio button that has just been unchecked, it moves to the
			// checked one of the pair.
			if (rbIndex.Checked && rbHash.Focused)
			{
				rbIndex.Focus();
			}
			else if (rbHash.Checked && rbIndex.Focused)
			{
				rbHash.Focus();
			}
		}

		public override Control CheckStartFocus(Control startFocus)
		{
			// For a new cluster, a start focus on the unchecked type radio is redirected to the
			// checked one, matching what LoadToControls does for a control that already has focus.
			if (LocalObject.IsNotCreated)
			{
				if (rbIndex.Checked && startFocus == rbHash)
					startFocus = rbIndex;
				else if (rbHash.Checked && startFocus == rbIndex)
					startFocus = rbHash;
			}

			return base.CheckStartFocus(startFocus);
		}

		/// <summary>
		/// Opens the index editor for the cluster's index. With onlyNew true and an index already
		/// present, the user is asked first, and declining throws OperationAbortedException.
		/// </summary>
		public void EditIndex(bool onlyNew)
		{
			OracleIndexEditorForm indexEditor = new OracleIndexEditorForm();
			DbIndex index = null;

			if (LocalCluster.Indexes.Count > 0)
			{
				if (onlyNew)
				{
					if (!ServiceManager.Messages.AskQuestion(this, OracleSR.ClusterContainsIndexQuestion))
					{
						throw new OperationAbortedException();
					}
				}

				// Only the first index is edited. If its column count differs from the cluster's,
				// editing stops with DbToolsException.
				index = LocalCluster.Indexes[0]; // We should check which columns have index
				if (LocalCluster.Columns.Count != index.Columns.Count)
				{
					throw new DbToolsException(OracleSR.ErrorCannotGetClusterInfo);
				}
			}
			else
			{
				// A fresh index is marked IsNotCreated and is attached to the cluster only if the
				// dialog returns OK.
				index = LocalCluster.CreateIndex();
				index.IsNotCreated = true;
			}

			indexEditor.Initialize(index);
			if (indexEditor.ShowDialog(this) == DialogResult.OK)
			{
				// The Count check keeps an existing index from being added a second time.
				if (LocalCluster.Indexes.Count == 0)
				{
					LocalCluster.Indexes.Add(index);
				}

				OnDbObjectChanged();
			}
		}

		private void UpdateVisibility()
		{
			// The hash group is usable only in hash mode and only for a cluster not yet created,
			// so chkSingleTable, the key count and the expression all share this rule.
			gbHash.Enabled = rbHash.Checked && LocalCluster.IsNotCreated;

			if (rbHash.Checked)
			{
				// Zero, such as the HashKeys of an index cluster, is raised to the spin edit's
				// minimum of 2 (0 + 2 = 2) before being written back.
				if (nuKeys.Value == 0)
					nuKeys.Value += 2;

				LocalCluster.HashKeys = (long)nuKeys.Value;
				LocalCluster.Expression = rbDefault.Checked ? string.Empty : edExpression.Text;
			}
			else if (rbIndex.Checked)
			{
				// Index mode clears the hash settings on the cluster: Expression becomes empty and
				// HashKeys becomes 0.
				LocalCluster.Expression = string.Empty;
				LocalCluster.HashKeys = 0;
			}

			// The index editor button works only in index mode.
			btIndex.Enabled = rbIndex.Checked;
			OnDbObjectChanged();
		}

		protected override void OnDbObjectChanged()
		{
			// Suppresses change notifications while the page is loading, so filling controls from
			// the cluster does not mark it changed.
			if (!loading)
				base.OnDbObjectChanged();
		}	

		#region Atualizar Local Cluster
		/// <summary>
		/// Converts the size box and unit into bytes, then stores it on the cluster and raises a
		/// change only when the byte count differs. Example: "3" with KBytes gives 3 * 1024 = 3072,
		/// and with MBytes gives 3 * 1048576 = 3145728.
		/// </summary>
		private void UpdateLocalCluster()
		{
			try
			{
				long size;
				// The regex mask on edSize allows only digits, so the text is empty or all digits.
				// Empty text means size 0.
				if (edSize.Text == string.Empty)
					size = 0;
				else
					size = Convert.ToInt64(edSize.Text);

				if (cbxSize.SelectedIndex == 1)
				{
					size *= 1024; // K
				}
				else if (cbxSize.SelectedIndex == 2)
				{
					size *= 1024 * 1024; // M
				}

				if (LocalCluster.Size != size)
				{
					LocalCluster.Size = size;
					OnDbObjectChanged();
				}
			}
			catch (Exception expt)
			{
				// Conversion errors, such as digits too long for Int64, are wrapped in
				// DbToolsException and reported, and the cluster's Size is left unchanged.
				ServiceManager.HandleException(this, new DbToolsException(expt.Message, expt));
			}
		}

		#endregion

		#region Inicializar
		private void InitializeComponents()
		{
			this.gbClusterType = new System.Windows.Forms.GroupBox();
			this.rbHash = new System.Windows.Forms.RadioButton();
			this.rbIndex = new System.Windows.Forms.RadioButton();
			this.btIndex = new System.Windows.Forms.Button();
			this.gbHash = new System.Windows.Forms.GroupBox();
			this.edExpression = new System.Windows.Forms.TextBox();
			this.rbExpression = new System.Windows.Forms.RadioButton();
			this.rbDefault = new System.Windows.Forms.RadioButton();
			this.lbHash = new System.Windows.Forms.Label();
			this.nuKeys = new DevExpress.XtraEditors.SpinEdit();
			this.chkSingleTable = new System.Windows.Forms.CheckBox();
			this.lbKeys = new System.Windows.Forms.Label();
			this.cbxSize = new System.Windows.Forms.ComboBox();
			this.edSize = new DevExpress.XtraEditors.TextEdit();
			this.lbSize = new System.Windows.Forms.Label();
			this.pnSize = new System.Windows.Forms.Panel();
			// Layout and DevExpress property initialization stay suspended until all controls are
			// configured, then resume at the end of this method.
			this.gbClusterType.SuspendLayout();
			this.gbHash.SuspendLayout();
			this.pnSize.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nuKeys.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// gbClusterType
			// 
			this.gbClusterType.Controls.Add(this.rbHash);
			this.gbClusterType.Controls.Add(this.rbIndex);
			this.gbClusterType.Controls.Add(this.gbHash);
			this.gbClusterType.Controls.Add(this.btIndex);
			this.gbClusterType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbClusterType.Location = new System.Drawing.Point(8, 18);
			this.gbClusterType.Name = "gbClusterType";
			this.gbClusterType.Size = new System.Drawing.Size(376, 208);
			this.gbClusterType.TabIndex = 0;
			this.gbClusterType.TabStop = false;
			// 
			// rbHash
			// 
			this.rbHash.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbHash.Location = new System.Drawing.Point(16, 49);
			this.rbHash.Name = "rbHash";
			this.rbHash.TabIndex = 2;
			this.rbHash.Size = new System.Drawing.Size(54, 16);
			// rbIndex has no handler of its own: both radios share gbClusterType, so checking
			// either one also toggles rbHash and raises this event.
			this.rbHash.CheckedChanged += new System.EventHandler(this.rbHashCheckChanged);
			// 
			// rbIndex
			// 
			this.rbIndex.Checked = true;
			this.rbIndex.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbIndex.Location = new System.Drawing.Point(16, 24);
			this.rbIndex.Name = "rbIndex";
			this.rbIndex.TabIndex = 0;
			this.rbIndex.TabStop = true;
			this.rbIndex.Size = new System.Drawing.Size(104, 16);
			// 
			// btIndex
			// 
			this.btIndex.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btIndex.Location = new System.Drawing.Point(127, 20);
			this.btIndex.Name = "btIndex";
			this.btIndex.TabIndex = 1;
			this.btIndex.TabStop = true;
			this.btIndex.Click += new System.EventHandler(this.btIndexClick);
			// 
			// gbHash
			// 
			this.gbHash.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbHash.Controls.Add(this.edExpression);
			this.gbHash.Controls.Add(this.rbExpression);
			this.gbHash.Controls.Add(this.rbDefault);
			this.gbHash.Controls.Add(this.lbHash);
			this.gbHash.Controls.Add(this.nuKeys);
			this.gbHash.Controls.Add(this.lbKeys);
			this.gbHash.Controls.Add(this.chkSingleTable);
			this.gbHash.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbHash.Location = new System.Drawing.Point(8, 50);
			this.gbHash.Name = "gbHash";
			this.gbHash.Size = new System.Drawing.Size(360, 143);
			this.gbHash.TabIndex = 2;
			this.gbHash.TabStop = false;
			this.gbHash.Enabled = false;
			// 
			// edExpression
			// 
			this.edExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			// Starts disabled because rbDefault starts checked, and rbDefaultCheckChanged toggles
			// it later.
			this.edExpression.Enabled = false;
			this.edExpression.Location = new System.Drawing.Point(120, 108);
			this.edExpression.Name = "edExpression";
			this.edExpression.Size = new System.Drawing.Size(232, 21);
			this.edExpression.TabIndex = 6;
			this.edExpression.Text = "";
			this.edExpression.LostFocus += new System.EventHandler(this.edExpressionLostFocus);
			// 
			// rbExpression
			// 
			this.rbExpression.Location = new System.Drawing.Point(32, 112);
			this.rbExpression.Name = "rbExpression";
			this.rbExpression.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbExpression.TabIndex = 5;
			this.rbExpression.Size = new System.Drawing.Size(112, 16);
			// 
			// rbDefault
			// 
			this.rbDefault.Checked = true;
			this.rbDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbDefault.Location = new System.Drawing.Point(32, 88);
			this.rbDefault.Name = "rbDefault";
			this.rbDefault.TabIndex = 4;
			this.rbDefault.TabStop = true;
			this.rbDefault.Size = new System.Drawing.Size(150, 16);
			// rbDefault and rbExpression share gbHash, so one handler on rbDefault sees every
			// switch between the two.
			this.rbDefault.CheckedChanged += new System.EventHandler(this.rbDefaultCheckChanged);
			// 
			// lbHash
			// 
			this.lbHash.Location = new System.Drawing.Point(24, 64);
			this.lbHash.Name = "lbHash";
			this.lbHash.TabIndex = 3;
			this.lbHash.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbHash.Size = new System.Drawing.Size(88, 16);
			// 
			// nuKeys
			// 
			this.nuKeys.Location = new System.Drawing.Point(120, 30);
			this.nuKeys.Name = "nuKeys";
			this.nuKeys.Size = new System.Drawing.Size(70, 21);
			this.nuKeys.TabIndex = 1;
			this.nuKeys.Value = new decimal(2);
			this.nuKeys.ValueChanged += new System.EventHandler(this.nuKeysValueChanged);
			this.nuKeys.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.nuKeys.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																										   new DevExpress.XtraEditors.Controls.EditorButton()});
			this.nuKeys.Properties.EditMask = "N00";
			// The minimum of 2 is why UpdateVisibility raises a zero key count. MaxValue is
			// long.MaxValue so the cast to long in the handlers always fits.
			this.nuKeys.Properties.MinValue = 2;
			this.nuKeys.Properties.MaxValue = long.MaxValue;
			this.nuKeys.Properties.IsFloatValue = false;
			this.nuKeys.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.nuKeys.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.nuKeys.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			// 
			// chkSingleTable
			// 
			this.chkSingleTable.Location = new System.Drawing.Point(212, 32);
			this.chkSingleTable.Name = "chkSingleTable";
			this.chkSingleTable.Checked = false;
			this.chkSingleTable.TabIndex = 2;
			this.chkSingleTable.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSingleTable.Size = new System.Drawing.Size(120, 16);
			this.chkSingleTable.CheckedChanged += new System.EventHandler(this.chkSingleTableCheckedChanged);
			// 
			// lbKeys
			// 
			this.lbKeys.Location = new System.Drawing.Point(24, 32);
			this.lbKeys.Name = "lbKeys";
			this.lbKeys.TabIndex = 0;
			this.lbKeys.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbKeys.Size = new System.Drawing.Size(88, 16);
			// 
			// cbxSize
			// 
			this.cbxSize.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.cbxSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxSize.Location = new System.Drawing.Point(292, 0);
			this.cbxSize.Name = "cbxSize";
			this.cbxSize.Size = new System.Drawing.Size(76, 21);
			this.cbxSize.TabIndex = 2;
			this.cbxSize.SelectedIndexChanged += new System.EventHandler(this.cbxSizeSelectedIndexChanged);
			// 
			// edSize
			// 
			this.edSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.edSize.Location = new System.Drawing.Point(36, 0);
			this.edSize.Name = "edSize";
			this.edSize.TabIndex = 1;
			this.edSize.Text = "";
			// Regex mask of zero or more digits, so the box accepts no sign, separator or decimal
			// point.
			this.edSize.Properties.Mask.EditMask = "\\d{0,}";
			this.edSize.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.edSize.Properties.Mask.ShowPlaceHolders = false;
			this.edSize.Size = new System.Drawing.Size(238, 21);
			this.edSize.LostFocus += new System.EventHandler(this.edSizeLostFocus);
			this.edSize.TextChanged += new System.EventHandler(this.edSizeTextChanged);
			// 
			// lbSize
			// 
			this.lbSize.Location = new System.Drawing.Point(0, 2);
			this.lbSize.Name = "lbSize";
			this.lbSize.TabIndex = 0;
			this.lbSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSize.Size = new System.Drawing.Size(56, 16);
			// 
			// pnSize
			// 
			this.pnSize.Location = new System.Drawing.Point(16, 256);
			this.pnSize.Name = "pnSize";
			this.pnSize.Size = new System.Drawing.Size(376, 26);
			this.pnSize.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.pnSize.Controls.Add(this.cbxSize);
			this.pnSize.Controls.Add(this.edSize);
			this.pnSize.Controls.Add(this.lbSize);
			this.pnSize.TabIndex = 1;
			// 
			// OracleClusterOptionsEditorPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.gbClusterType, this.pnSize});
			this.Location = new System.Drawing.Point(1, 30);
			this.Name = "OracleClusterOptionsEditorPage";
			this.pnSize.ResumeLayout(false);
			this.gbClusterType.ResumeLayout(false);
			this.gbHash.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nuKeys.Properties)).EndInit();
			this.AutoScroll = true;
			this.ResumeLayout(false);
		}

		private void InitializeLocalComponents()
		{
			// Sets the control captions from resources, separately from the designer layout.
			this.gbClusterType.Text = OracleObjectEditorsRes.OracleClusterOptionsEditorPage_gbClusterTypeText;
			this.rbHash.Text = OracleObjectEditorsRes.OracleClusterOptionsEditorPage_rbHashText;
			this.rbIndex.Text = OracleObjectEditorsRes.OracleClusterOptionsEditorPage_rbIndexText;
			this.btIndex.Text = OracleObjectEditorsRes.OracleClusterOptionsEditorPage_btIndexText;
			this.rbExpression.Text = OracleObjectEditorsRes.OracleClusterOptionsEditorPage_rbExpressionText;
			this.rbDefault.Text = OracleObjectEditorsRes.OracleClusterOptionsEditorPage_rbDefaultText;
			this.lbHash.Text = OracleObjectEditorsRes.OracleClusterOptionsEditorPage_lbHashText;
			this.lbKeys.Text = OracleObjectEditorsRes.OracleClusterOptionsEditorPage_lbKeysText;
			this.chkSingleTable.Text = OracleObjectEditorsRes.OracleClusterOptionsEditorPage_chkSingleTableText;
			this.lbSize.Text = OracleObjectEditorsRes.OracleClusterOptionsEditorPage_lbSizeText;
		}
		#endregion

		#region Control Events

		private void rbHashCheckChanged(object sender, EventArgs e)
		{
			// Only hash mode is handled here: switching to index mode unchecks rbHash, and the
			// same event covers both directions.
			if (!loading)
				UpdateVisibility();
		}

		private void rbDefaultCheckChanged(object sender, EventArgs e)
		{
			if (loading)
				return;

			if (rbDefault.Checked)
			{
				// Choosing the default hash clears the stored expression but keeps the text in the
				// box, so switching back to the expression option restores it.
				LocalCluster.Expression = string.Empty;
				edExpression.Enabled = false;
			}
			else
			{
				edExpression.Enabled = true;
				LocalCluster.Expression = edExpression.Text;
			}

			OnDbObjectChanged();
		}

		private void edSizeLostFocus(object sender, EventArgs e)
		{
			// The size is committed when the box loses focus, since typing only raises change
			// notifications. This handler has no loading check, but UpdateLocalCluster writes only
			// when the byte count differs.
			UpdateLocalCluster();
		}

		private void nuKeysValueChanged(object sender, EventArgs e)
		{
			if (!loading)
				LocalCluster.HashKeys = (long)nuKeys.Value;
			OnDbObjectChanged();
		}

		private void edExpressionLostFocus(object sender, EventArgs e)
		{
			// Commits the expression only when it differs, so leaving the box unedited raises no
			// change.
			if (LocalCluster.Expression != edExpression.Text)
			{
				LocalCluster.Expression = edExpression.Text;
				OnDbObjectChanged();
			}
		}

		private void edSizeTextChanged(object sender, EventArgs e)
		{
			// Marks the object changed on every keystroke, while the cluster's Size itself is
			// updated only on lost focus or a unit change.
			OnDbObjectChanged();
		}

		private void chkSingleTableCheckedChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				LocalCluster.SingleTable = chkSingleTable.Checked;
				OnDbObjectChanged();
			}
		}

		private void btIndexClick(object sender, EventArgs e)
		{
			// Passing false skips the question about an existing index, so the button opens that
			// index for editing directly.
			EditIndex(false);
		}

		private void cbxSizeSelectedIndexChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				// A new unit rescales the typed number at once. Example: "2" switched to KBytes
				// stores 2048 bytes.
				UpdateLocalCluster();
			}
		}

		#endregion
	}
}
