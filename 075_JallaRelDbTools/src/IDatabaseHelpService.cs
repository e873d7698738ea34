using System;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods offered by IOsUDB object
	/// responsible for providing database help functionality.
	/// </summary>
	public interface IDatabaseHelpService
	{
		/// <summary>
		/// Retrieves the help topic passed as an HelpTopic structure and shows it in the
		/// appropriate database help window.
		/// </summary>
		/// <param name="topic">Fully qualified name of the help topic to retrieve.</param>
		void ShowDatabaseHelpWindow(HelpTopic topic);

		/// <summary>
		/// Returns the short description associated with the help entry in the database
		/// help file provided by the database vendor.
		/// </summary>
		/// <param name="topic">HelpTopic object containing information about the help topic.</param>
		/// <returns>String containing the short description of the topic, or an empty string if the topic was not found.</returns>
		string GetShortDescription(HelpTopic topic);

		/// <summary>
		/// Returns a list of HelpTopic objects suitable for display by code completion aware UI elements.
		/// </summary>
		/// <param name="keyword">Keyword or word fragment to search for.</param>
		/// <param name="context">Code completion context pointing to the uppper-level containing object.</param>
		/// <returns>ArrayList containing HelpTopic objects that can be used for displaying a selection list.</returns>
		IList GetHelpTopics(string keyword, string context);

		/// <summary>
		/// Updates the help information for the specified connection support object.
		/// </summary>
		/// <param name="connectionSupport">IDataConnectionSupport object containing information about the current database connection.</param>
		void UpdateHelp(IDataConnectionSupport connectionSupport);
	}
}
