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
  public partial class TMSDump : JallaRel.Dac.TDADump {
    public class MetaTMSDump : TDADump.__n35c4460182afd86819269a53 {
    	public static MetaTMSDump Instance;
    	public MetaTMSDump() {
    		FInstanceTypeHandle = typeof(TMSDump).TypeHandle;
    		FClassParent = TDADump.__n35c4460182afd86819269a53.__nb235c1e93c71e7796b98d39c;
    	}
    	static MetaTMSDump() {
    		Instance = new JallaRel.Sdac.TMSDump.MetaTMSDump();
    		RuntimeHelpers.RunClassConstructor(typeof(TMSDump).TypeHandle);
    	}
    	public virtual object __n44d8890f883820620ec58307(Component Owner) {
    		return new TMSDump(Owner);
    	}
    } /* class MetaTMSDump */
  } /* class TMSDump */
} /* namespace JallaRel.Sdac */
