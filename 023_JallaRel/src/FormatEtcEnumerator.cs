/*
 * Hands a sequence of FormatEtcHolder objects to OLE callers as an IEnumFORMATETC, giving out each
 * holder's FORMATETC in turn. Next, Skip and Reset all move one shared enumerator, which is taken
 * from items at construction.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using System.Collections;

class FormatEtcEnumerator : IEnumFORMATETC
{
	#region Constructors

	public FormatEtcEnumerator(DATADIR direction, IEnumerable items )
	{
		this.items = items;
		this.direction = direction;
		this.enumerator = items.GetEnumerator();
	}

	#endregion

	#region IEnumFORMATETC Members

	void IEnumFORMATETC.Clone(out IEnumFORMATETC clone)
	{
		// The clone builds a fresh enumerator over the same items, so it starts at the first item,
		// not at this one's position.
		clone = new FormatEtcEnumerator( direction, items );
	}

	/// <summary>
	/// Copies up to celt formats into the array, and counts items even when the array is too short
	/// to store them. With celt 3 and two items left, fetched[0] becomes 2 and S_FALSE is returned.
	/// </summary>
	int IEnumFORMATETC.Next(uint celt, FORMATETC[] arrayFORMATETC, uint[] fetched)
	{
		uint iItem = 0;
		for(uint i = 0; i < celt; i++)
		{
			if (enumerator.MoveNext())
			{
				FormatEtcHolder item = (FormatEtcHolder)enumerator.Current;
				iItem ++;
				if (arrayFORMATETC != null && arrayFORMATETC.Length > i)
				{
					arrayFORMATETC[ i ] = item.GetFormat();
				}
			}
			else
			{
				if (fetched != null && fetched.Length > 0)
				{
					fetched[ 0 ] = iItem;
				}
				return VSConstants.S_FALSE;
			}
		}
		if (fetched != null && fetched.Length > 0)
		{
			fetched[ 0 ] = iItem;
		}
		return VSConstants.S_OK;
	}

	int IEnumFORMATETC.Reset()
	{
		enumerator.Reset();
		return VSConstants.S_OK;
	}

	int IEnumFORMATETC.Skip(uint celt)
	{
		for(uint i = 0; i < celt; i++)
		{
			enumerator.MoveNext();
		}
		return VSConstants.S_OK;
	}
	#endregion

	#region Private fields

	private IEnumerable items;
	private DATADIR direction;
	private IEnumerator enumerator;
	#endregion
}
