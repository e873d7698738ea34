/*
 * Provides an editor page for an Oracle cluster, covering the cluster type (index or hash), the
 * number of hash keys, the hash expression, the single-table flag and the cluster size with a
 * unit. LoadToControls copies the cluster into the controls while the inherited loading flag is
 * set, so the event handlers return early or their change notifications are dropped. After
 * loading, each handler writes its control's value back to the cluster and raises
 * OnDbObjectChanged. SetClusterType keeps the hash keys and expression consistent with the
 * selected type. The typed size is turned into bytes by UpdateSize, and the index button opens an
 * index editor dialog.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;

#region ClusterOptionsPage

  internal class ClusterOptionsPage : EditorPage
  {
    public ClusterOptionsPage(DbObjectEditor editor) : base(editor) 
		{ 
      InitializeComponent();
			InitializeControls();
      // The order of these units matters because LoadToControls and UpdateSize treat index 0 as
      // bytes, 1 as kilobytes and 2 as megabytes.
      this.cbxSize.Items.AddRange(new object[]
        {
          GlossaryRes.UnitsBytes,
          GlossaryRes.UnitsKBytes,
          GlossaryRes.UnitsMBytes,
        });
      // The editor style is applied only at run time, not in the designer.
      if (!ServiceManager.DesignMode)
        WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
		}

    private OracleCluster LocalCluster
    {
      get { return (OracleCluster)LocalObject; }
    }

    public override string Id
    {
      get { return "ClusterOptions"; }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && ( this.components != null ))
        this.components.Dispose();
      base.Dispose(disposing);
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // The null check covers resizes raised before InitializeComponent has created the group box.
      if (this.gbClusterType != null)
      {
        // The width grows with the editor. For example, an editor 800 wide gives 800 / 2.62 * 1.62
        // ≈ 494, and any result under 350 is raised to 350.
        int width = (int)(((Control)this.editor).Width / 2.62 * 1.62);
        if (width < 350)
          width = 350;
        this.pnSize.Width = this.gbClusterType.Width = width;
      }
    }

    #region Designer code
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label lbSize;
    private DevExpress.XtraEditors.TextEdit edSize;
    private System.Windows.Forms.ComboBox cbxSize;
    private System.Windows.Forms.GroupBox gbClusterType;
    private System.Windows.Forms.RadioButton rbHash;
    private System.Windows.Forms.Button btIndex;
    private System.Windows.Forms.RadioButton rbIndex;
    private System.Windows.Forms.GroupBox gbHash;
    private System.Windows.Forms.Label lbHash;
    private DevExpress.XtraEditors.SpinEdit nuKeys;
    private System.Windows.Forms.RadioButton rbDefault;
    private System.Windows.Forms.RadioButton rbExpression;
    private System.Windows.Forms.TextBox edExpression;
    private System.Windows.Forms.Label lbKeys;
    private System.Windows.Forms.Panel pnSize;
    private System.Windows.Forms.CheckBox chkSingleTable;

    private void InitializeComponent()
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
      this.pnSize = new System.Windows.Forms.Panel();
      this.cbxSize = new System.Windows.Forms.ComboBox();
      this.edSize = new DevExpress.XtraEditors.TextEdit();
      this.lbSize = new System.Windows.Forms.Label();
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
      this.rbHash.Location = new System.Drawing.Point(16, 49);
      this.rbHash.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbHash.Name = "rbHash";
      this.rbHash.Size = new System.Drawing.Size(54, 16);
      this.rbHash.TabIndex = 2;
      this.rbHash.CheckedChanged += new System.EventHandler(ClusterTypeChanged);
      // 
      // rbIndex
      // 
      this.rbIndex.Checked = true;
      this.rbIndex.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbIndex.Location = new System.Drawing.Point(16, 24);
      this.rbIndex.Name = "rbIndex";
      this.rbIndex.Size = new System.Drawing.Size(104, 16);
      this.rbIndex.TabIndex = 0;
      this.rbIndex.TabStop = true;
      // 
      // btIndex
      // 
      this.btIndex.Name = "btIndex";
      this.btIndex.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btIndex.TabIndex = 1;
      this.btIndex.Location = new System.Drawing.Point(127, 20);
      this.btIndex.TabStop = true;
      this.btIndex.Click += new EventHandler(ShowIndexPage);
      // 
      // gbHash
      // 
      this.gbHash.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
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
      this.edExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.edExpression.Enabled = false;
      this.edExpression.Location = new System.Drawing.Point(120, 108);
      this.edExpression.Name = "edExpression";
      this.edExpression.Size = new System.Drawing.Size(232, 21);
      this.edExpression.TabIndex = 6;
      this.edExpression.Text = "";
      this.edExpression.LostFocus += new EventHandler(edExpression_LostFocus);
      // 
      // rbExpression
      // 
      this.rbExpression.Location = new System.Drawing.Point(32, 112);
      this.rbExpression.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbExpression.Name = "rbExpression";
      this.rbExpression.Size = new System.Drawing.Size(112, 16);
      this.rbExpression.TabIndex = 5;
      // 
      // rbDefault
      // 
      this.rbDefault.Checked = true;
      this.rbDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbDefault.Location = new System.Drawing.Point(32, 88);
      this.rbDefault.Name = "rbDefault";
      this.rbDefault.Size = new System.Drawing.Size(150, 16);
      this.rbDefault.TabIndex = 4;
      this.rbDefault.TabStop = true;
      this.rbDefault.CheckedChanged += new EventHandler(ExpressionTypeChanged);
      // 
      // lbHash
      // 
      this.lbHash.Location = new System.Drawing.Point(24, 64);
      this.lbHash.Name = "lbHash";
      this.lbHash.Size = new System.Drawing.Size(88, 16);
      this.lbHash.TabIndex = 3;
      this.lbHash.FlatStyle = System.Windows.Forms.FlatStyle.System;
      // 
      // chkSingleTable
      // 
      this.chkSingleTable.Name = "chkSingleTable";
      this.chkSingleTable.Location = new System.Drawing.Point(212, 32);
      this.chkSingleTable.Checked = false;
      this.chkSingleTable.TabIndex = 2;
      this.chkSingleTable.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkSingleTable.Size = new System.Drawing.Size(120, 16);
      this.chkSingleTable.CheckedChanged += new EventHandler(SingleTableChanged);
      // 
      // nuKeys
      // 
      this.nuKeys.Location = new System.Drawing.Point(120, 30);
      this.nuKeys.Name = "nuKeys";
      this.nuKeys.Size = new System.Drawing.Size(70, 21);
      this.nuKeys.TabIndex = 1;
      this.nuKeys.Value = new decimal(2);
      this.nuKeys.ValueChanged += new EventHandler(nuKeys_ValueChanged);
      this.nuKeys.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.nuKeys.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
      this.nuKeys.Properties.EditMask = "N00";
      this.nuKeys.Properties.MinValue = new decimal(2);
      this.nuKeys.Properties.MaxValue = new decimal(0x7fffffffffffffff);
      this.nuKeys.Properties.IsFloatValue = false;
      this.nuKeys.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.nuKeys.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.nuKeys.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      // 
      // lbKeys
      // 
      this.lbKeys.Location = new System.Drawing.Point(24, 32);
      this.lbKeys.Name = "lbKeys";
      this.lbKeys.Size = new System.Drawing.Size(88, 16);
      this.lbKeys.TabIndex = 0;
      this.lbKeys.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
      // cbxSize
      // 
      this.cbxSize.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.cbxSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbxSize.Location = new System.Drawing.Point(292, 0);
      this.cbxSize.Name = "cbxSize";
      this.cbxSize.Size = new System.Drawing.Size(76, 21);
      this.cbxSize.TabIndex = 2;
      this.cbxSize.SelectedIndexChanged += new EventHandler(SizeKindChanged);
      // 
      // edSize
      // 
      this.edSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.edSize.Location = new System.Drawing.Point(36, 0);
      this.edSize.Name = "edSize";
      this.edSize.TabIndex = 1;
      this.edSize.Text = "";
      this.edSize.Properties.Mask.EditMask = "\\d{0,}";
      this.edSize.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edSize.Properties.Mask.ShowPlaceHolders = false;
      this.edSize.Size = new System.Drawing.Size(238, 21);
      this.edSize.LostFocus += new EventHandler(edSize_LostFocus);
      this.edSize.TextChanged += new EventHandler(Value_Modified);
      // 
      // lbSize
      // 
      this.lbSize.Location = new System.Drawing.Point(0, 2);
      this.lbSize.Name = "lbSize";
      this.lbSize.Size = new System.Drawing.Size(56, 16);
      this.lbSize.TabIndex = 0;
      this.lbSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
      // 
      // OracleClusterOptionsEditorPage
      // 
      this.Controls.Add(this.gbClusterType);
      this.Controls.Add(this.pnSize);
      this.Location = new System.Drawing.Point(1, 30);
      this.Name = "OracleClusterOptionsEditorPage";
      this.pnSize.ResumeLayout(false);
      this.gbClusterType.ResumeLayout(false);
      this.gbHash.ResumeLayout(false);
      this.AutoScroll = true;
      ((System.ComponentModel.ISupportInitialize)(this.nuKeys.Properties)).EndInit();
      this.ResumeLayout(false);

		}
    #endregion

    private void InitializeControls()
    {
      this.btIndex.Text = ResourceStrings.ClusterOptionsPageIndexButton();
      this.chkSingleTable.Text = ResourceStrings.ClusterOptionsPageSingleTableCheck();
      this.gbClusterType.Text = ResourceStrings.ClusterOptionsPageClusterTypeGroup();
      this.rbHash.Text = ResourceStrings.ClusterOptionsPageHashRadio();
      this.rbIndex.Text = ResourceStrings.ClusterOptionsPageIndexRadio();
      this.rbExpression.Text = ResourceStrings.ClusterOptionsPageExpressionRadio(); 
      this.rbDefault.Text = ResourceStrings.ClusterOptionsPageDefaultRadio();
      this.lbHash.Text = ResourceStrings.ClusterOptionsPageHashLabel();
      this.lbKeys.Text = ResourceStrings.ClusterOptionsPageKeysLabel();
      this.lbSize.Text = ResourceStrings.ClusterOptionsPageSizeLabel();
    }

    /// <summary>
    /// Only rbHash is wired to this handler, which still sees both choices because checking rbIndex
    /// unchecks rbHash.
    /// </summary>
    private void ClusterTypeChanged(object sender, System.EventArgs e)
    {
      if (loading) return;
      this.SetClusterType();
    }

    private void ExpressionTypeChanged(object sender, System.EventArgs e)
    {
      if (loading) return;
      // Only rbDefault is wired here, and it sees both choices for the same reason. The default
      // choice clears the stored expression, while the expression choice stores the box's current
      // text.
      if (rbDefault.Checked)
      {
        this.LocalCluster.Expression = string.Empty;
        this.edExpression.Enabled = false;
      }
      else
      {
        this.edExpression.Enabled = true;
        this.LocalCluster.Expression = edExpression.Text;
      }
      this.OnDbObjectChanged();

    }

    /// <summary>
    /// The size is committed when the box loses focus; typing alone only raises a change
    /// notification through Value_Modified.
    /// </summary>
    private void edSize_LostFocus(object sender, EventArgs e)
    {
      this.UpdateSize();
    }

    private void nuKeys_ValueChanged(object sender, EventArgs e)
    {
      // While loading, the cluster keeps its HashKeys, and the notification below is dropped by
      // the OnDbObjectChanged override.
      if (!loading)
        LocalCluster.HashKeys = (long)nuKeys.Value;
      this.OnDbObjectChanged();
    }

    private void edExpression_LostFocus(object sender, EventArgs e)
    {
      // The cluster is written, and a change is reported, only when the text differs from the
      // stored expression.
      if (this.LocalCluster.Expression != this.edExpression.Text)
      {
        this.LocalCluster.Expression = this.edExpression.Text;
        this.OnDbObjectChanged();
      }
    }

    private void Value_Modified(object sender, EventArgs e)
    {
      this.OnDbObjectChanged();
    }

    private void SingleTableChanged(object sender, EventArgs e)
    {
      if (loading) return;
      this.LocalCluster.SingleTable = this.chkSingleTable.Checked;
      this.OnDbObjectChanged();
    }

    private void ShowIndexPage(object sender, EventArgs e)
    {
      this.ShowIndexEditor(false);
    }

    public override void LoadToControls(DbObject dbObject)
    {
      base.LoadToControls(dbObject);

      // A cluster that has not been created shows an empty size in bytes.
      this.cbxSize.SelectedIndex = 0;
      if (this.LocalCluster.IsNotCreated)
      {
        this.edSize.Text = string.Empty;
        this.cbxSize.SelectedIndex = 0;
      } 
      else 
      {
        long nSize = this.LocalCluster.Size;
        string str = string.Empty;
        // GetDimension adjusts nSize and str by reference. A suffix of "K" or "M" selects the
        // matching unit, and anything else selects bytes.
        this.LocalCluster.StorageOptions.GetDimension(ref nSize, ref str);
        this.edSize.Text = (nSize == 0) ? 
          string.Empty : nSize.ToString();
        if (str == "K")
          this.cbxSize.SelectedIndex = 1;
        else if (str == "M")
          this.cbxSize.SelectedIndex = 2;
        else
          this.cbxSize.SelectedIndex = 0;
      }
  
      // The size can be edited for new clusters and for existing index clusters, but not for
      // existing hash clusters.
      this.pnSize.Enabled = this.LocalCluster.IsNotCreated || !this.LocalCluster.IsHash;

      this.nuKeys.Value = this.LocalCluster.HashKeys;
      this.rbExpression.Checked = this.LocalCluster.Expression != string.Empty;
      this.edExpression.Text = this.LocalCluster.Expression;
      this.rbDefault.Checked = !this.rbExpression.Checked;
      this.edExpression.Text = this.LocalCluster.Expression;
      this.chkSingleTable.Checked = this.LocalCluster.SingleTable;
      this.rbHash.Checked = this.LocalCluster.IsHash;
      this.rbIndex.Checked = !this.rbHash.Checked;
      // This call is explicit because the radio handlers return early while loading. It also
      // rewrites HashKeys and Expression on the cluster to match the radios.
      SetClusterType();
      // The cluster type can only be chosen before the cluster is created.
      this.rbHash.Enabled =
        this.rbIndex.Enabled = this.LocalCluster.IsNotCreated;
      // If one of the type radios holds focus, focus moves to whichever radio is checked.
      if (this.rbIndex.Checked && this.rbHash.Focused)
        this.rbIndex.Focus();
      else if (this.rbHash.Checked && this.rbIndex.Focused)
        this.rbHash.Focus();
    }
    public override System.Windows.Forms.Control CheckStartFocus(System.Windows.Forms.Control startFocus)
    {
      // For a new object, a start focus on the unchecked type radio is redirected to the checked
      // one.
      if (this.LocalObject.IsNotCreated)
      {
        if (this.rbIndex.Checked && startFocus == this.rbHash)
          startFocus = this.rbIndex;
        else if (this.rbHash.Checked && startFocus == this.rbIndex)
          startFocus = this.rbHash;

      }
      return base.CheckStartFocus(startFocus);
    }

    /// <summary>
    /// With ask set, replacing an existing index needs confirmation, and declining throws
    /// OperationAbortedException. An existing index must have as many columns as the cluster,
    /// otherwise a DbToolsException is thrown. A new index is added to the cluster only if the
    /// dialog returns OK.
    /// </summary>
    public void ShowIndexEditor(bool ask)
    {
      OracleIndexEditorForm editor = new OracleIndexEditorForm();
      DbIndex index = null;
      if (this.LocalCluster.Indexes.Count > 0)
      {
        if (ask && !ServiceManager.Messages.AskQuestion(this, 
          EditorMessages.ExistIndexAsClusterQuestion()))
          throw new OperationAbortedException();
        index = this.LocalCluster.Indexes[0];
        if (this.LocalCluster.Columns.Count != index.Columns.Count)
          throw new DbToolsException(
            EditorMessages.ClusterIndexDefinitionError());
      } 
      else
      {
        index = this.LocalCluster.CreateIndex();
        index.IsNotCreated = true;
      }
      editor.Initialize(index);
      if (editor.ShowDialog(this) == DialogResult.OK)
      {
        // An existing index was edited in place, so only a newly created one needs adding.
        if (this.LocalCluster.Indexes.Count == 0)
          this.LocalCluster.Indexes.Add(index);
        this.OnDbObjectChanged();
      }
    }

    private void SetClusterType()
    {
      this.gbHash.Enabled = this.rbHash.Checked
        && this.LocalObject.IsNotCreated;
      if (rbHash.Checked)
      {
        // An index cluster stores 0 keys, so switching to hash raises 0 to 2, which is the spin
        // editor's minimum.
        if (this.nuKeys.Value == 0)
        {
          this.nuKeys.Value += 2;
        }
        LocalCluster.HashKeys = (long)this.nuKeys.Value;
        this.LocalCluster.Expression = this.rbDefault.Checked ? string.Empty : edExpression.Text;
      } 
      else if (this.rbIndex.Checked)
      {
        // An index cluster keeps no hash expression and no hash keys.
        this.LocalCluster.Expression = string.Empty;
        this.LocalCluster.HashKeys = 0;
      }
      this.btIndex.Enabled = this.rbIndex.Checked;
      this.OnDbObjectChanged();
    }

		protected override void OnDbObjectChanged()
		{
			// Notifications raised while the controls are being filled are dropped.
			if (!this.loading)
				base.OnDbObjectChanged();
		}

    private void SizeKindChanged(object sender, EventArgs e)
    {
      if (this.loading) return;
      this.UpdateSize();
    }

    private void UpdateSize()
    {
      try
      {
        // Examples: "5" with kilobytes gives 5 * 1024 = 5120, "5" with megabytes gives 5 * 1048576
        // = 5242880, and empty text gives 0. If Convert fails, the exception is reported through
        // HandleException and the cluster size stays unchanged.
        long nSize = (this.edSize.Text == string.Empty ? 0 : Convert.ToInt64(this.edSize.Text));
        if (this.cbxSize.SelectedIndex == 1)
          nSize *= 1024;
        else if (this.cbxSize.SelectedIndex == 2)
          nSize *= (1024 * 1024);
        // Reporting only a real change keeps repeated lost-focus events from marking the object as
        // changed.
        if (this.LocalCluster.Size != nSize)
        {
          this.LocalCluster.Size = nSize;
          OnDbObjectChanged();
        }
      }
      catch (Exception ex)
      {
        ServiceManager.HandleException(this, new DbToolsException(ex.Message, ex));
      }
    }
  }
#endregion
