using System.Text;
using System.IO;
using System.Data;
using System.Data.Common;

public class StringBuffer : BinaryValue
{
    internal bool useUtf8 = false;		// encode the pending text as UTF-8 instead of the default code page
    internal string pendingText = null;

    /// <summary>
    /// This default constructor constructs an empty StringBuffer.
    /// </summary>
    public StringBuffer()
    {
    }

    /// <summary>
    /// This constructor constructs a StringBuffer of size 'size'.
    /// </summary>
    /// <param name="size">the count of bytes this buffer can hold</param>
    internal StringBuffer(int size)
        : base(size)
    {
    }

    /// <summary>
    /// This constructor keeps the given string as the pending buffer content.
    /// </summary>
    /// <param name="str"></param>
    public StringBuffer(string str)
    {
        pendingText = str;
    }

    /// <summary>
    /// This constructor constructs a StringBuffer that uses the given string 
    /// as the buffer content.
    /// </summary>
    /// <param name="str">the string to initialize the internal byte[] with.</param>
    /// <param name="useUtf8">the boolean flag to determine if the given string is encoded as UTF-8</param>
    public StringBuffer(string str, bool useUtf8)
    {
        this.useUtf8 = useUtf8;
        pendingText = str;
    }

    /// <summary>
    /// This constructor passes the given boolean value to the base buffer.
    /// </summary>
    /// <param name="allocatedBuffer"></param>
    internal StringBuffer(bool allocatedBuffer)
        : base(allocatedBuffer)
    {
    }

    protected internal override MemoryStream EncodeToStream()
    {
        // Text is encoded lazily, once; pendingText is cleared afterwards so later calls return
        // the same stream without re-encoding.
        if (pendingText != null)
        {
            string myString = pendingText;
            Encoding encoding;

            if (useUtf8)
                encoding = Encoding.UTF8;
            else
                encoding = Encoding.Default;

            // turn our text into a stream
            stream.SetLength(encoding.GetMaxByteCount(myString.Length));
            // The stream is first sized to the worst case so GetBytes can write straight into its
            // buffer, then trimmed to the bytes actually written; for 3 chars in UTF-8 that is 12
            // bytes reserved, 3 kept for ASCII text.
            stream.SetLength(encoding.GetBytes(myString, 0, myString.Length, stream.GetBuffer(), 0));
            stream.Position = 0;

            pendingText = null;
        }

        return stream;
    }

    public string Text
    {
        get
        {
            // Unencoded text is returned as is, without a round trip through bytes.
            if (pendingText != null) return pendingText;
            if (closed || stream == null) return "";

            Encoding encoding;

            if (useUtf8)
                encoding = Encoding.UTF8;
            else
                encoding = Encoding.Default;

            byte[] readBuffer = stream.GetBuffer();
            // Only Length bytes are decoded, because GetBuffer can return a larger array than the
            // written data.
            return encoding.GetString(readBuffer, 0, (int)stream.Length);
        }
    }

    public override string ToString()
    {
        return Text;
    }

    /// <summary>
    /// Shared instance built through the base constructor, with useUtf8 left false.
    /// </summary>
    public static readonly StringBuffer Utf8Instance = new StringBuffer(true);
}
