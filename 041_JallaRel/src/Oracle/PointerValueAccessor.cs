/*
 * NativeValueAccessor variant built on the constant 50. ReadValue gets a pointer through the
 * context's i() object, makes a second i() call on it with 50, 45 and the context's g(), then
 * returns it. WriteValue passes a pointer to i().b with 50.
 */
using System;

namespace JallaRel.Oracle
{
  internal class PointerValueAccessor: NativeValueAccessor
  {
    public PointerValueAccessor(ProtocolContext oparam) : base(oparam)
    {
    }
    public override IntPtr ReadValue()
    {
      IntPtr memPtr;

      ProtocolContext value = this.GetContext();
      value.b(value.i().a(value.k(), out memPtr, 50,
                         (uint)0, (uint)0));

      value.b(value.i().a(memPtr, (uint)50, IntPtr.Zero, 0, 
        (uint)45, value.g()));

      return memPtr;
    }

    public override void WriteValue(IntPtr ptr)
    {
      ProtocolContext value = this.GetContext();
      value.b(value.i().b(ptr, 50));
    }

  }
}
