// The OLE DB constants and GUIDs the SQL Server components name (Microsoft's OLE DB API: oledb.h, oledberr.h,
// sqloledb.h and the SQL Server Native Client / Compact headers), under the unit name the callers use.
using System;

namespace JallaRel.Sdac.Units
{
	public sealed class OLEDBC
	{
		public const int S_OK = 0;
		public const int DB_S_NORESULT = 0x00040EC9;
		public const int DB_S_ASYNCHRONOUS = 0x00040ED0;
		public const uint DBKIND_NAME = 2;
		public const uint DBACCESSOR_PARAMETERDATA = 0x4;
		public const uint DBSTATUS_S_ISNULL = 3;
		public const uint DBPROP_COMMANDTIMEOUT = 0x22;

		static Guid G(string s) => new Guid(s);
		static Guid Ole(int n) => new Guid(n, 0x5cf3, 0x11ce, 0xad, 0xe5, 0x00, 0xaa, 0x00, 0x44, 0x77, 0x3d);
		static Guid Iid(int n) => new Guid(n, 0x2a1c, 0x11ce, 0xad, 0xe5, 0x00, 0xaa, 0x00, 0x44, 0x77, 0x3d);

		public static readonly Guid IID_NULL = Guid.Empty;
		public static readonly Guid DB_NULLGUID = Guid.Empty;
		public static readonly Guid IID_IUnknown = G("00000000-0000-0000-C000-000000000046");
		public static readonly Guid IID_ISequentialStream = Iid(0x0c733a30);
		public static readonly Guid IID_ICommandText = Iid(0x0c733a27);
		public static readonly Guid IID_IDBInitialize = Iid(0x0c733a8b);
		public static readonly Guid IID_IDBDataSourceAdmin = Iid(0x0c733a7a);
		public static readonly Guid IID_IOpenRowset = Iid(0x0c733a69);
		public static readonly Guid IID_IRowset = Iid(0x0c733a7c);
		public static readonly Guid IID_ISessionProperties = Iid(0x0c733a85);
		public static readonly Guid IID_ISQLServerErrorInfo = G("5cf4ca12-ef21-11d0-97e7-00c04fc2ad98");
		public static readonly Guid IID_IRowsetFastLoad = G("5cf4ca13-ef21-11d0-97e7-00c04fc2ad98");

		public static readonly Guid DBGUID_DEFAULT = Ole(unchecked((int)0xc8b521fb));
		public static readonly Guid DBPROPSET_DATASOURCE = Ole(unchecked((int)0xc8b522ba));
		public static readonly Guid DBPROPSET_DBINIT = Ole(unchecked((int)0xc8b522bc));
		public static readonly Guid DBPROPSET_ROWSET = Ole(unchecked((int)0xc8b522be));
		public static readonly Guid DBPROPSET_SESSION = Ole(unchecked((int)0xc8b522c6));
		public static readonly Guid DBPROPSET_STREAM = Ole(unchecked((int)0xc8b522fd));
		public static readonly Guid DBPROPSET_SQLSERVERDBINIT = G("5cf4ca10-ef21-11d0-97e7-00c04fc2ad98");
		public static readonly Guid DBPROPSET_SQLSERVERROWSET = G("5cf4ca11-ef21-11d0-97e7-00c04fc2ad98");

		public static readonly Guid DBSCHEMA_CATALOGS = Ole(unchecked((int)0xc8b52211));
		public static readonly Guid DBSCHEMA_COLUMNS = Ole(unchecked((int)0xc8b52214));
		public static readonly Guid DBSCHEMA_CHECK_CONSTRAINTS = Ole(unchecked((int)0xc8b52215));
		public static readonly Guid DBSCHEMA_KEY_COLUMN_USAGE = Ole(unchecked((int)0xc8b52218));
		public static readonly Guid DBSCHEMA_TABLE_CONSTRAINTS = Ole(unchecked((int)0xc8b5221a));
		public static readonly Guid DBSCHEMA_INDEXES = Ole(unchecked((int)0xc8b5221e));
		public static readonly Guid DBSCHEMA_COLUMN_PRIVILEGES = Ole(unchecked((int)0xc8b52221));
		public static readonly Guid DBSCHEMA_TABLE_PRIVILEGES = Ole(unchecked((int)0xc8b52222));
		public static readonly Guid DBSCHEMA_PROCEDURES = Ole(unchecked((int)0xc8b52224));
		public static readonly Guid DBSCHEMA_SCHEMATA = Ole(unchecked((int)0xc8b52225));
		public static readonly Guid DBSCHEMA_STATISTICS = Ole(unchecked((int)0xc8b52227));
		public static readonly Guid DBSCHEMA_TABLES = Ole(unchecked((int)0xc8b52229));
		public static readonly Guid DBSCHEMA_PROVIDER_TYPES = Ole(unchecked((int)0xc8b5222c));
		public static readonly Guid DBSCHEMA_PROCEDURE_PARAMETERS = Ole(unchecked((int)0xc8b522b8));
		public static readonly Guid DBSCHEMA_FOREIGN_KEYS = Ole(unchecked((int)0xc8b522c4));
		public static readonly Guid DBSCHEMA_PRIMARY_KEYS = Ole(unchecked((int)0xc8b522c5));
		public static readonly Guid DBSCHEMA_TABLES_INFO = Ole(unchecked((int)0xc8b522e0));
		public static readonly Guid DBSCHEMA_TABLE_STATISTICS = Ole(unchecked((int)0xc8b522ff));
		public static readonly Guid DBSCHEMA_CHECK_CONSTRAINTS_BY_TABLE = Ole(unchecked((int)0xc8b52301));
		public static readonly Guid DBSCHEMA_LINKEDSERVERS = G("9093caf4-2eac-11d1-9809-00c04fc2ad98");
		public static readonly Guid DBSCHEMA_SQL_ASSEMBLIES = G("7c1112c8-c2d3-4f6e-949a-983d38a58f46");
		public static readonly Guid DBSCHEMA_SQL_ASSEMBLY_DEPENDENCIES = G("cb0f837b-974c-41b8-909d-649caf45ad2f");
		public static readonly Guid DBSCHEMA_SQL_USER_TYPES = G("f1198bd8-a424-4ea3-8d4c-607eee2bab60");
		public static readonly Guid DBSCHEMA_XML_COLLECTIONS = G("56bfad8c-6e8f-480d-91de-3516d99a5d10");

		public static readonly Guid CLSID_SQLOLEDB = G("0c7ff16c-38e3-11d0-97ab-00c04fc2ad98");
		public static readonly Guid CLSID_SQLNCLI = G("85ecafcc-bdd9-4b03-97a8-fa65cbe3859b");
		public static readonly Guid CLSID_SQLSERVERCE_3_0 = G("f49c559d-e9e5-467c-8c18-3326aae4ebcc");
		public static readonly Guid DBPROPSET_SSCE_DBINIT = G("2b9ab5ba-4f6c-4ddd-bf18-24dd4bd41848");
		public static readonly Guid DBPROPSET_SSCE_SESSION = G("4b14cb57-3ea8-44e0-9d19-e9c3f2e4cfa8");
	}
}
