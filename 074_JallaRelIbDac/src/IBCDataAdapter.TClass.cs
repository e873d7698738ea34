/*
 * Class-reference object for IBCDataAdapter that creates adapters with or without an owner
 * component. It is linked to DADataAdapter's class object as its parent. Its static constructor
 * stores an instance in ms_tclass and forces IBCDataAdapter's own static initialization.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace JallaRel.IbDac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.DataAdapter")]
	public partial class IBCDataAdapter: JallaRel.Dac.DADataAdapter
	{
		[System.CLSCompliantAttribute(false)]
		[System.Runtime.InteropServices.ComVisibleAttribute(false)]
		public new partial class TClass : JallaRel.Dac.DADataAdapter.TClass
		{
			public TClass()
			{
				FInstanceTypeHandle = typeof(IBCDataAdapter).TypeHandle;
				FClassParent = JallaRel.Dac.DADataAdapter.TClass.Instance;
			}

			static TClass()
			{
                ms_tclass = new IBCDataAdapter.TClass();
                // Runs IBCDataAdapter's static constructor whenever this class object is first
                // initialized.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCDataAdapter).TypeHandle);
			}

			public override System.Object CreateInstance(System.ComponentModel.Component AOwner)
			{
				System.Object result = new IBCDataAdapter(AOwner);
				return result;
			}

			public virtual System.Object CreateInstance()
			{
				System.Object result = new IBCDataAdapter();
				return result;
			}
		}
	}
}
