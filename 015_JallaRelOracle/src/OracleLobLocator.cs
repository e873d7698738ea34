/*
 * Declares what a large-object locator bound to an OracleSession must supply: byte reads and
 * writes at a position, append, load, erase, trim, batch begin and end, file-name and open/close
 * calls, and state flags. Only GetBytes and Session have bodies here, and GetBytes builds the
 * whole value from the subclass's Length and Read.
 */
namespace JallaRel.Oracle
{
    abstract class OracleLobLocator
    {
        /// <summary>
        /// Set once by the constructor and only read back through Session.
        /// </summary>
        private readonly OracleSession _session;

        public abstract void Close();

        public abstract bool IsClosed { get; }

        public abstract bool IsInit { get; }

        public abstract bool IsBatched { get; }

        public abstract bool IsTemporary { get; }

        public abstract bool IsEmpty { get; }

        public abstract bool IsFileOpen { get; }

        public abstract bool IsFileExists { get; }

        public abstract int ChunkSize { get; }

        public abstract int Read(int position, byte[] buffer, int offset, int count);

        public abstract int Write(int position, byte[] buffer, int offset, int count);

        public abstract void Append(OracleLobLocator source);

        public abstract long Load(OracleLobLocator source, int srcOffset, int destOffset, int count);

        public abstract long LoadFromFile(OracleLobLocator source, int srcOffset, int destOffset, int count);

        public abstract void BeginBatch(OracleLobOpenMode openMode);

        public abstract void EndBatch();

        public abstract int Erase(int offset, int amount);

        public abstract void Trim(int newLength);

        public abstract bool IsEqual(OracleLobLocator val);

        public virtual byte[] GetBytes()
        {
            // Length is read once, so the buffer size and the Read count agree; for a length of 5,
            // one array of 5 bytes is filled from position 0.
            int len = Length;
            // A zero length returns an empty array without calling Read.
            if (len == 0)
                return new byte[0];
            byte[] buffer = new byte[len];
            Read(0, buffer, 0, len);
            return buffer;
        }

        public OracleSession Session { get { return _session; } }

        protected OracleLobLocator(OracleSession session)
        {
            _session = session;
        }

        public abstract void OpenFile();

        public abstract void SetFileName(string directory, string fileName);

        public abstract void GetFileName(out string directory, out string fileName);

        public abstract void CloseFile();

        public abstract string GetString();

        public abstract short CharSetId { get; }

        public abstract byte CharSetForm { get; }

        public abstract int Length { get; }
    }
}
