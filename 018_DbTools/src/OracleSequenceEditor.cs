/*
 * Shows an Oracle sequence's settings in a form and writes each edit back to the sequence object
 * held by the base editor: initial value, increment, minimum and maximum values, cache mode and
 * size, and the cycle and order flags. LoadToControls copies the sequence into the controls while
 * the base `loading` flag is set, so the change handlers skip their writes. Afterwards, the
 * Validated handlers parse the text into the sequence, and the change handlers call
 * OnDbObjectChanged. A blank minimum or maximum stands for a default bound that depends on the
 * sign of the increment. InitializeValueRange and edMinValue_Validated translate between that
 * blank text and the stored bound.
 */
using System;
using System.Resources;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.XEditors;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors;

internal class OracleSequenceEditor  : DbObjectEditor
{
    #region Constants
    /// <summary>
    /// Lower limit in pixels for the width OnResize computes from the name editor's right edge.
    /// </summary>
    public const int MinimumWidth = 450;
    #endregion

    #region Component fields

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.GroupBox gbValues;
    private System.Windows.Forms.Label lbInitialValue;
    private DevExpress.XtraEditors.TextEdit edInitialValue;
    private DevExpress.XtraEditors.TextEdit edIncrement;
    private System.Windows.Forms.Label lbIncrement;
    private DevExpress.XtraEditors.TextEdit edMinValue;
    private System.Windows.Forms.Label lbMinValue;
    private DevExpress.XtraEditors.TextEdit edMaxValue;
    private System.Windows.Forms.Label lbMaxValue;
    private System.Windows.Forms.GroupBox gbCache;
    private System.Windows.Forms.RadioButton rbNoCache;
    private System.Windows.Forms.RadioButton rbDefault;
    private System.Windows.Forms.RadioButton rbSize;
    private DevExpress.XtraEditors.TextEdit edSize;
    private System.Windows.Forms.Label lbSize;
    private System.Windows.Forms.GroupBox gbOptions;
    private System.Windows.Forms.CheckBox chkCycle;
    private System.Windows.Forms.CheckBox chkOrder;
    private System.Windows.Forms.Panel panel1;
    #endregion

