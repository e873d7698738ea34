/*
 * Gives each Oracle connection-pool type a Meta companion with a shared static instance, a type
 * handle, a parent link and a factory method. The pool manager's meta also offers GetConnection.
 * It lazily creates one shared TOraConnectionPoolManager under a lock and then asks that manager
 * for a connection. The three pool metas share one factory signature taking a manager and
 * connection parameters, and each overrides its base so the same call yields the matching pool
 * class.
 */
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Odac
{
	[TUnitNameAttribute("JallaRel.Odac.OraConnectionPool")]
	public partial class TOraConnectionPoolManager : TCRConnectionPoolManager
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TCRConnectionPoolManager.__ne4579be4414b73b1e1eac582
		{ public static Meta nh;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraConnectionPoolManager).TypeHandle;
				FClassParent = TCRConnectionPoolManager.__ne4579be4414b73b1e1eac582.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				nh = new TOraConnectionPoolManager.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraConnectionPoolManager).TypeHandle);
			}
			
			/// <summary>
			/// Ignores the receiver's own state and uses the static ConnectionPoolManager field,
			/// which is created on the first call. For example, if two threads call at once, they
			/// take the lock in turn. The first finds null and creates the manager, the second
			/// finds it set and skips creation, and both then call InternalGetConnection on the
			/// same object.
			/// </summary>
			public override TCRConnection GetConnection(TCRConnectionParameters ConnectionParameters)
			{
				TCRConnection result = null;
				JallaRel.Odac.Units.OraConnectionPool.LockPoolManagerCreate.Enter();
				try
				{
					// If the TOraConnectionPoolManager constructor throws, the finally block still
					// releases the lock and the field stays null, so the next call tries again.
					if (JallaRel.Odac.Units.OraConnectionPool.ConnectionPoolManager == null)
						JallaRel.Odac.Units.OraConnectionPool.ConnectionPoolManager = new TOraConnectionPoolManager();
				}
				finally
				{
					JallaRel.Odac.Units.OraConnectionPool.LockPoolManagerCreate.Leave();
				}
				// Runs after the lock is released, so only creation of the manager is serialized.
				// Concurrent connection requests enter InternalGetConnection without holding
				// LockPoolManagerCreate.
				result = JallaRel.Odac.Units.OraConnectionPool.ConnectionPoolManager.InternalGetConnection(ConnectionParameters);
				return result;
			}
			
			/// <summary>
			/// A separate virtual factory that builds a new manager on each call. It neither reads
			/// nor replaces the shared ConnectionPoolManager field.
			/// </summary>
			public virtual Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new TOraConnectionPoolManager();
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraConnectionPool")]
	public partial class TOraLocalConnectionPool : TCRLocalConnectionPool
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TCRLocalConnectionPool.__n964de598c86efd60596b4fe6
		{ public static Meta ni;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraLocalConnectionPool).TypeHandle;
				FClassParent = TCRLocalConnectionPool.__n964de598c86efd60596b4fe6.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				ni = new TOraLocalConnectionPool.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraLocalConnectionPool).TypeHandle);
			}
			
			/// <summary>
			/// Overrides the local-pool factory, so a call through the base meta produces a
			/// TOraLocalConnectionPool. Manager and ConnectionParameters are handed to the
			/// constructor unchanged.
			/// </summary>
			public override Object __n44d8890f883820620ec58307(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters)
			{
				Object result = null;
				result = new TOraLocalConnectionPool(Manager, ConnectionParameters);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraConnectionPool")]
	public partial class TOraOCIConnectionPool : TCRConnectionPool
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TCRConnectionPool.__n6910e6ef352d70366c57ab72
		{ public static Meta nj;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraOCIConnectionPool).TypeHandle;
				FClassParent = TCRConnectionPool.__n6910e6ef352d70366c57ab72.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				nj = new TOraOCIConnectionPool.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraOCIConnectionPool).TypeHandle);
			}
			
			/// <summary>
			/// This meta and TOraMTSConnectionPool.Meta override the same TCRConnectionPool
			/// factory. Which pool type results depends only on which meta object receives the
			/// call.
			/// </summary>
			public override Object __n44d8890f883820620ec58307(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters)
			{
				Object result = null;
				result = new TOraOCIConnectionPool(Manager, ConnectionParameters);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraConnectionPool")]
	public partial class TOraMTSConnectionPool : TCRConnectionPool
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TCRConnectionPool.__n6910e6ef352d70366c57ab72
		{ public static Meta nk;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraMTSConnectionPool).TypeHandle;
				FClassParent = TCRConnectionPool.__n6910e6ef352d70366c57ab72.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				nk = new TOraMTSConnectionPool.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraMTSConnectionPool).TypeHandle);
			}
			
			public override Object __n44d8890f883820620ec58307(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters)
			{
				Object result = null;
				result = new TOraMTSConnectionPool(Manager, ConnectionParameters);
				return result;
			}
		}
		
	}
	
	[TUnitNameAttribute("JallaRel.Odac.OraConnectionPool")]
	public partial class TOraConnectionParameters : TCRConnectionParameters
	{
		[ComVisible(false), CLSCompliant(false)]
		new public partial class Meta : JallaRel.Dac.TCRConnectionParameters.__ne3604efe6709e875c5cba322
		{ public static Meta nl;
			public Meta() : base()
			{
				FInstanceTypeHandle = typeof(TOraConnectionParameters).TypeHandle;
				FClassParent = TCRConnectionParameters.__ne3604efe6709e875c5cba322.__nb235c1e93c71e7796b98d39c;
			}
			
			static Meta()
			{
				nl = new TOraConnectionParameters.Meta();
				RuntimeHelpers.RunClassConstructor(typeof(TOraConnectionParameters).TypeHandle);
			}
			
			/// <summary>
			/// Overrides the parameter-set factory, so generic code creating parameters through the
			/// base meta gets a TOraConnectionParameters.
			/// </summary>
			public override Object __n44d8890f883820620ec58307()
			{
				Object result = null;
				result = new TOraConnectionParameters();
				return result;
			}
		}
		
	}
}
