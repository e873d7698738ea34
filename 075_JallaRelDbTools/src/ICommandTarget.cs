/*
 * Declares an object holding invoke and update handlers for each command name and group.
 */
namespace JallaRel.DbTools
{
	public interface ICommandTarget
    {
        void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke,
            CommandHandler update);

        CommandStatus UpdateCommand(ICommand command);
        CommandStatus InvokeCommand(ICommand command);
    }
}
