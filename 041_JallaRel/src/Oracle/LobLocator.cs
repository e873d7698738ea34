/*
 * Abstract contract for a large-object locator tied to one client session. It covers positional
 * read, write, erase and trim, copying or appending from other locators, loading from and managing
 * external files, open state, length, chunk size and charset queries. Subclasses may throw
 * NotSupportedException for operations they cannot perform, as DirectLobLocator does for files,
 * open, close, copy and append.
 */
namespace JallaRel.Oracle
{
	internal abstract partial class LobLocator
	{
		/// <summary>
		/// Readonly, so the locator stays bound to one session for its whole lifetime and
		/// GetSession always returns that session.
		/// </summary>
		private readonly ClientSession session;
		
		public abstract void Flush();
		
		public abstract int Write(int position, byte[] buffer, int offset, int count);
		
		public abstract int Read(int position, byte[] buffer, int offset, int count);
		
		public abstract void Append(LobLocator source);
		
		public abstract long Copy(LobLocator source, int amount, int destinationOffset, int sourceOffset);
		
		public abstract long LoadFromFile(LobLocator file, int amount, int destinationOffset, int sourceOffset);
		
		public abstract void Open(OracleLobOpenMode mode);
		
		public abstract void Close();
		
		public abstract int Erase(int offset, int amount);
		
		public abstract void Trim(int newLength);
		
		public abstract bool IsEqual(LobLocator other);
		
		public abstract void OpenFile();
		
		public abstract void SetFileName(string directory, string fileName);
		
		public abstract void GetFileName(out string directory, out string fileName);
		
		public abstract void CloseFile();
		
		public abstract bool IsFileOpen();
		
		public abstract bool HasLocator();
		
		public abstract bool IsBuffering();
		
		public abstract bool IsTemporary();
		
		public abstract bool IsOpen();
		
		public abstract bool FileExists();
		
		public abstract bool IsFileValid();
		
		public abstract int GetLength();
		
		public abstract short GetCharsetId();
		
		public abstract byte GetCharsetForm();
		
		public abstract int GetChunkSize();
		
		public ClientSession GetSession()
		{
			return session;
		}
	}
}
