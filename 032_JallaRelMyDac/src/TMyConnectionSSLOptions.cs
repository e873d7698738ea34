using System;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.MyDac
{
  /// <summary>
  /// The SSL settings of TMyConnection (client key, certificate, CA certificate, cipher list), handed to the
  /// session when the protocol is SSL. Written from its callers.
  /// </summary>
  [TUnitName("JallaRel.MyDac.MyAccess")]
  public class TMyConnectionSSLOptions : TPersistent
  {
    protected internal TMyConnection FOwner;

    public TMyConnectionSSLOptions(TMyConnection Owner) { FOwner = Owner; }

    public string ChipherList { get; set; } = "";
    public string CACert { get; set; } = "";
    public string Key { get; set; } = "";
    public string Cert { get; set; } = "";

    protected internal override void AssignTo(MarshalByRefObject Dest)
    {
      if (Dest is TMyConnectionSSLOptions D)
        AssignTo(D);
      else
        base.AssignTo(Dest);
    }

    internal void AssignTo(TMyConnectionSSLOptions Dest)
    {
      Dest.ChipherList = ChipherList; Dest.CACert = CACert; Dest.Key = Key; Dest.Cert = Cert;
    }
  }
}
