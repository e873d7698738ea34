/*
 * Three option pages for a text editor, each a BaseOptionsControl that copies settings out of
 * ServiceManager.Options in LoadToControls and writes them back in ApplyChanges. The font and
 * colors page copies the per-element TextElement settings into a working sorted list. Its event
 * handlers edit the entry for the display name picked in the list box, while one font family and
 * size are shared by every element. A sample label previews the result, and fixed-pitch fonts
 * found through GDI at construction are shown bold in the family list. The format page maps three
 * checkboxes; the tabs page maps the indent mode, tab size and tab handling, and ValidateControls
 * range-checks the tab size.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.Common;
using JallaRel.DbTools.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Edits stay in updtdItems until ApplyChanges. LoadToControls creates that list, so every
	/// handler that indexes it depends on LoadToControls having run first.
	/// </summary>
	public class TextEditorFontColorsOptions : BaseOptionsControl
	{
	  private System.Windows.Forms.Button btDefaults;
	  private System.Windows.Forms.ComboBox cbFontFamily;
	  private System.Windows.Forms.Label lbFontSample;
	  private System.Windows.Forms.ComboBox cbSize;
	  private System.ComponentModel.IContainer components;
	  private System.Windows.Forms.ListBox lbItems;
    private ColorEdit cbForeColor;
    private ColorEdit cbBackColor;
    private CheckBox chkItalic;
    private Label lbFontSize;
    private Label lbDisplayItems;
    private Label lbForeColor;
    private Label lbBackColor;
    private Label lbFontSampleSignature;
    private Label lbFontName;
    private CheckBox chkBold;
    /// <summary>
    /// Working copy of the font and color entries, keyed as in OptionService.FontColorsOptions,
    /// with TextElement values.
    /// </summary>
    private SortedList updtdItems;
    /// <summary>
    /// Font family applied to every element, not stored per element until ApplyChanges copies it
    /// into each one.
    /// </summary>
    private string currentFontFamily;
    /// <summary>
    /// Point size applied to every element, kept within 4 to 128 by UpdateFontSize.
    /// </summary>
    private int currentSize;
    /// <summary>
    /// Names collected by EnumFontFamExProc, which keeps families whose pitch flag is set; the
    /// family combo draws these names in bold.
    /// </summary>
    private ArrayList boldFontFamilies;

    public TextEditorFontColorsOptions()
    {
      InitializeComponent();
      // Runs after InitializeComponent because it assigns text to controls created there.
      SetResourceStrings();

      boldFontFamilies = new ArrayList(50);

      NativeMethods.LogFont lFont = new NativeMethods.LogFont();
      lFont.lfCharSet = 1/*DEFAULT_CHARSET*/;
      lFont.lfPitchAndFamily = 1 /*FIXED_PITCH*/;

      // Fonts are enumerated before the family combo is filled, so the bold list is complete by
      // the time items are drawn.
      using (Graphics g = CreateGraphics())
      {
        IntPtr hdc = g.GetHdc();
        UnsafeNativeMethods.EnumFontFamiliesEx(hdc, ref lFont, new
          UnsafeNativeMethods.FONTENUMPROC(this.EnumFontFamExProc), 0, 0);
        g.ReleaseHdc(hdc);
      }

      foreach (FontFamily fam in FontFamily.Families)
        cbFontFamily.Items.Add(fam.Name);

      cbFontFamily.SelectedIndex = 0;

      // Only 6 to 24 are offered in the list, but UpdateFontSize accepts any typed size from 4 to
      // 128.
      for (int ctr = 6; ctr <= 24; ctr++)
        cbSize.Items.Add(ctr);
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    private string sysMetricsFontName = "";

    /// <summary>
    /// GDI callback, called once per enumerated font; returning 1 asks the enumeration to continue.
    /// </summary>
    private int EnumFontFamExProc(ref NativeMethods.ENUMLOGFONT font, IntPtr ntm, int fontType, IntPtr lParam)
    {
      if (String.Compare(font.elfFullName, sysMetricsFontName) != 0)
        if ((font.elfLogFont.lfPitchAndFamily & 1) != 0)
          boldFontFamilies.Add(font.elfFullName);
      return 1;
    }

	  public override void LoadToControls()
	  {
      OptionService options = (OptionService)ServiceManager.Options;
      // Copies the option entries into a new list, so Cancel-style paths that skip ApplyChanges
      // leave the stored entries as they were. Font name and size come from the "Plain Text"
      // entry.
      updtdItems = new SortedList(options.FontColorsOptions);
      currentFontFamily = ((TextElement)updtdItems["Plain Text"]).FontName;
      currentSize = Convert.ToInt32(((TextElement)updtdItems["Plain Text"]).FontSize);

      // The list box is filled only on the first load, so reloading does not add duplicate names.
      if (lbItems.Items.Count == 0)
      {
        foreach (object item in updtdItems.Values)
          lbItems.Items.Add(((TextElement)item).DisplayName);
      }

      // Selecting the plain text item raises lbItems_SelectedIndexChanged when the selection
      // changes, which loads its colors and style into the controls.
      lbItems.SelectedIndex = lbItems.FindString(ResourceStrings.PlainText());
      // SelectionChangeCommitted is not raised for a selection set in code, which is why
      // currentFontFamily was assigned directly above.
      cbFontFamily.SelectedIndex = cbFontFamily.FindString(currentFontFamily);
      cbSize.Text = currentSize.ToString();
	  }

	  /// <summary>
	  /// Writes the shared family and size into every entry. Each value is stored by position in
	  /// both lists, so index ctr must name the same key in updtdItems and in FontColorsOptions.
	  /// </summary>
	  public override void ApplyChanges()
    {
      for (int ctr = 0; ctr < updtdItems.Count; ctr++)
      {
        TextElement value = (TextElement)updtdItems.GetByIndex(ctr);
        value.FontName = currentFontFamily;
        value.FontSize = currentSize;
        updtdItems.SetByIndex(ctr, value);

        ((OptionService)ServiceManager.Options).FontColorsOptions.SetByIndex(ctr, value);
      }
    }

    /// <summary>
    /// Maps the selected display name back to its key by a linear scan, because the sorted list box
    /// orders by display name, not by key. Returns null when no entry has that name.
    /// </summary>
    private string GetDisplayValue()
    {
      string displayItemName = (string)lbItems.SelectedItem;
      foreach (DictionaryEntry item in updtdItems)
      {
        if (displayItemName.CompareTo(((TextElement)item.Value).DisplayName) == 0)
          return (string)item.Key;
      }
      return null;
    }

    private void UpdateLbFontSample()
    {
		WinUtils.FixFPU();
		lbFontSample.Font = new Font(currentFontFamily, (float)currentSize,
        ((TextElement)updtdItems[GetDisplayValue()]).ItemFontStyle);
    }

    private void UpdateFontSize()
    {
      // Keeps the text up to its last digit, so "12pt" becomes "12". Text with no digit gives an
      // empty string, which fails to parse.
      string AValue = cbSize.Text.Substring(0, 1 + cbSize.Text.LastIndexOfAny(new char[]{'0','1','2','3','4','5','6','7','8','9'}));
      try
      {
        int tmp = int.Parse(AValue);
        // Out-of-range values are routed into the same catch as parse failures.
        if (tmp < 4 || tmp > 128)
          throw new FormatException();
        currentSize = tmp;
      }
      catch
      {
        // The finally block still runs here, so the box is reset to the last good size and the
        // sample is not redrawn.
        return;
      }
      finally
      {
        // On success this shows the normalized number; on failure it restores the previous value.
        cbSize.Text = currentSize.ToString();
      }
      UpdateLbFontSample();
    }

    /// <summary>
    /// chkBold and chkItalic share chkBold_CheckedChanged. The family combo is owner-drawn so
    /// DrawItem can render bold names, and the sample label's Paint handler adds the optional
    /// border. Control texts are set later by SetResourceStrings.
    /// </summary>
    private void InitializeComponent()
    {
      this.chkItalic = new CheckBox();
      this.chkBold = new CheckBox();
      this.cbSize = new System.Windows.Forms.ComboBox();
      this.lbFontSize = new System.Windows.Forms.Label();
      this.btDefaults = new System.Windows.Forms.Button();
      this.cbForeColor = new ColorEdit();
      this.lbItems = new System.Windows.Forms.ListBox();
      this.cbFontFamily = new System.Windows.Forms.ComboBox();
      this.lbFontSample = new System.Windows.Forms.Label();
      this.cbBackColor = new ColorEdit();
      this.lbDisplayItems = new System.Windows.Forms.Label();
      this.lbForeColor = new System.Windows.Forms.Label();
      this.lbBackColor = new System.Windows.Forms.Label();
      this.lbFontSampleSignature = new System.Windows.Forms.Label();
      this.lbFontName = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.cbForeColor.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbBackColor.Properties)).BeginInit();
      this.SuspendLayout();
      // chkItalic
      this.chkItalic.FlatStyle = FlatStyle.System;
      this.chkItalic.Location = new System.Drawing.Point(304, 60);
      this.chkItalic.Name = "chkItalic";
      this.chkItalic.Size = new System.Drawing.Size(72, 24);
      this.chkItalic.TabIndex = 30;
      this.chkItalic.CheckedChanged += new System.EventHandler(this.chkBold_CheckedChanged);
      // chkBold
      this.chkBold.FlatStyle = FlatStyle.System;
      this.chkBold.Location = new System.Drawing.Point(232, 60);
      this.chkBold.Name = "chkBold";
      this.chkBold.Size = new System.Drawing.Size(72, 24);
      this.chkBold.TabIndex = 29;
      this.chkBold.CheckedChanged += new System.EventHandler(this.chkBold_CheckedChanged);
      // cbSize
      this.cbSize.Location = new System.Drawing.Point(232, 20);
      this.cbSize.Name = "cbSize";
      this.cbSize.Size = new System.Drawing.Size(64, 21);
      this.cbSize.TabIndex = 25;
      this.cbSize.Validating += new CancelEventHandler(cbSize_Validating);
      this.cbSize.SelectedIndexChanged += new System.EventHandler(this.cbSize_SelectedIndexChanged);
      // lbFontSize
      this.lbFontSize.AutoSize = true;
      this.lbFontSize.FlatStyle = FlatStyle.System;
      this.lbFontSize.Location = new System.Drawing.Point(232, 4);
      this.lbFontSize.Name = "lbFontSize";
      this.lbFontSize.Size = new System.Drawing.Size(29, 16);
      this.lbFontSize.TabIndex = 24;
      // btDefaults
      this.btDefaults.FlatStyle = FlatStyle.System;
      this.btDefaults.Location = new System.Drawing.Point(304, 20);
      this.btDefaults.Name = "btDefaults";
      this.btDefaults.Size = new System.Drawing.Size(80, 23);
      this.btDefaults.TabIndex = 26;
      this.btDefaults.Click += new System.EventHandler(this.btDefaults_Click);
      // cbForeColor
      this.cbForeColor.EditValue = Color.Empty;
      this.cbForeColor.Location = new System.Drawing.Point(232, 108);
      this.cbForeColor.Name = "cbForeColor";
      this.cbForeColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbForeColor.Properties.LookAndFeel.Style = LookAndFeelStyle.Style3D;
      this.cbForeColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.cbForeColor.Size = new System.Drawing.Size(152, 20);
      this.cbForeColor.TabIndex = 32;
      this.cbForeColor.EditValueChanged += new EventHandler(cbForeColor_ColorChanged);
      // lbItems
      this.lbItems.Location = new System.Drawing.Point(8, 65);
      this.lbItems.Name = "lbItems";
      this.lbItems.Size = new System.Drawing.Size(200, 121);
      this.lbItems.TabIndex = 28;
      this.lbItems.Sorted = true;
      this.lbItems.SelectedIndexChanged += new System.EventHandler(this.lbItems_SelectedIndexChanged);
      // cbFontFamily
      this.cbFontFamily.DrawMode = DrawMode.OwnerDrawFixed;
      this.cbFontFamily.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbFontFamily.Location = new System.Drawing.Point(8, 20);
      this.cbFontFamily.Name = "cbFontFamily";
      this.cbFontFamily.Size = new System.Drawing.Size(200, 21);
      this.cbFontFamily.TabIndex = 22;
      this.cbFontFamily.DrawItem += new DrawItemEventHandler(cbFontFamily_DrawItem);
      this.cbFontFamily.SelectionChangeCommitted += new EventHandler(cbFontFamily_SelectionChangeCommitted);
      // lbFontSample
      this.lbFontSample.BackColor = Color.White;
      this.lbFontSample.BorderStyle = BorderStyle.FixedSingle;
      this.lbFontSample.Location = new System.Drawing.Point(8, 213);
      this.lbFontSample.Name = "lbFontSample";
      this.lbFontSample.Size = new System.Drawing.Size(384, 48);
      this.lbFontSample.TabIndex = 23;
      this.lbFontSample.TextAlign = ContentAlignment.MiddleCenter;
      this.lbFontSample.Paint += new PaintEventHandler(lbFontSample_Paint);
      // cbBackColor
      this.cbBackColor.EditValue = Color.Empty;
      this.cbBackColor.Location = new System.Drawing.Point(232, 156);
      this.cbBackColor.Name = "cbBackColor";
      this.cbBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbBackColor.Properties.LookAndFeel.Style = LookAndFeelStyle.Style3D;
      this.cbBackColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.cbBackColor.Size = new System.Drawing.Size(152, 20);
      this.cbBackColor.TabIndex = 34;
      this.cbBackColor.ColorChanged += new EventHandler(cbBackColor_ColorChanged);
      // lbDisplayItems
      this.lbDisplayItems.AutoSize = true;
      this.lbDisplayItems.FlatStyle = FlatStyle.System;
      this.lbDisplayItems.Location = new System.Drawing.Point(8, 49);
      this.lbDisplayItems.Name = "lbDisplayItems";
      this.lbDisplayItems.Size = new System.Drawing.Size(75, 16);
      this.lbDisplayItems.TabIndex = 27;
      // lbForeColor
      this.lbForeColor.AutoSize = true;
      this.lbForeColor.FlatStyle = FlatStyle.System;
      this.lbForeColor.Location = new System.Drawing.Point(232, 92);
      this.lbForeColor.Name = "lbForeColor";
      this.lbForeColor.Size = new System.Drawing.Size(87, 16);
      this.lbForeColor.TabIndex = 31;
      // lbBackColor
      this.lbBackColor.AutoSize = true;
      this.lbBackColor.FlatStyle = FlatStyle.System;
      this.lbBackColor.Location = new System.Drawing.Point(232, 140);
      this.lbBackColor.Name = "lbBackColor";
      this.lbBackColor.Size = new System.Drawing.Size(92, 16);
      this.lbBackColor.TabIndex = 33;
      // lbFontSampleSignature
      this.lbFontSampleSignature.AutoSize = true;
      this.lbFontSampleSignature.FlatStyle = FlatStyle.System;
      this.lbFontSampleSignature.Location = new System.Drawing.Point(8, 196);
      this.lbFontSampleSignature.Name = "lbFontSampleSignature";
      this.lbFontSampleSignature.Size = new System.Drawing.Size(46, 16);
      this.lbFontSampleSignature.TabIndex = 35;
      // lbFontName
      this.lbFontName.AutoSize = true;
      this.lbFontName.FlatStyle = FlatStyle.System;
      this.lbFontName.Location = new System.Drawing.Point(8, 4);
      this.lbFontName.Name = "lbFontName";
      this.lbFontName.Size = new System.Drawing.Size(219, 16);
      this.lbFontName.TabIndex = 21;
      // TextEditorFontColorsOptions
      this.Controls.Add(this.chkBold);
      this.Controls.Add(this.cbSize);
      this.Controls.Add(this.lbFontSize);
      this.Controls.Add(this.btDefaults);
      this.Controls.Add(this.cbForeColor);
      this.Controls.Add(this.lbItems);
      this.Controls.Add(this.cbFontFamily);
      this.Controls.Add(this.lbFontSample);
      this.Controls.Add(this.cbBackColor);
      this.Controls.Add(this.lbDisplayItems);
      this.Controls.Add(this.lbForeColor);
      this.Controls.Add(this.lbBackColor);
      this.Controls.Add(this.lbFontSampleSignature);
      this.Controls.Add(this.lbFontName);
      this.Controls.Add(this.chkItalic);
      this.Name = "TextEditorFontColorsOptions";
      this.Size = new System.Drawing.Size(400, 271);
      ((System.ComponentModel.ISupportInitialize)(this.cbForeColor.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbBackColor.Properties)).EndInit();
      this.ResumeLayout(false);

    }
    
    private void SetResourceStrings()
    {
      chkItalic.Text = OptionLabelTexts.Italic();
      chkBold.Text = OptionLabelTexts.Bold();
      lbFontSize.Text = OptionLabelTexts.FontSize();
      btDefaults.Text = OptionLabelTexts.Defaults();
      lbFontSample.Text = OptionLabelTexts.SampleText();
      lbDisplayItems.Text = OptionLabelTexts.DisplayItems();
      lbForeColor.Text = OptionLabelTexts.ForeColor();
      lbBackColor.Text = OptionLabelTexts.Background();
      lbFontSampleSignature.Text = OptionLabelTexts.FontSample();
      lbFontName.Text = OptionLabelTexts.FontName();
    }

    /// <summary>
    /// Draws each family name in the combo's own font, bold when the name is in boldFontFamilies,
    /// and in highlight text color when the item has focus.
    /// </summary>
    private void cbFontFamily_DrawItem(object sender, DrawItemEventArgs e)
    {
		if (e.Index < 0)
		{
		  e.DrawBackground();
		  return;
		}
		WinUtils.FixFPU();
		// The regular font is replaced if a bold match is found; only the last font created is
		// disposed at the end.
		Font fnt = new Font(e.Font.Name, e.Font.Size, System.Drawing.FontStyle.Regular);
      foreach (string s in boldFontFamilies)
        if (String.Compare(s, (string)cbFontFamily.Items[e.Index]) == 0)
        {
            WinUtils.FixFPU();
            fnt = new Font(e.Font.Name, e.Font.Size, System.Drawing.FontStyle.Bold);
            break;
        }

      e.DrawBackground();
      Color col = Color.FromKnownColor(KnownColor.WindowText);
      if ((e.State & DrawItemState.Focus) != 0)
        col = Color.FromKnownColor(KnownColor.HighlightText);
      // e.Index of -1, when the box draws with no item, returns early above, so this indexing is safe.
      e.Graphics.DrawString((string)cbFontFamily.Items[e.Index], fnt, new SolidBrush(col), e.Bounds, StringFormat.GenericDefault);
      fnt.Dispose();
    }

    /// <summary>
    /// Raised only for a user's choice. It restyles the combo's own font to bold when the chosen
    /// family is in the bold list, then makes that family current for all elements.
    /// </summary>
    private void cbFontFamily_SelectionChangeCommitted(object sender, EventArgs e)
    {
      FontStyle currentStyle = FontStyle.Regular;
      foreach(string s in boldFontFamilies)
      if (String.Compare(s, (string)cbFontFamily.SelectedItem) == 0)
      {
        currentStyle = FontStyle.Bold;
      }
	  WinUtils.FixFPU();
	  cbFontFamily.Font = new Font(cbFontFamily.Font.Name, cbFontFamily.Font.Size, currentStyle);

      currentFontFamily = (string)cbFontFamily.SelectedItem;
      UpdateLbFontSample();
    }

    /// <summary>
    /// EnabledControls is a bit set. For example, an element whose flags hold only tecForeColor
    /// enables the fore color box and disables the back color box and both style checkboxes.
    /// </summary>
    private void EnableControls(TextElement aElement)
    {
	  cbForeColor.Enabled = !((((int)aElement.EnabledControls) & (int)TextEditorTextElementCtrl.tecForeColor) == 0);
	  cbBackColor.Enabled = !((((int)aElement.EnabledControls) & (int)TextEditorTextElementCtrl.tecBackColor) == 0);
      chkItalic.Enabled = chkBold.Enabled = !((((int)aElement.EnabledControls) & (int)TextEditorTextElementCtrl.tecFontStyle) == 0);
    }

    /// <summary>
    /// Loads the selected element into the editors. Changing chkBold or chkItalic here raises
    /// chkBold_CheckedChanged, which rebuilds the style from both boxes and stores it back, so the
    /// element ends with the style shown.
    /// </summary>
    private void lbItems_SelectedIndexChanged(object sender, EventArgs e)
    {
      TextElement currentElement = (TextElement)updtdItems[GetDisplayValue()];

      EnableControls(currentElement);

      cbForeColor.Color = currentElement.ForeColor;
      cbBackColor.Color = currentElement.BackColor;
      chkBold.Checked = ((currentElement.ItemFontStyle & FontStyle.Bold) != 0);
      chkItalic.Checked = ((currentElement.ItemFontStyle & FontStyle.Italic) != 0);

      lbFontSample.Invalidate();
    }

    private void cbForeColor_ColorChanged(object sender, EventArgs e)
    {
      TextElement element = (TextElement)updtdItems[GetDisplayValue()];
      element.ForeColor = cbForeColor.Color;
      lbFontSample.ForeColor = cbForeColor.Color;
      updtdItems[GetDisplayValue()] = element;
    }

    private void cbBackColor_ColorChanged(object sender, EventArgs e)
    {
      TextElement element = (TextElement)updtdItems[GetDisplayValue()];
      element.BackColor = cbBackColor.Color;
      // Transparent or empty colors are previewed on white rather than applied to the sample.
      lbFontSample.BackColor = Color.White;
      if ((cbBackColor.Color != Color.Transparent) && (cbBackColor.Color != Color.Empty))
        lbFontSample.BackColor = cbBackColor.Color;
      updtdItems[GetDisplayValue()] = element;
    }

    /// <summary>
    /// Handles both style checkboxes, rebuilding the style from scratch so that clearing a box
    /// removes its flag.
    /// </summary>
    private void chkBold_CheckedChanged(object sender, EventArgs e)
    {
      TextElement element = (TextElement)updtdItems[GetDisplayValue()];
      FontStyle style = FontStyle.Regular;
      if (chkBold.Checked)
        style |= FontStyle.Bold;
      if (chkItalic.Checked)
        style |= FontStyle.Italic;
      element.ItemFontStyle = style;
      updtdItems[GetDisplayValue()] = element;
      UpdateLbFontSample();
    }

    /// <summary>
    /// Picks up a size typed into the box when focus leaves it; SelectedIndexChanged covers sizes
    /// picked from the list.
    /// </summary>
    private void cbSize_Validating(object sender, CancelEventArgs e)
    {
      UpdateFontSize();
    }

    private void cbSize_SelectedIndexChanged(object sender, EventArgs e)
    {
      UpdateFontSize();
    }

    /// <summary>
    /// Draws a frame around the sample text only for elements marked Bordered.
    /// </summary>
    private void lbFontSample_Paint(object sender, PaintEventArgs e)
    {
      if (!((TextElement)updtdItems[GetDisplayValue()]).Bordered)
        return;

      SizeF sz = e.Graphics.MeasureString(lbFontSample.Text, lbFontSample.Font, lbFontSample.ClientSize.Width - 4);
      // Centers the frame by halving the spare space. For example, a 380-wide client with 100-wide
      // text gives X = 140.
      PointF pt = (PointF)(lbFontSample.ClientSize - sz);
      pt.X /= 2;
      pt.Y /= 2;
      e.Graphics.DrawRectangle(new Pen(lbFontSample.ForeColor, 1), pt.X, pt.Y, sz.Width, sz.Height);
    }

    /// <summary>
    /// Refills the working list with defaults and takes the shared font from its first entry by key
    /// order.
    /// </summary>
    private void btDefaults_Click(object sender, EventArgs e)
    {
      OptionService options = (OptionService)ServiceManager.Options;
      options.FillFontColorsByDefault(updtdItems);
          
      currentFontFamily = ((TextElement)updtdItems.GetByIndex(0)).FontName;
      currentSize = Convert.ToInt32(((TextElement)updtdItems.GetByIndex(0)).FontSize);

      cbFontFamily.SelectedIndex = cbFontFamily.FindString(currentFontFamily);
      cbSize.Text = currentSize.ToString();
      // Called directly because the list selection has not changed, so its event would not fire to
      // refresh the editors.
      lbItems_SelectedIndexChanged(null, null);
    }
  }

  /// <summary>
  /// Maps three editor flags between the options service and checkboxes.
  /// </summary>
  public class TextEditorFormatOptions : BaseOptionsControl
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label panel1;
    private System.Windows.Forms.Label lbOutlining;
    private System.Windows.Forms.CheckBox cbOuliningOnOpen;
    private System.Windows.Forms.CheckBox cbCollapseRegionsOnOpen;
    private System.Windows.Forms.Label lbSyntax;
    private System.Windows.Forms.Label lbSyntaxPan;
    private System.Windows.Forms.CheckBox chkHighlightSelects;

    public TextEditorFormatOptions()
    {
      InitializeComponent();
      SetResourceStrings();
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if( components != null )
          components.Dispose();
      }
      base.Dispose( disposing );
    }

    public override void LoadToControls()
    {
      OptionService options = (OptionService)ServiceManager.Options;
      cbOuliningOnOpen.Checked = options.OutliningOnFileOpen;
      cbCollapseRegionsOnOpen.Checked = options.CollapseRegions;
      chkHighlightSelects.Checked = options.HighlightSelects;
    }

    public override void ApplyChanges()
    {
      OptionService options = (OptionService)ServiceManager.Options;
      options.OutliningOnFileOpen = cbOuliningOnOpen.Checked;
      options.CollapseRegions = cbCollapseRegionsOnOpen.Checked;
      // HighlightSelects is stored through SetValue with its name rather than through a property.
      options.SetValue("HighlightSelects", chkHighlightSelects.Checked);
    }

    private void InitializeComponent()
    {
      this.lbOutlining = new System.Windows.Forms.Label();
      this.panel1 = new System.Windows.Forms.Label();
      this.cbOuliningOnOpen = new System.Windows.Forms.CheckBox();
      this.cbCollapseRegionsOnOpen = new System.Windows.Forms.CheckBox();
      this.lbSyntax = new System.Windows.Forms.Label();
      this.lbSyntaxPan = new System.Windows.Forms.Label();
      this.chkHighlightSelects = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // lbOutlining
      this.lbOutlining.AutoSize = true;
      this.lbOutlining.FlatStyle = FlatStyle.System;
      this.lbOutlining.Location = new System.Drawing.Point(8, 0);
      this.lbOutlining.Name = "lbOutlining";
      this.lbOutlining.Size = new System.Drawing.Size(0, 16);
      this.lbOutlining.TabIndex = 100;
      // panel1
      this.panel1.BorderStyle = BorderStyle.Fixed3D;
      this.panel1.Location = new System.Drawing.Point(60, 6);
      this.panel1.Name = "lbIndentPan";
      this.panel1.Size = new System.Drawing.Size(344, 2);
      this.panel1.TabIndex = 10;
      // cbOuliningOnOpen
      this.cbOuliningOnOpen.FlatStyle = FlatStyle.System;
      this.cbOuliningOnOpen.Location = new System.Drawing.Point(16, 16);
      this.cbOuliningOnOpen.Name = "cbOuliningOnOpen";
      this.cbOuliningOnOpen.Size = new System.Drawing.Size(368, 18);
      this.cbOuliningOnOpen.TabIndex = 101;
      // cbCollapseRegionsOnOpen
      this.cbCollapseRegionsOnOpen.FlatStyle = FlatStyle.System;
      this.cbCollapseRegionsOnOpen.Location = new System.Drawing.Point(16, 37);
      this.cbCollapseRegionsOnOpen.Name = "cbCollapseRegionsOnOpen";
      this.cbCollapseRegionsOnOpen.Size = new System.Drawing.Size(368, 24);
      this.cbCollapseRegionsOnOpen.TabIndex = 102;
      // lbSyntax
      this.lbSyntax.AutoSize = true;
      this.lbSyntax.FlatStyle = FlatStyle.System;
      this.lbSyntax.Location = new System.Drawing.Point(8, 72);
      this.lbSyntax.Name = "lbSyntax";
      this.lbSyntax.Size = new System.Drawing.Size(0, 16);
      this.lbSyntax.TabIndex = 104;
      // lbSyntaxPan
      this.lbSyntaxPan.BorderStyle = BorderStyle.Fixed3D;
      this.lbSyntaxPan.Location = new System.Drawing.Point(52, 80);
      this.lbSyntaxPan.Name = "lbSyntaxPan";
      this.lbSyntaxPan.Size = new System.Drawing.Size(352, 2);
      this.lbSyntaxPan.TabIndex = 103;
      // chkHighlightSelects
      this.chkHighlightSelects.Checked = true;
      this.chkHighlightSelects.CheckState = CheckState.Checked;
      this.chkHighlightSelects.FlatStyle = FlatStyle.System;
      this.chkHighlightSelects.Location = new System.Drawing.Point(16, 88);
      this.chkHighlightSelects.Name = "cbHighlightSelects";
      this.chkHighlightSelects.Size = new System.Drawing.Size(368, 24);
      this.chkHighlightSelects.TabIndex = 105;
      // TextEditorFormatOptions
      this.Controls.Add(this.chkHighlightSelects);
      this.Controls.Add(this.lbSyntax);
      this.Controls.Add(this.lbSyntaxPan);
      this.Controls.Add(this.cbCollapseRegionsOnOpen);
      this.Controls.Add(this.cbOuliningOnOpen);
      this.Controls.Add(this.lbOutlining);
      this.Controls.Add(this.panel1);
      this.Name = "TextEditorFormatOptions";
      this.Size = new System.Drawing.Size(528, 432);
      this.ResumeLayout(false);

    }

    private void SetResourceStrings()
    {
      lbSyntax.Text = OptionLabelTexts.Syntaxes();
      chkHighlightSelects.Text = OptionLabelTexts.HighlightSelects();
      cbOuliningOnOpen.Text = OptionLabelTexts.CollapseOnOpen();
      cbCollapseRegionsOnOpen.Text = OptionLabelTexts.CollapseRegionsOnOpen();
      lbOutlining.Text = OptionLabelTexts.Outlining();
    }
  }

  /// <summary>
  /// Maps the indent mode, the tab size and whether tabs are kept or converted to spaces.
  /// </summary>
  public class TextEditorTabsOptions : BaseOptionsControl
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label lbIndentTabs;
    private System.Windows.Forms.Label lbDisplayPan;
    private System.Windows.Forms.Label lbDisplay;
    private System.Windows.Forms.RadioButton rbBlockIndent;
    private System.Windows.Forms.RadioButton rbNoneIndent;
    private System.Windows.Forms.RadioButton rbSmartIndent;
    private System.Windows.Forms.TextBox edTabSize;
    private System.Windows.Forms.Label lbTabSize;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.RadioButton rbKeepTabs;
    private System.Windows.Forms.RadioButton rbInsertSpaces;
    private System.Windows.Forms.Label lbTextSettingsPan;

    public TextEditorTabsOptions()
    {
      InitializeComponent();
      SetResourceStrings();
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
          components.Dispose();
      }
      base.Dispose( disposing );
    }

    public override void LoadToControls()
    {
      OptionService options = (OptionService)ServiceManager.Options;
      // Any indent style other than block or smart is shown as none.
      switch (options.IndentStyle)
      {
        case IndentMode.isBlock:
          rbBlockIndent.Checked = true;
          break;
        case IndentMode.isSmart: 
          rbSmartIndent.Checked = true;
          break;
        default: 
          rbNoneIndent.Checked = true;
          break;
      }

      edTabSize.Text = options.TabSize.ToString();
      rbKeepTabs.Checked = options.KeepTabs;
      // The two tab radio buttons share panel1, so checking one clears the other.
      if (!rbKeepTabs.Checked)
        rbInsertSpaces.Checked = true;
    }

    public override void ApplyChanges()
    {
      OptionService options = (OptionService)ServiceManager.Options;
      if (rbBlockIndent.Checked)
        options.IndentStyle = IndentMode.isBlock;
      else if (rbSmartIndent.Checked)
        options.IndentStyle = IndentMode.isSmart;
      else options.IndentStyle = IndentMode.isNone;
      // Assumes the text parses; ValidateControls accepts only 1 to 255.
      options.TabSize = Convert.ToInt32(edTabSize.Text);
      options.KeepTabs = rbKeepTabs.Checked;
    }

    /// <summary>
    /// Converts any parse failure or out-of-range value into one exception carrying the tab size
    /// message. For example, "0", "abc" and an empty box all fail the same way.
    /// </summary>
    public override void ValidateControls()
    {
      try 
      {
        int i = Convert.ToInt32(edTabSize.Text);
        if ((i < 1) || (i > 255)) throw new Exception(ResourceStrings.TabSizeOutOfRange());
      }
      catch
      {
        throw new Exception(ResourceStrings.TabSizeOutOfRange());
      }
    }
    
    /// <summary>
    /// panel1 gives the keep-tabs and insert-spaces radio buttons their own group, apart from the
    /// three indent buttons placed directly on the page.
    /// </summary>
    private void InitializeComponent()
    {
      this.lbIndentTabs = new System.Windows.Forms.Label();
      this.lbDisplayPan = new System.Windows.Forms.Label();
      this.lbDisplay = new System.Windows.Forms.Label();
      this.lbTextSettingsPan = new System.Windows.Forms.Label();
      this.rbBlockIndent = new System.Windows.Forms.RadioButton();
      this.rbNoneIndent = new System.Windows.Forms.RadioButton();
      this.rbSmartIndent = new System.Windows.Forms.RadioButton();
      this.edTabSize = new System.Windows.Forms.TextBox();
      this.lbTabSize = new System.Windows.Forms.Label();
      this.panel1 = new System.Windows.Forms.Panel();
      this.rbKeepTabs = new System.Windows.Forms.RadioButton();
      this.rbInsertSpaces = new System.Windows.Forms.RadioButton();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // lbIndentTabs
      this.lbIndentTabs.AutoSize = true;
      this.lbIndentTabs.Location = new System.Drawing.Point(8, 0);
      this.lbIndentTabs.Name = "label2";
      this.lbIndentTabs.Size = new System.Drawing.Size(0, 16);
      this.lbIndentTabs.TabIndex = 100;
      // lbDisplay
      this.lbDisplay.AutoSize = true;
      this.lbDisplay.Location = new System.Drawing.Point(8, 105);
      this.lbDisplay.Name = "label4";
      this.lbDisplay.Size = new System.Drawing.Size(0, 16);
      this.lbDisplay.TabIndex = 100;
      // lbTextSettingsPan
      this.lbTextSettingsPan.BorderStyle = BorderStyle.Fixed3D;
      this.lbTextSettingsPan.Location = new System.Drawing.Point(52, 6);
      this.lbTextSettingsPan.Name = "lbTextSettingsPan";
      this.lbTextSettingsPan.Size = new System.Drawing.Size(352, 2);
      this.lbTextSettingsPan.TabIndex = 26;
      // lbDisplayPan
      this.lbDisplayPan.BorderStyle = BorderStyle.Fixed3D;
      this.lbDisplayPan.Location = new System.Drawing.Point(48, 112);
      this.lbDisplayPan.Name = "lbDisplayPan";
      this.lbDisplayPan.Size = new System.Drawing.Size(356, 2);
      this.lbDisplayPan.TabIndex = 19;
      // rbBlockIndent
      this.rbBlockIndent.Checked = true;
      this.rbBlockIndent.FlatStyle = FlatStyle.System;
      this.rbBlockIndent.Location = new System.Drawing.Point(16, 48);
      this.rbBlockIndent.Name = "rbBlockIndent";
      this.rbBlockIndent.Size = new System.Drawing.Size(120, 18);
      this.rbBlockIndent.TabIndex = 102;
      this.rbBlockIndent.TabStop = true;
      // rbNoneIndent
      this.rbNoneIndent.FlatStyle = FlatStyle.System;
      this.rbNoneIndent.Location = new System.Drawing.Point(16, 24);
      this.rbNoneIndent.Name = "rbNoneIndent";
      this.rbNoneIndent.Size = new System.Drawing.Size(120, 18);
      this.rbNoneIndent.TabIndex = 101;
      // rbSmartIndent
      this.rbSmartIndent.FlatStyle = FlatStyle.System;
      this.rbSmartIndent.Location = new System.Drawing.Point(16, 72);
      this.rbSmartIndent.Name = "rbSmartIndent";
      this.rbSmartIndent.Size = new System.Drawing.Size(120, 18);
      this.rbSmartIndent.TabIndex = 103;
      // edTabSize
      this.edTabSize.Location = new System.Drawing.Point(120, 125);
      this.edTabSize.Name = "edTabSize";
      this.edTabSize.Size = new System.Drawing.Size(64, 20);
      this.edTabSize.TabIndex = 107;
      this.edTabSize.Text = "";
      // lbTabSize
      this.lbTabSize.AutoSize = true;
      this.lbTabSize.FlatStyle = FlatStyle.System;
      this.lbTabSize.Location = new System.Drawing.Point(16, 129);
      this.lbTabSize.Name = "lbTabSize";
      this.lbTabSize.Size = new System.Drawing.Size(0, 16);
      this.lbTabSize.TabIndex = 106;
      // panel1
      this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                         this.rbKeepTabs,
                                                                         this.rbInsertSpaces});
      this.panel1.Location = new System.Drawing.Point(16, 153);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(200, 48);
      this.panel1.TabIndex = 115;
      // rbKeepTabs
      this.rbKeepTabs.FlatStyle = FlatStyle.System;
      this.rbKeepTabs.Location = new System.Drawing.Point(0, 24);
      this.rbKeepTabs.Name = "rbKeepTabs";
      this.rbKeepTabs.Size = new System.Drawing.Size(200, 24);
      this.rbKeepTabs.TabIndex = 117;
      // rbInsertSpaces
      this.rbInsertSpaces.FlatStyle = FlatStyle.System;
      this.rbInsertSpaces.Location = new System.Drawing.Point(0, 0);
      this.rbInsertSpaces.Name = "rbInsertSpaces";
      this.rbInsertSpaces.Size = new System.Drawing.Size(168, 24);
      this.rbInsertSpaces.TabIndex = 115;
      // TextEditorTabsOptions
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                   this.panel1,
                                                                   this.edTabSize,
                                                                   this.lbTabSize,
                                                                   this.rbBlockIndent,
                                                                   this.rbNoneIndent,
                                                                   this.rbSmartIndent,
                                                                   this.lbIndentTabs,
                                                                   this.lbDisplay,
                                                                   this.lbTextSettingsPan,
                                                                   this.lbDisplayPan});
      this.Name = "TextEditorTabsOptions";
      this.Size = new System.Drawing.Size(408, 292);
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    
    private void SetResourceStrings()
    {
      rbKeepTabs.Text = OptionLabelTexts.KeepTabs();
      rbInsertSpaces.Text = OptionLabelTexts.ConvertTabs();
      rbBlockIndent.Text = OptionLabelTexts.BlockIndent();
      rbNoneIndent.Text = OptionLabelTexts.NoneIndent();
      rbSmartIndent.Text = OptionLabelTexts.SmartIndent();
      lbTabSize.Text = OptionLabelTexts.TabSize();
      lbIndentTabs.Text = OptionLabelTexts.Indent();
      lbDisplay.Text = OptionLabelTexts.Tabs();
    }
  }
}
