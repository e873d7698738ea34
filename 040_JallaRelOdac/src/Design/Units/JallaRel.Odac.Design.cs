/*
 * Registers design-time support for a set of Oracle data-access components with the Delphi
 * designer: property editors for individual properties, component editors, menu items and one
 * shared design-notification object. The static constructor runs first. It hands Finalization to a
 * System-unit routine and then calls Initialization, which creates the notification object and
 * registers it. Register does the bulk of the wiring in a fixed order: field classes, then
 * property editors, then component editors, then menu items. Finalization later unregisters the
 * same notification object that Initialization stored in Notificator.
 */
using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Odac;
using JallaRel.Odac.Units;
using Borland.Vcl;
using Borland.Vcl.Design.Units;
using Borland.Vcl.Design;
using Borland.Vcl.Units;
using Borland.Vcl.Design;
using Borland.Vcl.Units;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Dac.Design.Stubs;
using JallaRel.Dac.Design.Units;
using JallaRel.Odac;
using JallaRel.Odac.Design;
using JallaRel.Odac.Units;
using Borland.Vcl;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using Borland.Vcl.Design.Units;
using Borland.Vcl.Units;
using Borland.Vcl.Design.Units;
using Variant = System.Object; // the Delphi Variant is an object on .NET

namespace JallaRel.Odac.Design.Units
{
	/// <summary>
	/// Static-only holder for the registration routines; it is sealed, and every member is static,
	/// so no instance is ever needed.
	/// </summary>
	public sealed class OraDesign
    {
        /// <summary>
        /// Shared between Initialization, which assigns it, and Finalization, which unregisters it;
        /// both must see the same instance for the unregistration to match the earlier
        /// registration.
        /// </summary>
        internal static TOraDesignNotification Notificator;
        /// <summary>
        /// Declares one private static field per editor and helper type, each field named exactly
        /// like its type; the nested class is private, so nothing outside OraDesign can reach these
        /// fields.
        /// </summary>
        private static class UnitTypes
        {
            private static TSmartQueryKeyFieldsEditor TSmartQueryKeyFieldsEditor;
            private static TOraDataSetKeySequenceEditor TOraDataSetKeySequenceEditor;
            private static TOraTableKeyFieldsEditor TOraTableKeyFieldsEditor;
            private static TOraSessionPasswordEditor TOraSessionPasswordEditor;
            private static TOraSessionOptionsCharsetEditor TOraSessionOptionsCharsetEditor;
            private static TOraPackageNameEditor TOraPackageNameEditor;
            private static TOraQueueNameEditor TOraQueueNameEditor;
            private static TOraQueueTableNameEditor TOraQueueTableNameEditor;
            private static TOraQueueAdminQueueTableNameEditor TOraQueueAdminQueueTableNameEditor;
            private static TQueueMessagePropertiesDelayEditor TQueueMessagePropertiesDelayEditor;
            private static TQueueMessagePropertiesExpirationEditor TQueueMessagePropertiesExpirationEditor;
            private static TDequeueOptionsWaitTimeoutEditor TDequeueOptionsWaitTimeoutEditor;
            private static TOraQueueAdminRetentionTimeEditor TOraQueueAdminRetentionTimeEditor;
            private static TOraTraceMaxTraceFileSizeEditor TOraTraceMaxTraceFileSizeEditor;
            private static TOraSessionEditor TOraSessionEditor;
            private static TOraDataSetEditor TOraDataSetEditor;
            private static TOraQueryEditor TOraQueryEditor;
            private static TSmartQueryEditor TSmartQueryEditor;
            private static TOraTableEditor TOraTableEditor;
            private static TOraStoredProcEditor TOraStoredProcEditor;
            private static TOraSQLEditor TOraSQLEditor;
            private static TOraScriptEditor TOraScriptEditor;
            private static TOraErrorHandlerEditor TOraErrorHandlerEditor;
            private static TOraUpdateSQLEditor TOraUpdateSQLEditor;
            private static TOraQueueTableEditor TOraQueueTableEditor;
            private static TOraQueueAdminEditor TOraQueueAdminEditor;
            private static TOraPackageEditor TOraPackageEditor;
            private static TOraConnectionList TOraConnectionList;
            private static TOraDesignNotification TOraDesignNotification;
        }

        
        /// <summary>
        /// Reports whether OraToolsClient.OraTools currently holds an object; the check is made
        /// afresh on every call, with nothing cached here.
        /// </summary>
        public static bool OraToolsAvailable()
        {
            bool result;
            // True exactly when OraTools is non-null; no other condition is tested.
            result = (OraToolsClient.OraTools != null);
            return result;
        }

        
        /// <summary>
        /// Entry point for the designer's registration pass; accessing it triggers the static
        /// constructor first, so the notification object already exists when these registrations
        /// run.
        /// </summary>
        public static void Register()
        {
            // Field classes are registered before any editor is attached, making this the first
            // step of the pass.
            Ora.RegisterFieldClasses();
            // Each RegisterPropertyEditor call takes the property's type, the component class, the
            // property name and the editor class; here the string KeyFields property of
            // TSmartQuery gets its own key-fields editor, reached through MetaClass.Instance.
            DesignIntf.RegisterPropertyEditor(typeof(string), TSmartQuery.__na001d12a51b03dcc56bb3673.__nb235c1e93c71e7796b98d39c, "KeyFields", TSmartQueryKeyFieldsEditor.MetaClass.Instance);
            // KeySequence is registered on TOraDataSet itself, so the editor applies to that class
            // and, under Delphi's registration rules, to classes derived from it.
            DesignIntf.RegisterPropertyEditor(typeof(string), TOraDataSet.__nb4966741cc548aa2e12df9dc.__nb235c1e93c71e7796b98d39c, "KeySequence", TOraDataSetKeySequenceEditor.MetaClass.Instance);
            // TOraQuery's six TStrings SQL properties (SQL, SQLDelete, SQLInsert, SQLLock,
            // SQLRefresh, SQLUpdate) all share one editor class taken from TDAPropertyEditor.
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraQuery.__ne3e3a6e0891eaf927307d47a.__nb235c1e93c71e7796b98d39c, "SQL", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraQuery.__ne3e3a6e0891eaf927307d47a.__nb235c1e93c71e7796b98d39c, "SQLDelete", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraQuery.__ne3e3a6e0891eaf927307d47a.__nb235c1e93c71e7796b98d39c, "SQLInsert", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraQuery.__ne3e3a6e0891eaf927307d47a.__nb235c1e93c71e7796b98d39c, "SQLLock", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraQuery.__ne3e3a6e0891eaf927307d47a.__nb235c1e93c71e7796b98d39c, "SQLRefresh", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraQuery.__ne3e3a6e0891eaf927307d47a.__nb235c1e93c71e7796b98d39c, "SQLUpdate", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            // TSmartQuery repeats the same six SQL properties with the same shared editor class as
            // TOraQuery above.
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TSmartQuery.__na001d12a51b03dcc56bb3673.__nb235c1e93c71e7796b98d39c, "SQL", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TSmartQuery.__na001d12a51b03dcc56bb3673.__nb235c1e93c71e7796b98d39c, "SQLDelete", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TSmartQuery.__na001d12a51b03dcc56bb3673.__nb235c1e93c71e7796b98d39c, "SQLInsert", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TSmartQuery.__na001d12a51b03dcc56bb3673.__nb235c1e93c71e7796b98d39c, "SQLLock", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TSmartQuery.__na001d12a51b03dcc56bb3673.__nb235c1e93c71e7796b98d39c, "SQLRefresh", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TSmartQuery.__na001d12a51b03dcc56bb3673.__nb235c1e93c71e7796b98d39c, "SQLUpdate", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            // Passing null as the editor class hides the property in the Object Inspector under
            // Delphi's registration rules; here TOraTable's SQL and Params are hidden.
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraTable.__n99dde82a45282e4d2a3be000.__nb235c1e93c71e7796b98d39c, "SQL", null);
            DesignIntf.RegisterPropertyEditor(typeof(TDAParams), TOraTable.__n99dde82a45282e4d2a3be000.__nb235c1e93c71e7796b98d39c, "Params", null);
            // TOraStoredProc's SQL is registered with null here and again a few lines below, so
            // its plain SQL property stays hidden while its other SQL properties get the shared
            // editor.
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraStoredProc.__na91378cc2068d7315c1b353f.__nb235c1e93c71e7796b98d39c, "SQL", null);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraSQL.__n217043eaf3c9871c2036b3e1.__nb235c1e93c71e7796b98d39c, "SQL", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraScript.__n38a710e4474a49f5d330b58f.__nb235c1e93c71e7796b98d39c, "SQL", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraStoredProc.__na91378cc2068d7315c1b353f.__nb235c1e93c71e7796b98d39c, "SQL", null);
            // The remaining TOraStoredProc statement properties (SQLDelete, SQLInsert, SQLRefresh,
            // SQLUpdate, SQLLock) receive the shared SQL editor.
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraStoredProc.__na91378cc2068d7315c1b353f.__nb235c1e93c71e7796b98d39c, "SQLDelete", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraStoredProc.__na91378cc2068d7315c1b353f.__nb235c1e93c71e7796b98d39c, "SQLInsert", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraStoredProc.__na91378cc2068d7315c1b353f.__nb235c1e93c71e7796b98d39c, "SQLRefresh", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraStoredProc.__na91378cc2068d7315c1b353f.__nb235c1e93c71e7796b98d39c, "SQLUpdate", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraStoredProc.__na91378cc2068d7315c1b353f.__nb235c1e93c71e7796b98d39c, "SQLLock", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            // TOraUpdateSQL's four statement properties use different names (InsertSQL, ModifySQL,
            // DeleteSQL, RefreshSQL) but the same shared editor class.
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraUpdateSQL.__n789865b2a77e0669bfb0fa56.__nb235c1e93c71e7796b98d39c, "InsertSQL", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraUpdateSQL.__n789865b2a77e0669bfb0fa56.__nb235c1e93c71e7796b98d39c, "ModifySQL", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraUpdateSQL.__n789865b2a77e0669bfb0fa56.__nb235c1e93c71e7796b98d39c, "DeleteSQL", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(TStrings), TOraUpdateSQL.__n789865b2a77e0669bfb0fa56.__nb235c1e93c71e7796b98d39c, "RefreshSQL", TDAPropertyEditor.__nf0178d217d83215ca73cd981.__nb235c1e93c71e7796b98d39c);
            // TOraTable's TableName uses a table-name editor from the shared DA design layer,
            // while its KeyFields on the next line uses an Oracle-specific editor.
            DesignIntf.RegisterPropertyEditor(typeof(string), TOraTable.__n99dde82a45282e4d2a3be000.__nb235c1e93c71e7796b98d39c, "TableName", TDATableNameEditor.__n98a103afee64e4e090f8268e.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterPropertyEditor(typeof(string), TOraTable.__n99dde82a45282e4d2a3be000.__nb235c1e93c71e7796b98d39c, "KeyFields", TOraTableKeyFieldsEditor.MetaClass.Instance);
            // PackageName is registered on TCustomOraPackage, so the editor is attached at that
            // class level rather than on a single concrete package component.
            DesignIntf.RegisterPropertyEditor(typeof(string), TCustomOraPackage.__n33420b3174525025827af3b7.__nb235c1e93c71e7796b98d39c, "PackageName", TOraPackageNameEditor.MetaClass.Instance);
            // One queue-name editor class serves QueueName on both TOraQueue and TOraQueueAdmin.
            DesignIntf.RegisterPropertyEditor(typeof(string), TOraQueue.__n48c4def7b5f83076c6e2d537.__nb235c1e93c71e7796b98d39c, "QueueName", TOraQueueNameEditor.MetaClass.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(string), TOraQueueAdmin.__n0fb06b6f1a34520d7239cf62.__nb235c1e93c71e7796b98d39c, "QueueName", TOraQueueNameEditor.MetaClass.Instance);
            // Unlike QueueName, QueueTableName gets two different editor classes: one for
            // TOraQueueTable and a separate one for TOraQueueAdmin.
            DesignIntf.RegisterPropertyEditor(typeof(string), TOraQueueTable.__nac8dea239988359f43d59b83.__nb235c1e93c71e7796b98d39c, "QueueTableName", TOraQueueTableNameEditor.MetaClass.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(string), TOraQueueAdmin.__n0fb06b6f1a34520d7239cf62.__nb235c1e93c71e7796b98d39c, "QueueTableName", TOraQueueAdminQueueTableNameEditor.MetaClass.Instance);
            // The integer properties Delay, Expiration, WaitTimeout, RetentionTime and
            // MaxTraceFileSize each get a dedicated editor class; the registration type is int, so
            // each editor is matched only when the property is declared with that type.
            DesignIntf.RegisterPropertyEditor(typeof(int), TQueueMessageProperties.__n110ccc2b1dfcee45e8e5989d.__nb235c1e93c71e7796b98d39c, "Delay", TQueueMessagePropertiesDelayEditor.MetaClass.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(int), TQueueMessageProperties.__n110ccc2b1dfcee45e8e5989d.__nb235c1e93c71e7796b98d39c, "Expiration", TQueueMessagePropertiesExpirationEditor.MetaClass.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(int), TDequeueOptions.__n03a2c7f59381486679ef808b.__nb235c1e93c71e7796b98d39c, "WaitTimeout", TDequeueOptionsWaitTimeoutEditor.MetaClass.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(int), TOraQueueAdmin.__n0fb06b6f1a34520d7239cf62.__nb235c1e93c71e7796b98d39c, "RetentionTime", TOraQueueAdminRetentionTimeEditor.MetaClass.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(int), TOraTrace.__naed73787a5d98c133ac3f717.__nb235c1e93c71e7796b98d39c, "MaxTraceFileSize", TOraTraceMaxTraceFileSizeEditor.MetaClass.Instance);
            // Charset on TOraSessionOptions is a string property with its own editor class.
            DesignIntf.RegisterPropertyEditor(typeof(string), TOraSessionOptions.__n68816836b716cdf4bc2ad0f8.__nb235c1e93c71e7796b98d39c, "Charset", TOraSessionOptionsCharsetEditor.MetaClass.Instance);
            // Variant is aliased to System.Object at the top of the file, so this registers the
            // editor for TOraParam's object-typed Value property.
            DesignIntf.RegisterPropertyEditor(typeof(Variant), TOraParam.__n08c2c265c6e5f114cb2e32f0.__nb235c1e93c71e7796b98d39c, "Value", TVariantEditor.__n61fbe862b20e1e770bf44205.__nb235c1e93c71e7796b98d39c);
            // From here to the end of the property block every editor class is null, hiding these
            // properties: RefreshMode, LocalConstraints, ReturnParams, OptionsDS, Home,
            // ParamCheck, NeverConnect, Net, FullRefresh, KeepPrepared, ConnectPrompt, DataType
            // and HomeName.
            DesignIntf.RegisterPropertyEditor(typeof(TRefreshMode), TOraDataSet.__nb4966741cc548aa2e12df9dc.__nb235c1e93c71e7796b98d39c, "RefreshMode", null);
            DesignIntf.RegisterPropertyEditor(typeof(bool), TOraDataSet.__nb4966741cc548aa2e12df9dc.__nb235c1e93c71e7796b98d39c, "LocalConstraints", null);
            DesignIntf.RegisterPropertyEditor(typeof(bool), TOraDataSet.__nb4966741cc548aa2e12df9dc.__nb235c1e93c71e7796b98d39c, "ReturnParams", null);
            DesignIntf.RegisterPropertyEditor(typeof(TOraDataSetOptionsDS), TOraDataSet.__nb4966741cc548aa2e12df9dc.__nb235c1e93c71e7796b98d39c, "OptionsDS", null);
            DesignIntf.RegisterPropertyEditor(typeof(TOracleHome), TOraSession.__n9da21df0340faded22e9cabd.__nb235c1e93c71e7796b98d39c, "Home", null);
            DesignIntf.RegisterPropertyEditor(typeof(bool), TOraStoredProc.__na91378cc2068d7315c1b353f.__nb235c1e93c71e7796b98d39c, "ParamCheck", null);
            DesignIntf.RegisterPropertyEditor(typeof(bool), TOraSessionOptions.__n68816836b716cdf4bc2ad0f8.__nb235c1e93c71e7796b98d39c, "NeverConnect", null);
            DesignIntf.RegisterPropertyEditor(typeof(bool), TOraSessionOptions.__n68816836b716cdf4bc2ad0f8.__nb235c1e93c71e7796b98d39c, "Net", null);
            DesignIntf.RegisterPropertyEditor(typeof(bool), TSmartQuery.__na001d12a51b03dcc56bb3673.__nb235c1e93c71e7796b98d39c, "FullRefresh", null);
            DesignIntf.RegisterPropertyEditor(typeof(bool), TOraDataSetOptions.__n31a6947daa8f8e8b1f6d4724.__nb235c1e93c71e7796b98d39c, "KeepPrepared", null);
            DesignIntf.RegisterPropertyEditor(typeof(bool), TOraSession.__n9da21df0340faded22e9cabd.__nb235c1e93c71e7796b98d39c, "ConnectPrompt", null);
            // DataType is hidden on TDPColumn, whose property type TDAColumnDataType comes from
            // the shared DA layer rather than the Oracle units.
            DesignIntf.RegisterPropertyEditor(typeof(TDAColumnDataType), TDPColumn.__n2567f1822609db41136f7cdf.__nb235c1e93c71e7796b98d39c, "DataType", null);
            DesignIntf.RegisterPropertyEditor(typeof(string), TOraSession.__n9da21df0340faded22e9cabd.__nb235c1e93c71e7796b98d39c, "HomeName", null);
            // Each DARegisterComponentEditor call takes the component class, the component editor
            // class, a class named with an EditorForm suffix or null, and a utils class; all
            // eighteen calls here pass TOraDesignUtilsAlias.MetaClass.Instance as that last
            // argument.
            CRDesign.DARegisterComponentEditor(TOraSession.__n9da21df0340faded22e9cabd.__nb235c1e93c71e7796b98d39c, TOraSessionEditor.MetaClass.Instance, TOraSessionEditorForm.MetaClass.Instance, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TOraSQL.__n217043eaf3c9871c2036b3e1.__nb235c1e93c71e7796b98d39c, TOraSQLEditor.MetaClass.Instance, TOraSQLEditorForm.MetaClass.Instance, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TOraQuery.__ne3e3a6e0891eaf927307d47a.__nb235c1e93c71e7796b98d39c, TOraQueryEditor.MetaClass.Instance, TOraQueryEditorForm.MetaClass.Instance, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TSmartQuery.__na001d12a51b03dcc56bb3673.__nb235c1e93c71e7796b98d39c, TSmartQueryEditor.MetaClass.Instance, TSmartQueryEditorForm.MetaClass.Instance, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TOraTable.__n99dde82a45282e4d2a3be000.__nb235c1e93c71e7796b98d39c, TOraTableEditor.MetaClass.Instance, TOraTableEditorForm.MetaClass.Instance, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TOraStoredProc.__na91378cc2068d7315c1b353f.__nb235c1e93c71e7796b98d39c, TOraStoredProcEditor.MetaClass.Instance, TOraStoredProcEditorForm.MetaClass.Instance, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TOraUpdateSQL.__n789865b2a77e0669bfb0fa56.__nb235c1e93c71e7796b98d39c, TOraUpdateSQLEditor.MetaClass.Instance, TOraUpdateSQLEditorForm.MetaClass.Instance, TOraDesignUtilsAlias.MetaClass.Instance);
            // TOraScript is paired with a script editor form class from the shared DA layer rather
            // than an Oracle-specific form.
            CRDesign.DARegisterComponentEditor(TOraScript.__n38a710e4474a49f5d330b58f.__nb235c1e93c71e7796b98d39c, TOraScriptEditor.MetaClass.Instance, TDAScriptEditorForm.__n4cdf62ddf2b81fbac0705030.__nb235c1e93c71e7796b98d39c, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TOraErrorHandler.__n89fd4f25f75aa04326bc8397.__nb235c1e93c71e7796b98d39c, TOraErrorHandlerEditor.MetaClass.Instance, TOraErrorHandlerEditorForm.MetaClass.Instance, TOraDesignUtilsAlias.MetaClass.Instance);
            // From TOraDataSource onward the third argument is null for all nine components, so
            // these register only a component editor without a form class.
            CRDesign.DARegisterComponentEditor(TOraDataSource.__nbc69870367e0a89f29f5ceb7.__nb235c1e93c71e7796b98d39c, TCRDataSourceEditor.__n52410b09599db68899ae6078.__nb235c1e93c71e7796b98d39c, null, TOraDesignUtilsAlias.MetaClass.Instance);
            // TOraMetaData, TOraAlerter, TOraTransaction, TOraQueue and TOraTrace all reuse the
            // generic TDAComponentEditor class instead of a dedicated editor.
            CRDesign.DARegisterComponentEditor(TOraMetaData.__n6dc4e75a02302a5a62427828.__nb235c1e93c71e7796b98d39c, TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c, null, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TOraAlerter.__n124de3f2a081703a7c6f3d1c.__nb235c1e93c71e7796b98d39c, TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c, null, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TCustomOraPackage.__n33420b3174525025827af3b7.__nb235c1e93c71e7796b98d39c, TOraPackageEditor.MetaClass.Instance, null, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TOraTransaction.__n549d8707486a8375952f1449.__nb235c1e93c71e7796b98d39c, TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c, null, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TOraQueue.__n48c4def7b5f83076c6e2d537.__nb235c1e93c71e7796b98d39c, TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c, null, TOraDesignUtilsAlias.MetaClass.Instance);
            // TOraQueueTable and TOraQueueAdmin get their own component editor classes but still
            // no form class.
            CRDesign.DARegisterComponentEditor(TOraQueueTable.__nac8dea239988359f43d59b83.__nb235c1e93c71e7796b98d39c, TOraQueueTableEditor.MetaClass.Instance, null, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TOraQueueAdmin.__n0fb06b6f1a34520d7239cf62.__nb235c1e93c71e7796b98d39c, TOraQueueAdminEditor.MetaClass.Instance, null, TOraDesignUtilsAlias.MetaClass.Instance);
            CRDesign.DARegisterComponentEditor(TOraTrace.__naed73787a5d98c133ac3f717.__nb235c1e93c71e7796b98d39c, TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c, null, TOraDesignUtilsAlias.MetaClass.Instance);
            // Menu items are added last, after every editor is in place, using the module instance
            // handle returned by WinUtils.HInstance().
            OdacMenu.Menu.AddItems(WinUtils.HInstance()); 
        }
        /// <summary>
        /// Undoes Initialization by unregistering whatever object Notificator holds at call time.
        /// </summary>
        public static void Finalization()
        {
            DesignIntf.UnregisterDesignNotification(Notificator);
        }

        /// <summary>
        /// Creates a new notification object and registers it; a second call would overwrite
        /// Notificator, so Finalization would then unregister only the most recent instance.
        /// </summary>
        public static void Initialization()
        {
            // The instance is stored before registration so that Finalization can later pass the
            // same reference back to the designer.
            Notificator = new TOraDesignNotification();
            DesignIntf.RegisterDesignNotification(Notificator);
        }

        /// <summary>
        /// Runs once per application domain, before the first access to any static member of
        /// OraDesign, so both Register and OraToolsAvailable trigger it.
        /// </summary>
        static OraDesign()
        {
            // Finalization is wrapped in a _FinalizeHandler delegate and handed to a routine of
            // the System unit before any setup happens.
            Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(new Borland.Delphi._FinalizeHandler(Finalization));
            // Initialization runs only after that hand-off, so by the time Notificator is
            // assigned, Finalization is already on record.
            OraDesign.Initialization();
        }
	}
}
