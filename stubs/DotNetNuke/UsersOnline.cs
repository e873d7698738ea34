// Stands in for the DotNetNuke Users Online module's data provider base (DotNetNuke.Modules.UsersOnline.DataProvider):
// the operations the module calls, and Instance(), which loads the configured provider (059 ships the MySQL one).
using System.Collections;
using System.Data;
using DotNetNuke.Framework;

namespace DotNetNuke.Modules.UsersOnline
{
    public abstract class DataProvider
    {
        static DataProvider provider;

        public static DataProvider Instance()
        {
            if (provider == null)
                provider = (DataProvider)Reflection.CreateObject("data", "DotNetNuke.Modules.UsersOnline", "059_DotNetNukeModulesUsersOnline");
            return provider;
        }

        public abstract IDataReader GetOnlineUsers(int PortalId);
        public abstract Hashtable GetStatistics(int PortalId);
    }
}
