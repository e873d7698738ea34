using JallaRel.DbTools.QueryBuilder;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// The Design view's SQL writer for MySQL (the module's "SqlGenerator"): 025's SqlGenerator, whose SELECT
	/// text MySQL reads as it is.
	/// </summary>
	internal class MySqlGenerator : SqlGenerator
	{
	}
}
