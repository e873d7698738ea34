namespace JallaRel.XUtils
{
	/// <summary>
	/// Named values an object takes besides its own members (a SQL executor's "SqlType" and "PutSqlToOutput").
	/// </summary>
	public interface IPropertyProvider
	{
		bool IsPropertySupported(string propertyName);
		object GetProperty(string propertyName);
		void SetProperty(string propertyName, object value);
	}
}
