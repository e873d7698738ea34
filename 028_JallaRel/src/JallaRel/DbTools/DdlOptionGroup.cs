/*
 * Declares an abstract base for DDL-generation option groups: a set of boolean switches grouped
 * under the General, Tables/Views and Users categories. Each switch is marked Persistent and has a
 * DefaultValue, and its Description holds a resource key. Subclasses supply the module id, group
 * id and display name through the constructor. Description text is looked up in the ButtonCaptions
 * resources for the culture given by ServiceManager.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.Win32;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Represents a options group that is added to the VisualStudio 
    /// options dialog.
    /// </summary>
    public abstract class DdlOptionGroup : OptionGroup
    {
        /// <summary>
        /// Builds a new ResourceManager on every call and returns the string stored under
        /// resourceName for ServiceManager.CultureInfo. ResourceManager.GetString returns null when
        /// no such resource exists.
        /// </summary>
        protected override string GetLocalizedDescription(string resourceName)
        {
            ResourceManager manager =
                new ResourceManager(typeof(ButtonCaptions));
            return manager.GetString(resourceName, ServiceManager.CultureInfo);
        }

        #region Option properties

        /// <summary>
        /// Each Description value is a resource key, not display text. The field initializer must
        /// agree with DefaultValue: options that default to true are initialized to true here,
        /// while options that default to false rely on the bool default.
        /// </summary>
        [
        Persistent,
        Category("General"),
        DefaultValue(true),
        Description("DdlOption_GenerateComments")]
        public bool GenerateComments = true;

        [
        Persistent,
        Category("General"),
        DefaultValue(false),
        Description("DdlOption_UseSchemaNamePrefix")]
        public bool UseSchemaNamePrefix;

        [
        Persistent,
        Category("General"),
        DefaultValue(false),
        Description("DdlOption_IncludeDrop")]
        public bool IncludeDrop;

        [
        Persistent,
        Category("General"),
        DefaultValue(false),
        Description("DdlOption_IncludePurge")]
        public bool IncludePurge;

        [
        Persistent,
        Category("General"),
        DefaultValue(false),
        Description("DdlOption_IncludeCascadeConstraints")]
        public bool IncludeCascadeConstraints;

        /// <summary>
        /// The options from here through IncludeComments belong to the Tables/Views category.
        /// </summary>
        [
        Persistent,
        Category("Tables/Views"),
        DefaultValue(true),
        Description("DdlOption_IncludeConstraints")]
        public bool IncludeConstraints = true;

        [
        Persistent,
        Category("Tables/Views"),
        DefaultValue(false),
        Description("DdlOption_DisableConstraints")]
        public bool DisableConstraints;

        [
        Persistent,
        Category("Tables/Views"),
        DefaultValue(true),
        Description("DdlOption_IncludeTriggers")]
        public bool IncludeTriggers = true;

        [
        Persistent,
        Category("Tables/Views"),
        DefaultValue(false),
        Description("DdlOption_ExcludeColumnDefaultValues")]
        public bool ExcludeColumnDefaultValues;
 
        [
        Persistent,
        Category("Tables/Views"),
        DefaultValue(true),
        Description("DdlOption_IncludeIndexes")]
        public bool IncludeIndexes = true;

        [
        Persistent,
        Category("Tables/Views"),
        DefaultValue(true),
        Description("DdlOption_IncludeComments")]
        public bool IncludeComments = true;

        #region User options

        /// <summary>
        /// The user options form the Users category. IncludeEncryptedPassword and IncludeGrants
        /// start as true, and IncludeObjectGrants starts as false.
        /// </summary>
        [
        Persistent,
        Category("Users"),
        DefaultValue(true),
        Description("DdlOption_IncludeEncryptedPassword")]
        public bool IncludeEncryptedPassword = true;

        [
        Persistent,
        Category("Users"),
        DefaultValue(true),
        Description("DdlOption_IncludeGrants")]
        public bool IncludeGrants = true;

        [
        Persistent,
        Category("Users"),
        DefaultValue(false),
        Description("DdlOption_IncludeObjectGrants")]
        public bool IncludeObjectGrants;

        #endregion

        #endregion

        /// <summary>
        /// Passes all three identifiers straight to OptionGroup without checking them.
        /// </summary>
        public DdlOptionGroup(Guid moduleId, string id, string displayName)
            : base(moduleId, id, displayName)
        {
        }
    }
}
