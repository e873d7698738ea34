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
  public partial class TMSAccessUtils {
    public class MetaTMSAccessUtils : __na21253d601aa31a4612b438b {
    	public static MetaTMSAccessUtils Instance;
    	public MetaTMSAccessUtils() {
    		FInstanceTypeHandle = typeof(TMSAccessUtils).TypeHandle;
    	}
    	static MetaTMSAccessUtils() {
    		Instance = new JallaRel.Sdac.TMSAccessUtils.MetaTMSAccessUtils();
    		RuntimeHelpers.RunClassConstructor(typeof(TMSAccessUtils).TypeHandle);
    	}
    	public virtual object __n44d8890f883820620ec58307() {
    		return new TMSAccessUtils();
    	}
    } /* class MetaTMSAccessUtils */
  } /* class TMSAccessUtils */
} /* namespace JallaRel.Sdac */
