using System;

namespace JallaRel.Dac
{
	// The fields of TCustomDAConnection that JallaRel.Dac.DBAccess.cs uses and no copy declares, written from its
	// methods. Built with that file.
	public partial class TCustomDAConnection
	{
		protected internal TDATransaction FDefaultTransaction;
		protected internal TDATransaction FInternalDefTransaction;
		protected internal TCustomDASQL FCommand;
		protected internal TDAConnectionOptions FOptions;
		protected internal TPoolingOptions FPoolingOptions;
		protected internal TCustomConnectDialog FConnectDialog;
		/// <summary>The name the SQL monitor gives the running transaction.</summary>
		protected internal string FTransactionID;
		protected internal bool Disposed_;
		/// <summary>The server's id of the running transaction; the client families that have one override it.</summary>
		protected internal virtual string GetTransactionID() => FTransactionID;
	}
}
