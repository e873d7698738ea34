/*
 * Named set of commands bound to a module id, kept in a Hashtable keyed by command name and
 * created on first use.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	internal class CommandGroup
	{
		private string name;
		private Guid moduleId;
		private Hashtable commands;

		public CommandGroup(string name, Guid moduleId)
		{
			this.name = name;
			this.moduleId = moduleId;
		}

		public Guid ModuleId
		{
			get
			{
				return moduleId;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public Hashtable Commands
		{
			get
			{
				if (commands == null)
					commands = new Hashtable();
				return commands;
			}
		}

		public void AddCommand(ICommand command)
		{
			// Hashtable.Add throws ArgumentException for a duplicate name; FindCommand returns
			// null for a missing one.
			Commands.Add(command.Name, command);
		}

		public ICommand FindCommand(string commandName)
		{
			return Commands[commandName] as ICommand;
		}
	}
}
