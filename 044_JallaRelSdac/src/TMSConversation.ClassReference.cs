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
  /// <para><c>TMSConversation</c> class describes a Conversation used in Service Broker.</para>
  /// </summary>
  public partial class TMSConversation {
    public class MetaTMSConversation : __na21253d601aa31a4612b438b {
    	public static MetaTMSConversation Instance;
    	public MetaTMSConversation() {
    		FInstanceTypeHandle = typeof(TMSConversation).TypeHandle;
    	}
    	static MetaTMSConversation() {
    		Instance = new JallaRel.Sdac.TMSConversation.MetaTMSConversation();
    		RuntimeHelpers.RunClassConstructor(typeof(TMSConversation).TypeHandle);
    	}
    	public virtual object __n44d8890f883820620ec58307(TMSServiceBroker ServiceBroker, Guid Handle, bool IsInitiator, string FarService = "") {
    		return new TMSConversation(ServiceBroker, Handle, IsInitiator, FarService);
    	}
    } /* class MetaTMSConversation */
  } /* class TMSConversation */
} /* namespace JallaRel.Sdac */
