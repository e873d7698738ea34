/*
 * Reads a packet and decodes its bytes from offset 10 as text in the default encoding. It then
 * extracts HOST and PORT, and SID, or SERVICE_NAME when SID is absent, from that descriptor text.
 * Until a non-empty packet is read, host is "local", port is 1521 and the service name is empty.
 */
using System;
using System.Text;

namespace JallaRel.Oracle
{
	internal class TnsDescriptor : PacketWriter2
	{
        protected string host;
        protected int port;
        protected string serviceName;

		public TnsDescriptor(ConnectionSettings settings) : base(settings)
		{
            host = "local";
            port = 1521;
            serviceName = "";
		}

		/// <summary>
		/// Finds the first case-sensitive occurrence of the key, requires '=' immediately after it,
		/// and copies characters up to ')' or '\0'. For "(HOST=db1)(PORT=1521)" with the key HOST,
		/// the result is "db1".
		/// </summary>
		string GetValue(string descriptor, string key)
        {
			String result = "";

			int index = descriptor.IndexOf(key);

			if (index < 0)
            {
				return "";
            }

			index += key.Length;

			if (descriptor[index] == '=')
			{
				index++;

				for ( ; (descriptor[index]!=')') && (descriptor[index]!='\0'); index++)
                {
					result = result + descriptor[index];
                }
			}

			return result;
		}

		public override  void ReadHeader()
		{
			base.ReadHeader();

			string text = Encoding.Default.GetString(Buffer, 10, Channel.agg - 10);

			if (text != "")
			{
                host = GetValue(text, "HOST");
				// If PORT is absent, GetValue returns "" and Convert.ToInt32 throws
				// FormatException.
				port = Convert.ToInt32(GetValue(text, "PORT"));
				String sid = GetValue(text, "SID");
				if (sid == "")
                {
					sid = GetValue(text, "SERVICE_NAME");
                }

				// An empty SID and an empty SERVICE_NAME leave the previous service name in place.
				if (sid != "")
                {
                    serviceName = sid;
                }
			}
		}

        [System.Runtime.CompilerServices.SpecialName]
		public string Host()
        {
            return host;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public int Port()
        {
            return port;
        }

        [System.Runtime.CompilerServices.SpecialName]
		public string ServiceName()
        {
            return serviceName;
        }
	}
}
