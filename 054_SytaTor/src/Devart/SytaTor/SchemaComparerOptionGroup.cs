/*
 * Holds the schema comparison settings as public persistent fields: switches for naming and
 * checks, the selected text compare engine id, and the external comparer's path and argument
 * template. SchemaComparerGeneralOptions opens this group as "SchemaComparer" and edits the engine
 * id, path and arguments.
 */
namespace Devart.SytaTor
{
    #region SchemaComparerOptionGroup

    internal sealed class SchemaComparerOptionGroup : OptionGroup
    {
		[System.ComponentModel.Category("General")]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("SchemaComparerOption_UseSchemaNamePrefix")]
		[Persistent]
		public bool UseSchemaNamePrefix = false;

		[System.ComponentModel.Category("General")]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("SchemaComparerOption_CheckInconsistency")]
		[Persistent]
		public bool CheckInconsistency = false;

        /// <summary>
        /// Empty by default; the options page passes it to GetEngine and checks no button when no
        /// engine comes back.
        /// </summary>
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("SchemaComparerOption_UseComparer")]
        [Persistent]
        public string ComparerEngineId = string.Empty;

        /// <summary>
        /// Only checked for an existing file when a user comparer is chosen and a compare service
        /// is present.
        /// </summary>
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("SchemaComparerOption_ComparerLocation")]
        [Persistent]
        public string ComparerPath = "";

        /// <summary>
        /// The initial value contains both %file1% and %file2%, the two placeholders
        /// ValidateControls requires before new arguments are saved.
        /// </summary>
        [System.ComponentModel.Category("General")]
		[System.ComponentModel.DefaultValue("%file1 %file2%")]
		[System.ComponentModel.Description("SchemaComparerOption_CommandLineArgs")]
		[Persistent]
        public string ComparerArgs = "%file1% %file2%";

		[System.ComponentModel.Category("General")]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("SchemaComparerOption_CheckAutoIncrement")]
		[Persistent]
        public bool CheckAutoIncrement = true;

        [System.ComponentModel.Category("General")]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("SchemaComparerOption_UseDelimiter")]
        [Persistent]
        public bool UseDelimiter = true;
	}

    #endregion
}
