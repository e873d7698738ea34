/*
 * A MemoEdit reporting SqlEditInfo.ClassInfo, the same class info that RepositoryItemSqlEdit
 * returns.
 */
using DevExpress.XtraEditors;
using DevExpress.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.Utils;

namespace JallaRel.DbTools
{
  internal class SqlEdit : MemoEdit
  {
    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return SqlEditInfo.ClassInfo;
      }
    }
  }
}
