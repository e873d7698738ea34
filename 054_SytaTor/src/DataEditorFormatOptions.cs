/*
 * Options page for the data editor's date edit format. A text box holds a .NET date format string,
 * a list offers thirteen standard specifiers, and a masked test input previews the format on the
 * current date. LoadToControls opens the "DataEditor" option group and fills the text box.
 * ApplyChanges or DiscardChanges then closes that group, so one of them is expected after each
 * load. Typing in the text box selects the matching list entry, picking a list entry writes its
 * specifier into the text box, and a shared flag stops the two handlers from feeding each other.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor;
using JallaRel.DbTools.Controls;
using Devart.SytaTor.Utils;

class DataEditorFormatOptions : BaseOptionsControl
{
  private System.Windows.Forms.TextBox edEditFormat;
  private System.Windows.Forms.ListBox lbxPredefinedFormats;
  private System.Windows.Forms.Label lbEditFormat;
  private System.Windows.Forms.Label lbPredefinedFormats;
  private System.Windows.Forms.Label lbTestInput;
  private LineControl lbSettingsPan;
  private System.Windows.Forms.Label lbDateFormatSettings;
  private DevExpress.XtraEditors.TextEdit edTestInput;
  /// <summary>
  /// True only while edEditFormat_TextChanged is changing the list selection. During that time the
  /// list handler leaves the text box alone instead of overwriting what the user typed.
  /// </summary>
  private bool FFormLoaded;
  private System.ComponentModel.IContainer components = null;
  private DataEditorOptionGroup FDataEditorOpts = null;
  /// <summary>
  /// Standard DateTime format specifiers in the same order as the thirteen list captions added in
  /// the constructor, so a list index picks the specifier at that index. Index 7 is "G", the
  /// fallback for empty input. Reordering either list breaks the mapping.
  /// </summary>
  private string [] cFormats = new string[]{"d", "D", "t", "T", "f", "F", "g", "G", "m", "r", "s", "u", "y"};

  //---------------------------------------------------------------------
  public DataEditorFormatOptions()
  {
    InitializeComponent();
    LoadOptionsStrings();
    // Seeds the preview with the current moment, so the mask later set by edEditFormat_TextChanged
    // has a date to show.
    edTestInput.EditValue = DateTime.Now;
    edTestInput.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
    edTestInput.Properties.Mask.BeepOnError = true;
    ControlsHelper.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
    edTestInput.Properties.ReadOnly= false;
    // Items must be loaded from resource files
    lbxPredefinedFormats.Items.AddRange(new object[] 
                                          {
                                            SR.ShortDate,
                                            SR.LongDate, 
                                            SR.ShortTime, 
                                            SR.LongTime, 
                                            SR.FullDatetimeShortTime, 
                                            SR.FullDateTimeLongTime, 
                                            SR.GeneralDateTimeShortTime, 
                                            SR.GeneralDateTimeLongTime, 
                                            SR.MounthDay, 
                                            SR.RFC1123, 
                                            SR.SortableDateTime, 
                                            SR.UniversalSortableDateTime, 
                                            SR.YearMounth
                                          });
  }

  /// <summary>
  /// The designer container is released only on an explicit dispose; base.Dispose then releases the
  /// child controls.
  /// </summary>
  protected override void Dispose( bool disposing )
  {
    if( disposing )
    {
      if (components != null) components.Dispose();
    }
    base.Dispose( disposing );
  }

  //---------------------------------------------------------------------
  public override string HelpKeyword { get { return CommonHelpKeywords.OptionsDataEditorFormat; } }

  //---------------------------------------------------------------------
  #region Component Designer generated code
  /// <summary> 
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
      this.edEditFormat = new System.Windows.Forms.TextBox();
      this.lbxPredefinedFormats = new System.Windows.Forms.ListBox();
      this.lbEditFormat = new System.Windows.Forms.Label();
      this.lbPredefinedFormats = new System.Windows.Forms.Label();
      this.lbTestInput = new System.Windows.Forms.Label();
      this.lbDateFormatSettings = new System.Windows.Forms.Label();
      this.lbSettingsPan = new Devart.SytaTor.LineControl();
      this.edTestInput = new DevExpress.XtraEditors.TextEdit();
      ((System.ComponentModel.ISupportInitialize)(this.edTestInput.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // edEditFormat
      // 
      this.edEditFormat.Location = new System.Drawing.Point(16, 38);
      this.edEditFormat.Name = "edEditFormat";
      this.edEditFormat.Size = new System.Drawing.Size(272, 20);
      this.edEditFormat.TabIndex = 0;
      this.edEditFormat.Text = "";
      this.edEditFormat.TextChanged += new System.EventHandler(this.edEditFormat_TextChanged);
      // 
      // lbxPredefinedFormats
      // 
      this.lbxPredefinedFormats.Location = new System.Drawing.Point(16, 83);
      this.lbxPredefinedFormats.Name = "lbxPredefinedFormats";
      this.lbxPredefinedFormats.Size = new System.Drawing.Size(272, 95);
      this.lbxPredefinedFormats.TabIndex = 1;
      this.lbxPredefinedFormats.SelectedIndexChanged += new System.EventHandler(this.lbxPredefinedFormats_SelectedIndexChanged);
      // 
      // lbEditFormat
      // 
      this.lbEditFormat.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbEditFormat.Location = new System.Drawing.Point(16, 23);
      this.lbEditFormat.Name = "lbEditFormat";
      this.lbEditFormat.TabIndex = 3;
      // 
      // lbPredefinedFormats
      // 
      this.lbPredefinedFormats.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbPredefinedFormats.Location = new System.Drawing.Point(16, 68);
      this.lbPredefinedFormats.Name = "lbPredefinedFormats";
      this.lbPredefinedFormats.TabIndex = 4;
      this.lbPredefinedFormats.Size = new System.Drawing.Size(300, 16);
      // 
      // lbTestInput
      // 
      this.lbTestInput.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbTestInput.Location = new System.Drawing.Point(16, 188);
      this.lbTestInput.Name = "lbTestInput";
      this.lbTestInput.TabIndex = 5;
      // 
      // lbDateFormatSettings
      // 
      this.lbDateFormatSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbDateFormatSettings.AutoSize = true;
      this.lbDateFormatSettings.Location = new System.Drawing.Point(8, 0);
      this.lbDateFormatSettings.Name = "lbDateFormatSettings";
      this.lbDateFormatSettings.Size = new System.Drawing.Size(88, 16);
      this.lbDateFormatSettings.TabIndex = 0;
      // 
      // lbSettingsPan
      // 
      this.lbSettingsPan.Location = new System.Drawing.Point(56, 6);
      this.lbSettingsPan.Name = "lbSettingsPan";
      this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
      // 
      // edTestInput
      // 
      this.edTestInput.EditValue = "";
      this.edTestInput.Location = new System.Drawing.Point(16, 203);
      this.edTestInput.Name = "edTestInput";
      this.edTestInput.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
      this.edTestInput.Properties.Mask.UseMaskAsDisplayFormat = true;
      this.edTestInput.Size = new System.Drawing.Size(272, 22);
      this.edTestInput.TabIndex = 105;
      // 
      // DataEditorFormatOptions
      // 
      this.Controls.Add(this.lbDateFormatSettings);
      this.Controls.Add(this.lbSettingsPan);
      this.Controls.Add(this.edTestInput);
      this.Controls.Add(this.lbTestInput);
      this.Controls.Add(this.lbxPredefinedFormats);
      this.Controls.Add(this.lbPredefinedFormats);
      this.Controls.Add(this.edEditFormat);
      this.Controls.Add(this.lbEditFormat);
      this.Name = "DataEditorFormatOptions";
      ((System.ComponentModel.ISupportInitialize)(this.edTestInput.Properties)).EndInit();
      this.ResumeLayout(false);

  }
  #endregion

  /// <summary>
  /// Sets label captions from localized resources. The constructor calls it after
  /// InitializeComponent has created the labels.
  /// </summary>
  private void LoadOptionsStrings()
  {
      lbEditFormat.Text = OptionsRes.DataEditorFormatOptions_lbEditFormatText;
      lbPredefinedFormats.Text = OptionsRes.DataEditorFormatOptions_lbPredefinedFormatsText;
      lbTestInput.Text = OptionsRes.DataEditorFormatOptions_lbTestInputText;
      lbDateFormatSettings.Text = OptionsRes.DataEditorFormatOptions_lbDateFormatSettingsText;
  }

  //---------------------------------------------------------------------
  public override void LoadToControls()
  {
    // FDataEditorOpts is assigned only here, so ApplyChanges needs an earlier call to this method.
    FDataEditorOpts = (DataEditorOptionGroup)ServiceManager.Options.StartEditGroup("DataEditor");
    base.LoadToControls();
    string dateFormat = FDataEditorOpts.DateEditFormat;
    // An empty stored format is shown as "G". Assigning the text then fires
    // edEditFormat_TextChanged, which selects the list entry and sets the preview mask.
    if( dateFormat == "" ) dateFormat = "G";
    edEditFormat.Text = dateFormat;
  }

  //---------------------------------------------------------------------
  public override void ApplyChanges()
  {
    base.ApplyChanges();
    // Surrounding spaces are dropped and blank input is saved as "G", so the stored value is never
    // empty. For example, " d " is stored as "d".
    string dateFormat = edEditFormat.Text.Trim();
    if( dateFormat == "" ) dateFormat = "G";
    FDataEditorOpts.DateEditFormat = dateFormat;
    // Passing true commits the edited group; DiscardChanges passes false instead.
    ServiceManager.Options.FinishEditGroup("DataEditor", true);
  }

  //---------------------------------------------------------------------
  public override void DiscardChanges()
  {
    base.DiscardChanges();
    ServiceManager.Options.FinishEditGroup("DataEditor", false);
  }

  //---------------------------------------------------------------------
  private void lbxPredefinedFormats_SelectedIndexChanged(object sender, System.EventArgs e)
  {
    // Ignores -1 (nothing selected) and any selection made by edEditFormat_TextChanged. Writing
    // the text back in that case would replace the user's exact input and re-enter that handler.
    if( lbxPredefinedFormats.SelectedIndex >= 0 && !FFormLoaded )
      edEditFormat.Text = cFormats[lbxPredefinedFormats.SelectedIndex];
  }

  //---------------------------------------------------------------------
  private void edEditFormat_TextChanged(object sender, System.EventArgs e)
  {
    string s = edEditFormat.Text.Trim();
    FFormLoaded = true;
    // Blank text highlights "G" at index 7, matching the default that load and apply substitute.
    if( s == string.Empty )
      lbxPredefinedFormats.SelectedIndex = 7;
    else
    {
      // Clearing the selection first leaves nothing highlighted for a custom pattern such as
      // "dd.MM.yyyy". An exact match such as "s" selects entry 10.
      lbxPredefinedFormats.SelectedIndex = -1;
      for( int i = 0; i < cFormats.Length; i++ )
        if( cFormats[i] == s )
        {
          lbxPredefinedFormats.SelectedIndex = i;
          break;
        }
    }
    // The test input's DateTime mask follows the edited format and also serves as its display
    // format, so the current value is shown in that format.
    edTestInput.Properties.Mask.EditMask = edEditFormat.Text;
    FFormLoaded = false;
  }
}
