/*
 * Holds three persisted global DDL options: append to the active document, use create-or-replace,
 * and show the options. Description keys are resolved from a resource table in the current service
 * culture, and Clone builds a new group with the same module id, id and display name before
 * copying the values across.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace JallaRel.DbTools
{
    public class DdlGlobalOptionGroup : OptionGroup
    {
        [DefaultValue(false)]
        [Category("Global")]
        [Description("DdlOption_AppendDdlToActiveDocument")]
        [Persistent]
        public bool AppendDdlToActiveDocument;

        /// <summary>
        /// DefaultValue only describes the default, and the initializer to true is what actually
        /// sets it, so the two must change together.
        /// </summary>
        [DefaultValue(true)]
        [Persistent]
        [Description("DdlOption_UseCreateOrReplace")]
        [Category("Global")]
        public bool UseCreateOrReplace = true;

        [DefaultValue(true)]
        [Description("DdlOption_ShowDdlOptions")]
        [Persistent]
        [Category("Global")]
        public bool ShowDdlOptions = true;

        public DdlGlobalOptionGroup(Guid moduleId, string id, string displayName)
            : base(moduleId, id, displayName)
        {
        }

        /// <summary>
        /// Builds a new ResourceManager on each call and looks the key up in
        /// ServiceManager.CultureInfo. ResourceManager.GetString returns null for a key it doesn't
        /// find.
        /// </summary>
        protected override string GetLocalizedDescription(string resourceName)
        {
            ResourceManager resources = new ResourceManager(typeof(global::ResourceStrings2));
            return resources.GetString(resourceName, ServiceManager.CultureInfo);
        }

        /// <summary>
        /// The base CopyTo fills in the option values, so the clone is complete only after it
        /// returns.
        /// </summary>
        public override object Clone()
        {
            DdlGlobalOptionGroup clone = new DdlGlobalOptionGroup(ModuleId, Id, DisplayName);
            CopyTo(clone);
            return clone;
        }
    }
}
