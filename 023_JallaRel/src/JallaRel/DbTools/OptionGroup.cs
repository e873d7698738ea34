/*
 * Holds a named group of options whose values are the public fields of a derived class, read and
 * written by reflection. GetValue and SetValue find the field by a case-insensitive name match and
 * throw ArgumentException for unknown names. Load and Save keep the field values under a
 * current-user registry key built from the product key, "Options\" and the group id, passing the
 * key to ObjectSerializer through RegistryStorage. Load calls SetDefaults only when that key
 * cannot be opened. CopyTo copies every public field to another instance of exactly the same
 * runtime type.
 */
using System;
using System.ComponentModel;
using System.Reflection;

using JallaRel.DbTools.Utils;
using Microsoft.Win32;

namespace JallaRel.DbTools
{		
	public abstract class OptionGroup : IOptionGroup
	{
		public abstract object Clone(); 
		
		/// <summary>
		/// Set once by the constructor; id also names the registry subkey used by Load and Save.
		/// </summary>
		private Guid moduleId;
		private string id;
		private string displayName;

		public OptionGroup(Guid moduleId, string id, string displayName)
		{
			this.moduleId = moduleId;
			this.id = id;
			this.displayName = displayName;
		}

		#region IOptionGroup Members

		public Guid ModuleId
		{
			get { return moduleId;}
		}

		public string Id
		{
			get { return id;}
		}

		public string DisplayName
		{
			get { return displayName;}
		}

		#region GetOptionInfo
		/// <summary>
		/// All outputs start as empty strings or false, and stay that way for a null or non-public
		/// field. Only the first attribute of each kind is read. The description goes through the
		/// overridable localization hook. When a MergablePropertyAttribute is present its
		/// PropertyName is returned and the method stops, so subField is never set for such a
		/// field. Otherwise subField is true when a ValueEditorAttribute is present.
		/// </summary>
		public void GetOptionInfo(FieldInfo field, out string description, 
			out string category, out string subFieldName, out bool subField)
		{
			description = "";
			category = "";
			subFieldName = "";
			subField = false;

			if (field != null && field.IsPublic)
			{
				object[] attr = field.GetCustomAttributes(
					typeof(CategoryAttribute), true);
				if (attr.Length > 0)
					category = ((CategoryAttribute)attr[0]).Category;

				attr = field.GetCustomAttributes(
					typeof(DescriptionAttribute), true);
				if (attr.Length > 0)
					description = GetLocalizedDescription(((
						DescriptionAttribute)attr[0]).Description);

				attr = field.GetCustomAttributes(typeof(MergablePropertyAttribute), 
					true);
				if (attr.Length > 0)
				{
					subFieldName = ((MergablePropertyAttribute)attr[0]).PropertyName;
					return;
				}

				attr = field.GetCustomAttributes(typeof(ValueEditorAttribute), true);
				if (attr.Length > 0)
					subField = true;
			}

		}

		#endregion

		/// <summary>
		/// Uses the given FieldInfo when it is not null and otherwise looks the field up by name,
		/// which throws for an unknown name. Returns an empty string when the field has no
		/// DescriptionAttribute.
		/// </summary>
		public string GetLocalizedDescription(string fieldName, 
			FieldInfo fieldInfo)
		{
			FieldInfo field = fieldInfo != null ? fieldInfo : 
				GetFieldInfo(fieldName);

			object[] attr = field.GetCustomAttributes(
				typeof(DescriptionAttribute), true);
			if (attr.Length > 0)
				return GetLocalizedDescription(((DescriptionAttribute)attr[0]).
					Description);
			else
				return String.Empty;
		}

		public object GetValue(string optionName)
		{
			return GetFieldInfo(optionName).GetValue(this);
		}

		public void SetValue(string optionName, object value)
		{
			GetFieldInfo(optionName).SetValue(this, value);
		}

		/// <summary>
		/// Does nothing when the target is this same instance or its runtime type differs. Because
		/// the types are equal, GetField by name always finds the matching field on the target.
		/// </summary>
		public void CopyTo(IOptionGroup optionGroup)
		{
			Type type = optionGroup.GetType();

			if (this == optionGroup || GetType() != type)
				return;

			FieldInfo[] fi = GetType().GetFields();

			foreach (FieldInfo field in fi)
			{
				if (field.IsPublic)
				{
					FieldInfo optionField = type.GetField(field.Name);
					optionField.SetValue(optionGroup, field.GetValue(this));
				}
			}
		}

		/// <summary>
		/// An exception while opening the key is traced and then handled like a missing key, so
		/// defaults are applied. For example, an id of "Ddl" reads ProductKey + "Options\Ddl".
		/// </summary>
		public void Load()
		{
			RegistryKey key = null;
			try
			{
				key = Registry.CurrentUser.OpenSubKey(ServiceManager.Globals[
					ConfigRes.ProductKey] + @"Options\" + id);
			}
			catch (Exception exc)
			{
				Tracer.WriteException(exc);
			}			
			if (key != null)
			{
				ObjectSerializer.LoadObject(new RegistryStorage(key), this);
				key.Close();
			}
			else
			{
				SetDefaults();
			}
		}

		/// <summary>
		/// The key is opened only to test whether it exists and is closed before the delete. The
		/// whole subtree is then removed and created again, so values stored by an earlier save do
		/// not remain.
		/// </summary>
		public void Save()
		{
			string keyName = ServiceManager.Globals[ConfigRes.ProductKey] + 
				@"Options\" + id;
			RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName);
			if (key != null)
			{
				key.Close();
				Registry.CurrentUser.DeleteSubKeyTree(keyName);
			}
			key = Registry.CurrentUser.CreateSubKey(keyName);
			if (key != null)
			{
				ObjectSerializer.SaveObject(new RegistryStorage(key), this);
				key.Close();
			}
		}

		#endregion

		/// <summary>
		/// Default hook returns the attribute text unchanged.
		/// </summary>
		protected virtual string GetLocalizedDescription(string resourceName)
		{
			return resourceName;
		}

		/// <summary>
		/// Runs only when Load finds no stored key; the base version leaves the fields as they are.
		/// </summary>
		protected virtual void SetDefaults()
		{
		}

		/// <summary>
		/// The match ignores case, so "usesCHEMAnameprefix" finds a field named
		/// "UseSchemaNamePrefix". Non-public fields are never matched.
		/// </summary>
		private FieldInfo GetFieldInfo(string fieldName)
		{
			FieldInfo[] fi = this.GetType().GetFields();
			foreach (FieldInfo field in fi)
			{
				if (field.IsPublic && string.Compare(field.Name, fieldName, 
					true) == 0)
					return field;
			}
			throw new ArgumentException("Invalid option name: " + fieldName);
		}

		/// <summary>
		/// Makes the group show as its display name wherever it is turned into text.
		/// </summary>
		public override string ToString()
		{
			return displayName;
		}

		
	}
}
