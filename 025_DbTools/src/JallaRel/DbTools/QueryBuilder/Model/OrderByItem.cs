namespace JallaRel.DbTools.QueryBuilder
{
	using System.Collections;

	/// <summary>An item of GROUP BY or ORDER BY, linked to the select list item it stands for.</summary>
	public class OrderByItem
	{
		public Expression Expression = new Expression();
		public SelectListItem SelectListItem;
		public bool Descending;
	}

	public class OrderByItemCollection : CollectionBase
	{
		public void Add(OrderByItem item)
		{
			List.Add(item);
		}

		public void Insert(int index, OrderByItem item)
		{
			List.Insert(index, item);
		}

		public void Remove(OrderByItem item)
		{
			List.Remove(item);
		}

		public int IndexOf(OrderByItem item)
		{
			return List.IndexOf(item);
		}

		public OrderByItem this[int index]
		{
			get { return (OrderByItem)List[index]; }
		}

		/// <summary>The item of that column of that FROM item; null when there is none.</summary>
		public OrderByItem Find(FromListItem fromItem, IDbColumn column)
		{
			foreach (OrderByItem item in List)
				if (item.Expression.FromListItem == fromItem && item.Expression.Column == column)
					return item;
			return null;
		}

		/// <summary>The item added last; null while the list is empty.</summary>
		public OrderByItem Last
		{
			get { return Count == 0 ? null : this[Count - 1]; }
		}
	}

	/// <summary>The INTO clause: its modifier, its option and its targets.</summary>
	public class IntoClauseItemCollection : CollectionBase
	{
		public string Modifier = string.Empty;
		public string Option = string.Empty;

		public void Add(string name)
		{
			List.Add(name);
		}

		public string this[int index]
		{
			get { return (string)List[index]; }
		}
	}

	public class JoinCollection : CollectionBase
	{
		public void Add(Join join)
		{
			List.Add(join);
		}

		public void Remove(Join join)
		{
			List.Remove(join);
		}

		public Join this[int index]
		{
			get { return (Join)List[index]; }
		}

		/// <summary>The join between the two items, in either order; null when there is none.</summary>
		public Join Find(FromListItem table1, FromListItem table2)
		{
			foreach (Join join in List)
				if (join.LeftTable == table1 && join.RightTable == table2 || join.LeftTable == table2 && join.RightTable == table1)
					return join;
			return null;
		}
	}
}
