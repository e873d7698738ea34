/*
 * Keeps a thread-locked registry of Oracle object types, each tied to the service context it was
 * described on. FindType looks an entry up by quoted name and context. ClearTypes either marks a
 * context's entries invalid or, in three passes, references them, clears their attributes and
 * releases them. Every pass holds the list lock for its whole duration.
 */
using System;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Odac.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;

namespace JallaRel.Odac
{
	[TUnitName("JallaRel.Odac.OraObjects")]
	public partial class TObjectTypes : TThreadList
	{
		public TObjectType FindType(IntPtr SvcCtx, string Name)
		{
			TObjectType result;
			int i;
			int Last;
			// The lookup compares this quoted name with the upper-cased stored name, and the
			// service context must also match. It returns null when no entry matches.
			Name = OraClasses.QuotedSQLName(Name);
			result = null;
            var list = LockList();
            try
            {
                Last = list.Count - 1;
                for (i = 0; i <= Last; i++)
                    if ((MemUtils.AnsiUpperCase(((TOraType)list[i]).Name) == Name) &&
                        ((TOraType) list[i]).FSvcCtx == SvcCtx)
                    {
                        result = (TObjectType) list[i];
                        break;
                    }
            }
            finally
            {
                UnlockList();
            }

			return result;
		}

		public void ClearTypes(IntPtr SvcCtx, bool LeaveTypes)
		{
            TOraType oraType;
            int Last;
            int i;
            var list = LockList();
            try
            {
                Last = list.Count - 1;
                for (i = 0; i <= Last; i++)
                {
                    oraType = (TOraType) list[i];
                    if (oraType.FSvcCtx == SvcCtx)
                    {
                        // With LeaveTypes set, entries are only flagged invalid and stay in the
                        // list.
                        if (LeaveTypes)
                            oraType.FValid = false;
                        else
                            oraType.AddRef();
                    }
                }

                if (LeaveTypes)
                {
                    return;
                }

                Last = list.Count - 1;
                for (i = 0; i <= Last; i++)
                {
                    oraType = (TOraType) list[i];
                    if (oraType.FSvcCtx == SvcCtx)
                        oraType.ClearAttributes();
                }

                i = 0;
                // The index advances only past non-matching entries, so this loop relies on
                // Release removing the matching entry from the list.
                while (i < list.Count)
                {
                    oraType = (TOraType) list[i];
                    if (oraType.FSvcCtx == SvcCtx)
                        oraType.Release();
                    else
                        i++;
                }
            }
            finally
            {
                UnlockList();
            }
		}

		static TObjectTypes()
		{
			RuntimeHelpers.RunClassConstructor(typeof(OraObjects).TypeHandle);
		}

		public TObjectTypes()
		{
		}
	}
}
