using System;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that must be implemented by the
	/// control to be loaded as the active view for any document that
	/// edits database objects.
	/// </summary>
	public interface IDbObjectEditor
	{
		/// <summary>Gets a string containing the help context for this object editor.</summary>
		string ContextName { get; }

		/// <summary>
		/// Initializes the editor object with basic database metadata so
		/// that it can process requests for access to command bars
		/// and other stuff.
		/// </summary>
		/// <param name="dbObject">Database object with which editor will work.</param>
		/// <param name="document">Document that holds the database object.</param>
		void Initialize(IDbObject dbObject, IDbObjectDocument document);

		/// <summary>
		/// Alerts the object editor that apply changes is about to be invoked,
		/// so it can re-evaluate a few things.
		/// </summary>
		/// <returns>Whether apply changes actually has to be performed or not.</returns>
		bool ConfirmApplyChanges();

		/// <summary>
		/// Commits the changes to the dbObject.
		/// </summary>
		/// <returns>Whether the changes were successfully applied or not.</returns>
		bool ApplyChanges();

		/// <summary>Returns DDL statement for current dbObject.</summary>
		string GetCurrentDdlText();

		/// <summary>
		/// Returns a statement used in healing the current dbObject.
		/// </summary>
		string GetCurrentAlterText();

		/// <summary>
		/// Refreshes this editor to match a new database object being edited
		/// by a given document window.
		/// </summary>
		void Reload(IDbObject dbObject);

		/// <summary>
		/// Occurs when the database object being edited is changed.
		/// </summary>
		event EventHandler DbObjectChanged;
	}
}
