/*
 * Routes named commands to registered handler delegates, looked up by command group and then by
 * command name. One shared instance, created on first use of Default, holds a two-level Hashtable.
 * RegisterHandlers fills it, and Update and Invoke look a command up in it and call its update or
 * invoke delegate with a status the delegate may change. Handlers must be registered before a
 * command's group and name can be found, so lookups before any registration return Unsupported.
 */
using System.Windows.Forms;
using System.Collections;
using System.Resources;
using JallaRel.Interfaces;

namespace JallaRel.DbTools
{
	internal class CommandTargetHelper:ICommandTarget
	{
		/// <summary>
		/// Shared instance behind the static wrappers, built lazily by Default on first access and
		/// kept for the life of the process.
		/// </summary>
		private static CommandTargetHelper instance = null;

		public static void RegisterHandlers(
			string commandName,
			string commandGroup,
            CommandHandler invoke,
            CommandHandler update)
		{
			CommandTargetHelper.Default.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
		}

		public static CommandStatus Update(ICommand command)
		{
			return CommandTargetHelper.Default.UpdateCommand(command);
		}

		public static CommandStatus Invoke(ICommand command)
		{
			return CommandTargetHelper.Default.InvokeCommand(command);
		}
		public static CommandTargetHelper Default
		{
			get
			{
				if( CommandTargetHelper.instance == null )
				{
					CommandTargetHelper.instance = new CommandTargetHelper();
				}
				return CommandTargetHelper.instance;
			}
		}
		
		/// <summary>
		/// Pairs the two delegates registered for one command; either may be null, in which case
		/// the lookup still reports Ok.
		/// </summary>
		private class Handlers
		{
			public CommandHandler Invoke;
            public CommandHandler Update;
			
			public Handlers(CommandHandler invoke, CommandHandler update)
			{
				Invoke = invoke;
				Update = update;
			}
		}
		/// <summary>
		/// Maps the group string's hash code to an inner Hashtable that maps the command name's
		/// hash code to Handlers. It stays null until the first registration, which is why
		/// UpdateCommand and InvokeCommand test it first.
		/// </summary>
		private Hashtable commandHandlers = null;
		
		public void RegisterCommandHandlers(
			string commandName, 
			string commandGroup,
            CommandHandler invoke,
            CommandHandler update)
		{		
			if( this.commandHandlers == null )
				this.commandHandlers = new Hashtable();
			
			// A null group or name throws here, because GetHashCode is called on it.
			int groupHash = commandGroup.GetHashCode();
			
			if( !commandHandlers.ContainsKey(groupHash) )
				commandHandlers.Add(groupHash, new Hashtable());
			
			Hashtable handlers = (Hashtable)commandHandlers[groupHash];
			
			int commandHash = commandName.GetHashCode();

            // Hashtable.Add throws ArgumentException if a name with the same hash code is already
            // registered in this group.
            handlers.Add(commandHash, new Handlers(invoke, update));
		}

        public CommandStatus UpdateCommand(ICommand command)
        {
            // Unsupported when nothing is registered or the group is unknown, Unavailable when the
            // group is known but the name is not, and otherwise Ok unless the Update delegate
            // changes it through the ref parameter.
            CommandStatus status = CommandStatus.Unsupported;

            if (this.commandHandlers != null)
            {
                Hashtable handlers = (Hashtable)commandHandlers[command.Group.GetHashCode()];

                if (handlers != null)
                {
                    Handlers item = handlers[command.Name.GetHashCode()] as Handlers;

                    if (item != null)
                    {
                        status = CommandStatus.Ok;

                        if (item.Update != null)
                            item.Update(command, ref status);
                    }
                    else
                        status = CommandStatus.Unavailable;
                }
            }

            return status;
        }

		public CommandStatus InvokeCommand(
			ICommand command)
		{
			// Uses the same lookup and status rules as UpdateCommand, but calls the Invoke
			// delegate.
			CommandStatus status = CommandStatus.Unsupported;

            if (this.commandHandlers != null)
            {
                Hashtable handlers = (Hashtable)commandHandlers[command.Group.GetHashCode()];

                if (handlers != null)
                {
                    Handlers item = handlers[command.Name.GetHashCode()] as Handlers;

                    if (item != null)
                    {
                        status = CommandStatus.Ok;

                        if (item.Invoke != null)
                            item.Invoke(command, ref status);
                    }
                    else
                        status = CommandStatus.Unavailable;
                }
            }

			return status;
		}
	}
}
