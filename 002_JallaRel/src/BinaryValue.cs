using System;
using System.Collections;
using System.IO;

/// <summary>
/// A BLOB value held in memory: bytes to write to a BLOB column as a parameter value, or read
/// from one. Value is the content; Write/Read work on it like a stream.
/// </summary>
public class BinaryValue : IDisposable
{
  protected internal MemoryStream stream;
  protected internal bool closed;

  public BinaryValue() : this(0)
  {
  }

  public BinaryValue(byte[] value) : this(value == null ? 0 : value.Length)
  {
    if (value != null)
      stream.Write(value, 0, value.Length);
  }

  internal BinaryValue(int size)
  {
    stream = new MemoryStream(size);
  }

  internal BinaryValue(bool allocatedBuffer) : this(allocatedBuffer ? 8192 : 0)
  {
  }

  /// <summary>The stream holding the value's bytes (a subclass may encode text into it first).</summary>
  protected internal virtual MemoryStream EncodeToStream()
  {
    return stream;
  }

  /// <summary>The content; null once the value is closed.</summary>
  public byte[] Value
  {
    get { return closed ? null : EncodeToStream().ToArray(); }
  }

  public long Length
  {
    get { return closed ? 0 : EncodeToStream().Length; }
  }

  public void Write(byte[] buffer, int offset, int count)
  {
    MemoryStream s = EncodeToStream();
    s.Seek(0, SeekOrigin.End);
    s.Write(buffer, offset, count);
  }

  public int Read(long position, byte[] buffer, int offset, int count)
  {
    MemoryStream s = EncodeToStream();
    s.Position = position;
    return s.Read(buffer, offset, count);
  }

  public void Close()
  {
    closed = true;
    stream = null;
  }

  public void Dispose()
  {
    Close();
  }
}

/// <summary>
/// Receives the reset notice of a WeakEventList.
/// </summary>
internal interface ResetTarget
{
  void Reset();
}

internal partial class WeakEventList
{
  public WeakEventList()
  {
    entries = new WeakEntry[5];
  }

  private sealed partial class WeakEventListEnumerator
  {
    public WeakEventListEnumerator(WeakEntry[] entries)
    {
      this.entries = entries;
      index = -1;
    }
  }
}

internal partial class StringValueAttribute
{
  public StringValueAttribute(string value)
  {
    this.value = value;
  }
}

internal partial class ReaderWrapper
{
  private partial class ResultEntry
  {
    public ResultEntry(RowReader record, int offset, int length, int width)
    {
      this.record = record;
      this.offset = offset;
      this.length = length;
      this.width = width;
    }
  }
}

internal partial class SchemaCache
{
	/// <summary>GetSchema's collection names (lower case) with their numbers.</summary>
	internal static Hashtable collectionIds;
}

internal partial class DefinitionParser
{
  public static System.Collections.Hashtable Keywords { get { return KeywordCodes; } }
  public static System.Collections.Hashtable Symbols { get { return SymbolCodes; } }
  public static System.Collections.Hashtable Delimiters { get { return SymbolCodes; } }

  /// <summary>The comment openers of a routine definition, with their token kind.</summary>
  public static readonly System.Collections.Hashtable CommentHash = CreateCommentHash();

  private static System.Collections.Hashtable CreateCommentHash()
  {
    System.Collections.Hashtable comments = new System.Collections.Hashtable();
    comments.Add("/*", TokenizerTables.CommentKind);
    return comments;
  }
}
