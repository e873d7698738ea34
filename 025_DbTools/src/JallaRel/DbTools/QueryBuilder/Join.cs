/*
 * Holds one join between two from-list tables: the two tables, an unmatched-row flag for each
 * side, and a criteria collection joined with AND. Column-pair criteria are removed by reference
 * in either orientation, and Clone copies the tables and flags.
 */
namespace JallaRel.DbTools.QueryBuilder
{
  public class Join
  {
    public FromListItem LeftTable
    {
      get;
      set;
    }

    public FromListItem RightTable
    {
      get;
      set;
    }

    public bool UnMatchedRight
    {
      get;
      set;
    }

    public bool UnMatchedLeft
    {
      get;
      set;
    }

    public CriterionCollection Criteria
    {
      get;
      set;
    }

    public ClauseType ContainsInClause
    {
      get;
      set;
    }

    public Join()
    {
      this.Criteria = new CriterionCollection();
      this.Criteria.LogicalOperation = "AND";
    }

    /// <summary>
    /// Matches tables and columns by reference, in either orientation, and removes every match; i
    /// steps back after RemoveAt so the element shifted into slot i is still checked.
    /// </summary>
    public bool RemoveCriteria(FromListItem table1, FromListItem table2, IDbColumn column1, IDbColumn column2)
    {
      bool result = false;
      for (int i = 0; i < this.Criteria.Count; i++)
      {
        Criterion ceriteron = this.Criteria[i];
        if ((table1 == ceriteron.LeftExpr.FromListItem && ceriteron.LeftExpr.Column == column1 && table2 == ceriteron.RightExpr.FromListItem && ceriteron.RightExpr.Column == column2) || (table2 == ceriteron.LeftExpr.FromListItem && ceriteron.LeftExpr.Column == column2 && table1 == ceriteron.RightExpr.FromListItem && ceriteron.RightExpr.Column == column1))
        {
          this.Criteria.RemoveAt(i);
          i--;
          result = true;
        }
      }
      return result;
    }

    /// <summary>
    /// Table references are shared; the clone's Criteria is the constructor's new empty collection,
    /// and ContainsInClause keeps its default.
    /// </summary>
    public Join Clone()
    {
      Join result = new Join();
      result.LeftTable = this.LeftTable;
      result.RightTable = this.RightTable;
      result.UnMatchedLeft = this.UnMatchedLeft;
      result.UnMatchedRight = this.UnMatchedRight;
      return result;
    }
  }
}
