#region Using Directives

using System.ComponentModel;

#endregion

namespace JallaRel.DbTools
{
	#region IAsyncOperationCollection

	/// <summary>
	/// Defines a collection of asynchronous operations.
	/// </summary>
	[System.Runtime.InteropServices.Guid("51A4E3A8-4A80-4FC2-AB3B-6B0AE9684C68")]
	public interface IAsyncOperationService : IService
	{
		/// <summary>
		/// Gets the instance of asynchronous target to raise events in.
		/// </summary>
		ISynchronizeInvoke Target
		{
			// Events are marshalled through this target, typically the UI thread.
			get;
		}

		/// <summary>
		/// Gets an instance of asynchronous operation by its name.
		/// </summary>
		IAsyncOperation this[string name] 
		{
			// The lookup key is the operation's Name, so names should be unique.
			get;
		}

		/// <summary>
		/// Determinates whether operation is running or not.
		/// </summary>
		/// <param name="operationName"></param>
		/// <returns></returns>
		bool IsRunning(string operationName);

		/// <summary>
		/// Registers the asynchronous operation. Usually operations are registered
		/// from constructor when the instance is created.
		/// </summary>
		/// <param name="operation">Asynchronous operation.</param>
		void RegisterOperation(IAsyncOperation operation);

		/// <summary>
		/// Unregister the operation. Usually operations are unregistered
		/// from Completed/Cancelled events.
		/// </summary>
		/// <param name="operation">Asynchronous operation.</param>
		void UnregisterOperation(IAsyncOperation operation);

		/// <summary>
		/// Occurs when the operation is registered.
		/// </summary>
		event AsyncOperationEventHandler OperationRegistered;

		/// <summary>
		/// Occurs when the operation is unregistered.
		/// </summary>
		event AsyncOperationEventHandler OperationUnregistered;
	}
	#endregion
}
