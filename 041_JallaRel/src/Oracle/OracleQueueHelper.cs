using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

// Name and value rules of the Advanced Queuing components (OracleQueueAdmin, OracleQueueTable, the queue
// options), and the server version OracleQueueAdmin and OracleQueueTable test: they stand nowhere in the
// tree, so they are written from those callers and from the values DBMS_AQADM and the data dictionary use.
namespace JallaRel.Oracle
{
	internal static class OracleQueueHelper
	{
		private static readonly Regex PlainIdentifier = new Regex(@"^[A-Z][A-Z0-9_$#]*$");

		public static bool IsQuoted(string name)
		{
			return name != null && name.Length >= 2 && name[0] == '"' && name[name.Length - 1] == '"';
		}

		/// <summary>
		/// A name from the data dictionary as it is written in SQL: in double quotes unless it is a plain
		/// upper-case identifier.
		/// </summary>
		public static string NormalizeIdentifier(string name)
		{
			if (IsQuoted(name) || PlainIdentifier.IsMatch(name))
				return name;
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>
		/// Splits "schema.name" at the first dot outside double quotes; schemaName is null when there is
		/// none. With unquote, quoted parts lose their quotes (to match the data dictionary).
		/// </summary>
		public static void SplitQualifiedName(string qualifiedName, out string schemaName, out string objectName, bool unquote)
		{
			schemaName = null;
			objectName = qualifiedName;
			if (qualifiedName == null)
				return;
			bool quoted = false;
			for (int i = 0; i < qualifiedName.Length; i++)
			{
				if (qualifiedName[i] == '"')
					quoted = !quoted;
				else if (qualifiedName[i] == '.' && !quoted)
				{
					schemaName = qualifiedName.Substring(0, i);
					objectName = qualifiedName.Substring(i + 1);
					break;
				}
			}
			if (unquote)
			{
				schemaName = Unquote(schemaName);
				objectName = Unquote(objectName);
			}
		}

		private static string Unquote(string name)
		{
			return IsQuoted(name) ? name.Substring(1, name.Length - 2).Replace("\"\"", "\"") : name;
		}

		/// <summary>
		/// The sort_list argument of DBMS_AQADM.CREATE_QUEUE_TABLE.
		/// </summary>
		public static string SortOrderToString(OracleQueueSortOrder sortOrder)
		{
			switch (sortOrder)
			{
				case OracleQueueSortOrder.Priority: return "PRIORITY";
				case OracleQueueSortOrder.EnqueueTimePriority: return "ENQ_TIME,PRIORITY";
				case OracleQueueSortOrder.PriorityEnqueueTime: return "PRIORITY,ENQ_TIME";
				default: return "ENQ_TIME";
			}
		}

		/// <summary>
		/// The SORT_ORDER of ALL_QUEUE_TABLES ("ENQUEUE_TIME", "PRIORITY, ENQUEUE_TIME" ...).
		/// </summary>
		public static OracleQueueSortOrder ParseSortOrder(string sortOrder)
		{
			string text = (sortOrder ?? "").ToUpper(CultureInfo.InvariantCulture).Replace(" ", "");
			int priority = text.IndexOf("PRIORITY");
			int time = text.IndexOf("ENQ");
			if (priority < 0)
				return OracleQueueSortOrder.EnqueueTime;
			if (time < 0)
				return OracleQueueSortOrder.Priority;
			return priority < time ? OracleQueueSortOrder.PriorityEnqueueTime : OracleQueueSortOrder.EnqueueTimePriority;
		}

		/// <summary>
		/// The compatible argument of DBMS_AQADM; null (the server's default) for Default.
		/// </summary>
		public static string CompatibleToString(OracleQueueCompatible compatible)
		{
			switch (compatible)
			{
				case OracleQueueCompatible.ver80: return "8.0";
				case OracleQueueCompatible.ver81: return "8.1";
				case OracleQueueCompatible.ver100: return "10.0";
				default: return null;
			}
		}

		/// <summary>
		/// The COMPATIBLE of ALL_QUEUE_TABLES ("8.0.0", "8.1.3", "10.0.0").
		/// </summary>
		public static OracleQueueCompatible ParseCompatible(string compatible)
		{
			string text = (compatible ?? "").Trim();
			if (text.StartsWith("8.0"))
				return OracleQueueCompatible.ver80;
			if (text.StartsWith("8.1"))
				return OracleQueueCompatible.ver81;
			if (text.StartsWith("10."))
				return OracleQueueCompatible.ver100;
			return OracleQueueCompatible.Default;
		}

		public static OracleQueueMessageGrouping ParseMessageGrouping(string grouping)
		{
			return string.Compare((grouping ?? "").Trim(), "TRANSACTIONAL", true, CultureInfo.InvariantCulture) == 0
				? OracleQueueMessageGrouping.Transactional : OracleQueueMessageGrouping.None;
		}

		/// <summary>
		/// The privilege argument of DBMS_AQADM.GRANT_QUEUE_PRIVILEGE / REVOKE_QUEUE_PRIVILEGE.
		/// </summary>
		public static string PrivilegeToString(OracleQueuePrivilege privilege)
		{
			switch (privilege)
			{
				case OracleQueuePrivilege.Enqueue: return "ENQUEUE";
				case OracleQueuePrivilege.Dequeue: return "DEQUEUE";
				case OracleQueuePrivilege.All: return "ALL";
				default: throw new ArgumentException("Unknown queue privilege: " + privilege + ".", "privilege");
			}
		}

		/// <summary>
		/// The privilege argument of DBMS_AQADM.GRANT_SYSTEM_PRIVILEGE / REVOKE_SYSTEM_PRIVILEGE (one at a time).
		/// </summary>
		public static string SystemPrivilegeToString(OracleQueueSystemPrivilege privilege)
		{
			switch (privilege)
			{
				case OracleQueueSystemPrivilege.EnqueueAny: return "ENQUEUE_ANY";
				case OracleQueueSystemPrivilege.DequeueAny: return "DEQUEUE_ANY";
				case OracleQueueSystemPrivilege.ManageAny: return "MANAGE_ANY";
				default: throw new ArgumentException("Unknown system queue privilege: " + privilege + ".", "privilege");
			}
		}
	}

