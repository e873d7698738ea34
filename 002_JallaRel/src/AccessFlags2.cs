/// <summary>
/// Bit flags matching Windows file access-mask rights; GenericRead is the top bit 0x80000000,
/// written as a negative int.
/// </summary>
internal enum AccessFlags2
{
    None = 0,
    GenericAll = 268435456,
    GenericExecute = 536870912,
    GenericWrite = 0x40000000,
    ReadData = 1,
    GenericRead = -2147483648,
    AppendData = 4,
    ReadExtendedAttributes = 64,
    ReadAttributes = 128,
    WriteAttributes = 256
}
