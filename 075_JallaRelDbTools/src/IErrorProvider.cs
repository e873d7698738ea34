namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods and properties that must be implemented by
	/// an provider that is going to be notified about navigation to
	/// one of their reported errors.
	/// </summary>
	public interface IErrorProvider
	{
		/// <summary>
		/// Adds the supplied error to the ErrorList. Errors are queued up.
		/// They are not reported until the call to Commit.
		/// </summary>
		/// <param name="category">An ENUM value indicating the severity of the error.</param>
		/// <param name="description">The initial text of the error message.</param>
		/// <param name="moniker">Specifies the original filename or identifying string of the file the error occurred in.</param>
		/// <param name="line">The line number that the error occurred at.</param>
		/// <param name="column">The column number that the error occurred at.</param>
		/// <param name="character">The physical character that the error occurred at.</param>
		/// <returns>The error item that was created.</returns>
		IError AddError(ErrorCategory category, string description, string moniker, int line,
			int column, int character);

		/// <summary>
		/// Indicates what the error provider should do to report the error identified by the
		/// Tag property.
		/// </summary>
		/// <param name="error">IError object to invoke a navigation to.</param>
		void NavigateToError(IError error);

		/// <summary>Method invoked by the error list in order to worn the IErrorProvider client an error has been deleted.</summary>
		/// <param name="error">Error being removed from the list.</param>
		void OnRemoveError(IError error);
	}
}
