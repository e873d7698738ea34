using System;
using System.Collections;
using System.Data.Common;
using System.Text;

namespace JallaRel.Common
{
	/// <summary>
	/// A parsed connection string: keywords are matched without regard to case and folded to their
	/// canonical name through the synonyms table; a provider subclass reads typed values with a(),
	/// writes with b() and removes with c().
	/// </summary>
	public abstract class ConnectionOptionsBase
	{
		private readonly Hashtable synonyms;
		private readonly Hashtable values;
		private readonly ArrayList order;

		protected ConnectionOptionsBase(string connectionString, Hashtable synonyms, bool useOdbcRules)
		{
			this.synonyms = synonyms;
			values = Utils.CreateHashtable(true);
			order = new ArrayList();
			if (connectionString == null || connectionString.Trim().Length == 0)
				return;
			DbConnectionStringBuilder parser = new DbConnectionStringBuilder(useOdbcRules);
			parser.ConnectionString = connectionString;
			foreach (string keyword in parser.Keys)
			{
				string key = Canonical(keyword);
				if (key == null)
					throw new ArgumentException(ErrorMessages.a("KeywordNotSupported", keyword));
				Store(key, keyword, Convert.ToString(parser[keyword]));
			}
		}

		protected ConnectionOptionsBase(ConnectionOptionsBase source)
		{
			synonyms = source.synonyms;
			values = Utils.CreateHashtable(true);
			order = new ArrayList();
			foreach (string key in source.order)
				Store(key, (string)((object[])source.values[key])[0], (string)((object[])source.values[key])[1]);
		}

		private string Canonical(string keyword)
		{
			return (string)synonyms[keyword.Trim().ToLowerInvariant()];
		}

		private void Store(string key, string keyword, string value)
		{
			if (!values.ContainsKey(key))
				order.Add(key);
			values[key] = new object[] { keyword, value };
		}

		private string Get(string key)
		{
			object[] entry = (object[])values[Canonical(key) ?? key];
			return entry == null ? null : (string)entry[1];
		}

		protected internal string a(string key, string defaultValue)
		{
			string value = Get(key);
			return value == null ? defaultValue : value;
		}

		protected internal int a(string key, int defaultValue)
		{
			string value = Get(key);
			if (value == null || value.Length == 0)
				return defaultValue;
			try
			{
				return int.Parse(value.Trim(), System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				throw new ArgumentException(ErrorMessages.a("InvalidConnectionOptionValue", key));
			}
		}

		protected internal bool a(string key, bool defaultValue)
		{
			string value = Get(key);
			if (value == null || value.Length == 0)
				return defaultValue;
			switch (value.Trim().ToLowerInvariant())
			{
				case "true": case "yes": case "1": return true;
				case "false": case "no": case "0": return false;
			}
			throw new ArgumentException(ErrorMessages.a("InvalidConnectionOptionValue", key));
		}

		/// <summary>Sets a keyword (given by any of its names) to a value.</summary>
		protected internal void b(string keyword, string value)
		{
			Store(Canonical(keyword) ?? keyword.ToLowerInvariant(), keyword, value);
		}

		/// <summary>Removes a keyword and returns the connection string that is left.</summary>
		protected internal string c(string keyword)
		{
			string key = Canonical(keyword) ?? keyword.ToLowerInvariant();
			values.Remove(key);
			order.Remove(key);
			return ap();
		}

		/// <summary>True when the password may be shown (Persist Security Info).</summary>
		protected internal bool an()
		{
			return a("persist security info", false);
		}

		/// <summary>The whole connection string, keywords in the order they were given.</summary>
		protected internal string ap()
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			foreach (string key in order)
			{
				object[] entry = (object[])values[key];
				builder[(string)entry[0]] = entry[1];
			}
			return builder.ConnectionString;
		}

		public virtual string GetConnectionString(bool hideSecurityInfo)
		{
			return ap();
		}

		public override string ToString()
		{
			return GetConnectionString(true);
		}
	}

	/// <summary>
	/// Settings of an HTTP tunnel to the server.
	/// </summary>
	public class HttpOptions
	{
		public string Host = "";
		public int Port = 8888;
		public int MaxConnectionAge = 300;
		public bool StrictContentLength = true;
		public int ContentLength = 65536;
		public int KeepAlive = 1;
	}

	/// <summary>
	/// Settings of a proxy on the way to the server.
	/// </summary>
	public class ProxyOptions
	{
		public string Host = "";
		public int Port = 3128;
		public string User = "";
		public string Password = "";
	}

	/// <summary>
	/// Small helpers shared by the providers.
	/// </summary>
	public sealed class Utils
	{
		private Utils() { }

		public static Hashtable CreateHashtable(bool ignoreCase)
		{
			return ignoreCase ? new Hashtable(StringComparer.OrdinalIgnoreCase) : new Hashtable();
		}

		public static bool IsEmpty(string value)
		{
			return value == null || value.Length == 0;
		}

		/// <summary>No value: null or a database null.</summary>
		public static bool IsNull(object value)
		{
			return value == null || value is DBNull;
		}

		public static string ToLowerInvariant(string value)
		{
			return value == null ? null : value.ToLowerInvariant();
		}

		public static void CheckArgumentNull(object value, string name)
		{
			if (value == null)
				throw new ArgumentNullException(name);
		}

		public static bool Compare(string a, string b, bool ignoreCase)
		{
			return string.Compare(a, b, ignoreCase, System.Globalization.CultureInfo.InvariantCulture) == 0;
		}
	}

	/// <summary>
	/// Error texts of the common layer, by key (see Res).
	/// </summary>
	public sealed class ErrorMessages
	{
		private ErrorMessages() { }

		public static string a(string key, params object[] args)
		{
			string text = Res.GetString(key);
			if (args == null || args.Length == 0)
				return text;
			return text == key ? key + ": " + string.Join(", ", Array.ConvertAll(args, Convert.ToString)) : string.Format(text, args);
		}

		public static string GetString(string key)
		{
			return Res.GetString(key);
		}

		public static string GetString(string key, params object[] args)
		{
			return a(key, args);
		}
	}
}
