using System;

namespace JallaRel.MySql
{
	/// <summary>
	/// The change notification the connection listens to, in the handler type it passes, and
	/// whether the settings turn the SSH tunnel on.
	/// </summary>
	public sealed partial class SshOptions
	{
		/// <summary>True when an SSH host is set, so the connection goes through the tunnel.</summary>
		public bool Enabled
		{
			get { return Host != null && Host.Length > 0; }
		}

		internal void OnChange(SshOptionsChangedHandler handler)
		{
			PropertyChanged += (Invoke)Delegate.CreateDelegate(typeof(Invoke), handler.Target, handler.Method);
		}

		internal void ResetChangeDelegate(SshOptionsChangedHandler handler)
		{
			PropertyChanged -= (Invoke)Delegate.CreateDelegate(typeof(Invoke), handler.Target, handler.Method);
		}
	}
}
