/*
 * Keeps asynchronous operations in a typed list over CollectionBase's inner List, and casts each
 * stored item back to IAsyncOperation when read. FindOperation scans from index 0 and returns the
 * first operation whose Name equals the argument, or null if none matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JallaRel;
using JallaRel.DbTools;

[System.Reflection.DefaultMember("Item")]
class AsyncOperationList : CollectionBase
{
    #region Public methods

    public IAsyncOperation GetOperation(int Index)
    {
        return (IAsyncOperation)List[Index];
    }

    public IAsyncOperation FindOperation(string Name)
    {
        for (int index = 0; index < List.Count; index++)
            if (GetOperation(index).Name == Name)
                return (IAsyncOperation)List[index];
        return null;
    }

    public int Add(IAsyncOperation value)
    {
        return List.Add(value);
    }

    public void Remove(IAsyncOperation value)
    {
        List.Remove(value);
    }

    public int IndexOf(IAsyncOperation value)
    {
        return List.IndexOf(value);
    }

    #endregion
}
