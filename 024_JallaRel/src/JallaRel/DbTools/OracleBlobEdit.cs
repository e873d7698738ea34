/*
 * A LobEdit whose class info, and thus dialog LobData, is OracleLobEditInfo.BlobInfo.
 */
using DevExpress.XtraEditors.Registrator;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class OracleBlobEdit : LobEdit
  {
    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return OracleLobEditInfo.BlobInfo;
      }
    }
  }
}
