using System;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods offered by a template
	/// manager object. This object is responsible for locating,
	/// validating and organizing template-based code
	/// snippets for reuse in the integrated environment.
	/// </summary>
	[System.Runtime.InteropServices.Guid("68ADCB28-BE71-4512-89C7-EF76524B57C5")]
	public interface ICodeTemplateManager
	{
		/// <summary>
		/// Gets a reference to the root node of the templates
		/// available for a specified language, identified by
		/// its' GUID.
		/// </summary>
		IHierarchy this[Guid provider] { get; }

		/// <summary>
		/// Factory method that returns an object instance implementing
		/// the ICodeTemplate interface, using the specified path
		/// to an XML template file.
		/// </summary>
		ICodeTemplate CreateTemplate(string filePath);

		/// <summary>
		/// Attempts to locate the code template associated with the specified
		/// shortcut in a template cache created on demand. Returns an
		/// ICodeTemplate object if found, or null otherwise. Additionally,
		/// it returns the number of templates that matched the parameters
		/// if the requested template was not found. This may occur if the
		/// request token was not the complete shortcut, and it could be
		/// useful if you have to implement a code sense-alike approach
		/// for displaying possible matches.
		/// </summary>
		/// <param name="provider">GUID of the language for which we search the shortcut.</param>
		/// <param name="keywords">List containing the shortcuts to use during the global search operation.</param>
		/// <param name="matchCount">Contains the number of shortcuts that matched the request.</param>
		/// <returns>An ICodeTemplate object matching the search criteria provided.</returns>
		object FindTemplateByShortcut(Guid provider, IList keywords, out int matchCount);
	}
}
