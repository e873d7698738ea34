namespace JallaRel.DbTools.QueryBuilder
{
    using System;
    using JallaRel.DbTools.Data;
    using XEditors = JallaRel.XEditors;
    using JallaRel.DbTools.CommonRes;

    /// <summary>
    /// Support class for Froms and Columns contained in QueryControl
    /// </summary>
    internal class ColumnData
	{
		/// <summary>
		/// The column object instance.
		/// </summary>
		public IDbColumn Column;
		/// <summary>
		/// True for ascending column.
		/// </summary>
		public bool Sorted=false;
		/// <summary>
		/// True for decending column.
		/// </summary>
		public bool SortedDescending=false;
		/// <summary>
		/// True if the column is groupped.
		/// </summary>
		public bool Groupped=false;
		/// <summary>
		/// Agregate function applied on the column.
		/// </summary>
		public String AgragateFunc;
		/// <summary>
		/// Caches the column name.
		/// </summary>
		private String str="";

        /// <summary>
		/// C'tor.
		/// </summary>
		private ColumnData()
		{
		}

		/// <summary>
		/// Construct using a IDbColumn.
		/// </summary>
		/// <param name="column">The column object instance.</param>
		public ColumnData(IDbColumn column)
		{
			this.Column=column;
			// Fills the cached display name. Without it ToString returns an empty string until
			// Update is called.
			this.Update();
		}


		/// <summary>
		/// Returns a string representation of the column. Used for display.
		/// </summary>
		/// <returns>string representation of the column. Used for display.</returns>
		public override string ToString()
		{
			// Returns the cached text, so a renamed column shows its old name until Update runs
			// again.
			return str;
		}

		/// <summary>
		/// Update cached items. Occurs when the column in changed.
		/// </summary>
		public void Update()
		{
			// A null column stands for the all-columns entry and shows the localized text instead
			// of a name.
			if (Column!=null) str = Column.Name;
			else str = StringsRes.AllColumns;
		}
    }
}
