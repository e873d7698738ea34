/*
 * A LobEdit whose class info, and thus dialog LobData, is LobEditInfo.BlobInfo.
 */
using DevExpress.XtraEditors.Registrator;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class BlobEdit : LobEdit
  {
    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return LobEditInfo.BlobInfo;
      }
    }
  }
}
