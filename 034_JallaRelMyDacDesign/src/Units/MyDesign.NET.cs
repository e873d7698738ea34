using System.Runtime.CompilerServices;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Vcl.Design.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.MyDac.Units;

namespace JallaRel.MyDac.Design.Units
{
  public sealed class MyDesign
  {
    internal static TMyDesignNotification Notificator = null;

    static MyDesign()
    {
      // The class constructor re-runs its own type first, then forces each referenced unit's
      // initialization in this listed order before finalization is hooked and the notification is
      // registered; moving a unit later can leave its registrations or globals unset when this
      // unit's code first touches them.
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Messages).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Graphics).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Controls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Forms).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Dialogs).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Registry).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.StdCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ExtCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyDacVcl).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Design.Units.DesignEditors).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Design.Units.DesignIntf).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Design.Units.FldLinks).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DBToolsClient).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyLoader).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.TypInfo).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DADesign).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyAccess).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyBuilderClient).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(MyMenu).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.WinSvc).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SvcMgr).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.WinUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DALoader).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyEmbConnection).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyServerControl).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyDump).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyBackup).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyScript).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(MyConnectionEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(MyCommandEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(MyQueryEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DATableEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(MyStoredProcEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(MyUpdateSQLEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DAScriptEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(MyDumpEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(MyServerControlEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(MyDesignUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(MyNamesEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DADump).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DADesignUtils).TypeHandle);
      // Finalization is queued with the runtime only after every dependency above has initialized,
      // so it is tied to this unit's lifetime rather than to a call to Register.
      Borland.Delphi.Units.System.AddFinalization(new Borland.Delphi._FinalizeHandler(Finalization));
      // The notification object and the global atom are created at type initialization, not in
      // Register, so they exist as soon as this class is touched even if the IDE never calls
      // Register.
      InitializeNotification();
    }

    public static void Register()
    {
      // Property editors are keyed by property type, component class and property name, so each
      // entry only affects that exact property on that class and its descendants.
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyEmbConnection.MetaTMyEmbConnection.Instance, "Params", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(string), TCustomMyConnectionOptions.MetaTCustomMyConnectionOptions.Instance, "Charset", TMyConnectionOptionsCharsetEditor.MetaTMyConnectionOptionsCharsetEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TCustomConnectDialog), TMyEmbConnection.MetaTMyEmbConnection.Instance, "ConnectDialog", TMyConnectDialogPropertyEditor.MetaTMyConnectDialogPropertyEditor.Instance);
      // Key, Cert and CACert all share TPemFileNameProperty, so a change to that editor reaches
      // all three SSL file settings at once.
      DesignIntf.RegisterPropertyEditor(typeof(string), TMyConnectionSSLOptions.MetaTMyConnectionSSLOptions.Instance, "Key", TPemFileNameProperty.MetaTPemFileNameProperty.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(string), TMyConnectionSSLOptions.MetaTMyConnectionSSLOptions.Instance, "Cert", TPemFileNameProperty.MetaTPemFileNameProperty.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(string), TMyConnectionSSLOptions.MetaTMyConnectionSSLOptions.Instance, "CACert", TPemFileNameProperty.MetaTPemFileNameProperty.Instance);
      // A null editor class hides the property from the Object Inspector; the same is done below
      // for TrimFixedChar, the loader's Debug flag, the column DataType and the stored procedure
      // SQL.
      DesignIntf.RegisterPropertyEditor(typeof(bool), TMyConnection.MetaTMyConnection.Instance, "Embedded", null);
      DesignIntf.RegisterPropertyEditor(typeof(string), TMyConnection.MetaTMyConnection.Instance, "Server", TMyServerNamePropertyEditor.MetaTMyServerNamePropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TCustomConnectDialog), TMyConnection.MetaTMyConnection.Instance, "ConnectDialog", TMyConnectDialogPropertyEditor.MetaTMyConnectDialogPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyQuery.MetaTMyQuery.Instance, "SQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyQuery.MetaTMyQuery.Instance, "SQLDelete", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyQuery.MetaTMyQuery.Instance, "SQLInsert", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyQuery.MetaTMyQuery.Instance, "SQLRefresh", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyQuery.MetaTMyQuery.Instance, "SQLUpdate", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(bool), TMyDataSetOptions.MetaTMyDataSetOptions.Instance, "TrimFixedChar", null);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyCommand.MetaTMyCommand.Instance, "SQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyScript.MetaTMyScript.Instance, "SQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(string), TMyLoader.MetaTMyLoader.Instance, "TableName", TMyLoaderTableNameEditor.MetaTMyLoaderTableNameEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(bool), TMyLoader.MetaTMyLoader.Instance, "Debug", null);
      DesignIntf.RegisterPropertyEditor(typeof(TDAColumnDataType), TMyColumn.MetaTMyColumn.Instance, "DataType", null);
      // Unlike TMyQuery, the stored procedure's SQL text gets no editor here while its SQLDelete,
      // SQLInsert, SQLRefresh and SQLUpdate still use TDAPropertyEditor.
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyStoredProc.MetaTMyStoredProc.Instance, "SQL", null);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyStoredProc.MetaTMyStoredProc.Instance, "SQLDelete", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyStoredProc.MetaTMyStoredProc.Instance, "SQLInsert", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyStoredProc.MetaTMyStoredProc.Instance, "SQLRefresh", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyStoredProc.MetaTMyStoredProc.Instance, "SQLUpdate", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyUpdateSQL.MetaTMyUpdateSQL.Instance, "InsertSQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyUpdateSQL.MetaTMyUpdateSQL.Instance, "ModifySQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyUpdateSQL.MetaTMyUpdateSQL.Instance, "DeleteSQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyUpdateSQL.MetaTMyUpdateSQL.Instance, "RefreshSQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(string), TMyServerControl.MetaTMyServerControl.Instance, "TableNames", TMyTableNamesEditor.MetaTMyTableNamesEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(string), TMyDump.MetaTMyDump.Instance, "TableNames", TMyTableNamesEditor.MetaTMyTableNamesEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(string), TMyDump.MetaTMyDump.Instance, "StoredProcNames", TMyStoredProcNamesEditor.MetaTMyStoredProcNamesEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(string), TMyBackup.MetaTMyBackup.Instance, "TableNames", TMyTableNamesEditor.MetaTMyTableNamesEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(string), TMyTableOptions.MetaTMyTableOptions.Instance, "HandlerIndex", TMyTableOptionsHandlerIndexEditor.MetaTMyTableOptionsHandlerIndexEditor.Instance);
      // DARegisterComponentEditor pairs each component class with its editor, its editor form and
      // the shared design utilities alias; registering on TCustomMyConnection lets descendants of
      // that class reach the same editor.
      DADesign.DARegisterComponentEditor(TCustomMyConnection.MetaTCustomMyConnection.Instance,
        TMyConnectionEditor.MetaTMyConnectionEditor.Instance,
        TMyConnectionEditorForm.MetaTMyConnectionEditorForm.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(TMyCommand.MetaTMyCommand.Instance,
        TMyCommandEditor.MetaTMyCommandEditor.Instance,
        TMyCommandEditorForm.MetaTMyCommandEditorForm.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(TMyQuery.MetaTMyQuery.Instance,
        TMyQueryEditor.MetaTMyQueryEditor.Instance,
        TMyQueryEditorForm.MetaTMyQueryEditorForm.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(TMyTable.MetaTMyTable.Instance,
        TMyTableEditor.MetaTMyTableEditor.Instance,
        TDATableEditorForm.MetaTDATableEditorForm.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(TMyStoredProc.MetaTMyStoredProc.Instance,
        TMyStoredProcEditor.MetaTMyStoredProcEditor.Instance,
        TMyStoredProcEditorForm.MetaTMyStoredProcEditorForm.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(TMyUpdateSQL.MetaTMyUpdateSQL.Instance,
        TMyUpdateSQLEditor.MetaTMyUpdateSQLEditor.Instance,
        TMyUpdateSQLEditorForm.MetaTMyUpdateSQLEditorForm.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(TMyScript.MetaTMyScript.Instance,
        TMyScriptEditor.MetaTMyScriptEditor.Instance,
        TDAScriptEditorForm.MetaTDAScriptEditorForm.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(TMyServerControl.MetaTMyServerControl.Instance,
        TMyServerControlEditor.MetaTMyServerControlEditor.Instance,
        TMyServerControlEditorForm.MetaTMyServerControlEditorForm.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      // The backup editor is registered with a null form class, unlike the other DA registrations
      // here.
      DADesign.DARegisterComponentEditor(TMyBackup.MetaTMyBackup.Instance,
        TMyBackupEditor.MetaTMyBackupEditor.Instance,
        null,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      // The loader and builder go through the plain IDE registration, so they get no editor form
      // or design utilities alias.
      DesignIntf.RegisterComponentEditor(TMyLoader.MetaTMyLoader.Instance, TMyLoaderEditor.MetaTMyLoaderEditor.Instance);
      DesignIntf.RegisterComponentEditor(TMyBuilder.MetaTMyBuilder.Instance, TMyBuilderEditor.MetaTMyBuilderEditor.Instance);
      DADesign.DARegisterComponentEditor(TMyDump.MetaTMyDump.Instance,
        TMyDumpEditor.MetaTMyDumpEditor.Instance,
        TMyDumpEditorForm.MetaTMyDumpEditorForm.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      // The data source reuses the common TCRDataSourceEditor rather than a MySQL-specific one.
      DesignIntf.RegisterComponentEditor(TMyDataSource.MetaTMyDataSource.Instance, TCRDataSourceEditor.MetaTCRDataSourceEditor.Instance);
      // Menu items are added last, after all editors are registered, using this module's instance
      // handle.
      MyMenu.Menu.AddItems(WinUtils.HInstance());
    }

    public static void Finalization()
    {
      // The atom is looked up by the same string that InitializeNotification added; the two
      // literals must stay identical or the find returns zero and the added atom is left in the
      // global table.
      Windows.GlobalDeleteAtom(Windows.GlobalFindAtom("6F6E8410-3681-42AA-B6C1-1FF9606C385D"));
      // Unregisters the same instance stored in Notificator; if InitializeNotification never ran,
      // the value passed here is still null.
      Borland.Vcl.Design.Units.DesignIntf.UnregisterDesignNotification(Notificator);
    }

    /// <summary>
    /// Stores the notification object in the static field so Finalization can unregister the same
    /// instance, then adds a global atom that marks this package as loaded.
    /// </summary>
    public static void InitializeNotification()
    {
      // Calling this again would replace Notificator and register a second notifier and a second
      // atom reference, while Finalization removes only the one held in the field.
      Notificator = new TMyDesignNotification();
      DesignIntf.RegisterDesignNotification(Notificator);
      // GlobalAddAtom counts references, and Finalization deletes the atom only once, so each add
      // here must be matched by exactly one delete there.
      Windows.GlobalAddAtom("6F6E8410-3681-42AA-B6C1-1FF9606C385D");
    }
  }
}
