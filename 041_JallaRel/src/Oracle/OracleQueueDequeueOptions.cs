/*
 * Carries the settings for one dequeue: consumer, mode, navigation, visibility, wait timeout,
 * message id, correlation, condition, transformation and delivery mode. The field initializers
 * give the same defaults as the DefaultValue attributes, so the parameterless constructor yields a
 * default-valued object. The three full constructors differ only in how the message id arrives:
 * not at all, as an OracleQueueMessageId, or as raw bytes. Equals compares every field, with
 * message ids compared through their ToString text, and GetHashCode XORs the same fields. All
 * properties except MessageId are shown in the property grid.
 */
using System;
using System.Data.Common;
using System.ComponentModel;
using JallaRel.Common;
namespace JallaRel.Oracle
{ 
	[ TypeConverter(typeof(OracleQueueDequeueOptionsConverter)) ]

	public class OracleQueueDequeueOptions
	{
		public OracleQueueDequeueOptions()
		{
		}

		/// <summary>
		/// This overload takes no message id, so MessageId keeps its null default.
		/// </summary>
		public OracleQueueDequeueOptions(string consumerName, 
			OracleQueueDequeueMode dequeueMode, 
			OracleQueueNavigation navigation, 
			OracleQueueVisibility visibility, 
			int waitTimeout, 
			string correlation,
			string dequeueCondition, 
			string transformation, 
			OracleQueueDeliveryMode deliveryMode)
		{
			m_consumerName = consumerName;
			m_dequeueMode = dequeueMode;
			m_navigation = navigation;
			m_visibility = visibility;
			m_waitTimeout = waitTimeout;
			m_correlation = correlation;
			m_dequeueCondition = dequeueCondition;
			m_transformation = transformation;
			m_deliveryMode =deliveryMode;
		}

		/// <summary>
		/// Stores the given id object itself, which may be null.
		/// </summary>
		public OracleQueueDequeueOptions(string consumerName, 
			OracleQueueDequeueMode dequeueMode, 
			OracleQueueNavigation navigation, 
			OracleQueueVisibility visibility, 
			int waitTimeout,
			OracleQueueMessageId messageId, 
			string correlation,
			string dequeueCondition, 
			string transformation, 
			OracleQueueDeliveryMode deliveryMode)
		{
			m_consumerName = consumerName;
			m_dequeueMode = dequeueMode;
			m_navigation = navigation;
			m_visibility = visibility;
			m_waitTimeout = waitTimeout;
			m_messageId = messageId;
			m_correlation = correlation;
			m_dequeueCondition = dequeueCondition;
			m_transformation = transformation;
			m_deliveryMode =deliveryMode;
		}

		/// <summary>
		/// Always constructs a new OracleQueueMessageId from the bytes, so MessageId is not left at
		/// its null default here.
		/// </summary>
		public OracleQueueDequeueOptions(string consumerName, 
			OracleQueueDequeueMode dequeueMode, 
			OracleQueueNavigation navigation, 
			OracleQueueVisibility visibility, 
			int waitTimeout,
			byte [] messageId, 
			string correlation,
			string dequeueCondition, 
			string transformation, 
			OracleQueueDeliveryMode deliveryMode)
		{
			m_consumerName = consumerName;
			m_dequeueMode = dequeueMode;
			m_navigation = navigation;
			m_visibility = visibility;
			m_waitTimeout = waitTimeout;
			m_messageId = new OracleQueueMessageId(messageId);
			m_correlation = correlation;
			m_dequeueCondition = dequeueCondition;
			m_transformation = transformation;
			m_deliveryMode =deliveryMode;
		}

