namespace JallaRel.DbTools.QueryBuilder
{
	using System.Collections;
	using System.Text;
	using JallaRel.DbTools.Utils;

	/// <summary>
	/// Writes a SelectStatement as SQL text. The database providers create it (their object factory's
	/// "SqlGenerator") and may derive from it for their own dialect.
	/// </summary>
	public class SqlGenerator
	{
		public virtual string GenerateQuery(SelectStatement select)
		{
			StringBuilder sql = new StringBuilder("SELECT ");
			if (select.Distinct)
				sql.Append("DISTINCT ");
			for (int i = 0; i < select.SelectList.Count; i++)
			{
				SelectListItem item = select.SelectList[i];
				if (i > 0) sql.Append(", ");
				sql.Append(GetExpressionText(item.Expression));
				if (!MiscUtils.IsEmpty(item.Alias))
					sql.Append(" AS ").Append(item.Alias);
			}
			if (select.SelectList.Count == 0)
				sql.Append("*");
			if (select.Into.Count > 0)
			{
				sql.Append("\r\nINTO ");
				if (!MiscUtils.IsEmpty(select.Into.Modifier)) sql.Append(select.Into.Modifier).Append(" ");
				for (int i = 0; i < select.Into.Count; i++)
					sql.Append(i > 0 ? ", " : "").Append(select.Into[i]);
				if (!MiscUtils.IsEmpty(select.Into.Option)) sql.Append(" ").Append(select.Into.Option);
			}
			if (select.FromList.Count > 0)
				sql.Append("\r\nFROM ").Append(GetFromText(select));
			if (select.Where.IsGroup)
				sql.Append("\r\nWHERE ").Append(GetCriteriaText(select.Where, ClauseType.Where, 0, false));
			if (select.GroupByList.Count > 0)
				sql.Append("\r\nGROUP BY ").Append(GetOrderByText(select.GroupByList, false));
			if (select.Having.IsGroup)
				sql.Append("\r\nHAVING ").Append(GetCriteriaText(select.Having, ClauseType.Having, 0, false));
			if (select.OrderByList.Count > 0)
				sql.Append("\r\nORDER BY ").Append(GetOrderByText(select.OrderByList, true));
			return sql.ToString();
		}

		/// <summary>
		/// The text of a condition; a group's members joined by its operation. Nested groups (level
		/// above 0) and, when enclose is set, the top group too are put in parentheses.
		/// </summary>
		public virtual string GetCriteriaText(Criterion criterion, ClauseType clause, int level, bool enclose)
		{
			if (!criterion.IsGroup)
				return GetConditionText(criterion);
			StringBuilder text = new StringBuilder();
			string operation = MiscUtils.IsEmpty(criterion.Criteria.LogicalOperation) ? "AND" : criterion.Criteria.LogicalOperation;
			for (int i = 0; i < criterion.Criteria.Count; i++)
			{
				if (i > 0) text.Append(" ").Append(operation).Append(" ");
				text.Append(GetCriteriaText(criterion.Criteria[i], clause, level + 1, false));
			}
			if (criterion.Negation)
				return "NOT (" + text + ")";
			if ((level > 0 || enclose) && criterion.Criteria.Count > 1)
				return "(" + text + ")";
			return text.ToString();
		}

		/// <summary>The text of a condition as the criteria grid shows it; enclose as in GetCriteriaText.</summary>
		public string GetCriterionText(Criterion criterion, bool enclose)
		{
			return GetCriteriaText(criterion, ClauseType.Criterion, 0, enclose);
		}

		protected virtual string GetConditionText(Criterion criterion)
		{
			string left = criterion.LeftExpr == null ? string.Empty : GetExpressionText(criterion.LeftExpr);
			string right = criterion.RightExpr == null ? string.Empty : GetExpressionText(criterion.RightExpr);
			string not = criterion.Negation ? "NOT " : string.Empty;
			switch (criterion.Relation)
			{
				case Criterion.Exists:
				case Criterion.NotExists:
					return not + criterion.Relation + " " + right;
				case Criterion.IsNull:
					return left + (criterion.Negation ? " IS NOT NULL" : " IS NULL");
				case Criterion.IsNotNull:
					return left + (criterion.Negation ? " IS NULL" : " IS NOT NULL");
				case Criterion.In:
				case Criterion.NotIn:
					if (!right.StartsWith("("))
						right = "(" + right + ")";
					return left + " " + not + criterion.Relation + " " + right;
				case Criterion.Between:
				case Criterion.NotBetween:
				case Criterion.Like:
				case Criterion.NotLike:
					return left + " " + not + criterion.Relation + " " + right;
			}
			string text = left + " " + criterion.Relation + " " + right;
			return criterion.Negation ? "NOT (" + text + ")" : text;
		}

