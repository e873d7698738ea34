#region Using Directives

using System;
using System.Windows.Forms;
using System.Diagnostics;

#endregion

namespace JallaRel.DbTools
{
	#region Debugger and Program Events

	/// <summary>
	/// Defines an event that happens when a debuggable process changes state.
	/// </summary>
	public class DebugProgramEventArgs : EventArgs
	{
		private IDebugProgram debugProgram;
		private BreakReasons breakReason;
		private string message;

		/// <summary>
		/// Constructs a new instance of DebugProgramEventArgs.
		/// </summary>
		/// <param name="debugProgram">DebugProgram for this event.</param>
		/// <param name="breakReason">Reason for the event.</param>
		/// <param name="message">Message associated with the event.</param>
		public DebugProgramEventArgs(IDebugProgram debugProgram, 
			BreakReasons breakReason, string message)
		{
			// All values are stored as given; none is checked for null.
			this.debugProgram = debugProgram;
			this.breakReason = breakReason;
			this.message = message;
		}

		/// <summary>
		/// Constructs a new instance of DebugProgramEventArgs.
		/// </summary>
		/// <param name="debugProgram">DebugProgram for this event.</param>
		/// <param name="breakReason">Reason for the event.</param>
		public DebugProgramEventArgs(IDebugProgram debugProgram, 
			BreakReasons breakReason) : 
			this(debugProgram, breakReason, string.Empty)
		{
		}

		/// <summary>
		/// Gets DebugProgram for this event.
		/// </summary>
		public IDebugProgram DebugProgram
		{
			get { return debugProgram; }
		}

		/// <summary>
		/// Gets reason for the event.
		/// </summary>
		public BreakReasons BreakReason
		{
			get { return breakReason; }
		}

		/// <summary>
		/// Gets message associated with the event.
		/// </summary>
		public string Message
		{
			get { return message; }
		}
	}

	/// <summary>
	/// Defines an event in which an exception
	/// occured inside the debugger.
	/// </summary>
	public class DebugErrorEventArgs : EventArgs
	{
		private Exception exception;
		private IDebugDocument debugDocument;

		/// <summary>
		/// Constructs a new instance of DebugErrorEventArgs.
		/// </summary>
		/// <param name="exception">Exception itself.</param>
		public DebugErrorEventArgs(Exception exception)
		{
			// The one-argument constructor leaves DebugDocument null.
			this.exception = exception;
		}

		/// <summary>
		/// Constructs a new instance of DebugErrorEventArgs.
		/// </summary>
		/// <param name="exception">Exception itself.</param>
		/// <param name="debugDocument">Document in which
		/// the exception occured.</param>
		public DebugErrorEventArgs(Exception exception, 
			IDebugDocument debugDocument) : this(exception)
		{
			// Runs after the one-argument constructor has stored the exception.
			this.debugDocument = debugDocument;
		}

		/// <summary>
		/// Gets exception object.
		/// </summary>
		public Exception Exception
		{
			get 
			{ 
				return exception; 
			}
		}

		/// <summary>
		/// Gets document in which the exception occured.
		/// </summary>
		public IDebugDocument DebugDocument
		{
			get
			{
				return debugDocument;
			}
		}
	}


	#endregion
}
