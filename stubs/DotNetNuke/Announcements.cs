// Stands in for the DotNetNuke Announcements module's data provider base (DotNetNuke.Modules.Announcements.DataProvider):
// the operations the module calls, and Instance(), which loads the configured provider (056 ships the MySQL one).
using System;
using System.Data;
using DotNetNuke.Framework;

namespace DotNetNuke.Modules.Announcements
{
    public abstract class DataProvider
    {
        static DataProvider provider;

        public static DataProvider Instance()
        {
            if (provider == null)
                provider = (DataProvider)Reflection.CreateObject("data", "DotNetNuke.Modules.Announcements", "056_DotNetNukeModulesAnnouncements");
            return provider;
        }

        public abstract int AddAnnouncement(int ModuleId, string UserName, string Title, string URL, DateTime ExpireDate, string Description, int ViewOrder);
        public abstract void DeleteAnnouncement(int ItemId);
        public abstract IDataReader GetAnnouncement(int ItemId, int ModuleId);
        public abstract IDataReader GetAnnouncements(int ModuleId);
        public abstract void UpdateAnnouncement(int ItemId, string UserName, string Title, string URL, DateTime ExpireDate, string Description, int ViewOrder);
    }
}
