/*
 * Carries a copy of the reported errors for an informational message, with the first error's text
 * exposed as Message.
 */
#region Using Directives

using System;

#endregion

namespace JallaRel.PostgreSql
{
	/// <summary>
	/// Provides data for the PgSqlConnection.InfoMessage event.
	/// </summary>
	public class PgSqlInfoMessageEventArgs : EventArgs
	{
		PgSqlErrorCollection m_errors = new PgSqlErrorCollection();

		internal PgSqlInfoMessageEventArgs(PgSqlErrorCollection errors)
		{
			// Errors are copied into this object's own collection, so later additions to the
			// source collection do not appear here.
			foreach (PgSqlError err in errors)
				Errors.AddError(err);
		}

		public string Message
		{
			get
			{
				if (m_errors.Count > 0)
					return m_errors[0].ToString();

				// With no errors, Message is an empty string, not null.
				return "";
			}
		}

		public PgSqlErrorCollection Errors
		{
			get
			{
				return m_errors;
			}
		}
	}
}
