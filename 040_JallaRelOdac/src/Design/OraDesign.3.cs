/*
 * Declares a family of editor and frame classes that add no behavior of their own: each
 * constructor only forwards its arguments to its base type. Each class carries a nested Meta
 * class. Meta's static Instance records the outer type's handle in FInstanceTypeHandle, links to
 * the parent class's metadata through FClassParent, and creates new outer instances through
 * __n44d8890f883820620ec58307. Building that Instance in Meta's static constructor also forces the
 * outer class's static constructor to run. Where a class here derives from another class in this
 * file, its Meta derives from the parent's Meta and links to that Meta's Instance.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JallaRel.Odac;
using JallaRel.Dac.Design;
using Borland.Vcl.Design;
using Borland.Vcl;
using Borland.Delphi;

namespace JallaRel.Odac.Design {
  /// <summary>
  /// Derives from TStringProperty and is itself the base of TOraQueueAdminQueueTableNameEditor
  /// below, so a change to its constructor signature has to be matched there and in both Meta
  /// factories.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraQueueTableNameEditor : TStringProperty {
    /// <summary>
    /// Takes the designer and a property count and hands both straight to TStringProperty; nothing
    /// is stored here.
    /// </summary>
    public TOraQueueTableNameEditor(IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }

    /// <summary>
    /// These attributes keep the Meta type out of COM exposure and exclude it from CLS compliance
    /// checks; every Meta in this file carries the same pair.
    /// </summary>
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TStringProperty.__n6641fd3fad43f804001c9f63 {
      /// <summary>
      /// Holds the Meta object built by the static constructor;
      /// TOraQueueAdminQueueTableNameEditor's Meta reads it as that class's parent link.
      /// </summary>
      public static Meta Instance;

      /// <summary>
      /// The runtime runs this once, before Instance is first read or a Meta is first constructed.
      /// </summary>
      static Meta() {
        Instance = new TOraQueueTableNameEditor.Meta();
        // Forces the outer class's static constructor to run, if it has one, so initialising this
        // Meta also initialises the outer type; the call does nothing once that constructor has
        // already run.
        RuntimeHelpers.RunClassConstructor(typeof(TOraQueueTableNameEditor).TypeHandle);
      }

      public Meta() :
        base() {
        // Records a type handle only, so no editor object is created while the metadata is built.
        FInstanceTypeHandle = typeof(TOraQueueTableNameEditor).TypeHandle;
        // The parent link comes from the static member __nb235c1e93c71e7796b98d39c of
        // TStringProperty's Meta type, not from an Instance field like the links between Meta
        // classes declared in this file.
        FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Factory override: each call returns a fresh TOraQueueTableNameEditor built from the same
      /// two arguments the public constructor takes; nothing is cached or reused.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([In] IDesigner ADesigner, System.Int32 APropCount) {
        return new TOraQueueTableNameEditor(ADesigner, APropCount);
      }
    }
  }

  /// <summary>
  /// Adds no members to the editor above, so it behaves as that editor but is a distinct type with
  /// its own metadata.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraQueueAdminQueueTableNameEditor : TOraQueueTableNameEditor {
    public TOraQueueAdminQueueTableNameEditor(IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    new public class Meta : TOraQueueTableNameEditor.Meta {
      /// <summary>
      /// Hides the parent Meta's Instance: the two fields are separate, each holding only its own
      /// class's Meta object, so callers must name the exact Meta type they want.
      /// </summary>
      new public static Meta Instance;

      static Meta() {
        Instance = new TOraQueueAdminQueueTableNameEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraQueueAdminQueueTableNameEditor).TypeHandle);
      }

      /// <summary>
      /// base() runs the parent Meta constructor first, which sets FInstanceTypeHandle and
      /// FClassParent for TOraQueueTableNameEditor; the body below then overwrites both with this
      /// class's values, so the assignment order matters.
      /// </summary>
      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraQueueAdminQueueTableNameEditor).TypeHandle;
        // Reading TOraQueueTableNameEditor.Meta.Instance triggers that class's static constructor
        // if it has not run yet, so the link refers to the parent's Meta object once that
        // constructor has finished.
        FClassParent = TOraQueueTableNameEditor.Meta.Instance;
      }

      /// <summary>
      /// Overrides the parent Meta's factory, so a call made through a
      /// TOraQueueTableNameEditor.Meta reference that holds this object builds the subclass.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([In] IDesigner ADesigner, System.Int32 APropCount) {
        return new TOraQueueAdminQueueTableNameEditor(ADesigner, APropCount);
      }
    }
  }

  /// <summary>
  /// Derives from TIntegerProperty; this class and the four after it share one pattern and differ
  /// only in their type names.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TQueueMessagePropertiesDelayEditor : TIntegerProperty {
    /// <summary>
    /// Forwards the designer and property count unchanged to TIntegerProperty.
    /// </summary>
    public TQueueMessagePropertiesDelayEditor(IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TIntegerProperty.__nf758f2b1a95f4261a56d12e7 {
      public static Meta Instance;

      static Meta() {
        // Instance is assigned before the outer class's static constructor is forced on the next
        // line, so code run by that constructor can already read Instance.
        Instance = new TQueueMessagePropertiesDelayEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TQueueMessagePropertiesDelayEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TQueueMessagePropertiesDelayEditor).TypeHandle;
        // The same parent expression is used by all five integer-property classes here, so they
        // all share one parent link.
        FClassParent = TIntegerProperty.__nf758f2b1a95f4261a56d12e7.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Returns a new editor on every call, with the designer and count passed through.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([In] IDesigner ADesigner, System.Int32 APropCount) {
        return new TQueueMessagePropertiesDelayEditor(ADesigner, APropCount);
      }
    }
  }

  /// <summary>
  /// Same shape as the delay editor above, but a separate type, so its Meta records a different
  /// FInstanceTypeHandle.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TQueueMessagePropertiesExpirationEditor : TIntegerProperty {
    public TQueueMessagePropertiesExpirationEditor(IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TIntegerProperty.__nf758f2b1a95f4261a56d12e7 {
      public static Meta Instance;

      static Meta() {
        Instance = new TQueueMessagePropertiesExpirationEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TQueueMessagePropertiesExpirationEditor).TypeHandle);
      }

      public Meta() :
        base() {
        // The handle set here identifies this class and not TIntegerProperty, even though the base
        // Meta type describes TIntegerProperty.
        FInstanceTypeHandle = typeof(TQueueMessagePropertiesExpirationEditor).TypeHandle;
        FClassParent = TIntegerProperty.__nf758f2b1a95f4261a56d12e7.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Creates a TQueueMessagePropertiesExpirationEditor; the argument order is designer first,
      /// then count, matching the public constructor.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([In] IDesigner ADesigner, System.Int32 APropCount) {
        return new TQueueMessagePropertiesExpirationEditor(ADesigner, APropCount);
      }
    }
  }

  /// <summary>
  /// A third integer editor with the same forwarding constructor; only its type differs from the
  /// two above.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TDequeueOptionsWaitTimeoutEditor : TIntegerProperty {
    public TDequeueOptionsWaitTimeoutEditor(IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TIntegerProperty.__nf758f2b1a95f4261a56d12e7 {
      public static Meta Instance;

      static Meta() {
        // The runtime runs this static constructor at most once per application domain, even when
        // first accessed from several threads, so this constructor creates only one Meta object.
        Instance = new TDequeueOptionsWaitTimeoutEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TDequeueOptionsWaitTimeoutEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TDequeueOptionsWaitTimeoutEditor).TypeHandle;
        // Parent link shared with the other integer-property editors.
        FClassParent = TIntegerProperty.__nf758f2b1a95f4261a56d12e7.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Builds a fresh editor each time; callers own the returned object.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([In] IDesigner ADesigner, System.Int32 APropCount) {
        return new TDequeueOptionsWaitTimeoutEditor(ADesigner, APropCount);
      }
    }
  }

  /// <summary>
  /// Fourth integer editor of the group; its constructor forwards both arguments unchanged.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraQueueAdminRetentionTimeEditor : TIntegerProperty {
    public TOraQueueAdminRetentionTimeEditor(IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TIntegerProperty.__nf758f2b1a95f4261a56d12e7 {
      public static Meta Instance;

      /// <summary>
      /// Creates the Meta object first and then initialises the outer type, the same order every
      /// Meta in this file uses.
      /// </summary>
      static Meta() {
        Instance = new TOraQueueAdminRetentionTimeEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraQueueAdminRetentionTimeEditor).TypeHandle);
      }

      public Meta() :
        base() {
        // Overwrites the handle left by the base Meta constructor with this class's own handle.
        FInstanceTypeHandle = typeof(TOraQueueAdminRetentionTimeEditor).TypeHandle;
        FClassParent = TIntegerProperty.__nf758f2b1a95f4261a56d12e7.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Returns a new TOraQueueAdminRetentionTimeEditor on each call.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([In] IDesigner ADesigner, System.Int32 APropCount) {
        return new TOraQueueAdminRetentionTimeEditor(ADesigner, APropCount);
      }
    }
  }

  /// <summary>
  /// Last of the five integer-property editors; apart from its type name, it is identical to the
  /// others.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraTraceMaxTraceFileSizeEditor : TIntegerProperty {
    public TOraTraceMaxTraceFileSizeEditor(IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TIntegerProperty.__nf758f2b1a95f4261a56d12e7 {
      public static Meta Instance;

      /// <summary>
      /// Runs once and sets Instance before the outer type is initialised.
      /// </summary>
      static Meta() {
        Instance = new TOraTraceMaxTraceFileSizeEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraTraceMaxTraceFileSizeEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraTraceMaxTraceFileSizeEditor).TypeHandle;
        FClassParent = TIntegerProperty.__nf758f2b1a95f4261a56d12e7.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// The factory returns a new instance per call with the designer and count forwarded.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([In] IDesigner ADesigner, System.Int32 APropCount) {
        return new TOraTraceMaxTraceFileSizeEditor(ADesigner, APropCount);
      }
    }
  }

  /// <summary>
  /// Component editor built on TDAConnectionEditor; its constructor takes the component first and
  /// the designer second, unlike the property editors above, which take the designer and a count.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraSessionEditor : TDAConnectionEditor {
    public TOraSessionEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraSessionEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraSessionEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraSessionEditor).TypeHandle;
        FClassParent = TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Returns a new TOraSessionEditor for the given component and designer, with both arguments
      /// in constructor order.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TOraSessionEditor(AComponent, ADesigner);
      }
    }
  }

  /// <summary>
  /// Unlike every other class here, it declares no base class, has a parameterless constructor, and
  /// its TUnitName names a different unit from most of the editors.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraSessionEditor")]
  public class TOraSessionEditorUtils {
    public TOraSessionEditorUtils() {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : Borland.Delphi.__na21253d601aa31a4612b438b {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraSessionEditorUtils.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraSessionEditorUtils).TypeHandle);
      }

      public Meta() :
        base() {
        // Only the type handle is set; FClassParent is not assigned here, so it keeps whatever the
        // base constructor leaves in it.
        FInstanceTypeHandle = typeof(TOraSessionEditorUtils).TypeHandle;
      }

      /// <summary>
      /// Declared virtual rather than override and takes no arguments, so it does not replace a
      /// base factory; subclasses of this Meta can override it.
      /// </summary>
      public virtual System.Object __n44d8890f883820620ec58307() {
        return new TOraSessionEditorUtils();
      }
    }
  }

  /// <summary>
  /// Base for the query, smart query, table and stored procedure editors below; those four derive
  /// their Meta from this class's Meta and read its Instance as their parent.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraDataSetEditor : TDADataSetEditor {
    public TOraDataSetEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDADataSetEditor.__n996631667d4a9131ecb5a1e4 {
      /// <summary>
      /// The four derived Meta constructors read this as their FClassParent, and this class's
      /// static constructor sets it on first access, before any of them can read it.
      /// </summary>
      public static Meta Instance;

      static Meta() {
        Instance = new TOraDataSetEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraDataSetEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraDataSetEditor).TypeHandle;
        // Links to TDADataSetEditor's metadata through that base Meta type's static member.
        FClassParent = TDADataSetEditor.__n996631667d4a9131ecb5a1e4.__nb235c1e93c71e7796b98d39c;
      }

      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TOraDataSetEditor(AComponent, ADesigner);
      }
    }
  }

  /// <summary>
  /// Adds no members to TOraDataSetEditor; it exists as its own type with its own metadata.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraQueryEditor : TOraDataSetEditor {
    public TOraQueryEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    new public class Meta : TOraDataSetEditor.Meta {
      new public static Meta Instance;

      static Meta() {
        Instance = new TOraQueryEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraQueryEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraQueryEditor).TypeHandle;
        // Points at the parent's Meta object, which reading the field initialises if needed,
        // replacing the value the base Meta constructor stored.
        FClassParent = TOraDataSetEditor.Meta.Instance;
      }

      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TOraQueryEditor(AComponent, ADesigner);
      }
    }
  }

  /// <summary>
  /// A frame whose constructor takes only an owner component; TSmartQueryOptionsFrame below derives
  /// from it and links its Meta to this one.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraQueryOptionsFrame")]
  public class TOraQueryOptionsFrame : TCRFrame {
    public TOraQueryOptionsFrame(System.ComponentModel.Component AOwner)
      : base(AOwner)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TCRFrame.__nc7acfba27065a07c3158605c {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraQueryOptionsFrame.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraQueryOptionsFrame).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraQueryOptionsFrame).TypeHandle;
        // Links to TCRFrame's metadata, since this frame's parent is declared outside this file.
        FClassParent = TCRFrame.__nc7acfba27065a07c3158605c.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// The frame factory takes a single owner argument, unlike the two-argument editor factories.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner) {
        return new TOraQueryOptionsFrame(AOwner);
      }
    }
  }

  /// <summary>
  /// Forwards the owner to TDAParamsFrame and adds nothing else.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraParamsFrame")]
  public class TOraParamsFrame : TDAParamsFrame {
    public TOraParamsFrame(System.ComponentModel.Component AOwner)
      : base(AOwner)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDAParamsFrame.__n6612461db8282018ef4e69bf {
      public static Meta Instance;

      static Meta() {
        // Builds the Meta object, then forces the outer frame type's static initialisation.
        Instance = new TOraParamsFrame.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraParamsFrame).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraParamsFrame).TypeHandle;
        FClassParent = TDAParamsFrame.__n6612461db8282018ef4e69bf.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Returns a new TOraParamsFrame owned by the given component.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner) {
        return new TOraParamsFrame(AOwner);
      }
    }
  }

  /// <summary>
  /// Frame over TDASPCallFrame; only the owner is passed through.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraSPCallFrame")]
  public class TOraSPCallFrame : TDASPCallFrame {
    public TOraSPCallFrame(System.ComponentModel.Component AOwner)
      : base(AOwner)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDASPCallFrame.__n9abb57621a7a9a1c89975021 {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraSPCallFrame.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraSPCallFrame).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraSPCallFrame).TypeHandle;
        // Parent link taken from TDASPCallFrame's Meta type.
        FClassParent = TDASPCallFrame.__n9abb57621a7a9a1c89975021.__nb235c1e93c71e7796b98d39c;
      }

      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner) {
        return new TOraSPCallFrame(AOwner);
      }
    }
  }

  /// <summary>
  /// Frame over TDASQLGeneratorFrame with a forwarding owner constructor.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraSQLGeneratorFrame")]
  public class TOraSQLGeneratorFrame : TDASQLGeneratorFrame {
    public TOraSQLGeneratorFrame(System.ComponentModel.Component AOwner)
      : base(AOwner)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4 {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraSQLGeneratorFrame.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraSQLGeneratorFrame).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraSQLGeneratorFrame).TypeHandle;
        FClassParent = TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Creates a new frame per call; the owner argument is passed unchanged.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner) {
        return new TOraSQLGeneratorFrame(AOwner);
      }
    }
  }

  /// <summary>
  /// Sibling of TOraQueryEditor: both derive directly from TOraDataSetEditor, not from each other,
  /// so their FClassParent is the same TOraDataSetEditor Meta object.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TSmartQueryEditor : TOraDataSetEditor {
    public TSmartQueryEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    new public class Meta : TOraDataSetEditor.Meta {
      new public static Meta Instance;

      static Meta() {
        Instance = new TSmartQueryEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TSmartQueryEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TSmartQueryEditor).TypeHandle;
        // Replaces the handle and parent the base Meta constructor set for TOraDataSetEditor.
        FClassParent = TOraDataSetEditor.Meta.Instance;
      }

      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TSmartQueryEditor(AComponent, ADesigner);
      }
    }
  }

  /// <summary>
  /// Derives from TOraQueryOptionsFrame, so its metadata chains to that frame's Meta and then to
  /// TCRFrame's.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.SmartQueryOptionsFrame")]
  public class TSmartQueryOptionsFrame : TOraQueryOptionsFrame {
    public TSmartQueryOptionsFrame(System.ComponentModel.Component AOwner)
      : base(AOwner)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    new public class Meta : TOraQueryOptionsFrame.Meta {
      /// <summary>
      /// Hides the parent frame's Instance; each field holds only its own class's Meta object.
      /// </summary>
      new public static Meta Instance;

      static Meta() {
        Instance = new TSmartQueryOptionsFrame.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TSmartQueryOptionsFrame).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TSmartQueryOptionsFrame).TypeHandle;
        // Reading TOraQueryOptionsFrame.Meta.Instance ensures the parent frame's Meta exists
        // before it is linked.
        FClassParent = TOraQueryOptionsFrame.Meta.Instance;
      }

      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner) {
        return new TSmartQueryOptionsFrame(AOwner);
      }
    }
  }

  /// <summary>
  /// A third editor derived from TOraDataSetEditor; its metadata chain has the same shape as the
  /// query editor's.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraTableEditor : TOraDataSetEditor {
    public TOraTableEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    new public class Meta : TOraDataSetEditor.Meta {
      new public static Meta Instance;

      static Meta() {
        Instance = new TOraTableEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraTableEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraTableEditor).TypeHandle;
        // Links to the shared TOraDataSetEditor Meta object.
        FClassParent = TOraDataSetEditor.Meta.Instance;
      }

      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TOraTableEditor(AComponent, ADesigner);
      }
    }
  }

  /// <summary>
  /// Frame over TDATableSQLFrame; the owner parameter is forwarded unchanged.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraTableSQLFrame")]
  public class TOraTableSQLFrame : TDATableSQLFrame {
    public TOraTableSQLFrame(System.ComponentModel.Component Owner)
      : base(Owner)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDATableSQLFrame.__n07bd9d773d0c6353b8206142 {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraTableSQLFrame.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraTableSQLFrame).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraTableSQLFrame).TypeHandle;
        FClassParent = TDATableSQLFrame.__n07bd9d773d0c6353b8206142.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Returns a new TOraTableSQLFrame for the given owner.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner) {
        return new TOraTableSQLFrame(Owner);
      }
    }
  }

  /// <summary>
  /// The fourth TOraDataSetEditor subclass, built the same way as the query and table editors.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraStoredProcEditor : TOraDataSetEditor {
    public TOraStoredProcEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    new public class Meta : TOraDataSetEditor.Meta {
      new public static Meta Instance;

      static Meta() {
        Instance = new TOraStoredProcEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraStoredProcEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraStoredProcEditor).TypeHandle;
        // The parent link is the TOraDataSetEditor Meta object, read after that class's static
        // initialisation.
        FClassParent = TOraDataSetEditor.Meta.Instance;
      }

      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TOraStoredProcEditor(AComponent, ADesigner);
      }
    }
  }

  /// <summary>
  /// Editor over TDASQLEditor; the component and designer are forwarded in that order.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraSQLEditor : TDASQLEditor {
    public TOraSQLEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDASQLEditor.__n70c85409aa0a74fa862f86b4 {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraSQLEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraSQLEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraSQLEditor).TypeHandle;
        FClassParent = TDASQLEditor.__n70c85409aa0a74fa862f86b4.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Returns a new TOraSQLEditor; no instance is shared between calls.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TOraSQLEditor(AComponent, ADesigner);
      }
    }
  }

  /// <summary>
  /// Editor over TDAScriptEditor, with the same forwarding constructor as the SQL editor.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraScriptEditor : TDAScriptEditor {
    public TOraScriptEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDAScriptEditor.__n089dd9fc4605a6ad039c9215 {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraScriptEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraScriptEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraScriptEditor).TypeHandle;
        // Links to TDAScriptEditor's metadata.
        FClassParent = TDAScriptEditor.__n089dd9fc4605a6ad039c9215.__nb235c1e93c71e7796b98d39c;
      }

      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TOraScriptEditor(AComponent, ADesigner);
      }
    }
  }

  /// <summary>
  /// This class and the three at the end of the file all derive from TDAComponentEditor, so their
  /// Meta classes share one parent link.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraErrorHandlerEditor : TDAComponentEditor {
    public TOraErrorHandlerEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6 {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraErrorHandlerEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraErrorHandlerEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraErrorHandlerEditor).TypeHandle;
        // Same parent expression as the queue table, queue admin and package editors below.
        FClassParent = TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
      }

      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TOraErrorHandlerEditor(AComponent, ADesigner);
      }
    }
  }

  /// <summary>
  /// Editor over TDAUpdateSQLEditor; it forwards both arguments and adds nothing.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraUpdateSQLEditor : TDAUpdateSQLEditor {
    public TOraUpdateSQLEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDAUpdateSQLEditor.__ne82910465057ada02a050037 {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraUpdateSQLEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraUpdateSQLEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraUpdateSQLEditor).TypeHandle;
        FClassParent = TDAUpdateSQLEditor.__ne82910465057ada02a050037.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Returns a fresh TOraUpdateSQLEditor on each call.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TOraUpdateSQLEditor(AComponent, ADesigner);
      }
    }
  }

  /// <summary>
  /// Second TDAComponentEditor subclass; apart from its name, it matches the error handler editor.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraQueueTableEditor : TDAComponentEditor {
    public TOraQueueTableEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6 {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraQueueTableEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraQueueTableEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraQueueTableEditor).TypeHandle;
        FClassParent = TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Creates a new TOraQueueTableEditor from the component and designer.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TOraQueueTableEditor(AComponent, ADesigner);
      }
    }
  }

  /// <summary>
  /// Third TDAComponentEditor subclass, with the same forwarding constructor.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraQueueAdminEditor : TDAComponentEditor {
    public TOraQueueAdminEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6 {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraQueueAdminEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraQueueAdminEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraQueueAdminEditor).TypeHandle;
        FClassParent = TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Returns a new TOraQueueAdminEditor per call.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TOraQueueAdminEditor(AComponent, ADesigner);
      }
    }
  }

  /// <summary>
  /// Last TDAComponentEditor subclass in the file; like the others, it forwards both constructor
  /// arguments unchanged.
  /// </summary>
  [TUnitName("JallaRel.Odac.Design.OraDesign")]
  public class TOraPackageEditor : TDAComponentEditor {
    public TOraPackageEditor(System.ComponentModel.Component Component, IDesigner Designer)
      : base(Component, Designer)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class Meta : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6 {
      public static Meta Instance;

      static Meta() {
        Instance = new TOraPackageEditor.Meta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraPackageEditor).TypeHandle);
      }

      public Meta() :
        base() {
        FInstanceTypeHandle = typeof(TOraPackageEditor).TypeHandle;
        FClassParent = TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// Creates a new TOraPackageEditor for the given component and designer.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner) {
        return new TOraPackageEditor(AComponent, ADesigner);
      }
    }
  }
}
