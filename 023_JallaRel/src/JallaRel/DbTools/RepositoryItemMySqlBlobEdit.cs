/*
 * Repository item for MySQL BLOB cells; its EditorTypeName matches the "MySqlBlobEdit" name
 * registered for BlobInfo, and it returns that shared EditorClassInfo.
 */
using System.Security.Cryptography;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;

using DevExpress.XtraEditors.Registrator;

namespace JallaRel.DbTools
{
    // MySqlBlobEdit
    internal class RepositoryItemMySqlBlobEdit : RepositoryItemBlobEdit
    {
        public override string EditorTypeName
        {
            get { return "MySqlBlobEdit"; }
        }

        protected override EditorClassInfo EditorClassInfo
        {
            get { return MySqlLobEditInfo.BlobInfo; }
        }
    }
}
