/*
 * Pairs each design-time editor type in JallaRel.Odac.Design with a nested Meta class that
 * describes it and builds instances of it. When a Meta class's static constructor runs, it stores
 * one instance of itself in ClassInstance and then forces the outer editor type's static
 * constructor to run. Each Meta instance constructor records the outer type's handle in
 * FInstanceTypeHandle and links FClassParent to the meta object of the level the editor derives
 * from. The __n44d8890f883820620ec58307 override acts as a factory: string and integer property
 * editors are built from a designer and a property count, and component editors from a component
 * and a designer. Editors that derive from another editor in this namespace chain their Meta class
 * to that editor's Meta class rather than to the library base.
 */
namespace JallaRel.Odac.Design
{
	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using Borland.Delphi;
	using Borland.Vcl.Design;
	using JallaRel.Dac.Design;
    
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TSmartQueryKeyFieldsEditor : TStringProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaSmartQueryKeyFieldsEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
          {
            /// <summary>
            /// Builds the meta object for TSmartQueryKeyFieldsEditor. The parameterless base call
            /// runs the string-property meta constructor first, so the two assignments below run
            /// after it and their values are the ones left on this object.
            /// </summary>
            public MetaSmartQueryKeyFieldsEditor() : base()
            {
              // A RuntimeTypeHandle taken with typeof is fixed for the type, so every instance of
              // this meta class stores the same handle. Taking it this way does not run the
              // editor's static constructor; that happens through the explicit call in the static
              // constructor below.
              FInstanceTypeHandle = typeof(TSmartQueryKeyFieldsEditor).TypeHandle; 
              // TStringProperty is the outer editor's direct parent, so FClassParent comes from
              // the static member __nb235c1e93c71e7796b98d39c of the string-property meta base
              // type. Reading a static member runs that type's static constructor first if it has
              // not yet run.
              FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Runs at most once per AppDomain. It creates the single ClassInstance first and only
            /// then calls RuntimeHelpers.RunClassConstructor on TSmartQueryKeyFieldsEditor, so when
            /// this call is what starts the editor's static constructor, ClassInstance is already
            /// assigned. If the editor's static constructor has already run, RunClassConstructor
            /// does nothing. The factory override declared on the same line is separate and runs on
            /// every call.
            /// </summary>
            static MetaSmartQueryKeyFieldsEditor() { ClassInstance = new JallaRel.Odac.Design.TSmartQueryKeyFieldsEditor.MetaSmartQueryKeyFieldsEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TSmartQueryKeyFieldsEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // Passes the designer and property count straight to the TSmartQueryKeyFieldsEditor
              // constructor and returns the editor typed as object, so callers must cast it. A new
              // editor is created on every call and nothing is cached here.
              object result = new JallaRel.Odac.Design.TSmartQueryKeyFieldsEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraDataSetKeySequenceEditor : TStringProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaOraDataSetKeySequenceEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
          {
            /// <summary>
            /// Sets up the meta object for TOraDataSetKeySequenceEditor. The static constructor
            /// below creates the instance kept in ClassInstance, but this constructor is public, so
            /// further instances can be made, each recording the same handle and parent.
            /// </summary>
            public MetaOraDataSetKeySequenceEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraDataSetKeySequenceEditor).TypeHandle; 
              // Reads the same string-property meta member used by every direct TStringProperty
              // editor in this namespace, so editors at that level all take their parent link from
              // one place.
              FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// ClassInstance is written before the outer type's static constructor is forced. If
            /// the two statements were swapped, TOraDataSetKeySequenceEditor's static setup could
            /// run while ClassInstance still held its earlier value.
            /// </summary>
            static MetaOraDataSetKeySequenceEditor() { ClassInstance = new JallaRel.Odac.Design.TOraDataSetKeySequenceEditor.MetaOraDataSetKeySequenceEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraDataSetKeySequenceEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // Builds a new TOraDataSetKeySequenceEditor from ADesigner and APropCount.
              // APropCount is passed on without any check, so a zero or negative count reaches the
              // editor constructor as given.
              object result = new JallaRel.Odac.Design.TOraDataSetKeySequenceEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraTableKeyFieldsEditor : TStringProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaOraTableKeyFieldsEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
          {
            /// <summary>
            /// Meta constructor for the table key-fields editor. It takes no arguments, so all of
            /// its type-specific state comes from the two assignments in its body.
            /// </summary>
            public MetaOraTableKeyFieldsEditor() : base()
            {
              // Ties this meta object to TOraTableKeyFieldsEditor, and the factory below builds
              // that same type. If only one of the two is renamed or retargeted, the stored handle
              // and the objects actually created stop matching.
              FInstanceTypeHandle = typeof(TOraTableKeyFieldsEditor).TypeHandle; 
              // The parent link is taken when the object is constructed, so whatever the
              // string-property meta member holds at that moment is the value kept.
              FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// C# runs this at most once, so ClassInstance refers to a single meta object for
            /// TOraTableKeyFieldsEditor for the life of the AppDomain, unless other code reassigns
            /// it.
            /// </summary>
            static MetaOraTableKeyFieldsEditor() { ClassInstance = new JallaRel.Odac.Design.TOraTableKeyFieldsEditor.MetaOraTableKeyFieldsEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraTableKeyFieldsEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // Each call returns an independent TOraTableKeyFieldsEditor for the given designer
              // and property count. The [In] attribute on ADesigner only affects interop
              // marshaling and changes nothing in this managed call.
              object result = new JallaRel.Odac.Design.TOraTableKeyFieldsEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	

	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraSessionPasswordEditor : TStringProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaOraSessionPasswordEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
          {
            /// <summary>
            /// Meta object for the session password string editor. The body runs only after the
            /// string-property meta constructor invoked through base() has finished.
            /// </summary>
            public MetaOraSessionPasswordEditor() : base()
            {
              // Records TOraSessionPasswordEditor as the type this meta object describes. The
              // factory below creates exactly this type, which keeps the two consistent.
              FInstanceTypeHandle = typeof(TOraSessionPasswordEditor).TypeHandle; 
              // Same string-property meta parent as the other direct string editors, because the
              // password editor also derives straight from TStringProperty.
              FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Publishes ClassInstance and then runs TOraSessionPasswordEditor's class constructor.
            /// Code that reaches the editor type first through this meta type therefore finds both
            /// initialized, in that order.
            /// </summary>
            static MetaOraSessionPasswordEditor() { ClassInstance = new JallaRel.Odac.Design.TOraSessionPasswordEditor.MetaOraSessionPasswordEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraSessionPasswordEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // Returns the new password editor typed as object. No reference is kept here, so the
              // caller alone holds the editor.
              object result = new JallaRel.Odac.Design.TOraSessionPasswordEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraSessionOptionsCharsetEditor : TStringProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaOraSessionOptionsCharsetEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
          {
            /// <summary>
            /// Meta constructor for the session charset option editor. base() runs the
            /// string-property meta constructor first, then this body fills in the fields for this
            /// editor type.
            /// </summary>
            public MetaOraSessionOptionsCharsetEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraSessionOptionsCharsetEditor).TypeHandle; 
              // Links to the string-property meta level through __nb235c1e93c71e7796b98d39c,
              // matching TOraSessionOptionsCharsetEditor's direct base TStringProperty.
              FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// If TOraSessionOptionsCharsetEditor's class constructor throws, RunClassConstructor
            /// raises a TypeInitializationException. That exception propagates out of this static
            /// constructor and leaves this meta type unusable in the AppDomain.
            /// </summary>
            static MetaOraSessionOptionsCharsetEditor() { ClassInstance = new JallaRel.Odac.Design.TOraSessionOptionsCharsetEditor.MetaOraSessionOptionsCharsetEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraSessionOptionsCharsetEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // Creates a TOraSessionOptionsCharsetEditor from the designer and property count
              // supplied by the caller.
              object result = new JallaRel.Odac.Design.TOraSessionOptionsCharsetEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraPackageNameEditor : TStringProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaOraPackageNameEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
          {
            /// <summary>
            /// Meta constructor for the package name editor. The attributes on this class are
            /// listed in the reverse order of some siblings, which has no effect.
            /// </summary>
            public MetaOraPackageNameEditor() : base()
            {
              // Stores the handle of TOraPackageNameEditor so this meta object can be matched to
              // the editor type it produces.
              FInstanceTypeHandle = typeof(TOraPackageNameEditor).TypeHandle; 
              FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Creates the package-name meta singleton before touching TOraPackageNameEditor's
            /// static setup, following the same meta-first order as every string editor here.
            /// </summary>
            static MetaOraPackageNameEditor() { ClassInstance = new JallaRel.Odac.Design.TOraPackageNameEditor.MetaOraPackageNameEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraPackageNameEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // A fresh TOraPackageNameEditor is returned on each call, built from ADesigner and
              // APropCount exactly as received.
              object result = new JallaRel.Odac.Design.TOraPackageNameEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraQueueNameEditor : TStringProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaOraQueueNameEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
          {
            /// <summary>
            /// Meta constructor for the queue name editor, one level below the string-property meta
            /// base type.
            /// </summary>
            public MetaOraQueueNameEditor() : base()
            {
              // Handle of TOraQueueNameEditor, kept on the meta object. Getting it through typeof
              // does not run that type's static constructor.
              FInstanceTypeHandle = typeof(TOraQueueNameEditor).TypeHandle; 
              FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Runs once. It assigns ClassInstance and then forces TOraQueueNameEditor's static
            /// constructor, which does nothing if that has already run.
            /// </summary>
            static MetaOraQueueNameEditor() { ClassInstance = new JallaRel.Odac.Design.TOraQueueNameEditor.MetaOraQueueNameEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraQueueNameEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // Builds the queue name editor for the designer and property count. The object
              // result variable only holds the value for the return.
              object result = new JallaRel.Odac.Design.TOraQueueNameEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraQueueTableNameEditor : TStringProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaOraQueueTableNameEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
          {
            /// <summary>
            /// Meta constructor for the queue table name editor.
            /// MetaOraQueueAdminQueueTableNameEditor derives from this class, so this body also
            /// runs first whenever that subclass is constructed.
            /// </summary>
            public MetaOraQueueTableNameEditor() : base()
            {
              // Sets the handle to TOraQueueTableNameEditor. When the queue-admin subclass runs
              // this constructor through base(), its own constructor then replaces this value.
              FInstanceTypeHandle = typeof(TOraQueueTableNameEditor).TypeHandle; 
              // Also replaced by the queue-admin subclass. For an instance of this class itself,
              // the parent stays at the string-property meta member.
              FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// This ClassInstance is also read as FClassParent by the queue-admin table-name meta
            /// object below. That read starts this static constructor first if it has not yet run.
            /// </summary>
            static MetaOraQueueTableNameEditor() { ClassInstance = new JallaRel.Odac.Design.TOraQueueTableNameEditor.MetaOraQueueTableNameEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraQueueTableNameEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // Returns a new TOraQueueTableNameEditor typed as object for the given designer and
              // property count.
              object result = new JallaRel.Odac.Design.TOraQueueTableNameEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraQueueAdminQueueTableNameEditor : TOraQueueTableNameEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaOraQueueAdminQueueTableNameEditor : TOraQueueTableNameEditor.MetaOraQueueTableNameEditor
          {
            /// <summary>
            /// Derives from MetaOraQueueTableNameEditor, so base() first runs that constructor,
            /// which sets both fields for TOraQueueTableNameEditor. The two assignments below then
            /// replace them for the queue-admin editor.
            /// </summary>
            public MetaOraQueueAdminQueueTableNameEditor() : base()
            {
              // Overrides the handle set by the parent meta constructor. Without this line, this
              // meta object would still describe TOraQueueTableNameEditor.
              FInstanceTypeHandle = typeof(TOraQueueAdminQueueTableNameEditor).TypeHandle; 
              // Points FClassParent at the parent meta's ClassInstance, mirroring the editor's
              // inheritance from TOraQueueTableNameEditor. The chain runs from this object to
              // MetaOraQueueTableNameEditor.ClassInstance, whose own FClassParent is the
              // string-property meta member. Reading ClassInstance runs the parent meta's static
              // constructor first if it has not yet run.
              FClassParent = TOraQueueTableNameEditor.MetaOraQueueTableNameEditor.ClassInstance;   
            }
            
            /// <summary>
            /// Creating the instance here runs both meta constructors, parent first. Only after
            /// that does it force TOraQueueAdminQueueTableNameEditor's static setup, so
            /// ClassInstance is set by then.
            /// </summary>
            static MetaOraQueueAdminQueueTableNameEditor() { ClassInstance = new JallaRel.Odac.Design.TOraQueueAdminQueueTableNameEditor.MetaOraQueueAdminQueueTableNameEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraQueueAdminQueueTableNameEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // This override replaces the parent meta's factory, so asking this meta object for
              // an editor yields a TOraQueueAdminQueueTableNameEditor rather than the base queue
              // table name editor.
              object result = new JallaRel.Odac.Design.TOraQueueAdminQueueTableNameEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TQueueMessagePropertiesDelayEditor : TIntegerProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaQueueMessagePropertiesDelayEditor : Borland.Vcl.Design.TIntegerProperty.__nf758f2b1a95f4261a56d12e7
          {
            /// <summary>
            /// Meta constructor for the queue-message delay editor. Here base() runs the
            /// integer-property meta constructor, the first of the editors in this namespace built
            /// on TIntegerProperty.
            /// </summary>
            public MetaQueueMessagePropertiesDelayEditor() : base()
            {
              // Records TQueueMessagePropertiesDelayEditor as the described type.
              FInstanceTypeHandle = typeof(TQueueMessagePropertiesDelayEditor).TypeHandle; 
              // The parent link is read through the integer-property meta type, matching this
              // editor's direct base TIntegerProperty rather than TStringProperty.
              FClassParent = Borland.Vcl.Design.TIntegerProperty.__nf758f2b1a95f4261a56d12e7.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Sets ClassInstance, then forces TQueueMessagePropertiesDelayEditor's static
            /// constructor, in the same meta-first order used throughout.
            /// </summary>
            static MetaQueueMessagePropertiesDelayEditor() { ClassInstance = new JallaRel.Odac.Design.TQueueMessagePropertiesDelayEditor.MetaQueueMessagePropertiesDelayEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TQueueMessagePropertiesDelayEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // Integer property editors are built with the same designer and count arguments as
              // the string editors, so the factory signature is identical.
              object result = new JallaRel.Odac.Design.TQueueMessagePropertiesDelayEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TQueueMessagePropertiesExpirationEditor : TIntegerProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaQueueMessagePropertiesExpirationEditor : Borland.Vcl.Design.TIntegerProperty.__nf758f2b1a95f4261a56d12e7
          {
            /// <summary>
            /// Meta constructor for the message expiration editor, another integer-property editor.
            /// </summary>
            public MetaQueueMessagePropertiesExpirationEditor() : base()
            {
              FInstanceTypeHandle = typeof(TQueueMessagePropertiesExpirationEditor).TypeHandle; 
              // Parent taken from the integer-property meta member __nb235c1e93c71e7796b98d39c
              // when this object is constructed.
              FClassParent = Borland.Vcl.Design.TIntegerProperty.__nf758f2b1a95f4261a56d12e7.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// At most one run per AppDomain. ClassInstance is assigned before
            /// TQueueMessagePropertiesExpirationEditor's class constructor is forced.
            /// </summary>
            static MetaQueueMessagePropertiesExpirationEditor() { ClassInstance = new JallaRel.Odac.Design.TQueueMessagePropertiesExpirationEditor.MetaQueueMessagePropertiesExpirationEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TQueueMessagePropertiesExpirationEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // Returns a new TQueueMessagePropertiesExpirationEditor for the caller's designer
              // and property count.
              object result = new JallaRel.Odac.Design.TQueueMessagePropertiesExpirationEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TDequeueOptionsWaitTimeoutEditor : TIntegerProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaDequeueOptionsWaitTimeoutEditor : Borland.Vcl.Design.TIntegerProperty.__nf758f2b1a95f4261a56d12e7
          {
            /// <summary>
            /// Meta constructor for the dequeue wait-timeout editor. Its fields are set only after
            /// the integer-property meta constructor has run.
            /// </summary>
            public MetaDequeueOptionsWaitTimeoutEditor() : base()
            {
              // Handle of TDequeueOptionsWaitTimeoutEditor, fixed for the type, so repeated
              // constructions store an equal value.
              FInstanceTypeHandle = typeof(TDequeueOptionsWaitTimeoutEditor).TypeHandle; 
              FClassParent = Borland.Vcl.Design.TIntegerProperty.__nf758f2b1a95f4261a56d12e7.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Publishes the wait-timeout meta singleton, then runs the editor's static
            /// constructor. An exception there surfaces as a TypeInitializationException from this
            /// meta type.
            /// </summary>
            static MetaDequeueOptionsWaitTimeoutEditor() { ClassInstance = new JallaRel.Odac.Design.TDequeueOptionsWaitTimeoutEditor.MetaDequeueOptionsWaitTimeoutEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDequeueOptionsWaitTimeoutEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // Builds the wait-timeout editor and hands it back as object.
              object result = new JallaRel.Odac.Design.TDequeueOptionsWaitTimeoutEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraQueueAdminRetentionTimeEditor : TIntegerProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaOraQueueAdminRetentionTimeEditor : Borland.Vcl.Design.TIntegerProperty.__nf758f2b1a95f4261a56d12e7
          {
            /// <summary>
            /// Meta constructor for the queue admin retention time editor, derived from the
            /// integer-property meta base type.
            /// </summary>
            public MetaOraQueueAdminRetentionTimeEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraQueueAdminRetentionTimeEditor).TypeHandle; 
              // Same integer-property parent member as the other TIntegerProperty editors in this
              // namespace.
              FClassParent = Borland.Vcl.Design.TIntegerProperty.__nf758f2b1a95f4261a56d12e7.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Creates ClassInstance first and only then forces TOraQueueAdminRetentionTimeEditor's
            /// class constructor.
            /// </summary>
            static MetaOraQueueAdminRetentionTimeEditor() { ClassInstance = new JallaRel.Odac.Design.TOraQueueAdminRetentionTimeEditor.MetaOraQueueAdminRetentionTimeEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraQueueAdminRetentionTimeEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // Returns a new retention time editor. APropCount is forwarded without any check.
              object result = new JallaRel.Odac.Design.TOraQueueAdminRetentionTimeEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraTraceMaxTraceFileSizeEditor : TIntegerProperty 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaOraTraceMaxTraceFileSizeEditor : Borland.Vcl.Design.TIntegerProperty.__nf758f2b1a95f4261a56d12e7
          {
            /// <summary>
            /// Meta constructor for the trace file size editor, the last of the integer-property
            /// editors here.
            /// </summary>
            public MetaOraTraceMaxTraceFileSizeEditor() : base()
            {
              // Stores TOraTraceMaxTraceFileSizeEditor's handle so that this meta object and its
              // factory refer to the same type.
              FInstanceTypeHandle = typeof(TOraTraceMaxTraceFileSizeEditor).TypeHandle; 
              FClassParent = Borland.Vcl.Design.TIntegerProperty.__nf758f2b1a95f4261a56d12e7.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Runs once. It assigns ClassInstance, then runs the trace-size editor's static
            /// constructor unless that has already happened.
            /// </summary>
            static MetaOraTraceMaxTraceFileSizeEditor() { ClassInstance = new JallaRel.Odac.Design.TOraTraceMaxTraceFileSizeEditor.MetaOraTraceMaxTraceFileSizeEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraTraceMaxTraceFileSizeEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
            {
              // Each call yields a separate TOraTraceMaxTraceFileSizeEditor for the designer and
              // property count.
              object result = new JallaRel.Odac.Design.TOraTraceMaxTraceFileSizeEditor(ADesigner, APropCount); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraSessionEditor : JallaRel.Dac.Design.TDAConnectionEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaOraSessionEditor : JallaRel.Dac.Design.TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef
          {
            /// <summary>
            /// Meta constructor for the session component editor. base() runs the meta constructor
            /// of TDAConnectionEditor's meta type, because this editor extends a connection editor
            /// rather than a property editor.
            /// </summary>
            public MetaOraSessionEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraSessionEditor).TypeHandle; 
              // The parent link is read from the connection-editor meta type's
              // __nb235c1e93c71e7796b98d39c member, matching the editor's direct base.
              FClassParent = JallaRel.Dac.Design.TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Assigns ClassInstance before forcing TOraSessionEditor's static setup. The factory
            /// declared on this line takes a Component and a designer, with the component first,
            /// unlike the property-editor factories.
            /// </summary>
            static MetaOraSessionEditor() { ClassInstance = new JallaRel.Odac.Design.TOraSessionEditor.MetaOraSessionEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraSessionEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Creates the session editor for the given component and designer and returns it as
              // object. Both arguments are passed on without a null check.
              object result = new JallaRel.Odac.Design.TOraSessionEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraDataSetEditor : JallaRel.Dac.Design.TDADataSetEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaOraDataSetEditor : JallaRel.Dac.Design.TDADataSetEditor.__n996631667d4a9131ecb5a1e4
          {
            /// <summary>
            /// Meta constructor for the data set component editor. Four other meta classes here
            /// derive from it, so this body runs first for each of them.
            /// </summary>
            public MetaOraDataSetEditor() : base()
            {
              // Records TOraDataSetEditor's handle. Subclass meta constructors replace it with
              // their own editor type.
              FInstanceTypeHandle = typeof(TOraDataSetEditor).TypeHandle; 
              // Links to the TDADataSetEditor meta level. This value stays only on instances of
              // this class, because subclasses point FClassParent at this class's ClassInstance
              // instead.
              FClassParent = JallaRel.Dac.Design.TDADataSetEditor.__n996631667d4a9131ecb5a1e4.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// This ClassInstance is read as FClassParent by the query, smart query, table and
            /// stored-procedure meta constructors. Any of those reads runs this static constructor
            /// first if needed.
            /// </summary>
            static MetaOraDataSetEditor() { ClassInstance = new JallaRel.Odac.Design.TOraDataSetEditor.MetaOraDataSetEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraDataSetEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Builds a TOraDataSetEditor for the component and designer. Subclass meta types
              // override this method to build their own editor types instead.
              object result = new JallaRel.Odac.Design.TOraDataSetEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraQueryEditor : TOraDataSetEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaOraQueryEditor : TOraDataSetEditor.MetaOraDataSetEditor
          {
            /// <summary>
            /// base() runs MetaOraDataSetEditor's constructor first, and the two assignments below
            /// then replace both fields for the query editor.
            /// </summary>
            public MetaOraQueryEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraQueryEditor).TypeHandle; 
              // Chains to the data set meta singleton, following TOraQueryEditor's inheritance
              // from TOraDataSetEditor.
              FClassParent = TOraDataSetEditor.MetaOraDataSetEditor.ClassInstance;   
            }
            
            /// <summary>
            /// Constructing the instance runs the data set meta constructor, then this one. After
            /// that it forces TOraQueryEditor's static constructor.
            /// </summary>
            static MetaOraQueryEditor() { ClassInstance = new JallaRel.Odac.Design.TOraQueryEditor.MetaOraQueryEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraQueryEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Returns a TOraQueryEditor rather than the base data set editor, replacing the
              // parent meta's factory.
              object result = new JallaRel.Odac.Design.TOraQueryEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TSmartQueryEditor : TOraDataSetEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaSmartQueryEditor : TOraDataSetEditor.MetaOraDataSetEditor
          {
            /// <summary>
            /// Meta constructor for the smart query editor, one level below MetaOraDataSetEditor,
            /// like the query editor's meta class.
            /// </summary>
            public MetaSmartQueryEditor() : base()
            {
              FInstanceTypeHandle = typeof(TSmartQueryEditor).TypeHandle; 
              // Reading MetaOraDataSetEditor.ClassInstance here starts that type's static
              // constructor if it has not yet run, before the value is stored.
              FClassParent = TOraDataSetEditor.MetaOraDataSetEditor.ClassInstance;   
            }
            
            /// <summary>
            /// Publishes the smart query meta singleton and then runs TSmartQueryEditor's class
            /// constructor.
            /// </summary>
            static MetaSmartQueryEditor() { ClassInstance = new JallaRel.Odac.Design.TSmartQueryEditor.MetaSmartQueryEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TSmartQueryEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Creates a TSmartQueryEditor for the component and designer given.
              object result = new JallaRel.Odac.Design.TSmartQueryEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraTableEditor : TOraDataSetEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaOraTableEditor : TOraDataSetEditor.MetaOraDataSetEditor
          {
            /// <summary>
            /// Meta constructor for the table component editor. Both fields left by the data set
            /// meta constructor are replaced below.
            /// </summary>
            public MetaOraTableEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraTableEditor).TypeHandle; 
              // Parent is the data set meta singleton, so the chain is this object, then
              // MetaOraDataSetEditor.ClassInstance, then the TDADataSetEditor meta level.
              FClassParent = TOraDataSetEditor.MetaOraDataSetEditor.ClassInstance;   
            }
            
            /// <summary>
            /// Runs once. It sets ClassInstance, then forces TOraTableEditor's static setup.
            /// </summary>
            static MetaOraTableEditor() { ClassInstance = new JallaRel.Odac.Design.TOraTableEditor.MetaOraTableEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraTableEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Returns a new TOraTableEditor typed as object.
              object result = new JallaRel.Odac.Design.TOraTableEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraStoredProcEditor : TOraDataSetEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaOraStoredProcEditor : TOraDataSetEditor.MetaOraDataSetEditor
          {
            /// <summary>
            /// Meta constructor for the stored procedure editor, the fourth meta class built on
            /// MetaOraDataSetEditor.
            /// </summary>
            public MetaOraStoredProcEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraStoredProcEditor).TypeHandle; 
              // Same data set meta parent as the query, smart query and table meta objects.
              FClassParent = TOraDataSetEditor.MetaOraDataSetEditor.ClassInstance;   
            }
            
            /// <summary>
            /// ClassInstance first, then TOraStoredProcEditor's class constructor, keeping the
            /// meta-first order.
            /// </summary>
            static MetaOraStoredProcEditor() { ClassInstance = new JallaRel.Odac.Design.TOraStoredProcEditor.MetaOraStoredProcEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraStoredProcEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Builds a TOraStoredProcEditor from the component and designer.
              object result = new JallaRel.Odac.Design.TOraStoredProcEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraSQLEditor : JallaRel.Dac.Design.TDASQLEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaOraSQLEditor : JallaRel.Dac.Design.TDASQLEditor.__n70c85409aa0a74fa862f86b4
          {
            /// <summary>
            /// Meta constructor for the SQL component editor, built on the TDASQLEditor meta type.
            /// </summary>
            public MetaOraSQLEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraSQLEditor).TypeHandle; 
              // Parent read through the TDASQLEditor meta type, matching the editor's direct base.
              FClassParent = JallaRel.Dac.Design.TDASQLEditor.__n70c85409aa0a74fa862f86b4.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Sets the SQL editor's meta singleton, then runs TOraSQLEditor's static constructor.
            /// </summary>
            static MetaOraSQLEditor() { ClassInstance = new JallaRel.Odac.Design.TOraSQLEditor.MetaOraSQLEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraSQLEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Returns a new TOraSQLEditor for the given component and designer.
              object result = new JallaRel.Odac.Design.TOraSQLEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraScriptEditor : JallaRel.Dac.Design.TDAScriptEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaOraScriptEditor : JallaRel.Dac.Design.TDAScriptEditor.__n089dd9fc4605a6ad039c9215
          {
            /// <summary>
            /// Meta constructor for the script editor, built on the TDAScriptEditor meta type.
            /// </summary>
            public MetaOraScriptEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraScriptEditor).TypeHandle; 
              // Parent link from the TDAScriptEditor meta level, read when this object is
              // constructed.
              FClassParent = JallaRel.Dac.Design.TDAScriptEditor.__n089dd9fc4605a6ad039c9215.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Runs once. It publishes ClassInstance, then forces TOraScriptEditor's class
            /// constructor.
            /// </summary>
            static MetaOraScriptEditor() { ClassInstance = new JallaRel.Odac.Design.TOraScriptEditor.MetaOraScriptEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraScriptEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Creates the script editor. AComponent and ADesigner are forwarded in the same
              // order they arrive.
              object result = new JallaRel.Odac.Design.TOraScriptEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraErrorHandlerEditor : JallaRel.Dac.Design.TDAComponentEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaOraErrorHandlerEditor : JallaRel.Dac.Design.TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
          {
            /// <summary>
            /// Meta constructor for the error handler editor. It sits on the TDAComponentEditor
            /// meta type, which the queue table, queue admin and package editors below also use.
            /// </summary>
            public MetaOraErrorHandlerEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraErrorHandlerEditor).TypeHandle; 
              // Parent read through the TDAComponentEditor meta type, the same level used by the
              // three component editors that follow.
              FClassParent = JallaRel.Dac.Design.TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Creates the error handler meta singleton before forcing TOraErrorHandlerEditor's
            /// static setup.
            /// </summary>
            static MetaOraErrorHandlerEditor() { ClassInstance = new JallaRel.Odac.Design.TOraErrorHandlerEditor.MetaOraErrorHandlerEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraErrorHandlerEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Returns a new TOraErrorHandlerEditor as object.
              object result = new JallaRel.Odac.Design.TOraErrorHandlerEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraUpdateSQLEditor : JallaRel.Dac.Design.TDAUpdateSQLEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaOraUpdateSQLEditor : JallaRel.Dac.Design.TDAUpdateSQLEditor.__ne82910465057ada02a050037
          {
            /// <summary>
            /// Meta constructor for the update SQL editor, built on the TDAUpdateSQLEditor meta
            /// type.
            /// </summary>
            public MetaOraUpdateSQLEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraUpdateSQLEditor).TypeHandle; 
              // Links to the TDAUpdateSQLEditor meta level, matching the editor's direct base.
              FClassParent = JallaRel.Dac.Design.TDAUpdateSQLEditor.__ne82910465057ada02a050037.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Runs at most once per AppDomain. ClassInstance is set before TOraUpdateSQLEditor's
            /// class constructor runs.
            /// </summary>
            static MetaOraUpdateSQLEditor() { ClassInstance = new JallaRel.Odac.Design.TOraUpdateSQLEditor.MetaOraUpdateSQLEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraUpdateSQLEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Builds the update SQL editor for the component and designer.
              object result = new JallaRel.Odac.Design.TOraUpdateSQLEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraQueueTableEditor : JallaRel.Dac.Design.TDAComponentEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaOraQueueTableEditor : JallaRel.Dac.Design.TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
          {
            /// <summary>
            /// Meta constructor for the queue table component editor, on the TDAComponentEditor
            /// meta type.
            /// </summary>
            public MetaOraQueueTableEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraQueueTableEditor).TypeHandle; 
              // Same TDAComponentEditor meta parent as the error handler editor.
              FClassParent = JallaRel.Dac.Design.TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Publishes the queue table meta singleton, then runs TOraQueueTableEditor's static
            /// constructor.
            /// </summary>
            static MetaOraQueueTableEditor() { ClassInstance = new JallaRel.Odac.Design.TOraQueueTableEditor.MetaOraQueueTableEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraQueueTableEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Returns a new TOraQueueTableEditor. No editor is kept by the meta object.
              object result = new JallaRel.Odac.Design.TOraQueueTableEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraQueueAdminEditor : JallaRel.Dac.Design.TDAComponentEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.CLSCompliant(false)] [ComVisible(false)]
          public partial class MetaOraQueueAdminEditor : JallaRel.Dac.Design.TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
          {
            /// <summary>
            /// Meta constructor for the queue admin component editor.
            /// </summary>
            public MetaOraQueueAdminEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraQueueAdminEditor).TypeHandle; 
              // Parent from the TDAComponentEditor meta level, read at construction time.
              FClassParent = JallaRel.Dac.Design.TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Creates ClassInstance, then forces TOraQueueAdminEditor's class constructor, which
            /// does nothing if that has already run.
            /// </summary>
            static MetaOraQueueAdminEditor() { ClassInstance = new JallaRel.Odac.Design.TOraQueueAdminEditor.MetaOraQueueAdminEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraQueueAdminEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Builds a TOraQueueAdminEditor from the component and designer.
              object result = new JallaRel.Odac.Design.TOraQueueAdminEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
	
	[TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraPackageEditor : JallaRel.Dac.Design.TDAComponentEditor 
	{
          #region INTERNAL_USE_ONLY
          [System.Runtime.InteropServices.ComVisible(false)] [System.CLSCompliant(false)]
          public partial class MetaOraPackageEditor : JallaRel.Dac.Design.TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
          {
            /// <summary>
            /// Meta constructor for the package component editor, the last one on the
            /// TDAComponentEditor meta type.
            /// </summary>
            public MetaOraPackageEditor() : base()
            {
              FInstanceTypeHandle = typeof(TOraPackageEditor).TypeHandle; 
              // Shares the TDAComponentEditor meta parent with the error handler, queue table and
              // queue admin editors.
              FClassParent = JallaRel.Dac.Design.TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;   
            }
            
            /// <summary>
            /// Sets the package editor's meta singleton, then runs TOraPackageEditor's static
            /// setup.
            /// </summary>
            static MetaOraPackageEditor() { ClassInstance = new JallaRel.Odac.Design.TOraPackageEditor.MetaOraPackageEditor(); System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraPackageEditor).TypeHandle);  }  public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, IDesigner ADesigner)
            {
              // Returns a fresh TOraPackageEditor for the given component and designer, typed as
              // object.
              object result = new JallaRel.Odac.Design.TOraPackageEditor(AComponent, ADesigner); return result;
			}
          }
          #endregion INTERNAL_USE_ONLY 
	}
	
}
