// Stands in for the DotNetNuke User Defined Table module's data provider base (DotNetNuke.Modules.UserDefinedTable.DataProvider):
// the operations the module calls, and Instance(), which loads the configured provider (058 ships the MySQL one).
using System.Data;
using DotNetNuke.Framework;

namespace DotNetNuke.Modules.UserDefinedTable
{
    public abstract class DataProvider
    {
        static DataProvider provider;

        public static DataProvider Instance()
        {
            if (provider == null)
                provider = (DataProvider)Reflection.CreateObject("data", "DotNetNuke.Modules.UserDefinedTable", "058_DotNetNukeModulesUserDefinedTabl");
            return provider;
        }

        public abstract int AddUserDefinedData(int UserDefinedRowId, int UserDefinedFieldId, string FieldValue);
        public abstract int AddUserDefinedField(int ModuleId, string FieldTitle, bool Visible, string FieldType);
        public abstract int AddUserDefinedRow(int ModuleId);
        public abstract void DeleteUserDefinedData(int UserDefinedRowId, int UserDefinedFieldId);
        public abstract void DeleteUserDefinedField(int UserDefinedFieldId);
        public abstract void DeleteUserDefinedRow(int UserDefinedRowId);
        public abstract IDataReader GetUserDefinedData(int UserDefinedRowId, int UserDefinedFieldId);
        public abstract IDataReader GetUserDefinedField(int UserDefinedFieldId);
        public abstract IDataReader GetUserDefinedFields(int ModuleId);
        public abstract IDataReader GetUserDefinedRow(int UserDefinedRowId, int ModuleId);
        public abstract IDataReader GetUserDefinedRows(int ModuleId);
        public abstract void UpdateUserDefinedData(int UserDefinedRowId, int UserDefinedFieldId, string FieldValue);
        public abstract void UpdateUserDefinedField(int UserDefinedFieldId, string FieldTitle, bool Visible, string FieldType);
        public abstract void UpdateUserDefinedFieldOrder(int UserDefinedFieldId, int FieldOrder);
    }
}
