/*
 * A memo repository item registered under the name SqlEdit. It sets LinesCount to 3 and shares
 * SqlEditInfo.ClassInfo with the SqlEdit control.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;

namespace JallaRel.DbTools
{
  internal class RepositoryItemSqlEdit : RepositoryItemMemoEdit
  {
    public RepositoryItemSqlEdit()
    {
      base.LinesCount = 3;
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return SqlEditInfo.ClassInfo;
      }
    }

    public override string EditorTypeName
    {
      get
      {
        return "SqlEdit";
      }
    }
  }
}
