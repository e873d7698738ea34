namespace JallaRel.MySql
{
	/// <summary>The provider's value helpers for the tools.</summary>
	public static class MySqlUtils
	{
		/// <summary>The value as a parameter of the MySQL type takes it; throws when it can't be converted.</summary>
		public static object ChangeType(object value, MySqlType type)
		{
			return MySqlTypeHelper.ConvertValue(value, type);
		}
	}
}
