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
  internal partial class TMSAccessHelper {
    public class MetaTMSAccessHelper : __na21253d601aa31a4612b438b {
    	public static MetaTMSAccessHelper Instance;
    	public MetaTMSAccessHelper() {
    		FInstanceTypeHandle = typeof(TMSAccessHelper).TypeHandle;
    	}
    	static MetaTMSAccessHelper() {
    		Instance = new JallaRel.Sdac.TMSAccessHelper.MetaTMSAccessHelper();
    		RuntimeHelpers.RunClassConstructor(typeof(TMSAccessHelper).TypeHandle);
    	}
    	public virtual object __n44d8890f883820620ec58307() {
    		return new TMSAccessHelper();
    	}
    } /* class MetaTMSAccessHelper */
  } /* class TMSAccessHelper */
} /* namespace JallaRel.Sdac */
