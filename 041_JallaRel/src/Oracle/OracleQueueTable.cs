using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Text;

using JallaRel.Common;

namespace JallaRel.Oracle
{
	/// <summary>
	/// Represents an Oracle AQ queue table.
	/// </summary>
#if !MONO && !WINFX
	[DesignerSerializer("JallaRel.Oracle.Design.OracleQueueTableSerializer, JallaRel.Oracle.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
#endif
	[JallaRel.Common.Description("QueueTable_Description")]
	[ToolboxItem(true)]
	[DesignTimeVisible(true)]
#if !MONO && !WINFX
    [Designer("JallaRel.Oracle.Design.OracleQueueTableDesigner, JallaRel.Oracle.Design")]
#endif
	public class OracleQueueTable : Component, ISupportInitialize
	{
		private string queueTableName;
		private OracleQueueTableOptions options;
		private OracleConnection connection;
		private bool isLoading = false;
		private bool shouldSerializeConnection;

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleQueueTable"/> class.
        /// </summary>
		public OracleQueueTable()
		{
			shouldSerializeConnection = false;	
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OracleQueueTable"/> class.
		/// </summary>
		/// <param name="name">Queue table name.</param>
		public OracleQueueTable(string name)
		{
			this.QueueTableName = name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OracleQueueTable"/> class.
		/// </summary>
		/// <param name="name">Queue table name.</param>
		/// <param name="connection">An <see cref="OracleConnection" /> object to be used by this instance
		/// of the <see cref="OracleQueueTable"/>.</param>
		public OracleQueueTable(string name, OracleConnection connection)
		{
			this.QueueTableName = name;
			this.connection = connection;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OracleQueueTable"/> class to the specified value.
		/// </summary>
		/// <param name="name">Queue table name.</param>
		/// <param name="options">Queue table options.</param>
		/// <param name="connection">An <see cref="OracleConnection" /> object to be used by this instance
		/// of the <see cref="OracleQueueTable"/>.</param>
		public OracleQueueTable(string name, OracleQueueTableOptions options, OracleConnection connection)
		{
			this.QueueTableName = name;
			this.options = options;
			this.connection = connection;
		}
		
		/// <summary>
		/// Creates a queue table in the database.
		/// </summary>
		public void CreateQueueTable()  
		{
			CheckConnection();
			CheckQueueTableName();

			if (Options == null)
				throw new ArgumentNullException("options");

			CreateQueueTable(queueTableName, options, connection);
		}

		/// <summary>
		/// Creates a new queue table.
		/// </summary>
		/// <param name="name">Queue table name.</param>
		/// <param name="options">Queue table options.</param>
		/// <param name="connection">An open <see cref="OracleConnection" /> to be used by this
		/// instance of the <see cref="OracleQueueTable"/>.</param>
		/// <returns>The newly created queue table.</returns>
		public static OracleQueueTable CreateQueueTable(string name, OracleQueueTableOptions options, OracleConnection connection)
		{
			if (name == null || name == String.Empty)
				throw new ArgumentNullException("name");

			if (connection == null)
				throw new ArgumentNullException("connection");

			if (connection.State != ConnectionState.Open)
				throw new InvalidOperationException("Connection must be open.");

			if (options == null)
				throw new ArgumentNullException("options");

			if (options.PayloadTypeName == null || options.PayloadTypeName == String.Empty)
				throw new InvalidOperationException("Payload type name must be specified.");
			
			StringBuilder sb = new StringBuilder();
			sb.Append("DECLARE\n  multiple_consumers BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:multiple_consumers);\n");
			sb.Append("  secure             BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:secure);\nBEGIN\n");
			sb.Append("  sys.dbms_aqadm.create_queue_table(\n    :queue_table,");
			sb.Append("    :queue_payload_type,\n    :storage_clause,\n    :sort_list,\n");
			sb.Append("    multiple_consumers,\n    :message_grouping,\n    :comment,\n");
			sb.Append("    TRUE,\n    :primary_instance,\n    :secondary_instance,\n");
			sb.Append("    :compatible,\n    NULL,\n    secure);\nEND;");

			OracleCommand cmd = new OracleCommand(sb.ToString(), connection);

			cmd.Parameters.Add("queue_table", name);
			cmd.Parameters.Add("queue_payload_type", options.PayloadTypeName);
			cmd.Parameters.Add("storage_clause", options.StorageClause);
			cmd.Parameters.Add("sort_list", OracleQueueHelper.SortOrderToString(options.SortOrder));
			cmd.Parameters.Add("multiple_consumers", Convert.ToInt32(options.MultipleConsumers));
			cmd.Parameters.Add("message_grouping", (int)options.MessageGrouping);
			cmd.Parameters.Add("comment", options.Comment);
			cmd.Parameters.Add("primary_instance", options.PrimaryInstance);
			cmd.Parameters.Add("secondary_instance", options.SecondaryInstance);
			cmd.Parameters.Add("compatible", OracleQueueHelper.CompatibleToString(options.Compatible));
			cmd.Parameters.Add("secure", Convert.ToInt32(options.Secure));

			cmd.ExecuteNonQuery();

			return new OracleQueueTable(name, options, connection);
		}

		/// <summary>
		/// Gets a queue table from the database.
		/// </summary>
		/// <param name="name">Queue table name.</param>
		/// <param name="connection">An open <see cref="OracleConnection" /> to be used by this
		/// instance of the <see cref="OracleQueueTable"/>.</param>
		/// <returns>Queue table matching the specified name.</returns>
		public static OracleQueueTable GetQueueTable(string name, OracleConnection connection)
		{
			if (name == null || name == String.Empty)
				throw new ArgumentNullException("name");

			if (connection == null)
				throw new ArgumentNullException("connection");

			if (connection.State != ConnectionState.Open)
				throw new InvalidOperationException("Connection must be open.");

			string objectName;
			string schemaName;
			
			OracleQueueHelper.SplitQualifiedName(name, out schemaName, out objectName, true);

			if (schemaName == null)
				schemaName = connection.UserId.ToUpper(CultureInfo.InvariantCulture);

			OracleCommand cmd = new OracleCommand(
				"SELECT * FROM sys.all_queue_tables WHERE owner = :owner AND queue_table = :queue_table_name",
				connection);

			cmd.Parameters.Add("owner", schemaName);
			cmd.Parameters.Add("queue_table_name", objectName);

			OracleQueueTable queueTable = null;

			using (OracleDataReader reader = cmd.ExecuteReader())
			{
				if (reader.Read())
				{
					queueTable = new OracleQueueTable(name, connection);

					string payloadTypeName = reader.GetValue(3) as string;

					if (payloadTypeName == null || payloadTypeName == String.Empty)
						queueTable.Options.PayloadTypeName = "RAW";
					else
					{
						string payloadSchemaName;
						string payloadObjectName;
			
						OracleQueueHelper.SplitQualifiedName(payloadTypeName, out payloadSchemaName, out payloadObjectName, true);

						if (payloadSchemaName != null && payloadSchemaName != string.Empty)
                            payloadSchemaName = OracleQueueHelper.NormalizeIdentifier(payloadSchemaName);

						if (payloadObjectName != null && payloadObjectName != string.Empty)
							payloadObjectName = OracleQueueHelper.NormalizeIdentifier(payloadObjectName);

						if (payloadSchemaName != null && payloadSchemaName != string.Empty &&
							payloadSchemaName != connection.UserId.ToUpper(CultureInfo.InvariantCulture))
						{
							queueTable.Options.PayloadTypeName = payloadSchemaName + "." + payloadObjectName;
						}
						else
						{
							queueTable.Options.PayloadTypeName = payloadObjectName;
						}
					}
					queueTable.Options.SortOrder = OracleQueueHelper.ParseSortOrder(reader.GetString(4));

					if (reader.GetString(5).ToUpper(CultureInfo.InvariantCulture) == "MULTIPLE")
						queueTable.Options.MultipleConsumers = true;

					queueTable.Options.MessageGrouping = OracleQueueHelper.ParseMessageGrouping(reader.GetString(6));
					queueTable.Options.Compatible = OracleQueueHelper.ParseCompatible(reader.GetString(7));
					queueTable.Options.PrimaryInstance = reader.GetInt32(8);
					queueTable.Options.SecondaryInstance = reader.GetInt32(9);
					queueTable.Options.Comment = reader.GetValue(11) as string;

					if (reader.GetString(12).ToUpper(CultureInfo.InvariantCulture) == "YES")
						queueTable.Options.Secure = true;
				}
			}

			return queueTable;
		}

		/// <summary>
		/// Reads an existing queue table properties from the database.
		/// </summary>
		public void ReadQueueTableProperties()
		{
			CheckConnection();
			CheckQueueTableName();

			OracleQueueTable queueTable = OracleQueueTable.GetQueueTable(queueTableName, connection);

			if (queueTable == null)
				throw new Exception("Cannot read queue table properties.");

			this.Options.Comment = queueTable.options.Comment;
			this.Options.Compatible = queueTable.options.Compatible;
			this.Options.MessageGrouping = queueTable.options.MessageGrouping;
			this.Options.MultipleConsumers = queueTable.options.MultipleConsumers;
			this.Options.PayloadTypeName = queueTable.options.PayloadTypeName;
			this.Options.PrimaryInstance = queueTable.options.PrimaryInstance;
			this.Options.SecondaryInstance = queueTable.options.SecondaryInstance;
			this.Options.Secure = queueTable.options.Secure;
			this.Options.SortOrder = queueTable.options.SortOrder;
			this.Options.StorageClause = queueTable.options.StorageClause;
		}

		/// <summary>
		/// Alters queue table. Changes comment, primary and secondary instance.
		/// </summary>
		/// <param name="comment">New comment; not modified if null</param>
		/// <param name="primaryInstance">New primary instance; not modified if -1</param>
		/// <param name="secondaryInstance">New secondary instance; not modified if -1</param>
		public void AlterQueueTable(string comment, int primaryInstance, int secondaryInstance)
		{
			CheckConnection();
			CheckQueueTableName();

			OracleCommand cmd = new OracleCommand(
              "BEGIN\n  sys.dbms_aqadm.alter_queue_table(:queue_table, :comment, :primary_instance, :secondary_instance);\n" +
              "    END;", connection);

			cmd.Parameters.Add("queue_table", queueTableName);
			cmd.Parameters.Add("comment", comment);

			if (primaryInstance < 0)
				cmd.Parameters.Add("primary_instance", null);
			else
				cmd.Parameters.Add("primary_instance", primaryInstance);

			if (secondaryInstance < 0)
				cmd.Parameters.Add("secondary_instance", null);
			else
				cmd.Parameters.Add("secondary_instance", secondaryInstance);

			cmd.ExecuteNonQuery();

			if (comment != null && comment != "")
				Options.Comment = comment;

			if (primaryInstance >= 0)
				Options.PrimaryInstance = primaryInstance;

			if (secondaryInstance >= 0)
				Options.SecondaryInstance = secondaryInstance;
		}

		/// <summary>
		/// Alters queue table comment.
		/// </summary>
		/// <param name="comment">New comment.</param>
		/// <remarks>Does not modify properties that are not related to the comment.</remarks>
		public void AlterComment(string comment)
		{
			AlterQueueTable(comment, -1, -1);
		}

		/// <summary>
		/// Alters queue table primary instance.
		/// </summary>
		/// <param name="primaryInstance">New primary instance.</param>
		/// <remarks>Does not modify properties that are not related to the primary instance.</remarks>
		public void AlterPrimaryInstance(int primaryInstance)
		{
			AlterQueueTable(null, primaryInstance, -1);
		}

		/// <summary>
		/// Alters queue table secondary instance.
		/// </summary>
		/// <param name="secondaryInstance">New secondary instance</param>
		/// <remarks>Does not modify properties that are not related to the secondary instance.</remarks>
		public void AlterSecondaryInstance(int secondaryInstance)
		{
			AlterQueueTable(null, -1, secondaryInstance);
		}

		/// <summary>
		/// Drops the queue table from the database.
		/// </summary>
		public void DropQueueTable() 
		{
			DropQueueTable(false);
		}

		/// <summary>
		/// Drops the queue table from the database.
		/// </summary>
		/// <param name="force">Ignores any operational errors if set to <c>true</c>.</param>
		public void DropQueueTable(bool force)
		{
			CheckConnection();
			CheckQueueTableName();

			OracleCommand cmd = new OracleCommand(
				"DECLARE\n   force BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:force);\nBEGIN\n" +
				"  sys.dbms_aqadm.drop_queue_table(:queue_table, force);\n END;", connection);

			cmd.Parameters.Add("queue_table", queueTableName);
			cmd.Parameters.Add("force", Convert.ToInt32(force));
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Removes all history information from the queue table.
		/// </summary>
		public void PurgeQueueTable()
		{
			PurgeQueueTable(null, false, OracleQueueDeliveryMode.Persistent);
		}

		/// <summary>
		/// Removes all history information from the queue table.
		/// </summary>
		/// <param name="condition">Where clause of the delete operation.</param>
		public void PurgeQueueTable(string condition)
		{
			PurgeQueueTable(condition, false, OracleQueueDeliveryMode.Persistent);
		}


		/// <summary>
		/// Removes all history information from the queue table.
		/// </summary>
		/// <param name="condition">Where clause of the delete operation.</param>
		/// <param name="block"><c>true</c> if delete request should be blocked; otherwise, <c>false</c>.</param>
		public void PurgeQueueTable(string condition, bool block)
		{
			PurgeQueueTable(condition, block, OracleQueueDeliveryMode.Persistent);
		}

		/// <summary>
		/// Removes all history information from the queue table.
		/// </summary>
		/// <param name="condition">Where clause of the delete operation.</param>
		/// <param name="deliveryMode">Delivery mode.</param>
		public void PurgeQueueTable(string condition, OracleQueueDeliveryMode deliveryMode)
		{
			PurgeQueueTable(condition, false, deliveryMode);
		}

		/// <summary>
		/// Removes all history information from the queue table.
		/// </summary>
		/// <param name="condition">Where clause of the delete operation.</param>
		/// <param name="block"><c>true</c> if delete request should be blocked; otherwise, <c>false</c>.</param>
		/// <param name="deliveryMode">Delivery mode.</param>
		public void PurgeQueueTable(string condition, bool block, OracleQueueDeliveryMode deliveryMode)
		{
			CheckConnection();
			CheckQueueTableName();

			if (OracleUtils.GetServerMajorMinorVersion(connection.ServerVersion).CompareTo("10.00") < 0)
				throw new NotSupportedException("PurgeQueueTable is supported since version 10 of Oracle.");

			StringBuilder sb = new StringBuilder();
			sb.Append("DECLARE\n  purge_options sys.dbms_aqadm.aq$_purge_options_t;\nBEGIN\n");
			sb.Append("  purge_options.block := sys.DIUTIL.INT_TO_BOOL(:block);\n");

			if (OracleUtils.GetServerMajorMinorVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
				sb.Append("  purge_options.delivery_mode := :delivery_mode;\n");

			sb.Append("  sys.dbms_aqadm.purge_queue_table(:queue_table, :purge_condition, purge_options);\n END;");

			OracleCommand cmd = new OracleCommand(sb.ToString(), connection);

			cmd.Parameters.Add("queue_table", queueTableName);
			cmd.Parameters.Add("purge_condition", condition);
			cmd.Parameters.Add("block", Convert.ToInt32(block));

			if (OracleUtils.GetServerMajorMinorVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
				cmd.Parameters.Add("delivery_mode", (int)deliveryMode);

			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Migrates this queue table to a different compatible version of Oracle database.
		/// </summary>
		/// <param name="compatible">Compatibility version to be used by the resulting queue table.</param>
		public void MigrateQueueTable(OracleQueueCompatible compatible)
		{
			CheckConnection();
			CheckQueueTableName();

			OracleCommand cmd = new OracleCommand(
				"BEGIN\n  sys.dbms_aqadm.migrate_queue_table(:queue_table, :compatible);\n END;", connection);

			cmd.Parameters.Add("queue_table", queueTableName);
			cmd.Parameters.Add("compatible", OracleQueueHelper.CompatibleToString(compatible));
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Creates an <see cref="OracleQueue"/> in this queue table.
		/// </summary>
		/// <param name="queueName">Queue name.</param>
		/// <param name="options">Queue options.</param>
		/// <returns>An <see cref="OracleQueue"/> in the database.</returns>
		public OracleQueue CreateQueue(string queueName, OracleQueueOptions options)
		{
			CheckConnection();
			CheckQueueTableName();

			return OracleQueueAdmin.CreateQueue(queueName, queueTableName, options, connection);
		}

		/// <summary>
		/// Gets all queue names associated with this queue table.
		/// </summary>
		public string[] GetQueueNames()
		{
			CheckConnection();
			CheckQueueTableName();

			string objectName;
			string schemaName;

			OracleQueueHelper.SplitQualifiedName(queueTableName, out schemaName, out objectName, true);

			if (schemaName == null)
				schemaName = connection.UserId.ToUpper(CultureInfo.InvariantCulture);

			OracleCommand cmd = new OracleCommand(
				"SELECT name FROM sys.all_queues WHERE queue_table = :queue_table AND owner = :owner", connection);

			cmd.Parameters.Add("owner", schemaName);
			cmd.Parameters.Add("queue_table", objectName);

			ArrayList list = new ArrayList();

			using (OracleDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					list.Add(reader.GetString(0));
				}
			}

			string[] queueNames = new string[list.Count];

			for (int i = 0; i < list.Count; i++)
			{
				if (schemaName == connection.UserId.ToUpper(CultureInfo.InvariantCulture))
					queueNames[i] = OracleQueueHelper.NormalizeIdentifier((string)list[i]);
				else
					queueNames[i] = OracleQueueHelper.NormalizeIdentifier(schemaName) + "." + OracleQueueHelper.NormalizeIdentifier((string)list[i]);
			}

			return queueNames;
		}

		void CheckQueueTableName()
		{
			if (queueTableName == null || queueTableName == string.Empty)
				throw new Exception("QueueTableName property has not been initialized.");
		}

		void CheckConnection()
		{
			if (connection == null)
				throw new Exception("Connection property has not been initialized.");

			if (connection.State != ConnectionState.Open)
				throw new InvalidOperationException("Connection must be open.");
		}

		bool ShouldSerializeOptions()
		{
			return !this.Options.Equals(new OracleQueueTableOptions());
		}

		void ResetOptions()
		{
			this.Options = new OracleQueueTableOptions();
		}

		bool ShouldSerializeConnection()
		{
			return (shouldSerializeConnection || Connection != null);
		}
	
		#region ISupportInitialize Members

		/// <summary>
		/// Signals the object that initialization is starting.
		/// </summary>
		public void BeginInit()
		{
			isLoading = true;
		}

		/// <summary>
		/// Signals the object that initialization is complete.
		/// </summary>
		public void EndInit()
		{
			isLoading = false;
		}

		#endregion
	
		#region Public Properties

		/// <summary>
		/// Gets or sets a queue table name.
		/// </summary>
		/// <value>Queue table name.</value>
		[MergableProperty(false)]
		[DefaultValue("")]
#if !MONO && !WINFX
		[Editor("JallaRel.Oracle.Design.OracleQueueTableNameEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
#endif
		[JallaRel.Common.Description("QueueTable_QueueTableName")]
		[Category("Data")]
		[Browsable(true)]
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		public string QueueTableName
		{
			get
			{
				if(queueTableName == null)
					return string.Empty;
				return queueTableName;
			}
			set
			{
				if(queueTableName != value)
				{
					if (value != null && value != string.Empty)
					{
						string objectName;
						string schemaName;

						OracleQueueHelper.SplitQualifiedName(value, out schemaName, out objectName, false);

						if (schemaName != null && schemaName != string.Empty && OracleQueueHelper.IsQuoted(schemaName) == false)
							schemaName = schemaName.ToUpper(CultureInfo.InvariantCulture);

						if (objectName != null && objectName != string.Empty && OracleQueueHelper.IsQuoted(objectName) == false)
							objectName = objectName.ToUpper(CultureInfo.InvariantCulture);

						if (schemaName != null && schemaName != string.Empty)
							queueTableName = schemaName + "." + objectName;
						else 
							queueTableName = objectName;
					}
					else
						queueTableName = value;

					if(isLoading == false)
						options = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the options of this queue table.
		/// </summary>
		[Category("Options")]
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		[JallaRel.Common.Description("QueueTable_Options")]
		[Browsable(true)]
		public OracleQueueTableOptions Options
		{
			get
			{
				if(options == null)
					options = new OracleQueueTableOptions();
				return options;
			}
			set
			{
				options = value;
			}
		}

		/// <summary>
		/// Gets or sets an <see cref="OracleConnection"/> that is used by this queue table.
		/// </summary>
		[RefreshPropertiesAttribute(RefreshProperties.Repaint)]
		[JallaRel.Common.Description("QueueTable_Connection")]
		[Category("Behavior")]
#if !MONO && !WINFX
		[Editor("JallaRel.Oracle.Design.OracleConnectionEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[TypeConverter("JallaRel.Common.Design.ParentTypeConverter, JallaRel.Data.Design")]
#endif
		[MergableProperty(false)]
		public OracleConnection Connection
		{
			get
			{
				return connection;
			}
			set
			{
				connection = value;
			}
		}

	#endregion
	}
}
