/*
 * Holds one connection's branch of a distributed transaction: its qualifier bytes, its progress
 * state and the OCI transaction handle that FreeTransaction releases.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Odac.Units;

namespace JallaRel.Odac
{
	[StructLayout(LayoutKind.Auto)]
	[TUnitName("JallaRel.Odac.OraClasses")]
	public struct TTransactionLink
	{
		public byte[] BranchQualifier;
		public TOraTransactionState State;
		public IntPtr OCITrans;

		static TTransactionLink()
		{
			RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
		}
	}
}
