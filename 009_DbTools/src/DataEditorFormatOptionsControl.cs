/*
 * Options page that edits the date format stored under the DateEditFormat option and previews it
 * in a date-masked test editor. The format text box and the list of standard .NET date format
 * specifiers keep each other in step through two change handlers. The updatingFormat flag stops
 * those handlers from feeding back into each other. Loading reads the stored value and applying
 * writes the trimmed text back, and both turn an empty format into G.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

internal class DataEditorFormatOptionsControl : BaseOptionsControl
{
  private TextBox edEditFormat;
  private ListBox lbxPredefinedFormats;
  private Label lbEditFormat;
  private Label lbPredefinedFormats;
  private Label lbTestInput;
  private Label lbSettingsPan;
  private Label lbDateFormatSettings;
  /// <summary>
  /// Set while OnEditFormatTextChanged moves the list selection, so OnPredefinedFormatSelected does
  /// not copy a list entry back into the text box in the middle of that update.
  /// </summary>
  private bool updatingFormat;
  private System.ComponentModel.IContainer components;
  private DevExpress.XtraEditors.TextEdit edTestInput;
  /// <summary>
  /// Matched by position to the 13 list captions added in the constructor; index 7 is G.
  /// </summary>
  private string[] predefinedFormats = new string[] { "d", "D", "t", "T", "f", "F", "g", "G", "m", "r", "s", "u", "y" };

  public DataEditorFormatOptionsControl()
  {
    this.InitializeComponent();
    this.LocalizeComponent();
    this.id = ConfigRes.OptionPageDataEditorFormat;
    this.edTestInput.EditValue = DateTime.Now;
    this.edTestInput.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
    this.edTestInput.Properties.Mask.BeepOnError = true;
    WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
    this.edTestInput.Properties.ReadOnly = false;
    // These captions must stay in the same order as predefinedFormats, because the selected list
    // index is used directly as an index into that array.
    this.lbxPredefinedFormats.Items.AddRange(new object[] { 
      ResourceStrings.gl(), ResourceStrings.o7(), ResourceStrings.gk(), ResourceStrings.o5(), ResourceStrings.q8(), ResourceStrings.q9(), ResourceStrings.q5(), ResourceStrings.q6(), ResourceStrings.ow(), ResourceStrings.ho(), 
      ResourceStrings.f3(), ResourceStrings.by(), ResourceStrings.b()
     });
  }

  protected override void Dispose(bool disposing)
  {
      if (disposing && (this.components != null))
      {
          this.components.Dispose();
      }
      base.Dispose(disposing);
  }

  public override void LoadToControls()
  {
    base.LoadToControls();
    string str = ServiceManager.Options.GetValue("DateEditFormat").ToString();
    if (str == "")
    {
      str = "G";
    }
    this.edEditFormat.Text = str;
  }

  public override void ApplyChanges()
  {
    base.ApplyChanges();
    string str = this.edEditFormat.Text.Trim();
    if (str == "")
    {
      str = "G";
    }
    ServiceManager.Options.SetValue("DateEditFormat", str);
  }

  private void InitializeComponent()
  {
    this.edEditFormat = new System.Windows.Forms.TextBox();
    this.lbxPredefinedFormats = new System.Windows.Forms.ListBox();
    this.lbEditFormat = new System.Windows.Forms.Label();
    this.lbPredefinedFormats = new System.Windows.Forms.Label();
    this.lbTestInput = new System.Windows.Forms.Label();
    this.lbDateFormatSettings = new System.Windows.Forms.Label();
    this.lbSettingsPan = new System.Windows.Forms.Label();
    this.edTestInput = new DevExpress.XtraEditors.TextEdit();
    this.edTestInput.Properties.BeginInit();
    this.SuspendLayout();
    // 
    // edEditFormat
    // 
    this.edEditFormat.Location = new System.Drawing.Point(16, 38);
    this.edEditFormat.Name = "edEditFormat";
    this.edEditFormat.Size = new System.Drawing.Size(272, 20);
    this.edEditFormat.TabIndex = 0;
    this.edEditFormat.Text = "";
    this.edEditFormat.TextChanged += new System.EventHandler(this.OnEditFormatTextChanged);
    // 
    // lbxPredefinedFormats
    // 
    this.lbxPredefinedFormats.Location = new System.Drawing.Point(16, 83);
    this.lbxPredefinedFormats.Name = "lbxPredefinedFormats";
    this.lbxPredefinedFormats.Size = new System.Drawing.Size(272, 95);
    this.lbxPredefinedFormats.TabIndex = 1;
    this.lbxPredefinedFormats.SelectedIndexChanged += new System.EventHandler(this.OnPredefinedFormatSelected);
    // 
    // lbEditFormat
    // 
    this.lbEditFormat.Location = new System.Drawing.Point(16, 23);
    this.lbEditFormat.Name = "lbEditFormat";
    this.lbEditFormat.TabIndex = 3;
    // 
    // lbPredefinedFormats
    // 
    this.lbPredefinedFormats.Location = new System.Drawing.Point(16, 68);
    this.lbPredefinedFormats.Name = "lbPredefinedFormats";
    this.lbPredefinedFormats.TabIndex = 4;
    this.lbPredefinedFormats.Size = new System.Drawing.Size(300, 16);
    // 
    // lbTestInput
    // 
    this.lbTestInput.Location = new System.Drawing.Point(16, 188);
    this.lbTestInput.Name = "lbTestInput";
    this.lbTestInput.TabIndex = 5;
    // 
    // lbDateFormatSettings
    // 
    this.lbDateFormatSettings.AutoSize = true;
    this.lbDateFormatSettings.Location = new System.Drawing.Point(8, 0);
    this.lbDateFormatSettings.Name = "lbDateFormatSettings";
    this.lbDateFormatSettings.Size = new System.Drawing.Size(88, 16);
    this.lbDateFormatSettings.TabIndex = 0;
    // 
    // lbSettingsPan
    // 
    this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
    this.lbSettingsPan.Location = new System.Drawing.Point(56, 6);
    this.lbSettingsPan.Name = "lbSettingsPan"; 
    this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
    this.lbSettingsPan.TabIndex = 104;
    // 
    // edTestInput
    // 
    this.edTestInput.EditValue = "";
    this.edTestInput.Location = new System.Drawing.Point(16, 203);
    this.edTestInput.Name = "edTestInput";
    this.edTestInput.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
    this.edTestInput.Properties.Mask.UseMaskAsDisplayFormat = true;
    this.edTestInput.Size = new System.Drawing.Size(272, 22);
    this.edTestInput.TabIndex = 105;
    // 
    // DataEditorFormatOptions
    // 
    this.Controls.Add(this.edTestInput);
    this.Controls.Add(this.lbDateFormatSettings);
    this.Controls.Add(this.lbSettingsPan);
    this.Controls.Add(this.lbTestInput);
    this.Controls.Add(this.lbxPredefinedFormats);
    this.Controls.Add(this.lbPredefinedFormats);
    this.Controls.Add(this.edEditFormat);
    this.Controls.Add(this.lbEditFormat);
    this.Name = "DataEditorFormatOptions";
    this.Size = new System.Drawing.Size(432, 280);
    this.edTestInput.Properties.EndInit();
    this.ResumeLayout(false);
  }

  private void LocalizeComponent()
  {
    this.lbEditFormat.Text = OptionLabelTexts.cq();
    this.lbPredefinedFormats.Text = OptionLabelTexts.cp();
    this.lbTestInput.Text = OptionLabelTexts.co();
    this.lbDateFormatSettings.Text = OptionLabelTexts.cr();
  }

  private void OnPredefinedFormatSelected(object sender, EventArgs e)
  {
    if ((this.lbxPredefinedFormats.SelectedIndex >= 0) && !this.updatingFormat)
    {
      this.edEditFormat.Text = this.predefinedFormats[this.lbxPredefinedFormats.SelectedIndex];
    }
  }

  private void OnEditFormatTextChanged(object sender, EventArgs e)
  {
    string str = this.edEditFormat.Text.Trim();
    this.updatingFormat = true;
    if (str == string.Empty)
    {
      // Empty text selects index 7, which is G, the same default that loading and applying use.
      this.lbxPredefinedFormats.SelectedIndex = 7;
    }
    else
    {
      // The selection is cleared first, so a custom format such as dd.MM.yyyy leaves nothing
      // selected, while T finds index 3.
      this.lbxPredefinedFormats.SelectedIndex = -1;
      for (int i = 0; i < this.predefinedFormats.Length; i++)
      {
        if (this.predefinedFormats[i] == str)
        {
          this.lbxPredefinedFormats.SelectedIndex = i;
          break;
        }
      }
    }
    // The mask is used as the display format, so the test editor shows its value in the typed
    // format.
    this.edTestInput.Properties.Mask.EditMask = this.edEditFormat.Text;
    this.updatingFormat = false;
  }

}
