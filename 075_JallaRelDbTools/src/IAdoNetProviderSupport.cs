using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the AdoNet database services
	/// </summary>
	public interface IAdoNetProviderSupport
	{
		/// <summary>
		/// Creates connection and opens it.
		/// </summary>
		/// <returns></returns>
		IDbConnection CreateConnection();

		/// <summary>
		/// Gets sorted list of connections.
		/// </summary>
		/// <returns>Sorted list of connections.</returns>
		IDataConnection[] GetConnections();

		/// <summary>
		/// Creates a default adapter for an SQL select, insert, update or delete.
		/// </summary>
		/// <returns>A default adapter.</returns>
		IDbDataAdapter CreateDataAdapter(string selectComandText);

		/// <summary>
		/// Creates a procedure call statement.
		/// </summary>
		/// <param name="command">
		/// A procedure caller command.
		/// </param>
		/// <returns>
		/// A procedure call statement.
		/// </returns>
		string CreateProcCall(IDbCommand command);

		/// <summary>
		/// Creates user control SQL editor.
		/// </summary>
		/// <returns>UI element.</returns>
		/// <remarks>
		/// Creates the editor user control. Uses global text editor service registered
		/// services for certain database provider and sets editor as an document window
		/// with the database provider document settings.
		/// </remarks>
		Control CreateSqlEditor(IDbConnection connection);

		/// <summary>
		/// Sets connection to target editor.
		/// </summary>
		/// <param name="editor">Editor control.</param>
		/// <param name="connection">Connection object.</param>
		/// <remarks>
		/// Target editor must be an valid user control in order to perform action.
		/// </remarks>
		/// <returns>Returns true if session is set easefully, false if session
		/// cannot be set to target editor.</returns>
		bool SetSqlEditorConnection(Control editor, IDbConnection connection);

		/// <summary>
		/// Edits target database object.
		/// </summary>
		/// <param name="component">Component in which is an object identifier.</param>
		void EditDatabaseObject(IComponent component);

		/// <summary>
		/// Makes an SQL editor to open query or simple statement
		/// </summary>
		/// <param name="component">Component containing query or statement.
		/// </param>
		/// <param name="asQuery">If true, editor window will open grid
		/// allowing user to select statement.</param>
		void EditSql(IComponent component, bool asQuery);

		/// <summary>
		/// Seeks current selected item in database explorer if it is
		/// needed, for example go to EMP table if EMP_PKG.PROC is selected.
		/// </summary>
		/// <param name="component">Database object component containing
		/// identifier.</param>
		void SynchronizeWithExplorer(IComponent component);
	}
}
