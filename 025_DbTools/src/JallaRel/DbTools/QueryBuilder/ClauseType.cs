/*
 * Declares a public enum naming the kinds of query clause and clause part, such as select, join,
 * criterion and order-by.
 */
using System.Windows.Forms;
using JallaRel.XGrid;
using JallaRel.DbTools.Data;
using JallaRel.XUtils;

namespace JallaRel.DbTools.QueryBuilder
{
	public enum ClauseType
	{
		Select,
		FromListItem,
		Expression,
		Join,
		Criterion,
		OrderBy,
		GroupBy,
		SelectListItem,
		Where,
		Having,
		FromList,
		Into
	}
}
