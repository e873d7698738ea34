/*
 * Public enums naming the connection transports and the column data types of the MySQL driver.
 */
namespace JallaRel.MySql
{
	public enum MySqlProtocol
	{
		Tcp = 0,
		Pipe = 1,
		Memory = 2,
		Ssh = 3,
		Ssl = 4,
	}

	/// <summary>
	/// Numbering starts at 1, so default(MySqlType) is 0 and matches no member.
	/// </summary>
	public enum MySqlType
	{
		BigInt = 1,
		Blob = 2,
		Char = 3,
		Date = 4,
		DateTime = 5,
		Decimal = 6,
		Double = 7,
		Float = 8,
		Int = 9,
		SmallInt = 10,
		Text = 11,
		Time = 12,
		TimeStamp = 13,
		TinyInt = 14,
		VarChar = 15,
		Year = 16,
		Bit = 17,
	}
}
