/*
 * Supplies the transaction factory. The constructor records the type it makes and links to the
 * base transaction factory as its parent. The static constructor stores one factory in Instance
 * before running the transaction's static constructor. Create builds a transaction owned by the
 * given component.
 */
using Borland.Delphi;
using JallaRel.Dac;
using Borland.Delphi.System;
namespace JallaRel.Sdac
{
	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSTransaction")]
	public partial class TMSTransaction : TDATransaction
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class Factory : TDATransaction.Factory
		{
			public Factory() : base()
			{
				this.FInstanceTypeHandle = typeof(TMSTransaction).TypeHandle;
				this.FClassParent = TDATransaction.Factory.__nb235c1e93c71e7796b98d39c;
			}
			
			static Factory()
			{
				TMSTransaction.Factory.Instance = new TMSTransaction.Factory();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMSTransaction).TypeHandle);
			}
			
			public override object Create(System.ComponentModel.Component Owner)
			{
				object result = default(object);
				result = new TMSTransaction(Owner);
				return result;
			}
		}
		
	}
}
