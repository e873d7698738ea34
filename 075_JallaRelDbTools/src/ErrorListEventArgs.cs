#region Using Directives

using System;

#endregion

namespace JallaRel.DbTools
{
	/// <summary>
	/// Event's argument. Contains <see cref="IError"/> item and an object
	/// which event occured in.
	/// </summary>
	public class ErrorListEventArgs : EventArgs
	{
		private IError error;

		/// <summary>
		/// Constructs a new instance of ErrorListEventArgs.
		/// </summary>
		/// <param name="error">Error item.</param>
		public ErrorListEventArgs(IError error)
		{
			// Null is accepted here and is not checked.
			this.error = error;
		}

		/// <summary>
		/// Gets the instance of IError item.
		/// </summary>
		public IError Error
		{
			get { return error; }
		}
	}
}
