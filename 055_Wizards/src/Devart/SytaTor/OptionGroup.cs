using System;
using System.Reflection;
using Microsoft.Win32;

namespace Devart.SytaTor
{
	/// <summary>
	/// Base of the shell's option groups: the options are the group's public fields (or properties,
	/// as DdlGlobalOptionGroup holds them), those marked [Persistent] are kept in the registry under
	/// the shell's root ("Options\" + Id). The group is
	/// made by the option service from its type, so the id is the class name without the
	/// "OptionGroup" ending (DocumentOptionGroup is "Document").
	/// (The older base in 023/028 takes its id in the constructor; those parts are not built.)
	/// </summary>
	public abstract class OptionGroup : IOptionGroup
	{
		public virtual string Id
		{
			get
			{
				string name = GetType().Name;
				return name.EndsWith("OptionGroup") ? name.Substring(0, name.Length - "OptionGroup".Length) : name;
			}
		}

		public virtual string DisplayName
		{
			get { return Id; }
		}

		public virtual object Clone()
		{
			return MemberwiseClone();
		}

		public object GetValue(string optionName)
		{
			PropertyInfo property = GetType().GetProperty(optionName, BindingFlags.Public | BindingFlags.Instance);
			return property != null ? property.GetValue(this, null) : GetField(optionName).GetValue(this);
		}

		public void SetValue(string optionName, object value)
		{
			PropertyInfo property = GetType().GetProperty(optionName, BindingFlags.Public | BindingFlags.Instance);
			if (property != null)
				property.SetValue(this, value, null);
			else
				GetField(optionName).SetValue(this, value);
		}

		public void Load()
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(StorageKey))
				if (key != null)
					ObjectSerializer.LoadObject(new RegistryStorage(key), this);
		}

		public void Save()
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StorageKey))
				ObjectSerializer.SaveObject(new RegistryStorage(key), this);
		}

		public override string ToString()
		{
			return DisplayName;
		}

		private string StorageKey
		{
			get { return ServiceManager.Shell.RegistryRoot + @"Options\" + Id; }
		}

		private FieldInfo GetField(string optionName)
		{
			FieldInfo field = GetType().GetField(optionName, BindingFlags.Public | BindingFlags.Instance);
			if (field == null)
				throw new ArgumentException(optionName, "optionName");
			return field;
		}
	}
}
