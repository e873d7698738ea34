/*
 * Holds one option page's id, name, primary and alternate option groups, index, and enabled and
 * dirty flags. The constructor leaves the groups null, the index zero and the page disabled.
 */
using System;
using Devart.SytaTor;

internal sealed class OptionPageInfo
{
    public Guid Id;
    public string name;
    public IOptionGroup optionGroup;
    public IOptionGroup alternateOptionGroup;
    public int index;
    public bool isEnabled;
    public bool isDirty = false;

    public OptionPageInfo(Guid id, string name)
    {
        this.Id = id;
        this.name = name;
        this.optionGroup = null;
        this.alternateOptionGroup = null;
        this.index = 0;
        this.isEnabled = false;
    }
}
