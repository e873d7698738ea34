/*
 * Holds one channel entry: whether it is connected, its owning IChannel, its numeric id and a
 * name.
 */
using JallaRel.Cryptography.PKI;
using JallaRel.Cryptography;

namespace JallaRel.Security.Ssh
{
	internal struct ChannelSlot
	{
		public bool connected;
		public IChannel owner;
		public int channelId;
		public string name;

		private ChannelSlot(bool initialize)
		{
			this.connected = false;
			this.owner = null;
			this.channelId = 0;
			this.name = null;
		}
	}
}
