/*
 * Supplies helper types for the connection-pool classes so their instances can be built through a
 * shared helper object. Each helper stores its outer type handle and parent link in its
 * constructor, and forces the outer static constructor after publishing its shared instance. The
 * pool manager's helper also overrides GetConnection: under a lock it lazily creates one shared
 * TOraConnectionPoolManager, then asks that manager for a connection. The three pool helpers take
 * the manager and the connection parameters and pass both to the pool constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Borland.Delphi;

namespace JallaRel.Odac
{
	[TUnitNameAttribute("JallaRel.Odac.OraConnectionPool")]
	public partial class TOraConnectionPoolManager : JallaRel.Dac.TCRConnectionPoolManager
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class dh : JallaRel.Dac.TCRConnectionPoolManager.__ne4579be4414b73b1e1eac582
		{ public static dh nh;
			public dh()
			{
				FInstanceTypeHandle = typeof(TOraConnectionPoolManager).TypeHandle;
				FClassParent = JallaRel.Dac.TCRConnectionPoolManager.__ne4579be4414b73b1e1eac582.__nb235c1e93c71e7796b98d39c;
			}
			static dh()
			{
				nh = new dh();
				RuntimeHelpers.RunClassConstructor(typeof(TOraConnectionPoolManager).TypeHandle);
			}

			/// <summary>
			/// Every caller goes through the same ConnectionPoolManager field, so all requests made
			/// here are served by one manager, whichever dh instance receives the call.
			/// </summary>
			public override JallaRel.Dac.TCRConnection GetConnection(JallaRel.Dac.TCRConnectionParameters ConnectionParameters)
			{
				// The lock guards only the null check and the creation, so two threads arriving
				// together cannot both build a manager.
				JallaRel.Odac.Units.OraConnectionPool.LockPoolManagerCreate.Enter();
				try
				{
					// Worked case: on the first call the field is null and a manager is created;
					// on every later call the check fails and the existing manager is reused.
					if (JallaRel.Odac.Units.OraConnectionPool.ConnectionPoolManager == null)
					{
						JallaRel.Odac.Units.OraConnectionPool.ConnectionPoolManager = new TOraConnectionPoolManager();
					}
				}
				finally
				{
					// Released in finally, so an exception from the TOraConnectionPoolManager
					// constructor does not leave the lock held.
					JallaRel.Odac.Units.OraConnectionPool.LockPoolManagerCreate.Leave();
				}
				// Runs after the lock is released, so LockPoolManagerCreate does not serialize the
				// connection request itself; ConnectionParameters is passed through unchanged.
				JallaRel.Dac.TCRConnection Result = JallaRel.Odac.Units.OraConnectionPool.ConnectionPoolManager.InternalGetConnection(ConnectionParameters);
				return Result;
			}

			public virtual object __n44d8890f883820620ec58307()
			{
				// Builds a manager without storing it in ConnectionPoolManager; only GetConnection
				// sets that field.
				object Result = new TOraConnectionPoolManager();
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraConnectionPool")]
	public partial class TOraLocalConnectionPool : JallaRel.Dac.TCRLocalConnectionPool
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class di : JallaRel.Dac.TCRLocalConnectionPool.__n964de598c86efd60596b4fe6
		{ public static di ni;
			public di()
			{
				FInstanceTypeHandle = typeof(TOraLocalConnectionPool).TypeHandle;
				FClassParent = JallaRel.Dac.TCRLocalConnectionPool.__n964de598c86efd60596b4fe6.__nb235c1e93c71e7796b98d39c;
			}
			static di()
			{
				ni = new di();
				RuntimeHelpers.RunClassConstructor(typeof(TOraLocalConnectionPool).TypeHandle);
			}

			/// <summary>
			/// Manager and ConnectionParameters are forwarded to the TOraLocalConnectionPool
			/// constructor; dj and dl do the same for their pool types.
			/// </summary>
			public override object __n44d8890f883820620ec58307(JallaRel.Dac.TCRConnectionPoolManager Manager, JallaRel.Dac.TCRConnectionParameters ConnectionParameters)
			{
				object Result = new TOraLocalConnectionPool(Manager, ConnectionParameters);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraConnectionPool")]
	public partial class TOraOCIConnectionPool : JallaRel.Dac.TCRConnectionPool
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class dj : JallaRel.Dac.TCRConnectionPool.__n6910e6ef352d70366c57ab72
		{ public static dj nj;
			public dj()
			{
				FInstanceTypeHandle = typeof(TOraOCIConnectionPool).TypeHandle;
				FClassParent = JallaRel.Dac.TCRConnectionPool.__n6910e6ef352d70366c57ab72.__nb235c1e93c71e7796b98d39c;
			}
			static dj()
			{
				nj = new dj();
				RuntimeHelpers.RunClassConstructor(typeof(TOraOCIConnectionPool).TypeHandle);
			}

			public override object __n44d8890f883820620ec58307(JallaRel.Dac.TCRConnectionPoolManager Manager, JallaRel.Dac.TCRConnectionParameters ConnectionParameters)
			{
				object Result = new TOraOCIConnectionPool(Manager, ConnectionParameters);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraConnectionPool")]
	public partial class TOraMTSConnectionPool : JallaRel.Dac.TCRConnectionPool
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class dl : JallaRel.Dac.TCRConnectionPool.__n6910e6ef352d70366c57ab72
		{ public static dl nk;
			public dl()
			{
				FInstanceTypeHandle = typeof(TOraMTSConnectionPool).TypeHandle;
				FClassParent = JallaRel.Dac.TCRConnectionPool.__n6910e6ef352d70366c57ab72.__nb235c1e93c71e7796b98d39c;
			}
			static dl()
			{
				nk = new dl();
				RuntimeHelpers.RunClassConstructor(typeof(TOraMTSConnectionPool).TypeHandle);
			}

			public override object __n44d8890f883820620ec58307(JallaRel.Dac.TCRConnectionPoolManager Manager, JallaRel.Dac.TCRConnectionParameters ConnectionParameters)
			{
				object Result = new TOraMTSConnectionPool(Manager, ConnectionParameters);
				return Result;
			}
		}
	}

	[TUnitNameAttribute("JallaRel.Odac.OraConnectionPool")]
	public partial class TOraConnectionParameters : JallaRel.Dac.TCRConnectionParameters
	{
		[CLSCompliant(false), ComVisible(false)]
		public new partial class dm : JallaRel.Dac.TCRConnectionParameters.__ne3604efe6709e875c5cba322
		{ public static dm nl;
			public dm()
			{
				FInstanceTypeHandle = typeof(TOraConnectionParameters).TypeHandle;
				FClassParent = JallaRel.Dac.TCRConnectionParameters.__ne3604efe6709e875c5cba322.__nb235c1e93c71e7796b98d39c;
			}
			static dm()
			{
				nl = new dm();
				RuntimeHelpers.RunClassConstructor(typeof(TOraConnectionParameters).TypeHandle);
			}

			public override object __n44d8890f883820620ec58307()
			{
				object Result = new TOraConnectionParameters();
				return Result;
			}
		}
	}
}
