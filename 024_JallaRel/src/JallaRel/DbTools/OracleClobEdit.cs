/*
 * A LobEdit whose class info, and thus dialog LobData, is OracleLobEditInfo.ClobInfo.
 */
using DevExpress.XtraEditors.Registrator;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class OracleClobEdit : LobEdit
  {
    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return OracleLobEditInfo.ClobInfo;
      }
    }
  }
}
