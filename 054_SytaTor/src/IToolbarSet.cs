/*
 * Contracts for named toolbar sets that can be switched active and expose two command bar
 * collections, a typed command bar collection with add, remove, membership and lookup by name, and
 * a set collection indexed by position or name.
 */
using System.Collections;

using Devart.SytaTor;

internal interface IToolbarSet
{
    string Name { get; }

    bool IsActive { get; set; }

    ICommandBarCollection CommandBars { get; }

    ICommandBarCollection ToolsBarsLayout { get; }
}

internal interface ICommandBarCollection : ICollection
{
    ICommandBar this[int index] { get; }

    void Add(ICommandBar commandBar);
    void Remove(ICommandBar commandBar);
    bool Contains(ICommandBar commandBar);
    /// <summary>
    /// Takes a bar's name, not the bar itself.
    /// </summary>
    int IndexOf(string commandBarName);
}

internal interface IToolbarSetCollection : ICollection
{
    IToolbarSet this[int index] { get; }

    IToolbarSet this[string name] { get; }
}
