#region Using Directives

using System;

#endregion

namespace JallaRel.PostgreSql
{
	/// <summary>
	/// Provides data for the PgSqlDataReader.FetchError event.
	/// </summary>
	public sealed class PgSqlErrorEventArgs : EventArgs
	{
		private PgSqlError m_error;

		/// <summary>
		/// Holds one error, stored as given.
		/// </summary>
		internal PgSqlErrorEventArgs(PgSqlError error)
		{
			m_error = error;
		}

		public PgSqlError Error
		{
			get
			{
				return m_error;
			}
		}
	}
}
