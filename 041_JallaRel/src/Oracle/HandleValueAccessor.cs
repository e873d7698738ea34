/*
 * NativeValueAccessor variant built on the constant 4. ReadValue gets a pointer through the
 * context's i() object and returns it. WriteValue passes a pointer back with the same constant,
 * and each result is handed to the context's b().
 */
using System;

namespace JallaRel.Oracle
{
  internal class HandleValueAccessor: NativeValueAccessor
  {
    public HandleValueAccessor(ProtocolContext oparam) : base(oparam)
    {
    }
    public override IntPtr ReadValue()
    {
      IntPtr memPtr;

      ProtocolContext value = this.GetContext();
      value.b(value.i().a(value.k(), out memPtr, (uint)4,
                         (uint)0, (uint)0));

      return memPtr;
    }

    public override void WriteValue(IntPtr ptr)
    {
      ProtocolContext value = this.GetContext();
      value.b(value.i().a(ptr, 4));
    }

  }
}
