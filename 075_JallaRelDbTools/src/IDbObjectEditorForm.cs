using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that must be implemented by the
	/// control to be loaded as the active view for any modal form that
	/// edits database objects.
	/// </summary>
	public interface IDbObjectEditorForm
	{
		/// <summary>
		/// Gets or sets a boolean value indicating whether the current control
		/// is allowed to write the definition of the referenced database
		/// object or not.
		/// </summary>
		bool ReadOnly { get; set; }

		/// <summary>
		/// Initializes the IDbObjectEditor component with an IDbObject instance
		/// representing the configuration of the database table it edits.
		/// </summary>
		/// <param name="dbObject">An IDbObject instance representing the database table to edit.</param>
		void Initialize(IDbObject dbObject);

		/// <summary>
		/// Shows the dialog box using the appropriate window owner.
		/// </summary>
		/// <returns>The result code obtained after performing the operation.</returns>
		DialogResult ShowDialog();
	}
}
