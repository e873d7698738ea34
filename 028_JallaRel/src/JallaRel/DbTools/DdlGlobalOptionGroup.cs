/*
 * Declares three persisted global DDL options with their default values: appending DDL to the
 * active document, using create-or-replace, and showing the DDL options. The base class reads each
 * option's description text from this class's localization resources. Copies are made by copying
 * fields.
 */
using System;
using System.ComponentModel;
using System.Resources;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Tools;

namespace JallaRel.DbTools
{
	public class DdlGlobalOptionGroup : OptionGroup
	{
		/// <summary>
		/// The field initializer and the DefaultValue attribute give the same value, false.
		/// </summary>
		[Category("Global")]
        [PersistentAttribute]
        [Description("DdlOption_AppendDdlToActiveDocument")]
		[DefaultValue(false)]
		public bool AppendDdlToActiveDocument= false;

        [Category("Global")]
        [Description("DdlOption_UseCreateOrReplace")]
        [DefaultValue(true)]
        [PersistentAttribute]
        public bool UseCreateOrReplace = true;
        
        [Category("Global")]
        [PersistentAttribute]
        [Description("DdlOption_ShowDdlOptions")]
        [DefaultValue(true)]
        public bool ShowDdlOptions = true;
        
        public DdlGlobalOptionGroup(Guid moduleId, string id, string displayName) 
			: base(moduleId, id, displayName)
		{}

		protected override string GetLocalizedDescription(string resourceName)
		{
			// Description attribute values are resource keys. They are looked up in the
			// ButtonCaptions resources using the culture held by ServiceManager.
			ResourceManager resourceManager= new ResourceManager(typeof(ButtonCaptions));
			return resourceManager.GetString(resourceName, ServiceManager.CultureInfo);
		}

		public override object Clone()
		{
			DdlGlobalOptionGroup options= new DdlGlobalOptionGroup(ModuleId, Id, DisplayName);
			// CopyTo copies every public field by reflection, so a newly added option field is
			// cloned without changing this method.
			CopyTo(options);
			return options;
		}
	}
}
