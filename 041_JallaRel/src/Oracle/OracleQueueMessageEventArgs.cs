/*
 * Event data for a queue message, pairing its id with its properties. Both are set once by the
 * internal constructor and exposed read-only, so only this assembly can create instances.
 */
using System;
using System.Data.Common;
using JallaRel.Common;
namespace JallaRel.Oracle
{
	public class OracleQueueMessageEventArgs : EventArgs
	{
		internal OracleQueueMessageEventArgs(OracleQueueMessageId msgid, OracleQueueMessageProperties msgprop)
		{
			m_messageid = msgid ;
			m_messageproperties = msgprop ;
		}

		public OracleQueueMessageId MessageId
		{
			get
			{
				return m_messageid;
			}
		}

		public OracleQueueMessageProperties MessageProperties
		{
			get
			{
				return m_messageproperties;
			}
		}
        #region 私有字段
        private OracleQueueMessageId m_messageid;
		private OracleQueueMessageProperties m_messageproperties;
		#endregion
	}
}
