/*
 * Defines six design-time editor classes. Each one is paired with a nested class object that
 * records which editor type it stands for and which parent class object it descends from, and that
 * builds a new editor for a given component and designer. Each nested class's static constructor
 * creates one instance and assigns it to a field of the outer class. It then forces the outer
 * class's static constructor to run. The update SQL and script editors take their own base types'
 * class objects as parent, and the other four editors share TDAComponentEditor's.
 */
namespace JallaRel.MyDac.Design {
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl.Design;
using Borland.Vcl;
using Borland.Delphi.System;
using JallaRel.Dac.Design;

[TUnitName("JallaRel.MyDac.Design.MyDesign")]
public partial class TMyUpdateSQLEditor : TDAUpdateSQLEditor
{
  /// <summary>
  /// Same class-object pattern as the five editors below. The nested class is kept hidden from COM
  /// and flagged as not CLS-compliant.
  /// </summary>
  [ComVisible(false)]
  [CLSCompliant(false)]
  public class MetaTMyUpdateSQLEditor : JallaRel.Dac.Design.TDAUpdateSQLEditor.@__ne82910465057ada02a050037
  {
    /// <summary>
    /// Binds this class object to TMyUpdateSQLEditor through its type handle. FClassParent is set
    /// to the object held in the base class object's __nb235c1e93c71e7796b98d39c, linking this
    /// class object to TDAUpdateSQLEditor's.
    /// </summary>
    public MetaTMyUpdateSQLEditor()
    {
      FInstanceTypeHandle = typeof(TMyUpdateSQLEditor).TypeHandle;
      FClassParent = JallaRel.Dac.Design.TDAUpdateSQLEditor.@__ne82910465057ada02a050037.__nb235c1e93c71e7796b98d39c;
    }
    
    /// <summary>
    /// A static constructor runs at most once per application domain. The instance is assigned to
    /// co first, and only then does RunClassConstructor run the outer class's static constructor,
    /// which does nothing if that constructor has already run.
    /// </summary>
    static MetaTMyUpdateSQLEditor()
    {
      co = new TMyUpdateSQLEditor.MetaTMyUpdateSQLEditor();
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyUpdateSQLEditor).TypeHandle);
    }
    
    /// <summary>
    /// Builds a fresh editor from the given component and designer on every call, with no caching.
    /// The result is typed as object, so the caller must cast it.
    /// </summary>
    public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
    {
      System.Object result = new TMyUpdateSQLEditor(AComponent, ADesigner);
      return result;
    }
  }
}

[TUnitName("JallaRel.MyDac.Design.MyDesign")]
public partial class TMyServerControlEditor : TDAComponentEditor, System.IDisposable
{
  /// <summary>
  /// The outer class also implements IDisposable, but its class object is set up exactly like the
  /// others, with TDAComponentEditor's class object as parent.
  /// </summary>
  [ComVisible(false)]
  [CLSCompliant(false)]
  public class MetaTMyServerControlEditor : JallaRel.Dac.Design.TDAComponentEditor.@__neebaf2e732f23238ad4cd2c6
  {
    public MetaTMyServerControlEditor()
    {
      FInstanceTypeHandle = typeof(TMyServerControlEditor).TypeHandle;
      FClassParent = JallaRel.Dac.Design.TDAComponentEditor.@__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
    }
    
    /// <summary>
    /// Same order as above: the instance goes into cp before the outer static constructor is
    /// forced.
    /// </summary>
    static MetaTMyServerControlEditor()
    {
      cp = new TMyServerControlEditor.MetaTMyServerControlEditor();
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyServerControlEditor).TypeHandle);
    }
    
    /// <summary>
    /// Passes the component and designer straight to the TMyServerControlEditor constructor.
    /// </summary>
    public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component Component, Borland.Vcl.Design.IDesigner aDesigner)
    {
      System.Object result = new TMyServerControlEditor(Component, aDesigner);
      return result;
    }
  }
}

[TUnitName("JallaRel.MyDac.Design.MyDesign")]
public partial class TMyScriptEditor : TDAScriptEditor
{
  /// <summary>
  /// Parent is TDAScriptEditor's class object rather than TDAComponentEditor's.
  /// </summary>
  [ComVisible(false)]
  [CLSCompliant(false)]
  public class MetaTMyScriptEditor : JallaRel.Dac.Design.TDAScriptEditor.@__n089dd9fc4605a6ad039c9215
  {
    public MetaTMyScriptEditor()
    {
      FInstanceTypeHandle = typeof(TMyScriptEditor).TypeHandle;
      FClassParent = JallaRel.Dac.Design.TDAScriptEditor.@__n089dd9fc4605a6ad039c9215.__nb235c1e93c71e7796b98d39c;
    }
    
