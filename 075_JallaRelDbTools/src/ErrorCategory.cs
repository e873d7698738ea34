using System;

namespace JallaRel.DbTools
{
	#region ErrorCategory Enum

	/// <summary>
	/// Defines the Error Category, i.e. Error, Warning or Info
	/// </summary>
	public enum ErrorCategory
	{
		/// <summary>
		/// Error is 0, so it is the default for an uninitialized field.
		/// </summary>
		Error,		// Category is an error
		Warning,	// Category is a warning
		Info,		// Category is an info message
		// An error inside the program itself, listed with the errors.
		Internal,
		Information = Info
	}
	#endregion
}
