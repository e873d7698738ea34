using System;

namespace JallaRel.DbTools
{
	#region CommandHandler Delegate

	/// <summary>
	/// Defines the delegate for CommandHandler.
	/// </summary>
	public delegate void CommandHandler (ICommand command, ref CommandStatus status);
	#endregion
}
