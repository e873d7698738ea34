/*
 * Builds factories for the compact connection options and the compact connection. Each factory
 * records the type handle it makes and links to its parent's factory, so the factories form a
 * chain that mirrors the class hierarchy. A static constructor stores one factory in Instance and
 * then runs the made type's static constructor. Create returns a new instance bound to the owner.
 */
using JallaRel.Dac;
using Borland.Delphi.System;
using Borland.Delphi;
namespace JallaRel.Sdac
{
	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSCompactConnection")]
	public partial class TMSCompactConnectionOptions : TCustomMSConnectionOptions
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class Factory : TCustomMSConnectionOptions.Factory
		{
			public Factory() : base()
			{
				this.FInstanceTypeHandle = typeof(TMSCompactConnectionOptions).TypeHandle;
				this.FClassParent = TCustomMSConnectionOptions.Factory.Instance;
			}
			
			static Factory()
			{
				TMSCompactConnectionOptions.Factory.Instance = new TMSCompactConnectionOptions.Factory();
				// Runs after Instance is set, so the options class's static setup can already
				// reach this factory.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMSCompactConnectionOptions).TypeHandle);
			}
			
			/// <summary>
			/// Virtual rather than an override, because the owner is typed as a compact connection.
			/// </summary>
			public virtual object Create(TMSCompactConnection Owner)
			{
				object result = default(object);
				result = new TMSCompactConnectionOptions(Owner);
				return result;
			}
			
		}
		
	}
	
	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSCompactConnection")]
	public partial class TMSCompactConnection : TCustomMSConnection
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class Factory : TCustomMSConnection.Factory
		{
			public Factory() : base()
			{
				this.FInstanceTypeHandle = typeof(TMSCompactConnection).TypeHandle;
				this.FClassParent = TCustomMSConnection.Factory.Instance;
			}
			
			static Factory()
			{
				TMSCompactConnection.Factory.Instance = new TMSCompactConnection.Factory();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMSCompactConnection).TypeHandle);
			}
			
			public override object Create(System.ComponentModel.Component Owner)
			{
				object result = default(object);
				result = new TMSCompactConnection(Owner);
				return result;
			}
		}
		
	}
	
}
