/*
 * Presents an SshChannel as a TransportBase. Outgoing bytes go to the channel only after
 * MarkReady, and IChannel callbacks from the session are passed on to the receiver or to its
 * IErrorSink side.
 */
using System;

namespace JallaRel.Security.Ssh
{
	internal class ChannelTransport : TransportBase, IChannel
	{
		private SshChannel channel;
		private bool ready;

		internal ChannelTransport(IBufferWriter receiver)
			: base(receiver)
		{
			ready = false;
		}

		#region Properties
		internal SshChannel Channel
		{
			get { return channel; }
			set { channel = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Throws until MarkReady, reached through IChannel.Reset, has run and a channel is
		/// attached.
		/// </summary>
		internal override void SendBytes(byte[] buffer, int offset, int count)
		{
			if (!ready || channel == null)
				throw new SshException("Channel not ready.");

			channel.WriteRange(buffer, offset, count);
		}

		internal override void SendByte(byte value)
		{
			if (!ready || channel == null)
				throw new SshException("Channel not ready.");

			channel.Write(new byte[] { value });
		}
		#endregion

		internal override bool HasData
		{
			get { return channel.Session.HasPendingData(); }
		}

		internal override void Flush()
		{
		}

		/// <summary>
		/// Closes this channel, then disconnects the whole session when it reports one channel or
		/// fewer, so closing the last channel also ends the connection.
		/// </summary>
		internal override void Close()
		{
			if (!ready || channel == null)
				throw new SshException("channel not ready");

			channel.Close();

			if (channel.Session.ChannelCount() <= 1)
				channel.Session.Disconnect();
		}

		public void OnData(byte[] buffer, int offset, int count)
		{
			receiver.Write(buffer, offset, count);
		}

		void IChannel.OnData(byte[] buffer, int offset, int count)
		{
			this.OnData(buffer, offset, count);
		}

		/// <summary>
		/// End of data and closing both end in the receiver's Clear; the receiver must also be an
		/// IErrorSink or the cast throws.
		/// </summary>
		public void NotifyEof()
		{
			((IErrorSink)receiver).Clear();
		}

		void IChannel.Close()
		{
			this.NotifyEof();
		}

		public void Report(Exception exception, string message)
		{
			((IErrorSink)receiver).Report(exception, message);
		}

		public void NotifyClose()
		{
			((IErrorSink)receiver).Clear();
		}

		void IChannel.OnClosed()
		{
			this.NotifyClose();
		}

		public void MarkReady()
		{
			ready = true;
		}

		void IChannel.Reset()
		{
			this.MarkReady();
		}

		public void OnRequest(int requestType, byte[] data)
		{
			
		}

		public void OnMessage(byte messageType, byte[] buffer, int offset, int count)
		{
			
		}
	}
}
