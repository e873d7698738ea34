using System;

namespace JallaRel.Dac
{
	// The fields of TCustomConnectDialog (TCustomConnectDialogUnit.cs holds its methods), which no copy
	// declares: written from the methods that use them. Built with that file.
	public partial class TCustomConnectDialog
	{
		protected internal TCustomDAConnection FConnection;
		protected internal TCRServerEnumerator FServerEnumerator;
		protected internal string FCaption, FUsernameLabel, FPasswordLabel, FServerLabel, FConnectButton, FCancelButton;
		protected internal TLabelSet FLabelSet;
		protected internal bool FUseServerHistory;
		protected internal int FRetries;
		protected internal bool FStoreLogInfo;
		protected internal bool FSavePassword;
		protected internal string FDialogClass;
		protected internal bool Disposed_;
		public partial class MetaClass { public static MetaClass Instance; }
	}
}
