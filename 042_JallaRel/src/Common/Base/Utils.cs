using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Resources;
using System.Text;

namespace JallaRel.Common
{
	/// <summary>Small helpers shared by the provider's classes.</summary>
	internal static class Utils
	{
		public static void CheckArgumentNull(object value, string name)
		{
			if (value == null)
				throw new ArgumentNullException(name);
		}

		public static void CheckConnectionOpen(IDbConnection connection)
		{
			if (connection == null || connection.State != ConnectionState.Open)
				throw new InvalidOperationException(ErrorMessages.GetString("ConnMustOpen"));
		}

		public static bool IsEmpty(string value)
		{
			return value == null || value.Length == 0;
		}

		public static bool Compare(string left, string right, bool ignoreCase)
		{
			return string.Compare(left, right, ignoreCase, CultureInfo.InvariantCulture) == 0;
		}

		public static bool TryGetValue(Hashtable table, string key, ref object value)
		{
			if (!table.ContainsKey(key))
				return false;
			value = table[key];
			return true;
		}

		/// <summary>
		/// Splits a list of names at ';' and ',' outside quotes; blank items are dropped.
		/// </summary>
		public static string[] SplitItems(string value, char[] quotes)
		{
			ArrayList items = new ArrayList();
			StringBuilder item = new StringBuilder();
			char quote = '\0';
			foreach (char c in value)
			{
				if (quote != '\0')
				{
					if (c == quote) quote = '\0';
					item.Append(c);
				}
				else if (Array.IndexOf(quotes, c) >= 0)
				{
					quote = c;
					item.Append(c);
				}
				else if (c == ';' || c == ',')
				{
					if (item.ToString().Trim().Length > 0) items.Add(item.ToString().Trim());
					item.Length = 0;
				}
				else
					item.Append(c);
			}
			if (item.ToString().Trim().Length > 0) items.Add(item.ToString().Trim());
			return (string[])items.ToArray(typeof(string));
		}

		/// <summary>A resource embedded in the calling assembly, found by the end of its name; null when absent.</summary>
		public static System.IO.Stream GetResourceStream(string name)
		{
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
			foreach (string resource in assembly.GetManifestResourceNames())
				if (resource.EndsWith(name, StringComparison.OrdinalIgnoreCase))
					return assembly.GetManifestResourceStream(resource);
			return null;
		}

		/// <summary>The target of a weak reference, or null when it has been collected.</summary>
		public static object GetWeakTarget(WeakReference reference)
		{
			return reference == null ? null : reference.Target;
		}

		public static void SetWeakTarget(ref WeakReference reference, object target)
		{
			if (reference == null)
				reference = new WeakReference(target);
			else
				reference.Target = target;
		}
	}

	/// <summary>
	/// The provider's message texts: the key, with its arguments appended. (The message resources
	/// of the provider are not in the tree.)
	/// </summary>
	internal class ErrorMessages
	{
		public static string GetString(string key, params object[] args)
		{
			if (args == null || args.Length == 0)
				return key;
			string[] texts = new string[args.Length];
			for (int i = 0; i < args.Length; i++)
				texts[i] = Convert.ToString(args[i], CultureInfo.InvariantCulture);
			return key + ": " + string.Join(", ", texts);
		}
	}

	/// <summary>A description attribute whose text is a key of the provider's messages.</summary>
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class ResourceDescriptionAttribute : DescriptionAttribute
	{
		public ResourceDescriptionAttribute(string key) : base(key)
		{
		}
	}

	/// <summary>Converts connection-string values to text, a number or a flag.</summary>
	internal static class SecureValue
	{
		public static string ToText(object value)
		{
			return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
		}

		public static int ToInt32(object value)
		{
			return value is int ? (int)value : int.Parse(ToText(value), CultureInfo.InvariantCulture);
		}

		public static bool ToBoolean(object value)
		{
			if (value is bool)
				return (bool)value;
			switch (ToText(value).ToLowerInvariant())
			{
				case "true": case "yes": case "1": return true;
				case "false": case "no": case "0": return false;
			}
			throw new ArgumentException(ErrorMessages.GetString("InvalidBooleanValue", value));
		}
	}

	/// <summary>
	/// The connection-string builder base: compares builders on their login values too.
	/// </summary>
	public class DbConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder
	{
		public virtual bool EquivalentTo(DbConnectionStringBuilder connectionStringBuilder, bool loginOnly)
		{
			return base.EquivalentTo(connectionStringBuilder);
		}

	}
}
