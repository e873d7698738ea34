/*
 * Declares the service that registers commands by name and group, runs them through InvokeCommand
 * and refreshes their state through UpdateCommand, each call returning a CommandStatus. It also
 * exposes every command bar context and the subset that is active. A command added under a name
 * and group is found again by that same pair.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel.Design;

namespace JallaRel.DbTools
{
	[System.Runtime.InteropServices.Guid("36567EE1-EE3B-4F59-B0C1-6E987A74BCD5")]
	public interface ICommandService
    {
        ICommandBarContextCollection Contexts
        { get; }

        ICommandBarContextCollection ActiveContexts
        { get; }

        /// <summary>
        /// Shortest overload; it takes no visibility, enabled state or flags.
        /// </summary>
        ICommand AddCommand(string commandName, string commandGroup, 
            string category, string displayText, string toolTipText, int imageId); 

        ICommand AddCommand(string commandName, string commandGroup, 
            string category, string displayText, string toolTipText, int imageId,
            bool defaultVisible, bool defaultEnabled);

        /// <summary>
        /// Adds a command whose start state and scope the flags give.
        /// </summary>
        ICommand AddCommand(string commandName, string commandGroup,
            string category, string displayText, string toolTipText, int imageId, CommandFlags flags);

        /// <summary>
        /// Invokes (updates) the command with an argument for its handler.
        /// </summary>
        CommandStatus InvokeCommand(string commandName, string commandGroup, object arg);

        /// <summary>
        /// Takes the command object itself in place of its name and group.
        /// </summary>
        CommandStatus InvokeCommand(ICommand command, object arg);

        CommandStatus UpdateCommand(ICommand command, object arg);

        CommandStatus InvokeCommand(string commandName, string commandGroup);

        CommandStatus InvokeCommand(ICommand command);

        CommandStatus UpdateCommand(string commandName, string commandGroup);

        CommandStatus UpdateCommand(ICommand command);

        /// <summary>
        /// Refreshes the state of all the listed commands in one call.
        /// </summary>
        void UpdateCommands(IList commands);

        void UpdateCommandGroup(string commandGroup);

        ICommand FindCommand(string commandName, string commandGroup);

        /// <summary>
        /// Ties a command group name to the module that moduleId identifies.
        /// </summary>
        void RegisterCommandGroup(string commandGroup, Guid moduleId);
    }
}