	public static class OracleUtils
	{
		private static readonly Regex Version = new Regex(@"(\d+)\.(\d+)");

		/// <summary>
		/// "major.minor" of a server version text, each two digits wide ("10.02", "09.02"), so that versions
		/// compare as strings; "00.00" when the text holds none.
		/// </summary>
		public static string DecodeVersion(string serverVersion)
		{
			Match match = Version.Match(serverVersion ?? "");
			if (!match.Success)
				return "00.00";
			return int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture).ToString("00", CultureInfo.InvariantCulture) + "." +
				int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture).ToString("00", CultureInfo.InvariantCulture);
		}

		public static string GetServerMajorMinorVersion(string serverVersion)
		{
			return DecodeVersion(serverVersion);
		}

		/// <summary>A value as a grid cell shows it: null for null/DBNull, hex digits for bytes, else its text.</summary>
		public static string ObjectValueToString(object value)
		{
			if (value == null || value is DBNull)
				return null;
			byte[] bytes = value as byte[];
			if (bytes != null)
				return BitConverter.ToString(bytes).Replace("-", "");
			IFormattable formattable = value as IFormattable;
			return formattable != null ? formattable.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
		}

		/// <summary>The value of an Oracle type that a cell's text stands for (the reverse of ObjectValueToString).</summary>
		public static object StringValueToObject(string value, OracleDbType type)
		{
			switch (type)
			{
				case OracleDbType.Number: return decimal.Parse(value, CultureInfo.CurrentCulture);
				case OracleDbType.Integer: return int.Parse(value, CultureInfo.CurrentCulture);
				case OracleDbType.Int16: return short.Parse(value, CultureInfo.CurrentCulture);
				case OracleDbType.Double: return double.Parse(value, CultureInfo.CurrentCulture);
				case OracleDbType.Float: return float.Parse(value, CultureInfo.CurrentCulture);
				case OracleDbType.Date:
				case OracleDbType.TimeStamp:
				case OracleDbType.TimeStampLTZ:
				case OracleDbType.TimeStampTZ: return DateTime.Parse(value, CultureInfo.CurrentCulture);
				case OracleDbType.IntervalDS: return TimeSpan.Parse(value, CultureInfo.CurrentCulture);
				case OracleDbType.Raw:
				case OracleDbType.LongRaw:
					if (value.Length % 2 != 0)
						throw new FormatException("A RAW value takes an even number of hex digits.");
					byte[] bytes = new byte[value.Length / 2];
					for (int i = 0; i < bytes.Length; i++)
						bytes[i] = byte.Parse(value.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
					return bytes;
				default: return value;
			}
		}
	}
}
