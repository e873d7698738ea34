// Stands in for the DotNetNuke Contacts module's data provider base (DotNetNuke.Modules.Contacts.DataProvider):
// the operations the module calls, and Instance(), which loads the configured provider (057 ships the MySQL one).
using System.Data;
using DotNetNuke.Framework;

namespace DotNetNuke.Modules.Contacts
{
    public abstract class DataProvider
    {
        static DataProvider provider;

        public static DataProvider Instance()
        {
            if (provider == null)
                provider = (DataProvider)Reflection.CreateObject("data", "DotNetNuke.Modules.Contacts", "057_DotNetNukeModulesContacts");
            return provider;
        }

        public abstract int AddContact(int ModuleId, string UserName, string Name, string Role, string Email, string Contact1, string Contact2);
        public abstract void DeleteContact(int ItemId);
        public abstract IDataReader GetContact(int ItemId, int ModuleId);
        public abstract IDataReader GetContacts(int ModuleId);
        public abstract void UpdateContact(int ItemId, string UserName, string Name, string Role, string Email, string Contact1, string Contact2);
    }
}
