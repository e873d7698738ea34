/*
 * Exposes a CollectionBase list as Expression items through a cast indexer.
 */
using System.Collections;

namespace JallaRel.DbTools.QueryBuilder
{
	internal class ExpressionList : CollectionBase
	{
		public Expression this[int index]
		{
			get { return (Expression)(this.List[index]); }
		}
	}
}
