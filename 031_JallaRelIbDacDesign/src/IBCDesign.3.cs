/*
 * Pairs each design-time class here with a nested meta class that describes it and builds its
 * instances. A meta class's instance constructor records the outer type's handle in
 * FInstanceTypeHandle and a parent meta object in FClassParent. Its static constructor creates one
 * meta instance, stores it in a field, and then forces the outer type's static constructor with
 * RuntimeHelpers.RunClassConstructor. The factory method __n44d8890f883820620ec58307 returns a new
 * outer instance. It takes no arguments for the notification and connection list, a designer and
 * property count for property editors, and a component and designer for component editors. The
 * query, table and stored procedure editors take their parent link from the data set editor's meta
 * instance rather than from the inherited member.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using JallaRel.Dac.Design;
using JallaRel.IbDac;
using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.IbDac.Design
{
  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCDesignNotification : TDADesignNotification
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCDesignNotification : TDADesignNotification.__n0d6b54de4f8e70ad5fd0fdd4
    {
      /// <summary>
      /// Ties this meta object to TIBCDesignNotification through its type handle. The parent link
      /// comes from __nb235c1e93c71e7796b98d39c, a member inherited from the base meta class, so
      /// FClassParent holds whatever that member holds when this constructor runs.
      /// </summary>
      public MetaTIBCDesignNotification()
      {
        FInstanceTypeHandle = typeof(TIBCDesignNotification).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// A static constructor runs at most once per application domain, before the class is first
      /// used. It creates the instance stored in bp and only then forces TIBCDesignNotification's
      /// static constructor, so bp is already assigned while that constructor runs.
      /// </summary>
      static MetaTIBCDesignNotification()
      {
        bp = new TIBCDesignNotification.MetaTIBCDesignNotification();
        // RunClassConstructor does nothing if the static constructor has already run, so reaching
        // this line again does not repeat the outer type's initialisation.
        RuntimeHelpers.RunClassConstructor(typeof(TIBCDesignNotification).TypeHandle);
      }

      /// <summary>
      /// Returns a new TIBCDesignNotification from its parameterless constructor on every call.
      /// This form takes no arguments and is declared virtual rather than override, unlike the
      /// property and component editor factories below.
      /// </summary>
      public virtual object __n44d8890f883820620ec58307()
      {
        object @as = new TIBCDesignNotification();
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCConnectionList : TDAConnectionList
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCConnectionList : TDAConnectionList.__na2d2096e29c09b4fc56acda8
    {
      /// <summary>
      /// Follows the notification's pattern: FInstanceTypeHandle names TIBCConnectionList, and
      /// FClassParent comes from the inherited __nb235c1e93c71e7796b98d39c.
      /// </summary>
      public MetaTIBCConnectionList()
      {
        FInstanceTypeHandle = typeof(TIBCConnectionList).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      static MetaTIBCConnectionList()
      {
        // bq is assigned before TIBCConnectionList's static constructor is forced to run.
        bq = new TIBCConnectionList.MetaTIBCConnectionList();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCConnectionList).TypeHandle);
      }

      /// <summary>
      /// Each call returns a separate new TIBCConnectionList, so two callers never share one list
      /// through this method.
      /// </summary>
      public virtual object __n44d8890f883820620ec58307()
      {
        object @as = new TIBCConnectionList();
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBFileNameProperty : TStringProperty
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBFileNameProperty : TStringProperty.__n6641fd3fad43f804001c9f63
    {
      /// <summary>
      /// Property-editor meta classes such as this one extend TStringProperty's meta class and
      /// inherit its factory signature, which carries a designer and a property count.
      /// </summary>
      public MetaTIBFileNameProperty()
      {
        FInstanceTypeHandle = typeof(TIBFileNameProperty).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      static MetaTIBFileNameProperty()
      {
        bs = new TIBFileNameProperty.MetaTIBFileNameProperty();
        RuntimeHelpers.RunClassConstructor(typeof(TIBFileNameProperty).TypeHandle);
      }

      /// <summary>
      /// Overrides the base factory and passes ADesigner and APropCount unchanged to the
      /// TIBFileNameProperty constructor. Nothing is checked here, so a null designer or a zero
      /// count reaches that constructor as given.
      /// </summary>
      public override object __n44d8890f883820620ec58307(IDesigner ADesigner, int APropCount)
      {
        object @as = new TIBFileNameProperty(ADesigner, APropCount);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCClientLibraryProperty : TStringProperty
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCClientLibraryProperty : TStringProperty.__n6641fd3fad43f804001c9f63
    {
      public MetaTIBCClientLibraryProperty()
      {
        FInstanceTypeHandle = typeof(TIBCClientLibraryProperty).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// bt is assigned first, and then TIBCClientLibraryProperty's static constructor is forced to
      /// run.
      /// </summary>
      static MetaTIBCClientLibraryProperty()
      {
        bt = new TIBCClientLibraryProperty.MetaTIBCClientLibraryProperty();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCClientLibraryProperty).TypeHandle);
      }

      /// <summary>
      /// Builds the client library property editor with the same designer and count the caller
      /// supplied.
      /// </summary>
      public override object __n44d8890f883820620ec58307(IDesigner ADesigner, int APropCount)
      {
        object @as = new TIBCClientLibraryProperty(ADesigner, APropCount);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCConnectionOptionsCharsetProperty : TStringProperty
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCConnectionOptionsCharsetProperty : TStringProperty.__n6641fd3fad43f804001c9f63
    {
      /// <summary>
      /// Same property-editor pattern, this time for TIBCConnectionOptionsCharsetProperty.
      /// </summary>
      public MetaTIBCConnectionOptionsCharsetProperty()
      {
        FInstanceTypeHandle = typeof(TIBCConnectionOptionsCharsetProperty).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      static MetaTIBCConnectionOptionsCharsetProperty()
      {
        bu = new TIBCConnectionOptionsCharsetProperty.MetaTIBCConnectionOptionsCharsetProperty();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCConnectionOptionsCharsetProperty).TypeHandle);
      }

      /// <summary>
      /// Forwards ADesigner and APropCount without inspecting either value.
      /// </summary>
      public override object __n44d8890f883820620ec58307(IDesigner ADesigner, int APropCount)
      {
        object @as = new TIBCConnectionOptionsCharsetProperty(ADesigner, APropCount);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCTransactionProperty : TComponentProperty
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCTransactionProperty : TComponentProperty.__ncc4651bb5b82fe1977a8be62
    {
      /// <summary>
      /// TIBCTransactionProperty extends TComponentProperty rather than TStringProperty, so this
      /// meta class extends TComponentProperty's meta class. The factory signature is still the
      /// designer and count pair.
      /// </summary>
      public MetaTIBCTransactionProperty()
      {
        FInstanceTypeHandle = typeof(TIBCTransactionProperty).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      static MetaTIBCTransactionProperty()
      {
        bv = new TIBCTransactionProperty.MetaTIBCTransactionProperty();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCTransactionProperty).TypeHandle);
      }

      /// <summary>
      /// Forwards the designer and count to the TIBCTransactionProperty constructor.
      /// </summary>
      public override object __n44d8890f883820620ec58307(IDesigner ADesigner, int APropCount)
      {
        object @as = new TIBCTransactionProperty(ADesigner, APropCount);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCKeyGeneratorProperty : TStringProperty
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCKeyGeneratorProperty : TStringProperty.__n6641fd3fad43f804001c9f63
    {
      /// <summary>
      /// Another TStringProperty-based editor; its meta class differs from the file name editor's
      /// only in the type handle and the field it fills.
      /// </summary>
      public MetaTIBCKeyGeneratorProperty()
      {
        FInstanceTypeHandle = typeof(TIBCKeyGeneratorProperty).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      static MetaTIBCKeyGeneratorProperty()
      {
        bw = new TIBCKeyGeneratorProperty.MetaTIBCKeyGeneratorProperty();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCKeyGeneratorProperty).TypeHandle);
      }

      /// <summary>
      /// Creates a new TIBCKeyGeneratorProperty for each designer and count it receives.
      /// </summary>
      public override object __n44d8890f883820620ec58307(IDesigner ADesigner, int APropCount)
      {
        object @as = new TIBCKeyGeneratorProperty(ADesigner, APropCount);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCConnectionEditor : TDAConnectionEditor
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCConnectionEditor : TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef
    {
      /// <summary>
      /// Component-editor meta classes take their factory signature from the base editor meta
      /// class: a component and a designer rather than a property count.
      /// </summary>
      public MetaTIBCConnectionEditor()
      {
        FInstanceTypeHandle = typeof(TIBCConnectionEditor).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      static MetaTIBCConnectionEditor()
      {
        bx = new TIBCConnectionEditor.MetaTIBCConnectionEditor();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCConnectionEditor).TypeHandle);
      }

      /// <summary>
      /// Builds the connection editor for AComponent within ADesigner. Both arguments are forwarded
      /// without inspection.
      /// </summary>
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
      {
        object @as = new TIBCConnectionEditor(AComponent, ADesigner);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCTransactionEditor : TDAComponentEditor
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCTransactionEditor : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
    {
      /// <summary>
      /// The transaction editor extends the generic TDAComponentEditor, not the connection editor,
      /// so its meta class extends TDAComponentEditor's meta class. The alerter editor below does
      /// the same.
      /// </summary>
      public MetaTIBCTransactionEditor()
      {
        FInstanceTypeHandle = typeof(TIBCTransactionEditor).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      static MetaTIBCTransactionEditor()
      {
        bz = new TIBCTransactionEditor.MetaTIBCTransactionEditor();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCTransactionEditor).TypeHandle);
      }

      /// <summary>
      /// Returns a new TIBCTransactionEditor bound to the given component and designer.
      /// </summary>
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
      {
        object @as = new TIBCTransactionEditor(AComponent, ADesigner);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCSQLEditor : TDASQLEditor
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCSQLEditor : TDASQLEditor.__n70c85409aa0a74fa862f86b4
    {
      /// <summary>
      /// Extends TDASQLEditor's meta class, so its factory has the component and designer
      /// signature.
      /// </summary>
      public MetaTIBCSQLEditor()
      {
        FInstanceTypeHandle = typeof(TIBCSQLEditor).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      static MetaTIBCSQLEditor()
      {
        ca = new TIBCSQLEditor.MetaTIBCSQLEditor();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCSQLEditor).TypeHandle);
      }

      /// <summary>
      /// Forwards the component and designer to TIBCSQLEditor's constructor.
      /// </summary>
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
      {
        object @as = new TIBCSQLEditor(AComponent, ADesigner);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCDataSetEditor : TDADataSetEditor
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCDataSetEditor : TDADataSetEditor.__n996631667d4a9131ecb5a1e4
    {
      /// <summary>
      /// Serves as the parent for three other meta classes. The query, table and stored procedure
      /// editor meta classes all set FClassParent to the instance this class's static constructor
      /// stores in cb.
      /// </summary>
      public MetaTIBCDataSetEditor()
      {
        FInstanceTypeHandle = typeof(TIBCDataSetEditor).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// cb is assigned here, before TIBCDataSetEditor's static constructor is forced.
      /// </summary>
      static MetaTIBCDataSetEditor()
      {
        cb = new TIBCDataSetEditor.MetaTIBCDataSetEditor();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCDataSetEditor).TypeHandle);
      }

      /// <summary>
      /// The query, table and stored procedure meta classes override this so that each builds its
      /// own editor type instead of this one.
      /// </summary>
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
      {
        object @as = new TIBCDataSetEditor(AComponent, ADesigner);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCQueryEditor : TIBCDataSetEditor
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCQueryEditor : TIBCDataSetEditor.MetaTIBCDataSetEditor
    {
      /// <summary>
      /// Constructing this class first runs MetaTIBCDataSetEditor's constructor, which sets
      /// FClassParent from the inherited member. The line below then replaces that value with cb.
      /// Because the base constructor has already run, MetaTIBCDataSetEditor's static constructor
      /// has already assigned cb when it is read here.
      /// </summary>
      public MetaTIBCQueryEditor()
      {
        FInstanceTypeHandle = typeof(TIBCQueryEditor).TypeHandle;
        // The parent chain therefore runs from the query editor's meta object to the data set
        // editor's, not directly to the base editor's.
        FClassParent = TIBCDataSetEditor.MetaTIBCDataSetEditor.cb;
      }

      static MetaTIBCQueryEditor()
      {
        cc = new TIBCQueryEditor.MetaTIBCQueryEditor();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCQueryEditor).TypeHandle);
      }

      /// <summary>
      /// Builds a TIBCQueryEditor rather than a TIBCDataSetEditor for the same component and
      /// designer.
      /// </summary>
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
      {
        object @as = new TIBCQueryEditor(AComponent, ADesigner);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCTableEditor : TIBCDataSetEditor
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCTableEditor : TIBCDataSetEditor.MetaTIBCDataSetEditor
    {
      /// <summary>
      /// Uses the query editor's pattern: the base constructor's FClassParent is overwritten with
      /// cb.
      /// </summary>
      public MetaTIBCTableEditor()
      {
        FInstanceTypeHandle = typeof(TIBCTableEditor).TypeHandle;
        FClassParent = TIBCDataSetEditor.MetaTIBCDataSetEditor.cb;
      }

      static MetaTIBCTableEditor()
      {
        cd = new TIBCTableEditor.MetaTIBCTableEditor();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCTableEditor).TypeHandle);
      }

      /// <summary>
      /// Returns a new TIBCTableEditor per call.
      /// </summary>
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
      {
        object @as = new TIBCTableEditor(AComponent, ADesigner);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCStoredProcEditor : TIBCDataSetEditor
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCStoredProcEditor : TIBCDataSetEditor.MetaTIBCDataSetEditor
    {
      /// <summary>
      /// Also chains to the data set editor's meta instance through cb.
      /// </summary>
      public MetaTIBCStoredProcEditor()
      {
        FInstanceTypeHandle = typeof(TIBCStoredProcEditor).TypeHandle;
        FClassParent = TIBCDataSetEditor.MetaTIBCDataSetEditor.cb;
      }

      static MetaTIBCStoredProcEditor()
      {
        ce = new TIBCStoredProcEditor.MetaTIBCStoredProcEditor();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCStoredProcEditor).TypeHandle);
      }

      /// <summary>
      /// Returns a new TIBCStoredProcEditor per call.
      /// </summary>
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
      {
        object @as = new TIBCStoredProcEditor(AComponent, ADesigner);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCUpdateSQLEditor : TDAUpdateSQLEditor
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCUpdateSQLEditor : TDAUpdateSQLEditor.__ne82910465057ada02a050037
    {
      /// <summary>
      /// Extends TDAUpdateSQLEditor's meta class and takes its parent link from the inherited
      /// member, not from cb.
      /// </summary>
      public MetaTIBCUpdateSQLEditor()
      {
        FInstanceTypeHandle = typeof(TIBCUpdateSQLEditor).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      static MetaTIBCUpdateSQLEditor()
      {
        cf = new TIBCUpdateSQLEditor.MetaTIBCUpdateSQLEditor();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCUpdateSQLEditor).TypeHandle);
      }

      /// <summary>
      /// Forwards both arguments to TIBCUpdateSQLEditor's constructor.
      /// </summary>
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
      {
        object @as = new TIBCUpdateSQLEditor(AComponent, ADesigner);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCScriptEditor : TDAScriptEditor
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCScriptEditor : TDAScriptEditor.__n089dd9fc4605a6ad039c9215
    {
      /// <summary>
      /// Extends TDAScriptEditor's meta class.
      /// </summary>
      public MetaTIBCScriptEditor()
      {
        FInstanceTypeHandle = typeof(TIBCScriptEditor).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      static MetaTIBCScriptEditor()
      {
        cg = new TIBCScriptEditor.MetaTIBCScriptEditor();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCScriptEditor).TypeHandle);
      }

      /// <summary>
      /// Returns a new TIBCScriptEditor for the given component and designer.
      /// </summary>
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
      {
        object @as = new TIBCScriptEditor(AComponent, ADesigner);
        return @as;
      }
    }
  }

  [TUnitName("JallaRel.IbDac.Design.IBCDesign")]
  public partial class TIBCAlerterEditor : TDAComponentEditor
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCAlerterEditor : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
    {
      /// <summary>
      /// Shares the transaction editor's base, TDAComponentEditor's meta class.
      /// </summary>
      public MetaTIBCAlerterEditor()
      {
        FInstanceTypeHandle = typeof(TIBCAlerterEditor).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      static MetaTIBCAlerterEditor()
      {
        ch = new TIBCAlerterEditor.MetaTIBCAlerterEditor();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCAlerterEditor).TypeHandle);
      }

      /// <summary>
      /// Returns a new TIBCAlerterEditor per call.
      /// </summary>
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
      {
        object @as = new TIBCAlerterEditor(AComponent, ADesigner);
        return @as;
      }
    }
  }
}
