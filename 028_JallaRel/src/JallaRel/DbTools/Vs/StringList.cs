/*
 * Presents the lines and full text of a Visual Studio text buffer through the IStringList
 * interface. Reads go straight to the wrapped IVsTextLines. Count and the indexer query lines one
 * at a time, while Text copies the whole buffer through an unmanaged UTF-16 block. Dispose, also
 * called from the finalizer, only drops the buffer reference.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;
using VelneNo.Syntax;

namespace JallaRel.DbTools.Vs
{
	internal class StringList : IStringList, IDisposable
	{
		IVsTextLines m_textLines;

		#region Constructors and Destructors

		public StringList(IVsTextLines textLines)
		{
			m_textLines = textLines;
		}

		~StringList()
		{
			Dispose();
		}

		#endregion

		#region ICollection Interface

		public System.Collections.IEnumerator GetEnumerator()
		{
			return null;
		}

		public int Count
		{
			get
			{
				int count = 0;
				m_textLines.GetLineCount(out count);
				return count;
			}
		}

		public bool IsSynchronized
		{
			get {return true;}
		}

		public object SyncRoot
		{
			get {return null;}
		}

		public void CopyTo(Array array, int index)
		{
		}
		#endregion

		#region IList Interface

		public string this[int index]
		{
			get
			{
				int hresult;
                int lineLen = 0;
                string lineStr = String.Empty;

				// If the line length cannot be read, the text is not requested and an empty string
				// is returned. Otherwise the whole line, from column 0 to lineLen, is fetched.
				hresult = m_textLines.GetLengthOfLine(index, out lineLen);
				if (hresult == 0)
				{
					hresult = m_textLines.GetLineText(index, 0, index, lineLen,
						out lineStr);
				}
                
				return lineStr;
			}
		}
		#endregion

		#region ISyntaxTextList Interface

		public string Text
		{
			get
			{
				string text = string.Empty;
				// Text is only available when the buffer also implements IVsTextStream. Otherwise,
				// or after any failed call, an empty string comes back.
				IVsTextStream textStream = m_textLines as IVsTextStream;

				if (textStream != null)
				{
					int hresult, length;

					// obtain the text size
					hresult = textStream.GetSize(out length);
					if (hresult == VSConstants.S_OK)
					{
						// GetSize counts characters, so the block takes two bytes per character
						// plus one spare character: 100 characters need 202 bytes.
						IntPtr textPtr = Marshal.AllocHGlobal((length + 1)*2); // Unicode
                
						try
						{
							// obtain the text
							if (textPtr != IntPtr.Zero)
							{
								hresult = textStream.GetStream(0, length, textPtr);
								if (hresult == VSConstants.S_OK)
								{
									// The length is passed explicitly, so the string ends at the
									// copied characters and needs no terminator.
									text = Marshal.PtrToStringUni(textPtr, length);
								}
							}
						}
						finally
						{
							Marshal.FreeHGlobal(textPtr);
						}
					}
				}
				return text;
			}
			set
			{
			}
		}

		public string LineTerminator
		{
			get {return "\r\n";}
			set {}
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


		#endregion

		#region IDisposable Interface

		public void Dispose()
		{
			m_textLines = null;
		}
		#endregion
	}
}
