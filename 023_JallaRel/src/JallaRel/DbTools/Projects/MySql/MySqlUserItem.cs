/*
 * Represents a MySQL account item. FullName gives the quoted 'name'@'owner' form with each part
 * passed through DoubleStringQuote and is hidden from property grids, while ToString gives the
 * unquoted name@owner.
 */
using System.ComponentModel;
namespace JallaRel.DbTools.Projects.MySql
{
  internal class MySqlUserItem : ObjectItem
  {
    public MySqlUserItem(string objectType, string owner, string name)
      : base(objectType, owner, name)
    {
    }
    [Browsable(false)]
    public override string FullName
    {
      get
      {
        return "'" + (MySqlNameConverter.Instance).DoubleStringQuote(Name) + "'@'"
          + (MySqlNameConverter.Instance).DoubleStringQuote(Owner) + "'";
      }
    }
    public override string ToString()
    {
      return Name + "@" + Owner;
    }
  }
}
