/// <summary>
/// Table-driven checksum of count bytes from offset: starts at zero, each byte indexes the table,
/// register shifts right eight.
/// </summary>
internal sealed class Crc32
{
  private static readonly uint[] table;

  public static uint Compute(byte[] data, int offset, int count)
  {
    uint num = 0;
    for (int index = 0; index < count; ++index)
      num = Crc32.table[((int) num ^ (int) data[offset + index]) & (int) byte.MaxValue] ^ num >> 8;
    return num;
  }
}
