/*
 * Provides DevExpress editors for date-time and time-span values, including values that are not
 * plain DateTime, such as database types. RepositoryItemDateTimeEdit takes its format and mask
 * from the "DateEditFormat" option, refreshes them on OptionsChanged until it is disposed, and
 * converts other values through a TypeConverter. DateTimeEdit uses it to turn such values into
 * DateTime, and its popup places a TimeEditor beside the calendar so the day and the time combine
 * into one value. CustomEditInfo holds the shared EditorClassInfo objects that link each editor to
 * its repository item and view info.
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

using JallaRel.Common;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
  public class RepositoryItemDateTimeEdit : RepositoryItemDateEdit
  {
    EventHandler optionsChangedHandler;

    /// <summary>
    /// Format and mask come from the same option, and the mask also sets the display format. The
    /// subscription keeps this item referenced by the options service until Dispose removes it.
    /// </summary>
    public RepositoryItemDateTimeEdit() : base()
    {
      EditFormat.FormatType = FormatType.DateTime;
      EditFormat.FormatString = ServiceManager.Options.GetValue(
        "DateEditFormat").ToString();
      Mask.EditMask = ServiceManager.Options.GetValue(
        "DateEditFormat").ToString();
      Mask.UseMaskAsDisplayFormat = true;
      optionsChangedHandler = new EventHandler(OptionsChanged);
      ServiceManager.Options.OptionsChanged += optionsChangedHandler;
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get { return CustomEditInfo.DateTimeInfo; }
    }

    public override string EditorTypeName
    {
      get { return "DateTimeEdit"; }
    }

    /// <summary>
    /// Calls the base conversion directly, so the TypeConverter handling of the override below is
    /// not used here.
    /// </summary>
    public DateTime ToDateTime(Object val)
    {
      return base.ConvertToDateTime(val);
    }

    /// <summary>
    /// False only when a converter to DateTime exists and throws ArgumentOutOfRangeException. Null,
    /// DBNull, null INullable values and values with no converter count as representable, and any
    /// other exception type propagates.
    /// </summary>
    public bool IsValueRepresentable(Object val)
    {
      if (val == null || val == DBNull.Value)
        return true;

      INullable nullable = val as INullable;

      if (nullable != null && nullable.IsNull)
        return true;

      Type type = val.GetType();

      TypeConverter converter = MiscUtils.GetConverter(type, typeof(DateTime));
      if (converter != null)
      {
        try
        {
          converter.ConvertTo(val, typeof(DateTime));
        }
        catch (ArgumentOutOfRangeException)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Returns null for null input or for a non-DateTime value with no converter, which makes
    /// DateTimeEditViewInfo use the base text. Null-like values get NullText, empty-printing values
    /// an empty string, and out-of-range values a marker text. All other values are formatted with
    /// the current option.
    /// </summary>
    public override string GetDisplayText(Object editValue)
    {
      DateTime date = DateTime.Now;

      if (editValue == null)
        return null;

      if (IsNullValue(editValue))
        return NullText;

      if (editValue.GetType() != typeof(DateTime))
      {
        if (editValue.ToString() == String.Empty)
          return String.Empty;

        TypeConverter converter = MiscUtils.GetConverter(editValue.GetType(),
          typeof(DateTime));

        if (converter != null)
        {
          try
          {
            date = (DateTime) converter.ConvertTo(editValue, typeof(DateTime));
          }
          catch (ArgumentOutOfRangeException)
          {
            return "(unrepresentable)";
          }
        }
        else
        {
          return null;
        }
      }
      else
        date = (DateTime) editValue;

      String format = ServiceManager.Options.GetValue(
        "DateEditFormat").ToString();

      // Example: with format "g", a value at exactly midnight shows only the culture's short date,
      // while one second past midnight is formatted with "g".
      if (date.TimeOfDay.Ticks == 0 && format.Length < 2)
        format = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;

      return date.ToString(format);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        ServiceManager.Options.OptionsChanged -= optionsChangedHandler;
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// DateTime, null and empty-text values go to the base conversion. Other values use a
    /// TypeConverter, with out-of-range results becoming DateTime.MinValue, and fall back to the
    /// base when no converter exists.
    /// </summary>
    [SuppressMessage("Microsoft.Security", "CA2122")]
    protected override DateTime ConvertToDateTime(object val)
    {
      if (val is DateTime)
        return base.ConvertToDateTime(val);

      if (val == null || val.ToString() == String.Empty)
        return base.ConvertToDateTime(val);

      TypeConverter converter = MiscUtils.GetConverter(val.GetType(),
        typeof(DateTime));

      if (converter != null)
      {
        try
        {
          return (DateTime) converter.ConvertTo(val, typeof(DateTime));
        }
        catch(ArgumentOutOfRangeException)
        {
          return DateTime.MinValue;
        }
      }

      return base.ConvertToDateTime(val);
    }

    /// <summary>
    /// Keeps format and mask in step with the option; GetDisplayText reads the option again on each
    /// call.
    /// </summary>
    void OptionsChanged(object sender, EventArgs e)
    {
      EditFormat.FormatString = ServiceManager.Options.GetValue(
        "DateEditFormat").ToString();
      Mask.EditMask = ServiceManager.Options.GetValue(
        "DateEditFormat").ToString();
    }
  }

  /// <summary>
  /// Singleton created by the static constructor, so every editor and repository item returns the
  /// same two EditorClassInfo instances.
  /// </summary>
  public class CustomEditInfo
  {
    static CustomEditInfo info;

    static CustomEditInfo()
    {
      info = new CustomEditInfo();
    }

    EditorClassInfo dateTimeInfo;
    EditorClassInfo timeSpanInfo;

    public static EditorClassInfo DateTimeInfo
    {
      get { return info.dateTimeInfo; }
    }

    public static EditorClassInfo TimeSpanInfo
    {
      get { return info.timeSpanInfo; }
    }

    private CustomEditInfo()
    {
      // Each entry ties an editor name to its editor, repository item and view info types; the
      // names match EditorTypeName of the matching repository items.
      dateTimeInfo = new EditorClassInfo("DateTimeEdit", typeof(DateTimeEdit),
        typeof(RepositoryItemDateTimeEdit), typeof(DateTimeEditViewInfo),
        new DevExpress.XtraEditors.Drawing.ButtonEditPainter(), false, null);

      timeSpanInfo = new EditorClassInfo("TimeSpanEdit", typeof(TimeSpanEdit),
        typeof(RepositoryItemTimeSpanEdit),
        typeof(DevExpress.XtraEditors.ViewInfo.BaseSpinEditViewInfo),
        new DevExpress.XtraEditors.Drawing.ButtonEditPainter(), false, null);
    }
  }

  public class RepositoryItemTimeSpanEdit : RepositoryItemTimeEdit
  {
    public RepositoryItemTimeSpanEdit() : base()
    {
      // The time span mask reads the same option as the date-time editor.
      EditMask = ServiceManager.Options.GetValue(
        "DateEditFormat").ToString();
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get { return CustomEditInfo.TimeSpanInfo; }
    }

    public override string EditorTypeName
    {
      get { return "TimeSpanEdit"; }
    }
  }

  public class DateTimeEdit : DevExpress.XtraEditors.DateEdit
  {
    protected override PopupBaseForm CreatePopupForm()
    {
      return new PopupDateTimeEditForm(this);
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get { return CustomEditInfo.DateTimeInfo; }
    }

    /// <summary>
    /// A non-DateTime value that has non-empty display text, is not null-like and is representable
    /// is converted and written back as a DateTime before the base update, with the text already
    /// computed. Later calls then see a DateTime and skip this branch.
    /// </summary>
    protected override void UpdateMaskBoxDisplayText()
    {
      if (!(this.EditValue is DateTime))
      {
        String display = (this.Properties as RepositoryItemDateTimeEdit)
          .GetDisplayText(this.EditValue);

        if (display != null && display != String.Empty && this.EditValue != DBNull.Value &&
          !(this.EditValue is INullable && ((INullable)this.EditValue).IsNull) &&
          (this.Properties as RepositoryItemDateTimeEdit).IsValueRepresentable(this.EditValue))
        {
          DateTime date = (this.Properties as RepositoryItemDateTimeEdit)
            .ToDateTime(this.EditValue);
          MaskBox.SetEditValue(date, display, true);
          this.EditValue = date;
        }
      }

      base.UpdateMaskBoxDisplayText();
    }
  }

  public class PopupDateTimeEditForm : PopupDateEditForm
  {
    TimeEditor time = new TimeEditor();
    bool inTimeEditor = false;

    /// <summary>
    /// The time editor starts at the owner's value and is kept out of the tab order, since
    /// OnKeyDown handles Tab.
    /// </summary>
    public PopupDateTimeEditForm(DateTimeEdit ownerEdit) : base(ownerEdit)
    {
      time.EditValue = ownerEdit.DateTime;

      time.TabStop = false;

      InitStyleController();

      this.SuspendLayout();
      this.Controls.Add(time);
      this.ResumeLayout();

      this.Calendar.TodayButton.Click += new
        System.EventHandler(this.TodayButton_Click);
    }

    /// <summary>
    /// Refreshes the time each time the popup opens, resets the calendar after the base shows the
    /// form, and gives the popup native focus.
    /// </summary>
    public override void ShowPopupForm()
    {
      time.EditValue = OwnerEdit.DateTime;
      this.Calendar.TodayButton.Text = "Now";
      base.ShowPopupForm();
      this.Calendar.ResetState(OwnerEdit.EditValue, OwnerEdit.DateTime);
      UnsafeNativeMethods.SetFocus(this.Handle);
    }

    /// <summary>
    /// Clears the calendar value's time of day to midnight, then adds the editor's time. Example:
    /// 10:30 on the chosen day with editor time 14:15 gives 14:15 on that day. The cast requires
    /// time.EditValue to hold a DateTime.
    /// </summary>
    public override object ResultValue
    {
      get
      {
        object value = base.ResultValue;

        if (value is DateTime)
        {
          DateTime date = (DateTime)value;
          date = date.Add(date.TimeOfDay.Negate());
          return date.Add(((DateTime)time.EditValue).TimeOfDay);
        }

        return value;
      }
    }

    [SuppressMessage("Microsoft.Security", "CA2133",
      Justification = "Text copied from DevExpress")]
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // A Tab of this message type goes to OnKeyDown and is reported as processed, so the base
      // form's own Tab handling does not run.
      if (msg.Msg == 0x100 && keyData == Keys.Tab)
      {
        KeyEventArgs args = new KeyEventArgs(keyData);
        OnKeyDown(args);
        return true;
      }

      return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Tab toggles whether keys go to the time editor. While it is on, every other key is passed to
    /// the TimeEditor and marked handled. The base handler runs in both cases.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Tab)
      {
        inTimeEditor = !inTimeEditor;
        e.Handled = true;
      }
      else if (inTimeEditor)
      {
        time.ProcessKeyDown(e);
        e.Handled = true;
      }

      base.OnKeyDown(e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && time != null)
        time.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Hides the clear button and sizes the calendar at the content origin. The time editor gets
    /// the today button's width and sits 2 pixels below its top, with its X taken as the content's
    /// right edge minus the button's left and width, mirroring the button across the content.
    /// </summary>
    protected override void UpdateControlPositions()
    {
      Calendar.ClearButton.Visible = false;
      Calendar.Location = ViewInfo.ContentRect.Location;
      Calendar.Size = Calendar.CalcBestSize(null);
      time.Location = new System.Drawing.Point(ViewInfo.ContentRect.Right -
        Calendar.TodayButton.Left - Calendar.TodayButton.Width,
        Calendar.TodayButton.Top + 2);
      time.Width = Calendar.TodayButton.Width;
      time.BringToFront();
    }

    private void InitStyleController()
    {
      StyleController styleController = new StyleController();
      styleController.BorderStyle = BorderStyles.Office2003;
      styleController.ButtonsStyle = BorderStyles.Office2003;
      time.StyleController = styleController;
    }

    /// <summary>
    /// Sets the time to now and commits the combined value to the owner at once, with the date part
    /// taken from base.ResultValue.
    /// </summary>
    void TodayButton_Click(object sender, EventArgs e)
    {
      time.EditValue = System.DateTime.Now;
      OwnerEdit.EditValue = ResultValue;
    }
  }

  public class TimeSpanEdit : DevExpress.XtraEditors.TimeEdit
  {
    /// <summary>
    /// A DateTime is read back as its TimeOfDay, a TimeSpan; other values, null included, pass
    /// through unchanged, so a value read back can differ in type from the one set.
    /// </summary>
    public override object EditValue
    {
      get
      {
        object editValue = base.EditValue;
        if (!(editValue is DateTime))
          return editValue;
        return ((DateTime)editValue).TimeOfDay;
      }
      set
      {
        base.EditValue = value;
      }
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get { return CustomEditInfo.TimeSpanInfo; }
    }
  }

  public class TimeEditor : DevExpress.XtraEditors.TimeEdit
  {
    /// <summary>
    /// Exposes the protected OnKeyDown so PopupDateTimeEditForm can pass keys to this editor.
    /// </summary>
    public void ProcessKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
    }

    protected override void OnGotFocus(System.EventArgs e)
    {
      base.OnGotFocus(e);
    }
  }
}
