/*
 * Base for channels on an SshSession: it stores the session, owner and handler and gets its id
 * from the session.
 */
using JallaRel.Cryptography;

namespace JallaRel.Security.Ssh
{
	internal abstract class SshChannel
	{
		protected Verbosity handler;
		protected int id;
		protected int windowSize;
		protected SshSession session;
		private IChannel owner;

		public abstract void Close();

		public abstract void Flush();

		public abstract void Write(byte[] data);

		public abstract void WriteRange(byte[] data, int offset, int count);

		protected SshChannel(SshSession session, IChannel owner, Verbosity handler)
		{
			this.session = session;
			this.owner = owner;
			this.handler = handler;
			// Registration runs in the base constructor, before any subclass constructor body.
			id = session.RegisterChannel(this, owner);
		}

		#region Properties
		public int Id
		{
			get { return id; }
		}

		public int WindowSize
		{
			get { return windowSize; }
		}

		public SshSession Session
		{
			get { return session; }
		}

		public Verbosity Handler
		{
			get { return handler; }
		}

		public IChannel Owner
		{
			get { return owner; }
		}
		#endregion
	}
}
