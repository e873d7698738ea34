/// <summary>
/// Wraps an IDataReader in the cursor, passing it unchanged to the base constructor.
/// </summary>
public class ReadOnlyCursor : DataReaderCursor
{
	public ReadOnlyCursor(System.Data.IDataReader reader)
		: base(reader)
	{
	}
}
