namespace JallaRel.DbTools.QueryBuilder
{
	using System.Collections;
	using JallaRel.DbTools.Utils;

	/// <summary>
	/// One item of the select list, with its alias and the ORDER BY / GROUP BY items that point at it.
	/// </summary>
	public class SelectListItem
	{
		public Expression Expression = new Expression();
		public string Alias = string.Empty;
		public OrderByItem OrderByItem;
		public OrderByItem GroupByItem;
	}

	public class SelectListItemCollection : CollectionBase
	{
		public void Add(SelectListItem item)
		{
			List.Add(item);
		}

		/// <summary>Adds a column of a FROM item, or its "*" when column is null.</summary>
		public SelectListItem Add(FromListItem fromItem, IDbColumn column)
		{
			SelectListItem item = new SelectListItem();
			item.Expression.FromListItem = fromItem;
			item.Expression.Column = column;
			item.Expression.Text = column == null ? "*" : column.Name;
			List.Add(item);
			return item;
		}

		public void Remove(SelectListItem item)
		{
			List.Remove(item);
		}

		/// <summary>Removes the plain items of that column of that FROM item.</summary>
		public void Remove(FromListItem fromItem, IDbColumn column)
		{
			for (int i = Count - 1; i >= 0; i--)
				if (this[i].Expression.FromListItem == fromItem && this[i].Expression.Column == column &&
					MiscUtils.IsEmpty(this[i].Expression.Function))
					RemoveAt(i);
		}

		/// <summary>Removes the plain items of that text ("*" say) of that FROM item.</summary>
		public void Remove(FromListItem fromItem, string text)
		{
			for (int i = Count - 1; i >= 0; i--)
				if (this[i].Expression.FromListItem == fromItem && this[i].Expression.Text == text &&
					MiscUtils.IsEmpty(this[i].Expression.Function))
					RemoveAt(i);
		}

		public SelectListItem this[int index]
		{
			get { return (SelectListItem)List[index]; }
		}

		/// <summary>The item of that alias; null when there is none.</summary>
		public SelectListItem this[string alias]
		{
			get
			{
				foreach (SelectListItem item in List)
					if (!MiscUtils.IsEmpty(item.Alias) && string.Compare(item.Alias, alias, true) == 0) return item;
				return null;
			}
		}

		/// <summary>The plain item of that column; null when there is none.</summary>
		public SelectListItem this[IDbColumn column]
		{
			get
			{
				foreach (SelectListItem item in List)
					if (item.Expression.Column == column && MiscUtils.IsEmpty(item.Expression.Function)) return item;
				return null;
			}
		}

		/// <summary>The item of that alias, else the one written as that text.</summary>
		public SelectListItem Find(string text)
		{
			SelectListItem result = this[text];
			if (result != null) return result;
			foreach (SelectListItem item in List)
				if (string.Compare(item.Expression.Text, text, true) == 0) return item;
			return null;
		}

		public SelectListItem Find(FromListItem fromItem, IDbColumn column)
		{
			foreach (SelectListItem item in List)
				if (item.Expression.FromListItem == fromItem && item.Expression.Column == column) return item;
			return null;
		}
	}
}
