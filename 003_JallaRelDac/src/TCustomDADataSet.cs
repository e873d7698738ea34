using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	/// <summary>
	/// The DA dataset over TMemDataSet that the client families derive from (DBAccess). Its class shell is in
	/// CRConnectionPool.pas.cs; no file of the tree holds its body, which is written here from its callers.
	/// </summary>
	public partial class TCustomDADataSet
	{
		public TCustomDADataSet(Component Owner) : base(Owner)
		{
			FOptions = CreateOptions();
			CreateCommand();
		}
	}
}
