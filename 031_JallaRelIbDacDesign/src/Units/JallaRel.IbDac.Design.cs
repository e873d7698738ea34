/*
 * Registers the IBC design-time editors with the IDE and manages the state that lives for as long
 * as the unit is loaded. The static constructor queues Finalization with the Delphi runtime and
 * then runs Initialization. Initialization creates a design notification object, keeps it in the
 * shared Notificator field, registers it with the designer and adds a global atom. Finalization
 * undoes both steps using that same field and the same atom string, so it depends on
 * Initialization having run first. Register maps component properties to property editors and
 * components to component editors, and adds the IBC menu items.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Delphi.Types;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.IbDac;
using JallaRel.IbDac.Design.Units;
using JallaRel.IbDac.Units;


namespace JallaRel.IbDac.Design.Units {

  /// <summary>
  /// Unit JallaRel.IbDac.Design 
  /// </summary>
  public sealed class IBCDesign {

    /// <summary>
    /// Runs once, before any static member of the class is first used. The finalize handler is
    /// added before Initialization runs, so the teardown is already queued with the runtime when
    /// the setup happens.
    /// </summary>
    static IBCDesign()
    {
      Borland.Delphi.Units.System.AddFinalizeHandler(new Borland.Delphi._FinalizeHandler(Finalization));
      Initialization();
    }

    /// <summary>
    /// Each RegisterPropertyEditor call takes four arguments: the property's type, the component
    /// class type id, the property name and the editor class type id. The property name must match
    /// the published property exactly, or the editor never applies.
    /// </summary>
    public static void Register()
    {
      // The string Charset on the connection options gets its own editor, while the other string
      // properties below use different editors.
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(string), TIBCConnectionOptions.@_TIBCConnectionOptions_TypeId, "Charset", TIBCConnectionOptionsCharsetProperty.@_TIBCConnectionOptionsCharsetProperty_TypeId);
      // Every TStrings property in this group (Params, the SQL variants, the UpdateSQL statements
      // and the alerter Events) shares the general TDAPropertyEditor.
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCConnection.@_TIBCConnection_TypeId, "Params", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(string), TIBCConnection.@_TIBCConnection_TypeId, "Database", TIBFileNameProperty.@_TIBFileNameProperty_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCTransaction.@_TIBCTransaction_TypeId, "Params", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCQuery.@_TIBCQuery_TypeId, "SQL", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCQuery.@_TIBCQuery_TypeId, "SQLDelete", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCQuery.@_TIBCQuery_TypeId, "SQLInsert", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCQuery.@_TIBCQuery_TypeId, "SQLLock", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCQuery.@_TIBCQuery_TypeId, "SQLRefresh", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCQuery.@_TIBCQuery_TypeId, "SQLUpdate", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCSQL.@_TIBCSQL_TypeId, "SQL", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCScript.@_TIBCScript_TypeId, "SQL", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCStoredProc.@_TIBCStoredProc_TypeId, "SQLDelete", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCStoredProc.@_TIBCStoredProc_TypeId, "SQLInsert", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCStoredProc.@_TIBCStoredProc_TypeId, "SQLRefresh", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCStoredProc.@_TIBCStoredProc_TypeId, "SQLUpdate", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCStoredProc.@_TIBCStoredProc_TypeId, "SQLLock", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCUpdateSQL.@_TIBCUpdateSQL_TypeId, "InsertSQL", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCUpdateSQL.@_TIBCUpdateSQL_TypeId, "ModifySQL", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCUpdateSQL.@_TIBCUpdateSQL_TypeId, "DeleteSQL", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCUpdateSQL.@_TIBCUpdateSQL_TypeId, "RefreshSQL", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      // A Transaction property is registered separately for each component that has one, and for
      // the connection's DefaultTransaction. A new component with a transaction property needs its
      // own line here to get TIBCTransactionProperty.
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(TIBCTransaction), TIBCQuery.@_TIBCQuery_TypeId, "Transaction", TIBCTransactionProperty.@_TIBCTransactionProperty_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(TIBCTransaction), TIBCSQL.@_TIBCSQL_TypeId, "Transaction", TIBCTransactionProperty.@_TIBCTransactionProperty_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(TIBCTransaction), TIBCTable.@_TIBCTable_TypeId, "Transaction", TIBCTransactionProperty.@_TIBCTransactionProperty_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(TIBCTransaction), TIBCStoredProc.@_TIBCStoredProc_TypeId, "Transaction", TIBCTransactionProperty.@_TIBCTransactionProperty_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(TIBCTransaction), TIBCScript.@_TIBCScript_TypeId, "Transaction", TIBCTransactionProperty.@_TIBCTransactionProperty_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(TIBCTransaction), TIBCConnection.@_TIBCConnection_TypeId, "DefaultTransaction", TIBCTransactionProperty.@_TIBCTransactionProperty_TypeId);
      // KeyGenerator is registered once, on the custom dataset type, rather than separately on
      // each concrete dataset type.
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(string), TCustomIBCDataSet.@_TCustomIBCDataSet_TypeId, "KeyGenerator", TIBCKeyGeneratorProperty.@_TIBCKeyGeneratorProperty_TypeId);
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(Borland.Vcl.TStrings), TIBCAlerter.@_TIBCAlerter_TypeId, "Events", TDAPropertyEditor.@_TDAPropertyEditor_TypeId);
      // In Delphi, passing a null editor class for a property hides that property in the Object
      // Inspector, so ConnectPrompt is not shown for connections.
      Borland.Vcl.Design.Units.DesignIntf.RegisterPropertyEditor(typeof(bool), TIBCConnection.@_TIBCConnection_TypeId, "ConnectPrompt", null);
      // DARegisterComponentEditor takes four arguments: the component type, its component editor,
      // the editor form and a design-utilities type. Every registration here passes
      // TIBCDesignUtils as the last argument.
      DADesign.DARegisterComponentEditor(TIBCConnection.@_TIBCConnection_TypeId, TIBCConnectionEditor.@_TIBCConnectionEditor_TypeId, TIBCConnectionEditorForm.@_TIBCConnectionEditorForm_TypeId, TIBCDesignUtils.@_TIBCDesignUtils_TypeId);
      DADesign.DARegisterComponentEditor(TIBCTransaction.@_TIBCTransaction_TypeId, TIBCTransactionEditor.@_TIBCTransactionEditor_TypeId, TIBCTransactionEditorForm.@_TIBCTransactionEditorForm_TypeId, TIBCDesignUtils.@_TIBCDesignUtils_TypeId);
      DADesign.DARegisterComponentEditor(TIBCSQL.@_TIBCSQL_TypeId, TIBCSQLEditor.@_TIBCSQLEditor_TypeId, TIBCSQLEditorForm.@_TIBCSQLEditorForm_TypeId, TIBCDesignUtils.@_TIBCDesignUtils_TypeId);
      DADesign.DARegisterComponentEditor(TIBCQuery.@_TIBCQuery_TypeId, TIBCQueryEditor.@_TIBCQueryEditor_TypeId, TIBCQueryEditorForm.@_TIBCQueryEditorForm_TypeId, TIBCDesignUtils.@_TIBCDesignUtils_TypeId);
      DADesign.DARegisterComponentEditor(TIBCTable.@_TIBCTable_TypeId, TIBCTableEditor.@_TIBCTableEditor_TypeId, TIBCTableEditorForm.@_TIBCTableEditorForm_TypeId, TIBCDesignUtils.@_TIBCDesignUtils_TypeId);
      DADesign.DARegisterComponentEditor(TIBCStoredProc.@_TIBCStoredProc_TypeId, TIBCStoredProcEditor.@_TIBCStoredProcEditor_TypeId, TIBCStoredProcEditorForm.@_TIBCStoredProcEditorForm_TypeId, TIBCDesignUtils.@_TIBCDesignUtils_TypeId);
      DADesign.DARegisterComponentEditor(TIBCUpdateSQL.@_TIBCUpdateSQL_TypeId, TIBCUpdateSQLEditor.@_TIBCUpdateSQLEditor_TypeId, TIBCUpdateSQLEditorForm.@_TIBCUpdateSQLEditorForm_TypeId, TIBCDesignUtils.@_TIBCDesignUtils_TypeId);
      // The script component uses the shared TDAScriptEditorForm rather than an IBC-specific form,
      // while its editor class is still IBC-specific.
      DADesign.DARegisterComponentEditor(TIBCScript.@_TIBCScript_TypeId, TIBCScriptEditor.@_TIBCScriptEditor_TypeId, TDAScriptEditorForm.@_TDAScriptEditorForm_TypeId, TIBCDesignUtils.@_TIBCDesignUtils_TypeId);
      DADesign.DARegisterComponentEditor(TIBCAlerter.@_TIBCAlerter_TypeId, TIBCAlerterEditor.@_TIBCAlerterEditor_TypeId, TIBCAlerterEditorForm.@_TIBCAlerterEditorForm_TypeId, TIBCDesignUtils.@_TIBCDesignUtils_TypeId);
      // Adds the IBC menu items, passing the module instance handle, between the component editor
      // registrations.
      IBCMenu.Menu.AddItems(Borland.Vcl.Units.WinUtils.HInstance());
      // The data source gets the TCRDataSourceEditor with a null editor form, unlike the other
      // components, which each pass a form type.
      DADesign.DARegisterComponentEditor(TIBCDataSource.@_TIBCDataSource_TypeId, TCRDataSourceEditor.@_TCRDataSourceEditor_TypeId, null, TIBCDesignUtils.@_TIBCDesignUtils_TypeId);
    }

    /// <summary>
    /// Reverses Initialization. It looks up the atom by the same literal that Initialization adds,
    /// and it unregisters the exact notification instance held in Notificator.
    /// </summary>
    public static void Finalization()
    {
      // Windows global atoms are reference counted, so this delete balances the single
      // GlobalAddAtom call in Initialization. The two string literals must stay identical, or the
      // atom will not be found and removed.
      Borland.Vcl.Units.Windows.GlobalDeleteAtom(Borland.Vcl.Units.Windows.GlobalFindAtom("5CF7FF54-AC1C-4808-AAEF-C85949ABC8AD"));
      Borland.Vcl.Design.Units.DesignIntf.UnregisterDesignNotification(Notificator);
    }

    /// <summary>
    /// Called from the static constructor. It creates the per-load state that Finalization later
    /// releases.
    /// </summary>
    public static void Initialization()
    {
      // The instance is kept in a static field because unregistering needs the same object that
      // was registered.
      Notificator = new TIBCDesignNotification();
      Borland.Vcl.Design.Units.DesignIntf.RegisterDesignNotification(Notificator);
      // Adds a system-wide global atom keyed by a fixed string. The atom stays in place until
      // Finalization deletes it.
      Borland.Vcl.Units.Windows.GlobalAddAtom("5CF7FF54-AC1C-4808-AAEF-C85949ABC8AD");
    }

    /// <summary>
    /// Shared between Initialization, which sets it, and Finalization, which unregisters it. It
    /// stays null until the static constructor has run.
    /// </summary>
    internal static TIBCDesignNotification Notificator;

    /// <summary>
    /// Declares one private field for each of the 17 design-time types listed below, including the
    /// property editors, component editors, the connection list and the notification type. No code
    /// in this class reads or writes these fields.
    /// </summary>
    private sealed class ___INIT_INSTANCE {
      // type definitions
      private TIBFileNameProperty TIBFileNameProperty;
      /// <summary>
      /// The client library property editor is declared here but is not passed to any
      /// RegisterPropertyEditor call in Register.
      /// </summary>
      private TIBCClientLibraryProperty TIBCClientLibraryProperty;
      private TIBCConnectionOptionsCharsetProperty TIBCConnectionOptionsCharsetProperty;
      private TIBCTransactionProperty TIBCTransactionProperty;
      private TIBCKeyGeneratorProperty TIBCKeyGeneratorProperty;
      private TIBCConnectionEditor TIBCConnectionEditor;
      private TIBCTransactionEditor TIBCTransactionEditor;
      private TIBCSQLEditor TIBCSQLEditor;
      /// <summary>
      /// The dataset editor is declared here, but Register passes the more specific query, table
      /// and stored procedure editors instead.
      /// </summary>
      private TIBCDataSetEditor TIBCDataSetEditor;
      private TIBCQueryEditor TIBCQueryEditor;
      private TIBCTableEditor TIBCTableEditor;
      private TIBCStoredProcEditor TIBCStoredProcEditor;
      private TIBCUpdateSQLEditor TIBCUpdateSQLEditor;
      private TIBCScriptEditor TIBCScriptEditor;
      private TIBCAlerterEditor TIBCAlerterEditor;
      /// <summary>
      /// The connection list type appears only as a field here and is not referenced by Register,
      /// Initialization or Finalization.
      /// </summary>
      private TIBCConnectionList TIBCConnectionList;
      /// <summary>
      /// The notification type declared here is the one that Initialization instantiates and stores
      /// in Notificator.
      /// </summary>
      private TIBCDesignNotification TIBCDesignNotification;
    }
  }

}
