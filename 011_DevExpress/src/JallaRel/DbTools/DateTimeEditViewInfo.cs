/*
 * View info for the date-time editor: the error icon shows when the value converts out of range,
 * and the display text comes from the repository item, falling back to the base text on null.
 */
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;

namespace JallaRel.DbTools
{
  public class DateTimeEditViewInfo : DateEditViewInfo
  {
    public DateTimeEditViewInfo(RepositoryItem item) : base(item)
    {
    }

    public override bool ShowErrorIcon
    {
      get
      {
        return (Item as RepositoryItemDateTimeEdit).IsValueRepresentable(
          base.EditValue) == false;
      }
    }

    protected override string GetDisplayText()
    {
      string displayValue = Item.GetDisplayText(EditValue);

      if (displayValue == null)
      {
        return base.GetDisplayText();
      }

      return displayValue;
    }
  }
}
