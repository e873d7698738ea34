/*
 * Sets the message code to 15. When reading a reply it consumes the base code and three unsigned
 * 16-bit fields, then reads a chunked byte block only if the first field is nonzero and the second
 * is positive.
 */
#nullable disable
namespace JallaRel.Oracle
{
  internal class FetchMessage : MessageBase
  {
    public FetchMessage(ConnectionSettings connection)
      : base(connection)
    {
      this.messageCode = (byte) 15;
    }

    public override void ReadMessageCode()
    {
      base.ReadMessageCode();
      int num1 = this.input.ReadUInt16();
      int num2 = this.input.ReadUInt16();
      this.input.ReadUInt16();
      if (num1 == 0 || num2 <= 0)
        return;
      this.input.ReadChunkedBytes();
    }
  }
}
