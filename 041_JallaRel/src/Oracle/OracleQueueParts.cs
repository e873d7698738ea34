using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Text;

// The queue classes the Advanced Queuing components name but that stand nowhere in the tree: the queue a
// queue table or OracleQueueAdmin creates, the message id and message properties, and the converters that
// let a designer write the queue options as constructor calls (as OracleQueueDequeueOptionsConverter does).
namespace JallaRel.Oracle
{
	/// <summary>
	/// A queue on the server, by name, on the connection it was created or found on.
	/// </summary>
	public class OracleQueue : Component
	{
		private string name;
		private OracleConnection connection;

		public OracleQueue(string name, OracleConnection connection)
		{
			this.name = name;
			this.connection = connection;
		}
	}

	/// <summary>
	/// The RAW(16) id the server gives a message; its text is the bytes in hex, as the server shows it.
	/// </summary>
	public sealed class OracleQueueMessageId
	{
		private readonly byte[] value;

		public OracleQueueMessageId(byte[] value)
		{
			if (value == null)
				throw new ArgumentNullException("value");
			this.value = (byte[])value.Clone();
		}

		public override string ToString()
		{
			StringBuilder text = new StringBuilder(value.Length * 2);
			foreach (byte b in value)
				text.Append(b.ToString("X2", CultureInfo.InvariantCulture));
			return text.ToString();
		}

		public override bool Equals(object obj)
		{
			OracleQueueMessageId other = obj as OracleQueueMessageId;
			return other != null && other.ToString() == ToString();
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}
	}

	[TypeConverter(typeof(OracleQueueMessagePropertiesConverter))]
	public sealed class OracleQueueMessageProperties
	{
		private int priority, delay, expiration = -1;
		private string correlation, exceptionQueue;
		private readonly OracleQueueAgentCollection recipientList = new OracleQueueAgentCollection();
		private OracleQueueAgent senderId;
		private OracleQueueDeliveryMode deliveryMode = OracleQueueDeliveryMode.Persistent;

		public OracleQueueMessageProperties(int priority, int delay, int expiration, string correlation,
			OracleQueueAgent[] recipientList, string exceptionQueue, OracleQueueAgent senderId, OracleQueueDeliveryMode deliveryMode)
		{
			this.priority = priority;
			this.delay = delay;
			this.expiration = expiration;
			this.correlation = correlation;
			if (recipientList != null)
				foreach (OracleQueueAgent agent in recipientList)
					this.recipientList.Add(agent);
			this.exceptionQueue = exceptionQueue;
			this.senderId = senderId;
			this.deliveryMode = deliveryMode;
		}

		public int Priority { get { return priority; } set { priority = value; } }
		public int Delay { get { return delay; } set { delay = value; } }
		/// <summary>-1: the message never expires.</summary>
		public int Expiration { get { return expiration; } set { expiration = value; } }
		public string Correlation { get { return correlation; } set { correlation = value; } }
		public OracleQueueAgentCollection RecipientList { get { return recipientList; } }
		public string ExceptionQueue { get { return exceptionQueue; } set { exceptionQueue = value; } }
		public OracleQueueAgent SenderId { get { return senderId; } set { senderId = value; } }
		public OracleQueueDeliveryMode DeliveryMode { get { return deliveryMode; } set { deliveryMode = value; } }
	}

	/// <summary>
	/// Writes the options as a call to their fullest constructor; the converters below name it and its arguments.
	/// </summary>
	internal abstract class QueueOptionsConverter : ExpandableObjectConverter
	{
		protected abstract Type[] ConstructorTypes { get; }

		protected abstract object[] Arguments(object value);

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value != null)
			{
				ConstructorInfo constructor = value.GetType().GetConstructor(ConstructorTypes);
				if (constructor != null)
					return new InstanceDescriptor(constructor, Arguments(value));
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	internal class OracleQueueOptionsConverter : QueueOptionsConverter
	{
		protected override Type[] ConstructorTypes
		{
			get { return new Type[] { typeof(OracleQueueType), typeof(double), typeof(double), typeof(double), typeof(string) }; }
		}

		protected override object[] Arguments(object value)
		{
			OracleQueueOptions options = (OracleQueueOptions)value;
			return new object[] { options.QueueType, options.MaxRetries, options.RetryDelay, options.RetentionTime, options.Comment };
		}
	}

	internal class OracleQueueTableOptionsConverter : QueueOptionsConverter
	{
		protected override Type[] ConstructorTypes
		{
			get
			{
				return new Type[] { typeof(string), typeof(string), typeof(OracleQueueSortOrder), typeof(bool), typeof(OracleQueueMessageGrouping),
					typeof(string), typeof(OracleQueueCompatible), typeof(int), typeof(int), typeof(bool) };
			}
		}

		protected override object[] Arguments(object value)
		{
			OracleQueueTableOptions options = (OracleQueueTableOptions)value;
			return new object[] { options.PayloadTypeName, options.StorageClause, options.SortOrder, options.MultipleConsumers,
				options.MessageGrouping, options.Comment, options.Compatible, options.PrimaryInstance, options.SecondaryInstance, options.Secure };
		}
	}

	internal class OracleQueueEnqueueOptionsConverter : QueueOptionsConverter
	{
		protected override Type[] ConstructorTypes
		{
			get
			{
				return new Type[] { typeof(OracleQueueVisibility), typeof(OracleQueueMessageId), typeof(OracleQueueSequenceDeviation),
					typeof(string), typeof(OracleQueueDeliveryMode) };
			}
		}

		protected override object[] Arguments(object value)
		{
			OracleQueueEnqueueOptions options = (OracleQueueEnqueueOptions)value;
			return new object[] { options.Visibility, options.RelativeMessageId, options.SequenceDeviation, options.Transformation, options.DeliveryMode };
		}
	}
}
