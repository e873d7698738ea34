/*
 * A command that carries a list of string items, a selected index and a highlighted item. The item
 * list is created on the first read of Items, and the highlight can only be set to a value already
 * in that list.
 */
using System;
using System.Collections.Generic;

using JallaRel.DbTools;

using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal sealed class ListCommand : Command, IListCommand
{
    private int _selectedIndex;
    private string _highlightItem = null;
    private List<string> _items = null;

    public ListCommand(string name, string info, string text, string hint, string key, int imageIndex,
        CommandFlags flags) : base(name, info, text, hint, key, imageIndex, flags)
    {
    }

    public int SelectedIndex
    {
        get { return _selectedIndex; }
        // Stored as given, without checking it against Items.Count.
        set { _selectedIndex = value; }
    }

    public IList<string> Items
    {
        get
        {
            if (_items == null)
                _items = new List<string>();
            return _items;
        }
    }

    public string HighlightItem
    {
        get { return _highlightItem; }
        set
        {
            // If Items has never been read, _items is still null and any assignment throws; null
            // is accepted only when the list contains null.
            if (_items != null && _items.Contains(value))
                _highlightItem = value;
            else
                throw new InvalidOperationException(String.Format(ContentRes.InvalidArgument, "value", "set_HighlightItem"));
        }
    }
}
