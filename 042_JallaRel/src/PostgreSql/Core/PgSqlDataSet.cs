using System.ComponentModel;
using System.Data;

namespace JallaRel.PostgreSql
{
	/// <summary>The data set the provider's toolbox item puts on a designer.</summary>
	[ToolboxItem(false)]
	public class PgSqlDataSet : DataSet
	{
	}
}