		/// <summary>A column qualified by its FROM item's name; "*" likewise; a call around it.</summary>
		public virtual string GetExpressionText(Expression expression)
		{
			string text = expression.Text;
			if (expression.Column != null)
				text = expression.Column.Name;
			if (expression.FromListItem != null && (expression.Column != null || text == "*"))
				text = expression.FromListItem.Name + "." + text;
			if (MiscUtils.IsEmpty(expression.Function))
				return text;
			if (expression.Function.EndsWith(")"))
				return expression.Function;
			return expression.Function + "(" + text + ")";
		}

		private string GetOrderByText(OrderByItemCollection list, bool order)
		{
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0) text.Append(", ");
				text.Append(GetExpressionText(list[i].Expression));
				if (order && list[i].Descending) text.Append(" DESC");
			}
			return text.ToString();
		}

		protected virtual string GetFromItemText(FromListItem item)
		{
			string text;
			if (item.SelectQuery != null)
				text = "(" + GenerateQuery(item.SelectQuery) + ")";
			else if (!MiscUtils.IsEmpty(item.TableName))
				text = item.TableName;
			else if (item.Table != null)
				text = MiscUtils.IsEmpty(item.Table.Owner) ? item.Table.Name : item.Table.FullName;
			else
				text = item.GeneratedAlias;
			if (!item.IsAliasGenerated && item.Alias != text)
				text += " " + item.Alias;
			return text;
		}

		// Items joined to one another are written as one chain of JOINs, in FROM order; the chains
		// and the items joined to none are separated by commas.
		private string GetFromText(SelectStatement select)
		{
			ArrayList done = new ArrayList();
			ArrayList used = new ArrayList();
			StringBuilder text = new StringBuilder();
			foreach (FromListItem start in select.FromList)
			{
				if (done.Contains(start)) continue;
				if (text.Length > 0) text.Append(", ");
				text.Append(GetFromItemText(start));
				done.Add(start);
				for (bool added = true; added; )
				{
					added = false;
					foreach (Join join in select.Joins)
					{
						if (used.Contains(join) || join.Criteria.Count == 0) continue;
						bool hasLeft = done.Contains(join.LeftTable), hasRight = done.Contains(join.RightTable);
						if (hasLeft == hasRight) continue;
						// Written from the side already in the chain: LEFT keeps the rows of that side.
						bool keepOld = hasLeft ? join.UnMatchedLeft : join.UnMatchedRight;
						bool keepNew = hasLeft ? join.UnMatchedRight : join.UnMatchedLeft;
						string kind = keepOld && keepNew ? "FULL OUTER JOIN" : keepOld ? "LEFT OUTER JOIN" : keepNew ? "RIGHT OUTER JOIN" : "INNER JOIN";
						FromListItem other = hasLeft ? join.RightTable : join.LeftTable;
						text.Append("\r\n  ").Append(kind).Append(" ").Append(GetFromItemText(other))
							.Append(" ON ").Append(GetCriteriaText(JoinCriterion(join), ClauseType.Join, 0, false));
						done.Add(other);
						used.Add(join);
						added = true;
					}
				}
				// Joins between items already in the chain add their conditions as ANDed ON terms.
				foreach (Join join in select.Joins)
					if (!used.Contains(join) && join.Criteria.Count > 0 && done.Contains(join.LeftTable) && done.Contains(join.RightTable))
					{
						text.Append(" AND ").Append(GetCriteriaText(JoinCriterion(join), ClauseType.Join, 1, false));
						used.Add(join);
					}
			}
			return text.ToString();
		}

		private static Criterion JoinCriterion(Join join)
		{
			Criterion criterion = new Criterion();
			criterion.Criteria.LogicalOperation = "AND";
			criterion.Criteria.AddRange(join.Criteria);
			return criterion;
		}
	}
}
