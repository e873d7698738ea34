/*
 * Design-time editors for the My* data-access components. Each class fills its context menu in
 * InitVerbs, pairing captions with editor form classes, its own handler methods or DB tools verbs.
 * Most editors call base.InitVerbs first; the query, table and stored-procedure editors add their
 * own verbs before it. The server-control editor builds part of its menu at run time from the
 * services the connection reports, keeping them in FServiceNames between GetVerbCount, GetVerb and
 * ExecuteVerb. Every static constructor forces the MyDesign unit class to initialize first.
 */
namespace JallaRel.MyDac.Design {
  using System;
  using System.ComponentModel;
  using System.Runtime.CompilerServices;
  using Borland.Delphi;
  using Borland.Vcl;
  using Borland.Vcl.Units;
  using JallaRel.Dac;
  using JallaRel.Dac.Design;
  using JallaRel.Dac.Design.Units;
  using JallaRel.MyDac.Design.Units;
  using JallaRel.MyDac.Units;
  using Borland.Vcl.Design;
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyConnectionEditor
    : TDAConnectionEditor {
    
    /// <summary>
    /// Base verbs are added first. The editor form class is passed together with
    /// TMyDesignUtilsAlias.f.bo, as every form-based verb in this file does.
    /// </summary>
    protected internal override void InitVerbs() {
      base.InitVerbs();
      this.AddVerb("Connection Editor...", TMyConnectionEditorForm.__Class.__instance, TMyDesignUtilsAlias.f.bo);
      // Converting replaces the component through the designer, so without one no convert verb is
      // offered; the caption names the class the component would become.
      if (this.Designer != null) {
        string s;
        if (this.Component is TMyConnection) {
          s = "Convert to TMyEmbConnection";
        }
        else {
          s = "Convert to TMyConnection";
        }
        this.AddVerb(s, (TVerbMethod)this.Convert);
      }
      // Connections get only the find-in-database-explorer DB tools verb.
      this.AddDBToolsVerbs(TDBToolsVerbs.dbtFindInDatabaseExplorer);
    }
    
    /// <summary>
    /// Switches the component between TMyConnection and the TMyEmbConnection class reference via
    /// DADesign.ConvertToClass; like InitVerbs, it does nothing when there is no designer.
    /// </summary>
    protected internal void Convert() {
      if (this.Designer != null) {
        if (this.Component is TMyConnection) {
          DADesign.ConvertToClass(this.Designer, this.Component, TMyEmbConnection.__n30262dc188cc74442709943d.__nb235c1e93c71e7796b98d39c);
        }
        else {
          DADesign.ConvertToClass(this.Designer, this.Component, typeof(TMyConnection));
        }
      }
    }
    
    /// <summary>
    /// Forces the MyDesign unit's static initialization before this editor is used; every editor
    /// class below repeats this.
    /// </summary>
    static TMyConnectionEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
    
    public TMyConnectionEditor(Component AComponent, IDesigner ADesigner)
      : base(AComponent, ADesigner) {
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public class TMyCommandEditor
    : TDASQLEditor {
    
    protected internal override void InitVerbs() {
      base.InitVerbs();
      // The command editor form follows the inherited SQL-editor verbs, and then the edit and
      // execute SQL tools are added.
      this.AddVerb("MyCommand E&ditor...", TMyCommandEditorForm.__Class.__instance, TMyDesignUtilsAlias.f.bo);
      this.AddDBToolsVerbs(TDBToolsVerbs.dbtEditSql | TDBToolsVerbs.dbtExecuteSql);
    }
    
    static TMyCommandEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
    
    public TMyCommandEditor(Component AComponent, IDesigner ADesigner)
      : base(AComponent, ADesigner) {
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public class TMyDataSetEditor
    : TDADataSetEditor {
    
    static TMyDataSetEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
    
    public TMyDataSetEditor(Component AComponent, IDesigner ADesigner)
      : base(AComponent, ADesigner) {
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public class TMyQueryEditor
    : TMyDataSetEditor {
    
    /// <summary>
    /// Unlike the connection and command editors, this adds its own fields, query, data and
    /// SQLBuilder verbs before calling base.InitVerbs.
    /// </summary>
    protected internal override void InitVerbs() {
      this.AddVerb("Fields &Editor...", this.ShowFieldsEditor);
      this.AddVerb("MyQuery E&ditor...", TMyQueryEditorForm.Meta.Instance, TMyDesignUtilsAlias.f.bo);
      this.AddVerb("Data Editor...", this.ShowDataEditor);
      this.AddVerb("SQLBuilder...", ShowMyBuilder);
      this.AddDBToolsVerbs(TDBToolsVerbs.dbtEditSql | TDBToolsVerbs.dbtQueryBuilder | TDBToolsVerbs.dbtExecuteSql | TDBToolsVerbs.dbtDesignQuery);
      base.InitVerbs();
    }
    
    /// <summary>
    /// Opens the SQLBuilder for the dataset and marks the form modified only when the builder
    /// returns true and a designer exists.
    /// </summary>
    public void ShowMyBuilder() {
      // Reports an assertion failure with the source unit and line if the component is not a
      // TCustomMyDataSet; the as-cast further down would then give null.
      if (!(this.Component is TCustomMyDataSet)) {
        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesign.pas", 594);
      }
      // The builder is shown only when NeedToCheckMyBuilder reads ncNo after these two calls; any
      // other value skips it without a message.
      TMyDesignUtilsAlias.CheckForMyBuilder(TMyDesignUtilsAlias.f.bo, true);
      MyBuilderClient.MyBuilderAvailable();
      // The && chain calls ShowMyBuilder only after the ncNo check, and Designer.Modified runs
      // only if that call returned true.
      if ((MyBuilderClient.NeedToCheckMyBuilder == TNeedToCheckMyBuilder.ncNo) && MyBuilderClient.ShowMyBuilder(this.Component as TCustomMyDataSet) && (this.Designer != null)) {
        this.Designer.Modified();
      }
    }
    
    static TMyQueryEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
    
    public TMyQueryEditor(Component AComponent, IDesigner ADesigner)
      : base(AComponent, ADesigner) {
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public class TMyTableEditor
    : TMyDataSetEditor {
    
    protected internal override void InitVerbs() {
      this.AddVerb("Fields &Editor...", this.ShowFieldsEditor);
      // The table editor uses the shared TDATableEditorForm class reference; its DB tools verbs
      // cover finding the table and editing its database object.
      this.AddVerb("MyTable E&ditor...", JallaRel.Dac.Design.TDATableEditorForm.__n8c65062d1fca1ddca4927de2.__nb235c1e93c71e7796b98d39c, TMyDesignUtilsAlias.f.bo);
      this.AddVerb("Data Editor...", this.ShowDataEditor);
      this.AddDBToolsVerbs(TDBToolsVerbs.dbtFindInDatabaseExplorer | TDBToolsVerbs.dbtEditDatabaseObject);
      base.InitVerbs();
    }
    
    static TMyTableEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
    
    public TMyTableEditor(Component AComponent, IDesigner ADesigner)
      : base(AComponent, ADesigner) {
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public class TMyStoredProcEditor
    : TMyDataSetEditor {
    
    protected internal override void InitVerbs() {
      this.AddVerb("Fields &Editor...", this.ShowFieldsEditor);
      this.AddVerb("MyStoredProc E&ditor...", TMyStoredProcEditorForm.Meta.Instance, TMyDesignUtilsAlias.f.bo);
      this.AddVerb("Data Editor...", this.ShowDataEditor);
      // Compile and compile-with-debug verbs are added only when DB tools are available and report
      // a service version above the fixed threshold, otherwise just find and execute; the && keeps
      // GetDBToolsServiceVersion from being called when the tools are absent.
      if (JallaRel.Dac.Design.TDADesignUtilsAlias.DBToolsAvailable(this.DADesignUtilsClass) && (this.DADesignUtilsClass.GetDBToolsServiceVersion() > 562949955715072L)) {
        this.AddDBToolsVerbs(TDBToolsVerbs.dbtFindInDatabaseExplorer | TDBToolsVerbs.dbtExecuteSql | TDBToolsVerbs.dbtCompile | TDBToolsVerbs.dbtCompileDebug);
      }
      else {
        this.AddDBToolsVerbs(TDBToolsVerbs.dbtFindInDatabaseExplorer | TDBToolsVerbs.dbtExecuteSql);
      }
      base.InitVerbs();
    }
    
    static TMyStoredProcEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
    
    public TMyStoredProcEditor(Component AComponent, IDesigner ADesigner)
      : base(AComponent, ADesigner) {
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public class TMyUpdateSQLEditor
    : TDAUpdateSQLEditor {
    
    protected internal override void InitVerbs() {
      base.InitVerbs();
      this.AddVerb("MyUpdateSQL E&ditor...", TMyUpdateSQLEditorForm.Meta.Instance, TMyDesignUtilsAlias.f.bo);
    }
    
    static TMyUpdateSQLEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
    
    public TMyUpdateSQLEditor(Component AComponent, IDesigner ADesigner)
      : base(AComponent, ADesigner) {
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public class TMyServerControlEditor
    : TDAComponentEditor, IDisposable {
    
    /// <summary>
    /// Service names filled by GetVerbCount, each with its TCRServiceStatus stored as the item's
    /// object; GetVerb and ExecuteVerb read entry Index - 1, so they rely on the list from the
    /// latest GetVerbCount.
    /// </summary>
    protected internal TStringList FServiceNames;
    /// <summary>
    /// Makes Dispose free the list only once; later calls do nothing.
    /// </summary>
    protected internal bool Disposed_;
    
    protected internal override void InitVerbs() {
      base.InitVerbs();
      this.AddVerb("MyServerControl E&ditor...", TMyServerControlEditorForm.Meta.Instance, TMyDesignUtilsAlias.f.bo);
    }
    
    public TMyServerControlEditor(Component Component, IDesigner aDesigner)
      : base(Component, aDesigner) {
      this.FServiceNames = new TStringList();
    }
    
    public virtual void Dispose() {
      if (!this.Disposed_) {
        this.FServiceNames.Free();
        this.Disposed_ = true;
      }
    }
    
    /// <summary>
    /// Counts the fixed editor verb plus one verb per service that is running or stopped,
    /// refreshing FServiceNames on each call.
    /// </summary>
    public override int GetVerbCount() {
      TCRServiceStatus Status;
      int result;
      int I;
      result = 1;
      // Without a connection the list is not refreshed and only the editor verb is counted.
      if ((this.Component as TMyServerControl).Connection != null) {
        // Any exception from GetServiceNames or the filtering is swallowed before the count is
        // added, leaving result at 1 so the menu still shows the editor verb.
        try {
          (this.Component as TMyServerControl).GetServiceNames(this.FServiceNames);
          // Walks from the end so Delete does not shift items not yet checked. For example,
          // services that are running, stopped and in some other state leave two entries and a
          // count of 3.
          for (I = this.FServiceNames.Count - 1; I >= 0; --I) {
            Status = ((TCRServiceStatus)(int)this.FServiceNames.get_Objects(I));
            if ((Status != TCRServiceStatus.ssRunning) && (Status != TCRServiceStatus.ssStopped)) {
              this.FServiceNames.Delete(I);
            }
          }
          result += this.FServiceNames.Count;
        }
        catch (Exception) {
        }
      }
      return result;
    }
    
    public override string GetVerb(int Index) {
      TCRServiceStatus Status;
      string result;
      string S;
      // Index 0 is the inherited editor verb; higher indexes map to FServiceNames entry Index - 1.
      if (Index == 0) {
        result = base.GetVerb(Index);
      }
      else {
        Status = ((TCRServiceStatus)(int)this.FServiceNames.get_Objects(Index - 1));
        S = this.FServiceNames.get_Strings(Index - 1) + " at ";
        // A blank or all-space server name is shown as localhost, so a running service "svc" with
        // an empty Server gives "Stop svc at localhost".
        string s = SysUtils.Trim((this.Component as TMyServerControl).Connection.Server);
        if (!string.IsNullOrEmpty(s)) {
          S += s;
        }
        else {
          S += "localhost";
        }
        // Only running and stopped entries survive GetVerbCount, so any entry that is not running
        // is offered as Start.
        if (Status == TCRServiceStatus.ssRunning) {
          result = "Stop " + S;
        }
        else {
          result = "Start " + S;
        }
      }
      return result;
    }
    
    public override void ExecuteVerb(int Index) {
      TCRServiceStatus Status;
      // Uses the same index mapping as GetVerb; the status recorded by the last GetVerbCount, not
      // a fresh query, decides whether to stop or start, and a start passes an empty string as its
      // second argument.
      if (Index == 0) {
        base.ExecuteVerb(Index);
      }
      else {
        Status = ((TCRServiceStatus)(int)this.FServiceNames.get_Objects(Index - 1));
        if (Status == TCRServiceStatus.ssRunning) {
          (this.Component as TMyServerControl).ServiceStop(this.FServiceNames.get_Strings(Index - 1));
        }
        else {
          (this.Component as TMyServerControl).ServiceStart(this.FServiceNames.get_Strings(Index - 1), "");
        }
      }
    }
    
    static TMyServerControlEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public class TMyScriptEditor
    : TDAScriptEditor {
    
    protected internal override void InitVerbs() {
      base.InitVerbs();
      this.AddVerb("MyScript E&ditor...", JallaRel.Dac.Design.TDAScriptEditorForm.__n4cdf62ddf2b81fbac0705030.__nb235c1e93c71e7796b98d39c, TMyDesignUtilsAlias.f.bo);
      this.AddDBToolsVerbs(TDBToolsVerbs.dbtEditSql | TDBToolsVerbs.dbtExecuteSql);
    }
    
    static TMyScriptEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
    
    public TMyScriptEditor(Component AComponent, IDesigner ADesigner)
      : base(AComponent, ADesigner) {
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public class TMyDumpEditor
    : TDAComponentEditor {
    
    protected internal override void InitVerbs() {
      base.InitVerbs();
      this.AddVerb("MyDump E&ditor...", TMyDumpEditorForm.Meta.Instance, TMyDesignUtilsAlias.f.bo);
    }
    
    static TMyDumpEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
    
    public TMyDumpEditor(Component AComponent, IDesigner ADesigner)
      : base(AComponent, ADesigner) {
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public class TMyBackupEditor
    : TDAComponentEditor {
    
    /// <summary>
    /// Edits through a new plain TComponentEditor for the same component and designer instead of
    /// the inherited Edit.
    /// </summary>
    public override void Edit() {
      new TComponentEditor(this.Component, this.Designer).Edit();
    }
    
    static TMyBackupEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
    
    public TMyBackupEditor(Component AComponent, IDesigner ADesigner)
      : base(AComponent, ADesigner) {
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public class TMyLoaderEditor
    : TDAComponentEditor {
    
    protected internal override void InitVerbs() {
      base.InitVerbs();
      this.AddVerb("Columns E&ditor...", this.ShowColEditor);
      this.AddVerb("Create Columns", this.CreateColumns);
    }
    
    protected internal void ShowColEditor() {
      if (!(this.Component is TDALoader)) {
        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesign.pas", 775);
      }
    }
    
    protected internal void CreateColumns() {
      if (!(this.Component is TDALoader)) {
        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesign.pas", 789);
      }
      // Creates columns without asking when there are none; otherwise it asks first and goes on
      // only on Yes, which MessageDlg returns as 6, then calls ShowColEditor.
      if (((this.Component as TDALoader).Columns.Count == 0) || (Dialogs.MessageDlg("Do you want recreate columns for table " + (this.Component as TDALoader).TableName + "?", TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo, 0) == 6)) {
        (this.Component as TDALoader).CreateColumns();
        this.ShowColEditor();
      }
    }
    
    static TMyLoaderEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
    
    public TMyLoaderEditor(Component AComponent, IDesigner ADesigner)
      : base(AComponent, ADesigner) {
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public class TMyBuilderEditor
    : TDAComponentEditor {
    
    protected internal override void InitVerbs() {
      base.InitVerbs();
      this.AddVerb("SQLBuilder...", (TVerbMethod)ShowMyBuilder);
    }
    
    /// <summary>
    /// Runs the assertion and the SQLBuilder check, then the modal builder; a true ShowModal result
    /// with a designer present marks the form modified.
    /// </summary>
    public void ShowMyBuilder() {
      if (!(this.Component is TMyBuilder)) {
        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesign.pas", 808);
      }
      TMyDesignUtilsAlias.CheckForMyBuilder(TMyDesignUtilsAlias.f.bo, true);
      if ((this.Component as TMyBuilder).ShowModal() && (this.Designer != null)) {
        this.Designer.Modified();
      }
    }
    
    static TMyBuilderEditor() {
      RuntimeHelpers.RunClassConstructor(typeof(MyDesign).TypeHandle);
    }
    
    public TMyBuilderEditor(Component AComponent, IDesigner ADesigner)
      : base(AComponent, ADesigner) {
    }
  }
}
