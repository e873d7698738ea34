/*
 * Supplies, for each MyDac design-time editor class, a nested descriptor class that records which
 * editor type it describes, points to a parent descriptor, and creates editor instances on
 * request. Each descriptor's static constructor builds one instance of itself and stores it in a
 * static field. It then forces the matching editor class's static constructor to run. The instance
 * constructor fills FInstanceTypeHandle with the editor's type handle and FClassParent with the
 * parent descriptor, so descriptors chain along the editor inheritance. The override of
 * __n44d8890f883820620ec58307 turns a component and designer into a new editor, returned as a
 * plain object.
 */
using System;
using System.ComponentModel;
using Borland.Vcl;
using Borland.Vcl.Classes;
using Borland.Vcl.DB;
using Borland.Vcl.Controls;
using Borland.Vcl.Forms;
using Borland.Vcl.Design;
using Borland.Vcl.Design.DesignIntf;
using Borland.Vcl.Design.DesignEditors;

using Borland.Vcl.Design.DesignConst;

using Borland.Vcl.Design.ColnEdit;
using Borland.Vcl.Design.FldLinks;
using Borland.Vcl.Design.FieldsEditor;
using Borland.Vcl.Design.IDEMessages;
using Borland.StudioVcl.Design.ToolsAPI;

using Borland.Vcl.DBCtrls;

using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.MyDac;

namespace JallaRel.MyDac.Design
{
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyDataSetEditor : TDADataSetEditor
  {
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class TMyDataSetEditorMeta : TDADataSetEditor.__n996631667d4a9131ecb5a1e4
    {
      /// <summary>
      /// Describes TMyDataSetEditor; the query, table and stored-procedure descriptors derive from
      /// this class and use its ck instance as their parent.
      /// </summary>
      public TMyDataSetEditorMeta() : base()
      {
        // Reassigns the value set by the base constructor, because base() runs first and would
        // otherwise leave the handle pointing at the base editor type.
        FInstanceTypeHandle = typeof(TMyDataSetEditor).TypeHandle;
        // The parent is the static __nb235c1e93c71e7796b98d39c member of the base descriptor, not
        // a new object, so every TMyDataSetEditorMeta shares the same parent reference.
        FClassParent = TDADataSetEditor.__n996631667d4a9131ecb5a1e4.__nb235c1e93c71e7796b98d39c;
      }
      
      /// <summary>
      /// The runtime runs a static constructor at most once per type, so ck is assigned once,
      /// before any other static member of this class is used.
      /// </summary>
      static TMyDataSetEditorMeta()
      {
        // Stored before the next call, so code triggered by the editor class's static constructor
        // can already read ck.
        ck = new TMyDataSetEditorMeta();
        // RunClassConstructor returns without doing anything if TMyDataSetEditor's static
        // constructor has already run, so calling it here is harmless in either case.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyDataSetEditor).TypeHandle);
      }
      
      /// <summary>
      /// Passes both arguments through unchanged and builds a new editor on every call. Nothing is
      /// cached and nothing is checked for null at this level; any such checks happen in the
      /// editor's constructor.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = default(System.Object);
        result = new TMyDataSetEditor(AComponent, ADesigner);
        return result;
      }
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyQueryEditor : TMyDataSetEditor
  {
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class TMyQueryEditorMeta : TMyDataSetEditor.TMyDataSetEditorMeta
    {
      /// <summary>
      /// The base() call creates an instance of TMyDataSetEditorMeta, so that class's static
      /// constructor runs before this body and ck is already set when the next lines read it.
      /// </summary>
      public TMyQueryEditorMeta() : base()
      {
        FInstanceTypeHandle = typeof(TMyQueryEditor).TypeHandle;
        // Links to the shared TMyDataSetEditor descriptor instead of a base-library member, so the
        // chain runs from query editor to data-set editor to the base descriptor.
        FClassParent = TMyDataSetEditor.TMyDataSetEditorMeta.ck;
      }
      
      /// <summary>
      /// Stores this descriptor in cl before forcing TMyQueryEditor's static constructor, so that
      /// constructor can find it.
      /// </summary>
      static TMyQueryEditorMeta()
      {
        cl = new TMyQueryEditorMeta();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyQueryEditor).TypeHandle);
      }
      
      /// <summary>
      /// Each call yields a separate TMyQueryEditor bound to the given component and designer.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = default(System.Object);
        result = new TMyQueryEditor(AComponent, ADesigner);
        return result;
      }
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyTableEditor : TMyDataSetEditor
  {
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class TMyTableEditorMeta : TMyDataSetEditor.TMyDataSetEditorMeta
    {
      /// <summary>
      /// Follows the same pattern as the query descriptor. Its parent is ck, and it relies on
      /// base() having run TMyDataSetEditorMeta's static constructor first.
      /// </summary>
      public TMyTableEditorMeta() : base()
      {
        FInstanceTypeHandle = typeof(TMyTableEditor).TypeHandle;
        FClassParent = TMyDataSetEditor.TMyDataSetEditorMeta.ck;
      }
      
      static TMyTableEditorMeta()
      {
        // The instance is kept in cm, so later lookups reuse it instead of building a new one.
        cm = new TMyTableEditorMeta();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyTableEditor).TypeHandle);
      }
      
