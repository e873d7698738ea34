/*
 * Adapts a Visual Studio text buffer to the IStringList interface, reading the line count, single
 * lines and the whole text from the buffer on each access instead of caching them. Single lines
 * come through IVsTextLines, while the whole-text read needs the same buffer to also implement
 * IVsTextStream.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using Microsoft.VisualStudio.TextManager.Interop;
using VelneNo.Syntax;

internal class TextLinesStringList : IStringList, IDisposable
{
	private IVsTextLines textLines;
	public TextLinesStringList(IVsTextLines textLines)
	{
		this.textLines = textLines;
	}

	~TextLinesStringList()
	{
		this.Dispose();
	}

	public IEnumerator GetEnumerator()
	{
		return null;
	}

	public int Count
	{
		get
		{
			int lineCount = 0;
			this.textLines.GetLineCount(out lineCount);
			return lineCount;
		}
	}

	public bool IsSynchronized
	{
		get
		{
			return true;
		}
	}

	public object SyncRoot
	{
		get
		{
			return null;
		}
	}

	public void CopyTo(Array array, int index)
	{

	}

	public string this[int index]
	{
		get
		{
			int hr;
			int length = 0;
			string result = string.Empty;
			// The line length is read first so GetLineText can ask for columns 0 to length on that
			// same line; if the length lookup fails, the empty string is returned.
			hr = this.textLines.GetLengthOfLine(index, out length);
			if (hr == 0)
			{
				hr = this.textLines.GetLineText(index, 0, index, length, out result);
			}
			return result;
		}
	}

	public string Text
	{
		get
		{
			string result = string.Empty;
			// A buffer without IVsTextStream yields the empty string.
			IVsTextStream vsTextStream = this.textLines as IVsTextStream;
			if (vsTextStream != null)
			{
				int hr;
				int size;
				hr = vsTextStream.GetSize(out size);
				if (hr == 0)
				{
					// Room for size UTF-16 characters at two bytes each plus one more; for
					// example, size 10 allocates 22 bytes.
					IntPtr buffer = Marshal.AllocHGlobal((size + 1) * 2);
					try
					{
						if (buffer != IntPtr.Zero)
						{
							hr = vsTextStream.GetStream(0, size, buffer);
							if (hr == 0)
							{
								// Passing size reads exactly that many characters, so no
								// terminator has to be present in the buffer.
								result = Marshal.PtrToStringUni(buffer, size);
							}
						}
					}
					finally
					{
						// Runs even if GetStream throws, so the unmanaged block is released.
						Marshal.FreeHGlobal(buffer);
					}
				}
			}
			return result;
		}
		set
		{
		}
	}

	public string LineTerminator
	{
		get
		{
			return "\r\n";
		}
		set
		{
		}
	}

	public bool LoadFile(string fileName)
	{
		return false;
	}

	public bool LoadFile(string fileName, Encoding encoding)
	{
		return false;
	}

	public bool LoadStream(TextReader reader)
	{
		return false;
	}

	public bool LoadStream(Stream stream)
	{
		return false;
	}

	public bool LoadStream(Stream stream, Encoding encoding)
	{
		return false;
	}

	public bool SaveFile(string fileName)
	{
		return false;
	}

	public bool SaveFile(string fileName, Encoding encoding)
	{
		return false;
	}

	public bool SaveStream(TextWriter writer)
	{
		return false;
	}

	public bool SaveStream(Stream stream)
	{
		return false;
	}

	public bool SaveStream(Stream stream, Encoding encoding)
	{
		return false;
	}

	public void Dispose()
	{
		this.textLines = null;
	}
}
