using System;
using System.Resources;

namespace JallaRel.Common
{
	/// <summary>
	/// Texts of the common layer, looked up by key in the assembly's "JallaRel.Common.Res" resources.
	/// The resources are not in the tree, so a missing text comes back as its key.
	/// </summary>
	public class Res
	{
		static ResourceManager manager;

		public static string GetString(string name)
		{
			try
			{
				if (manager == null)
					manager = new ResourceManager("JallaRel.Common.Res", typeof(Res).Assembly);
				string text = manager.GetString(name);
				if (text != null)
					return text;
			}
			catch (MissingManifestResourceException)
			{
			}
			return name;
		}

		public static string GetString(string name, params object[] args)
		{
			return string.Format(GetString(name), args);
		}
	}

	/// <summary>
	/// A description taken from the texts above by key.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class DescriptionKeyAttribute : System.ComponentModel.DescriptionAttribute
	{
		public DescriptionKeyAttribute(string key) : base(key)
		{
			DescriptionValue = Res.GetString(key);
		}
	}
}

namespace JallaRel.Common
{
	/// <summary>
	/// A display name taken from the texts (see Res) by key.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class LocalizedNameAttribute : System.ComponentModel.DisplayNameAttribute
	{
		public LocalizedNameAttribute(string key) : base(Res.GetString(key))
		{
		}
	}
}
