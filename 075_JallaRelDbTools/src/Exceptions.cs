#region Using Directives

using System;

#endregion

namespace JallaRel.DbTools
{
	#region DbToolsException

	/// <summary>
	/// Defines all grable run-time exceptions which occur during
	/// the execution of DbTools functions.
	/// </summary>
	public class DbToolsException : ApplicationException
	{
		/// <summary>
		/// Derives from ApplicationException so plug-in errors can be caught separately from
		/// framework exceptions.
		/// </summary>
		public DbToolsException() : base()
		{
		}

		public DbToolsException(string message) : 
			base(message)
		{
		}

		public DbToolsException(string message, Exception innerException) :
			base(message, innerException)
		{
		}
	}

	#endregion

	#region DebugException

	/// <summary>
	/// Defines the debugging situation when the debugged program enters some 
	/// unexpected state.
	/// </summary>
	public class DebugException : DbToolsException
	{
		/// <summary>
		/// Only a message constructor exists, so no inner exception can be attached.
		/// </summary>
		public DebugException(string message) : base(message)
		{
		}
	}
	#endregion
}
