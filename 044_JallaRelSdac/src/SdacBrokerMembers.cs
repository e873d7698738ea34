// Members of the SQL Server components' Service Broker that their files use but no file declares, written from their callers.
using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Sdac
{
	/// <summary>The Service Broker listener: waits on its RECEIVE and posts the number of messages it queued.</summary>
	internal partial class ThreadInstance
	{
		protected internal TMSConnection FConnection;
		protected internal TMSQuery FQuery;
		protected internal TThreadList FMsgs;

		public ThreadInstance(TCRThreadWrapper Owner) : base(Owner)
		{
			FConnection = new TMSConnection(null);
			FQuery = new TMSQuery(null);
			FQuery.Connection = FConnection;
		}

		protected internal override void InternalExecute()
		{
			while (!Terminated)
			{
				int Count = TMSServiceBroker.ReceiveFromServer(null, FQuery, FMsgs);
				if (Count > 0)
					PostEvent(Count);
			}
		}
	}

	public partial class TMSServiceBroker
	{
		protected internal TMSQuery FQuery;
		protected internal TThreadList FMsgs;
		protected internal TList FConversations;
		protected internal TOLEDBThreadWrapper FListener;
		protected internal string FService, FQueue, FReceiveSQL;
		protected internal int FFetchRows, FWaitTimeout;
		protected internal bool FAsyncNotification, FStopProcessing, FStreamedAsyncNotification, FReceivePrev, FDesignCreate, Disposed_;
		protected internal TMSMessageEvent FOnMessage;
		protected internal TMSConversationBeginEvent FOnBeginConversation;
		protected internal TMSConversationEndEvent FOnEndConversation;

		public partial class BrokerMetaclass
		{
			public static BrokerMetaclass id;
		}

		/// <summary>The messages a RECEIVE works through (the locked message list).</summary>
		private struct ReceiveState
		{
			public TList MsgList;
		}
	}

	public partial class TMSConversation
	{
		protected internal TMSServiceBroker FServiceBroker;
		public class bn : __na21253d601aa31a4612b438b { public bn() : base(typeof(TMSConversation)) { } }
	}

	public partial class TMSMessage
	{
		public class bm : __na21253d601aa31a4612b438b { public bm() : base(typeof(TMSMessage)) { } }
	}
}

namespace JallaRel.Sdac.Units
{
	/// <summary>Unit MSServiceBroker.</summary>
	public sealed partial class MSServiceBroker
	{
		/// <summary>A GUID as a uniqueidentifier literal's text (no braces).</summary>
		public static string GuidToUniqueidentifier(Guid Value) => Value.ToString("D").ToUpperInvariant();
	}
}
