/*
 * Carries the settings for one enqueue: visibility, relative message id, sequence deviation,
 * transformation and delivery mode. Field initializers supply the defaults for the parameterless
 * constructor. The other three constructors differ only in whether the relative id is omitted,
 * passed as an id object, or built from bytes. Equals compares relative ids through their ToString
 * text and the rest by value. GetHashCode XORs the same five fields, and RelativeMessageId is
 * hidden from the property grid.
 */
using System;
using System.Data.Common;
using System.ComponentModel;
using JallaRel.Common;
namespace JallaRel.Oracle
{
	[ TypeConverter(typeof(OracleQueueEnqueueOptionsConverter)) ]

	public class OracleQueueEnqueueOptions
	{
        #region 构造方法
		public OracleQueueEnqueueOptions()
		{  
		}

		/// <summary>
		/// Without a relative id, RelativeMessageId keeps its null default.
		/// </summary>
		public OracleQueueEnqueueOptions(OracleQueueVisibility visibility, 
			OracleQueueSequenceDeviation sequenceDeviation, 
			string transformation,
			OracleQueueDeliveryMode deliveryMode)
		{
			m_visibility = visibility;
			m_sequenceDeviation = sequenceDeviation;
			m_transformation = transformation;
			m_deliveryMode = deliveryMode;
		}

		/// <summary>
		/// A new OracleQueueMessageId is always built from the bytes, so the field is not left null
		/// by this overload.
		/// </summary>
		public OracleQueueEnqueueOptions(OracleQueueVisibility visibility, 
			byte [] relativeMessageID, 
			OracleQueueSequenceDeviation sequenceDeviation, 
			string transformation,
			OracleQueueDeliveryMode deliveryMode)
		{
			m_visibility = visibility;
			m_relativeMessageID = new OracleQueueMessageId(relativeMessageID);
			m_sequenceDeviation = sequenceDeviation;
			m_transformation = transformation;
			m_deliveryMode = deliveryMode;
		}

		/// <summary>
		/// Keeps the caller's id object as given, including null.
		/// </summary>
		public OracleQueueEnqueueOptions(OracleQueueVisibility visibility, 
			OracleQueueMessageId relativeMessageID, 
			OracleQueueSequenceDeviation sequenceDeviation, 
			string transformation,
			OracleQueueDeliveryMode deliveryMode)
		{
			m_visibility = visibility;
			m_relativeMessageID = relativeMessageID;
			m_sequenceDeviation = sequenceDeviation;
			m_transformation = transformation;
			m_deliveryMode = deliveryMode;
		}
		#endregion
		#region 重载
		/// <summary>
		/// Two distinct id objects with identical ToString text match, as do two nulls.
		/// Transformation is compared with ==, so null equals null.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is OracleQueueEnqueueOptions) {
				OracleQueueMessageId otherRelativeMessageId = ((OracleQueueEnqueueOptions)obj).RelativeMessageId;
				return Visibility == ((OracleQueueEnqueueOptions)obj).Visibility 
					&& ((RelativeMessageId == null) ? null : RelativeMessageId.ToString()) == ((otherRelativeMessageId == null) ? null : otherRelativeMessageId.ToString()) 
					&& SequenceDeviation == ((OracleQueueEnqueueOptions)obj).SequenceDeviation 
					&& Transformation == ((OracleQueueEnqueueOptions)obj).Transformation 
					&& DeliveryMode == ((OracleQueueEnqueueOptions)obj).DeliveryMode ;
			}
			else {
				return base.Equals (obj);
			}
		}
		public override int GetHashCode()
		{
			// Null references add 0, so unset options hash without dereferencing them.
			return Visibility.GetHashCode()
				^ ((RelativeMessageId == null) ? 0 : RelativeMessageId.GetHashCode())
				^ SequenceDeviation.GetHashCode()
				^ ((Transformation == null) ? 0 : Transformation.GetHashCode())
				^ DeliveryMode.GetHashCode();
		}
		#endregion
        #region Public Properties

        [Browsable(true)]
        [Myitem("EnqueueOptions_Visibility")]
        [DefaultValue(OracleQueueVisibility.OnCommit)]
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
        /// Hidden from the grid, so a relative id is set only in code or by a constructor.
        /// </summary>
        [Browsable(false)]
		public OracleQueueMessageId RelativeMessageId
		{
			get
			{
				return m_relativeMessageID;
			}
			set
			{
				m_relativeMessageID = value;
			}
		}

        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        [DefaultValue(OracleQueueSequenceDeviation.Unknown)]
		[Myitem("EnqueueOptions_SequenceDeviation")]
		public OracleQueueSequenceDeviation SequenceDeviation
		{
			get
			{
				return m_sequenceDeviation;
			}
			set
			{
				m_sequenceDeviation = value;
			}
		}

        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
		[Myitem("EnqueueOptions_Transformation")]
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
        [DefaultValue(OracleQueueDeliveryMode.Persistent)]
        [Browsable(true)]
        [Myitem("EnqueueOptions_DeliveryMode")]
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
		/// Returns a constant label that does not reflect any option values.
		/// </summary>
		public override string ToString()
		{
			return "OracleQueueEnqueueOptions";
		}
        #region 私有字段
        private OracleQueueVisibility m_visibility = OracleQueueVisibility.OnCommit;
		private OracleQueueMessageId m_relativeMessageID = null;
		/// <summary>
		/// Unlike its neighbours this field has no initializer, so it starts at the enum's
		/// zero-valued member. The grid compares that member against the Unknown DefaultValue.
		/// </summary>
		private OracleQueueSequenceDeviation m_sequenceDeviation;
		private string m_transformation = null;
		private OracleQueueDeliveryMode m_deliveryMode = OracleQueueDeliveryMode.Persistent;
		#endregion
	}
}
