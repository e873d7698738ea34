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
  /// <para><c>TMSScript</c> provides execution of a SQL script containing several statements.</para>
  /// </summary>
  public partial class TMSScript : JallaRel.Dac.TDAScript {
    public class MetaTMSScript : TDAScript.__nf841cd29179e54e5cce3856a {
    	public static MetaTMSScript Instance;
    	public MetaTMSScript() {
    		FInstanceTypeHandle = typeof(TMSScript).TypeHandle;
    		FClassParent = TDAScript.__nf841cd29179e54e5cce3856a.__nb235c1e93c71e7796b98d39c;
    	}
    	static MetaTMSScript() {
    		Instance = new JallaRel.Sdac.TMSScript.MetaTMSScript();
    		RuntimeHelpers.RunClassConstructor(typeof(TMSScript).TypeHandle);
    	}
    	public override object __n44d8890f883820620ec58307(Component Owner) {
    		return new TMSScript(Owner);
    	}
    } /* class MetaTMSScript */
  } /* class TMSScript */
} /* namespace JallaRel.Sdac */
