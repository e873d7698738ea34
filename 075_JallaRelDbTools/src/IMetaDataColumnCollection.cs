/*
 * A column collection whose items can be looked up by position or by column name.
 */
using System.Collections;

namespace JallaRel.DbTools
{
    public interface IMetaDataColumnCollection : ICollection
    {
        IMetaDataColumn this[int index] { get; }
        IMetaDataColumn this[string columnName] { get; }
        int IndexOf(string columnName);
    }
}
