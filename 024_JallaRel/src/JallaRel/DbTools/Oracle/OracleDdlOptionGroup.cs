/*
 * Holds persisted Oracle DDL generation settings in the General, Tables/Views and Partitioning
 * categories, each with an attribute default. One class serves several wizard profiles, and
 * SetDefaults changes some values, including inherited ones, according to the group's Id.
 * GetLocalizedDescription looks descriptions up first in the WizardText resources and falls back
 * to the base lookup. Clone builds a new group with the same module, Id and display name and
 * copies this group's values into it.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace JallaRel.DbTools.Oracle
{
	public class OracleDdlOptionGroup : DdlOptionGroup
	{
       #region default values

        [CategoryAttribute("General"),
        DescriptionAttribute("DdlOption_IncludeTablespace")]
        [System.ComponentModel.DefaultValue(true)]
        [Persistent]
        public bool IncludeTablespaceName = true;

        [CategoryAttribute("General"),
        DescriptionAttribute("DdlOption_IncludeStorage")]
        [System.ComponentModel.DefaultValue(true)]
        [Persistent]
        public bool IncludeStorageClause = true;

        [CategoryAttribute("General"),
        DescriptionAttribute("DdlOption_IncludeConnectCommand")]
        [System.ComponentModel.DefaultValue(false)]
        [Persistent]
        public bool IncludeConnectCommand = false;

        [CategoryAttribute("General"),
        DescriptionAttribute("DdlOption_IncludePhysicalAttributes")]
        [System.ComponentModel.DefaultValue(true)]
        [Persistent]
        public bool IncludePhysicalAttributes = true;

        [CategoryAttribute("General"),
        DescriptionAttribute("DdlOption_IncludeBodies")]
        [System.ComponentModel.DefaultValue(true)]
        [Persistent]
        public bool IncludeBodies = true;

        [CategoryAttribute("General"),
        DescriptionAttribute("DdlOption_ExcludeDollarContained")]
        [System.ComponentModel.DefaultValue(true)]
        [Persistent]
        public bool ExcludeDollarContained = true;

        [CategoryAttribute("Tables/Views"),
        DescriptionAttribute("DdlOption_ExcludeStartNextForMView")]
        [System.ComponentModel.DefaultValue(true)]
        [Persistent]
        public bool ExcludeStartNextForMView = true;

        [CategoryAttribute("Partitioning"),
        DescriptionAttribute("DdlOption_IncludePartitionClause")]
        [System.ComponentModel.DefaultValue(true)]
        [Persistent]
        public bool IncludePartitionClause = true;

        /// <summary>
        /// These four partitioning fields have no initializer, so they start at false, matching
        /// their DefaultValue attribute.
        /// </summary>
        [CategoryAttribute("Partitioning"),
        DescriptionAttribute("DdlOption_IncludePartitionTablespace")]
        [System.ComponentModel.DefaultValue(false)]
        [Persistent]
        public bool IncludePartitionTablespace;

        [CategoryAttribute("Partitioning"),
        DescriptionAttribute("DdlOption_IncludeIndexPartitionTablespace")]
        [System.ComponentModel.DefaultValue(false)]
        [Persistent]
        public bool IncludeIndexPartitionTablespace;

        [CategoryAttribute("Partitioning"),
        DescriptionAttribute("DdlOption_ListHashPartitions")]
        [System.ComponentModel.DefaultValue(false)]
        [Persistent]
        public bool ListIndividualHashPartitions;

        [CategoryAttribute("Partitioning"),
        DescriptionAttribute("DdlOption_ExcludePartitionListForLocalIndex")]
        [System.ComponentModel.DefaultValue(false)]
        [Persistent]
        public bool ExcludePartitionListForLocalIndex;

        
        #endregion
        #region localization

        protected override string GetLocalizedDescription(string resourceName)
        {
            // A new ResourceManager is created on each call, and the lookup uses
            // ServiceManager.CultureInfo rather than the thread's UI culture.
            var wizardText = new global::System.Resources.ResourceManager(typeof(global::WizardText));

            string description = wizardText.GetString(resourceName, ServiceManager.CultureInfo);

            // GetString returns null when the key is absent from WizardText, and that triggers the
            // base lookup.
            if (description == null)
            {
                description = base.GetLocalizedDescription(resourceName);
            }

            return description;
        }
        #endregion
        #region defaults setting
        protected override void SetDefaults()
        {
            // This override does not call base.SetDefaults, so only these per-Id changes apply on
            // top of the field initializers; any other Id leaves every value as initialized.
            switch (Id)
            {
                // For the DDL wizard, ExcludeStartNextForMView and ExcludeDollarContained change
                // from their initial true to false, comments are turned off and schema names get a
                // prefix.
                case "OracleDdlWizard":
                    GenerateComments = false;
                    UseSchemaNamePrefix = true;
                    ExcludeStartNextForMView = false;
                    ExcludeDollarContained = false;
                    break;
                case "OracleProjectWizard":
                    IncludeObjectGrants = true;
                    break;
                // The backup wizard turns on IncludeConnectCommand and turns off both grant flags
                // and encrypted-password output.
                case "OracleBackupWizard":
                    IncludeConnectCommand = true;
                    IncludeEncryptedPassword = false;
                    IncludeGrants = false;
                    IncludeObjectGrants = false;
                    break;
            }
        }
        #endregion
        #region constructors
        public OracleDdlOptionGroup(Guid moduleId, string id, string displayName)
            : base(moduleId, id, displayName)
        {
        }
        #endregion

        /// <summary>
        /// Clone creates this exact type; subclasses such as OracleDataOptionGroup override it so
        /// that a clone keeps the subclass type.
        /// </summary>
        public override object Clone()
        {
            var ret = new OracleDdlOptionGroup(ModuleId, Id, DisplayName);
            this.CopyTo(ret);
            return ret;
        }
	}
}
