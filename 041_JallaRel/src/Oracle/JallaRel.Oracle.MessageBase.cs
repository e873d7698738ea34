/*
 * Holds a one-byte message code and the packet reader and writer taken from the connection at
 * construction. Subclasses set the code in their constructors; WriteMessageCode sends it, and
 * ReadMessageCode overwrites it with the next signed byte of input.
 */
#nullable disable
namespace JallaRel.Oracle
{
  internal class MessageBase
  {
    protected byte messageCode = 0;
    protected ConnectionSettings session;
    protected PacketReader input;
    protected aa output;

    public MessageBase(ConnectionSettings connection)
    {
      this.session = connection;
      this.input = connection.agu().d();
      this.output = connection.agu().h();
    }

    public virtual void WriteMessageCode() => this.output.a(this.messageCode);

    public virtual void ReadMessageCode() => this.messageCode = (byte) this.input.ReadSByte();
  }
}
