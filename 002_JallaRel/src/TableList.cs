/*
 * Typed, non-bindable list of TableItem objects whose insert hook asks a shared ListContext to
 * compute a span for each new position. The indexer setter keeps the text positions of the item it
 * replaces.
 */
using System;
using System.Collections;
using System.ComponentModel;

[ListBindable(false)]
internal sealed class TableList : CollectionBase, IList
{
    private ListContext spanBuilder;

    public TableItem this[int index]
    {
        get
        {
            return (TableItem)base.List[index];
        }
        set
        {
            TableItem current = (TableItem)base.List[index];
            // If the item being replaced has a position (adb is not -1), the new item takes over
            // its adb and adc, then ᜌ() is called on it.
            if (current.adb != -1)
            {
                value.adb = current.adb;
                value.adc = current.adc;
                value.ᜌ();
            }
            base.List[index] = value;
        }
    }

    public int Add(TableItem value)
    {
        return base.List.Add(value);
    }

    public void Insert(int index, TableItem value)
    {
        base.List.Insert(index, value);
    }

    public int IndexOf(TableItem value)
    {
        return base.List.IndexOf(value);
    }

    public bool Contains(TableItem value)
    {
        return base.List.Contains(value);
    }

    public void Remove(TableItem value)
    {
        // When the item is absent, IndexOf returns -1 and RemoveAt throws
        // ArgumentOutOfRangeException.
        base.RemoveAt(IndexOf(value));
    }

    /// <summary>
    /// CollectionBase calls this before the item is added, so Count is 1 when the second item is
    /// being inserted.
    /// </summary>
    protected override void OnInsert(int index, object value)
    {
        if (base.Count == 1)
        {
            SpanBuilder.BaseColumn.ᜌ();
        }
        SpanBuilder.ComputeSpan(index);
    }

    public void CopyTo3(TableItem[] array, int index)
    {
        base.List.CopyTo(array, index);
    }

    internal void AddRange(ICollection items)
    {
        // Adding straight to InnerList skips OnInsert, so no spans are computed and no type check
        // is made.
        base.InnerList.AddRange(items);
    }

    internal ListContext SpanBuilder
    {
        get
        {
            return spanBuilder;
        }
    }
}
