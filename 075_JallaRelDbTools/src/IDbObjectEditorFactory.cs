using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods that must be implemented in order to create
	/// the UI editing objects required by the IOsUDB services for
	/// database object manipulation.
	/// </summary>
	public interface IDbObjectEditorFactory
	{
		/// <summary>
		/// Creates a control that can be used by the IOsUDB to edit the contents
		/// of an object of type objectType.
		/// </summary>
		/// <param name="objectType">Type of the database object whose editor must be created.</param>
		/// <returns>An IDbObjectEditor object.</returns>
		IDbObjectEditor CreateEditor(string objectType);

		/// <summary>
		/// Creates a control that can be used by the IOsUDB to edit the properties
		/// of an object of type objectType included in another object of type
		/// ownerObjectType. This form is modal and shows a non-interactive property
		/// for ownerObjectType in the title of the form.
		/// </summary>
		/// <param name="objectType">Type of the database object whose editor must be created.</param>
		/// <param name="ownerObjectType">Type of the owner database object.</param>
		/// <returns>An instance implementing the IDbObjectEditorForm interface.</returns>
		IDbObjectEditorForm CreateEditorForm(string objectType, string ownerObjectType);

		/// <summary>
		/// Creates an instance of an object editor control that provides
		/// security/ownership management services to an editor document.
		/// This object is typically a tabbed View.
		/// </summary>
		///<param name="objectType">The type of database object whose DCL editor must be created.</param>
		/// <returns>An instance implementing IDbSecurityEditor interface.</returns>
		IDbSecurityEditor CreateSecurityEditor(string objectType, ISecurityManager securityManager);

		/// <summary>
		/// Creates a control that can be used by the IOsUDB to cache the
		/// information contained in a database collection object.
		/// </summary>
		/// <param name="objectType">Type of database object which will be managed.</param>
		/// <returns>An instance implementing IDbObjectCollectionViewer interface.</returns>
		IDbObjectCollectionViewer CreateCollectionViewer(string objectType);
	}
}
