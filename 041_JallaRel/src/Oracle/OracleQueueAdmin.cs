namespace JallaRel.Oracle
{
    using JallaRel.Common;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// This class represents an Oracle queue administrator.
    /// </summary>
    [
    System.ComponentModel.Designer("JallaRel.Oracle.Design.OracleQueueAdminDesigner, JallaRel.Oracle.Design"),
    DesignTimeVisible(true),
    DesignerSerializer("JallaRel.Oracle.Design.OracleQueueAdminSerializer, JallaRel.Oracle.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design"),
    LocalizedDescription("QueueAdmin_Description"),
    ToolboxItem(true)
    ]
    public class OracleQueueAdmin : Component, ISupportInitialize
    {
        private string queueName;
        private string queueTableName;
        private OracleQueueOptions queueOptions = new OracleQueueOptions();
        private OracleConnection connection;

        private bool initializing;
        private bool shouldSerializeConnection;


        /// <summary>
        /// Creates a new OracleQueueAdmin object without specifying the name of the queue.
        /// </summary>
        public OracleQueueAdmin()
        {
            shouldSerializeConnection = false;
        }

        /// <summary>
        /// Creates a new OracleQueueAdmin object that represents the specified queue.
        /// </summary>
        /// <param name="queueName">The queue name. Can be in the form "user.queue" or just "queue".</param>
        public OracleQueueAdmin(string queueName)
        {
            this.QueueName = queueName;
        }

        /// <summary>
        /// Creates a new OracleQueueAdmin object that represents the specified queue and queue table.
        /// </summary>
        /// <param name="queueName">The queue name. Can be in the form "user.queue" or just "queue".</param>
        /// <param name="queueTableName">The queue table name. Can be in the form "user.queuetable" or just "queuetable".</param>
        public OracleQueueAdmin(string queueName, string queueTableName)
        {
            this.QueueName = queueName;
            this.QueueTableName = queueTableName;
        }

        /// <summary>
        /// Creates a new OracleQueueAdmin object that represents the specified queue using the specified connection.
        /// </summary>
        /// <param name="queueName">The queue name. Can be in the form "user.queue" or just "queue".</param>
        /// <param name="connection">The connection to the Oracle database.</param>
        public OracleQueueAdmin(string queueName, OracleConnection connection)
        {
            this.QueueName = queueName;
            this.connection = connection;
        }

        /// <summary>
        /// Creates a new OracleQueueAdmin object that represents the specified queue and queue table using the specified connection.
        /// </summary>
        /// <param name="queueName">The queue name. Can be in the form "user.queue" or just "queue".</param>
        /// <param name="queueTableName">The queue table name. Can be in the form "user.queuetable" or just "queuetable".</param>
        /// <param name="connection">The connection to the Oracle database.</param>
        public OracleQueueAdmin(string queueName, string queueTableName, OracleConnection connection)
        {
            this.QueueName = queueName;
            this.QueueTableName = queueTableName;
            this.connection = connection;
        }

        /// <summary>
        /// Creates a new OracleQueueAdmin object that represents the specified queue and queue table using the specified options and connection.
        /// </summary>
        /// <param name="queueName">The queue name. Can be in the form "user.queue" or just "queue".</param>
        /// <param name="queueTableName">The queue table name. Can be in the form "user.queuetable" or just "queuetable".</param>
        /// <param name="options">The queue options.</param>
        /// <param name="connection">The connection to the Oracle database.</param>
        public OracleQueueAdmin(string queueName, string queueTableName, OracleQueueOptions options, OracleConnection connection)
        {
            this.QueueName = queueName;
            this.QueueTableName = queueTableName;
            this.queueOptions = options;
            this.connection = connection;
        }


        /// <summary>
        /// Creates new queue based on current Options.
        /// </summary>
        /// <returns>OracleQueue object representing the queue.</returns>
        public OracleQueue CreateQueue()
        {
            Check();
            CheckQueueName();
            if (Options.QueueType == OracleQueueType.Normal || Options.QueueType == OracleQueueType.Exception)
                CheckQueueTableName();
            return CreateQueue(queueName, queueTableName, Options, connection);
        }


        /// <summary>
        /// Creates a new non persistent queue.
        /// </summary>
        /// <param name="name">The queue name. Can be in the form "user.queue" or just "queue".</param>
        /// <param name="multipleConsumers">To create a queue that allows multiple consumers set this value to <b>true</b>, and <b>false</b> to create a queue that allows only one consumer.</param>
        /// <param name="comment">The comment for the queue.</param>
        /// <param name="connection">An Oracle connection object that is connected to the database.</param>
        /// <returns>OracleQueue object representing the queue.</returns>
        public static OracleQueue CreateQueue(string name, bool multipleConsumers, string comment,
            OracleConnection connection)
        {
            OracleQueueOptions queueOptions = new OracleQueueOptions();
            if (multipleConsumers)
                queueOptions.QueueType = OracleQueueType.NonPersistentMultiConsumers;
            else
                queueOptions.QueueType = OracleQueueType.NonPersistentSingleConsumers;
            queueOptions.Comment = comment;
            return CreateQueueCore(name, null, queueOptions, connection);
        }

        /// <summary>
        /// Creates a new persistent queue using default queue options.
        /// </summary>
        /// <param name="name">The queue name. Can be in the form "user.queue" or just "queue".</param>
        /// <param name="queueTable">The queue table. Can be in the form "user.queuetable" or just "queuetable".</param>
        /// <param name="connection">An Oracle connection object that is connected to the database.</param>
        /// <returns>OracleQueue object representing the queue.</returns>
        public static OracleQueue CreateQueue(string name, string queueTable, OracleConnection connection)
        {
            return CreateQueueCore(name, queueTable, new OracleQueueOptions(), connection);
        }

        /// <summary>
        /// Creates a new persistent queue.
        /// </summary>
        /// <param name="name">The queue name. Can be in the form "user.queue" or just "queue".</param>
        /// <param name="queueTable">The queue table. Can be in the form "user.queuetable" or just "queuetable".</param>
        /// <param name="queueOptions">The queue options. If it is null, the default options
        /// are applied.</param>
        /// <param name="connection">An Oracle connection object that is connected to the database.</param>
        /// <returns>OracleQueue object representing the queue.</returns>
        public static OracleQueue CreateQueue(string name, string queueTable, OracleQueueOptions queueOptions,
            OracleConnection connection)
        {
            if (queueOptions == null)
                return CreateQueueCore(name, queueTable, new OracleQueueOptions(), connection);
            else
                return CreateQueueCore(name, queueTable, queueOptions, connection);
        }

        private static OracleQueue CreateQueueCore(string name, string queueTable, OracleQueueOptions queueOptions,
            OracleConnection connection)
        {
            if (name == null || name == string.Empty)
                throw new ArgumentNullException("name");
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection must be open.");

            if (queueOptions == null)
                throw new ArgumentNullException("queueOptions");

            OracleCommand cmd = new OracleCommand();
            cmd.Connection = connection;
            if (queueOptions.QueueType == OracleQueueType.NonPersistentMultiConsumers ||
                queueOptions.QueueType == OracleQueueType.NonPersistentSingleConsumers)
            {
                cmd.CommandText = 
@"DECLARE
  multiple_consumers BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:multiple_consumers);
BEGIN
  sys.dbms_aqadm.create_np_queue(
    :queue_name,
    multiple_consumers,
    :comment);
END;";
                cmd.Parameters.Add("queue_name", name);
                if (queueOptions.QueueType == OracleQueueType.NonPersistentMultiConsumers)
                    cmd.Parameters.Add("multiple_consumers", Convert.ToInt32(true));
                else
                    cmd.Parameters.Add("multiple_consumers", Convert.ToInt32(false));
                cmd.Parameters.Add("comment", queueOptions.Comment);
            }
            else {
                if (queueTable == null || queueTable == string.Empty)
                    throw new ArgumentNullException("queueTable");

                cmd.CommandText = 
@"BEGIN
  sys.dbms_aqadm.create_queue(
    :queue_name,
    :queue_table,
    :queue_type,
    :max_retries,
    :retry_delay,
    :retention_time,
    FALSE,
    :comment);
END;";
                cmd.Parameters.Add("queue_name", name);
                cmd.Parameters.Add("queue_table", queueTable);
                cmd.Parameters.Add("queue_type", (int)queueOptions.QueueType);
                cmd.Parameters.Add("max_retries", queueOptions.MaxRetries);
                cmd.Parameters.Add("retry_delay", queueOptions.RetryDelay);
                cmd.Parameters.Add("retention_time", queueOptions.RetentionTime);
                cmd.Parameters.Add("comment", queueOptions.Comment);
            }
            cmd.ExecuteNonQuery();
            return new OracleQueue(name, connection);
        }


        /// <summary>
        /// Reads the queue properties in <see cref="Options"/> and <see cref="QueueTableName"/> properties of the <see cref="OracleQueueAdmin"/> component.
        /// </summary>
        public void ReadQueueProperties()
        {
            Check();
            CheckQueueName();

            string owner, name;
            OracleQueueHelper.SplitQualifiedName(queueName, out owner, out name, true);
            if (owner == null)
                owner = connection.UserId.ToUpper(CultureInfo.InvariantCulture);

            OracleCommand cmd = new OracleCommand(
               "SELECT qu.queue_type, qu.max_retries, qu.retry_delay, qu.retention, qu.user_comment, " +
               "tab.owner, tab.queue_table " +
               "FROM sys.all_queues qu " +
               "LEFT OUTER JOIN sys.all_queue_tables tab ON qu.queue_table = tab.queue_table " +
               " WHERE qu.owner = :owner AND tab.owner = :owner AND qu.name = :queue_name", connection);
            cmd.Parameters.Add("owner", owner);
            cmd.Parameters.Add("queue_name", name);
            using (OracleDataReader r = cmd.ExecuteReader())
            {
                if (r.Read())
                {
                    if (r.GetString(0).ToUpper(CultureInfo.InvariantCulture) == "EXCEPTION_QUEUE")
                        Options.QueueType = OracleQueueType.Exception;
                    else if (r.GetString(0).ToUpper(CultureInfo.InvariantCulture) == "NON_PERSISTENT_QUEUE") {
                        if (r.GetString(6) == "AQ$_MEM_MC")
                            Options.QueueType = OracleQueueType.NonPersistentMultiConsumers;
                        else
                            Options.QueueType = OracleQueueType.NonPersistentSingleConsumers;
                    }
                    else
                        Options.QueueType = OracleQueueType.Normal;
                    Options.MaxRetries = r.GetDouble(1);
                    Options.RetryDelay = r.GetDouble(2);
                    Options.RetentionTime = r.GetDouble(3);
                    Options.Comment = r.IsDBNull(4) ? null : r.GetString(4);
                    if (connection.UserId.ToUpper(CultureInfo.InvariantCulture) != r.GetString(5))
                        queueTableName = OracleQueueHelper.NormalizeIdentifier(r.GetString(5)) + "." +
                            OracleQueueHelper.NormalizeIdentifier(r.GetString(6));
                    else
                        queueTableName = OracleQueueHelper.NormalizeIdentifier(r.GetString(6));
                }
                else {
                    throw new Exception("Queue " + QueueName + " does not exist.");
                }
            }
        }


        /// <summary>
        /// Drops the queue.
        /// </summary>
        public void DropQueue()
        {
            Check();
            CheckQueueName();

            DropQueue(queueName, connection);
        }

        /// <summary>
        /// Drops the specified queue.
        /// </summary>
        /// <param name="name">The queue name.</param>
        /// <param name="connection">An Oracle connection object that is connected to the database.</param>
        public static void DropQueue(string name, OracleConnection connection)
        {
            if (name == null || name == string.Empty)
                throw new ArgumentNullException("name");
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection must be open.");

            OracleCommand cmd = new OracleCommand(
@"BEGIN
   sys.dbms_aqadm.drop_queue(:queue_name);
 END;", connection);
            cmd.Parameters.Add("queue_name", name);
            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Alters the maximum number of attempts to dequeue a message with <b>TransactionMode.lockRemove</b>.
        /// </summary>
        /// <param name="maxRetries">The maximum number of times a message can be dequeued with <see cref="OracleQueueTransactionMode.LockRemove"/>
        /// when using <see cref="OracleQueueTransactionMode.Rollback"/> transaction mode. The minimum value allowed is zero (0) 
        /// and the maximum is 2147483647. The default is 5.</param>
        public void AlterMaxRetries(int maxRetries)
        {
            AlterQueue(maxRetries, -1, -1, null);
        }

        /// <summary>
        /// Alters the number of seconds after the messages was dequeued with 
        /// <see cref="OracleQueueTransactionMode.LockRemove"/> and
        /// the transaction rolled back so the message can be dequeued in another transaction.
        /// </summary>
        /// <param name="retryDelay">The number of seconds to delay the message after a failed dequeue operation with 
        /// <see cref="OracleQueueTransactionMode.LockRemove"/> when using 
        /// <see cref="OracleQueueTransactionMode.Rollback"/> transaction mode.
        /// The default value is 0.The minimum value allowed is zero (0) and the maximum is 2147483647. 
        /// The default is 0.</param>
        public void AlterRetryDelay(double retryDelay)
        {
            AlterQueue(-1, retryDelay, -1, null);
        }

        /// <summary>
        /// Alters the number of seconds after the messages has been dequeued the message is to be retained.
        /// </summary>
        /// <param name="retentionTime">The number of seconds to retain the message after the message has been dequeued.
        /// Specify zero to retain the message forever or specify 2147483647 to 
        /// not retain the message history at all (dequeued messages are deleted). The maximum value is 2147483647. The default is
        /// 2147483647 for persistent queues.</param>
        public void AlterRetentionTime(double retentionTime)
        {
            AlterQueue(-1, -1, retentionTime, null);
        }

        /// <summary>
        /// Alters the description of this queue.
        /// </summary>
        /// <param name="comment">The user-specified description of this queue.</param>
        public void AlterComment(string comment)
        {
            AlterQueue(-1, -1, -1, comment);
        }

        /// <summary>
        /// Alters the properties of a queue.
        /// </summary>
        /// <param name="maxRetries">The maximum number of times a message can be dequeued with <see cref="OracleQueueTransactionMode.LockRemove"/>
        /// when using <see cref="OracleQueueTransactionMode.Rollback"/> transaction mode. The minimum value allowed is zero (0) 
        /// and the maximum is 2147483647. The default is 5.</param>
        /// <param name="retryDelay">The number of seconds to delay the message after a failed dequeue operation with 
        /// <see cref="OracleQueueTransactionMode.LockRemove"/> when using 
        /// <see cref="OracleQueueTransactionMode.Rollback"/> transaction mode.
        /// The default value is 0.The minimum value allowed is zero (0) and the maximum is 2147483647. 
        /// The default is 0.</param>
        /// <param name="retentionTime">The number of seconds to retain the message after the message has been dequeued.
        /// Specify zero to retain the message forever or specify 2147483647
        /// to not retain the message history at all (dequeued messages are deleted). The maximum value is 2147483647. The default is
        /// 2147483647 for persistent queues.</param>
        /// <param name="comment">The user-specified description of this queue.</param>
        public void AlterQueue(int maxRetries, double retryDelay, double retentionTime, string comment)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand(
@"BEGIN
  sys.dbms_aqadm.alter_queue(
    :queue_name,
    :max_retries,
    :retry_delay,
    :retention_time,
    TRUE,
    :comment);
END;", connection);
            cmd.Parameters.Add("queue_name", QueueName);
            if (maxRetries < 0)
                cmd.Parameters.Add("max_retries", null);
            else
                cmd.Parameters.Add("max_retries", maxRetries);
            if (retryDelay < 0)
                cmd.Parameters.Add("retry_delay", null);
            else
                cmd.Parameters.Add("retry_delay", retryDelay);
            if (retentionTime < 0)
                cmd.Parameters.Add("retention_time", null);
            else
                cmd.Parameters.Add("retention_time", retentionTime);
            cmd.Parameters.Add("comment", comment);
            cmd.ExecuteNonQuery();
            if (maxRetries >= 0)
                Options.MaxRetries = maxRetries;
            if (retryDelay >= 0)
                Options.RetryDelay = retryDelay;
            if (retentionTime >= 0)
                Options.RetentionTime = retentionTime;
            if (comment != null && comment != "")
                Options.Comment = comment;
        }


        /// <summary>
        /// Starts enqueue of the queue.
        /// </summary>
        public void StartEnqueue()
        {
            StartQueue(true, false);
        }

        /// <summary>
        /// Starts dequeue of the queue.
        /// </summary>
        public void StartDequeue()
        {
            StartQueue(false, true);
        }

        /// <summary>
        /// Starts enqueue and dequeue of the queue.
        /// </summary>
        public void StartQueue()
        {
            StartQueue(true, true);
        }

        /// <summary>
        /// Starts the queue.
        /// </summary>
        /// <param name="enqueue">Set to <b>true</b> to allow enqueue, otherwise <b>false</b>.</param>
        /// <param name="dequeue">Set to <b>true</b> to allow dequeue, otherwise <b>false</b>.</param>
        public void StartQueue(bool enqueue, bool dequeue)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand(
@"DECLARE
  enqueue BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:enqueue);
  dequeue BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:dequeue);
BEGIN
  sys.dbms_aqadm.start_queue(:queue_name, enqueue, dequeue);
END;", connection);
            cmd.Parameters.Add("queue_name", queueName);
            cmd.Parameters.Add("enqueue", Convert.ToInt32(enqueue));
            cmd.Parameters.Add("dequeue", Convert.ToInt32(dequeue));
            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Stops enqueue of the queue and waits for it to finish executing.
        /// </summary>
        public void StopEnqueue()
        {
            StopQueue(true, false, true);
        }

        /// <summary>
        /// Stops enqueue of the queue.
        /// </summary>
        /// <param name="wait">Set to <b>true</b> to stop enqueue and wait for it to finish,
        /// otherwise <b>false</b> to just stop enqueue.</param>
        public void StopEnqueue(bool wait)
        {
            StopQueue(true, false, wait);
        }

        /// <summary>
        /// Stops dequeue of the queue and waits for it to finish executing.
        /// </summary>
        public void StopDequeue()
        {
            StopQueue(false, true, true);
        }

        /// <summary>
        /// Stops dequeue of the queue.
        /// </summary>
        /// <param name="wait">Set to <b>true</b> to stop dequeue and wait for it to finish,
        /// otherwise <b>false</b> to just stop dequeue.</param>
        public void StopDequeue(bool wait)
        {
            StopQueue(false, true, wait);
        }

        /// <summary>
        /// Stops enqueue and dequeue of the queue and waits for them to finish executing.
        /// </summary>
        public void StopQueue()
        {
            StopQueue(true, true, true);
        }

        /// <summary>
        /// Stops enqueue and dequeue of the queue.
        /// </summary>
        /// <param name="wait">Set to <b>true</b> to stop dequeue and wait for it to finish,
        /// otherwise <b>false</b> to just stop dequeue.</param>
        public void StopQueue(bool wait)
        {
            StopQueue(true, true, wait);
        }

        /// <summary>
        /// Stops the queue.
        /// </summary>
        /// <param name="enqueue">Set to <b>true</b> to disallow enqueue, otherwise <b>false</b>.</param>
        /// <param name="dequeue">Set to <b>true</b> to disallow dequeue, otherwise <b>false</b>.</param>
        /// <param name="wait">Set to <b>true</b> to disallow enqueue and/or dequeue and wait for them to finish,
        /// otherwise <b>false</b> to just stop enqueue and/or dequeue.</param>
        public void StopQueue(bool enqueue, bool dequeue, bool wait)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand(
@"DECLARE
  enqueue BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:enqueue);
  dequeue BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:dequeue);
  wait    BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:wait);
