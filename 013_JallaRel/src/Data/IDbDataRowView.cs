/*
 * Row view contract wrapping a DataRow, with indexers by column name or position, edit-state flags
 * and Delete.
 */
using System.Data;

namespace JallaRel.Data
{
    public interface IDbDataRowView
    {
        DataRow Row { get; set; }
        int Index { get; }
        object this[string columnName] { get; set; }
        object this[int index] { get; set; }
        bool IsNew { get; }
        bool IsEdit { get; }
        void Delete();
    }
}
