using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the dialog used to prompt the user for the properties
	/// of a data connection.
	/// </summary>
	public interface IDataConnectionPromptDialog
	{
		/// <summary>Shows the dialog for the specified connection support object.</summary>
		/// <param name="connectionSupport">Connection support object whose connection is being edited.</param>
		/// <returns>The result chosen by the user.</returns>
		DialogResult ShowDialog(IDataConnectionSupport connectionSupport);
	}
}
