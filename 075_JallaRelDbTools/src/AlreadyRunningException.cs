#region Using Directives

using System;

#endregion

namespace JallaRel.DbTools
{
	#region AlreadyRunningException

	/// <summary>
	/// Defines an exception which is thrown when trying to start the
	/// operation which was already running.
	/// </summary>
	public class AlreadyRunningException : ApplicationException
	{
		/// <summary>
		/// The message is fixed and does not name the operation.
		/// </summary>
		public AlreadyRunningException() : base("Asynchronous operation already running")
		{
		}
	}
	#endregion
}
