/*
 * Design-time property editors for the Object Inspector: drop-down lists of charset names, server
 * names and table names, a file-open dialog for .pem file names, and a modal names form for
 * editing table-name lists. Each editor reads the edited object through GetComponent(0), so only
 * the first selected component feeds its lists. The list editors hand each string to the Proc
 * callback in list order. Every value-list editor here returns false from AutoFill.
 */
namespace JallaRel.MyDac.Design {
  using System;
  using System.ComponentModel;
  using System.Runtime.CompilerServices;
  using Borland.Delphi;
  using Borland.Vcl;
  using Borland.Vcl.Design;
  using JallaRel.Dac;
  using JallaRel.Dac.Design;
  
  
  /// <summary>
  /// Represents the [TMyConnectionOptionsCharsetEditor] component.
  /// </summary>
  [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyConnectionOptionsCharsetEditor : TStringProperty {
    
    public TMyConnectionOptionsCharsetEditor(
                [System.Runtime.InteropServices.In()] IDesigner ADesigner, 
                int APropCount) : 
            base(ADesigner, APropCount) {
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.GetAttributes
    /// </summary>
    public override TPropertyAttributes GetAttributes() {
      // paValueList makes the inspector show a drop-down, which it fills by calling GetValues.
      return TPropertyAttributes.paValueList;
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.GetValues
    /// </summary>
    public override void GetValues(TGetStrProc Proc) {
      // Uses FOwner
      TCustomMyConnection Connection;
      TStringList CharsetNames;
      int I_1;
      int stop_1;
      // The edited object is the options object, not the connection, so the connection is taken as
      // its owner through TDBAccessUtils.FOwner and cast; a null owner leaves the drop-down empty.
      Connection = ((TCustomMyConnection)(TDBAccessUtils.FOwner(TDBAccessUtils.MetaTDBAccessUtils.Instance, ((TCustomMyConnectionOptions)(this.GetComponent(0))))));
      if (Connection != null) {
        CharsetNames = new TStringList();
        try {
          Connection.GetCharsetNames(CharsetNames);
          // Sorting here lists the names alphabetically whatever order GetCharsetNames returns
          // them in.
          CharsetNames.Sort();
          stop_1 = CharsetNames.Count - 1;
          // The loop runs from 0 to Count - 1 inclusive, so an empty list gives stop_1 = -1 and
          // Proc is never called.
          for (I_1 = 0; (I_1 <= stop_1); I_1++) {
            Proc(CharsetNames[I_1]);
          }
        }
        finally {
          // Freeing in finally releases the temporary list even when GetCharsetNames or Proc
          // throws.
          CharsetNames.Free();
        }
      }
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.AutoFill
    /// </summary>
    public override bool AutoFill() {
      // Returning false tells the inspector not to auto-complete typed text from the value list.
      return false;
    }
  }
  
  /// <summary>
  /// Represents the [TMyServerNamePropertyEditor] component.
  /// </summary>
  [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyServerNamePropertyEditor : TStringProperty {
    
    public TMyServerNamePropertyEditor(
                [System.Runtime.InteropServices.In()] IDesigner ADesigner, 
                int APropCount) : 
            base(ADesigner, APropCount) {
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.GetAttributes
    /// </summary>
    public override TPropertyAttributes GetAttributes() {
      return TPropertyAttributes.paValueList;
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.GetValues
    /// </summary>
    public override void GetValues(TGetStrProc Proc) {
      TCursor OldCursor;
      TStringList ServerList = null;
      int I_1;
      int stop_1;
      // The cursor is saved before the try so the finally block can restore it whether the server
      // lookup succeeds or throws.
      OldCursor = Borland.Vcl.Units.Forms.Screen.Cursor;
      try {
        Borland.Vcl.Units.Forms.Screen.Cursor = TCursor.crSQLWait;
        ServerList = new TStringList();
        // This list is passed on unsorted, in the order GetServerList fills it.
        JallaRel.MyDac.Units.MyAccess.GetServerList(ServerList);
        stop_1 = ServerList.Count - 1;
        for (I_1 = 0; (I_1 <= stop_1); I_1++) {
          Proc(ServerList[I_1]);
        }
      }
      finally {
        Borland.Vcl.Units.Forms.Screen.Cursor = OldCursor;
        ServerList.Free();
      }
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.AutoFill
    /// </summary>
    public override bool AutoFill() {
      return false;
    }
  }
  
  /// <summary>
  /// Represents the [TPemFileNameProperty] component.
  /// </summary>
  [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TPemFileNameProperty : TStringProperty {
    
    public TPemFileNameProperty(
                [System.Runtime.InteropServices.In()] IDesigner ADesigner, 
                int APropCount) : 
            base(ADesigner, APropCount) {
    }
    
    /// <summary>
    /// Because this method is virtual, a descendant can change the filter or options before the
    /// dialog opens.
    /// </summary>
    protected internal virtual void GetDialogOptions(TOpenDialog Dialog) {
      // The filter holds two description and pattern pairs, so the dialog offers .pem files first
      // and all files second.
      Dialog.Filter = "Pem Files (*.pem)|*.pem|All Files (*.*)|*.*";
      // The flag is OR-ed in, so options already set on the dialog are kept.
      Dialog.Options |= TOpenOptions.ofFileMustExist;
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.Edit
    /// </summary>
    public override void Edit() {
      TOpenDialog _dialog;
      _dialog = new TOpenDialog(null);
      this.GetDialogOptions(_dialog);
      // SetValue runs only when Execute returns true, so cancelling leaves the property unchanged.
      if (_dialog.Execute()) {
        this.SetValue(_dialog.FileName);
      }
      _dialog.Free();
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.GetAttributes
    /// </summary>
    public override TPropertyAttributes GetAttributes() {
      // paDialog adds the ellipsis button that calls Edit, paMultiSelect keeps the editor shown
      // when several components are selected, and paRevertable allows the value to be reverted.
      TPropertyAttributes result = ((TPropertyAttributes.paDialog | TPropertyAttributes.paMultiSelect) 
              | TPropertyAttributes.paRevertable);
      return result;
    }
  }
  
  /// <summary>
  /// Represents the [TMyLoaderTableNameEditor] component.
  /// </summary>
  [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyLoaderTableNameEditor : TStringProperty {
    
    public TMyLoaderTableNameEditor(
                [System.Runtime.InteropServices.In()] IDesigner ADesigner, 
                int APropCount) : 
            base(ADesigner, APropCount) {
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.GetAttributes
    /// </summary>
    public override TPropertyAttributes GetAttributes() {
      return TPropertyAttributes.paValueList;
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.GetValues
    /// </summary>
    public override void GetValues(TGetStrProc Proc) {
      int I;
      TStrings Tables = new TStringList();
      try {
        // The edited component is cast to TDALoader and its Connection to TCustomMyConnection
        // before the table list is fetched.
        JallaRel.MyDac.Units.MyAccess.GetTablesList(((TCustomMyConnection)(((TDALoader)(this.GetComponent(0))).Connection)), Tables);
        int stop = Tables.Count - 1;
        for (I = 0; (I <= stop); I++) {
          Proc(Tables[I]);
        }
      }
      finally {
        Tables.Free();
      }
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.AutoFill
    /// </summary>
    public override bool AutoFill() {
      return false;
    }
  }
  
  [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyTableNamesEditor : TStringProperty {
    
    public TMyTableNamesEditor(
                [System.Runtime.InteropServices.In()] IDesigner ADesigner, 
                int APropCount) : 
            base(ADesigner, APropCount) {
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.GetAttributes
    /// </summary>
    public override TPropertyAttributes GetAttributes() {
      // With paDialog alone there is no drop-down, and the ellipsis button opens Edit.
      return TPropertyAttributes.paDialog;
    }
    
    /// <summary>
    /// Overrides TPropertyEditor.Edit
    /// </summary>
    public override void Edit() {
      TMyNamesForm Form;
      Component component = ((Component)(this.GetComponent(0)));
      // The connection is resolved through TMyDesignUtilsAlias.f.bo; when it is null, Edit does
      // nothing and no form is shown.
      TCustomDAConnection _connection = TMyDesignUtilsAlias.f.bo.GetConnection(component);
      if (_connection != null) {
        Form = new TMyNamesForm(null, ((TDADesignUtilsAlias.TDADesignUtils)(TMyDesignUtilsAlias.f.bo)));
        try {
          Form.Connection = _connection;
          // nmTables sets the form to work on table names.
          Form.Mode = TNamesMode.nmTables;
          // The same three type tests appear before and after the form, so names are read from and
          // written back to the same property; any other component type reaches the assertion.
          if (component is TMyServerControl) {
            Form.Names = ((TMyServerControl)(component)).TableNames;
          }
          else if (component is TMyDump) {
            Form.Names = ((TMyDump)(component)).TableNames;
          }
          else if (component is TMyBackup) {
            Form.Names = ((TMyBackup)(component)).TableNames;
          }
          else {
            Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesign.pas", 397);
          }
          Form.ShowModal();
          // Names are written back only when the form closes with OK; any other result discards
          // the edits.
          if (Form.ModalResult == TModalResult.mrOk) {
            if (component is TMyServerControl) {
              ((TMyServerControl)(component)).TableNames = Form.Names;
            }
            else if (component is TMyDump) {
              ((TMyDump)(component)).TableNames = Form.Names;
            }
            else if (component is TMyBackup) {
              ((TMyBackup)(component)).TableNames = Form.Names;
            }
            else {
              Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesign.pas", 410);
            }
          }
        }
        finally {
          // Freeing in finally releases the form even if ShowModal or the assignments throw.
          Form.Free();
        }
      }
    }
  }
}
