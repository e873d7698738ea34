/*
 * A LobEdit whose class info, and thus dialog LobData, is OracleLobEditInfo.BinaryInfo.
 */
using DevExpress.XtraEditors.Registrator;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class OracleBinaryEdit : LobEdit
  {
    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return OracleLobEditInfo.BinaryInfo;
      }
    }
  }
}
