/*
 * Maps each localized interface text used by the MySQL tool screens to a lookup in one embedded
 * resource set. Every property passes its own name as the key to a ResourceManager that is created
 * on first use, together with the culture held in a static field. The static constructor seeds
 * that culture from ServiceManager.CultureInfo before any property runs, and the Culture setter
 * can replace it later, which changes the result of every lookup made afterwards. Keys are grouped
 * by a prefix for the screen and a suffix for the control and the kind of text, and they must
 * match the entry names in the resource file.
 */
namespace JallaRel.DbTools.MySql {
    /// <summary>
    ///   Uma classe de recurso fortemente tipado, para pesquisar cadeias de caracteres localizadas, etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str, ou recrie o projeto do VS.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class MySqlRes {
        
        /// <summary>
        /// Stays null until the first read of ResourceManager. It is built from typeof(MySqlRes),
        /// so resources are looked up under this type's full name in its own assembly. If the
        /// namespace or class is renamed without moving the resources, no resource set is found and
        /// GetString throws MissingManifestResourceException instead of returning text.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Passed as the culture to every GetString call. When it is null, ResourceManager uses the
        /// current thread's CurrentUICulture. When the chosen culture lacks a key, the lookup falls
        /// back through the parent cultures to the neutral resources. Only if the key is missing
        /// there too does GetString return null, so any property here can yield null.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Runs once, before the first access to any member of the class.
        /// </summary>
        static MySqlRes() {
            // The value of ServiceManager.CultureInfo is read only at this moment, so a later
            // reassignment of it does not reach this class unless Culture is also set.
            resourceCulture = ServiceManager.CultureInfo;
        }

        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            // Creates the manager on the first read and reuses it for every later lookup, so each
            // culture's resource set is loaded once and then cached by ResourceManager.
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // Built in a local first, so the field is only ever assigned a fully
                    // constructed instance.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(MySqlRes));
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam essa classe de recurso fortemente tipado.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns whatever was seeded by the static constructor or last assigned through
                // the setter, which may be null.
                return resourceCulture;
            }
            set {
                // The field is static, so the new value applies at once to every screen that reads
                // these properties, on all threads, and not only to the caller. Assigning null
                // hands the choice back to each thread's CurrentUICulture.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Like every property below it, this one has no setter and caches nothing itself. Each
        /// read repeats the lookup, so a change to Culture shows up on the next read.
        /// </summary>
        internal static string MySqlConnectForm_btCancelText
        {
            get
            {
                // The key literal is the only link to the resource entry, so it must match the
                // entry name exactly, including case, because IgnoreCase is left at its default of
                // false. The property name can change without effect, but the literal cannot.
                return ResourceManager.GetString("MySqlConnectForm_btCancelText", resourceCulture);
            }
        }

        /// <summary>
        /// Each MySqlConnectForm_ key is a separate entry. Translating one of them never changes
        /// another one.
        /// </summary>
        internal static string MySqlConnectForm_btConnectText
        {
            get
            {
                return ResourceManager.GetString("MySqlConnectForm_btConnectText", resourceCulture);
            }
        }

        internal static string MySqlConnectForm_lbDatabaseText
        {
            get
            {
                return ResourceManager.GetString("MySqlConnectForm_lbDatabaseText", resourceCulture);
            }
        }

        internal static string MySqlConnectForm_lbHostText
        {
            get
            {
                return ResourceManager.GetString("MySqlConnectForm_lbHostText", resourceCulture);
            }
        }

        internal static string MySqlConnectForm_lbPasswordText
        {
            get
            {
                return ResourceManager.GetString("MySqlConnectForm_lbPasswordText", resourceCulture);
            }
        }

        internal static string MySqlConnectForm_lbPortText
        {
            get
            {
                return ResourceManager.GetString("MySqlConnectForm_lbPortText", resourceCulture);
            }
        }

        internal static string MySqlConnectForm_lbUserText
        {
            get
            {
                return ResourceManager.GetString("MySqlConnectForm_lbUserText", resourceCulture);
            }
        }

        /// <summary>
        /// The key has no control part between the prefix and the suffix, unlike its neighbours. It
        /// is still an ordinary entry looked up the same way.
        /// </summary>
        internal static string MySqlConnectForm_Text
        {
            get
            {
                return ResourceManager.GetString("MySqlConnectForm_Text", resourceCulture);
            }
        }

        /// <summary>
        /// This MySqlDataConnectionEditor_ group is the largest. Its suffixes Text, Title and
        /// ToolTip are separate keys, so a page title and its tooltip are translated independently.
        /// </summary>
        internal static string MySqlDataConnectionEditor_btUseSSHText
        {
            get
            {
                // The btUseSSH and btUseSSL keys differ only by their middle letters. Editing one
                // of these literals by mistake silently points the property at the other entry.
                return ResourceManager.GetString("MySqlDataConnectionEditor_btUseSSHText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_btUseSSLText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_btUseSSLText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_chkEmbeddedText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_chkEmbeddedText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_chkSavePasswordText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_chkSavePasswordText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_chkShowAllDatabasesText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_chkShowAllDatabasesText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_chkUnicodeText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_chkUnicodeText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_chkUseIniFileText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_chkUseIniFileText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_chkUseSecureText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_chkUseSecureText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbAuthorityText
        {
            get
            {
                // A key that exists in no resource set makes this getter return null rather than
                // throw. Callers that assign the result to a control caption therefore receive
                // null.
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbAuthorityText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbBaseDirText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbBaseDirText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbCaptionText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbCaptionText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbCipherText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbCipherText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbClientCertText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbClientCertText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbConnectionNameText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbConnectionNameText", resourceCulture);
            }
        }

        /// <summary>
        /// The ConnectSeconds and ConnectTimeout keys are independent entries even though their
        /// names pair up. Changing the text of one does not change the other.
        /// </summary>
        internal static string MySqlDataConnectionEditor_lbConnectSecondsText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbConnectSecondsText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbConnectTimeoutText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbConnectTimeoutText", resourceCulture);
            }
        }

        /// <summary>
        /// This key shares its suffix with MySqlConnectForm_lbDatabaseText, but the different
        /// prefix makes it a distinct entry, so the two can be translated differently.
        /// </summary>
        internal static string MySqlDataConnectionEditor_lbDatabaseText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbDatabaseText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbDataDirText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbDataDirText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbExecSecondsText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbExecSecondsText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbExecTimeoutText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbExecTimeoutText", resourceCulture);
            }
        }

        /// <summary>
        /// The SSH-suffixed keys sit beside the plain ones, for example lbHostText and
        /// lbHostSSHText. Each pair resolves to two entries, so the same caption can read
        /// differently on different tabs.
        /// </summary>
        internal static string MySqlDataConnectionEditor_lbHostSSHText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbHostSSHText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbHostText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbHostText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbKeyText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbKeyText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbPasswordSSHText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbPasswordSSHText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbPasswordText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbPasswordText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbPortSSHText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbPortSSHText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbPortText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbPortText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbUserSSHText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbUserSSHText", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_lbUserText
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_lbUserText", resourceCulture);
            }
        }

        /// <summary>
        /// The tp keys come in Title and ToolTip pairs for each page name. Adding a page means
        /// adding both entries to the resource file and both properties here.
        /// </summary>
        internal static string MySqlDataConnectionEditor_tpAdvancedTitle
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_tpAdvancedTitle", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_tpAdvancedToolTip
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_tpAdvancedToolTip", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_tpConfSSHTitle
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_tpConfSSHTitle", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_tpConfSSHToolTip
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_tpConfSSHToolTip", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_tpConfSSLTitle
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_tpConfSSLTitle", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_tpConfSSLToolTip
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_tpConfSSLToolTip", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_tpGeneralTitle
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_tpGeneralTitle", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_tpGeneralToolTip
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_tpGeneralToolTip", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_tpSecureTitle
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_tpSecureTitle", resourceCulture);
            }
        }

        internal static string MySqlDataConnectionEditor_tpSecureToolTip
        {
            get
            {
                return ResourceManager.GetString("MySqlDataConnectionEditor_tpSecureToolTip", resourceCulture);
            }
        }

        /// <summary>
        /// The MySqlFlushDialog_ keys start here. Both button keys and the check box keys resolve
        /// through the same culture field as every other group.
        /// </summary>
        internal static string MySqlFlushDialog_btCancelText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_btCancelText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_btOkText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_btOkText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_chkDesText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_chkDesText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_chkHostsText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_chkHostsText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_chkLogsText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_chkLogsText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_chkNoBinaryLogText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_chkNoBinaryLogText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_chkPrivilegesText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_chkPrivilegesText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_chkQueryCacheText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_chkQueryCacheText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_chkStatusText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_chkStatusText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_chkTablesText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_chkTablesText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_chkTablesWithReadText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_chkTablesWithReadText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_chkUserResourcesText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_chkUserResourcesText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_lbObjectsToFlushText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_lbObjectsToFlushText", resourceCulture);
            }
        }

        internal static string MySqlFlushDialog_lbUnlockText
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_lbUnlockText", resourceCulture);
            }
        }

        /// <summary>
        /// Ends in the bare _Text suffix, following the same pattern as MySqlConnectForm_Text
        /// above.
        /// </summary>
        internal static string MySqlFlushDialog_Text
        {
            get
            {
                return ResourceManager.GetString("MySqlFlushDialog_Text", resourceCulture);
            }
        }

        /// <summary>
        /// The MySqlHealthControl_ keys use the Hint and Caption suffixes instead of Text. The
        /// suffix is part of the key, so only an entry with that exact name will match.
        /// </summary>
        internal static string MySqlHealthControl_btExportHint
        {
            get
            {
                return ResourceManager.GetString("MySqlHealthControl_btExportHint", resourceCulture);
            }
        }

        internal static string MySqlHealthControl_btGroupByCategoryHint
        {
            get
            {
                return ResourceManager.GetString("MySqlHealthControl_btGroupByCategoryHint", resourceCulture);
            }
        }

        internal static string MySqlHealthControl_btRefreshHint
        {
            get
            {
                return ResourceManager.GetString("MySqlHealthControl_btRefreshHint", resourceCulture);
            }
        }

        internal static string MySqlHealthControl_btStatusCaption
        {
            get
            {
                return ResourceManager.GetString("MySqlHealthControl_btStatusCaption", resourceCulture);
            }
        }

        internal static string MySqlHealthControl_btSystemCaption
        {
            get
            {
                return ResourceManager.GetString("MySqlHealthControl_btSystemCaption", resourceCulture);
            }
        }

        internal static string MySqlHealthControl_toolBarText
        {
            get
            {
                return ResourceManager.GetString("MySqlHealthControl_toolBarText", resourceCulture);
            }
        }

        /// <summary>
        /// The MySqlServiceConnectionDialog_ keys start here. Like the other dialog groups, it has
        /// separate button, check box, label and bare _Text entries.
        /// </summary>
        internal static string MySqlServiceConnectionDialog_btCancelText
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceConnectionDialog_btCancelText", resourceCulture);
            }
        }

        internal static string MySqlServiceConnectionDialog_btGetServicesText
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceConnectionDialog_btGetServicesText", resourceCulture);
            }
        }

        internal static string MySqlServiceConnectionDialog_btHelpText
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceConnectionDialog_btHelpText", resourceCulture);
            }
        }

        internal static string MySqlServiceConnectionDialog_btOkText
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceConnectionDialog_btOkText", resourceCulture);
            }
        }

        internal static string MySqlServiceConnectionDialog_chkShowAllText
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceConnectionDialog_chkShowAllText", resourceCulture);
            }
        }

        internal static string MySqlServiceConnectionDialog_lbHostText
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceConnectionDialog_lbHostText", resourceCulture);
            }
        }

        internal static string MySqlServiceConnectionDialog_lbServicesText
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceConnectionDialog_lbServicesText", resourceCulture);
            }
        }

        internal static string MySqlServiceConnectionDialog_Text
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceConnectionDialog_Text", resourceCulture);
            }
        }

        /// <summary>
        /// The MySqlServiceManagerControl_ keys are almost all Hint entries, one per button, plus a
        /// toolBarText entry.
        /// </summary>
        internal static string MySqlServiceManagerControl_btAddHint
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceManagerControl_btAddHint", resourceCulture);
            }
        }

        internal static string MySqlServiceManagerControl_btAssociationsHint
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceManagerControl_btAssociationsHint", resourceCulture);
            }
        }

        internal static string MySqlServiceManagerControl_btRefreshHint
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceManagerControl_btRefreshHint", resourceCulture);
            }
        }

        internal static string MySqlServiceManagerControl_btRestartHint
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceManagerControl_btRestartHint", resourceCulture);
            }
        }

        internal static string MySqlServiceManagerControl_btStartHint
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceManagerControl_btStartHint", resourceCulture);
            }
        }

        internal static string MySqlServiceManagerControl_btStopHint
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceManagerControl_btStopHint", resourceCulture);
            }
        }

        internal static string MySqlServiceManagerControl_toolBarText
        {
            get
            {
                return ResourceManager.GetString("MySqlServiceManagerControl_toolBarText", resourceCulture);
            }
        }

        /// <summary>
        /// The MySqlSessionManager_ keys come in bt and mi pairs with the same Caption and Hint
        /// suffixes. The pairs are separate entries, so the two texts can differ.
        /// </summary>
        internal static string MySqlSessionManager_btKillQueryCaption
        {
            get
            {
                return ResourceManager.GetString("MySqlSessionManager_btKillQueryCaption", resourceCulture);
            }
        }

        internal static string MySqlSessionManager_btKillQueryHint
        {
            get
            {
                return ResourceManager.GetString("MySqlSessionManager_btKillQueryHint", resourceCulture);
            }
        }

        internal static string MySqlSessionManager_miKillQueryCaption
        {
            get
            {
                return ResourceManager.GetString("MySqlSessionManager_miKillQueryCaption", resourceCulture);
            }
        }

        internal static string MySqlSessionManager_miKillQueryHint
        {
            get
            {
                return ResourceManager.GetString("MySqlSessionManager_miKillQueryHint", resourceCulture);
            }
        }

        /// <summary>
        /// The MySqlUserEditorForm_ keys start here. Its lbHostText entry is distinct from the
        /// lbHostText entries under the other prefixes.
        /// </summary>
        internal static string MySqlUserEditorForm_chkGrantOptionText
        {
            get
            {
                return ResourceManager.GetString("MySqlUserEditorForm_chkGrantOptionText", resourceCulture);
            }
        }

        internal static string MySqlUserEditorForm_lbHostText
        {
            get
            {
                return ResourceManager.GetString("MySqlUserEditorForm_lbHostText", resourceCulture);
            }
        }

        internal static string MySqlUserEditorForm_lbMaxConnectionsText
        {
            get
            {
                return ResourceManager.GetString("MySqlUserEditorForm_lbMaxConnectionsText", resourceCulture);
            }
        }

        internal static string MySqlUserEditorForm_lbMaxQueriesText
        {
            get
            {
                return ResourceManager.GetString("MySqlUserEditorForm_lbMaxQueriesText", resourceCulture);
            }
        }

        internal static string MySqlUserEditorForm_lbMaxUpdatesText
        {
            get
            {
                return ResourceManager.GetString("MySqlUserEditorForm_lbMaxUpdatesText", resourceCulture);
            }
        }

        /// <summary>
        /// The five MySqlVariablesControl_ keys use a gc part and the Caption suffix. Each one is
        /// looked up on its own.
        /// </summary>
        internal static string MySqlVariablesControl_gcDescriptionCaption
        {
            get
            {
                return ResourceManager.GetString("MySqlVariablesControl_gcDescriptionCaption", resourceCulture);
            }
        }

        internal static string MySqlVariablesControl_gcIsEditableCaption
        {
            get
            {
                return ResourceManager.GetString("MySqlVariablesControl_gcIsEditableCaption", resourceCulture);
            }
        }

        internal static string MySqlVariablesControl_gcNameCaption
        {
            get
            {
                return ResourceManager.GetString("MySqlVariablesControl_gcNameCaption", resourceCulture);
            }
        }

        internal static string MySqlVariablesControl_gcTypeCaption
        {
            get
            {
                return ResourceManager.GetString("MySqlVariablesControl_gcTypeCaption", resourceCulture);
            }
        }

        internal static string MySqlVariablesControl_gcValueCaption
        {
            get
            {
                return ResourceManager.GetString("MySqlVariablesControl_gcValueCaption", resourceCulture);
            }
        }

        /// <summary>
        /// The OptionPage_ keys have no MySql prefix, unlike every other group. They still come
        /// from the same resource set and follow the same Culture.
        /// </summary>
        internal static string OptionPage_chkDatabaseInfoText
        {
            get
            {
                return ResourceManager.GetString("OptionPage_chkDatabaseInfoText", resourceCulture);
            }
        }

        internal static string OptionPage_chkDataOrderText
        {
            get
            {
                return ResourceManager.GetString("OptionPage_chkDataOrderText", resourceCulture);
            }
        }

        internal static string OptionPage_chkDisableKeysText
        {
            get
            {
                return ResourceManager.GetString("OptionPage_chkDisableKeysText", resourceCulture);
            }
        }

        internal static string OptionPage_chkGenerateHeaderText
        {
            get
            {
                return ResourceManager.GetString("OptionPage_chkGenerateHeaderText", resourceCulture);
            }
        }

        internal static string OptionPage_chkIncludeUsersText
        {
            get
            {
                return ResourceManager.GetString("OptionPage_chkIncludeUsersText", resourceCulture);
            }
        }

        internal static string OptionPage_chkLockTableText
        {
            get
            {
                return ResourceManager.GetString("OptionPage_chkLockTableText", resourceCulture);
            }
        }

        internal static string OptionPage_chkRecreateText
        {
            get
            {
                return ResourceManager.GetString("OptionPage_chkRecreateText", resourceCulture);
            }
        }

        internal static string OptionPage_chkSingleTransactionText
        {
            get
            {
                return ResourceManager.GetString("OptionPage_chkSingleTransactionText", resourceCulture);
            }
        }

        internal static string OptionPage_chkUseDelayedInsText
        {
            get
            {
                return ResourceManager.GetString("OptionPage_chkUseDelayedInsText", resourceCulture);
            }
        }

        internal static string OptionPage_chkUseExtSyntaxText
        {
            get
            {
                return ResourceManager.GetString("OptionPage_chkUseExtSyntaxText", resourceCulture);
            }
        }

        internal static string OptionPage_gbDataText
        {
            get
            {
                return ResourceManager.GetString("OptionPage_gbDataText", resourceCulture);
            }
        }

        /// <summary>
        /// Last entry in the class. A new key is added as another property of this same form, with
        /// a literal that matches the new entry in the resource file.
        /// </summary>
        internal static string OptionPage_gbGeneralText
        {
            get
            {
                return ResourceManager.GetString("OptionPage_gbGeneralText", resourceCulture);
            }
        }
    }
}
