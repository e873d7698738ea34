/*
 * Extends the Oracle DDL options with persisted settings for data output: column names, user info,
 * data placement and commits during inserts. SetDefaults first applies the base per-Id defaults,
 * then sets IncludeUserInfo to false again for the "OracleBackupWizard" Id. Clone creates an
 * instance of this type, so copies keep this type and still pass the OracleDataOptionGroup check
 * in the DDL options page.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using JallaRel.DbTools;

namespace JallaRel.DbTools.Oracle
{
    public class OracleDataOptionGroup : OracleDdlOptionGroup
	{
        [Category("Data")]
        [Description("DdlOption_IncludeColumnNames")]
        [DefaultValue(false)]
        [Persistent]
        public bool IncludeColumnNames = false;

        [Category("Users")]
        [Description("DdlOption_IncludeUserInfo")]
        [DefaultValue(false)]
        [Persistent]
        public bool IncludeUserInfo = false;

        [Category("Data")]
        [Description("DdlOption_PlaceDataJustAfterTableDefinition")]
        [DefaultValue(false)]
        [Persistent]
        public bool PlaceDataJustAfterTableDefinition = false;

        [MergableProperty("InsertCommitAfter")]
        [Category("Data")]
        [Description("DdlOption_InsertCommit")]
        [DefaultValue(false)]
        [Persistent]
        public bool InsertCommit = false;

        /// <summary>
        /// Edited through OptionValueEditor, which accepts only integers of 1 or more; this is the
        /// field named by InsertCommit's MergableProperty attribute.
        /// </summary>
        [ValueEditor(typeof(OptionValueEditor))]
        [Description("DdlOption_InsertCommitAfter")]
        [DefaultValue(100)]
        [Persistent]
        public int InsertCommitAfter = 100;

        protected override void SetDefaults()
        {
            base.SetDefaults();
            if (Id == "OracleBackupWizard")
            {
                IncludeUserInfo = false;
            }
        }

        public OracleDataOptionGroup(Guid moduleId, string id, string displayName)
            : base(moduleId, id, displayName)
        {
        }

        public override object Clone()
        {
            var ret = new OracleDataOptionGroup(ModuleId, Id, DisplayName);
            this.CopyTo(ret);
            return ret;
        }
    }
}
