/*
 * Pairs a Guid with a name; both public fields stay writable after construction.
 */
using System;

//**************************************************************************
internal class CommandKey
{
    public Guid Id;
    public string Name;

    public CommandKey(Guid id, string name)
    {
        Id = id;
        Name = name;
    }
}
