/*
 * Edits the export style selected in edStyles from an ExportStyles collection that subclasses
 * create and load into the combo. The color editors, alignment buttons and font dialog write
 * directly into the selected style. UpdateStyle copies the selected style back into the controls
 * whenever the selection changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.Utils;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
public class ExportOptionsControl : ScalableControl
{
  private ColorEdit edBkColor;
  private Label lbBkColor;
  private Label lbTextColor;
  private ColorEdit edTextColor;
  private RadioButton btLeft;
  private RadioButton btCenter;
  private RadioButton btRight;
  private Label lbStyleName;
  private Label lbLine;
  private Label lbFontProps;
  private Button btFont;
  private Label lbFont;
  private Label lbFontSample;
  private GroupBox gbAlign;
  protected ComboBox edStyles;
  protected ExportStyles styles;

  public ExportOptionsControl()
  {
    InitializeComponent();

    InitLocalizedStrings();
    WinUtils.SetDevExpressControlsStyle(
      this, ServiceManager.Windows.Style);
  }

  /// <summary>
  /// Indexes styles by the combo's selection, so styles must exist and an item must be selected
  /// before any handler here runs.
  /// </summary>
  private ExportStyle CurrentStyle
  {
    get { return styles[edStyles.SelectedIndex]; }
  }

  /// <summary>
  /// Empty colors are shown as the system window colors, and default alignment is shown as left.
  /// Border styles disable the text color, alignment and font controls, leaving only the background
  /// editable.
  /// </summary>
  protected void UpdateStyle()
  {
    Color bkColor = CurrentStyle.BackColor;
    if (bkColor == Color.Empty)
      bkColor = SystemColors.Window;
    edBkColor.Color = bkColor;

    Color textColor = CurrentStyle.ForeColor;
    if (textColor == Color.Empty)
      textColor = SystemColors.WindowText;
    edTextColor.Color = textColor;

    btCenter.Checked = CurrentStyle.HorzAlignment == HorzAlignment.Center;
    btRight.Checked = CurrentStyle.HorzAlignment == HorzAlignment.Far;
    btLeft.Checked = (CurrentStyle.HorzAlignment == HorzAlignment.Near ||
      CurrentStyle.HorzAlignment == HorzAlignment.Default);

    lbFontProps.Text = CurrentStyle.FontOptions;
    lbFontSample.Font = CurrentStyle.Font;

    edTextColor.Enabled = !CurrentStyle.IsBorderStyle;
    lbTextColor.Enabled = edTextColor.Enabled;
    gbAlign.Enabled = !CurrentStyle.IsBorderStyle;

    btFont.Enabled = !CurrentStyle.IsBorderStyle;
    lbFont.Enabled = btFont.Enabled;
    lbFontProps.Enabled = btFont.Enabled;
    lbFontSample.Enabled = btFont.Enabled;
  }

  private void InitializeComponent()
  {
    this.edBkColor = new DevExpress.XtraEditors.ColorEdit();
    this.lbBkColor = new System.Windows.Forms.Label();
    this.lbTextColor = new System.Windows.Forms.Label();
    this.edTextColor = new DevExpress.XtraEditors.ColorEdit();
    this.btLeft = new System.Windows.Forms.RadioButton();
    this.btCenter = new System.Windows.Forms.RadioButton();
    this.btRight = new System.Windows.Forms.RadioButton();
    this.edStyles = new System.Windows.Forms.ComboBox();
    this.lbStyleName = new System.Windows.Forms.Label();
    this.lbLine = new System.Windows.Forms.Label();
    this.lbFontProps = new System.Windows.Forms.Label();
    this.btFont = new System.Windows.Forms.Button();
    this.lbFont = new System.Windows.Forms.Label();
    this.lbFontSample = new System.Windows.Forms.Label();
    this.gbAlign = new System.Windows.Forms.GroupBox();
    ((System.ComponentModel.ISupportInitialize)(this.edBkColor.Properties)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.edTextColor.Properties)).BeginInit();
    this.gbAlign.SuspendLayout();
    this.SuspendLayout();
    // 
    // edBkColor
    // 
    this.edBkColor.EditValue = System.Drawing.Color.Empty;
    this.edBkColor.Location = new System.Drawing.Point(16, 74);
    this.edBkColor.Name = "edBkColor";
    this.edBkColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
    this.edBkColor.Size = new System.Drawing.Size(193, 22);
    this.edBkColor.TabIndex = 3;
    this.edBkColor.EditValueChanged += new System.EventHandler(this.edColor_EditValueChanged);
    // 
    // lbBkColor
    // 
    this.lbBkColor.AutoSize = true;
    this.lbBkColor.FlatStyle = FlatStyle.System;
    this.lbBkColor.Location = new System.Drawing.Point(16, 56);
    this.lbBkColor.Name = "lbBkColor";
    this.lbBkColor.Size = new System.Drawing.Size(95, 14);
    this.lbBkColor.TabIndex = 2;
    // 
    // lbTextColor
    // 
    this.lbTextColor.AutoSize = true;
    this.lbTextColor.FlatStyle = FlatStyle.System;
    this.lbTextColor.Location = new System.Drawing.Point(16, 104);
    this.lbTextColor.Name = "lbTextColor";
    this.lbTextColor.Size = new System.Drawing.Size(58, 14);
    this.lbTextColor.TabIndex = 4;
    // 
    // edTextColor
    // 
    this.edTextColor.EditValue = System.Drawing.Color.Empty;
    this.edTextColor.Location = new System.Drawing.Point(16, 122);
    this.edTextColor.Name = "edTextColor";
    this.edTextColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
    this.edTextColor.Size = new System.Drawing.Size(193, 22);
    this.edTextColor.TabIndex = 5;
    this.edTextColor.EditValueChanged += new System.EventHandler(this.edColor_EditValueChanged);
    // 
    // btLeft
    // 
    this.btLeft.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
    this.btLeft.FlatStyle = FlatStyle.System;
    this.btLeft.Location = new System.Drawing.Point(24, 19);
    this.btLeft.Name = "btLeft";
    this.btLeft.Size = new System.Drawing.Size(200, 24);
    this.btLeft.TabIndex = 9;
    this.btLeft.CheckedChanged += new System.EventHandler(this.btAlign_CheckedChanged);
    // 
    // btCenter
    // 
    this.btCenter.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
    this.btCenter.FlatStyle = FlatStyle.System;
    this.btCenter.Location = new System.Drawing.Point(24, 43);
    this.btCenter.Name = "btCenter";
    this.btCenter.Size = new System.Drawing.Size(200, 24);
    this.btCenter.TabIndex = 10;
    this.btCenter.CheckedChanged += new System.EventHandler(this.btAlign_CheckedChanged);
    // 
    // btRight
    // 
    this.btRight.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
    this.btRight.FlatStyle = FlatStyle.System;
    this.btRight.Location = new System.Drawing.Point(24, 67);
    this.btRight.Name = "btRight";
    this.btRight.Size = new System.Drawing.Size(200, 24);
    this.btRight.TabIndex = 11;
    this.btRight.CheckedChanged += new System.EventHandler(this.btAlign_CheckedChanged);
    // 
    // edStyles
    // 
    this.edStyles.DropDownStyle = ComboBoxStyle.DropDownList;
    this.edStyles.Location = new System.Drawing.Point(90, 16);
    this.edStyles.Name = "edStyles";
    this.edStyles.Size = new System.Drawing.Size(209, 21);
    this.edStyles.TabIndex = 1;
    this.edStyles.SelectedIndexChanged += new System.EventHandler(this.edStyles_SelectedIndexChanged);
    // 
    // lbStyleName
    // 
    this.lbStyleName.AutoSize = true;
    this.lbStyleName.FlatStyle = FlatStyle.System;
    this.lbStyleName.Location = new System.Drawing.Point(15, 19);
    this.lbStyleName.Name = "lbStyleName";
    this.lbStyleName.Size = new System.Drawing.Size(64, 14);
    this.lbStyleName.TabIndex = 0;
    // 
    // lbLine
    // 
    this.lbLine.BorderStyle = BorderStyle.Fixed3D;
    this.lbLine.Location = new System.Drawing.Point(17, 48);
    this.lbLine.Name = "lbLine";
    this.lbLine.Size = new System.Drawing.Size(462, 2);
    this.lbLine.TabIndex = 12;
    // 
    // lbFontProps
    // 
    this.lbFontProps.AutoSize = true;
    this.lbFontProps.FlatStyle = FlatStyle.System;
    this.lbFontProps.Location = new System.Drawing.Point(128, 166);
    this.lbFontProps.Name = "lbFontProps";
    this.lbFontProps.Size = new System.Drawing.Size(350, 14);
    this.lbFontProps.TabIndex = 13;
    // 
    // btFont
    // 
    this.btFont.FlatStyle = FlatStyle.System;
    this.btFont.Location = new System.Drawing.Point(16, 160);
    this.btFont.Name = "btFont";
    this.btFont.Size = new System.Drawing.Size(90, 25);
    this.btFont.TabIndex = 7;
    this.btFont.Click += new System.EventHandler(this.btFont_Click);
    // 
    // lbFont
    // 
    this.lbFont.AutoSize = true;
    this.lbFont.Location = new System.Drawing.Point(17, 194);
    this.lbFont.Name = "lbFont";
    this.lbFont.Size = new System.Drawing.Size(45, 14);
    this.lbFont.TabIndex = 16;
    // 
    // lbFontSample
    // 
    this.lbFontSample.BackColor = SystemColors.Window;
    this.lbFontSample.BorderStyle = BorderStyle.FixedSingle;
    this.lbFontSample.Location = new System.Drawing.Point(16, 212);
    this.lbFontSample.Name = "lbFontSample";
    this.lbFontSample.Size = new System.Drawing.Size(462, 41);
    this.lbFontSample.TabIndex = 17;
    this.lbFontSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    // 
    // gbAlign
    // 
    this.gbAlign.Controls.AddRange(new Control[] {
            this.btRight,
            this.btCenter,
            this.btLeft});
    this.gbAlign.FlatStyle = FlatStyle.System;
    this.gbAlign.Location = new System.Drawing.Point(232, 56);
    this.gbAlign.Name = "gbAlign";
    this.gbAlign.Size = new System.Drawing.Size(247, 97);
    this.gbAlign.TabIndex = 6;
    this.gbAlign.TabStop = false;
    // 
    // ExportOptionsControl
    // 
    this.Controls.AddRange(new Control[] {
            this.lbFontSample,
            this.lbFont,
            this.btFont,
            this.gbAlign,
            this.lbFontProps,
            this.lbLine,
            this.edStyles,
            this.lbStyleName,
            this.edBkColor,
            this.lbBkColor,
            this.edTextColor,
            this.lbTextColor});
    this.DockPadding.All = 8;
    this.Location = new System.Drawing.Point(0, 72);
    this.Name = "ExportOptionsControl";
    this.Size = new System.Drawing.Size(495, 268);
    ((System.ComponentModel.ISupportInitialize)(this.edBkColor.Properties)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.edTextColor.Properties)).EndInit();
    this.gbAlign.ResumeLayout(false);
    this.ResumeLayout(false);

  }

  private void InitLocalizedStrings()
  {
    lbBkColor.Text = OptionsStrings.sRes_Background();
    lbTextColor.Text = OptionsStrings.sRes_Text();
    btLeft.Text = OptionsStrings.sRes_ExportOptionsPage_AlignLeft();
    btCenter.Text = OptionsStrings.sRes_ExportOptionsPage_AlignCenter();
    btRight.Text = OptionsStrings.sRes_ExportOptionsPage_AlignRight();
    lbStyleName.Text = OptionsStrings.sRes_ExportOptionsPage_StyleName();
    btFont.Text = OptionsStrings.sRes_ExportOptionsPage_ChangeFont();
    lbFont.Text = OptionsStrings.sRes_Font();
    lbFontSample.Text = OptionsStrings.sRes_ExportOptionsPage_FontSample();
    gbAlign.Text = OptionsStrings.sRes_ExportOptionsPage_Alignment();
  }

  private void edStyles_SelectedIndexChanged(object sender, EventArgs e)
  {
    UpdateStyle();
  }

  private void edColor_EditValueChanged(object sender, EventArgs e)
  {
    // Any sender other than edBkColor is treated as the text color editor.
    if (sender == edBkColor)
    {
      CurrentStyle.BackColor = edBkColor.Color;
      lbFontSample.BackColor = CurrentStyle.BackColor;
    }
    else
    {
      CurrentStyle.ForeColor = edTextColor.Color;
      lbFontSample.ForeColor = CurrentStyle.ForeColor;
    }
  }

  /// <summary>
  /// Cancelling the dialog leaves the style and the sample unchanged.
  /// </summary>
  private void btFont_Click(object sender, EventArgs e)
  {
    FontDialog fd = new FontDialog();
    fd.Font = CurrentStyle.Font;
    if (fd.ShowDialog(this) == DialogResult.OK)
    {
      CurrentStyle.Font = fd.Font;
      lbFontProps.Text = CurrentStyle.FontOptions;
      lbFontSample.Font = fd.Font;
    }
  }

  /// <summary>
  /// A button that loses its check raises this event too; only the sender picks the alignment, and
  /// any sender other than center or left sets Far.
  /// </summary>
  private void btAlign_CheckedChanged(object sender, EventArgs e)
  {
    if (CurrentStyle == null)
      return;

    if (sender == btCenter)
      CurrentStyle.HorzAlignment = HorzAlignment.Center;
    else if (sender == btLeft)
      CurrentStyle.HorzAlignment = HorzAlignment.Near;
    else
      CurrentStyle.HorzAlignment = HorzAlignment.Far;
  }
}
}
