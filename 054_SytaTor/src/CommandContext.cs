/*
 * Holds a name, a Guid and a table of commands keyed by each command's Name, created on first use.
 * Commands are added and looked up through that table, and Dispose disposes every stored command
 * and then empties it.
 */
using System;
using System.Collections;

using Devart.SytaTor;

internal sealed class CommandContext : IDisposable
{
    private string _name;
    private Guid _id;
    private Hashtable _commands;

    public CommandContext(string name, Guid id)
    {
        _name = name;
        _id = id;
    }

    public string GetName()
    {
        return _name;
    }

    public Guid GetId()
    {
        return _id;
    }

    public Hashtable GetCommands()
    {
        if (_commands == null)
            _commands = new Hashtable();
        return _commands;
    }

    public void AddCommand(ICommand command)
    {
        // Hashtable.Add throws on a duplicate or null name, so each command name can be registered
        // only once per context.
        GetCommands().Add(command.Name, command);
    }

    public ICommand FindCommand(string name)
    {
        // A name with no entry gives null rather than an exception.
        return GetCommands()[name] as ICommand;
    }

    #region IDisposable Members

    public void Dispose()
    {
        if (_commands != null)
        {
            foreach (Command command in _commands.Values)
            {
                command.Dispose();
            }
            _commands.Clear();
        }
    }

    #endregion
}
