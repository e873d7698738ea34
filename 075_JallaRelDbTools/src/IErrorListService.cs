namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines a centralized service that enables you to associate an item and its
	/// name with a list of error recordings. The objects in a high-level client project
	/// or its VSErrorItems may add or remove errors individually to this collection
	/// and respond to the ErrorAdded and ErrorRemoved events on the entire collection.
	/// </summary>
	[System.Runtime.InteropServices.Guid("F3286139-82A1-4540-A2AC-1FFBA613CC26")]
	public interface IErrorListService : IService
	{
		/// <summary>
		/// Positions run below Count. Add, RemoveError, Clear and both RemoveErrors overloads
		/// change the list, so an index held across those calls may point at a different error.
		/// RemoveErrors matches errors by their ErrorProvider or their Moniker, so both should be
		/// set on an error before it is added if it is meant to be removed in bulk later.
		/// </summary>
		IError this[int index] { get; }

		/// <summary>Gets the number of errors in the ErrorList.</summary>
		int Count { get; }

		/// <summary>Gets a handle for the errors window.</summary>
		IWindow Window { get; }

		/// <summary>Adds an error to the ErrorList and fires all notification events.</summary>
		/// <param name="error">IError object of the error being added.</param>
		void Add(IError error);

		/// <summary>Clears all error items.</summary>
		void Clear();

		/// <summary>Removes the specified error and fires all notification events.</summary>
		/// <param name="error">Error object to be removed from the list.</param>
		void RemoveError(IError error);

		/// <summary>
		/// Removes all errors from the error list that have a specified provider associated with them.
		/// </summary>
		/// <param name="errorProvider">Pointer to the provider whose errors need to be removed.</param>
		void RemoveErrors(IErrorProvider errorProvider);

		/// <summary>
		/// Removes all errors from the error list that have a specified moniker.
		/// </summary>
		/// <param name="moniker">The string to compare against.</param>
		void RemoveErrors(string moniker);

		/// <summary>
		/// Selects the specified error item and causes.
		/// </summary>
		/// <param name="error">IError object to select.</param>
		void SelectError(IError error);

		/// <summary>
		/// Causes the ErrorList to show a new window if necessary and calls passes the
		/// selection responsibility to the provider by passing the Error method.
		/// </summary>
		event ErrorListEventHandler ErrorAdded;

		/// <summary>
		/// Causes the ErrorList to show a new window if necessary and calls passes the
		/// selection responsibility to the provider by passing the Error method.
		/// </summary>
		event ErrorListEventHandler ErrorChanged;

		/// <summary>
		/// Fires whenever any error is removed by calling Remove.
		/// (The ErrorList has no concept of a "Repair" method or an "IsFixed"
		/// property because it makes certain assumptions about how data is updated.)
		/// </summary>
		event ErrorListEventHandler ErrorRemoved;
	}
}
