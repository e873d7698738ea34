/*
 * Provides the Oracle sequence tab of a database object editor: it builds controls for the initial
 * value, increment, min/max bounds, cache mode and cycle/order flags, fills them from the sequence
 * held by the base editor, and writes user edits back to that sequence. TextChanged and
 * CheckedChanged handlers flag the document as modified, while the Validated handlers parse the
 * text and assign it to LocalSequence. Handlers that check `loading` skip writing back while it is
 * set. A blank min or max box stands for a default bound that depends on the sign of the
 * increment, and both SetSequenceValues and edMaxMinValue_Validated rely on the same four default
 * values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Summary description for SequenceEditor.
	/// </summary>

	//**********************************************************
	// OracleSequenceEditor
	//--------------------------------------------------------																
  internal class OracleSequenceEditor : DbObjectEditor
  {
    /// <summary>
    /// Lower bound in pixels for the layout width that OnResize derives from the name editor.
    /// </summary>
    public const int MinWidth = 450;
    #region Designer generated code
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    GroupBox gbValues;
    Label lbMaxValue;
    TextEdit edMaxValue;
    Label lbMinValue;
    Label lbIncrement;
    TextEdit edMinValue;
    TextEdit edIncrement;
    Label lbInitialValue;
    TextEdit edInitialValue;
    GroupBox gbCache;
    RadioButton rbSize;
    RadioButton rbNoCache;
    RadioButton rbDefault;
    TextEdit edSize;
    Label lbSize;
    GroupBox gbOptions;
    CheckBox chkOrder;
    CheckBox chkCycle;
    Panel pnlOptions;

    /// <summary>
    /// Set the localized text to the controls
    /// </summary>
    private void InitializeControlsText()
    {
      edSize.Text = OracleObjectEditorsRes.OracleSequenceEditor_edSizeText;
      gbValues.Text = OracleObjectEditorsRes.OracleSequenceEditor_gbValuesText;
      lbMaxValue.Text = OracleObjectEditorsRes.OracleSequenceEditor_lbMaxValueText;
      lbMinValue.Text = OracleObjectEditorsRes.OracleSequenceEditor_lbMinValueText;
      lbIncrement.Text = OracleObjectEditorsRes.OracleSequenceEditor_lbIncrementText;
      lbInitialValue.Text = OracleObjectEditorsRes.OracleSequenceEditor_lbInitialValueText;
      gbCache.Text = OracleObjectEditorsRes.OracleSequenceEditor_gbCacheText;
      lbSize.Text = OracleObjectEditorsRes.OracleSequenceEditor_lbSizeText;
      rbSize.Text = OracleObjectEditorsRes.OracleSequenceEditor_rbSizeText;
      rbNoCache.Text = OracleObjectEditorsRes.OracleSequenceEditor_rbNoCacheText;
      rbDefault.Text = OracleObjectEditorsRes.OracleSequenceEditor_rbDefaultText;
      gbOptions.Text = OracleObjectEditorsRes.OracleSequenceEditor_gbOptionsText;
      chkOrder.Text = OracleObjectEditorsRes.OracleSequenceEditor_chkOrderText;
      chkCycle.Text = OracleObjectEditorsRes.OracleSequenceEditor_chkCycleText;
    }

    /// <summary>
    /// The RegEx masks allow an optional minus sign and up to 28 digits, with 27 for the min value.
    /// The increment must start with a nonzero digit, and the cache size takes no sign. The
    /// controls are added to tpGeneral and tabControl, which belong to the base editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.gbValues = new System.Windows.Forms.GroupBox();
      this.edMaxValue = new DevExpress.XtraEditors.TextEdit();
      this.lbMaxValue = new System.Windows.Forms.Label();
      this.edMinValue = new DevExpress.XtraEditors.TextEdit();
      this.lbMinValue = new System.Windows.Forms.Label();
      this.edIncrement = new DevExpress.XtraEditors.TextEdit();
      this.lbIncrement = new System.Windows.Forms.Label();
      this.edInitialValue = new DevExpress.XtraEditors.TextEdit();
      this.lbInitialValue = new System.Windows.Forms.Label();
      this.gbCache = new System.Windows.Forms.GroupBox();
      this.lbSize = new System.Windows.Forms.Label();
      this.edSize = new DevExpress.XtraEditors.TextEdit();
      this.rbSize = new System.Windows.Forms.RadioButton();
      this.rbNoCache = new System.Windows.Forms.RadioButton();
      this.rbDefault = new System.Windows.Forms.RadioButton();
      this.gbOptions = new System.Windows.Forms.GroupBox();
      this.chkOrder = new System.Windows.Forms.CheckBox();
      this.chkCycle = new System.Windows.Forms.CheckBox();
      this.pnlOptions = new System.Windows.Forms.Panel();
      this.tabControl.BeginInit();
      this.tpGeneral.SuspendLayout();
      this.gbValues.SuspendLayout();
      this.gbCache.SuspendLayout();
      this.gbOptions.SuspendLayout();
      this.pnlOptions.SuspendLayout();
      this.SuspendLayout();
      // 
      // tpGeneral
      // 
      this.tpGeneral.Controls.Add(this.gbValues);
      this.tpGeneral.Controls.Add(this.pnlOptions);
      // 
      // gbValues
      // 
      this.gbValues.Controls.Add(this.edMaxValue);
      this.gbValues.Controls.Add(this.lbMaxValue);
      this.gbValues.Controls.Add(this.edMinValue);
      this.gbValues.Controls.Add(this.lbMinValue);
      this.gbValues.Controls.Add(this.edIncrement);
      this.gbValues.Controls.Add(this.lbIncrement);
      this.gbValues.Controls.Add(this.edInitialValue);
      this.gbValues.Controls.Add(this.lbInitialValue);
      this.gbValues.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.gbValues.Location = new System.Drawing.Point(8, 68);
      this.gbValues.Name = "gbValues";
      this.gbValues.Size = new System.Drawing.Size(384, 84);
      this.gbValues.TabIndex = 4;
      this.gbValues.TabStop = false;
      // 
      // edMaxValue
      // 
      this.edMaxValue.Location = new System.Drawing.Point(272, 48);
      this.edMaxValue.Name = "edMaxValue";
      this.edMaxValue.TabIndex = 7;
      this.edMaxValue.Text = "";
      this.edMaxValue.Properties.Mask.EditMask = "-{0,1}\\d{0,28}";
      this.edMaxValue.Properties.Mask.ShowPlaceHolders = false;
      this.edMaxValue.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edMaxValue.Validated += new EventHandler(edMaxMinValue_Validated);
      this.edMaxValue.TextChanged += new EventHandler(edValues_TextChanged);
      // 
      // lbMaxValue
      // 
      this.lbMaxValue.AutoSize = true;
      this.lbMaxValue.Location = new System.Drawing.Point(208, 52);
      this.lbMaxValue.Name = "lbMaxValue";
      this.lbMaxValue.Size = new System.Drawing.Size(56, 14);
      this.lbMaxValue.TabIndex = 6;
      // 
      // edMinValue
      // 
      this.edMinValue.Location = new System.Drawing.Point(272, 20);
      this.edMinValue.Name = "edMinValue";
      this.edMinValue.TabIndex = 5;
      this.edMinValue.Text = "";
      this.edMinValue.Properties.Mask.EditMask = "-{0,1}\\d{0,27}";
      this.edMinValue.Properties.Mask.ShowPlaceHolders = false;
      this.edMinValue.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edMinValue.Validated += new EventHandler(edMaxMinValue_Validated);
      this.edMinValue.TextChanged += new EventHandler(edValues_TextChanged);
      // 
      // lbMinValue
      // 
      this.lbMinValue.AutoSize = true;
      this.lbMinValue.Location = new System.Drawing.Point(208, 24);
      this.lbMinValue.Name = "lbMinValue";
      this.lbMinValue.Size = new System.Drawing.Size(54, 14);
      this.lbMinValue.TabIndex = 4;
      // 
      // edIncrement
      // 
      this.edIncrement.Location = new System.Drawing.Point(80, 48);
      this.edIncrement.Name = "edIncrement";
      this.edIncrement.TabIndex = 3;
      this.edIncrement.Text = "";
      this.edIncrement.Properties.Mask.EditMask = "-{0,1}[1-9]\\d{0,28}";
      this.edIncrement.Properties.Mask.ShowPlaceHolders = false;
      this.edIncrement.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edIncrement.Validated += new EventHandler(edIncrement_Validated);
      this.edIncrement.TextChanged += new EventHandler(edValues_TextChanged);
      // 
      // lbIncrement
      // 
      this.lbIncrement.AutoSize = true;
      this.lbIncrement.Location = new System.Drawing.Point(8, 52);
      this.lbIncrement.Name = "lbIncrement";
      this.lbIncrement.Size = new System.Drawing.Size(60, 14);
      this.lbIncrement.TabIndex = 2;
      // 
      // edInitialValue
      // 
      this.edInitialValue.Location = new System.Drawing.Point(80, 20);
      this.edInitialValue.Name = "edInitialValue";
      this.edInitialValue.TabIndex = 1;
      this.edInitialValue.Text = "";
      this.edInitialValue.Properties.Mask.EditMask = "-{0,1}\\d{0,28}";
      this.edInitialValue.Properties.Mask.ShowPlaceHolders = false;
      this.edInitialValue.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edInitialValue.Validated += new EventHandler(edInitialValue_Validated);
      this.edInitialValue.TextChanged += new EventHandler(edValues_TextChanged);
      // 
      // lbInitialValue
      // 
      this.lbInitialValue.AutoSize = true;
      this.lbInitialValue.Location = new System.Drawing.Point(8, 24);
      this.lbInitialValue.Name = "lbInitialValue";
      this.lbInitialValue.Size = new System.Drawing.Size(36, 14);
      this.lbInitialValue.TabIndex = 0;
      // 
      // gbCache
      // 
      this.gbCache.Controls.Add(this.lbSize);
      this.gbCache.Controls.Add(this.edSize);
      this.gbCache.Controls.Add(this.rbSize);
      this.gbCache.Controls.Add(this.rbNoCache);
      this.gbCache.Controls.Add(this.rbDefault);
      this.gbCache.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.gbCache.Location = new System.Drawing.Point(8, 0);
      this.gbCache.Name = "gbCache";
      this.gbCache.Size = new System.Drawing.Size(188, 96);
      this.gbCache.TabIndex = 5;
      this.gbCache.TabStop = false;
      // 
      // lbSize
      // 
      this.lbSize.AutoSize = true;
      this.lbSize.Location = new System.Drawing.Point(140, 69);
      this.lbSize.Name = "lbSize";
      this.lbSize.Size = new System.Drawing.Size(30, 14);
      this.lbSize.TabIndex = 4;
      // 
      // edSize
      // 
      this.edSize.Location = new System.Drawing.Point(82, 65);
      this.edSize.Name = "edSize";
      this.edSize.Size = new System.Drawing.Size(54, 21);
      this.edSize.TabIndex = 3;
      this.edSize.Properties.Mask.EditMask = "\\d{0,28}";
      this.edSize.Properties.Mask.ShowPlaceHolders = false;
      this.edSize.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edSize.Validated += new EventHandler(edSize_Validated);
      this.edSize.TextChanged += new EventHandler(edValues_TextChanged);
      // 
      // rbSize
      // 
      this.rbSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbSize.Location = new System.Drawing.Point(8, 64);
      this.rbSize.Name = "rbSize";
      this.rbSize.Size = new System.Drawing.Size(90, 24);
      this.rbSize.TabIndex = 2;
      this.rbSize.CheckedChanged += new EventHandler(cbCheckedChanged);
      // 
      // rbNoCache
      // 
      this.rbNoCache.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbNoCache.Location = new System.Drawing.Point(8, 40);
      this.rbNoCache.Name = "rbNoCache";
      this.rbNoCache.Size = new System.Drawing.Size(132, 24);
      this.rbNoCache.TabIndex = 1;
      this.rbNoCache.CheckedChanged += new EventHandler(cbCheckedChanged);
      // 
      // rbDefault
      // 
      this.rbDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbDefault.Location = new System.Drawing.Point(8, 16);
      this.rbDefault.Name = "rbDefault";
      this.rbDefault.Size = new System.Drawing.Size(124, 24);
      this.rbDefault.TabIndex = 0;
      this.rbDefault.CheckedChanged += new EventHandler(cbCheckedChanged);
      // 
      // gbOptions
      // 
      this.gbOptions.Controls.Add(this.chkOrder);
      this.gbOptions.Controls.Add(this.chkCycle);
      this.gbOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.gbOptions.Location = new System.Drawing.Point(204, 0);
      this.gbOptions.Name = "gbOptions";
      this.gbOptions.Size = new System.Drawing.Size(188, 96);
      this.gbOptions.TabIndex = 6;
      this.gbOptions.TabStop = false;
      // 
      // chkOrder
      // 
      this.chkOrder.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkOrder.Location = new System.Drawing.Point(16, 56);
      this.chkOrder.Name = "chkOrder";
      this.chkOrder.Size = new System.Drawing.Size(180, 24);
      this.chkOrder.TabIndex = 1;
      this.chkOrder.CheckedChanged += new EventHandler(chkOrder_CheckedChanged);
      // 
      // chkCycle
      // 
      this.chkCycle.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkCycle.Location = new System.Drawing.Point(16, 24);
      this.chkCycle.Name = "chkCycle";
      this.chkCycle.Size = new System.Drawing.Size(180, 24);
      this.chkCycle.TabIndex = 0;
      this.chkCycle.CheckedChanged += new EventHandler(chkCycle_CheckedChanged);
      // 
      // pnlOptions
      // 
      this.pnlOptions.Controls.Add(this.gbCache);
      this.pnlOptions.Controls.Add(this.gbOptions);
      this.pnlOptions.Location = new System.Drawing.Point(0, 156);
      this.pnlOptions.Size = new System.Drawing.Size(400, 104);
      this.pnlOptions.Visible = true;
      this.pnlOptions.BorderStyle = System.Windows.Forms.BorderStyle.None;
      // 
      // OracleSequenceEditor
      // 
      this.Controls.Add(this.tabControl);
      this.Name = "OracleSequenceEditor";
      this.pnlOptions.ResumeLayout(false);
      this.tabControl.EndInit();
      this.tpGeneral.ResumeLayout(false);
      this.gbValues.ResumeLayout(false);
      this.gbCache.ResumeLayout(false);
      this.gbOptions.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion

    #region Base methods and properties
    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Local sequence
    /// </summary>
    private OracleSequence LocalSequence
    {
      // Casts the base editor's object, so an editor initialized with anything other than an
      // OracleSequence throws InvalidCastException here.
      get { return (OracleSequence)localObject; }
    }
    #endregion Base methods and properties

	  public OracleSequenceEditor()
		{
      // InitializeComponent must run first, because InitializeControlsText sets Text on the
      // controls it creates.
      InitializeComponent();
      InitializeControlsText();
      tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(21);
      tpGeneral.Tag = HelpKeywords.SequenceEditor;
      this.objectCreated = OracleSR.OracleSequenceEditor_SequenceCreated;
      this.objectAltered = OracleSR.OracleSequenceEditor_SequenceAltered;
    }

    /// <summary>
    /// Initialize editor
    /// Marks the document as modified for a not yet created object
    /// </summary>
    /// <param name="dbObject"></param>
    /// <param name="document"></param>
    public override void Initialize(IDbObject dbObject, IDbObjectDocument document)
		{
      base.Initialize (dbObject, document);
      if ((dbObject as DbObjects.DbObject).IsNotCreated) OnDbObjectChanged(); // marks the document modified
    }

    /// <summary>
    ///  Load data object to controls
    /// </summary>
    /// <param name="dbObject"></param>
    protected override void LoadToControls(DbObject dbObject)
		{
      base.LoadToControls(dbObject);

      // The start value can be edited only before the sequence exists; AfterApplyChanges disables
      // the box once changes are applied.
      edInitialValue.Enabled = dbObject.IsNotCreated;
      edIncrement.Text = LocalSequence.IncrementBy.ToString();
      chkCycle.Checked = LocalSequence.Cycle;
      chkOrder.Checked = LocalSequence.Order;
      SetSequenceValues();
      edSize.Text = LocalSequence.CacheSize.ToString();
      // edMaxMinValue_Validated unboxes Tag as bool, so Tag must hold a bool before any focus
      // change; false means the user has not typed in the box yet.
      edMinValue.Tag = false;
      edMaxValue.Tag = false;
      // Maps the stored size to a mode: 0 selects no cache, 20 selects the default, and any other
      // value, such as 50, selects the custom size shown in edSize.
      if (LocalSequence.CacheSize == 0)
      {
        rbNoCache.Checked = true;
      }
      else if (LocalSequence.CacheSize == 20)
      {
        rbDefault.Checked = true;
      }
      else rbSize.Checked = true;
    }

    /// <summary>
    /// After apply changes
    /// </summary>
    protected override void AfterApplyChanges()
    {
      base.AfterApplyChanges();
      // The sequence now exists, so its start value is no longer offered for editing.
      edInitialValue.Enabled = false;
    }

    /// <summary>
    /// On editor resized
    /// </summary>
    /// <param name="e"></param>
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // gbValues is null until InitializeComponent has run, so a resize that arrives earlier is
      // ignored.
      if (gbValues != null)
      {
        // Example: with edName at Left 100 and Width 300 the sum is 416, which is raised to 450;
        // gbValues gets 434 and pnlOptions gets 450.
        int controlsWidth = edName.Left + edName.Width + 16;
        if (controlsWidth < MinWidth)
        {
          controlsWidth = MinWidth;
        }
        gbValues.Width = controlsWidth - 16;
        pnlOptions.Width = controlsWidth;
        // gbOptions takes the right half and gbCache keeps Left 8 with the same width. With
        // gbValues at 434 both are 213 wide, spanning 8–221 and 229–442.
        gbOptions.Left = gbValues.Width / 2 + 4 + 8;
        gbOptions.Width = gbValues.Width / 2 - 4;
        gbCache.Width = gbOptions.Width;
        // With Left 80 the width is 217 - 80 - 12 = 125; the other three editors copy this width.
        edInitialValue.Width = gbValues.Width / 2 - edInitialValue.Left - 12;
        edIncrement.Width = edInitialValue.Width;
        // Right-aligns the max editor 8px inside gbValues: 434 - 125 - 8 = 301. Its label keeps
        // the same offset as lbIncrement has from edIncrement: 301 - 80 + 8 = 229.
        edMaxValue.Left = gbValues.Width - edInitialValue.Width - 8;
        edMaxValue.Width = edIncrement.Width;
        lbMaxValue.Left = edMaxValue.Left - edIncrement.Left + lbIncrement.Left;
        lbMinValue.Left = lbMaxValue.Left;
        edMinValue.Left = edMaxValue.Left;
        edMinValue.Width = edMaxValue.Width;
      }
    }

    /// <summary>
    /// Show the values of LocalSequence in the controls
    /// </summary>
    private void SetSequenceValues()
    {
      // A blank box stands for the default bound for the direction of the sequence: 1 and 1e27
      // when ascending, -1e26 and -1 when descending. For example, IncrementBy 5 with MinValue 1
      // and MaxValue 1000 shows a blank min and "1000".
      if (((LocalSequence.IncrementBy > 0) && (LocalSequence.MinValue == 1)) ||
           ((LocalSequence.IncrementBy < 0) && (LocalSequence.MinValue == -1e+26m)))
      {
        edMinValue.Text = "";
      }
      else
      {
        edMinValue.Text = LocalSequence.MinValue.ToString();
      }
      if (((LocalSequence.IncrementBy > 0) && (LocalSequence.MaxValue == 1e+27m)) ||
           ((LocalSequence.IncrementBy < 0) && (LocalSequence.MaxValue == -1)))
      {
        edMaxValue.Text = "";
      }
      else
      {
        edMaxValue.Text = LocalSequence.MaxValue.ToString();
      }
      edInitialValue.Text = LocalSequence.Initial.ToString();
    }
    /// <summary>
    /// On load
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Runs once; because OnResize computes widths from the shifted Left values, the 13px shift
      // persists through later resizes.
      if (!DesignMode && WinUtils.SystemHasLargeFonts)
      {
        edInitialValue.Width -= 13;
        edInitialValue.Left += 13;
        edIncrement.Left = edInitialValue.Left;
        edIncrement.Width = edInitialValue.Width;
        edMinValue.Width = edInitialValue.Width;
        edMaxValue.Width = edInitialValue.Width;
        edMinValue.Left += 13;
        edMaxValue.Left += 13;
        edSize.Left -= 4;
        lbSize.Left -= 4;
      }
    }

    /// <summary>
    /// Get numeric values (Value)
    /// </summary>
    /// <param name="sender"></param>
    /// <returns></returns>
    private decimal GetValue(TextEdit sender)
    {
      // Empty text yields 0. Text beyond the decimal range, which the 29-character masks allow, is
      // clamped to decimal.MaxValue and written back to the box. Other parse failures, such as a
      // lone minus sign, propagate to the caller.
      decimal result = 0;
      String s = sender.Text;
      if (s != String.Empty)
      {
        try
        {
          result = Convert.ToDecimal(s);
        }
        catch (OverflowException)
        {
          result = decimal.MaxValue;
          sender.Text = result.ToString();
        }
      }
      return result;
    }
    /// <summary>
    /// On CheckedChanged event in gbCache radioButtons
    /// </summary>
    private void cbCheckedChanged(object sender, EventArgs e)
		{
      // Changing the selection raises this for both the unchecked and the checked button; each
      // call recomputes from the current state, so the result is the same. The enabling runs even
      // while loading so that edSize matches the loaded mode.
      edSize.Enabled = rbSize.Checked;
      lbSize.Enabled = rbSize.Checked;
      if (loading)
      {
        return;
      }
      // The reset to 0 covers the no-cache button.
      LocalSequence.CacheSize = 0;
      if (rbDefault.Checked)
      {
        LocalSequence.CacheSize = 20;
      }
      else if (rbSize.Checked)
      {
        LocalSequence.CacheSize = GetValue(edSize);
      }
      OnDbObjectChanged();
    }

    /// <summary>
    /// On TextChanged event in gbValues TextEdits
    /// </summary>
    private void edValues_TextChanged(object sender, EventArgs e)
		{
      if (!loading)
      {
        OnDbObjectChanged();
        ((Control)sender).Tag = true;
      }
    }

    /// <summary>
    /// On Validated event in edInitialValue TextEdit
    /// </summary>
    private void edInitialValue_Validated(object sender, EventArgs e)
		{
      try
      {
        // On a parse failure the error is reported and focus returns to the box so the user can
        // correct it.
        LocalSequence.Initial = GetValue((TextEdit)sender);
      }
      catch(Exception exception)
      {
        ServiceManager.HandleException(this, new DbToolsException(exception.Message, exception));
        ((Control)sender).Focus();
      }
    }

    /// <summary>
    /// On Validated event in edIncrement TextEdit
    /// </summary>
    private void edIncrement_Validated(object sender, EventArgs e)
		{
      try
      {
        decimal value = GetValue((TextEdit)sender);
        // The mask rules out a leading zero, but an empty box still gives 0 from GetValue and is
        // rejected here.
        if (value == 0)
        {
          throw new DbToolsException(OracleSR.OracleSequenceEditor_IncorrectValue);
        }
        LocalSequence.IncrementBy = value;
        // Redraws the bounds because the meaning of a blank box flips with the sign. The stored
        // bounds are unchanged: after switching from 1 to -1, a stored MinValue of 1 now shows "1"
        // instead of a blank.
        SetSequenceValues();
      }
      catch (Exception exception)
      {
        ServiceManager.HandleException(this, new DbToolsException(exception.Message, exception));
        ((Control)sender).Focus();
      }
    }
    /// <summary>
    /// On Validated event in edMaxValue and edMinValue TextEdit
    /// </summary>
    private void edMaxMinValue_Validated(object sender, EventArgs e)
    {
      // Skips boxes the user has not typed in, so that leaving an untouched box does not overwrite
      // the stored bound.
      if ((bool)(((TextEdit)sender).Tag) == false)
      {
        return;
      }
      object val = ((TextEdit)sender).Text;
      if ((string)val == "")
      {
        // Example: with IncrementBy -2, a blank max becomes -1 and a blank min becomes -1e26,
        // matching SetSequenceValues.
        if (sender == edMaxValue)
        {
          if (LocalSequence.IncrementBy > 0)
          {
            val = 1e+27m;
          }
          else
          {
            val = new decimal(-1);
          }
        }
        else
        {
          if (LocalSequence.IncrementBy > 0)
          {
            val = new decimal(1);
          }
          else
          {
            val = -1e+26m;
          }
        }
      }
      else
      {
        try
        {
          // On failure, for example a lone minus sign, the error is reported, focus returns, and
          // the stored bound keeps its old value.
          val = decimal.Parse((string)val, System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.CurrentInfo);
        }
        catch (Exception exception)
        {
          ServiceManager.HandleException(this, new DbToolsException(exception.Message, exception));
          ((Control)sender).Focus();
          return;
        }
      }
      if (sender == edMaxValue)
      {
        LocalSequence.MaxValue = (decimal)val;
      }
      else
      {
        LocalSequence.MinValue = (decimal)val;
      }
    }

    /// <summary>
    /// On Validated event in edSize TextEdit
    /// </summary>
    private void edSize_Validated(object sender, EventArgs e)
    {
      try
      {
        // edSize is enabled only while rbSize is checked, so this handles the custom-size mode; a
        // blank box stores 0.
        LocalSequence.CacheSize = GetValue((TextEdit)sender);
      }
      catch (Exception exception)
      {
        ServiceManager.HandleException(this, new DbToolsException(exception.Message, exception));
        ((Control)sender).Focus();
      }
    }

    /// <summary>
    /// On CheckedChanged event in chkCycle CheckBox
    /// </summary>
    private void chkCycle_CheckedChanged(object sender, EventArgs e)
		{
      // Both option checkboxes write straight to the sequence and flag the document, except while
      // loading.
      if (!loading)
      {
        LocalSequence.Cycle = chkCycle.Checked;
        OnDbObjectChanged();
      }
    }
    /// <summary>
    /// On CheckedChanged event in chkOrder CheckBox
    /// </summary>
    private void chkOrder_CheckedChanged(object sender, EventArgs e)
		{
      if (!loading)
      {
        LocalSequence.Order = chkOrder.Checked;
        OnDbObjectChanged();
      }
    }
  }
}
