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
  /// <summary>
  /// <para><c>TMSMessage</c> class describes a Service Broker message.</para>
  /// </summary>
  public partial class TMSMessage : IDisposable {
    public class MetaTMSMessage : __na21253d601aa31a4612b438b {
    	public static MetaTMSMessage Instance;
    	public MetaTMSMessage() {
    		FInstanceTypeHandle = typeof(TMSMessage).TypeHandle;
    	}
    	static MetaTMSMessage() {
    		Instance = new JallaRel.Sdac.TMSMessage.MetaTMSMessage();
    		RuntimeHelpers.RunClassConstructor(typeof(TMSMessage).TypeHandle);
    	}
    	public virtual object __n44d8890f883820620ec58307() {
    		return new TMSMessage();
    	}
    } /* class MetaTMSMessage */
  } /* class TMSMessage */
} /* namespace JallaRel.Sdac */
