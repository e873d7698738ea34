/*
 * Serves a sequence of boxed STATDATA values to OLE callers as an IEnumSTATDATA. Next, Skip and
 * Reset all move one enumerator, which is taken from items at construction.
 */
using System.Collections;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;

class StatDataEnumerator : IEnumSTATDATA
{
	#region Constructors

	public StatDataEnumerator(IEnumerable items)
	{
        this.items = items;
		this.enumerator = items.GetEnumerator();
	}
	#endregion


	#region IEnumSTATDATA Members

	void IEnumSTATDATA.Clone(out IEnumSTATDATA clone)
	{
		// Starts a new pass from the first item.
		clone = new StatDataEnumerator( items );
	}

	/// <summary>
	/// Returns S_FALSE when fewer than celt items were fetched, which marks the end.
	/// </summary>
	int IEnumSTATDATA.Next(uint celt, STATDATA[] d, out uint fetched)
	{
		uint iItem = 0;
		// The loop always runs celt times and keeps trying MoveNext past the end. With celt 4 and
		// three items left, fetched is 3 and the result is S_FALSE.
		for(uint i = 0; i < celt; i++)
		{
			if (enumerator.MoveNext())
			{
				STATDATA item = (STATDATA)enumerator.Current;
				iItem ++;
				if (d != null && d.Length > i)
				{
					d[ i ] = item;
				}
			}
		}
		
		fetched = iItem;

		return (iItem == celt) ? VSConstants.S_OK : VSConstants.S_FALSE;
	}

	int IEnumSTATDATA.Reset()
	{
		this.enumerator.Reset();
		return VSConstants.S_OK;
	}

	int IEnumSTATDATA.Skip(uint celt)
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
	private IEnumerator enumerator;
	#endregion
}
