using System;
using System.Collections.Generic;

namespace JallaRel.DbTools
{
	/// <summary>
	/// How a command of the shell starts and where it applies (the later form of the
	/// defaultVisible/defaultEnabled pair of ICommandService.AddCommand).
	/// </summary>
	[Flags]
	public enum CommandFlags
	{
		None = 0,
		/// <summary>Shown and enabled from the start.</summary>
		Visible = 1,
		/// <summary>Hidden until a handler shows it.</summary>
		DefaultInvisible = 2,
		/// <summary>Disabled until a handler enables it.</summary>
		DefaultDisabled = 4,
		/// <summary>Its state comes from the handler of the command set that defines it.</summary>
		CmdSetDefined = 8,
		/// <summary>Its text and tooltip are taken over by the bar controls on every update.</summary>
		AdditionalProperties = 16,
		/// <summary>Available only while a project is open.</summary>
		RequiredProject = 32,
		/// <summary>Available in more than one environment (the shell and hosting IDEs).</summary>
		MultipleEnvironments = 64,
		/// <summary>Not needed in the default environment.</summary>
		NotRequiredDefaultEnv = 128,
		Default = None
	}

	/// <summary>
	/// A command whose bar control is a list of strings (an undo list, a recent-items list).
	/// </summary>
	public interface IListCommand : ICommand
	{
		IList<string> Items { get; }
		int SelectedIndex { get; set; }
		string HighlightItem { get; set; }
	}

	/// <summary>
	/// A list box on a command bar.
	/// </summary>
	public interface ICommandBarListBox : ICommandBarControl
	{
		string this[int index] { get; set; }
		int ItemCount { get; }
		int SelectedIndex { get; set; }
		int Width { get; set; }

		int AddItem(string item);
		void ClearItems();
		void RemoveItem(int index);
	}

	/// <summary>
	/// An object that keeps data it can drop and build again when asked.
	/// </summary>
	public interface ICacheable
	{
		/// <summary>Drops the data, which LoadFromCache can give back.</summary>
		void DiscardLoadedData();
		void LoadFromCache(System.IO.Stream stream);
		void SaveToCache(System.IO.Stream stream);
	}

	/// <summary>
	/// Calls of the later command targets, whose handlers receive an argument: on a target of the
	/// earlier kind the handler runs with a null argument.
	/// </summary>
	public static class CommandTargetExtensions
	{
		public static void RegisterCommandHandlers(this ICommandTarget target, string commandName, string commandGroup,
			Devart.SytaTor.CommandHandler invoke, Devart.SytaTor.CommandHandler update)
		{
			target.RegisterCommandHandlers(commandName, commandGroup, Wrap(invoke), Wrap(update));
		}

		public static CommandStatus InvokeCommand(this ICommandTarget target, ICommand command, object arg)
		{
			return target.InvokeCommand(command);
		}

		public static CommandStatus UpdateCommand(this ICommandTarget target, ICommand command, object arg)
		{
			return target.UpdateCommand(command);
		}

		private static CommandHandler Wrap(Devart.SytaTor.CommandHandler handler)
		{
			if (handler == null)
				return null;
			return delegate(ICommand command, ref CommandStatus status) { handler(command, ref status, null); };
		}
	}
}

namespace Devart.SytaTor
{
	/// <summary>
	/// A command handler of the shell: arg is the value the command was invoked with (the text of a
	/// combo box, the index of a list item), or null.
	/// </summary>
	public delegate void CommandHandler(JallaRel.DbTools.ICommand command, ref JallaRel.DbTools.CommandStatus status, object arg);
}
