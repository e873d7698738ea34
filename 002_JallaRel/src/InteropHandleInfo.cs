/*
 * Carries an integer code and a native handle together as one value.
 */
using System;

internal struct InteropHandleInfo
{
    public int Code;
    public IntPtr Handle;
}
