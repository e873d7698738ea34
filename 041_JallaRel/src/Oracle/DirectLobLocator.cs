/*
 * LOB locator that keeps the raw locator bytes returned by the server together with the data type
 * and charset id and form. One constructor wraps locator bytes already in hand; the other asks the
 * server for a new temporary LOB by running an anonymous PL/SQL block and copying the locator
 * bound out of it. Charset id is 1000 for character LOBs when the provider is unicode and 0
 * otherwise, and charset form is always 1 in the wrapping constructor. File, open, copy and append
 * operations throw NotSupportedException, and IsBuffering and IsOpen always report false.
 */
using System;

namespace JallaRel.Oracle
{
	internal partial class DirectLobLocator : LobLocator
	{
		private const int MaxChunkSize = 32512;
		
		private byte[] locator;
		
		private short dataType;
		
		private int chunkSize;
		
		private short charsetId;
		
		private int charsetForm;
		
		/// <summary>
		/// Keeps a reference to data as the locator bytes; only type 112 gets charset id 1000 under
		/// a unicode provider.
		/// </summary>
		internal DirectLobLocator(ClientSession session, short type, byte[] data, int length, bool cached) : base(session)
		{
			dataType = type;
			locator = data;
			charsetForm = 1;
			if (session.GetProvider().IsUnicode() && type == 112)
			{
				charsetId = 1000;
			}
			else
			{
				charsetId = 0;
			}
		}
		
		/// <summary>
		/// Creates a server-side temporary LOB. The cache flag is spliced into the SQL text as the
		/// literal true or false.
		/// </summary>
		public DirectLobLocator(ClientSession session, LobKind kind, bool cache) : base(session)
		{
			if (session.GetProvider().IsUnicode() && kind != LobKind.Blob)
			{
				charsetId = 1000;
			}
			else
			{
				charsetId = 0;
			}
			BindInfo [] binds = new  BindInfo[1];
			byte[] buffer = new  byte[200];
			DirectStatement statement = new  DirectStatement(session);
			try
			{
				string cacheText = null;
				if (cache)
				{
					cacheText = "true";
				}
				else
				{
					cacheText = "false";
				}
				string sql = null;
				// Clob and NClob both become data type 112 with a CLOB variable; every other kind,
				// including Blob, becomes 113 with a BLOB variable.
				if (kind == LobKind.Clob || kind == LobKind.NClob)
				{
					dataType = 112;
					sql = "declare lob1 CLOB; begin dbms_lob.CreateTemporary (lob1, " + cacheText + "); :1 := lob1; end;"
						;
				}
				else
				{
					dataType = 113;
					sql = "declare lob1 BLOB; begin dbms_lob.CreateTemporary (lob1, " + cacheText + "); :1 := lob1; end;"
						;
				}
				statement.SetCommandText(sql);
				binds[0].Name = "1";
				binds[0].DataType = dataType;
				// The out value lands at offset 2 of the 200-byte buffer, which bounds how large a
				// returned locator can be.
				binds[0].Offset = (short)(2);
				binds[0].Size = 4;
				binds[0].Flags = 0;
				statement.Bind(binds, buffer);
				statement.Execute(1, ExecuteMode.Default);
				int offset = binds[0].Offset;
				// Reads a big-endian 16-bit length from the two bytes after the value offset. E.g.
				// offset 2 with buffer[4]=0x00 and buffer[5]=0x56 gives length 86, so 88 bytes
				// starting at buffer[4] are copied, keeping the two length bytes at the front of
				// the locator.
				int length = (buffer[offset + 2] << 8) + buffer[offset + 3];
				locator = new  byte[length + 2];
				Buffer.BlockCopy((Array)buffer, offset + 2, (Array)locator, 0, length + 2)
					;
			}
			finally
			{
				// Runs even when Bind or Execute throws, so the helper statement is always closed.
				statement.Close();
			}
		}
		
		public override void Flush()
		{
		}
		
		public override void Append(LobLocator source)
		{
			throw new  NotSupportedException();
		}
		
		public override long Copy(LobLocator source, int amount, int destinationOffset, int sourceOffset)
		{
			throw new  NotSupportedException();
		}
		
		public override long LoadFromFile(LobLocator file, int amount, int destinationOffset, int sourceOffset)
		{
			throw new  NotSupportedException();
		}
		
		public override void Open(OracleLobOpenMode mode)
		{
			throw new  NotSupportedException();
		}
		
		public override void Close()
		{
			throw new  NotSupportedException();
		}
		
		public override void OpenFile()
		{
			throw new  NotSupportedException();
		}
		
		public override void SetFileName(string directory, string fileName)
		{
			throw new  NotSupportedException();
		}
		
		public override void GetFileName(out string directory, out string fileName)
		{
			throw new  NotSupportedException();
		}
		
		public override void CloseFile()
		{
			throw new  NotSupportedException();
		}
		
		public override bool IsFileOpen()
		{
			throw new  NotSupportedException();
		}
		
		/// <summary>
		/// True once locator bytes are set, which both constructors do unless they throw.
		/// </summary>
		public override bool HasLocator()
		{
			if (locator == null)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		
		public override bool IsBuffering()
		{
			return false;
		}
		
		public override bool IsOpen()
		{
			return false;
		}
		
		public override bool FileExists()
		{
			throw new  NotSupportedException();
		}
		
		public override bool IsFileValid()
		{
			throw new  NotSupportedException();
		}
		
		public override short GetCharsetId()
		{
			return charsetId;
		}
		
		public override byte GetCharsetForm()
		{
			return (byte)(charsetForm);
		}
		
		public byte[] GetLocator()
		{
			return locator;
		}
		
		public short GetDataType()
		{
			return dataType;
		}
	}
}
