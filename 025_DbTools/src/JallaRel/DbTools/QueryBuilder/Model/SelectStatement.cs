namespace JallaRel.DbTools.QueryBuilder
{
	using System;
	using System.Diagnostics;
	using JallaRel.DbTools.Utils;

	/// <summary>
	/// The model of one SELECT statement that the query builder edits and the parser fills:
	/// select list, FROM list with the joins between its items, INTO, WHERE, GROUP BY, HAVING and
	/// ORDER BY. SqlGenerator writes it back as text.
	/// </summary>
	public class SelectStatement
	{
		public bool Distinct;
		public readonly SelectListItemCollection SelectList = new SelectListItemCollection();
		public readonly FromListItemCollection FromList = new FromListItemCollection();
		public readonly JoinCollection Joins = new JoinCollection();
		public readonly IntoClauseItemCollection Into = new IntoClauseItemCollection();
		public readonly Criterion Where = new Criterion();
		public readonly Criterion Having = new Criterion();
		public readonly OrderByItemCollection GroupByList = new OrderByItemCollection();
		public readonly OrderByItemCollection OrderByList = new OrderByItemCollection();

		public void Clear()
		{
			Distinct = false;
			SelectList.Clear();
			FromList.Clear();
			Joins.Clear();
			Into.Clear();
			Into.Modifier = Into.Option = string.Empty;
			Where.Clear();
			Having.Clear();
			GroupByList.Clear();
			OrderByList.Clear();
		}

		/// <summary>
		/// Takes the FROM item out with everything that refers to it: its joins, its select, group
		/// and order items and the conditions on its columns.
		/// </summary>
		public void RemoveFromListItem(FromListItem item)
		{
			FromList.Remove(item);
			for (int i = Joins.Count - 1; i >= 0; i--)
				if (Joins[i].LeftTable == item || Joins[i].RightTable == item)
					Joins.RemoveAt(i);
			for (int i = SelectList.Count - 1; i >= 0; i--)
				if (SelectList[i].Expression.FromListItem == item)
					SelectList.RemoveAt(i);
			RemoveItems(GroupByList, item);
			RemoveItems(OrderByList, item);
			RemoveCriteria(Where, item);
			RemoveCriteria(Having, item);
		}

		private static void RemoveItems(OrderByItemCollection list, FromListItem item)
		{
			for (int i = list.Count - 1; i >= 0; i--)
				if (list[i].Expression.FromListItem == item)
					list.RemoveAt(i);
		}

		private static void RemoveCriteria(Criterion criterion, FromListItem item)
		{
			for (int i = criterion.Criteria.Count - 1; i >= 0; i--)
			{
				Criterion child = criterion.Criteria[i];
				if (child.IsGroup)
				{
					RemoveCriteria(child, item);
					if (!child.IsGroup)
						criterion.Criteria.RemoveAt(i);
				}
				else if (child.LeftExpr != null && child.LeftExpr.FromListItem == item ||
					child.RightExpr != null && child.RightExpr.FromListItem == item)
					criterion.Criteria.RemoveAt(i);
			}
		}

		/// <summary>
		/// Moves the conditions of the clause that join two FROM items (column = column of another
		/// item, ANDed at the clause's top level) into the statement's joins.
		/// </summary>
		public void AddJoinCondition(Criterion clause, ClauseType clauseType)
		{
			if (clause.Criteria.Count > 1 && clause.Criteria.LogicalOperation != "AND")
				return;
			for (int i = 0; i < clause.Criteria.Count; i++)
			{
				Criterion criterion = clause.Criteria[i];
				if (criterion.IsGroup || criterion.Negation || criterion.Relation != "=" ||
					criterion.LeftExpr == null || criterion.RightExpr == null ||
					criterion.LeftExpr.Column == null || criterion.RightExpr.Column == null ||
					!MiscUtils.IsEmpty(criterion.LeftExpr.Function) || !MiscUtils.IsEmpty(criterion.RightExpr.Function))
					continue;
				FromListItem left = ResolveItem(criterion.LeftExpr);
				FromListItem right = ResolveItem(criterion.RightExpr);
				if (left == null || right == null || left == right)
					continue;
				Join join = Joins.Find(left, right);
				if (join == null)
				{
					join = new Join();
					join.LeftTable = left;
					join.RightTable = right;
					join.ContainsInClause = clauseType;
					Joins.Add(join);
				}
				join.Criteria.Add(criterion);
				clause.Criteria.RemoveAt(i--);
			}
		}

		// The FROM item of a column expression: the one it names, else the only one whose table
		// holds that column.
		private FromListItem ResolveItem(Expression expression)
		{
			if (expression.FromListItem == null)
			{
				foreach (FromListItem item in FromList)
				{
					if (item.Table == null || item.Table.Columns.IndexOf(expression.Column.Name) < 0 ||
						item.Table.Columns[expression.Column.Name] != expression.Column)
						continue;
					if (expression.FromListItem != null)
						return null;
					expression.FromListItem = item;
				}
			}
			return expression.FromListItem;
		}

		/// <summary>
		/// Links the GROUP BY (statementColumn 0) or ORDER BY (1) item to the select list item at
		/// that 1-based position; a position outside the list links nothing.
		/// </summary>
		public void AttachToSelectListItem(int index, OrderByItem item, int statementColumn)
		{
			if (index < 1 || index > SelectList.Count)
				return;
			SelectListItem selectItem = SelectList[index - 1];
			item.SelectListItem = selectItem;
			if (statementColumn == 0)
				selectItem.GroupByItem = item;
			else
				selectItem.OrderByItem = item;
		}

		/// <summary>
		/// Before the GROUP BY (0) or ORDER BY (1) item is taken out: the select list item linked to
		/// it is linked to another item of that list standing for it, else to none.
		/// </summary>
		public void SetNewAssociatedItem(OrderByItem item, int statementColumn)
		{
			OrderByItemCollection list = statementColumn == 0 ? GroupByList : OrderByList;
			foreach (SelectListItem selectItem in SelectList)
			{
				if ((statementColumn == 0 ? selectItem.GroupByItem : selectItem.OrderByItem) != item)
					continue;
				OrderByItem other = null;
				foreach (OrderByItem candidate in list)
					if (candidate != item && candidate.SelectListItem == selectItem)
						other = candidate;
				if (statementColumn == 0)
					selectItem.GroupByItem = other;
				else
					selectItem.OrderByItem = other;
			}
		}

		/// <summary>
		/// Makes target a copy of this statement (the SQL document keeps one to put back when a new text fails
		/// to parse): its lists take the same items, its WHERE and HAVING the same conditions.
		/// </summary>
		public void CopyTo(SelectStatement target)
		{
			target.Clear();
			target.Distinct = Distinct;
			Copy(SelectList, target.SelectList);
			Copy(FromList, target.FromList);
			Copy(Joins, target.Joins);
			Copy(Into, target.Into);
			target.Into.Modifier = Into.Modifier;
			target.Into.Option = Into.Option;
			CopyCriterion(Where, target.Where);
			CopyCriterion(Having, target.Having);
			Copy(GroupByList, target.GroupByList);
			Copy(OrderByList, target.OrderByList);
		}

		private static void Copy(System.Collections.IList source, System.Collections.IList target)
		{
			foreach (object item in source)
				target.Add(item);
		}

		private static void CopyCriterion(Criterion source, Criterion target)
		{
			target.LeftExpr = source.LeftExpr;
			target.RightExpr = source.RightExpr;
			target.Relation = source.Relation;
			target.Negation = source.Negation;
			Copy(source.Criteria, target.Criteria);
			target.Criteria.LogicalOperation = source.Criteria.LogicalOperation;
		}

		/// <summary>Writes the statement's structure to the trace (a debugging aid).</summary>
		[Conditional("DEBUG")]
		public void ShowSelectStruct()
		{
			Debug.WriteLine(new SqlGenerator().GenerateQuery(this));
		}
	}
}
