/*
 * Wraps an OCI nested-table collection. It checks that the described type is a table, asks OCI for
 * the live element count, copies contents on Assign when the client is version 9.0 or later, and
 * deletes single elements by index.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Odac.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;

namespace JallaRel.Odac
{
	[TUnitName("JallaRel.Odac.OraObjects")]
	public partial class TOraNestTable : TOraArray
	{
		protected internal override void CheckType()
		{
			base.CheckType();
			var ftype = FObjectType.DataType;
			// Any data type code other than 18 is rejected.
			if (ftype != 18)
			{
				OraError.RaiseError("Type of object must be Table");
			}
		}

		protected internal override int GetSize()
		{
			int result = 0;
			// Makes sure the instance is allocated before OCI is asked for the count.
			CheckAlloc(true);
		    OraCall.Check(OraCall.OCITableSize.Invoke(FOCIEnv, FOCIError, Instance, ref result),
		        IntPtr.Zero);
			return result;
		}

		public override void Assign(TOraObject Source)
		{
			base.Assign(Source);
			// The nested copy runs only when both sides are nested tables and OCIVersion is at
			// least 9000.
			if ((Source is TOraNestTable) && (OraCall.OCIVersion >= 9000))
				OraObjects.NestTableAssign(FOCIEnv, Source.Instance, Instance, ObjectType);
		}

		public void DeleteItem(int Index)
		{
			OraCall.Check(OraCall.OCITableDelete.Invoke(FOCIEnv, FOCIError, Index, Instance), IntPtr.Zero);
		}

		[Browsable(false)]
		public int Size
		{
			// Each read makes a fresh OCI call instead of returning a cached value.
			get
			{
				var result = GetSize();
				return result;
			}
		}

		static TOraNestTable()
		{
			RuntimeHelpers.RunClassConstructor(typeof(OraObjects).TypeHandle);
		}

		public TOraNestTable([DefaultParameterValue(null)] TOraType ObjectType)
			: base(ObjectType)
		{
		}
	}
}
