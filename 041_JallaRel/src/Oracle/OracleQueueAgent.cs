/*
 * Holds a queue agent's name, address and protocol as a value-like object whose Equals and
 * GetHashCode use all three fields. Name and Address can be set by constructors or edited in the
 * property grid, which repaints on each change. Protocol is hidden from the grid and can only be
 * set by the internal constructor. ToString shows the Name.
 */
using System;
using System.Data.Common;
using System.ComponentModel;
using System.Runtime.Remoting;
using JallaRel.Common;
namespace JallaRel.Oracle
{
	[ TypeConverter(typeof(QueueAgentConverter)) ]

	public class OracleQueueAgent 
	{
		#region 构造方法
		public OracleQueueAgent()
		{
		}

		public OracleQueueAgent(string name)
		{
			m_name = name;
		}

		internal OracleQueueAgent(string name, string address, int protocol)
		{
			m_name = name;
			m_address = address;
			m_protocol = protocol;
		}

		public OracleQueueAgent(string name, string address)
		{
			m_name = name;
			m_address = address;
		}
		#endregion
		#region 重载
		/// <summary>
		/// Strings are compared with ==, so two null names or addresses count as equal. Any object
		/// that is not an agent falls back to reference equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is OracleQueueAgent) {
				return Address == ((OracleQueueAgent)obj).Address 
					&& Name == ((OracleQueueAgent)obj).Name 
					&& Protocol == ((OracleQueueAgent)obj).Protocol ;
			}
			else {
				return base.Equals (obj);
			}
		}

		public override int GetHashCode()
		{
			// A null string contributes 0 instead of being dereferenced. The same three fields as
			// Equals are XORed, so agents that are equal also hash alike.
			return ((Address == null) ? 0 : Address.GetHashCode()) 
				^ ((Name == null) ? 0 : Name.GetHashCode())
				^ (Protocol.GetHashCode());
		}
		#endregion
        #region Public Properties

        [DefaultValue(null)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        [Myitem("QueueAgent_Name")]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
        [Browsable(true)]
        [Myitem("QueueAgent_Address")]
        public string Address
		{
			get
			{
				return m_address;
			}
			set
			{
				m_address = value;
			}
		}
        /// <summary>
        /// Read-only and never browsable; it stays 0 unless the internal three-argument constructor
        /// set it.
        /// </summary>
        [Browsable(false)]
        public int Protocol
		{
			get
			{
				return m_protocol;
			}
		}
		#endregion ;
		public override string ToString()
		{
			// Only the all-empty case maps to string.Empty. For example, Name null with Address
			// "x" returns Name, which is null.
			if ((Name == null || Name == string.Empty) && (Address == null || Address == string.Empty))
			{
				return string.Empty;
			}
			else 
			{
				return Name;
			}
		}
        #region 私有字段
        private string m_name ;
		private string m_address ;
		private int m_protocol ;
		#endregion
	}
}
