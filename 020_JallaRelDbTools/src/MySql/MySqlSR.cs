using System.Globalization;
using System.Resources;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// The MySQL model's messages, read from MySqlSR.resx in the culture the tools run in.
	/// </summary>
	public class MySqlSR
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("JallaRel.DbTools.MySql.MySqlSR", typeof(MySqlSR).Assembly);
				return resourceMan;
			}
		}

		private static string GetString(string name)
		{
			return ResourceManager.GetString(name, ServiceManager.CultureInfo ?? CultureInfo.CurrentUICulture);
		}

		public static string ViewSqlIsEmpty
		{
			get { return GetString("ViewSqlIsEmpty"); }
		}
	}
}