BEGIN
  sys.dbms_aqadm.stop_queue(:queue_name, enqueue, dequeue, wait);
END;", connection);
            cmd.Parameters.Add("queue_name", queueName);
            cmd.Parameters.Add("enqueue", Convert.ToInt32(enqueue));
            cmd.Parameters.Add("dequeue", Convert.ToInt32(dequeue));
            cmd.Parameters.Add("wait", Convert.ToInt32(wait));
            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Gets all subscribers for the queue.
        /// </summary>
        /// <returns>A collection of <see cref="OracleQueueAgent"/> objects in the <see cref="OracleQueueAgentCollection"/>
        /// containing all subscribers for the queue.</returns>
        public OracleQueueAgentCollection GetSubscribers()
        {
            Check();
            CheckQueueName();

            StringBuilder sql = new StringBuilder();
            sql.Append(
@"DECLARE
  subscribers sys.dbms_aqadm.aq$_subscriber_list_t;
  i binary_integer;
BEGIN
  subscribers := sys.dbms_aqadm.queue_subscribers(:queue_name);
  :count := subscribers.count;
  FOR i IN 1 .. :count LOOP
    :names(i)     := subscribers(i - 1).name;
    :addresses(i) := subscribers(i - 1).address;
  END LOOP;
END;");

            OracleCommand cmd = new OracleCommand(sql.ToString(), connection);
            cmd.Parameters.Add("queue_name", QueueName);

            // Add out parameters.
            OracleParameter p = new OracleParameter("count", OracleDbType.Integer);
            p.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(p);
            p = new OracleParameter("names", OracleDbType.VarChar);
            p.Direction = ParameterDirection.Output;
            p.Size = 30;
            p.ArrayLength = 100;
            cmd.Parameters.Add(p);
            p = new OracleParameter("addresses", OracleDbType.VarChar);
            p.Direction = ParameterDirection.Output;
            p.Size = 1024;
            p.ArrayLength = 100;
            cmd.Parameters.Add(p);

            // Execute command.
            cmd.ExecuteNonQuery();

            int  count =(int)cmd.Parameters["count"].Value;

            OracleQueueAgentCollection subscribers = new OracleQueueAgentCollection();
            for (int i = 0; i < count; i++)
                subscribers.Add(
                    ((string[])cmd.Parameters["names"].Value)[i],
                    ((string[])cmd.Parameters["addresses"].Value)[i]);
            return subscribers;
        }


        /// <summary>
        /// Adds a subscriber to the multiple-consumer queue.
        /// </summary>
        /// <param name="subscriber">The subscriber's name.</param>
        public void AddSubscriber(OracleQueueAgent subscriber)
        {
            AddSubscriber(subscriber, null, null, false, OracleQueueDeliveryMode.Persistent);
        }

        /// <summary>
        /// Adds a subscriber to the multiple-consumer queue.
        /// </summary>
        /// <param name="subscriber">The subscriber's name.</param>
        /// <param name="rule">A conditional expression based on the message properties, the message data
        /// properties, and the functions. The syntax of the rule is similar to the WHERE clause of a SQL query.
        /// The default is an empty string meaning all messages are accepted.</param>
        public void AddSubscriber(OracleQueueAgent subscriber, string rule)
        {
            AddSubscriber(subscriber, rule, null, false, OracleQueueDeliveryMode.Persistent);
        }


        /// <summary>
        /// Adds a subscriber to the multiple-consumer queue.
        /// </summary>
        /// <param name="subscriber">The subscriber's name.</param>
        /// <param name="rule">A conditional expression based on the message properties, the message data
        /// properties, and the functions. The syntax of the rule is similar to the WHERE clause of a SQL query.
        /// The default is an empty string meaning all messages are accepted.</param>
        /// <param name="transformation">The transformation of a payload of type object type to another object type
        /// during propagation or dequeue. For example, given object t1, SYS.AQ$_JMS_TRACER might be the transformation
        /// func1(t1) for which returns a SYS.AQ$_JMS_TRACER object.</param>
        public void AddSubscriber(OracleQueueAgent subscriber, string rule, string transformation)
        {
            AddSubscriber(subscriber, rule, transformation, false, OracleQueueDeliveryMode.Persistent);
        }

        /// <summary>
        /// Adds a subscriber to the multiple-consumer queue.
        /// </summary>
        /// <param name="subscriber">The subscriber's name.</param>
        /// <param name="rule">A conditional expression based on the message properties, the message data
        /// properties, and the functions. The syntax of the rule is similar to the WHERE clause of a SQL query.
        /// The default is an empty string meaning all messages are accepted.</param>
        /// <param name="transformation">The transformation of a payload of type object type to another object type
        /// during propagation or dequeue. For example, given object t1, SYS.AQ$_JMS_TRACER might be the transformation
        /// func1(t1) for which returns a SYS.AQ$_JMS_TRACER object.</param>
        /// <param name="queueToQueue">To propagate only for queues and not databases set this to <b>true</b> otherwise
        /// <b>false</b> (the default).</param>
        public void AddSubscriber(OracleQueueAgent subscriber, string rule, string transformation, bool queueToQueue)
        {
            AddSubscriber(subscriber, rule, transformation, queueToQueue, OracleQueueDeliveryMode.Persistent);
        }

        /// <summary>
        /// Adds a subscriber to the multiple-consumer queue.
        /// </summary>
        /// <param name="subscriber">The subscriber's name.</param>
        /// <param name="rule">A conditional expression based on the message properties, the message data
        /// properties, and the functions. The syntax of the rule is similar to the WHERE clause of a SQL query.
        /// The default is an empty string meaning all messages are accepted.</param>
        /// <param name="transformation">The transformation of a payload of type object type to another object type
        /// during propagation or dequeue. For example, given object t1, SYS.AQ$_JMS_TRACER might be the transformation
        /// func1(t1) for which returns a SYS.AQ$_JMS_TRACER object.</param>
        /// <param name="queueToQueue">To propagate only for queues and not databases set this to <b>true</b> otherwise
        /// <b>false</b> (the default).</param>
        /// <param name="deliveryMode">The default is to propagate persistent messages. Override propagation of persistent
        /// messages by setting this argument to <see cref="OracleQueueDeliveryMode.Buffered"/> for buffered messages only or 
        /// <see cref="OracleQueueDeliveryMode.Persistent"/> (the default) for persistent messages only or
        /// <see cref="OracleQueueDeliveryMode.PersistentOrBuffered"/> for both buffered and persistent messages.</param>
        public void AddSubscriber(OracleQueueAgent subscriber, string rule, string transformation, 
            bool queueToQueue, OracleQueueDeliveryMode deliveryMode)
        {
            Check();
            CheckQueueName();

            StringBuilder sql = new StringBuilder();
            sql.Append(
@"DECLARE
  subscriber sys.aq$_agent := sys.aq$_agent(:subscriber_name, :subscriber_address, 0);");

            if (OracleUtils.DecodeVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
            {
                sql.Append(
@"  queue_to_queue BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:queue_to_queue);
BEGIN
  sys.dbms_aqadm.add_subscriber(
    :queue_name,
    subscriber,
    :rule,
    :transformation,
    queue_to_queue,
    :delivery_mode);
END;");
            }
            else
            {
                sql.Append(
    @"BEGIN
  sys.dbms_aqadm.add_subscriber(:queue_name, subscriber, :rule, :transformation);
END;");
            }

            OracleCommand cmd = new OracleCommand(sql.ToString(), connection);
            cmd.Parameters.Add("queue_name", QueueName);
            cmd.Parameters.Add("subscriber_name", subscriber.Name);
            cmd.Parameters.Add("subscriber_address", subscriber.Address);
            cmd.Parameters.Add("rule", rule);
            cmd.Parameters.Add("transformation", transformation);
            if (OracleUtils.DecodeVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
            {
                cmd.Parameters.Add("queue_to_queue", Convert.ToInt32(queueToQueue));
                cmd.Parameters.Add("delivery_mode", (int)deliveryMode);
            }

            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Removes a subscriber from the multiple-consumer queue.
        /// </summary>
        /// <param name="name">The subscriber name.</param>
        /// <param name="address">The subscriber address.</param>
        public void RemoveSubscriber(string name, string address)
        {
            RemoveSubscriber(new OracleQueueAgent(name, address));
        }


        /// <summary>
        /// Removes a subscriber from the multiple-consumer queue.
        /// </summary>
        /// <param name="subscriber">The subscriber name.</param>
        public void RemoveSubscriber(OracleQueueAgent subscriber)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand(
@"DECLARE
  subscriber sys.aq$_agent := sys.aq$_agent(:subscriber_name, :subscriber_address, 0);
BEGIN
  sys.dbms_aqadm.remove_subscriber(:queue_name, subscriber);
END;", connection);

            cmd.Parameters.Add("queue_name", queueName);
            cmd.Parameters.Add("subscriber_name", subscriber.Name);
            cmd.Parameters.Add("subscriber_address", subscriber.Address);

            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Alters the subscriber to the multiple-consumer queue.
        /// </summary>
        /// <param name="name">The subscriber name.</param>
        /// <param name="address">The subscriber address.</param>
        /// <param name="rule">A conditional expression based on the message properties, the message data
        /// properties, and the functions. The syntax of the rule is similar to the WHERE clause of a SQL query.
        /// The default is an empty string meaning all messages are accepted.</param>
        /// <param name="transformation">The transformation of a payload of type object type to another object type
        /// during propagation or dequeue. For example, given object t1, SYS.AQ$_JMS_TRACER might be the transformation
        /// func1(t1) for which returns a SYS.AQ$_JMS_TRACER object.</param>
        public void AlterSubscriber(string name, string address, string rule, string transformation)
        {
            AlterSubscriber(new OracleQueueAgent(name, address), rule, transformation);
        }

        /// <summary>
        /// Alters the subscriber to the multiple-consumer queue.
        /// </summary>
        /// <param name="subscriber">The <see cref="OracleQueueAgent"/> name.</param>
        /// <param name="rule">A conditional expression based on the message properties, the message data
        /// properties, and the functions. The syntax of the rule is similar to the WHERE clause of a SQL query.
        /// The default is an empty string meaning all messages are accepted.</param>
        /// <param name="transformation">The transformation of a payload of type object type to another object type
        /// during propagation or dequeue. For example, given object t1, SYS.AQ$_JMS_TRACER might be the transformation
        /// func1(t1) for which returns a SYS.AQ$_JMS_TRACER object.</param>
        public void AlterSubscriber(OracleQueueAgent subscriber, string rule, string transformation)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand(
@"DECLARE
  subscriber sys.aq$_agent := sys.aq$_agent(:subscriber_name, :subscriber_address, 0);
BEGIN
  sys.dbms_aqadm.alter_subscriber(
    :queue_name,
    subscriber,
    :rule,
    :transformation);
END;", connection);

            cmd.Parameters.Add("queue_name", queueName);
            cmd.Parameters.Add("subscriber_name", subscriber.Name);
            cmd.Parameters.Add("subscriber_address", subscriber.Address);
            cmd.Parameters.Add("rule", rule);
            cmd.Parameters.Add("transformation", transformation);

            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Grants privileges on the queue.
        /// </summary>
        /// <param name="privilege">The privilege to be granted to the user.</param>
        /// <param name="grantee">The user to which the privilege is to be granted.</param>
        public void GrantQueuePrivilege(OracleQueuePrivilege privilege, string grantee)
        {
            GrantQueuePrivilege(privilege, grantee, false);
        }

        /// <summary>
        /// Grants privileges on the queue.
        /// </summary>
        /// <param name="privilege">The privilege to be granted to the user.</param>
        /// <param name="grantee">The user to which the privilege is to be granted.</param>
        /// <param name="grantOption">If <b>true</b> grantee is enabled to grant access to others.</param>
        public void GrantQueuePrivilege(OracleQueuePrivilege privilege, string grantee, bool grantOption)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand(
@"DECLARE
  grant_option BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:grant_option);
BEGIN
  sys.dbms_aqadm.grant_queue_privilege(:privilege, :queue_name, :grantee, grant_option);
END;", connection);

            cmd.Parameters.Add("privilege", OracleQueueHelper.PrivilegeToString(privilege));
            cmd.Parameters.Add("queue_name", queueName);
            cmd.Parameters.Add("grantee", grantee);
            cmd.Parameters.Add("grant_option", Convert.ToInt32(grantOption));
            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Removes the privilege on the queue.
        /// </summary>
        /// <param name="privilege">The privilege to be revoked.</param>
        /// <param name="grantee">The user from which the privilege is to be revoked.</param>
        public void RevokeQueuePrivilege(OracleQueuePrivilege privilege, string grantee)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand(
@"BEGIN
  sys.dbms_aqadm.revoke_queue_privilege(:privilege, :queue_name, :grantee);
END;", connection);

            cmd.Parameters.Add("privilege", OracleQueueHelper.PrivilegeToString(privilege));
            cmd.Parameters.Add("queue_name", queueName);
            cmd.Parameters.Add("grantee", grantee);
            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Grants system privileges.
        /// </summary>
        /// <param name="privilege">The privilege to be granted to the user.</param>
        /// <param name="grantee">The user to whom the privilege is to be granted.</param>
        public void GrantSystemPrivilege(OracleQueueSystemPrivilege privilege, string grantee)
        {
            GrantSystemPrivilege(privilege, grantee, false);
        }

        /// <summary>
        /// Grants system privileges.
        /// </summary>
        /// <param name="privilege">The privilege to be granted to the user.</param>
        /// <param name="grantee">The user to whom the privilege is to be granted.</param>
        /// <param name="adminOption">If <b>true</b> grantee is enabled to grant the same system privileges to other users and roles.</param>
        public void GrantSystemPrivilege(OracleQueueSystemPrivilege privilege, string grantee, bool adminOption)
        {
            Check();

            GrantSystemPrivilege(privilege, grantee, adminOption, connection);
        }


        /// <summary>
        /// Revokes a system privilege.
        /// </summary>
        /// <param name="privilege">The privilege to be revoked.</param>
        /// <param name="grantee">The user from whom the privilege is to be revoked.</param>
        public void RevokeSystemPrivilege(OracleQueueSystemPrivilege privilege, string grantee)
        {
            Check();

            RevokeSystemPrivilege(privilege, grantee, connection);
        }


        /// <summary>
        /// Grants system privileges.
        /// </summary>
        /// <param name="privilege">The privilege to be granted to the user.</param>
        /// <param name="grantee">The user to whom the privilege is to be granted.</param>
        /// <param name="connection">An Oracle connection object that is connected to the database.</param>
        public static void GrantSystemPrivilege(OracleQueueSystemPrivilege privilege, string grantee, OracleConnection connection)
        {
            GrantSystemPrivilege(privilege, grantee, false, connection);
        }

        /// <summary>
        /// Grants system privileges.
        /// </summary>
        /// <param name="privilege">The privilege to be granted to the user.</param>
        /// <param name="grantee">The user to whom the privilege is to be granted.</param>
        /// <param name="adminOption">If <b>true</b> grantee is enabled to grant the same system privileges to other users and roles.</param>
        /// <param name="connection">An Oracle connection object that is connected to the database.</param>
        public static void GrantSystemPrivilege(OracleQueueSystemPrivilege privilege, string grantee, bool adminOption,
            OracleConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection must be open.");

            OracleCommand cmd = new OracleCommand(
@"DECLARE
  admin_option BOOLEAN := sys.DIUTIL.INT_TO_BOOL(:admin_option);
BEGIN
  sys.dbms_aqadm.grant_system_privilege(:privilege, :grantee, admin_option);
END;", connection);

            if (privilege == (OracleQueueSystemPrivilege.EnqueueAny | OracleQueueSystemPrivilege.DequeueAny))
            {
                cmd.Parameters.Add("privilege", OracleQueueHelper.SystemPrivilegeToString(OracleQueueSystemPrivilege.EnqueueAny));
                cmd.Parameters.Add("grantee", grantee);
                cmd.Parameters.Add("admin_option", Convert.ToInt32(adminOption));
                cmd.ExecuteNonQuery();
                cmd.Parameters["privilege"].Value = OracleQueueHelper.SystemPrivilegeToString(OracleQueueSystemPrivilege.DequeueAny);
                cmd.ExecuteNonQuery();
            }
            else
            {
                cmd.Parameters.Add("privilege", OracleQueueHelper.SystemPrivilegeToString(privilege));
                cmd.Parameters.Add("grantee", grantee);
                cmd.Parameters.Add("admin_option", Convert.ToInt32(adminOption));
                cmd.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// Revokes a system privilege.
        /// </summary>
        /// <param name="privilege">The privilege to be revoked.</param>
        /// <param name="grantee">The user from whom the privilege is to be revoked.</param>
        /// <param name="connection">An Oracle connection object that is connected to the database.</param>
        public static void RevokeSystemPrivilege(OracleQueueSystemPrivilege privilege, string grantee,
            OracleConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection must be open.");

            OracleCommand cmd = new OracleCommand(
@"BEGIN
  sys.dbms_aqadm.revoke_system_privilege(:privilege, :grantee);
END;", connection);

            if (privilege == (OracleQueueSystemPrivilege.EnqueueAny | OracleQueueSystemPrivilege.DequeueAny))
            {
                cmd.Parameters.Add("privilege", OracleQueueHelper.SystemPrivilegeToString(OracleQueueSystemPrivilege.EnqueueAny));
                cmd.Parameters.Add("grantee", grantee);
                cmd.ExecuteNonQuery();
                cmd.Parameters["privilege"].Value = OracleQueueHelper.SystemPrivilegeToString(OracleQueueSystemPrivilege.DequeueAny);
                cmd.ExecuteNonQuery();
            }
            else
            {
                cmd.Parameters.Add("privilege", OracleQueueHelper.SystemPrivilegeToString(privilege));
                cmd.Parameters.Add("grantee", grantee);
                cmd.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// Schedules propagation of the multiple-consumer queue to the specified destinationQueue (for Oracle 10.2 and above) or
        /// destination database link (Oracle 10.1 and below).
        /// </summary>
        public void SchedulePropagation()
        {
            SchedulePropagation(null, DateTime.MinValue, -1, null, -1, null);
        }

        /// <summary>
        /// Schedules propagation of the multiple-consumer queue to the specified destinationQueue (for Oracle 10.2 and above) or
        /// destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        public void SchedulePropagation(string destination)
        {
            SchedulePropagation(destination, DateTime.MinValue, -1, null, -1, null);
        }

        /// <summary>
        /// Schedules propagation of the multiple-consumer queue to the specified destinationQueue (for Oracle 10.2 and above) or
        /// destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        /// <param name="startTime">The first date of propagation.</param>
        public void SchedulePropagation(string destination, DateTime startTime)
        {
            SchedulePropagation(destination, startTime, -1, null, -1, null);
        }

        /// <summary>
        /// Schedules propagation of the multiple-consumer queue to the specified destinationQueue (for Oracle 10.2 and above) or
        /// destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        /// <param name="startTime">The first date of propagation.</param>
        /// <param name="duration">The number of seconds the job is to be propagated during a given session. A negative
        /// value leaves it unspecified.</param>
        public void SchedulePropagation(string destination, DateTime startTime, double duration)
        {
            SchedulePropagation(destination, startTime, duration, null, -1, null);
        }

        /// <summary>
        /// Schedules propagation of the multiple-consumer queue to the specified destinationQueue (for Oracle 10.2 and above) or
        /// destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        /// <param name="startTime">The first date of propagation.</param>
        /// <param name="duration">The number of seconds the job is to be propagated during a given session. A negative
        /// value leaves it unspecified.</param>
        /// <param name="nextTime">The expression for next recomputed date.</param>
        public void SchedulePropagation(string destination, DateTime startTime, double duration, string nextTime)
        {
            SchedulePropagation(destination, startTime, duration, nextTime, -1, null);
        }

        /// <summary>
        /// Schedules propagation of the multiple-consumer queue to the specified destinationQueue (for Oracle 10.2 and above) or
        /// destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        /// <param name="startTime">The first date of propagation.</param>
        /// <param name="duration">The number of seconds the job is to be propagated during a given session. A negative
        /// value leaves it unspecified.</param>
        /// <param name="nextTime">The expression for next recomputed date.</param>
        /// <param name="latency">The number of seconds to allow before propagating the message after the message is available.
        /// A negative value leaves it unspecified.</param>
        public void SchedulePropagation(string destination, DateTime startTime, double duration, string nextTime, double latency)
        {
            SchedulePropagation(destination, startTime, duration, nextTime, latency, "");
        }

        /// <summary>
        /// Schedules propagation of the multiple-consumer queue to the specified destinationQueue (for Oracle 10.2 and above) or
        /// destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        /// <param name="startTime">The first date of propagation.</param>
        /// <param name="duration">The number of seconds the job is to be propagated during a given session. A negative
        /// value leaves it unspecified.</param>
        /// <param name="nextTime">The expression for next recomputed date.</param>
        /// <param name="latency">The number of seconds to allow before propagating the message after the message is available.
        /// A negative value leaves it unspecified.</param>
        /// <param name="destinationQueue">Only applicable for Oracle 10.2 and above. The name of the target queue in the form '[schema.]queue[@dblink]'.</param>
        public void SchedulePropagation(string destination, DateTime startTime, double duration, string nextTime, double latency, string destinationQueue)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand();
            cmd.Connection = connection;
            if (OracleUtils.DecodeVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
            {
                cmd.CommandText =
@"BEGIN
  sys.dbms_aqadm.schedule_propagation(
    :queue_name,
    :destination,
    :start_time,
    :duration,
    :next_time,
    :latency,
    :destination_queue);
END;";
            }
            else {
                cmd.CommandText =
@"BEGIN
  sys.dbms_aqadm.schedule_propagation(
    :queue_name,
    :destination,
    :start_time,
    :duration,
    :next_time,
    :latency);
END;";
            }

            cmd.Parameters.Add("queue_name", queueName);
            cmd.Parameters.Add("destination", destination);
            if (startTime == DateTime.MinValue)
                cmd.Parameters.Add("start_time", DBNull.Value);
            else
                cmd.Parameters.Add("start_time", startTime);
            if (duration >= 0)
                cmd.Parameters.Add("duration", duration);
            else
                cmd.Parameters.Add("duration", DBNull.Value);
            cmd.Parameters.Add("next_time", nextTime);
            if (latency >= 0)
                cmd.Parameters.Add("latency", latency);
            else
                cmd.Parameters.Add("latency", DBNull.Value);
            if (OracleUtils.DecodeVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
                cmd.Parameters.Add("destination_queue", destinationQueue);

            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Unschedules propagation of the multiple-consumer queue to the all destinationQueues (for
        /// Oracle 10.2 and above) or all destination database links (Oracle 10.1 and below).
        /// </summary>
        public void UnschedulePropagation()
        {
            UnschedulePropagation(null, null);
        }

        /// <summary>
        /// Unschedules propagation of the multiple-consumer queue to the specified destinationQueue (for
        /// Oracle 10.2 and above) or destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        public void UnschedulePropagation(string destination)
        {
            UnschedulePropagation(destination, null);
        }

        /// <summary>
        /// Unschedules propagation of the multiple-consumer queue to the specified destinationQueue (for
        /// Oracle 10.2 and above) or destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        /// <param name="destinationQueue">Only applicable for Oracle 10.2 and above. The name of the target queue in the form '[schema.]queue[@dblink]'.</param>
        public void UnschedulePropagation(string destination, string destinationQueue)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand();
            cmd.Connection = connection;
            if (OracleUtils.DecodeVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
            {
                cmd.CommandText =
@"BEGIN
  sys.dbms_aqadm.unschedule_propagation(:queue_name, :destination, :destination_queue);
END;";
            }
            else {
                cmd.CommandText =
@"BEGIN
  sys.dbms_aqadm.unschedule_propagation(:queue_name, :destination);
END;";
            }
            cmd.Parameters.Add("queue_name", queueName);
            cmd.Parameters.Add("destination", destination);
            if (OracleUtils.DecodeVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
                cmd.Parameters.Add("destination_queue", destinationQueue);
            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Alters propagation schedule of the multiple-consumer queue to the specified destinationQueue (for
        /// Oracle 10.2 and above) or destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        /// <param name="duration">The number of seconds the job is to be propagated during a given session. A negative
        /// value leaves it unspecified.</param>
        /// <param name="nextTime">The expression for next recomputed date.</param>
        /// <param name="latency">The number of seconds to allow before propagating the message after the message is available.
        /// A negative value leaves it unspecified.</param>
        public void AlterPropagationSchedule(string destination, double duration, string nextTime, double latency)
        {
            AlterPropagationSchedule(destination, duration, nextTime, latency, null);
        }

        /// <summary>
        /// Alters propagation schedule of the multiple-consumer queue to the specified destinationQueue (for
        /// Oracle 10.2 and above) or destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        /// <param name="duration">The number of seconds the job is to be propagated during a given session. A negative
        /// value leaves it unspecified.</param>
        /// <param name="nextTime">The expression for next recomputed date.</param>
        /// <param name="latency">The number of seconds to allow before propagating the message after the message is available.
        /// A negative value leaves it unspecified.</param>
        /// <param name="destinationQueue">Only applicable for Oracle 10.2 and above. The name of the target queue in the form '[schema.]queue[@dblink]'.</param>
        public void AlterPropagationSchedule(string destination, double duration, string nextTime, double latency, 
            string destinationQueue)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand();
            cmd.Connection = connection;
            if (OracleUtils.DecodeVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
            {
                cmd.CommandText =
@"BEGIN
  sys.dbms_aqadm.alter_propagation_schedule(
    :queue_name,
    :destination,
    :duration,
    :next_time,
    :latency,
    :destination_queue);
END;";
            }
            else {
                cmd.CommandText =
@"BEGIN
  sys.dbms_aqadm.alter_propagation_schedule(
    :queue_name,
    :destination,
    :duration,
    :next_time,
    :latency);
END;";
            }

            cmd.Parameters.Add("queue_name", queueName);
            cmd.Parameters.Add("destination", destination);
            if (duration >= 0)
                cmd.Parameters.Add("duration", duration);
            else
                cmd.Parameters.Add("duration", DBNull.Value);
            cmd.Parameters.Add("next_time", nextTime);
            if (latency >= 0)
                cmd.Parameters.Add("latency", latency);
            else
                cmd.Parameters.Add("latency", DBNull.Value);
            if (OracleUtils.DecodeVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
                cmd.Parameters.Add("destination_queue", destinationQueue);
            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Enables propagation schedule of the multiple-consumer queue to all destinationQueues (for
        /// Oracle 10.2 and above) or destination database links (Oracle 10.1 and below).
        /// </summary>
        public void EnablePropagationSchedule()
        {
            EnablePropagationSchedule(null, null);
        }

        /// <summary>
        /// Enables propagation schedule of the multiple-consumer queue to the specified destinationQueue (for
        /// Oracle 10.2 and above) or destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        public void EnablePropagationSchedule(string destination)
        {
            EnablePropagationSchedule(destination, null);
        }

        /// <summary>
        /// Enables propagation schedule of the multiple-consumer queue to the specified destinationQueue (for
        /// Oracle 10.2 and above) or destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        /// <param name="destinationQueue">Only applicable for Oracle 10.2 and above. The name of the target queue in the form '[schema.]queue[@dblink]'.</param>
        public void EnablePropagationSchedule(string destination, string destinationQueue)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand();
            cmd.Connection = connection;
            if (OracleUtils.DecodeVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
            {
                cmd.CommandText =
@"BEGIN
  sys.dbms_aqadm.enable_propagation_schedule(:queue_name, :destination, :destination_queue);
END;";
            }
            else {
                cmd.CommandText =
@"BEGIN
  sys.dbms_aqadm.enable_propagation_schedule(:queue_name, :destination);
END;";
            }

            cmd.Parameters.Add("queue_name", queueName);
            cmd.Parameters.Add("destination", destination);
            if (OracleUtils.DecodeVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
                cmd.Parameters.Add("destination_queue", destinationQueue);

            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Disables propagation schedule of the multiple-consumer queue to all destinationQueues (for
        /// Oracle 10.2 and above) or destination database links (Oracle 10.1 and below).
        /// </summary>
        public void DisablePropagationSchedule()
        {
            DisablePropagationSchedule(null, null);
        }

        /// <summary>
        /// Disables propagation schedule of the multiple-consumer queue to the specified destinationQueue (for
        /// Oracle 10.2 and above) or destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        public void DisablePropagationSchedule(string destination)
        {
            DisablePropagationSchedule(destination, null);
        }

        /// <summary>
        /// Disables propagation schedule of the multiple-consumer queue to the specified destinationQueue (for
        /// Oracle 10.2 and above) or destination database link (Oracle 10.1 and below).
        /// </summary>
        /// <param name="destination">The database link in the form '[@]object_name[.db_unqiue_name]' for Oracle 10.1 or below
        /// and the destinationQueue name in the form '[schema.]queue[@dblink]' for Oracle 10.2 or above.
        /// </param>
        /// <param name="destinationQueue">Only applicable for Oracle 10.2 and above. The name of the target queue in the form '[schema.]queue[@dblink]'.</param>
        public void DisablePropagationSchedule(string destination, string destinationQueue)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand();
            cmd.Connection = connection;
            if (OracleUtils.DecodeVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
            {
                cmd.CommandText =
@"BEGIN
  sys.dbms_aqadm.disable_propagation_schedule(:queue_name, :destination, :destination_queue);
END;";
            }
            else {
                cmd.CommandText =
@"BEGIN
  sys.dbms_aqadm.disable_propagation_schedule(:queue_name, :destination);
END;";
            }

            cmd.Parameters.Add("queue_name", queueName);
            cmd.Parameters.Add("destination", destination);
            if (OracleUtils.DecodeVersion(connection.ServerVersion).CompareTo("10.02") >= 0)
                cmd.Parameters.Add("destination_queue", destinationQueue);
            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Verifies that the source queue of this <see cref="OracleQueueAdmin"/> instance has the same type as the 
        /// destination queue.
        /// </summary>
        /// <param name="destQueueName">The name of the destination queue (queue to verify against the source queue).</param>
        /// <returns><strong>true</strong> if the types match, otherwise <strong>false</strong>.</returns>
        public bool VerifyQueueTypes(string destQueueName)
        {
            return VerifyQueueTypes(destQueueName, null);
        }

        /// <summary>
        /// Verifies that the source queue of this <see cref="OracleQueueAdmin"/> instance has the same type as the 
        /// destination queue.
        /// </summary>
        /// <param name="destQueueName">The name of the destination queue (queue to verify against the source queue).</param>
        /// <param name="destination">The database link used to determine whether the queue is local to this database,
        /// or belongs to a remote database and, if remote, how the queue is being propagated.</param>
        /// <returns><strong>true</strong> if the types match, otherwise <strong>false</strong>.</returns>
        public bool VerifyQueueTypes(string destQueueName, string destination)
        {
            Check();
            CheckQueueName();

            OracleCommand cmd = new OracleCommand(
@"BEGIN
  sys.dbms_aqadm.verify_queue_types(:src_queue_name, :dest_queue_name, :destination, :rc);
END;", connection);
            cmd.Parameters.Add("src_queue_name", queueName);
            cmd.Parameters.Add("dest_queue_name", destQueueName);
            cmd.Parameters.Add("destination", destination);
            OracleParameter p = new OracleParameter("rc", OracleDbType.Integer);
            p.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(p);
            cmd.ExecuteNonQuery();
            return Convert.ToBoolean(cmd.Parameters["rc"].Value);
        }


        /// <summary>
        /// Checks if the queue table name has been initialized.
        /// </summary>
        private void CheckQueueTableName()
        {
            if (queueTableName == null || queueTableName == string.Empty)
                throw new Exception("QueueTableName property must be initialized to create persistent queue.");
        }

        /// <summary>
        /// Checks if the queue name has been initialized.
        /// </summary>
        private void CheckQueueName()
        {
            if (queueName == null || queueName == string.Empty)
                throw new Exception("QueueName property has not been initialized.");
        }

        /// <summary>
        /// Checks if the component is configured correctly to perform operations.
        /// </summary>
        private void Check()
        {
            if (connection == null)
                throw new Exception("Connection property has not been initialized.");
            if (connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection must be open.");
        }


        private bool ShouldSerializeOptions()
        {
            return !Options.Equals(new OracleQueueOptions());
        }

        private void ResetOptions()
        {
            Options = new OracleQueueOptions();
        }


        private bool ShouldSerializeConnection()
        {
            return shouldSerializeConnection || Connection != null;
        }


        [LocalizedDescription("QueueAdmin_QueueName")]
        [Category("Data")]
        [DefaultValue(""), Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(false)]
#if !PocketPC
        [System.ComponentModel.Editor("JallaRel.Oracle.Design.OracleQueueNameEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
#endif
        public string QueueName
        {
            get
            {
                if (queueName == null)
                    return string.Empty;
                else
                    return queueName;
            }
            set
            {
                if (queueName != value)
                {
                    if (value != null && value != string.Empty)
                    {
                        string owner, name;
                        OracleQueueHelper.SplitQualifiedName(value, out owner, out name, false);

                        // Uppercase the owner and queueName.
                        if (owner != null && owner != string.Empty && !OracleQueueHelper.IsQuoted(owner))
                            owner = owner.ToUpper(CultureInfo.InvariantCulture);
                        if (name != null && name != string.Empty && !OracleQueueHelper.IsQuoted(name))
                            name = name.ToUpper(CultureInfo.InvariantCulture);

                        if (owner != null && owner != string.Empty)
                            queueName = owner + "." + name;
                        else
                            queueName = name;
                    }
                    else
                        queueName = value;

                    // Outside of initialization a new queue name discards the current options.
                    if (!initializing) {
                        queueOptions = null;
                    }
                }
            }
        }


        [LocalizedDescription("QueueAdmin_QueueTableName")]
        [Category("Data")]
        [DefaultValue(""), Browsable(true)]
#if !PocketPC
        [System.ComponentModel.Editor("JallaRel.Oracle.Design.OracleQueueTableNameEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
#endif
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(false)]
        public string QueueTableName
        {
            get
            {
                if (queueTableName == null)
                    return string.Empty;
                else
                    return queueTableName;
            }
            set
            {
                if (queueTableName != value)
                {
                    if (value != null && value != string.Empty)
                    {
                        string owner, name;
                        OracleQueueHelper.SplitQualifiedName(value, out owner, out name, false);

                        // Uppercase the owner and name.
                        if (owner != null && owner != string.Empty && !OracleQueueHelper.IsQuoted(owner))
                            owner = owner.ToUpper(CultureInfo.InvariantCulture);
                        if (name != null && name != string.Empty && !OracleQueueHelper.IsQuoted(name))
                            name = name.ToUpper(CultureInfo.InvariantCulture);

                        if (owner != null && owner != string.Empty)
                            queueTableName = owner + "." + name;
                        else
                            queueTableName = name;
                    }
                    else
                        queueTableName = value;
                }
            }
        }


        [LocalizedDescription("QueueAdmin_Options")]
        [Category("Options")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        public OracleQueueOptions Options
        {
            get
            {
                if (queueOptions == null)
                    queueOptions = new OracleQueueOptions();
                return queueOptions;
            }
            set
            {
                queueOptions = value;
            }
        }


        [LocalizedDescription("QueueAdmin_Connection")]
        [Category("Behavior")]
        [TypeConverter("JallaRel.Common.Design.ParentTypeConverter, JallaRel.Data.Design")]
#if !PocketPC
        [System.ComponentModel.Editor("JallaRel.Oracle.Design.OracleConnectionEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
#endif
        [MergableProperty(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public OracleConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }


        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
        }
    }
}
