/*
 * Holds queue settings: type, maximum retries, retry delay, retention time and a comment. They are
 * editable in the property grid through the TypeConverter and per-property attributes. The numeric
 * settings are doubles that start at 0, and Comment reads a null value as an empty string. Equals
 * compares all five settings and GetHashCode XORs them, both going through the properties rather
 * than the fields.
 */
using System;
using System.Data.Common;
using System.ComponentModel;
using System.Runtime.Remoting;
using JallaRel.Common;

namespace JallaRel.Oracle
{
	[ TypeConverter(typeof(OracleQueueOptionsConverter)) ]

	public class OracleQueueOptions
	{
		#region 构造方法
		public OracleQueueOptions()
		{
		}

		/// <summary>
		/// The retry and retention values stay at their 0 defaults.
		/// </summary>
		public OracleQueueOptions(OracleQueueType queueType, string comment)
		{
			m_queueType = queueType;
			m_comment = comment;
		}

		public OracleQueueOptions(OracleQueueType queueType, double maxRetries, double retryDelay, double retentionTime, string comment)
		{
			m_queueType = queueType;
			m_maxRetries = maxRetries;
			m_retryDelay = retryDelay;
			m_retentionTime = retentionTime;
			m_comment = comment;
		}
		#endregion
		#region 重载
		public override bool Equals(object obj)
		{
			if (obj is OracleQueueOptions) {
				// Comment is read through its property, so a null comment and an empty one compare
				// equal. The doubles are compared exactly with ==.
				return QueueType == ((OracleQueueOptions)obj).QueueType 
					&& MaxRetries == ((OracleQueueOptions)obj).MaxRetries 
					&& RetryDelay == ((OracleQueueOptions)obj).RetryDelay 
					&& RetentionTime == ((OracleQueueOptions)obj).RetentionTime 
					&& Comment == ((OracleQueueOptions)obj).Comment;
			}
			else {
				return base.Equals (obj);
			}
		}
		public override int GetHashCode()
		{
			// Comment.GetHashCode is only reached through the property, which turns null into
			// string.Empty. So an unset comment hashes like an empty one, matching Equals.
			return QueueType.GetHashCode()
				^ MaxRetries.GetHashCode()
				^ RetryDelay.GetHashCode()
				^ RetentionTime.GetHashCode()
				^ Comment.GetHashCode();
		}
		#endregion
		#region Public Properties
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
		[Myitem("QueueOptions_QueueType")]
        [DefaultValue(OracleQueueType.Normal)]
		public OracleQueueType QueueType
		{
			get
			{
				return m_queueType;
			}
			set
			{
				m_queueType = value;
			}
		}

        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
		[Myitem("QueueOptions_MaxRetries")]
        [DefaultValue(0d)]
		public double MaxRetries
		{
			get
			{
				return m_maxRetries;
			}
			set
			{
				m_maxRetries = value;
			}
		}

        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(0d)]
		[Myitem("QueueOptions_RetryDelay")]
		public double RetryDelay
		{
			get
			{
				return m_retryDelay;
			}
			set
			{
				m_retryDelay = value;
			}
		}

        [DefaultValue(0d)]
        [RefreshProperties(RefreshProperties.Repaint)]
		[Myitem("QueueOptions_RetentionTime")]
		[Browsable(true)]
		public double RetentionTime
		{
			get
			{
				return m_retentionTime;
			}
			set
			{
				m_retentionTime = value;
			}
		}

		/// <summary>
		/// The getter maps null to empty, so the "" DefaultValue also covers an unset comment.
		/// </summary>
		[DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
		[Myitem("QueueOptions_Comment")]
        [Browsable(true)]
		public string Comment
		{
			get
			{
				if (m_comment == null)
					return string.Empty;
				return m_comment;
			}
			set
			{
				m_comment = value;
			}
		}
		#endregion;
		/// <summary>
		/// Returns a fixed label regardless of the settings held.
		/// </summary>
		public override string ToString()
		{
			return "OracleQueueOptions";
		}
        /// <summary>
        /// There are no initializers, so a new instance starts at the enum's zero member, 0d for
        /// each double, and a null comment.
        /// </summary>
        private OracleQueueType m_queueType;
        private double m_maxRetries;
        private double m_retryDelay;
        private double m_retentionTime;
        private string m_comment;
	}
}