      /// <summary>
      /// Returns a new TMyTableEditor for each component and designer pair passed in.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = default(System.Object);
        result = new TMyTableEditor(AComponent, ADesigner);
        return result;
      }
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyStoredProcEditor : TMyDataSetEditor
  {
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class TMyStoredProcEditorMeta : TMyDataSetEditor.TMyDataSetEditorMeta
    {
      /// <summary>
      /// Like the other data-set descriptors, it relies on ck being assigned by the time base()
      /// returns.
      /// </summary>
      public TMyStoredProcEditorMeta() : base()
      {
        FInstanceTypeHandle = typeof(TMyStoredProcEditor).TypeHandle;
        FClassParent = TMyDataSetEditor.TMyDataSetEditorMeta.ck;
      }
      
      static TMyStoredProcEditorMeta()
      {
        // Assigned to cn before TMyStoredProcEditor's static constructor runs, so that constructor
        // sees a non-null descriptor.
        cn = new TMyStoredProcEditorMeta();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyStoredProcEditor).TypeHandle);
      }
      
      /// <summary>
      /// Creates one TMyStoredProcEditor per call, with no reuse between calls.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = default(System.Object);
        result = new TMyStoredProcEditor(AComponent, ADesigner);
        return result;
      }
    }
  }
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyUpdateSQLEditor : TDAUpdateSQLEditor
  {
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class TMyUpdateSQLEditorMeta : TDAUpdateSQLEditor.__ne82910465057ada02a050037
    {
      /// <summary>
      /// Its base descriptor comes from TDAUpdateSQLEditor rather than TMyDataSetEditor. Its parent
      /// is therefore that type's shared member, not ck.
      /// </summary>
      public TMyUpdateSQLEditorMeta() : base()
      {
        FInstanceTypeHandle = typeof(TMyUpdateSQLEditor).TypeHandle;
        // Parent is the __nb235c1e93c71e7796b98d39c member of the update-SQL base descriptor,
        // which matches TMyUpdateSQLEditor deriving from TDAUpdateSQLEditor.
        FClassParent = TDAUpdateSQLEditor.__ne82910465057ada02a050037.__nb235c1e93c71e7796b98d39c;
      }
      
      static TMyUpdateSQLEditorMeta()
      {
        // Stored in co ahead of the editor's static constructor call.
        co = new TMyUpdateSQLEditorMeta();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyUpdateSQLEditor).TypeHandle);
      }
      
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = default(System.Object);
        result = new TMyUpdateSQLEditor(AComponent, ADesigner);
        return result;
      }
    }
  }

  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyServerControlEditor : global::JallaRel.Dac.Design.TDAComponentEditor, System.IDisposable
  {
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class TMyServerControlEditorMeta : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
    {
      /// <summary>
      /// Describes the server-control editor, whose class also implements IDisposable. Any editor
      /// this descriptor creates can be disposed by its owner.
      /// </summary>
      public TMyServerControlEditorMeta() : base()
      {
        FInstanceTypeHandle = typeof(TMyServerControlEditor).TypeHandle;
        FClassParent = TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
      }
      
      static TMyServerControlEditorMeta()
      {
        cp = new TMyServerControlEditorMeta();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyServerControlEditor).TypeHandle);
      }
      
      /// <summary>
      /// Forwards Component and aDesigner unchanged to the TMyServerControlEditor constructor and
      /// returns the new editor.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component Component, Borland.Vcl.Design.IDesigner aDesigner)
      {
        System.Object result = default(System.Object);
        result = new TMyServerControlEditor(Component, aDesigner);
        return result;
      }
    }
  }
    
  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyScriptEditor : TDAScriptEditor
  {
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class TMyScriptEditorMeta : TDAScriptEditor.__n089dd9fc4605a6ad039c9215
    {
      /// <summary>
      /// Uses the TDAScriptEditor descriptor as its base, so its parent is that type's shared
      /// __nb235c1e93c71e7796b98d39c member.
      /// </summary>
      public TMyScriptEditorMeta() : base()
      {
        FInstanceTypeHandle = typeof(TMyScriptEditor).TypeHandle;
        FClassParent = TDAScriptEditor.__n089dd9fc4605a6ad039c9215.__nb235c1e93c71e7796b98d39c;
      }
      
      static TMyScriptEditorMeta()
      {
        // Stored in cq before TMyScriptEditor's static constructor is forced to run.
        cq = new TMyScriptEditorMeta();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyScriptEditor).TypeHandle);
      }
      
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = default(System.Object);
        result = new TMyScriptEditor(AComponent, ADesigner);
        return result;
      }
      
    }
  }

  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyDumpEditor : TDAComponentEditor
  {
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class TMyDumpEditorMeta : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
    {
      /// <summary>
      /// The dump, loader and builder descriptors all derive from the same TDAComponentEditor
      /// descriptor as the server-control one. They differ only in the editor type they record and
      /// build.
      /// </summary>
      public TMyDumpEditorMeta() : base()
      {
        FInstanceTypeHandle = typeof(TMyDumpEditor).TypeHandle;
        FClassParent = TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
      }
      
      static TMyDumpEditorMeta()
      {
        // Stored in cr, then the TMyDumpEditor static constructor is forced to run.
        cr = new TMyDumpEditorMeta();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyDumpEditor).TypeHandle);
      }
      
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = default(System.Object);
        result = new TMyDumpEditor(AComponent, ADesigner);
        return result;
      }
    }
  }

  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyLoaderEditor : TDAComponentEditor
  {
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class TMyLoaderEditorMeta : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
    {
      /// <summary>
      /// Has the same parent as the dump descriptor. Only FInstanceTypeHandle and the type created
      /// below differ.
      /// </summary>
      public TMyLoaderEditorMeta() : base()
      {
        FInstanceTypeHandle = typeof(TMyLoaderEditor).TypeHandle;
        FClassParent = TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
      }
      
      static TMyLoaderEditorMeta()
      {
        // Stored in cs before TMyLoaderEditor's static constructor runs.
        cs = new TMyLoaderEditorMeta();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyLoaderEditor).TypeHandle);
      }
      
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = default(System.Object);
        result = new TMyLoaderEditor(AComponent, ADesigner);
        return result;
      }
    }
  }

  [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyBuilderEditor : TDAComponentEditor
  {
    [System.CLSCompliantAttribute(false)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class TMyBuilderEditorMeta : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
    {
      /// <summary>
      /// Last descriptor in the file; it follows the same construction order as the ones above.
      /// </summary>
      public TMyBuilderEditorMeta() : base()
      {
        FInstanceTypeHandle = typeof(TMyBuilderEditor).TypeHandle;
        FClassParent = TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
      }
      
      static TMyBuilderEditorMeta()
      {
        // Stored in ct first, so TMyBuilderEditor's static constructor can already see it when it
        // runs.
        ct = new TMyBuilderEditorMeta();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyBuilderEditor).TypeHandle);
      }
      
      /// <summary>
      /// Returns a new TMyBuilderEditor for the given component and designer on every call.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = default(System.Object);
        result = new TMyBuilderEditor(AComponent, ADesigner);
        return result;
      }
    }
  }
}
