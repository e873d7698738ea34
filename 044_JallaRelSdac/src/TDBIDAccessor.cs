using System;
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
  public partial class TDBIDAccessor {
    public class MetaTDBIDAccessor : __na21253d601aa31a4612b438b {
    	public static MetaTDBIDAccessor Instance;
    	public MetaTDBIDAccessor() {
    		FInstanceTypeHandle = typeof(TDBIDAccessor).TypeHandle;
    	}
    	static MetaTDBIDAccessor() {
    		Instance = new JallaRel.Sdac.TDBIDAccessor.MetaTDBIDAccessor();
    		RuntimeHelpers.RunClassConstructor(typeof(TDBIDAccessor).TypeHandle);
    	}
    	public virtual object __n44d8890f883820620ec58307(IntPtr APDBID) {
    		return new TDBIDAccessor(APDBID);
    	}
    } /* class MetaTDBIDAccessor */
  } /* class TDBIDAccessor */
} /* namespace JallaRel.Sdac */
