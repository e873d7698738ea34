/*
 * Options page for the date edit format. A text box holds a .NET date format string, a list offers
 * thirteen standard patterns, and a masked DevExpress editor previews the current text as a date
 * mask. Picking a list item writes its pattern into the text box, and editing the text reselects
 * the matching item. The updatingText flag keeps the two handlers from triggering each other.
 * LoadToControls reads the DateEditFormat option and ApplyChanges writes it back, and both turn a
 * blank value into "G".
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraEditors;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs.Common;
using JallaRel.DbTools.Utils;

#region DateFormatOptionsControl class

class DateFormatOptionsControl : BaseOptionsControl
{
    TextBox formatEdit;
    ListBox predefinedFormatsList;
    Label editFormatLabel;
    Label predefinedFormatsLabel;
    Label testInputLabel;
    Label settingsPanLabel;
    Label dateFormatSettingsLabel;
    /// <summary>
    /// True while OnEditFormatChanged moves the list selection, so the SelectedIndexChanged handler
    /// this fires does not rewrite the text box.
    /// </summary>
    bool updatingText;
    private System.ComponentModel.IContainer components;

    TextEdit testInputEdit;

    /// <summary>
    /// Runs parallel to the captions added in the constructor: list item i maps to
    /// formatPatterns[i], so index 7 is "G", the general date with long time.
    /// </summary>
    string[] formatPatterns = new string[] { "d", "D", "t", "T", "f", "F", "g", "G", "m", "r", "s", "u", "y" };

    public DateFormatOptionsControl()
    {
        this.InitializeComponent();
        LocalizeCaptions();

        id = JallaRel.DbTools.Utils.ConfigRes.OptionPageDataEditorFormat;
        // Seeds the preview with the current date and time so the mask has a value to display.
        testInputEdit.EditValue = DateTime.Now;
        testInputEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
        testInputEdit.Properties.Mask.BeepOnError = true;
        WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
        testInputEdit.Properties.ReadOnly = false;
        this.predefinedFormatsList.Items.AddRange(new object[] {ButtonCaptions.ShortDateFormat(), ButtonCaptions.LongDateFormat(), ButtonCaptions.ShortTimeFormat(), ButtonCaptions.LongTimeFormat(), 
                ButtonCaptions.FullDateShortTimeFormat(), ButtonCaptions.FullDateLongTimeFormat(), ButtonCaptions.GeneralDateShortTimeFormat(), ButtonCaptions.GeneralDateLongTimeFormat(), ButtonCaptions.MonthDayFormat(), ButtonCaptions.Rfc1123Format(),
                ButtonCaptions.SortableFormat(), ButtonCaptions.UniversalSortableFormat(), ButtonCaptions.YearMonthFormat()});
    }
    
    protected override void Dispose(bool disposing)
    {

        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    
    public override void LoadToControls()
    {
        base.LoadToControls();
        string s = ServiceManager.Options.GetValue("DateEditFormat").ToString();
        if (s == "")
            s = "G";
        formatEdit.Text = s;
    }

    public override void ApplyChanges()
    {
        base.ApplyChanges();
        // Input that is blank after trimming is stored as "G", the same default LoadToControls
        // shows, so the option is never saved empty.
        string s = formatEdit.Text.Trim();
        if (s == "")
            s = "G";
        ServiceManager.Options.SetValue("DateEditFormat", s);
    }

    private void InitializeComponent()
    {
        this.formatEdit = new System.Windows.Forms.TextBox();
        this.predefinedFormatsList = new System.Windows.Forms.ListBox();
        this.editFormatLabel = new System.Windows.Forms.Label();
        this.predefinedFormatsLabel = new System.Windows.Forms.Label();
        this.testInputLabel = new System.Windows.Forms.Label();
        this.dateFormatSettingsLabel = new System.Windows.Forms.Label();
        this.settingsPanLabel = new System.Windows.Forms.Label();
        this.testInputEdit = new DevExpress.XtraEditors.TextEdit();
        ((System.ComponentModel.ISupportInitialize)(this.testInputEdit.Properties)).BeginInit();
        this.SuspendLayout();
        this.formatEdit.Location = new System.Drawing.Point(16, 38);
        this.formatEdit.Name = "edEditFormat";
        this.formatEdit.Size = new System.Drawing.Size(272, 20);
        this.formatEdit.TabIndex = 0;
        this.formatEdit.Text = "";
        this.formatEdit.TextChanged += new System.EventHandler(this.OnEditFormatChanged);
        this.predefinedFormatsList.Location = new System.Drawing.Point(16, 83);
        this.predefinedFormatsList.Name = "lbxPredefinedFormats";
        this.predefinedFormatsList.Size = new System.Drawing.Size(272, 95);
        this.predefinedFormatsList.TabIndex = 1;
        this.predefinedFormatsList.SelectedIndexChanged += new System.EventHandler(this.OnPredefinedFormatChanged);
        this.editFormatLabel.Location = new System.Drawing.Point(16, 23);
        this.editFormatLabel.Name = "lbEditFormat";
        this.editFormatLabel.TabIndex = 3;
        this.predefinedFormatsLabel.Location = new System.Drawing.Point(16, 68);
        this.predefinedFormatsLabel.Name = "lbPredefinedFormats";
        this.predefinedFormatsLabel.TabIndex = 4;
        this.predefinedFormatsLabel.Size = new System.Drawing.Size(300, 16);
        this.testInputLabel.Location = new System.Drawing.Point(16, 188);
        this.testInputLabel.Name = "lbTestInput";
        this.testInputLabel.TabIndex = 5;
        this.dateFormatSettingsLabel.AutoSize = true;
        this.dateFormatSettingsLabel.Location = new System.Drawing.Point(8, 0);
        this.dateFormatSettingsLabel.Name = "lbDateFormatSettings";
        this.dateFormatSettingsLabel.Size = new System.Drawing.Size(88, 16);
        this.dateFormatSettingsLabel.TabIndex = 0;
        this.settingsPanLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.settingsPanLabel.Location = new System.Drawing.Point(56, 6);
        this.settingsPanLabel.Name = "lbSettingsPan";
        this.settingsPanLabel.Size = new System.Drawing.Size(352, 2);
        this.settingsPanLabel.TabIndex = 104;
        this.testInputEdit.EditValue = "";
        this.testInputEdit.Location = new System.Drawing.Point(16, 203);
        this.testInputEdit.Name = "edTestInput";
        this.testInputEdit.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
        this.testInputEdit.Properties.Mask.UseMaskAsDisplayFormat = true;
        this.testInputEdit.Size = new System.Drawing.Size(272, 22);
        this.testInputEdit.TabIndex = 105;
        this.Controls.Add(this.testInputEdit);
        this.Controls.Add(this.dateFormatSettingsLabel);
        this.Controls.Add(this.settingsPanLabel);
        this.Controls.Add(this.testInputLabel);
        this.Controls.Add(this.predefinedFormatsList);
        this.Controls.Add(this.predefinedFormatsLabel);
        this.Controls.Add(this.formatEdit);
        this.Controls.Add(this.editFormatLabel);
        this.Name = "DataEditorFormatOptions";
        this.Size = new System.Drawing.Size(432, 280);
        ((System.ComponentModel.ISupportInitialize)(this.testInputEdit.Properties)).EndInit();
        this.ResumeLayout(false);
    }

    private void LocalizeCaptions()
    {
        editFormatLabel.Text = FormattingLabels.EditFormat();
        predefinedFormatsLabel.Text = FormattingLabels.PredefinedFormats();
        testInputLabel.Text = FormattingLabels.TestInput();
        dateFormatSettingsLabel.Text = FormattingLabels.DateFormatSettings();
    }

    #region Event handlers
    private void OnPredefinedFormatChanged(object sender, EventArgs e)
    {
        // SelectedIndex is -1 when nothing is selected, which OnEditFormatChanged sets for text
        // that matches no pattern.
        if (predefinedFormatsList.SelectedIndex >= 0 && !updatingText)
            formatEdit.Text = formatPatterns[predefinedFormatsList.SelectedIndex];
    }

    private void OnEditFormatChanged(object sender, EventArgs e)
    {
        string s = formatEdit.Text.Trim();
        updatingText = true;
        // Empty text selects item 7 ("G") to show the default that will be saved, while the box
        // itself stays empty. Another example: " d " trims to "d" and selects item 0, and the
        // guard keeps the box from being rewritten to "d".
        if (s == string.Empty)
            predefinedFormatsList.SelectedIndex = 7;
        else
        {
            predefinedFormatsList.SelectedIndex = -1;
            for (int i = 0; i < formatPatterns.Length; i++)
            {
                if (formatPatterns[i] == s)
                {
                    predefinedFormatsList.SelectedIndex = i;
                    break;
                }
            }
        }
        // The mask gets the untrimmed text, so the preview uses exactly what was typed.
        testInputEdit.Properties.Mask.EditMask = formatEdit.Text;
        updatingText = false;
    }
    #endregion
}
#endregion
