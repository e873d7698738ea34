using System;
using System.Runtime.InteropServices;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{
	/// <summary>
	/// What the server tells of the attached database (isc_database_info): server versions, base level, SQL dialect
	/// and read-only state, read from the owner's attachment each time a property is asked.
	/// </summary>
	public partial class TGDSDatabaseInfo
	{
		const byte isc_info_end = 1, isc_info_isc_version = 12, isc_info_base_level = 13, isc_info_db_sql_dialect = 62,
			isc_info_db_read_only = 63, isc_info_firebird_version = 103,
			isc_info_ods_version = 32, isc_info_ods_minor_version = 33;

		public TGDSConnection Owner;

		public void Dispose() { }
		public void Free() => Dispose();

		/// <summary>Asks the server for one item; returns its data bytes (length-prefixed items are left as they come).</summary>
		byte[] GetInfo(byte Item)
		{
			IntPtr items = Marshal.AllocHGlobal(2), buf = Marshal.AllocHGlobal(512);
			try
			{
				Marshal.WriteByte(items, 0, Item);
				Marshal.WriteByte(items, 1, isc_info_end);
				Owner.Check(IBCCall.isc_database_info(Owner.FStatusVector, Owner.FDatabaseHandle, 2, items, 512, buf));
				if (Marshal.ReadByte(buf) != Item)
					return new byte[0];
				var data = new byte[(ushort)Marshal.ReadInt16(buf, 1)];
				Marshal.Copy(buf + 3, data, 0, data.Length);
				return data;
			}
			finally
			{
				Marshal.FreeHGlobal(buf);
				Marshal.FreeHGlobal(items);
			}
		}

		/// <summary>A little-endian integer item.</summary>
		int GetInt(byte Item)
		{
			byte[] d = GetInfo(Item);
			int v = 0;
			for (int i = d.Length - 1; i >= 0; i--)
				v = (v << 8) | d[i];
			return v;
		}

		/// <summary>The first string of a counted list of length-prefixed strings ("" when the server has none).</summary>
		string GetString(byte Item)
		{
			byte[] d = GetInfo(Item);
			return d.Length < 2 ? "" : System.Text.Encoding.ASCII.GetString(d, 2, Math.Min(d[1], d.Length - 2));
		}

		public string Version => GetString(isc_info_isc_version);
		public string FBVersion => GetString(isc_info_firebird_version);
		public int BaseLevel { get { byte[] d = GetInfo(isc_info_base_level); return d.Length > 1 ? d[1] : 0; } }
		public int DBSQLDialect => GetInt(isc_info_db_sql_dialect);
		public bool ReadOnly => GetInt(isc_info_db_read_only) != 0;
		/// <summary>The on-disk structure version of the database file.</summary>
		public int ODSMajorVersion => GetInt(isc_info_ods_version);
		public int ODSMinorVersion => GetInt(isc_info_ods_minor_version);
	}
}
