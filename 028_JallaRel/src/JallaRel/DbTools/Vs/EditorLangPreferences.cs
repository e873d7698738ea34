/*
 * Plain holder of two per-language editor option flags.
 */
namespace JallaRel.DbTools.Vs
{
	internal class EditorLangPreferences
	{
		public bool ProcessRegions;
		public bool ShowNavigationBar;
	}
}
