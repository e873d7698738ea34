using System;
using System.Data;
using System.Net.Sockets;

namespace JallaRel.Common
{
	/// <summary>
	/// Lists the servers of a provider that answer on its port; the local machine is the one
	/// looked at.
	/// </summary>
	public abstract class DbDataSourceEnumerator : System.Data.Common.DbDataSourceEnumerator
	{
		private readonly string providerName;
		private readonly string serverType;
		private readonly int port;

		protected DbDataSourceEnumerator(string providerName, string serverType, int port)
		{
			this.providerName = providerName;
			this.serverType = serverType;
			this.port = port;
		}

		public override DataTable GetDataSources()
		{
			DataTable table = new DataTable(serverType);
			table.Columns.Add("ServerName", typeof(string));
			table.Columns.Add("InstanceName", typeof(string));
			table.Columns.Add("IsClustered", typeof(bool));
			table.Columns.Add("Version", typeof(string));
			table.Columns.Add("Port", typeof(int));
			using (TcpClient client = new TcpClient())
			{
				try
				{
					if (client.BeginConnect("localhost", port, null, null).AsyncWaitHandle.WaitOne(1000) && client.Connected)
						table.Rows.Add("localhost", string.Empty, false, string.Empty, port);
				}
				catch (SocketException)
				{
					// Nothing answers on the port.
				}
			}
			return table;
		}
	}
}
