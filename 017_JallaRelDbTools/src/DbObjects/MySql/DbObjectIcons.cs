using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// Images of the MySQL event editor's tabs: an event is a scheduled job.
	/// </summary>
	internal static class DbObjectIcons
	{
		public const int Event = ImageConsts.Job;
		public const int EventInterval = ImageConsts.Job;
	}
}
