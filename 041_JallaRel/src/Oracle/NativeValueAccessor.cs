/*
 * Abstract base for accessors that read and write an IntPtr value. It keeps the ProtocolContext
 * given at construction, and subclasses reach it only through GetContext.
 */
using System;

namespace JallaRel.Oracle
{
  internal abstract class NativeValueAccessor
  {
    protected NativeValueAccessor(ProtocolContext connectPtr)
    {
      oparam = connectPtr;
    }

    public abstract IntPtr ReadValue();

    public abstract void WriteValue(IntPtr ptr);
    

    [System.Runtime.CompilerServices.SpecialName]
    public ProtocolContext GetContext()
    {
      return this.oparam;
    }

    readonly ProtocolContext oparam;
  }
}
