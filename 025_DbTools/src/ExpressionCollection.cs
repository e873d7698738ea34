/*
 * Provides a read-only typed indexer over a CollectionBase list, casting each stored item to
 * Expression.
 */
using JallaRel.DbTools.QueryBuilder;

internal class ExpressionCollection : System.Collections.CollectionBase
{
    public ExpressionCollection()
    {
    }

    public Expression this[int index]
    {
        get
        {
            return (Expression)this.List[index];
        }
    }
}
