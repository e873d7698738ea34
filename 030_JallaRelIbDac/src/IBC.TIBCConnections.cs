/*
 * Gives typed, read-only indexed access to the base list's entries as TIBCConnection objects,
 * casting each fetched item.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBC")]
	public partial class TIBCConnections : TDAList
	{
		#region Items
		internal TIBCConnection GetItems(int Index)
		{
			TIBCConnection Result;
			// The as cast yields null, not an exception, when the item at Index is not a
			// TIBCConnection.
			Result = get_Items(Index) as TIBCConnection;
			return Result;
		}

		[Browsable(false)]
		[IndexerName("Items")]
		public TIBCConnection this[int Index] { get { return GetItems(Index); } }
		#endregion Items
	}
}
