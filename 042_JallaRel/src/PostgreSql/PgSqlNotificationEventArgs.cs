/*
 * Holds the values of one notification: the process id, the condition name and an extra message
 * text.
 */
#region Using Directives

using System;

#endregion

namespace JallaRel.PostgreSql
{
	/// <summary>
	/// Provides data for the PgSqlConnection.Notification event.
	/// </summary>
	public class PgSqlNotificationEventArgs : EventArgs
	{
		private int m_processId;
		private string m_condition;
		private string m_additionalMessage;

		/// <summary>
		/// Stores the values exactly as given, with no checks, so either string may be null or
		/// empty.
		/// </summary>
		internal PgSqlNotificationEventArgs(int processId, string condition, string additionalMessage)
		{
			m_processId = processId;
			m_condition = condition;
			m_additionalMessage = additionalMessage;
		}

		/// <summary>
		/// The process id, condition and message are read-only after construction.
		/// </summary>
		public int ProcessId
		{
			get
			{
				return m_processId;
			}
		}

		public string Condition
		{
			get
			{
				return m_condition;
			}
		}

		public string AdditionalMessage
		{
			get
			{
				return m_additionalMessage;
			}
		}
	}
}
