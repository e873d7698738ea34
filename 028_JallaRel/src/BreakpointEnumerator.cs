/*
 * Walks a shared ArrayList of breakpoint objects for the debugger's bound and error breakpoint
 * enumeration interfaces, with one read cursor serving both. Next copies items from the cursor
 * onward, Skip and Reset move the cursor, and Clone returns a new enumerator over the same list.
 */
using System;
using System.Collections;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger.Interop;

public class BreakpointEnumerator : IEnumDebugBoundBreakpoints2, IEnumDebugErrorBreakpoints2, IDisposable {
  private ArrayList list;
  /// <summary>
  /// Index of the next item to return. It ranges from 0 to list.Count, and once it reaches Count,
  /// Next and Skip return E_FAIL.
  /// </summary>
  private uint position;

  public BreakpointEnumerator(ArrayList breakpoints) {
    list = breakpoints;
  }

  /// <summary>
  /// The clone shares the same list but starts at position 0, not at this enumerator's cursor.
  /// </summary>
  int IEnumDebugBoundBreakpoints2.Clone(out IEnumDebugBoundBreakpoints2 ppEnum) {
    ppEnum = new BreakpointEnumerator(list);
    return VSConstants.S_OK;
  }

  int IEnumDebugErrorBreakpoints2.Clone(out IEnumDebugErrorBreakpoints2 ppEnum) {
    ppEnum = new BreakpointEnumerator(list);
    return VSConstants.S_OK;
  }

  /// <summary>
  /// Example: with five items, position 3 and cElements 4, two items are copied, position ends at 5
  /// and S_FALSE is returned; the next call returns E_FAIL. An item not of the requested interface
  /// is stored as null by the as cast.
  /// </summary>
  int IEnumDebugBoundBreakpoints2.Next(
    uint cElements, 
    IDebugBoundBreakpoint2[] rgElements, 
    ref uint pcEltsFetched) {

    pcEltsFetched = 0;

    if (position >= list.Count)
      return VSConstants.E_FAIL;

    uint count = 0;

    // get next breakpoins from list
    for(; count < cElements && position < list.Count; count++, position++) {
      rgElements[count] = list[(int) position] as IDebugBoundBreakpoint2;
      pcEltsFetched ++;
    }

    return (pcEltsFetched == cElements ? VSConstants.S_OK : VSConstants.S_FALSE);
  }

  int IEnumDebugErrorBreakpoints2.Next(
    uint cElements, 
    IDebugErrorBreakpoint2[] rgElements, 
    ref uint pcEltsFetched) {

    pcEltsFetched = 0;

    if(position >= list.Count)
      return VSConstants.E_FAIL;

    uint count = 0;

    // get next breakpoins from list
    for(; count < cElements && position < list.Count; count++, position++) {
      rgElements[count] = list[(int) position] as IDebugErrorBreakpoint2;
      pcEltsFetched ++;
    }

    return (pcEltsFetched == cElements ? VSConstants.S_OK : VSConstants.S_FALSE);
  }

  public int GetCount(out uint count) {
    count = (uint) list.Count;
    return VSConstants.S_OK;
  }

  public int ResetPosition() {
    position = 0;
    return VSConstants.S_OK;
  }

  int IEnumDebugErrorBreakpoints2.Reset() {
    return ResetPosition();
  }

  int IEnumDebugBoundBreakpoints2.Reset() {
    return ResetPosition();
  }

  /// <summary>
  /// Clamps to the end and returns S_FALSE whenever the move reaches or passes the last item. With
  /// five items and position 2, Skip(3) ends at 5 with S_FALSE.
  /// </summary>
  public int Advance(uint celt) {
    if(position >= list.Count)
      return VSConstants.E_FAIL;

    position += celt;

    if(position >= list.Count) {
      position = (uint) list.Count;
      return VSConstants.S_FALSE;
    }

    return VSConstants.S_OK;
  }

  int IEnumDebugBoundBreakpoints2.Skip(uint celt) {
    return Advance(celt);
  }

  int IEnumDebugErrorBreakpoints2.Skip(uint celt) {
    return Advance(celt);
  }

  #region IDisposable Members

  public void Dispose() {
    list = null;
  }

  #endregion
}
