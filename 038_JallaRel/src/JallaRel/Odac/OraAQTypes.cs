// The OraAQ unit's message, agent and option classes that no file of this part declares (only their
// class shells stand, in Generics.Collections.cs). Written from TOraQueue's use of them; the defaults
// are those of Oracle Advanced Queuing.
using System;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Odac
{
    public delegate void TQueueMessageEvent(object Sender, string MessageId, TQueueMessageProperties MessageProperties);

    /// <summary>A queue agent: a consumer or sender name, its address and protocol.</summary>
    public partial class TQueueAgent
    {
        public string Name = "";
        public string Address = "";
        public int Protocol;

        public TQueueAgent() : base(null) { }

        public TQueueAgent(TCollection Collection) : base(Collection) { }

        public override void Assign(MarshalByRefObject Source)
        {
            if (Source is TQueueAgent Agent)
            {
                Name = Agent.Name;
                Address = Agent.Address;
                Protocol = Agent.Protocol;
            }
            else
                base.Assign(Source);
        }
    }

    public partial class TQueueAgents
    {
        public TQueueAgents() : this(null) { }

        public TQueueAgents(MarshalByRefObject AOwner) : base(AOwner, typeof(TQueueAgent)) { }

        public TQueueAgents(MarshalByRefObject AOwner, TClass ItemClass) : base(AOwner, ItemClass) { }

        public new TQueueAgent this[int Index] => (TQueueAgent)get_Items(Index);

        public new TQueueAgent Add() => (TQueueAgent)base.Add();
    }

    /// <summary>The properties a message is enqueued with, and those the server reports on dequeue.</summary>
    public partial class TQueueMessageProperties : TPersistent
    {
        internal TQueueMessageState FState;
        internal TDateTime FEnqueueTime;
        internal int FAttempts;
        internal string FTransactionGroup = "";
        public int Priority = 1;
        public int Delay;
        public int Expiration = -1;
        public string Correlation = "";
        public string ExceptionQueue = "";
        public string OriginalMessageId = "";
        public TQueueDeliveryMode DeliveryMode;
        public TQueueAgent SenderId = new TQueueAgent();
        public TQueueAgents RecipientList;

        public TQueueMessageProperties() : this(null) { }

        public TQueueMessageProperties(MarshalByRefObject Owner)
        {
            RecipientList = new TQueueAgents(Owner);
        }

        public TQueueMessageState State => FState;
        public TDateTime EnqueueTime => FEnqueueTime;
        public int Attempts => FAttempts;
        public string TransactionGroup => FTransactionGroup;

        public override void Assign(MarshalByRefObject Source)
        {
            if (!(Source is TQueueMessageProperties P))
            {
                base.Assign(Source);
                return;
            }
            Priority = P.Priority;
            Delay = P.Delay;
            Expiration = P.Expiration;
            Correlation = P.Correlation;
            ExceptionQueue = P.ExceptionQueue;
            OriginalMessageId = P.OriginalMessageId;
            DeliveryMode = P.DeliveryMode;
            SenderId.Assign(P.SenderId);
            RecipientList.Clear();
            for (int i = 0; i < P.RecipientList.Count; i++)
                RecipientList.Add().Assign(P.RecipientList[i]);
            FState = P.FState;
            FEnqueueTime = P.FEnqueueTime;
            FAttempts = P.FAttempts;
            FTransactionGroup = P.FTransactionGroup;
        }
    }

    public class TEnqueueOptions : TPersistent
    {
        public TQueueVisibility Visibility = TQueueVisibility.qvOnCommit;
        public string RelativeMessageId = "";
        public TQueueSequenceDeviation SequenceDeviation = TQueueSequenceDeviation.qsdNone;
        public string Transformation = "";
        public TQueueDeliveryMode DeliveryMode = TQueueDeliveryMode.qdmPersistent;

        public override void Assign(MarshalByRefObject Source)
        {
            if (!(Source is TEnqueueOptions O))
            {
                base.Assign(Source);
                return;
            }
            Visibility = O.Visibility;
            RelativeMessageId = O.RelativeMessageId;
            SequenceDeviation = O.SequenceDeviation;
            Transformation = O.Transformation;
            DeliveryMode = O.DeliveryMode;
        }
    }

    public partial class TDequeueOptions : TPersistent
    {
        public string ConsumerName = "";
        public TDequeueMode DequeueMode = TDequeueMode.dqmRemove;
        public TQueueNavigation Navigation = TQueueNavigation.qnNextMessage;
        public TQueueVisibility Visibility = TQueueVisibility.qvOnCommit;
        /// <summary>Seconds to wait for a message; -1 waits for ever.</summary>
        public int WaitTimeout = -1;
        public string MessageId = "";
        public string Correlation = "";
        public string DequeueCondition = "";
        public string Transformation = "";
        public TQueueDeliveryMode DeliveryMode = TQueueDeliveryMode.qdmPersistent;

        public override void Assign(MarshalByRefObject Source)
        {
            if (!(Source is TDequeueOptions O))
            {
                base.Assign(Source);
                return;
            }
            ConsumerName = O.ConsumerName;
            DequeueMode = O.DequeueMode;
            Navigation = O.Navigation;
            Visibility = O.Visibility;
            WaitTimeout = O.WaitTimeout;
            MessageId = O.MessageId;
            Correlation = O.Correlation;
            DequeueCondition = O.DequeueCondition;
            Transformation = O.Transformation;
            DeliveryMode = O.DeliveryMode;
        }
    }

    /// <summary>A message with its payload (text, raw bytes or an object) and its properties.</summary>
    public partial class TQueueMessage
    {
        internal string FMessageId = "";
        internal TOraObject FObjectPayload;
        public string StringPayload = "";
        public byte[] RawPayload = new byte[0];
        public TQueueMessageProperties MessageProperties = new TQueueMessageProperties();

        public TQueueMessage() { }

        public TQueueMessage(string Payload, TQueueMessageProperties MessageProperties) : this()
        {
            StringPayload = Payload;
            if (MessageProperties != null) this.MessageProperties.Assign(MessageProperties);
        }

        public TQueueMessage(byte[] Payload, TQueueMessageProperties MessageProperties) : this()
        {
            RawPayload = Payload;
            if (MessageProperties != null) this.MessageProperties.Assign(MessageProperties);
        }

        public TQueueMessage(TOraObject Payload, TQueueMessageProperties MessageProperties) : this()
        {
            FObjectPayload = Payload;
            if (MessageProperties != null) this.MessageProperties.Assign(MessageProperties);
        }

        public string MessageId => FMessageId;
        public TOraObject ObjectPayload => FObjectPayload;

        public void Free() => Dispose();

        public virtual void Dispose() => MessageProperties.Free();
    }
}
