/*
 * Repository item for OracleClobEdit that keeps the Clob item's behavior, with two changes.
 * TextEditStyle always returns DisableTextEditor, so typing stays locked even for short values.
 * Its class info is OracleLobEditInfo.ClobInfo.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class RepositoryItemOracleClobEdit : RepositoryItemClobEdit
  {
    public override string EditorTypeName
    {
      get
      {
        return "OracleClobEdit";
      }
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return OracleLobEditInfo.ClobInfo;
      }
    }

    public override DevExpress.XtraEditors.Controls.TextEditStyles TextEditStyle
    {
      get
      {
        return DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      }
    }
  }
}
