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
  /// <para>The <c>TMSConnectionOptions</c> class describes options of TMSConnection</para>
  /// </summary>
  public partial class TMSConnectionOptions : JallaRel.Sdac.TCustomMSConnectionOptions {
  	public class MetaTMSConnectionOptions : TCustomMSConnectionOptions.MetaTCustomMSConnectionOptions {
  		public static new MetaTMSConnectionOptions Instance;
  		public MetaTMSConnectionOptions() {
  			FInstanceTypeHandle = typeof(TMSConnectionOptions).TypeHandle;
  			FClassParent = TCustomMSConnectionOptions.MetaTCustomMSConnectionOptions.Instance;
  		}
  		static MetaTMSConnectionOptions() {
  			Instance = new JallaRel.Sdac.TMSConnectionOptions.MetaTMSConnectionOptions();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSConnectionOptions).TypeHandle);
  		}
  		public virtual object __n44d8890f883820620ec58307(TMSConnection Owner) {
  			return new TMSConnectionOptions(Owner);
  		}
  	} /* class MetaTMSConnectionOptions */
  } /* class TMSConnectionOptions */
} /* namespace JallaRel.Sdac */
