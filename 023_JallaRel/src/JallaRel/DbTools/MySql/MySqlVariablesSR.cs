using System.Globalization;
using System.Resources;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// The descriptions of the server's status variables, by variable name. Their texts are not in the tree:
	/// MySqlVariablesSR.resx holds none, so a name gives null and the variables window leaves its Description empty.
	/// </summary>
	internal static class MySqlStatusVariablesSR
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
					resourceManager = new ResourceManager("JallaRel.DbTools.MySql.MySqlVariablesSR", typeof(MySqlStatusVariablesSR).Assembly);
				return resourceManager;
			}
		}

		internal static CultureInfo Culture
		{
			get { return ServiceManager.CultureInfo; }
		}
	}

	/// <summary>The descriptions of the server's system variables, by variable name (the same resource, as above).</summary>
	internal static class MySqlSystemVariablesSR
	{
		internal static ResourceManager ResourceManager
		{
			get { return MySqlStatusVariablesSR.ResourceManager; }
		}
	}
}
