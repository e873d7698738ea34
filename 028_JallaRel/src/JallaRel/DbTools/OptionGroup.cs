/*
 * Serves as a base for named option sets whose public fields are the options themselves.
 * Reflection reads each field's attributes to get categories and descriptions, gets and sets
 * values by a case-insensitive field name, and copies fields between instances of the same type.
 * Load and Save serialize the object through a per-user registry key built from the product key
 * plus "Options\" and the group id. Subclasses supply Clone and may localize descriptions or
 * provide defaults.
 */
using System;
using System.Reflection;
using System.Resources;
using Microsoft.Win32;
using System.ComponentModel;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.CommonRes;
using System.Drawing.Design;

namespace JallaRel.DbTools
{
	public abstract class OptionGroup : IOptionGroup
	{
		private Guid			moduleId;
		private string			id;
		private string			displayName;

		public abstract object Clone();

		public OptionGroup(Guid moduleId, string id, string displayName)
		{
			this.moduleId		= moduleId;
			this.id				= id;
			this.displayName	= displayName;
		}

		/// <summary>
		/// All outputs start empty or false, and a null or non-public field leaves them that way. A
		/// MergableProperty attribute sets subFieldName and returns early, so subField stays false
		/// even when a ValueEditor attribute is present.
		/// </summary>
		public void GetOptionInfo(FieldInfo field, out string description, out string category, out string subFieldName, out bool subField)
		{
			description	= "";
			category	= "";
			subFieldName= "";
			subField	= false;
			if (field != null && field.IsPublic)
			{
				object[] atts= field.GetCustomAttributes(typeof(CategoryAttribute), true);
				if (atts.Length > 0)
					category= ((CategoryAttribute)atts[0]).Category;
				atts		= field.GetCustomAttributes(typeof(DescriptionAttribute), true);
				if (atts.Length > 0)
					description= GetLocalizedDescription(((DescriptionAttribute)atts[0]).Description);

				atts= field.GetCustomAttributes(typeof(MergablePropertyAttribute), true);
				if (atts.Length > 0)
				{
					subFieldName= ((MergablePropertyAttribute)atts[0]).PropertyName;
					return;
				}
				atts		= field.GetCustomAttributes(typeof(ValueEditorAttribute), true);
				if (atts.Length > 0)
					subField		= true;
			}
		}

		public string GetLocalizedDescription(string fieldName, FieldInfo fieldInfo)
		{
			// An explicit fieldInfo takes precedence. A null one is resolved by name through
			// GetField, which throws ArgumentException for an unknown name.
			FieldInfo field= fieldInfo ?? GetField(fieldName);
			object[] atts	= field.GetCustomAttributes(typeof(DescriptionAttribute), true);
			if (atts.Length > 0)
				return GetLocalizedDescription(((DescriptionAttribute)atts[0]).Description);
			else
				return String.Empty;
		}

		public void CopyTo(IOptionGroup optionGroup)
		{
			Type type= optionGroup.GetType();
			// Copying to itself or to a different runtime type does nothing. The exact type match
			// ensures that each field found here also exists on the target.
			if (this == optionGroup || this.GetType() != type)
				return;
			FieldInfo[] fields= this.GetType().GetFields();
			foreach (FieldInfo field in fields)
			{
				if (field.IsPublic)
				{
					FieldInfo f= type.GetField(field.Name);
					f.SetValue(optionGroup, field.GetValue(this));
				}
			}
		}

		/// <summary>
		/// The base returns the attribute text unchanged, so it is shown as written unless a
		/// subclass maps it to a resource.
		/// </summary>
		protected virtual string GetLocalizedDescription(string resourceName)
		{
			return resourceName;
		}

		/// <summary>
		/// Load calls this only when no registry key was opened. The base does nothing, so the
		/// field initializers stay in effect.
		/// </summary>
		protected virtual void SetDefaults()
		{}

		private FieldInfo GetField(string optionName)
		{
			FieldInfo[] fields= this.GetType().GetFields();
			foreach (FieldInfo field in fields)
			{
				// The comparison ignores case, so "usecreateorreplace" finds UseCreateOrReplace.
				if (field.IsPublic && String.Compare(field.Name, optionName, true) == 0)
					return field;
			}
			throw new ArgumentException("Invalid option name: " + optionName);
		}

		public override string ToString()
		{
			return displayName;
		}

		public Guid ModuleId
		{
			get { return moduleId; }
		}

		public string Id
		{
			get { return id; }
		}

		public string DisplayName
		{
			get { return displayName; }
		}

		public object GetValue(string optionName)
		{
			FieldInfo field= GetField(optionName);
			return field.GetValue(this);
		}

		public void SetValue(string optionName, object value)
		{
			FieldInfo field= GetField(optionName);
			field.SetValue(this, value);
		}

		public void Load()
		{
			RegistryKey key= null;
			try
			{
				// A failure to open the key is traced and then handled like a missing key, which
				// leads to SetDefaults.
				key= Registry.CurrentUser.OpenSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + @"Options\" + id);
			}
			catch(Exception e)
			{
				Tracer.WriteException(e);
			}
			if (key != null)
			{
				ObjectSerializer.LoadObject(new RegistryStorage(key), this);
				key.Close();
			}
			else
				SetDefaults();
		}

		public void Save()
		{
			string fullKey	= ServiceManager.Globals[ConfigRes.ProductKey] + @"Options\" + id;
			// Any existing subtree is deleted and recreated, so afterwards the key holds only what
			// SaveObject writes now.
			RegistryKey key	= Registry.CurrentUser.OpenSubKey(fullKey);
			if (key != null)
			{
				key.Close();
				Registry.CurrentUser.DeleteSubKeyTree(fullKey);
			}
			key= Registry.CurrentUser.CreateSubKey(fullKey);
			if (key != null)
			{
				ObjectSerializer.SaveObject(new RegistryStorage(key), this);
				key.Close();
			}
		}
	}
}
