using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Written from its caller (FileChangeService): a file-system event waiting to be passed on, with the
	/// handler to call and the event's sender and data.
	/// </summary>
	internal class PendingEvent
	{
		private readonly object sender;
		private readonly Delegate handler;
		private readonly EventArgs eventArgs;

		public PendingEvent(object sender, Delegate handler, EventArgs eventArgs)
		{
			this.sender = sender;
			this.handler = handler;
			this.eventArgs = eventArgs;
		}

		public Delegate GetDelegate()
		{
			return handler;
		}

		public EventArgs GetEventArgs()
		{
			return eventArgs;
		}
	}
}
