using System;

namespace JallaRel.DbTools
{
	#region CommandStatus Enum

	/// <summary>
	/// Defines possible operation status when the command was 
	/// executed.
	/// </summary>
	public enum CommandStatus
	{
		/// <summary>
		/// Handled is 0, so a status left at its default reads as handled.
		/// </summary>
		Handled,	// Command is completely handled 
					// by the operation which was called.
		Unhandled,	// Command was unhandled or was not 
					// processed properly.
		UnknownGroup,	// Not used anymore.
		// Names that callers of other ages use for the same three values.
		SUCCESS = Handled,
		Supported = Handled,
		Completed = Handled,
		Default = Handled,
		Ok = Handled,
		Enabled = Handled,
		csEnabled = Handled,
		csDefault = Handled,
		COMMAND_NOT_IMPLEMENTED = Unhandled,
		Unsupported = Unhandled,
		Unavailable = Unhandled,
		NotSupported = Unhandled,
		Ignored = Unhandled,
		handled = Handled,
		ERROR = UnknownGroup
	}
	#endregion
}