    #region Constructor & Destructor
    public OracleSequenceEditor()
    {
        InitializeComponent();

        // Must follow InitializeComponent, because it sets text on controls created there.
        InitializePages();
        tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(21);
        tpGeneral.Tag = OracleHelpKeywords.SequenceEditorKeyword;

        // Stored in base-class fields as the status messages for creating and altering a sequence.
        objectCreated = EditorMessages.CreatingSequence();
        objectAltered = EditorMessages.AlteringSequence();
    }


    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
                components.Dispose();
        }
        base.Dispose( disposing );
    }
    #endregion

    #region Properties
    /// <summary>
    /// Assumes the base editor's localObject is an OracleSequence; any other type makes the cast
    /// throw.
    /// </summary>
    private OracleSequence Sequence
    {
        get { return (OracleSequence)localObject; }
    }
    #endregion

    #region Public Methods
    public override void Initialize(IDbObject dbObject, IDbObjectDocument document)
    {
        base.Initialize (dbObject, document);
        // A sequence not yet created starts as modified, so it can be applied without any edit.
        document.Modified = ((DbObject)dbObject).IsNotCreated;         
    }

    protected override void LoadToControls(DbObject dbObject)
    {
        base.LoadToControls(dbObject);

        // The start value can only be set before the sequence exists; AfterApplyChanges disables
        // it once applied.
        edInitialValue.Enabled = dbObject.IsNotCreated;
        edIncrement.Text = Sequence.IncrementBy.ToString();
        chkCycle.Checked = Sequence.Cycle;
        chkOrder.Checked = Sequence.Order;
        // Also fills edInitialValue, so there is no separate assignment for it here.
        InitializeValueRange();
        edSize.Text = Sequence.CacheSize.ToString();

        // The min and max Tags act as "touched by the user" flags. They are reset after the text
        // is filled, so edMinValue_Validated ignores these editors until OnControlChanged sets the
        // flag again.
        edMinValue.Tag = false;
        edMaxValue.Tag = false;

        // A cache size of 0 selects No cache and 20 selects Default. Any other value, such as 50,
        // selects Size and keeps the number shown in edSize.
        if (Sequence.CacheSize == new decimal(0))
            rbNoCache.Checked = true;
        else if (Sequence.CacheSize == new decimal(20))
            rbDefault.Checked = true;
        else
            rbSize.Checked = true;
    }

    protected override void AfterApplyChanges()
    {
        base.AfterApplyChanges ();
        edInitialValue.Enabled = false;
    }
    #endregion

    #region Control Events

    #region Event Handlers

    protected override void OnResize(EventArgs e)
    {
        base.OnResize (e);
        // Resize can be raised by base-class code before InitializeComponent has created the
        // designer fields.
        if (gbValues != null)
        {
            // Example: if the name editor's right edge is at 500, gbWidth is 516, gbValues is 500
            // wide, and gbOptions starts at 262 with width 246. An edge at 300 gives 316, which is
            // raised to 450.
            int gbWidth = edName.Left + edName.Width + 16;
            if (gbWidth < MinimumWidth) gbWidth = MinimumWidth;
            gbValues.Width = gbWidth - 16;
            panel1.Width = gbWidth;
            gbOptions.Left = gbValues.Width / 2 + 4 + 8;
            gbOptions.Width = gbValues.Width / 2 - 4;
            gbCache.Width = gbOptions.Width;
            edInitialValue.Width = gbValues.Width / 2 - edInitialValue.Left - 12;
            edIncrement.Width = edInitialValue.Width;
            edMaxValue.Left = gbValues.Width - edInitialValue.Width - 8;
            edMaxValue.Width = edIncrement.Width;
            // Keeps the max label the same distance left of its editor as the increment label is
            // from its editor.
            lbMaxValue.Left = edMaxValue.Left - edIncrement.Left + lbIncrement.Left;
            lbMinValue.Left = lbMaxValue.Left;
            edMinValue.Left = edMaxValue.Left;
            edMinValue.Width = edMaxValue.Width;
        }
    }

    #region Cache Options
    private void rbCacheOptions_Changed(object sender, EventArgs e)
    {
        // Runs even while loading, so the size editor's enabled state always matches the selected
        // radio button.
        edSize.Enabled = rbSize.Checked;
        lbSize.Enabled = rbSize.Checked;

        if (loading) return;

        // Fires for both the button being unchecked and the one being checked. The size is reset
        // to 0 (No cache) and then overridden: Default gives 20, and Size with "100" typed gives
        // 100.
        Sequence.CacheSize = 0;
        if (rbDefault.Checked)
            Sequence.CacheSize = 20;
        else if (rbSize.Checked)
            Sequence.CacheSize = GetDecimalValue(edSize);

        OnDbObjectChanged();
    }

    private void OnControlChanged(object sender, System.EventArgs e)
    {
        if (!loading)
        {
            OnDbObjectChanged();
            ((Control)sender).Tag = true;
        }
    }

    private void edInitialValue_Validated(object sender, System.EventArgs e)
    {
        try
        {
            Sequence.Initial = GetDecimalValue((TextEdit)sender);
        }
        catch (Exception ex)
        {
            // Any parse failure is reported and focus returns to the editor, leaving the sequence
            // value unchanged.
            ServiceManager.HandleException(this, new DbToolsException(ex.Message, ex));
            ((Control)sender).Focus();
        }
    }

    private void edIncrement_Validated(object sender, System.EventArgs e)
    {
        try
        {
            decimal value = GetDecimalValue((TextEdit)sender);
            // Blank text also arrives here as 0 through GetDecimalValue, so an empty increment is
            // rejected too.
            if (value == 0)
                throw new DbToolsException(EditorMessages.IncrementByCanNotBeZero());

            Sequence.IncrementBy = value;
            // The default bounds depend on the increment's sign, so the min and max text is
            // rebuilt after the sign may have changed.
            InitializeValueRange();
        }
        catch (Exception ex)
        {
            ServiceManager.HandleException(this, new DbToolsException(ex.Message, ex));
            ((Control)sender).Focus();
        }
    }

    private void edMinValue_Validated(object sender, System.EventArgs e)
    {
        // Handles both edMinValue and edMaxValue. It does nothing unless the user edited the text
        // since loading.
        if (!(bool)((TextEdit)sender).Tag)
            return;
        object value = ((TextEdit)sender).Text;
        // Blank text becomes the default bound for the increment's sign. With a positive
        // increment, the minimum is 1 and the maximum is a fixed constant. With a negative
        // increment, the maximum is -1 and the minimum is a fixed negative constant. These are the
        // same values InitializeValueRange shows as blank.
        if ((string)value == "")
            if (sender == edMaxValue)
                if (Sequence.IncrementBy > 0) 
                    value = new decimal(-402653184, -1613725636, 54210108, false, 0);
                else
                    value = new decimal(-1);
            else
                if (Sequence.IncrementBy > 0) 
                    value = new decimal(1);
                else
                    value = new decimal(-469762048, -590869294, 5421010, true, 0);
        else
            try
            {
                // Parsed with the current culture and Float style; a failure is reported and
                // nothing is stored.
                value = decimal.Parse((string)value, System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.CurrentInfo);
            }
            catch (Exception ex)
            {
                ServiceManager.HandleException(this, new DbToolsException(ex.Message, ex));
                ((Control)sender).Focus();
                return;
            }

        if (sender == edMaxValue)
            Sequence.MaxValue = (decimal)value;
        else
            Sequence.MinValue = (decimal)value;
    }

    private void edSize_Validated(object sender, System.EventArgs e)
    {
        try
        {
            Sequence.CacheSize = GetDecimalValue((TextEdit)sender);
        }
        catch (Exception ex)
        {
            ServiceManager.HandleException(this, new DbToolsException(ex.Message, ex));
            ((Control)sender).Focus();
        }
    }

    private void chkCycle_CheckedChanged(object sender, System.EventArgs e)
    {
        if (!loading)
        {
            Sequence.Cycle = chkCycle.Checked;
            OnDbObjectChanged();
        }
    }

    private void chkOrder_CheckedChanged(object sender, System.EventArgs e)
    {
        if (!loading)
        {
            Sequence.Order = chkOrder.Checked;
            OnDbObjectChanged();
        }
    }
    #endregion

    #endregion
    #endregion

    #region Private Methods
    private decimal GetDecimalValue(TextEdit edit)
    {
        // Empty text yields 0. Conversion uses the current culture, and a FormatException
        // propagates to the calling handler's catch.
        decimal value = 0;
        string text = edit.Text;
        if (text != string.Empty)
            try
            {
                value = Convert.ToDecimal(text);
            }
            catch (OverflowException)
            {
                // On overflow, a fixed constant is used instead and written back into the editor
                // so the text matches the stored value.
                value = new decimal(-1, -1, -1, false, 0);
                edit.Text = value.ToString();
            }
        return value;
    }

    private void InitializeValueRange()
    {
        // The reverse of the blank-text defaults in edMinValue_Validated: a bound equal to its
        // default for the current increment sign is shown as an empty editor.
        if ((Sequence.IncrementBy > 0 && Sequence.MinValue == 1) ||
            (Sequence.IncrementBy < 0 && Sequence.MinValue == new decimal(-469762048, -590869294, 5421010, true, 0)))
            edMinValue.Text = "";
        else
            edMinValue.Text = Sequence.MinValue.ToString();

        if ((Sequence.IncrementBy > 0 && Sequence.MaxValue == new decimal(-402653184, -1613725636, 54210108, false, 0)) ||
            (Sequence.IncrementBy < 0 && Sequence.MaxValue == new decimal(-1)))
            edMaxValue.Text = "";
        else
            edMaxValue.Text = Sequence.MaxValue.ToString();

        edInitialValue.Text = Sequence.Initial.ToString();
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad (e);

        // With large system fonts, the value editors shift 13 pixels right and shrink to leave
        // room for wider labels.
        if (!DesignMode && WinUtils.SystemHasLargeFonts)
        {
            edInitialValue.Width -= 13;
            edInitialValue.Left += 13;
            edIncrement.Left = edInitialValue.Left;
            edIncrement.Width = edInitialValue.Width;
            edMinValue.Width =  edInitialValue.Width;            
            edMaxValue.Width = edInitialValue.Width;
            edMaxValue.Left += 13;
            edMinValue.Left += 13;
            edSize.Left -= 4;
            lbSize.Left -= 4;
        }
        
    }

    private void InitializePages()
    {
        // Gives edSize a resource text; LoadToControls later replaces it with the sequence's cache
        // size.
        edSize.Text = ResourceStrings.SequenceEditorSizeEdit();
        gbValues.Text = ResourceStrings.SequenceEditorValuesGroup();
        lbMaxValue.Text = ResourceStrings.SequenceEditorMaxValueLabel();
        lbMinValue.Text = ResourceStrings.SequenceEditorMinValueLabel();
        lbIncrement.Text = ResourceStrings.SequenceEditorIncrementLabel();
        lbInitialValue.Text = ResourceStrings.SequenceEditorInitialValueLabel();
        gbCache.Text = ResourceStrings.SequenceEditorCacheGroup();
        lbSize.Text = ResourceStrings.SequenceEditorSizeLabel();
        rbNoCache.Text = ResourceStrings.SequenceEditorNoCacheRadio();
        rbSize.Text = ResourceStrings.SequenceEditorSizeRadio();
        rbDefault.Text = ResourceStrings.SequenceEditorDefaultRadio();
        gbOptions.Text = ResourceStrings.SequenceEditorOptionsGroup();
        chkOrder.Text = ResourceStrings.SequenceEditorOrderCheck();
        chkCycle.Text = ResourceStrings.SequenceEditorCycleCheck();
    }
    #endregion

    #region VisualControlDesigner generated code

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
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
        this.rbNoCache = new System.Windows.Forms.RadioButton();
        this.rbDefault = new System.Windows.Forms.RadioButton();
        this.rbSize = new System.Windows.Forms.RadioButton();
        this.gbOptions = new System.Windows.Forms.GroupBox();
        this.chkOrder = new System.Windows.Forms.CheckBox();
        this.chkCycle = new System.Windows.Forms.CheckBox();
        this.panel1 = new System.Windows.Forms.Panel();
        this.tabControl.SuspendLayout();
        this.tpGeneral.SuspendLayout();
        this.gbValues.SuspendLayout();
        this.gbCache.SuspendLayout();
        this.gbOptions.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                this.gbValues,
                                                                                this.panel1});
        this.gbValues.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                               this.edMaxValue,
                                                                               this.lbMaxValue,
                                                                               this.edMinValue,
                                                                               this.lbMinValue,
                                                                               this.edIncrement,
                                                                               this.lbIncrement,
                                                                               this.edInitialValue,
                                                                               this.lbInitialValue});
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
        this.edMaxValue.Properties.Mask.EditMask = @"-{0,1}\d{0,28}";
        this.edMaxValue.Properties.Mask.MaskType = MaskType.RegEx;
        this.edMaxValue.Properties.Mask.ShowPlaceHolders = false;
        this.edMaxValue.Validated += new System.EventHandler(this.edMinValue_Validated);
        this.edMaxValue.TextChanged += new System.EventHandler(this.OnControlChanged);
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
        this.edMinValue.Properties.Mask.EditMask = @"-{0,1}\d{0,27}";
        this.edMinValue.Properties.Mask.MaskType = MaskType.RegEx;
        this.edMinValue.Properties.Mask.ShowPlaceHolders = false;
        this.edMinValue.Validated += new System.EventHandler(this.edMinValue_Validated);
        this.edMinValue.TextChanged += new System.EventHandler(this.OnControlChanged);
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
        this.edIncrement.Properties.Mask.EditMask = @"-{0,1}[1-9]\d{0,28}";
        this.edIncrement.Properties.Mask.MaskType = MaskType.RegEx;
        this.edIncrement.Properties.Mask.ShowPlaceHolders = false;
        this.edIncrement.Validated += new System.EventHandler(this.edIncrement_Validated);
        this.edIncrement.TextChanged += new System.EventHandler(this.OnControlChanged);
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
        this.edInitialValue.Properties.Mask.EditMask = @"-{0,1}\d{0,28}";
        this.edInitialValue.Properties.Mask.MaskType = MaskType.RegEx;
        this.edInitialValue.Properties.Mask.ShowPlaceHolders = false;
        this.edInitialValue.Validated += new System.EventHandler(this.edInitialValue_Validated);
        this.edInitialValue.TextChanged += new System.EventHandler(this.OnControlChanged);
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
        this.gbCache.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                              this.lbSize,
                                                                              this.edSize,
                                                                              this.rbSize,
                                                                              this.rbNoCache,
                                                                              this.rbDefault});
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
        this.edSize.Properties.Mask.EditMask = @"\d{0,28}";
        this.edSize.Properties.Mask.MaskType = MaskType.RegEx;
        this.edSize.Properties.Mask.ShowPlaceHolders = false;
        this.edSize.Validated += new System.EventHandler(this.edSize_Validated);
        this.edSize.TextChanged += new System.EventHandler(this.OnControlChanged);
        // 
        // rbSize
        // 
        this.rbSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.rbSize.Location = new System.Drawing.Point(8, 64);
        this.rbSize.Name = "rbSize";
        this.rbSize.Size = new System.Drawing.Size(90, 24);
        this.rbSize.TabIndex = 2;
        this.rbSize.CheckedChanged += new System.EventHandler(this.rbCacheOptions_Changed);
        // 
        // rbNoCache
        // 
        this.rbNoCache.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.rbNoCache.Location = new System.Drawing.Point(8, 40);
        this.rbNoCache.Name = "rbNoCache";
        this.rbNoCache.Size = new System.Drawing.Size(132, 24);
        this.rbNoCache.TabIndex = 1;
        this.rbNoCache.CheckedChanged += new System.EventHandler(this.rbCacheOptions_Changed);
        // 
        // rbDefault
        // 
        this.rbDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.rbDefault.Location = new System.Drawing.Point(8, 16);
        this.rbDefault.Name = "rbDefault";
        this.rbDefault.Size = new System.Drawing.Size(124, 24);
        this.rbDefault.TabIndex = 0;
        this.rbDefault.CheckedChanged += new System.EventHandler(this.rbCacheOptions_Changed);
        // 
        // gbOptions
        // 
        this.gbOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                this.chkOrder,
                                                                                this.chkCycle});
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
        this.chkOrder.CheckedChanged += new System.EventHandler(this.chkOrder_CheckedChanged);
        // 
        // chkCycle
        // 
        this.chkCycle.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkCycle.Location = new System.Drawing.Point(16, 24);
        this.chkCycle.Name = "chkCycle";
        this.chkCycle.Size = new System.Drawing.Size(180, 24);
        this.chkCycle.TabIndex = 0;
        this.chkCycle.CheckedChanged += new System.EventHandler(this.chkCycle_CheckedChanged);
        //
        // panel1
        //
        this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                             this.gbCache,
                                                                             this.gbOptions});
        this.panel1.Location = new System.Drawing.Point(0, 156);
        this.panel1.Size = new System.Drawing.Size(400, 104);
        this.panel1.Visible = true;
        this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                      this.tabControl});
        this.Name = "OracleSequenceEditor";
        this.panel1.ResumeLayout(false);
        this.tabControl.ResumeLayout(false);
        this.tpGeneral.ResumeLayout(false);
        this.gbValues.ResumeLayout(false);
        this.gbCache.ResumeLayout(false);
        this.gbOptions.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    #endregion
}
