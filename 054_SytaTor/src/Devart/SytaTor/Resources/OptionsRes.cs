/*
 * Serves the texts of a set of option settings as static string properties, one property per
 * entry, each backed by an entry in the class's compiled resources. All the properties read
 * through one ResourceManager, which the ResourceManager getter creates on first use and then
 * keeps for every later read. Each getter passes a key spelled exactly like its property name to
 * GetString. GetString looks up that key for the current UI culture, falling back to less specific
 * cultures and then to the neutral resources. The property names are grouped by the prefix before
 * the underscore, so the properties for one prefix sit together.
 */
namespace Devart.SytaTor
{
    /// <summary>
    /// Looks up the part's texts, kept in OptionsRes.resx beside this file.
    /// </summary>
    internal class OptionsRes
    {
        /// <summary>
        /// Starts as null and is set once, by the first read of ResourceManager. Nothing in the
        /// class clears or replaces it, so every later lookup goes through the same manager and its
        /// loaded resource sets.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// The getter is the one place the manager is created, so every property below depends on
        /// it. Other internal code can also call GetString on it with a key, or with an explicit
        /// CultureInfo to bypass the current UI culture.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The constructor that takes a Type uses the type's full name, here
                // Devart.SytaTor.OptionsRes, as the base name, and the type's assembly as the
                // place to look. If the compiled resources end up under a different base name,
                // construction still succeeds. The first GetString call then throws
                // MissingManifestResourceException, because no resource set can be found.
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager(typeof(OptionsRes));
                return resourceMan;
            }
        }

        /// <summary>
        /// Every getter in this class works the same way: the key is a string literal equal to the
        /// property's own name, and the result is whatever GetString returns. For example, when the
        /// current UI culture is de-DE, GetString looks for this key in de-DE resources, then in
        /// de, then in the neutral resources. It returns null if none of them holds the key, so
        /// callers get null rather than an exception for a missing key.
        /// </summary>
        internal static string DataEditorColorsOptions_label17Text
        {
            get { return ResourceManager.GetString("DataEditorColorsOptions_label17Text"); }
        }

        internal static string DataEditorColorsOptions_lbBackColorText
        {
            get { return ResourceManager.GetString("DataEditorColorsOptions_lbBackColorText"); }
        }

        internal static string DataEditorColorsOptions_lbForeColorText
        {
            get { return ResourceManager.GetString("DataEditorColorsOptions_lbForeColorText"); }
        }

        internal static string DataEditorColorsOptions_lbItemSampleText
        {
            get { return ResourceManager.GetString("DataEditorColorsOptions_lbItemSampleText"); }
        }

        /// <summary>
        /// The key is matched by exact, case-sensitive string comparison. Renaming this property is
        /// harmless, but changing the literal means the resources must carry an entry with the new
        /// key, or the getter returns null.
        /// </summary>
        internal static string DataEditorColorsOptions_lbSampleTextText
        {
            get { return ResourceManager.GetString("DataEditorColorsOptions_lbSampleTextText"); }
        }

        internal static string DataEditorColorsOptions_lbStyleText
        {
            get { return ResourceManager.GetString("DataEditorColorsOptions_lbStyleText"); }
        }

        /// <summary>
        /// Four keys share the DataEditorFormatOptions prefix. Like all the others, each is looked
        /// up anew on every read. A changed CurrentUICulture is therefore picked up by the next
        /// read, but not by text copied earlier into some other object.
        /// </summary>
        internal static string DataEditorFormatOptions_lbDateFormatSettingsText
        {
            get { return ResourceManager.GetString("DataEditorFormatOptions_lbDateFormatSettingsText"); }
        }

        internal static string DataEditorFormatOptions_lbEditFormatText
        {
            get { return ResourceManager.GetString("DataEditorFormatOptions_lbEditFormatText"); }
        }

        internal static string DataEditorFormatOptions_lbPredefinedFormatsText
        {
            get { return ResourceManager.GetString("DataEditorFormatOptions_lbPredefinedFormatsText"); }
        }

        internal static string DataEditorFormatOptions_lbTestInputText
        {
            get { return ResourceManager.GetString("DataEditorFormatOptions_lbTestInputText"); }
        }

        /// <summary>
        /// The DataEditorGeneralOptions prefix covers eleven keys, from here through
        /// DataEditorGeneralOptions_lbSettingsText. None of the getters caches its string, so each
        /// read costs one dictionary lookup inside the manager's resource set.
        /// </summary>
        internal static string DataEditorGeneralOptions_chkActivateDataText
        {
            get { return ResourceManager.GetString("DataEditorGeneralOptions_chkActivateDataText"); }
        }

        internal static string DataEditorGeneralOptions_chkAutoSearchModeText
        {
            get { return ResourceManager.GetString("DataEditorGeneralOptions_chkAutoSearchModeText"); }
        }

        internal static string DataEditorGeneralOptions_chkBestFitColumnsText
        {
            get { return ResourceManager.GetString("DataEditorGeneralOptions_chkBestFitColumnsText"); }
        }

        internal static string DataEditorGeneralOptions_chkCachedModeText
        {
            get { return ResourceManager.GetString("DataEditorGeneralOptions_chkCachedModeText"); }
        }

        internal static string DataEditorGeneralOptions_chkRedirectDataText
        {
            get { return ResourceManager.GetString("DataEditorGeneralOptions_chkRedirectDataText"); }
        }

        internal static string DataEditorGeneralOptions_chkShowDataViewText
        {
            get { return ResourceManager.GetString("DataEditorGeneralOptions_chkShowDataViewText"); }
        }

        internal static string DataEditorGeneralOptions_chkShowTableDataViewText
        {
            get { return ResourceManager.GetString("DataEditorGeneralOptions_chkShowTableDataViewText"); }
        }

        internal static string DataEditorGeneralOptions_chkUsePaginalModeText
        {
            get { return ResourceManager.GetString("DataEditorGeneralOptions_chkUsePaginalModeText"); }
        }

        internal static string DataEditorGeneralOptions_lbDataViewText
        {
            get { return ResourceManager.GetString("DataEditorGeneralOptions_lbDataViewText"); }
        }

        internal static string DataEditorGeneralOptions_lbPageSizeText
        {
            get { return ResourceManager.GetString("DataEditorGeneralOptions_lbPageSizeText"); }
        }

        internal static string DataEditorGeneralOptions_lbSettingsText
        {
            get { return ResourceManager.GetString("DataEditorGeneralOptions_lbSettingsText"); }
        }

        /// <summary>
        /// The DataEditorPrintOptions prefix covers eleven keys, ending with
        /// DataEditorPrintOptions_label3Text.
        /// </summary>
        internal static string DataEditorPrintOptions_chkAutoWidthText
        {
            get { return ResourceManager.GetString("DataEditorPrintOptions_chkAutoWidthText"); }
        }

        internal static string DataEditorPrintOptions_chkPrintCaptionsText
        {
            get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintCaptionsText"); }
        }

        /// <summary>
        /// The literal is spelled exactly as the property name, Filed included. The resources must
        /// hold an entry with this same spelling, so correcting it in one place alone makes the
        /// getter return null.
        /// </summary>
        internal static string DataEditorPrintOptions_chkPrintEmptyFiledsText
        {
            get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintEmptyFiledsText"); }
        }

        internal static string DataEditorPrintOptions_chkPrintFooterText
        {
            get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintFooterText"); }
        }

        internal static string DataEditorPrintOptions_chkPrintHeaderText
        {
            get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintHeaderText"); }
        }

        internal static string DataEditorPrintOptions_chkPrintHorLinesText
        {
            get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintHorLinesText"); }
        }

        internal static string DataEditorPrintOptions_chkPrintSelectedCardsText
        {
            get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintSelectedCardsText"); }
        }

        internal static string DataEditorPrintOptions_chkPrintVertLinesText
        {
            get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintVertLinesText"); }
        }

        /// <summary>
        /// The names label17Text, label1Text and label3Text are used here exactly as they stand.
        /// Note that label17Text also appears under the DataEditorColorsOptions prefix: the two are
        /// separate keys, because the prefix is part of the key.
        /// </summary>
        internal static string DataEditorPrintOptions_label17Text
        {
            get { return ResourceManager.GetString("DataEditorPrintOptions_label17Text"); }
        }

        internal static string DataEditorPrintOptions_label1Text
        {
            get { return ResourceManager.GetString("DataEditorPrintOptions_label1Text"); }
        }

        internal static string DataEditorPrintOptions_label3Text
        {
            get { return ResourceManager.GetString("DataEditorPrintOptions_label3Text"); }
        }

        /// <summary>
        /// The DbExplorerGeneralOptions prefix covers nine keys. Four of them begin with rb, and
        /// their texts come out of the resources like any other string. Nothing in this class ties
        /// them together.
        /// </summary>
        internal static string DbExplorerGeneralOptions_chkShowColumnDetailsText
        {
            get { return ResourceManager.GetString("DbExplorerGeneralOptions_chkShowColumnDetailsText"); }
        }

        internal static string DbExplorerGeneralOptions_gbProcedureFunctionText
        {
            get { return ResourceManager.GetString("DbExplorerGeneralOptions_gbProcedureFunctionText"); }
        }

        internal static string DbExplorerGeneralOptions_gbTableViewText
        {
            get { return ResourceManager.GetString("DbExplorerGeneralOptions_gbTableViewText"); }
        }

        internal static string DbExplorerGeneralOptions_lbDefaultActionText
        {
            get { return ResourceManager.GetString("DbExplorerGeneralOptions_lbDefaultActionText"); }
        }

        internal static string DbExplorerGeneralOptions_lbSettingsText
        {
            get { return ResourceManager.GetString("DbExplorerGeneralOptions_lbSettingsText"); }
        }

        internal static string DbExplorerGeneralOptions_rbProcedureFunctionExecuteText
        {
            get { return ResourceManager.GetString("DbExplorerGeneralOptions_rbProcedureFunctionExecuteText"); }
        }

        internal static string DbExplorerGeneralOptions_rbProcedureFunctionOpenObjectEditorText
        {
            get { return ResourceManager.GetString("DbExplorerGeneralOptions_rbProcedureFunctionOpenObjectEditorText"); }
        }

        internal static string DbExplorerGeneralOptions_rbTableViewOpenObjectEditorText
        {
            get { return ResourceManager.GetString("DbExplorerGeneralOptions_rbTableViewOpenObjectEditorText"); }
        }

        internal static string DbExplorerGeneralOptions_rbTableViewRetrieveDataText
        {
            get { return ResourceManager.GetString("DbExplorerGeneralOptions_rbTableViewRetrieveDataText"); }
        }

        /// <summary>
        /// Four keys share the EnvGeneralOptions prefix, from here through
        /// EnvGeneralOptions_label6Text.
        /// </summary>
        internal static string EnvGeneralOptions_chkPinDocumentsByDefaultText
        {
            get { return ResourceManager.GetString("EnvGeneralOptions_chkPinDocumentsByDefaultText"); }
        }

        internal static string EnvGeneralOptions_chkPinDocumentsDbSourceObjectText
        {
            get { return ResourceManager.GetString("EnvGeneralOptions_chkPinDocumentsDbSourceObjectText"); }
        }

        internal static string EnvGeneralOptions_chkStopOnErrorText
        {
            get { return ResourceManager.GetString("EnvGeneralOptions_chkStopOnErrorText"); }
        }

        internal static string EnvGeneralOptions_label6Text
        {
            get { return ResourceManager.GetString("EnvGeneralOptions_label6Text"); }
        }

        /// <summary>
        /// Seven keys share the EnvOutputOptions prefix. Each getter returns the looked-up string
        /// unchanged, so any formatting or placeholders in the stored text reach the caller as they
        /// are.
        /// </summary>
        internal static string EnvOutputOptions_chkInternalOperationsText
        {
            get { return ResourceManager.GetString("EnvOutputOptions_chkInternalOperationsText"); }
        }

        internal static string EnvOutputOptions_chkSchemaObjectsText
        {
            get { return ResourceManager.GetString("EnvOutputOptions_chkSchemaObjectsText"); }
        }

        internal static string EnvOutputOptions_chkShowEventTimeText
        {
            get { return ResourceManager.GetString("EnvOutputOptions_chkShowEventTimeText"); }
        }

        internal static string EnvOutputOptions_chkSqlDocumentText
        {
            get { return ResourceManager.GetString("EnvOutputOptions_chkSqlDocumentText"); }
        }

        internal static string EnvOutputOptions_chkTextDataViewText
        {
            get { return ResourceManager.GetString("EnvOutputOptions_chkTextDataViewText"); }
        }

        internal static string EnvOutputOptions_lbSettingsText
        {
            get { return ResourceManager.GetString("EnvOutputOptions_lbSettingsText"); }
        }

        internal static string EnvOutputOptions_lbSqlLogText
        {
            get { return ResourceManager.GetString("EnvOutputOptions_lbSqlLogText"); }
        }

        /// <summary>
        /// Five keys share the OptionsForm prefix. The key OptionsForm_Text has just one
        /// underscore-separated part after the prefix, but it is looked up the same way as the
        /// rest.
        /// </summary>
        internal static string OptionsForm_Text
        {
            get { return ResourceManager.GetString("OptionsForm_Text"); }
        }

        internal static string OptionsForm_btCancelText
        {
            get { return ResourceManager.GetString("OptionsForm_btCancelText"); }
        }

        internal static string OptionsForm_btHelpText
        {
            get { return ResourceManager.GetString("OptionsForm_btHelpText"); }
        }

        internal static string OptionsForm_btOKText
        {
            get { return ResourceManager.GetString("OptionsForm_btOKText"); }
        }

        /// <summary>
        /// Any placeholders in this text are returned unfilled, so a caller that puts values into
        /// it has to format the string itself.
        /// </summary>
        internal static string OptionsForm_lbFailureMessageText
        {
            get { return ResourceManager.GetString("OptionsForm_lbFailureMessageText"); }
        }

        /// <summary>
        /// Six keys share the SchemaComparerGeneralOptions prefix, through
        /// SchemaComparerGeneralOptions_lbUseComparerText.
        /// </summary>
        internal static string SchemaComparerGeneralOptions_btnBrowseForComparerText
        {
            get { return ResourceManager.GetString("SchemaComparerGeneralOptions_btnBrowseForComparerText"); }
        }

        internal static string SchemaComparerGeneralOptions_lbCommandLineArgsText
        {
            get { return ResourceManager.GetString("SchemaComparerGeneralOptions_lbCommandLineArgsText"); }
        }

        internal static string SchemaComparerGeneralOptions_lbCommentText
        {
            get { return ResourceManager.GetString("SchemaComparerGeneralOptions_lbCommentText"); }
        }

        internal static string SchemaComparerGeneralOptions_lbComparerLocationText
        {
            get { return ResourceManager.GetString("SchemaComparerGeneralOptions_lbComparerLocationText"); }
        }

        internal static string SchemaComparerGeneralOptions_lbSettingsText
        {
            get { return ResourceManager.GetString("SchemaComparerGeneralOptions_lbSettingsText"); }
        }

        internal static string SchemaComparerGeneralOptions_lbUseComparerText
        {
            get { return ResourceManager.GetString("SchemaComparerGeneralOptions_lbUseComparerText"); }
        }

        /// <summary>
        /// Six keys share the TextEditorAdvancedOptions prefix.
        /// </summary>
        internal static string TextEditorAdvancedOptions_cbCollapseRegionsOnOpenText
        {
            get { return ResourceManager.GetString("TextEditorAdvancedOptions_cbCollapseRegionsOnOpenText"); }
        }

        internal static string TextEditorAdvancedOptions_cbHighlightSelectsText
        {
            get { return ResourceManager.GetString("TextEditorAdvancedOptions_cbHighlightSelectsText"); }
        }

        /// <summary>
        /// The literal contains Oulining, spelled exactly like the property name. The lookup
        /// succeeds only while the resources hold an entry with this same spelling.
        /// </summary>
        internal static string TextEditorAdvancedOptions_cbOuliningOnOpenText
        {
            get { return ResourceManager.GetString("TextEditorAdvancedOptions_cbOuliningOnOpenText"); }
        }

        internal static string TextEditorAdvancedOptions_cbUnderlineSyntaxErrorsText
        {
            get { return ResourceManager.GetString("TextEditorAdvancedOptions_cbUnderlineSyntaxErrorsText"); }
        }

        internal static string TextEditorAdvancedOptions_lbOutliningText
        {
            get { return ResourceManager.GetString("TextEditorAdvancedOptions_lbOutliningText"); }
        }

        internal static string TextEditorAdvancedOptions_lbSyntaxText
        {
            get { return ResourceManager.GetString("TextEditorAdvancedOptions_lbSyntaxText"); }
        }

        /// <summary>
        /// Eleven keys share the TextEditorCompletionOptions prefix, the last group in the class.
        /// </summary>
        internal static string TextEditorCompletionOptions_chkBreakLineText
        {
            get { return ResourceManager.GetString("TextEditorCompletionOptions_chkBreakLineText"); }
        }

        internal static string TextEditorCompletionOptions_chkLoadDbCompletionsText
        {
            get { return ResourceManager.GetString("TextEditorCompletionOptions_chkLoadDbCompletionsText"); }
        }

        internal static string TextEditorCompletionOptions_chkSmartBuiltInsText
        {
            get { return ResourceManager.GetString("TextEditorCompletionOptions_chkSmartBuiltInsText"); }
        }

        internal static string TextEditorCompletionOptions_chkSmartIdentifiersText
        {
            get { return ResourceManager.GetString("TextEditorCompletionOptions_chkSmartIdentifiersText"); }
        }

        internal static string TextEditorCompletionOptions_chkSmartKeywordsText
        {
            get { return ResourceManager.GetString("TextEditorCompletionOptions_chkSmartKeywordsText"); }
        }

        internal static string TextEditorCompletionOptions_chkSmartVarParamsText
        {
            get { return ResourceManager.GetString("TextEditorCompletionOptions_chkSmartVarParamsText"); }
        }

        internal static string TextEditorCompletionOptions_chkSortColumnsText
        {
            get { return ResourceManager.GetString("TextEditorCompletionOptions_chkSortColumnsText"); }
        }

        internal static string TextEditorCompletionOptions_chkSpaceCommitText
        {
            get { return ResourceManager.GetString("TextEditorCompletionOptions_chkSpaceCommitText"); }
        }

        internal static string TextEditorCompletionOptions_lbInsertOptionsText
        {
            get { return ResourceManager.GetString("TextEditorCompletionOptions_lbInsertOptionsText"); }
        }

        internal static string TextEditorCompletionOptions_lbSettingsText
        {
            get { return ResourceManager.GetString("TextEditorCompletionOptions_lbSettingsText"); }
        }

        /// <summary>
        /// Taken together, the class exposes eighty such getters. Adding a text means adding a
        /// resource entry and a getter whose literal matches that entry's name, since nothing here
        /// generates or checks the pairing at compile time.
        /// </summary>
        internal static string TextEditorCompletionOptions_lbSmartFormattingText
        {
            get { return ResourceManager.GetString("TextEditorCompletionOptions_lbSmartFormattingText"); }
        }
    }
}
