using System;
using System.Collections;
using System.Data;
using Xunit;
using Announcements = DotNetNuke.Modules.Announcements;
using Contacts = DotNetNuke.Modules.Contacts;
using UserDefinedTable = DotNetNuke.Modules.UserDefinedTable;
using UsersOnline = DotNetNuke.Modules.UsersOnline;

namespace Modules.Tests
{
    /// <summary>Each module loads its MySQL provider from the "data" configuration and runs its procedures.</summary>
    public class ModuleProviderTests
    {
        [Fact]
        public void AnnouncementsAreAddedUpdatedListedAndDeleted()
        {
            Host.Install("Announcements.MySql.sql");
            Announcements.DataProvider provider = Announcements.DataProvider.Instance();
            int module = Host.NewId();
            int item = provider.AddAnnouncement(module, "admin", "Opening", "http://example.org/", DateTime.MinValue, "doors open", 1);
            provider.UpdateAnnouncement(item, "admin", "Opening at nine", "http://example.org/", DateTime.MinValue, "doors open", 1);
            using (IDataReader reader = provider.GetAnnouncements(module))
            {
                Assert.True(reader.Read());
                Assert.Equal("Opening at nine", reader["Title"]);
                Assert.Equal(DBNull.Value, reader["ExpireDate"]);
                Assert.False(reader.Read());
            }
            provider.DeleteAnnouncement(item);
            using (IDataReader reader = provider.GetAnnouncement(item, module))
                Assert.False(reader.Read());
        }

        [Fact]
        public void ContactsAreAddedUpdatedReadAndDeleted()
        {
            Host.Install("Contacts.MySql.sql");
            Contacts.DataProvider provider = Contacts.DataProvider.Instance();
            int module = Host.NewId();
            int item = provider.AddContact(module, "admin", "Ann", "Sales", "ann@example.org", "555-1", "");
            provider.UpdateContact(item, "admin", "Ann", "Support", "ann@example.org", "555-1", "555-2");
            using (IDataReader reader = provider.GetContact(item, module))
            {
                Assert.True(reader.Read());
                Assert.Equal("Support", reader["Role"]);
                Assert.Equal("555-2", reader["Contact2"]);
            }
            provider.DeleteContact(item);
            using (IDataReader reader = provider.GetContacts(module))
                Assert.False(reader.Read());
        }

        [Fact]
        public void UserDefinedTableKeepsFieldsRowsAndData()
        {
            Host.Install("UserDefinedTable.MySql.sql");
            UserDefinedTable.DataProvider provider = UserDefinedTable.DataProvider.Instance();
            int module = Host.NewId();
            int name = provider.AddUserDefinedField(module, "Name", true, "String");
            int city = provider.AddUserDefinedField(module, "Town", true, "String");
            provider.UpdateUserDefinedField(city, "City", false, "String");
            provider.UpdateUserDefinedFieldOrder(city, -1);
            int row = provider.AddUserDefinedRow(module);
            provider.AddUserDefinedData(row, name, "Ann");
            provider.AddUserDefinedData(row, city, "Oslo");
            provider.UpdateUserDefinedData(row, name, "Anna");
            using (IDataReader reader = provider.GetUserDefinedRow(row, module))
            {
                Assert.True(reader.Read());
                Assert.Equal("City", reader["FieldTitle"]);
                Assert.True(reader.Read());
                Assert.Equal("Anna", reader["FieldValue"]);
            }
            provider.DeleteUserDefinedRow(row);
            using (IDataReader reader = provider.GetUserDefinedRows(module))
                Assert.False(reader.Read());
        }

        [Fact]
        public void UsersOnlineListsUsersAndCountsThem()
        {
            Host.Install("UsersOnline.MySql.sql");
            UsersOnline.DataProvider provider = UsersOnline.DataProvider.Instance();
            int portal = Host.NewId();
            string users = Host.DatabaseOwner + Host.ObjectQualifier + "Users";
            Host.Run("INSERT INTO " + users + " (PortalId, Username, CreatedDate) VALUES (:p0, 'ann', NOW() - INTERVAL 1 DAY), (:p0, 'bob', NOW())", portal);
            Host.Run("INSERT INTO " + Host.DatabaseOwner + Host.ObjectQualifier + "UsersOnline SELECT UserId, PortalId, NOW() FROM " + users + " WHERE PortalId = :p0 AND Username = 'ann'", portal);
            Host.Run("INSERT INTO " + Host.DatabaseOwner + Host.ObjectQualifier + "AnonymousUsers VALUES (UUID(), :p0, NOW())", portal);
            using (IDataReader reader = provider.GetOnlineUsers(portal))
            {
                Assert.True(reader.Read());
                Assert.Equal("ann", reader["Username"]);
                Assert.False(reader.Read());
            }
            Hashtable statistics = provider.GetStatistics(portal);
            Assert.Equal(1L, Convert.ToInt64(statistics["AnonymousUserCount"]));
            Assert.Equal(1L, Convert.ToInt64(statistics["OnlineUserCount"]));
            Assert.Equal("bob", statistics["LastUsername"]);
            Assert.Equal(2L, Convert.ToInt64(statistics["MembershipCount"]));
            Assert.Equal(1L, Convert.ToInt64(statistics["MembershipToday"]));
            Assert.Equal(1L, Convert.ToInt64(statistics["MembershipYesterday"]));
        }
    }
}
