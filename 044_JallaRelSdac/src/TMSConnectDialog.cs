using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac;
#if !MONO
using Borland.VclRtl;
#endif
#pragma warning disable 0219
#pragma warning disable 0162

namespace JallaRel.Sdac {
  /// <summary>
  /// <para>This component is a simple variant of the Connect Dialog form.</para>
  /// </summary>
  public partial class TMSConnectDialog : JallaRel.Dac.TCustomConnectDialog, IDisposable {
    public class MetaTMSConnectDialog : TCustomConnectDialog.__n431dd71a9935110f98a6faec {
    	public static MetaTMSConnectDialog Instance;
    	public MetaTMSConnectDialog() {
    		FInstanceTypeHandle = typeof(TMSConnectDialog).TypeHandle;
    		FClassParent = TCustomConnectDialog.__n431dd71a9935110f98a6faec.__nb235c1e93c71e7796b98d39c;
    	}
    	static MetaTMSConnectDialog() {
    		Instance = new JallaRel.Sdac.TMSConnectDialog.MetaTMSConnectDialog();
    		RuntimeHelpers.RunClassConstructor(typeof(TMSConnectDialog).TypeHandle);
    	}
    	public override object __n44d8890f883820620ec58307(Component Owner) {
    		return new TMSConnectDialog(Owner);
    	}
    } /* class MetaTMSConnectDialog */
  } /* class TMSConnectDialog */
} /* namespace JallaRel.Sdac */