        #region 重载
		/// <summary>
		/// Message ids are compared through ToString, so two separate id instances with the same
		/// text count as equal, and both null also matches. The string fields use ==, so null
		/// equals null.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is OracleQueueDequeueOptions) {
				OracleQueueMessageId otherMessageId = ((OracleQueueDequeueOptions)obj).MessageId;
				return ConsumerName == ((OracleQueueDequeueOptions)obj).ConsumerName 
					&& DequeueMode == ((OracleQueueDequeueOptions)obj).DequeueMode 
					&& Navigation == ((OracleQueueDequeueOptions)obj).Navigation 
					&& Visibility == ((OracleQueueDequeueOptions)obj).Visibility 
					&& WaitTimeout == ((OracleQueueDequeueOptions)obj).WaitTimeout 
					&& ((MessageId == null) ? null : MessageId.ToString()) == ((otherMessageId == null) ? null : otherMessageId.ToString()) 
					&& Correlation == ((OracleQueueDequeueOptions)obj).Correlation 
					&& DequeueCondition == ((OracleQueueDequeueOptions)obj).DequeueCondition 
					&& Transformation == ((OracleQueueDequeueOptions)obj).Transformation 
					&& DeliveryMode == ((OracleQueueDequeueOptions)obj).DeliveryMode ;
			}
			else {
				return base.Equals (obj);
			}
		}
		public override int GetHashCode()
		{
            // Null reference fields contribute 0 instead of being dereferenced. Enum and int
            // fields hash by value.
            return ((ConsumerName == null) ? 0 : ConsumerName.GetHashCode()) 
				^ DequeueMode.GetHashCode()
				^ Navigation.GetHashCode()
				^ Visibility.GetHashCode()
				^ WaitTimeout.GetHashCode()
				^ ((MessageId == null) ? 0 : MessageId.GetHashCode())
				^ ((Correlation == null) ? 0 : Correlation.GetHashCode())
				^ ((DequeueCondition == null) ? 0 : DequeueCondition.GetHashCode())
				^ ((Transformation == null) ? 0 : Transformation.GetHashCode())
				^ DeliveryMode.GetHashCode();
		}
		#endregion
		#region Public Properties

        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
		[Myitem("DequeueOptions_ConsumerName")]
        [Browsable(true)]
		public string ConsumerName
		{
			get
			{
				return m_consumerName;
			}
			set
			{
				m_consumerName = value;
			}
		}

        [Browsable(true)]
        [DefaultValue(OracleQueueDequeueMode.Remove)]
        [RefreshProperties(RefreshProperties.Repaint)]
		[Myitem("DequeueOptions_DequeueMode")]
		public OracleQueueDequeueMode DequeueMode
		{
			get
			{
				return m_dequeueMode;
			}
			set
			{
				m_dequeueMode = value;
			}
		}

        [DefaultValue(OracleQueueNavigation.NextMessage)]
		[Myitem("DequeueOptions_Navigation")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
		public OracleQueueNavigation Navigation
		{
			get
			{
				return m_navigation;
			}
			set
			{
				m_navigation = value;
			}
		}

        [Browsable(true)]
        [DefaultValue(OracleQueueVisibility.OnCommit)]
		[Myitem("DequeueOptions_Visibility")]
        [RefreshProperties(RefreshProperties.Repaint)]
		public OracleQueueVisibility Visibility
		{
			get
			{
				return m_visibility;
			}
			set
			{
				m_visibility = value;
			}
		}

        /// <summary>
        /// -1 is both the field initializer and the DefaultValue, so the grid treats -1 as the
        /// unchanged setting.
        /// </summary>
        [Browsable(true)]
		[Myitem("DequeueOptions_WaitTime")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(-1)]
		public int WaitTimeout
		{
			get
			{
				return m_waitTimeout;
			}
			set
			{
				m_waitTimeout = value;
			}
		}

        /// <summary>
        /// Not shown in the grid; it can only be set in code or through a constructor.
        /// </summary>
        [Browsable(false)]
		public OracleQueueMessageId MessageId
		{
			get
			{
				return m_messageId;
			}
			set
			{
				m_messageId = value;
			}
		}

        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
		[Myitem("DequeueOptions_Correlation")]
        [Browsable(true)]
		public string Correlation
		{
			get
			{
				return m_correlation;
			}
			set
			{
				m_correlation = value;
			}
		}

        [DefaultValue(null)]
		[Myitem("DequeueOptions_DequeueCondition")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
		public string DequeueCondition
		{
			get
			{
				return m_dequeueCondition;
			}
			set
			{
				m_dequeueCondition = value;
			}
		}

        [Myitem("DequeueOptions_Transformation")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
		public string Transformation
		{
			get
			{
				return m_transformation;
			}
			set
			{
				m_transformation = value;
			}
		}

        [RefreshProperties(RefreshProperties.Repaint)]
        [Myitem("DequeueOptions_DeliveryMode")]
        [Browsable(true)]
        [DefaultValue(OracleQueueDeliveryMode.Persistent)]
		public OracleQueueDeliveryMode DeliveryMode
		{
			get
			{
				return m_deliveryMode;
			}
			set
			{
				m_deliveryMode = value;
			}
		}
		#endregion;
		/// <summary>
		/// Returns the same fixed label for every instance, whatever its settings.
		/// </summary>
		public override string ToString()
		{
			return "OracleQueueDequeueOptions";
		}
        #region 私有字段
        /// <summary>
        /// These initial values must stay in step with the DefaultValue attributes above; otherwise
        /// the grid would mark fresh objects as changed.
        /// </summary>
        private string m_consumerName = null;
		private OracleQueueDequeueMode m_dequeueMode = OracleQueueDequeueMode.Remove;
		private OracleQueueNavigation m_navigation = OracleQueueNavigation.NextMessage;
		private OracleQueueVisibility m_visibility = OracleQueueVisibility.OnCommit;
		private int m_waitTimeout = -1;
		private OracleQueueMessageId m_messageId = null;
		private string m_correlation = null;
		private string m_dequeueCondition = null;
		private string m_transformation = null;
		private OracleQueueDeliveryMode m_deliveryMode = OracleQueueDeliveryMode.Persistent;
		#endregion
	}
}
