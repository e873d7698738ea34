/*
 * Keeps two saved switches for DDL output as an option group whose Id comes from a resource
 * string. One switch sends generated DDL into the active document and the other shows the DDL
 * options. Their attributes carry the category, default and resource caption that a settings grid
 * can read.
 */
namespace Devart.SytaTor
{
    #region DdlGlobalOptionGroup

    internal sealed class DdlGlobalOptionGroup : OptionGroup
    {
        private bool appendDdlToActiveDocument;
		/// <summary>
		/// Starts true to agree with its DefaultValue(true) attribute, while
		/// appendDdlToActiveDocument relies on bool's false default to agree with
		/// DefaultValue(false).
		/// </summary>
		private bool showDdlOptions = true;

        /// <summary>The callers name this group ConfigRes.OptionGroupDdlGlobal.</summary>
        public override string Id
        {
            get { return ConfigRes.OptionGroupDdlGlobal; }
        }

		[System.ComponentModel.Category("Global")]
		[System.ComponentModel.DefaultValue(false)]
		[StringResource(typeof(SR), "DdlOption_AppendDdlToActiveDocument")]
		[Persistent]
        public bool AppendDdlToActiveDocument
        {
            get
            {
                return appendDdlToActiveDocument;
            }
            set
            {
                appendDdlToActiveDocument = value;
            }
        }

        [System.ComponentModel.Category("Global")]
		[System.ComponentModel.DefaultValue(true)]
        [StringResource(typeof(SR), "DdlOption_ShowDdlOptions")]
        [Persistent]
        public bool ShowDdlOptions
        {
            get
            {
                return showDdlOptions;
            }
            set
            {
                showDdlOptions = value;
            }
        }

        /// <summary>
        /// Gives the group the general glossary caption as its display text, not the value of Id.
        /// </summary>
        public override string ToString()
        {
            return GlossaryRes.General;
        }
    }

    #endregion
}
