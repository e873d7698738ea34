using System;
using System.Collections;
using System.Globalization;
using System.ComponentModel;
using JallaRel.Common;

namespace JallaRel.Oracle
{
	/// <summary>
	/// Represents Oracle queue table options. 
	/// </summary>
	[TypeConverter(typeof(OracleQueueTableOptionsConverter))]
	public sealed class OracleQueueTableOptions
	{
		string payloadTypeName = "";
		string storageClause;
		OracleQueueSortOrder sortOrder;
		bool multipleConsumers;
		OracleQueueMessageGrouping messageGrouping;
		string comment = "";
		OracleQueueCompatible compatible;
		int primaryInstance;
		int secondaryInstance;
		bool secure;

		/// <summary>
		/// Initializes a new instance of the <see cref="OracleQueueTableOptions"/> class.
		/// </summary>
		public OracleQueueTableOptions()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OracleQueueTableOptions"/> class.
		/// </summary>
		/// <param name="payloadTypeName">Name of the queue table payload type.</param>
		public OracleQueueTableOptions(string payloadTypeName)
		{
			this.payloadTypeName = payloadTypeName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OracleQueueTableOptions"/> class.
		/// </summary>
		/// <param name="payloadTypeName">Name of the queue table payload type.</param>
		/// <param name="storageClause">Storage clause.</param>
		/// <param name="sortOrder">Sort order.</param>
		/// <param name="multipleConsumers">Multiple consumers setting.</param>
		/// <param name="messageGrouping">Message grouping setting.</param>
		/// <param name="comment">Queue table description.</param>
		/// <param name="compatible">Compatibility level.</param>
		/// <param name="primaryInstance">Primary instance.</param>
		/// <param name="secondaryInstance">Secondary instance.</param>
		/// <param name="secure">Secure queue table.</param>
		public OracleQueueTableOptions(string payloadTypeName, string storageClause,
			OracleQueueSortOrder sortOrder, 
			bool multipleConsumers, OracleQueueMessageGrouping messageGrouping,
			string comment, OracleQueueCompatible compatible,
			int primaryInstance, int secondaryInstance, bool secure)
		{
			this.payloadTypeName = payloadTypeName;
			this.storageClause = storageClause;
			this.sortOrder = sortOrder;
			this.multipleConsumers = multipleConsumers;
			this.messageGrouping = messageGrouping;
			this.comment = comment;
			this.compatible = compatible;
			this.primaryInstance = primaryInstance;
			this.secondaryInstance = secondaryInstance;
			this.secure = secure;
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj is OracleQueueTableOptions)
			{
				return this.PayloadTypeName == ((OracleQueueTableOptions)obj).PayloadTypeName &
					this.StorageClause == ((OracleQueueTableOptions)obj).StorageClause &
					this.SortOrder == ((OracleQueueTableOptions)obj).SortOrder &
					this.MultipleConsumers == ((OracleQueueTableOptions)obj).MultipleConsumers &
					this.MessageGrouping == ((OracleQueueTableOptions)obj).MessageGrouping &
					this.Comment == ((OracleQueueTableOptions)obj).Comment &
					this.Compatible == ((OracleQueueTableOptions)obj).Compatible & 
					this.PrimaryInstance == ((OracleQueueTableOptions)obj).PrimaryInstance &
					this.SecondaryInstance == ((OracleQueueTableOptions)obj).SecondaryInstance &
					this.Secure == ((OracleQueueTableOptions)obj).Secure;
			}

			return base.Equals(obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			return (PayloadTypeName == null ? 0 : PayloadTypeName.GetHashCode()) ^
				StorageClause.GetHashCode() ^ SortOrder.GetHashCode() ^
				MultipleConsumers.GetHashCode() ^ MessageGrouping.GetHashCode() ^
				(Comment == null ? 0 : Comment.GetHashCode()) ^
				Compatible.GetHashCode() ^ PrimaryInstance.GetHashCode() ^
				SecondaryInstance.GetHashCode() ^ Secure.GetHashCode();
		}

		/// <summary>
		/// Gets or sets the name of the payload type.
		/// </summary>
		/// <value>Name of the payload type.</value>
		[DefaultValue("")]
		[Category("Behavior")]
		[JallaRel.Common.Description("QueueTableOptions_PayloadTypeName")]
		[Browsable(true)]
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		[MergableProperty(false)]
#if !MONO && !WINFX
		[Editor("JallaRel.Oracle.Design.OracleQueuePayloadTypeEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
#endif
		public string PayloadTypeName
		{
			get
			{
				if(this.payloadTypeName == null)
					return String.Empty;
				return this.payloadTypeName;
			}
			set
			{
				if (value != null && value != String.Empty)
				{
					string objectName;
					string schemaName;

					OracleQueueHelper.SplitQualifiedName(value, out schemaName, out objectName, false);

					if (schemaName != null && schemaName != String.Empty && OracleQueueHelper.IsQuoted(schemaName) == false)
						schemaName = schemaName.ToUpper(CultureInfo.InvariantCulture);

					if (objectName != null && objectName != String.Empty && OracleQueueHelper.IsQuoted(objectName) == false)
						objectName = objectName.ToUpper(CultureInfo.InvariantCulture);

					if (schemaName != null && schemaName != String.Empty)
						this.payloadTypeName = schemaName + "." + objectName;
					else
						this.payloadTypeName = objectName;
				}
				else
					this.payloadTypeName = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the storage clause.
		/// </summary>
		/// <value>Storage clause name.</value>
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		[DefaultValue("")]
		[Browsable(true)]
		[JallaRel.Common.Description("QueueTableOptions_StorageClause")]
		public string StorageClause
		{
			get
			{
				if(storageClause == null)
					return String.Empty;

				return storageClause;
			}
			set
			{
				storageClause = value;
			}
		}

		/// <summary>
		/// Gets or sets the sort order.
		/// </summary>
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		[Browsable(true)]
		[DefaultValue(OracleQueueSortOrder.EnqueueTime)]
		[JallaRel.Common.Description("QueueTableOptions_SortOrder")]
		public OracleQueueSortOrder SortOrder
		{
			get
			{
				return sortOrder;
			}
			set
			{
				sortOrder = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this queue table allows multiple consumers.
		/// </summary>
		/// <value><c>true</c> if multiple consumers; otherwise, <c>false</c>.</value>
		[JallaRel.Common.Description("QueueTableOptions_MultipleConsumers")]
		[DefaultValue(false)]
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		[Browsable(true)]
		public bool MultipleConsumers
		{
			get
			{
				return multipleConsumers;
			}
			set
			{
				multipleConsumers = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this queue table allows message grouping.
		/// </summary>
		/// <value>Message grouping setting.</value>
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		[DefaultValue(OracleQueueMessageGrouping.None)]
		[Browsable(true)]
		[JallaRel.Common.Description("QueueTableOptions_MessageGrouping")]
		public OracleQueueMessageGrouping MessageGrouping
		{
			get
			{
				return this.messageGrouping;
			}
			set
			{
				this.messageGrouping = value;
			}
		}

		/// <summary>
		/// Gets or sets a comment (description) for this queue table.
		/// </summary>
		/// <value>The comment.</value>
		[Browsable(true)]
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		[DefaultValue("")]
		[JallaRel.Common.Description("QueueTableOptions_Comment")]
		public string Comment
		{
			get
			{
				return this.comment;
			}
			set
			{
				this.comment = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this queue table is compatible with a specific version of Oracle.
		/// </summary>
		/// <value>Compatible setting.</value>
		[JallaRel.Common.Description("QueueTableOptions_Compatible")]
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		[Browsable(true)]
		[DefaultValue(OracleQueueCompatible.Default)]
		public OracleQueueCompatible Compatible
		{
			get
			{
				return this.compatible;
			}
			set
			{
				this.compatible = value;
			}
		}

		/// <summary>
		/// Gets or sets the primary instance.
		/// </summary>
		/// <value>Primary instance.</value>
		[JallaRel.Common.Description("QueueTableOptions_PrimaryInstance")]
		[Browsable(true)]
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		[DefaultValue(0)]
		public int PrimaryInstance
		{
			get
			{
				return this.primaryInstance;
			}
			set
			{
				this.primaryInstance = value;
			}
		}

		/// <summary>
		/// Gets or sets the secondary instance.
		/// </summary>
		/// <value>Secondary instance.</value>
		[DefaultValue(0)]
		[Browsable(true)]
		[JallaRel.Common.Description("QueueTableOptions_SecondaryInstance")]
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		public int SecondaryInstance
		{
			get
			{
				return this.secondaryInstance;
			}
			set
			{
				this.secondaryInstance = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this queue table is secure.
		/// </summary>
		/// <value><c>true</c> if secure; otherwise, <c>false</c>.</value>
		[Browsable(true)]
		[DefaultValue(false)]
		[JallaRel.Common.Description("QueueTableOptions_Secure")]
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		public bool Secure
		{
			get
			{
				return this.secure;
			}
			set
			{
				this.secure = value;
			}
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			return "OracleQueueTableOptions";
		}
	}
}
