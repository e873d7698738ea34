using System.Data;

namespace JallaRel.Common
{
	/// <summary>
	/// The object a provider's data table hands to a grid for one row; it keeps the row it shows.
	/// </summary>
	public class DbDataRowView
	{
		private DataRow row;

		public DbDataRowView(DataRow row)
		{
			this.row = row;
		}

		public DataRow Row
		{
			get { return row; }
		}

		/// <summary>The same row as Row.</summary>
		public DataRow InnerRow
		{
			get { return row; }
		}
	}
}
