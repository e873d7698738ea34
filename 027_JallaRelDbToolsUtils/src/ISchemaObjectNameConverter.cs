namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Splits, quotes and joins the names of schema objects for one provider.
	/// </summary>
	public interface ISchemaObjectNameConverter
	{
		string ClearQuotes(string text);
	}
}
