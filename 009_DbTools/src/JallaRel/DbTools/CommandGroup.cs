/*
 * Groups the commands of one module under a name, in a Hashtable keyed by command name that is
 * created on first use.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
  internal class CommandGroup
  {
    string m_name;
    Guid m_moduleId;
    Hashtable m_commands;

    public CommandGroup(string name, Guid moduleId)
    {
      m_name = name;
      m_moduleId = moduleId;
    }

    public Guid ModuleId
    {
      get { return m_moduleId; }
    }

    public string Name
    {
      get { return m_name; }
    }

    public Hashtable Commands
    {
      get
      {
        if (m_commands == null)
          m_commands = new Hashtable();
        return m_commands;
      }
    }

    public void AddCommand(ICommand command)
    {
      // Hashtable.Add throws on a duplicate name, and FindCommand returns null for an unknown one.
      Commands.Add(command.Name, command);
    }

    public ICommand FindCommand(string commandName)
    {
      return Commands[commandName] as ICommand;
    }
  }

}
