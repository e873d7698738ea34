namespace JallaRel.DbTools.QueryBuilder
{
	using System.Collections;
	using JallaRel.DbTools.Utils;

	/// <summary>
	/// One table (or subquery) of the FROM list. Alias is the alias written in the statement;
	/// GeneratedAlias the name the table is shown and looked up under when it has none.
	/// </summary>
	public class FromListItem
	{
		private string alias = string.Empty;
		public string GeneratedAlias = string.Empty;
		public string TableName = string.Empty;
		public IDbTable Table;
		public SelectStatement SelectQuery;
		public bool ValidationRequired = true;

		/// <summary>The alias written in the statement, else the generated one.</summary>
		public string Alias
		{
			get { return MiscUtils.IsEmpty(alias) ? GeneratedAlias : alias; }
			set { alias = value; }
		}

		/// <summary>True while no alias is written in the statement for this item.</summary>
		public bool IsAliasGenerated
		{
			get { return MiscUtils.IsEmpty(alias); }
		}

		/// <summary>The name the statement's other clauses qualify this item's columns with.</summary>
		public string Name
		{
			get
			{
				if (!MiscUtils.IsEmpty(Alias)) return Alias;
				if (!MiscUtils.IsEmpty(TableName)) return TableName;
				return Table != null ? Table.Name : string.Empty;
			}
		}

		/// <summary>True when name is this item's alias, generated alias or table name.</summary>
		public bool IsNamed(string name)
		{
			if (MiscUtils.IsEmpty(name)) return false;
			if (string.Compare(name, Alias, true) == 0)
				return true;
			if (IsAliasGenerated)
			{
				if (string.Compare(name, TableName, true) == 0) return true;
				if (Table != null && (string.Compare(name, Table.Name, true) == 0 || string.Compare(name, Table.FullName, true) == 0))
					return true;
			}
			return false;
		}
	}

	public class FromListItemCollection : CollectionBase
	{
		public void Add(FromListItem item)
		{
			List.Add(item);
		}

		public void Remove(FromListItem item)
		{
			List.Remove(item);
		}

		public bool Contains(FromListItem item)
		{
			return List.Contains(item);
		}

		public FromListItem this[int index]
		{
			get { return (FromListItem)List[index]; }
		}

		/// <summary>The item of that alias or table name; null when there is none.</summary>
		public FromListItem this[string name]
		{
			get
			{
				foreach (FromListItem item in List)
					if (item.IsNamed(name)) return item;
				return null;
			}
		}

		/// <summary>The first item over that table; null when there is none.</summary>
		public FromListItem this[IDbTable table]
		{
			get
			{
				foreach (FromListItem item in List)
					if (item.Table == table) return item;
				return null;
			}
		}

		public FromListItemCollection Clone()
		{
			FromListItemCollection result = new FromListItemCollection();
			foreach (FromListItem item in List)
				result.Add(item);
			return result;
		}
	}
}
