using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// The MySQL module's own commands (written from its SetupUI, which registers their handlers): Tools - Server
	/// Health ("Variables"), which shows the server variables window.
	/// </summary>
	internal static class MySqlCommands
	{
		public static void SetupUI(DatabaseProviderModule module, string commandGroup)
		{
			ServiceManager.Commands.AddCommand("Variables", commandGroup, ConfigRes.CategoryDatabase,
				MySqlSR.ServerHealthCaption, MySqlSR.ServerHealthCaption, 8007, true, true);
		}
	}
}
