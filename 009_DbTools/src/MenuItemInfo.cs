/*
 * Holds a menu entry's tag, id and caption, and reads or writes the begin-group flag through the
 * tag.
 */
using JallaRel.DbTools;

internal class MenuItemInfo
{
  private object tag;
  private int id;
  private string caption;

  public MenuItemInfo(object tag, int id, string caption)
  {
    this.tag = tag;
    this.id = id;
    this.caption = caption;
  }

  public object Tag
  {
    get { return this.tag; }
  }

  public int Id
  {
    get { return this.id; }
  }

  public string Caption
  {
    get { return this.caption; }
  }

  /// <summary>
  /// Only a tag that is a command bar control or a menu command bar takes part; any other tag reads
  /// false and ignores writes, and a tag of both types is written through both.
  /// </summary>
  public bool BeginGroup
  {
    get
    {
      if (this.tag is ICommandBarControl)
      {
        return (this.tag as ICommandBarControl).BeginGroup;
      }
      return ((this.tag is MenuCommandBar) && (this.tag as MenuCommandBar).IsBeginGroup());
    }
    set
    {
      if (this.tag is ICommandBarControl)
      {
        (this.tag as ICommandBarControl).BeginGroup = value;
      }
      if (this.tag is MenuCommandBar)
      {
        (this.tag as MenuCommandBar).SetBeginGroup(value);
      }
    }
  }
}
