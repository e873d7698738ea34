/*
 * Copies the three handle-and-size pairs from a ContextSource into this struct, fixing their
 * values at construction.
 */
using System;

internal struct ContextSnapshot
{
  public IntPtr Handle1;
  public int Size1;
  public IntPtr Handle2;
  public int Size2;
  public IntPtr Handle3;
  public int Size3;

  public ContextSnapshot(ContextSource source)
  {
    this.Handle1 = source.Handle1;
    this.Size1 = source.Size1;
    this.Handle2 = source.Handle2;
    this.Size2 = source.Size2;
    this.Handle3 = source.Handle3;
    this.Size3 = source.Size3;
  }
}
