/*
 * Pairs five queue classes of the OraAQ unit with a nested Meta class that describes each one at
 * runtime. Each Meta stores the outer type's handle, and the Meta classes of TQueueAgents,
 * TQueueTableList and TQueueAgent also set FClassParent from a static member of their base class's
 * Meta, linking them to their base class's Meta. Each Meta's static constructor builds the single
 * shared Instance, then forces the outer class's static initializer to run. The
 * __n44d8890f883820620ec58307 overloads let code that holds only a Meta create objects through the
 * matching constructor of the outer class.
 */
namespace JallaRel.Odac
{
	using System;
	using System.Runtime.InteropServices;
	using Borland.Delphi;
	using Borland.Vcl;
	
	[TUnitNameAttribute("JallaRel.Odac.OraAQ")]
	public partial class TQueueAgents : Borland.Vcl.TOwnedCollection
	{
		[CLSCompliant(false), System.Runtime.InteropServices.ComVisibleAttribute(false)]
		public class Meta : Borland.Vcl.TOwnedCollection.__n8a68af197ef94bce945cea73
		{
			public static Meta Instance;
			
			public Meta():base()
			{
				// The stored handle ties this Meta to TQueueAgents, so the base class can find the
				// type it describes.
				FInstanceTypeHandle = typeof(TQueueAgents).TypeHandle;
				// Links this Meta to the base collection's Meta member rather than to a fresh
				// object.
				FClassParent = Borland.Vcl.TOwnedCollection.__n8a68af197ef94bce945cea73.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				// Instance is assigned before the outer class is initialized, so a TQueueAgents
				// static initializer that reads Meta.Instance sees a non-null value.
				Instance = new Meta();
				// Using a nested class does not run the outer class's static constructor by
				// itself, so this call forces it.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TQueueAgents).TypeHandle);
			}
			
			public virtual new object __n44d8890f883820620ec58307()
			{
				object result;
				result = new TQueueAgents();
				return result;
			}
			
			/// <summary>
			/// Each overload forwards its arguments unchanged to the TQueueAgents constructor with
			/// the same parameter list.
			/// </summary>
			public virtual new object __n44d8890f883820620ec58307(System.MarshalByRefObject AOwner)
			{
				object result;
				result = new TQueueAgents(AOwner);
				return result;
			}
			
			/// <summary>
			/// ItemClass is a Meta-level class reference, so the collection receives the item type
			/// to create rather than an item object.
			/// </summary>
			public virtual new object __n44d8890f883820620ec58307(System.MarshalByRefObject AOwner, [TAliasType(typeof(TCollectionItem.__n60825413b35711fca7359582))] TCollectionItem.__n60825413b35711fca7359582 ItemClass)
			{
				object result;
				result = new TQueueAgents(AOwner, ItemClass);
				return result;
			}
		}
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraAQ")]
	public partial class TQueueMessage : IDisposable
	{
		[CLSCompliant(false), System.Runtime.InteropServices.ComVisibleAttribute(false)]
		public class Meta : Borland.Delphi.__na21253d601aa31a4612b438b
		{
			public static Meta Instance;
			
			public Meta():base()
			{
				// Unlike the collection Meta classes, this one sets no FClassParent, so that field
				// keeps the value left by the base constructor.
				FInstanceTypeHandle = typeof(TQueueMessage).TypeHandle;
			}
			
			static Meta()
			{
				Instance = new Meta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TQueueMessage).TypeHandle);
			}
			
			public virtual new object __n44d8890f883820620ec58307()
			{
				object result;
				result = new TQueueMessage();
				return result;
			}
			
			/// <summary>
			/// The attribute records null as the default for MessageProperties, and the string,
			/// byte array and TOraObject overloads differ only in payload type.
			/// </summary>
			public virtual new object __n44d8890f883820620ec58307([In] string Payload, [DefaultParameterValue(null)] TQueueMessageProperties MessageProperties)
			{
				object result;
				result = new TQueueMessage(Payload, MessageProperties);
				return result;
			}
			
			public virtual new object __n44d8890f883820620ec58307([In] byte[] Payload, [DefaultParameterValue(null)] TQueueMessageProperties MessageProperties)
			{
				object result;
				result = new TQueueMessage(Payload, MessageProperties);
				return result;
			}
			
			public virtual new object __n44d8890f883820620ec58307(TOraObject Payload, [DefaultParameterValue(null)] TQueueMessageProperties MessageProperties)
			{
				object result;
				result = new TQueueMessage(Payload, MessageProperties);
				return result;
			}
		}
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraAQ")]
	public partial class TQueueTableList : TThreadList
	{
		[CLSCompliant(false), System.Runtime.InteropServices.ComVisibleAttribute(false)]
		public class Meta : TThreadList.__n5713730ce5b3e8d9e5f6d7e3
		{
			public static Meta Instance;
			
			public Meta():base()
			{
				FInstanceTypeHandle = typeof(TQueueTableList).TypeHandle;
				// FClassParent comes from the Meta class of TThreadList, matching the outer
				// class's base type.
				FClassParent = TThreadList.__n5713730ce5b3e8d9e5f6d7e3.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				Instance = new Meta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TQueueTableList).TypeHandle);
			}
			
			public virtual new object __n44d8890f883820620ec58307()
			{
				object result;
				result = new TQueueTableList();
				return result;
			}
		}
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraAQ")]
	public partial class TQueueAgent : TCollectionItem
	{
		[CLSCompliant(false), System.Runtime.InteropServices.ComVisibleAttribute(false)]
		public class Meta : TCollectionItem.__n60825413b35711fca7359582
		{
			public static Meta Instance;
			
			public Meta():base()
			{
				FInstanceTypeHandle = typeof(TQueueAgent).TypeHandle;
				FClassParent = TCollectionItem.__n60825413b35711fca7359582.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				Instance = new Meta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TQueueAgent).TypeHandle);
			}
			
			public virtual new object __n44d8890f883820620ec58307()
			{
				object result;
				result = new TQueueAgent();
				return result;
			}
			
			/// <summary>
			/// This overload overrides the base item Meta's method instead of hiding it, so a call
			/// through the base type creates a TQueueAgent bound to Collection.
			/// </summary>
			public override object __n44d8890f883820620ec58307(TCollection Collection)
			{
				object result;
				result = new TQueueAgent(Collection);
				return result;
			}
		}
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraAQ")]
	public partial class TOraAQUtils
	{
		[CLSCompliant(false), System.Runtime.InteropServices.ComVisibleAttribute(false)]
		public class Meta : Borland.Delphi.__na21253d601aa31a4612b438b
		{
			public static Meta Instance;
			
			public Meta():base()
			{
				FInstanceTypeHandle = typeof(TOraAQUtils).TypeHandle;
			}
			
			static Meta()
			{
				Instance = new Meta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraAQUtils).TypeHandle);
			}
			
			/// <summary>
			/// TOraAQUtils has only a parameterless constructor here, so this is its single factory
			/// overload.
			/// </summary>
			public virtual new object __n44d8890f883820620ec58307()
			{
				object result;
				result = new TOraAQUtils();
				return result;
			}
		}
	}
}
