/*
 * Typed collection of TMSParam items for the SQL Server components. The indexer casts base items
 * to TMSParam. Name lookups pass the name through Units.OLEDBAccess.GetParamNameWODog before
 * searching. Assign copies the base collection first and then assigns each item from the item at
 * the same index in the source.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.Sdac
{
	
	public partial class TMSParams : TDAParams
	{
		internal TMSParam GetItem(int Index)
		{
			TMSParam result = default(TMSParam);
			// A hard cast, so an item that is not a TMSParam throws instead of returning null.
			result = (TMSParam)base[Index];
			return result;
		}

		internal void SetItem(int Index, TMSParam Value)
		{
			base.SetItem(Index, Value);
		}

		public TMSParams(MarshalByRefObject Owner) : base(TMSParam.__Global)
		{
			FOwner = Owner;
			FNeedsUpdateItem = true;
		}

		public override void Assign(MarshalByRefObject Source)
		{
			base.Assign(Source);
			if (Source is TMSParams)
			{
				// Pairs items by index and relies on base.Assign having made both collections the
				// same length.
				for (int I = 0; I <= base.Count - 1; I++)
				{
					this[I].Assign(((TMSParams)Source)[I]);
				}
			}
		}

		public TMSParam ParamByName(string Value)
		{
			TMSParam result = default(TMSParam);
			// Because of 'as', a match that is not a TMSParam comes back as null, as does a
			// missing name.
			result = base.ParamByName(Units.OLEDBAccess.GetParamNameWODog(Value)) as 
				TMSParam;
			return result;
		}

		public TMSParam FindParam(string Value)
		{
			TMSParam result = default(TMSParam);
			result = base.FindParam(Units.OLEDBAccess.GetParamNameWODog(Value)) as TMSParam
				;
			return result;
		}

		[IndexerName("Items")]
		[Browsable(false)]
		public new TMSParam this[int Index]
		{
			get { return GetItem(Index); }
			set { SetItem(Index, value); }
		}

		static TMSParams()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Units.MSAccess).TypeHandle);
		}
	}
}