    /// <summary>
    /// Assigns its instance to cq, then forces TMyScriptEditor's static constructor.
    /// </summary>
    static MetaTMyScriptEditor()
    {
      cq = new TMyScriptEditor.MetaTMyScriptEditor();
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyScriptEditor).TypeHandle);
    }
    
    public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
    {
      System.Object result = new TMyScriptEditor(AComponent, ADesigner);
      return result;
    }
  }
}

[TUnitName("JallaRel.MyDac.Design.MyDesign")]
public partial class TMyDumpEditor : TDAComponentEditor
{
  /// <summary>
  /// The dump, server control, loader and builder editors all take TDAComponentEditor's class
  /// object as parent.
  /// </summary>
  [ComVisible(false)]
  [CLSCompliant(false)]
  public class MetaTMyDumpEditor : JallaRel.Dac.Design.TDAComponentEditor.@__neebaf2e732f23238ad4cd2c6
  {
    public MetaTMyDumpEditor()
    {
      FInstanceTypeHandle = typeof(TMyDumpEditor).TypeHandle;
      FClassParent = JallaRel.Dac.Design.TDAComponentEditor.@__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
    }
    
    /// <summary>
    /// The instance goes into cr before TMyDumpEditor's static constructor is forced.
    /// </summary>
    static MetaTMyDumpEditor()
    {
      cr = new TMyDumpEditor.MetaTMyDumpEditor();
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyDumpEditor).TypeHandle);
    }
    
    public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
    {
      System.Object result = new TMyDumpEditor(AComponent, ADesigner);
      return result;
    }
  }
}

[TUnitName("JallaRel.MyDac.Design.MyDesign")]
public partial class TMyLoaderEditor : TDAComponentEditor
{
  /// <summary>
  /// Same parent and setup as the dump editor. Only the type handle and the type created differ.
  /// </summary>
  [ComVisible(false)]
  [CLSCompliant(false)]
  public class MetaTMyLoaderEditor : JallaRel.Dac.Design.TDAComponentEditor.@__neebaf2e732f23238ad4cd2c6
  {
    public MetaTMyLoaderEditor()
    {
      FInstanceTypeHandle = typeof(TMyLoaderEditor).TypeHandle;
      FClassParent = JallaRel.Dac.Design.TDAComponentEditor.@__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
    }
    
    /// <summary>
    /// Assigns its instance to cs, then forces TMyLoaderEditor's static constructor.
    /// </summary>
    static MetaTMyLoaderEditor()
    {
      cs = new TMyLoaderEditor.MetaTMyLoaderEditor();
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyLoaderEditor).TypeHandle);
    }
    
    public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
    {
      System.Object result = new TMyLoaderEditor(AComponent, ADesigner);
      return result;
    }
  }
}

[TUnitName("JallaRel.MyDac.Design.MyDesign")]
public partial class TMyBuilderEditor : TDAComponentEditor
{
  /// <summary>
  /// Last of the editors parented on TDAComponentEditor's class object.
  /// </summary>
  [ComVisible(false)]
  [CLSCompliant(false)]
  public class MetaTMyBuilderEditor : JallaRel.Dac.Design.TDAComponentEditor.@__neebaf2e732f23238ad4cd2c6
  {
    public MetaTMyBuilderEditor()
    {
      FInstanceTypeHandle = typeof(TMyBuilderEditor).TypeHandle;
      FClassParent = JallaRel.Dac.Design.TDAComponentEditor.@__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
    }
    
    /// <summary>
    /// Assigns its instance to ct before forcing TMyBuilderEditor's static constructor.
    /// </summary>
    static MetaTMyBuilderEditor()
    {
      ct = new TMyBuilderEditor.MetaTMyBuilderEditor();
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyBuilderEditor).TypeHandle);
    }
    
    /// <summary>
    /// Returns a new TMyBuilderEditor built from the given component and designer.
    /// </summary>
    public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
    {
      System.Object result = new TMyBuilderEditor(AComponent, ADesigner);
      return result;
    }
  }
}

}
