/*
 * Packs the parameters of a prepared statement into two buffers. An unmanaged block holds, for
 * each parameter, a 4-byte length, a 4-byte null flag and then the value bytes. A managed byte
 * array holds one bind record per parameter, and its pointer fields address that block. The
 * constructor reads mode and block size from the connection and marks the command prepared.
 * Serialize reuses the block while the total size is unchanged; otherwise FreeBuffer releases it
 * before a new allocation.
 */
using System.Runtime.InteropServices;

internal abstract class StatementBase : Command
{
  public readonly nint Handle;
  protected readonly bool IsCompact;
  protected readonly nint BlockSize;
  protected nint BufferPointer;
  protected int BufferLength;

  protected StatementBase(DbConnectionBase connection, nint handle) : base(connection)
  {
    this.IsCompact = connection.IsCompactMode();
    this.BlockSize = connection.GetBlockSize();
    this.Handle = handle;
    this.State = Command.CommandState.Prepared;
  }

  /// <summary>
  /// Returns null without parameters. Example: lengths 4 and 10 give totalSize (4+8)+(10+8)=30
  /// bytes of unmanaged data.
  /// </summary>
  protected byte[] Serialize()
  {
    if (this.Parameters == null)
      return (byte[]) null;
    int bindSize = ((DbConnectionBase) this.Connection).GetBindSize();
    int serverVersion = ((DbConnectionBase) this.Connection).ServerVersion;
    int totalSize = 0;
    int i;
    for (i = 0; i < this.Parameters.Length; ++i)
      totalSize += this.Lengths[i] + 8;
    // A size change frees and reallocates; an equal size reuses the existing block, so its old
    // contents are overwritten in place.
    if (this.BufferLength != totalSize)
    {
      StatementBase.FreeBuffer(ref this.BufferPointer, ref this.BufferLength);
      this.BufferPointer = Marshal.AllocHGlobal(totalSize);
      this.BufferLength = totalSize;
    }
    int bindOffset = 0;
    int length;
    nint dataAddress = this.BufferPointer;
    byte[] bytes = new byte[this.Parameters.Length * bindSize + 8];
    for (int index = 0; index < this.Parameters.Length; ++index)
    {
      length = this.Lengths[index];
      // The record's first three fields point at this parameter's length, null flag and value
      // inside the data block.
      StatementBase.WriteInt32(bytes, bindOffset, (int) dataAddress);
      StatementBase.WriteInt32(bytes, bindOffset + 4, (int) (dataAddress + 4));
      StatementBase.WriteInt32(bytes, bindOffset + 8, (int) (dataAddress + 8));
      int extraOffset = 0;
      // From this server version on, an extra zero word follows the pointers and shifts the type
      // and length fields by 4.
      if (serverVersion >= 50003)
      {
        extraOffset = 4;
        StatementBase.WriteInt32(bytes, bindOffset + 8 + extraOffset, 0);
      }
      FieldType type = this.Parameters[index].Type;
      FieldType original = type;
      // Converts the parameter type into the code written into the record; types without a case
      // pass through unchanged.
      switch (original)
      {
        case FieldType.Invalid:
          type = FieldType.Refused;
          break;
        case FieldType.Locked:
          type = FieldType.Reset;
          break;
        case FieldType.Unknown:
        case FieldType.CodePageLatin:
          type = (FieldType) 254;
          break;
        case (FieldType) 32769:
          type = FieldType.Timeout;
          break;
        case (FieldType) 32770:
          type = FieldType.Refused;
          break;
        case (FieldType) 32777:
          type = FieldType.Locked;
          break;
        case (FieldType) 32771:
          type = FieldType.Reset;
          break;
        case FieldType.UnicodeLegacy:
          type = FieldType.Busy;
          break;
        case FieldType.CodePage1252:
          type = (FieldType) 252;
          break;
        case FieldType.CodePage1253:
          type = (FieldType) 253;
          break;
        case FieldType.CodePage1254:
          type = (FieldType) 254;
          break;
      }
      StatementBase.WriteInt32(bytes, bindOffset + 12 + extraOffset, (int) type);
      StatementBase.WriteInt32(bytes, bindOffset + 16 + extraOffset, length);
      if (serverVersion >= 40102)
      {
        // The unsigned byte is 1 for unsigned parameters, and the second byte is 1 when the
        // parameter is not nullable.
        extraOffset = serverVersion < 50003 ? 0 : 5;
        bytes[bindOffset + 40 + extraOffset] = (byte) (this.Parameters[index].IsUnsigned() ? 1 : 0);
        bytes[bindOffset + 42 + extraOffset] = (byte) (this.Parameters[index].IsNullable() ? 0 : 1);
      }
      // An offset of -1 marks a null value: the flag is 1 and no bytes are copied, but the length
      // slot is still reserved.
      Marshal.WriteInt32((nint) dataAddress, 4, this.Offsets[index] == -1 ? 1 : 0);
      Marshal.WriteInt32((nint) dataAddress, length);
      if (this.Offsets[index] != -1)
        Marshal.Copy(this.Data, this.Offsets[index], (nint) (dataAddress + 8), length);
      bindOffset += bindSize;
      // Advances by the value length plus the 8-byte header, matching totalSize.
      dataAddress += length + 8;
    }
    return bytes;
  }

  /// <summary>
  /// Does nothing on a zero pointer and resets both references, so repeated calls are harmless.
  /// </summary>
  protected static void FreeBuffer(ref nint buffer, ref int length)
  {
    if (buffer == System.IntPtr.Zero)
      return;
    Marshal.FreeHGlobal(buffer);
    buffer = System.IntPtr.Zero;
    length = 0;
  }

  /// <summary>
  /// Writes little-endian: 0x01020304 becomes bytes 04, 03, 02, 01.
  /// </summary>
  protected static void WriteInt32(byte[] buffer, int offset, int value)
  {
    buffer[offset] = (byte) value;
    buffer[offset + 1] = (byte) (value >> 8);
    buffer[offset + 2] = (byte) (value >> 16);
    buffer[offset + 3] = (byte) (value >> 24);
  }
}
