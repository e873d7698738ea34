using System.Data;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines an object used to render lists of database metadata
	/// in a tabular format. Typically, this object would be exposed
	/// as a tabular view in the editor area, although it can be
	/// included in the IOsUDB object explorer view, as well.
	/// </summary>
	public interface IDataView : IConnectable, IClipboardUser
	{
		/// <summary>Returns a boolean indicating whether an asynchronous operation is in progress.</summary>
		bool IsRefreshing { get; }

		/// <summary>Gets or sets the number of rows to be shown in paginal mode.</summary>
		int PageLength { get; set; }

		/// <summary>Gets or sets whether paginal mode is enabled or not.</summary>
		bool PaginalMode { get; set; }

		/// <summary>Gets or sets a boolean value indicating whether the result set should be editable or not.</summary>
		bool ReadOnly { get; set; }

		/// <summary>Gets or sets the asynchronous code executor that will be used by this grid.</summary>
		IAsyncSqlOperation SqlExecutor { get; set; }

		/// <summary>Marks the beginning of a bulk editing operation.</summary>
		void BeginEdit();

		/// <summary>Marks the end of a bulk editing operation.</summary>
		void EndEdit();

		/// <summary>Sets the specified dataset to display in the grid, overriding any previously set dataset.</summary>
		/// <param name="data">DataSet containing the data to display.</param>
		void ViewData(DataSet data);

		/// <summary>Clears all data currently shown in the grid.</summary>
		void Clear();

		/// <summary>Navigates to the specified record.</summary>
		/// <param name="row">Zero-based number of the row to navigate to.</param>
		void NavigateTo(string column, int row);
	}
}
