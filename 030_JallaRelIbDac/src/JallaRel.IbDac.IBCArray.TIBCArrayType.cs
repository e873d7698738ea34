/*
 * Links TIBCArrayType's class reference to TObjectType's metaclass through MetaOf. Its Create
 * forwards a database handle, a transaction handle, the table and column names, and a describe
 * flag to the constructor.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using System;
using JallaRel.Dac;
using Borland.Vcl.SysUtils;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBCArray")]
	public partial class TIBCArrayType : TObjectType
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public new partial class _Class : TObjectType._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCArrayType).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(TObjectType));
			}
			static _Class()
			{
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCArrayType).TypeHandle);
			}
			/// <summary>
			/// The attribute records true as NeedDescribe's default in the parameter metadata, for
			/// callers that read it.
			/// </summary>
			public virtual object Create(IntPtr DbHandle, IntPtr TrHandle, string TableName, string ColumnName, 
				[System.Runtime.InteropServices.DefaultParameterValue(true)]System.Boolean NeedDescribe) {
				return new TIBCArrayType(DbHandle, TrHandle, TableName, ColumnName, NeedDescribe);
			}
		}
	}
}
