/*
 * Moves a value of the fixed size csSize through the ProtocolContext returned by GetContext.
 * ReadValue gets a pointer from an out parameter of db.i().a, and WriteValue passes one to
 * db.i().b; each hands the call's result to db.b.
 */
using System;

namespace JallaRel.Oracle
{
    internal class NativeHandleValue : NativeValueAccessor
    {
        private readonly int csSize;

        public NativeHandleValue(ProtocolContext ahOp, int size) : base(ahOp)
        {
            csSize = size;
        }

        public override IntPtr ReadValue()
        {
            IntPtr buf;
            ProtocolContext db = GetContext();

            db.b(db.i().a(db.k(), out buf, csSize, 0, 0));

            return buf;
        }

        public override void WriteValue(IntPtr buf)
        {
            ProtocolContext db = GetContext();
            db.b(db.i().b(buf, csSize));
        }
    }
}
