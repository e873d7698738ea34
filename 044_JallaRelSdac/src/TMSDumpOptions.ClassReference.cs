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
  public partial class TMSDumpOptions : JallaRel.Dac.TDADumpOptions {
    public class MetaTMSDumpOptions : TDADumpOptions.__n95d0c8347d0e69fc1d4a906f {
    	public static MetaTMSDumpOptions Instance;
    	public MetaTMSDumpOptions() {
    		FInstanceTypeHandle = typeof(TMSDumpOptions).TypeHandle;
    		FClassParent = TDADumpOptions.__n95d0c8347d0e69fc1d4a906f.__nb235c1e93c71e7796b98d39c;
    	}
    	static MetaTMSDumpOptions() {
    		Instance = new JallaRel.Sdac.TMSDumpOptions.MetaTMSDumpOptions();
    		RuntimeHelpers.RunClassConstructor(typeof(TMSDumpOptions).TypeHandle);
    	}
    	public virtual object __n44d8890f883820620ec58307(TMSDump Owner) {
    		return new TMSDumpOptions(Owner);
    	}
    } /* class MetaTMSDumpOptions */
  } /* class TMSDumpOptions */
} /* namespace JallaRel.Sdac */
