/*
 * Abstract base for an Oracle client environment whose subclasses create sessions, statements,
 * temporary LOBs and BFile locators. They also report the client version, Unicode mode and
 * per-type data limits. Only the multithreading flag is implemented here.
 */
namespace JallaRel.Oracle
{
	#region OracleEnvironment

	internal abstract class OracleEnvironment
	{
        #region Fields

        /// <summary>
        /// Set once by the constructor and exposed read-only through IsMultiThreaded.
        /// </summary>
        private bool m_isMultiThreaded;

        #endregion

        #region Constructor

		protected OracleEnvironment(bool isMultiThreaded)
		{
			m_isMultiThreaded = isMultiThreaded;
		}

		#endregion

		#region Public methods

		public abstract void Close();

		public abstract OracleSession CreateSession();

        public abstract OracleStmt CreateStmt(OracleSession session, bool cached);

        public abstract OracleLobLocator CreateTemporaryLob(OracleSession session, OracleLobType lobType, bool isCaching);

        public abstract OracleLobLocator CreateBFile(OracleSession session);

		public abstract int GetMaxDataSize(int dataType);

        public bool IsMultiThreaded
        {
            get { return m_isMultiThreaded; }
        }

		public abstract int ClientVersion { get; }

		public abstract bool Unicode { get; }

		#endregion
	}

	#endregion
}
