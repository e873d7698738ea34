/*
 * A repository item whose DefaultLobData returns the inherited LobData value instead of a separate
 * default.
 */
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Localization;

namespace JallaRel.DbTools
{
  internal class RepositoryItemLobEdit : RepositoryItemBaseLobEdit
  {
    public override object DefaultLobData
    {
      get { return LobData; }
    }
  }
}
