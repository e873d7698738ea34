/*
 * Sends bytes straight to a socket and receives through a chain of asynchronous reads.
 * BeginReceive posts the first read, and OnReceive hands each chunk to the receiver, then posts
 * the next. A zero-byte read calls the receiver's Clear. An exception is reported while the
 * transport is open and becomes Clear after Close.
 */
using System;
using System.Net.Sockets;

namespace JallaRel.Security.Ssh
{
	internal class SocketTransport : TransportBase
	{
		private const int ReceiveBufferSize = 65536;

		private Socket socket;
		private byte[] receiveBuffer;
		private bool closed;

		internal SocketTransport(Socket socket, IBufferWriter receiver)
			: base(receiver)
		{
			this.socket = socket;
			receiveBuffer = new byte[65536];
			closed = false;
		}

		internal override void SendBytes(byte[] array, int n, int n2)
		{
			socket.Send(array, n, n2, SocketFlags.None);
		}

		internal override void SendByte(byte b)
		{
			socket.Send(new byte[]
			{
				b
			}, 0, 1, SocketFlags.None);
		}

		internal override void Flush()
		{
		}

		/// <summary>
		/// closed is set before the socket closes, so the exception from the pending read becomes
		/// Clear instead of a reported error.
		/// </summary>
		internal override void Close()
		{
			closed = true;

			socket.Close();
		}

		internal override bool HasData
		{
			get { return socket.Available > 0; }
		}

		internal void BeginReceive()
		{
			socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, new AsyncCallback(OnReceive), null);
		}

		private void OnReceive(IAsyncResult result)
		{
			try
			{
				int num = socket.EndReceive(result);

				if (num > 0)
				{
					// The next read is posted only after Write returns, so receiveBuffer is not
					// overwritten while the receiver uses it.
					receiver.Write(receiveBuffer, 0, num);
					socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, new AsyncCallback(OnReceive), null);
				}
				else if (num == 0)
				{
					((IErrorSink)receiver).Clear();
				}
				else
				{
					socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, new AsyncCallback(OnReceive), null);
				}
			}
			catch (Exception ex)
			{		
				// While open, error code 995 re-posts the receive instead of reporting.
				if (!closed && ex is System.Net.Sockets.SocketException && ((System.Net.Sockets.SocketException)ex).ErrorCode == 995)
				{
					socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, new AsyncCallback(OnReceive), null);
				}
				else
				{
					if (!closed)
						((IErrorSink)receiver).Report(ex, ex.Message);
					else
						((IErrorSink)receiver).Clear();
				}
			}
		}
	}
}
