/*
 * Opens a TcpClient connection to a host and port, with an optional connect timeout. Connect
 * stores the target and applies the stored timeouts, then either connects on the calling thread or
 * runs the private worker on its own thread and polls it. The worker records any failure in
 * m_exception, and the caller rethrows it.
 */
using System;
using System.Net.Sockets;
using System.Net;

namespace JallaRel.Oracle
{
	internal class TcpSocket
	{
		private string m_host;
		private int m_port;
		private TcpClient m_tcpClient;
		private Exception m_exception;
		private int m_receiveTimeout;
		private int m_sendTimeout;

		/// <summary>
		/// Polls the worker thread every 100 ms. With -1, ms is kept at 101, so the loop ends only
		/// when the thread finishes. For 250 ms, two sleeps leave 50, and a final 50 ms sleep
		/// brings the total to 250.
		/// </summary>
		private void Connect(int ms)
		{
			int step = 100;
			bool infiniteTimeout = (ms == -1);
			m_exception = null;
			System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(Connect));
			thread.Start();
			if (infiniteTimeout)
			{
				ms = step + 1;
			}
			while (ms > step)
			{
				System.Threading.Thread.Sleep(step);
				ms -= step;
				if (infiniteTimeout)
				{
					ms = step + 1;
				}
				if (!thread.IsAlive)
				{
					ms = 0;
					break;
				}
			}
			System.Threading.Thread.Sleep(ms);
			if (!thread.IsAlive)
			{
				if (m_exception != null)
				{
					throw m_exception;
				}
			}
			else
			{
				// If the worker is still running when time is up, the thread is aborted and the
				// client is closed and joined before the timeout exception is thrown.
				thread.Abort();
				Close();
				thread.Join();
				throw new OracleException(0, "Timeout, server is not responding");
			}
		}

		public void Connect(int connectTimeout, string host, int port)
		{
			m_host = host;

			m_port = port;

			m_tcpClient = new TcpClient();

			// Values set through the timeout properties only reach a client created here, so they
			// must be set before Connect.
			m_tcpClient.ReceiveTimeout = m_receiveTimeout;
			m_tcpClient.SendTimeout = m_sendTimeout;

			if (connectTimeout == 0)
			{
				m_exception = null;
				Connect();
				if (m_exception != null)
				{
					throw m_exception;
				}
			}
			else
			{
				Connect(connectTimeout);
			}
		}

		public void Close()
		{
			if (m_tcpClient != null)
			{
				m_tcpClient.Close();
			}
		}

		public int ReceiveTimeout
		{
			get
			{
				return m_receiveTimeout;
			}
			set
			{
				m_receiveTimeout = value;
			}
		}

		public int SendTimeout
		{
			get
			{
				return m_sendTimeout;
			}
			set
			{
				m_sendTimeout = value;
			}
		}

		private static bool IsNumericIPAddress(string hostname)
		{
			if (hostname == null || hostname == "")
			{
				return false;
			}
			for (int i = 0; i < hostname.Length; i++)
			{
				char c = hostname[i];
				if (c > '9' || c < '0')
				{
					if (c != '.')
					{
						return false;
					}
				}
			}
			return true;
		}

		public NetworkStream GetStream()
		{
			return m_tcpClient.GetStream();
		}

		private void Connect()
		{
			try
			{
				if (IsNumericIPAddress(m_host))
				{
					IPAddress addr = IPAddress.Parse(m_host);
					m_tcpClient.Connect(addr, m_port);
				}
				else
				{
					m_tcpClient.Connect(m_host, m_port);
				}
				m_tcpClient.ReceiveBufferSize = 4196;
				m_tcpClient.SendBufferSize = 4196;
			}
			catch (Exception ex)
			{
				m_exception = ex;
			}
		}
	}
}
