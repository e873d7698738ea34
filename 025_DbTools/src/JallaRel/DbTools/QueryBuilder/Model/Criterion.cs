namespace JallaRel.DbTools.QueryBuilder
{
	using System.Collections;
	using JallaRel.DbTools.Utils;

	/// <summary>
	/// A condition: either a leaf (LeftExpr Relation RightExpr) or a group of conditions (Criteria,
	/// joined by its LogicalOperation); Negation puts NOT before it. WHERE and HAVING are groups.
	/// </summary>
	public class Criterion
	{
		public const string Exists = "EXISTS";
		public const string NotExists = "NOT EXISTS";
		public const string Between = "BETWEEN";
		public const string NotBetween = "NOT BETWEEN";
		public const string Like = "LIKE";
		public const string NotLike = "NOT LIKE";
		public const string IsNull = "IS NULL";
		public const string IsNotNull = "IS NOT NULL";
		public const string In = "IN";
		public const string NotIn = "NOT IN";

		/// <summary>The relations a condition may have, as the criteria editor offers them.</summary>
		public static readonly string[] operators = new string[] { "=", "<>", "<", "<=", ">", ">=", Like, NotLike,
			In, NotIn, Between, NotBetween, IsNull, IsNotNull, Exists, NotExists };

		public Expression LeftExpr;
		public Expression RightExpr;
		/// <summary>The relation of a leaf; "=" (a join's) until set.</summary>
		public string Relation = "=";
		public bool Negation;
		public CriterionCollection Criteria = new CriterionCollection();

		public bool IsGroup
		{
			get { return Criteria.Count > 0; }
		}

		public void Clear()
		{
			Criteria.Clear();
			Criteria.LogicalOperation = string.Empty;
			LeftExpr = RightExpr = null;
			Relation = "=";
			Negation = false;
		}

		/// <summary>
		/// Flattens the group: a sub-group of one condition is replaced by it, a sub-group joined as
		/// this one is (or this group's only member) is merged into it. Negated groups stay.
		/// </summary>
		public void Normalize()
		{
			for (int i = 0; i < Criteria.Count; i++)
			{
				Criterion child = Criteria[i];
				child.Normalize();
				if (!child.IsGroup || child.Negation)
					continue;
				if (child.Criteria.Count == 1)
				{
					Criteria.SetAt(i, child.Criteria[0]);
					i--;
				}
				else if (Criteria.Count == 1 || child.Criteria.LogicalOperation == Criteria.LogicalOperation)
				{
					Criteria.LogicalOperation = child.Criteria.LogicalOperation;
					Criteria.RemoveAt(i);
					for (int j = 0; j < child.Criteria.Count; j++)
						Criteria.Insert(i + j, child.Criteria[j]);
					i--;
				}
			}
		}

		public override string ToString()
		{
			return new SqlGenerator().GetCriteriaText(this, ClauseType.Criterion, 0, false);
		}
	}

	public class CriterionCollection : CollectionBase
	{
		/// <summary>"AND" or "OR"; empty for a group of at most one condition.</summary>
		public string LogicalOperation = string.Empty;

		public void Add(Criterion criterion)
		{
			List.Add(criterion);
		}

		public void AddRange(CriterionCollection criteria)
		{
			foreach (Criterion criterion in criteria)
				List.Add(criterion);
		}

		public void Insert(int index, Criterion criterion)
		{
			List.Insert(index, criterion);
		}

		public void Remove(Criterion criterion)
		{
			List.Remove(criterion);
		}

		internal void SetAt(int index, Criterion criterion)
		{
			List[index] = criterion;
		}

		/// <summary>
		/// Adds the condition joined by AND: to this group when it is an AND group (or holds at most
		/// one condition), else around the present OR group.
		/// </summary>
		public void AddAndCondition(Criterion criterion)
		{
			if (Count > 1 && LogicalOperation != "AND")
			{
				Criterion group = new Criterion();
				group.Criteria.LogicalOperation = LogicalOperation;
				group.Criteria.AddRange(this);
				Clear();
				List.Add(group);
			}
			LogicalOperation = "AND";
			List.Add(criterion);
		}

		public Criterion this[int index]
		{
			get { return (Criterion)List[index]; }
		}

		/// <summary>The condition added last; null while the group is empty.</summary>
		public Criterion Last
		{
			get { return Count == 0 ? null : this[Count - 1]; }
		}
	}
}
