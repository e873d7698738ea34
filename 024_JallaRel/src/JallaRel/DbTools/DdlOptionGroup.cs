/*
 * Holds persisted boolean switches for DDL script generation, grouped under the categories
 * General, Tables/Views and Users. Each Description attribute carries a resource key rather than
 * text. The override below turns that key into localized text from ResourceStrings2, in the
 * culture that ServiceManager reports. The class is abstract, and subclasses supply the module id,
 * group id and display name that the constructor passes to OptionGroup.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Resources;
using JallaRel.DbTools.Common;
using JallaRel.Oracle;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Base option group for DDL script generation.
    /// </summary>
    public abstract class DdlOptionGroup : OptionGroup
    {

        #region General

		[PersistentAttribute]
		[Category("General")]
		[Description("DdlOption_UseSchemaNamePrefix")]
		[DefaultValue(false)]
		public bool UseSchemaNamePrefix;

		[PersistentAttribute]
		[Category("General")]
		[Description("DdlOption_IncludeDrop")]
		[DefaultValue(false)]
		public bool IncludeDrop;

		[PersistentAttribute]
		[Category("General")]
		[Description("DdlOption_IncludePurge")]
		[DefaultValue(false)]
		public bool IncludePurge;

		[PersistentAttribute]
		[Category("General")]
		[Description("DdlOption_IncludeCascadeConstraints")]
		[DefaultValue(false)]
		public bool IncludeCascadeConstraints;

		/// <summary>
		/// DefaultValue does not set the field, so the true initializer is what gives a new group
		/// this default. The two must be kept in step, as for the other fields that default to
		/// true.
		/// </summary>
		[PersistentAttribute]
		[Category("General")]
		[Description("DdlOption_GenerateComments")]
		[DefaultValue(true)]
		public bool GenerateComments = true;

        #endregion

        #region Tables/Views

		/// <summary>
		/// Like the other fields without an initializer, this starts as false, which matches its
		/// DefaultValue(false).
		/// </summary>
		[PersistentAttribute]
		[Category("Tables/Views")]
		[Description("DdlOption_DisableConstraints")]
		[DefaultValue(false)]
		public bool DisableConstraints;

		[PersistentAttribute]
		[Category("Tables/Views")]
		[Description("DdlOption_ExcludeColumnDefaultValues")]
		[DefaultValue(false)]
		public bool ExcludeColumnDefaultValues;

		[PersistentAttribute]
		[Category("Tables/Views")]
		[Description("DdlOption_IncludeConstraints")]
		[DefaultValue(true)]
		public bool IncludeConstraints = true;

		[PersistentAttribute]
		[Category("Tables/Views")]
		[Description("DdlOption_IncludeTriggers")]
		[DefaultValue(true)]
		public bool IncludeTriggers = true;

		[PersistentAttribute]
		[Category("Tables/Views")]
		[Description("DdlOption_IncludeIndexes")]
		[DefaultValue(true)]
		public bool IncludeIndexes = true;

		[PersistentAttribute]
		[Category("Tables/Views")]
		[Description("DdlOption_IncludeComments")]
		[DefaultValue(true)]
		public bool IncludeComments = true;

        #endregion

        #region Users

		[PersistentAttribute]
		[Category("Users")]
		[Description("DdlOption_IncludeObjectGrants")]
		[DefaultValue(false)]
		public bool IncludeObjectGrants;

		[PersistentAttribute]
		[Category("Users")]
		[Description("DdlOption_IncludeEncryptedPassword")]
		[DefaultValue(true)]
		public bool IncludeEncryptedPassword = true;

		[PersistentAttribute]
		[Category("Users")]
		[Description("DdlOption_IncludeGrants")]
		[DefaultValue(true)]
		public bool IncludeGrants = true;

        #endregion

        /// <summary>
        /// The arguments are passed to OptionGroup unchanged, and no option field is touched here.
        /// </summary>
        public DdlOptionGroup(Guid moduleId, string id, string displayName)
            : base(moduleId, id, displayName)
        {
        }

        protected override string GetLocalizedDescription(string resourceName)
        {
            // A new ResourceManager is built on each call. Lookup uses ServiceManager.CultureInfo,
            // not the thread's UI culture. GetString returns null when the key is not found.
            ResourceManager manager = new ResourceManager(typeof(ResourceStrings2));
            return manager.GetString(resourceName, ServiceManager.CultureInfo);
        }
	}
}
