using System;
using System.Collections;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger.Interop;

/// <summary>
/// Represents an enumerator for bound breakpoints and error breakpoints.
/// </summary>
public class BreakpointEnumerator : IEnumDebugBoundBreakpoints2, IEnumDebugErrorBreakpoints2, IDisposable
{
	ArrayList breakpoints; // bound and/or error breakpoints

	/// <summary>
	/// Index of the next element to return; it runs from 0 to breakpoints.Count and never goes past
	/// Count.
	/// </summary>
	uint position = 0; //current index into breakpoints

	public BreakpointEnumerator(ArrayList breakpoints)
	{
		this.breakpoints = breakpoints;
	}

	#region IEnumDebugBoundBreakpoints2 members

	/// <summary>
	/// Creates a new enumerator over the same breakpoints.
	/// </summary>
	/// <param name="ppEnum">Returns the new enumerator.</param>
	/// <returns>If successful, returns S_OK; otherwise, returns an error code.</returns>
	int IEnumDebugBoundBreakpoints2.Clone(out IEnumDebugBoundBreakpoints2 ppEnum)
	{
		// The clone shares the same list but starts again at position 0, not at this enumerator's
		// position.
		ppEnum = new BreakpointEnumerator(breakpoints);
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Creates a new enumerator over the same breakpoints.
	/// </summary>
	/// <param name="ppEnum">Returns the new enumerator.</param>
	/// <returns>If successful, returns S_OK; otherwise, returns an error code.</returns>
	int IEnumDebugErrorBreakpoints2.Clone(out IEnumDebugErrorBreakpoints2 ppEnum)
	{
		ppEnum = new BreakpointEnumerator(breakpoints);
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Retrieves the specified number of elements in the enumeration sequence.
	/// </summary>
	/// <param name="celt">Number of elements to retrieve.</param>
	/// <param name="ar">Array of bound breakpoints.</param>
	/// <param name="celtFetched">Returns the number of elements retrieved.</param>
	/// <returns>If successful, returns S_OK; otherwise, returns an error code. If the enumerator
	/// has fewer elements than the number requested, the method retrieves the remaining elements and 
	/// returns S_FALSE.</returns>
	int IEnumDebugBoundBreakpoints2.Next(uint celt, IDebugBoundBreakpoint2[] ar, ref uint celtFetched)
	{
		celtFetched = 0;

		//no breakpoints left, fail.
		if (position >= breakpoints.Count)
		{
			return VSConstants.E_FAIL;
		}

		uint j = 0;
		// The caller's array must hold at least celt elements. Example: with 5 items, position 3
		// and celt 4, two are copied, celtFetched is 2 and the result is S_FALSE.
		while ((j < celt) && (position < breakpoints.Count))
		{
			// An element that does not implement the requested interface is written as null but
			// still counts as fetched.
			ar[j] = breakpoints[(int)position] as IDebugBoundBreakpoint2;
			++celtFetched;
			++j;
			++position;
		}

		if (celtFetched != celt)
		{
			return VSConstants.S_FALSE;
		}
		else
		{
			return VSConstants.S_OK;
		}
	}

	/// <summary>
	/// Retrieves the specified number of elements in the enumeration sequence.
	/// </summary>
	/// <param name="celt">Number of elements to retrieve.</param>
	/// <param name="ar">Array of error breakpoints.</param>
	/// <param name="celtFetched">Returns the number of elements retrieved.</param>
	/// <returns>If successful, returns S_OK; otherwise, returns an error code. If the enumerator
	/// has fewer elements than the number requested, the method retrieves the remaining elements and 
	/// returns S_FALSE.</returns>
	int IEnumDebugErrorBreakpoints2.Next(uint celt, IDebugErrorBreakpoint2[] ar, ref uint celtFetched)
	{
		celtFetched = 0;

		//no breakpoints left, fail.
		if (position >= breakpoints.Count)
		{
			return VSConstants.E_FAIL;
		}

		uint j = 0;
		while ((j < celt) && (position < breakpoints.Count))
		{
			ar[j] = breakpoints[(int)position] as IDebugErrorBreakpoint2;
			++celtFetched;
			++j;
			++position;
		}

		if (celtFetched != celt)
		{
			return VSConstants.S_FALSE;
		}
		else
		{
			return VSConstants.S_OK;
		}

	}

	/// <summary>
	/// Returns the number of elements in the enumeration sequence.
	/// </summary>
	/// <param name="pcelt">Returns the number of elements.</param>
	/// <returns>If successful, returns S_OK; otherwise, returns an error code.</returns>
	public int GetCount(out uint pcelt)
	{
		// Reports the full list size, whatever the current position.
		pcelt = (uint)breakpoints.Count;
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Resets the enumerator so that it points to the first element in the sequence.
	/// </summary>
	/// <returns>If successful, returns S_OK; otherwise, returns an error code.</returns>
	public int ResetPosition()
	{
		position = 0;
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Resets the enumerator so that it points to the first element in the sequence.
	/// </summary>
	/// <returns>If successful, returns S_OK; otherwise, returns an error code.</returns>
	int IEnumDebugBoundBreakpoints2.Reset()
	{
		return ResetPosition();
	}

	/// <summary>
	/// Resets the enumerator so that it points to the first element in the sequence.
	/// </summary>
	/// <returns>If successful, returns S_OK; otherwise, returns an error code.</returns>
	int IEnumDebugErrorBreakpoints2.Reset()
	{
		return ResetPosition();
	}

	/// <summary>
	/// Skips the specified number of elements.
	/// </summary>
	/// <param name="celt">Number of elements to skip</param>
	/// <returns>If successful, returns S_OK; otherwise, returns an error code.</returns>
	public int SkipItems(uint celt)
	{
		// Like Next, this returns E_FAIL once the end has already been reached.
		if (position >= breakpoints.Count)
		{
			return VSConstants.E_FAIL;
		}

		position += celt;
		// Skipping past the end clamps position to Count and returns S_FALSE. Example: with 5
		// items, position 2 and celt 10, position becomes 5.
		if (position >= breakpoints.Count)
		{
			position = (uint)(breakpoints.Count);
			return VSConstants.S_FALSE;
		}
		return VSConstants.S_OK;
	}

	int IEnumDebugBoundBreakpoints2.Skip(uint celt)
	{
		return SkipItems(celt);
	}

	int IEnumDebugErrorBreakpoints2.Skip(uint celt)
	{
		return SkipItems(celt);
	}

	#endregion

	public void Dispose ()
	{
		// After this, every member that reads the list throws.
		breakpoints = null;
	}
}
