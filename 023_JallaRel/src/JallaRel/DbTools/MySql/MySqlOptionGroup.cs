/*
 * Option group for MySQL settings. It holds the selected provider name and a maintenance
 * operation, both marked persistent and given defaults, and it can clone itself as its own type.
 */
using System;
using System.ComponentModel;
using JallaRel.DbTools.Wizards.TableMaintenance;

namespace JallaRel.DbTools.MySql {
    /// <summary>
    /// Summary description for MySqlOptionGroup.
    /// </summary>
    internal class MySqlOptionGroup : OptionGroup {
        /// <summary>
        /// Items the options control lists in its combo box, in this order. The entries are
        /// compile-time constants, so the array is filled correctly even though it is declared
        /// above them.
        /// </summary>
        public static string[] AdoNetProviders = new string[] { MySqlDirect, OdbcDataProvider, OleDbDataProvider };

        public const string MySqlDirect = "MySQLDirect .NET";
        public const string OdbcDataProvider = "ODBC Data Provider";
        public const string OleDbDataProvider = "OLE DB Data Provider";
        public const string MySQLConnectorNet = "MySQL ADO.Net Data Provider";

        [DefaultValue(MySqlDirect), TypeConverter(typeof(ProviderNameConverter)), Persistent]
        public string CurrentProvider = MySqlDirect;

        [PersistentAttribute]
        [DefaultValue(MaintenanceOperation.Check)]
        public MaintenanceOperation MaintenanceOperation = MaintenanceOperation.Check;

        public MySqlOptionGroup(Guid moduleId, string id, string displayName) :
            base(moduleId, id, displayName) {
        }

        /// <summary>
        /// Builds a new group with the same module id, id and display name, then hands it to CopyTo
        /// before returning it.
        /// </summary>
        public override object Clone() {
            MySqlOptionGroup clone = new MySqlOptionGroup(ModuleId, Id, DisplayName);
            CopyTo(clone);
            return clone;
        }
    }
}
