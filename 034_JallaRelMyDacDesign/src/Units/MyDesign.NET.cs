/*
 * Registers the design-time editors for the My* connection, query, table, stored procedure, update
 * SQL, script, loader, dump, backup, server-control and data-source components. The static
 * constructor first forces the class constructors of every unit these editors depend on. It then
 * queues Finalization to run at unit shutdown and calls InitializeNotification, which stores a
 * design notification object in Notificator and adds a global atom. Register binds property
 * editors and component editors to component classes and adds menu items. Finalization undoes what
 * InitializeNotification set up.
 */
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
    /// <summary>
    /// Single design notification object shared by InitializeNotification, which creates and
    /// registers it, and Finalization, which unregisters the same instance; it stays null until the
    /// static constructor has run InitializeNotification.
    /// </summary>
    internal static TMyDesignNotification Notificator = null;

    /// <summary>
    /// Runs once, on first use of MyDesign, so every dependency below is initialized before
    /// Register, Finalization or InitializeNotification can execute.
    /// </summary>
    static MyDesign()
    {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
      // Each RunClassConstructor call runs that type's static constructor now if it has not run
      // yet, so the unit's initialization happens before this type depends on it; calls for types
      // already initialized do nothing.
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
      // Finalization is queued before InitializeNotification runs, so the shutdown step that
      // unregisters Notificator and deletes the atom is in place by the time both exist.
      Borland.Delphi.Units.System.AddFinalization(new Borland.Delphi._FinalizeHandler(Finalization));
      InitializeNotification();
    }

    /// <summary>
    /// Each RegisterPropertyEditor call takes a property type, a component class and a property
    /// name, and binds the given editor class to the property that matches all three on that class
    /// and its descendants. A null editor class hides that property in the Object Inspector, as for
    /// Embedded, TrimFixedChar, Debug, the column DataType and the stored procedure's SQL.
    /// Registrations then continue with the component editors and finally the menu items.
    /// </summary>
    public static void Register()
    {
      // The embedded connection's Params list and the SQL lists of queries, commands, scripts,
      // stored procedures and update-SQL objects all share one generic editor class,
      // TDAPropertyEditor.
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMyEmbConnection.MetaTMyEmbConnection.Instance, "Params", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TCustomMyConnectionOptions), "Charset", typeof(TMyConnectionOptionsCharsetEditor));
      DesignIntf.RegisterPropertyEditor(typeof(TCustomConnectDialog), TMyEmbConnection.MetaTMyEmbConnection.Instance, "ConnectDialog", typeof(TMyConnectDialogPropertyEditor));
      // Key, Cert and CACert are plain string properties of the SSL options, and all three get the
      // same file-name editor.
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TMyConnectionSSLOptions), "Key", typeof(TPemFileNameProperty));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TMyConnectionSSLOptions), "Cert", typeof(TPemFileNameProperty));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TMyConnectionSSLOptions), "CACert", typeof(TPemFileNameProperty));
      DesignIntf.RegisterPropertyEditor(typeof(bool), typeof(TMyConnection), "Embedded", null);
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TMyConnection), "Server", typeof(TMyServerNamePropertyEditor));
      DesignIntf.RegisterPropertyEditor(typeof(TCustomConnectDialog), typeof(TMyConnection), "ConnectDialog", typeof(TMyConnectDialogPropertyEditor));
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyQuery), "SQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyQuery), "SQLDelete", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyQuery), "SQLInsert", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyQuery), "SQLRefresh", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyQuery), "SQLUpdate", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(bool), typeof(TMyDataSetOptions), "TrimFixedChar", null);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyCommand), "SQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyScript), "SQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TMyLoader), "TableName", typeof(TMyLoaderTableNameEditor));
      DesignIntf.RegisterPropertyEditor(typeof(bool), typeof(TMyLoader), "Debug", null);
      DesignIntf.RegisterPropertyEditor(typeof(TDAColumnDataType), typeof(TMyColumn), "DataType", null);
      // For stored procedures only SQL is hidden; the SQLDelete, SQLInsert, SQLRefresh and
      // SQLUpdate lists that follow still get the generic editor.
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyStoredProc), "SQL", null);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyStoredProc), "SQLDelete", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyStoredProc), "SQLInsert", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyStoredProc), "SQLRefresh", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyStoredProc), "SQLUpdate", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyUpdateSQL), "InsertSQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyUpdateSQL), "ModifySQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyUpdateSQL), "DeleteSQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      DesignIntf.RegisterPropertyEditor(typeof(TStrings), typeof(TMyUpdateSQL), "RefreshSQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
      // One table-names editor class serves the TableNames string property on the server control,
      // dump and backup components.
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TMyServerControl), "TableNames", typeof(TMyTableNamesEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TMyDump), "TableNames", typeof(TMyTableNamesEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TMyDump), "StoredProcNames", typeof(TMyStoredProcNamesEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TMyBackup), "TableNames", typeof(TMyTableNamesEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TMyTableOptions), "HandlerIndex", typeof(TMyTableOptionsHandlerIndexEditor));
      // DARegisterComponentEditor takes the component class, its editor class, the form class the
      // editor opens, and the shared design-utils class. Every call in this method passes
      // TMyDesignUtilsAlias as that last argument.
      DADesign.DARegisterComponentEditor(typeof(TCustomMyConnection),
        typeof(TMyConnectionEditor),
        TMyConnectionEditorForm.__Class.__instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(typeof(TMyCommand),
        typeof(TMyCommandEditor),
        TMyCommandEditorForm.__Class.__instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(typeof(TMyQuery),
        typeof(TMyQueryEditor),
        TMyQueryEditorForm.Meta.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      // Tables and scripts reuse the generic table-editor and script-editor form classes instead
      // of My*-specific forms.
      DADesign.DARegisterComponentEditor(typeof(TMyTable),
        typeof(TMyTableEditor),
        TDATableEditorForm.MetaTDATableEditorForm.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(typeof(TMyStoredProc),
        typeof(TMyStoredProcEditor),
        TMyStoredProcEditorForm.Meta.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(typeof(TMyUpdateSQL),
        typeof(TMyUpdateSQLEditor),
        TMyUpdateSQLEditorForm.Meta.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(typeof(TMyScript),
        typeof(TMyScriptEditor),
        TDAScriptEditorForm.MetaTDAScriptEditorForm.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      DADesign.DARegisterComponentEditor(typeof(TMyServerControl),
        typeof(TMyServerControlEditor),
        TMyServerControlEditorForm.Meta.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      // The backup component is registered without a form class, so only its editor class and the
      // design-utils class are supplied.
      DADesign.DARegisterComponentEditor(typeof(TMyBackup),
        typeof(TMyBackupEditor),
        null,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      // The loader and builder use the plain RegisterComponentEditor, which takes no form class or
      // design-utils class.
      DesignIntf.RegisterComponentEditor(typeof(TMyLoader), typeof(TMyLoaderEditor));
      DesignIntf.RegisterComponentEditor(typeof(TMyBuilder), typeof(TMyBuilderEditor));
      DADesign.DARegisterComponentEditor(typeof(TMyDump),
        typeof(TMyDumpEditor),
        TMyDumpEditorForm.Meta.Instance,
        TMyDesignUtilsAlias.MetaTMyDesignUtilsAlias.Instance);
      // The data source gets the shared TCRDataSourceEditor class reference in place of a
      // My*-specific editor.
      DesignIntf.RegisterComponentEditor(typeof(TMyDataSource), TCRDataSourceEditor.MetaTCRDataSourceEditor.Instance);
      // Passes the module instance handle returned by WinUtils.HInstance() to the menu's AddItems
      // call, as the last step of Register.
      MyMenu.Menu.AddItems(WinUtils.HInstance());
    }

    /// <summary>
    /// Reverses InitializeNotification. GlobalFindAtom looks up the same fixed string that was
    /// added there, and GlobalDeleteAtom lowers that atom's reference count, so the entry leaves
    /// the system-wide atom table when no other holder remains. It then unregisters the instance
    /// held in Notificator.
    /// </summary>
    public static void Finalization()
    {
      // The lookup string must match the one in InitializeNotification character for character, or
      // the lookup fails and this module's reference to the atom is not removed.
      Windows.GlobalDeleteAtom(Windows.GlobalFindAtom("6F6E8410-3681-42AA-B6C1-1FF9606C385D"));
      Borland.Vcl.Design.Units.DesignIntf.UnregisterDesignNotification(Notificator);
    }

    /// <summary>
    /// Creates the notification object, keeps it in Notificator so Finalization can unregister that
    /// exact instance, and registers it with the designer. It then adds the fixed string to the
    /// global atom table, which makes the string findable by name through GlobalFindAtom while this
    /// unit is loaded.
    /// </summary>
    public static void InitializeNotification()
    {
      Notificator = new TMyDesignNotification();
      DesignIntf.RegisterDesignNotification(Notificator);
      // GlobalAddAtom raises the reference count if the string is already in the table, which is
      // why Finalization deletes it only once for this module's own add.
      Windows.GlobalAddAtom("6F6E8410-3681-42AA-B6C1-1FF9606C385D");
    }
  }
}
