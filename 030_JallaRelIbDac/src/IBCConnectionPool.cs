/*
 * Supplies Meta class objects for the IBC connection pool manager and the local connection pool,
 * so both can be created through class objects and are linked to their parent class objects. The
 * manager Meta takes its parent link from a static member of the base manager Meta, while the pool
 * Meta uses MetaOf.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac;

namespace JallaRel.IbDac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCConnectionPool")]
	public partial class TIBCConnectionPoolManager : JallaRel.Dac.TCRConnectionPoolManager
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TCRConnectionPoolManager.__ne4579be4414b73b1e1eac582
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCConnectionPoolManager).TypeHandle;
				FClassParent = JallaRel.Dac.TCRConnectionPoolManager.__ne4579be4414b73b1e1eac582.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				ec = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCConnectionPoolManager).TypeHandle);
			}
			/// <summary>
			/// A new manager is returned on every call, and this Meta keeps no shared instance of
			/// it.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307()
			{
				return new TIBCConnectionPoolManager();
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCConnectionPool")]
	public partial class TIBCLocalConnectionPool : JallaRel.Dac.TCRLocalConnectionPool
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TCRLocalConnectionPool.TCRLocalConnectionPoolClass
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCLocalConnectionPool).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TCRLocalConnectionPool));
			}
			static Meta()
			{
				ed = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCLocalConnectionPool).TypeHandle);
			}
			/// <summary>
			/// Overrides the base pool class object's overload and passes Manager and
			/// ConnectionParameters through unchanged, so creation through a base-typed reference
			/// gives a TIBCLocalConnectionPool.
			/// </summary>
			public override object __n44d8890f883820620ec58307(global::JallaRel.Dac.TCRConnectionPoolManager Manager, global::JallaRel.Dac.TCRConnectionParameters ConnectionParameters)
			{
				return new TIBCLocalConnectionPool(Manager, ConnectionParameters);
			}
		}
	}
}
