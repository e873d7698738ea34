/*
 * Typed wrapper over CollectionBase that stores SqlStatement objects and passes every call to the
 * underlying List.
 */
using System.Collections;

public class SqlStatementCollection : CollectionBase
{
    public SqlStatement this[int index]
    {
        get
        {
            // The cast throws InvalidCastException if something other than a SqlStatement was
            // stored through the untyped IList interface.
            return (SqlStatement)base.List[index];
        }
        set
        {
            base.List[index] = value;
        }
    }

    public int Add(SqlStatement value)
    {
        return base.List.Add(value);
    }

    public void Insert(int index, SqlStatement value)
    {
        base.List.Insert(index, value);
    }

    public int IndexOf(SqlStatement value)
    {
        return base.List.IndexOf(value);
    }

    public bool Contains(SqlStatement value)
    {
        return base.List.Contains(value);
    }

    public void Remove(SqlStatement value)
    {
        base.List.Remove(value);
    }

    /// <summary>
    /// Copies the statements in list order, starting at the given index of the array.
    /// </summary>
    public void CopyTo2(SqlStatement[] array, int index)
    {
        base.List.CopyTo(array, index);
    }
}
