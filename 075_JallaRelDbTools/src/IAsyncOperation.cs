#region Using Directives

using System.ComponentModel;

#endregion

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines an asynchronous operation which could be monitored from
	/// the status bar
	/// </summary>
	public interface IAsyncOperation 
	{
		/// <summary>
		/// Gets true if operation is in asyncronous state and has no
		/// intentions of stopping. This doesn't mean that the operation
		/// will really stop executing after calling Cancel() method. Operation
		/// checks the state of this property and if it's true and Cancel() was
		/// called operation stops.
		/// </summary>
		bool CancelRequested
		{
			// A cooperative flag: the operation must poll it, and Cancel alone does not stop work.
			get;
		}

		/// <summary>
		/// Gets true if operation is done.
		/// </summary>
		bool IsDone
		{
			// Done is raised after either Completed or Cancelled.
			get;
		}

		/// <summary>
		/// Gets or sets the name of the operation.
		/// </summary>
		string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Performs the thread function and handles all exceptions which
		/// can occur during its execution.
		/// </summary>
		void Invoke();

		/// <summary>
		/// Starts performing the job which is defined in AsyncOperation by
		/// its job method.
		/// </summary>
		void Start();

		/// <summary>
		/// Asynchronously cancels the execution of operation by setting up its
		/// CancelRequested property to true.
		/// </summary>
		void Cancel();

		/// <summary>
		/// Cancels the execution of operation by setting up its CancelRequested
		/// property to true and waits until the operation stops execution. Because
		/// this call is blocked the message loop continues by calling Application.DoEvents
		/// untill the operation is stoped.
		/// </summary>
		/// <returns>True if operation was aborted or false if operation completes
		/// first.</returns>
		bool CancelAndWait();

		/// <summary>
		/// Waints until the intern thread procedure is done processing. If there was
		/// an exception during processing it rethrowns the exception.
		/// </summary>
		/// <returns>Returns true if operation was successfully completed and false
		/// if was cancelled.</returns>
		bool WaitUntilDone();

		/// <summary>
		/// Occures when operation is completed successfully.
		/// </summary>
		event AsyncOperationEventHandler Completed;
		
		/// <summary>
		/// Occures when operation is cancelled.
		/// </summary>
		event AsyncOperationEventHandler Cancelled;

		/// <summary>
		/// Occures when operation is finally completed.
		/// </summary>
		event AsyncOperationEventHandler Done;

		/// <summary>
		/// Occures when exception happens during execution.
		/// </summary>
		event AsyncExceptionEventHandler Failed;
	}
}
