/*
 * Checks the server's identification line. Write parses the protocol major and minor numbers and
 * compares them with the settings' Mode. If they fit, it calls Proceed; any failure, including an
 * int.Parse error, is caught and sent through Report to Fail.
 */
using System;
using JallaRel.Cryptography;
using System.Text;
using System.Net.Sockets;
using JallaRel.Common;

namespace JallaRel.Security.Ssh
{
	internal class ServerVersionHandler : HandlerBase, IBufferWriter
	{
		protected string serverVersion;
		protected ConnectionSettings settings;
		protected string lineEnding;

		public ServerVersionHandler(ConnectionSettings settings)
	{
		this.settings = settings;

		errorMessage = ErrorMessages.GetString("NotSSHServer");
	}

	#region Properties
	public string ServerVersion
	{
		get { return serverVersion; }
	}
	#endregion

		#region Properties
		public string Clear
		{
			get { return lineEnding; }
		}
		#endregion

		public void Write(byte[] buffer, int offset, int count)
		{
		try
		{
			// The whole line must arrive in one call, be longer than two bytes and end in a line
			// feed.
			if (count <= 2 || buffer[offset + count - 1] != 10)
			{
				throw new SshException(ErrorMessages.GetString("NotSSHServer"));
			}

			string text = System.Text.Encoding.ASCII.GetString(buffer, offset, count);

			this.serverVersion = text.Trim();

			this.lineEnding = (text.EndsWith("\r\n") ? "\r\n" : "\n");

			int num = this.serverVersion.IndexOf('-');

			if (num == -1)
			{
				throw new SshException("Format of server version is invalid");
			}

			int num2 = this.serverVersion.IndexOf('-', num + 1);

			if (num2 == -1)
			{
				throw new SshException("Format of server version is invalid");
			}

			// Looks for the dot only between the first two dashes. For SSH-2.0-Server the dashes
			// are at 3 and 7 and the dot at 5, which gives major 2 and minor 0.
			int num3 = this.serverVersion.IndexOf('.', num, num2 - num);

			if (num3 == -1)
			{
				throw new SshException("Format of server version is invalid");
			}

			int num4 = int.Parse(this.serverVersion.Substring(num + 1, num3 - num - 1));

			int num5 = int.Parse(this.serverVersion.Substring(num3 + 1, num2 - num3 - 1));

			// Open mode requires major 1. Otherwise only major 2, or major 1 with minor 99,
			// passes, so SSH-1.99-x is accepted and SSH-1.5-x is rejected.
			if (this.settings.Mode == ChannelState.Open)
			{
				if (num4 != 1)
				{
					throw new SshException("The protocol version of server is not compatible for Ssh1");
				}
			}
			else if (num4 >= 3 || num4 <= 0 || (num4 == 1 && num5 != 99))
			{
				throw new SshException("The protocol version of server is not compatible with Ssh2");
			}
			
			this.Proceed();
		}
		catch (Exception exception)
		{
			this.Report(exception, exception.Message);
		}
	}

	public void Report(Exception exception, string message)
	{
		base.Fail(message);
	}
	public void Start()
	{
		base.Finish();
	}

	void IErrorSink.Clear()
	{
		this.Start();
	}
	}
}
