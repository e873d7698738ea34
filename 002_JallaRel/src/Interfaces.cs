/*
 * Declares the write-side contracts: a block stream sink, a byte-array transform, a log sink
 * taking several payload shapes, and a stream writer that takes buffers by offset and count.
 */
using System;

/// <summary>
/// Implementers must satisfy both this Write and every member IStreamSink requires.
/// </summary>
internal interface IBlockStream : IStreamSink
{
	void Write(byte[] buffer, int offset, int count);
}

internal interface IByteTransform
{
	byte[] Transform(byte[] data);
}

internal interface ILogSink
{
	void WriteFlagged(bool flag, byte[] data);
	void WriteBytes(byte[] data);
	void WriteTagged(byte tag, byte[] data);
	void WriteError(Exception exception, string message);
	void Flush();
	void WriteLines(string[] lines);
	LogEntry OpenEntry(string name, int id, string text, int length);
	void Attach(IStreamWriter writer, LogTarget target);
}

internal interface IStreamWriter
{
	/// <summary>
	/// offset and count select buffer[offset] through buffer[offset + count - 1], the same
	/// convention as Stream.Write.
	/// </summary>
	void WriteBlock(byte[] buffer, int offset, int count);
	void WriteIndexed(int index, byte[] data);
	void Reset();
	void Commit();
	void ReportError(Exception exception, string message);
	void Close();
	void WriteTagged(byte tag, byte[] buffer, int offset, int count);
}
