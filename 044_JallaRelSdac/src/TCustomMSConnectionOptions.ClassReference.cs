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
  /// <para>The <c>TCustomMSConnectionOptions</c> class describes options of TCustomMSConnection</para>
  /// </summary>
  public partial class TCustomMSConnectionOptions : JallaRel.Dac.TDAConnectionOptions {
  	public class MetaTCustomMSConnectionOptions : TDAConnectionOptions.__n6542bb9e5762b84dec936632 {
  		public static MetaTCustomMSConnectionOptions Instance;
  		public MetaTCustomMSConnectionOptions() {
  			FInstanceTypeHandle = typeof(TCustomMSConnectionOptions).TypeHandle;
  			FClassParent = TDAConnectionOptions.__n6542bb9e5762b84dec936632.__nb235c1e93c71e7796b98d39c;
  		}
  		static MetaTCustomMSConnectionOptions() {
  			Instance = new JallaRel.Sdac.TCustomMSConnectionOptions.MetaTCustomMSConnectionOptions();
  			RuntimeHelpers.RunClassConstructor(typeof(TCustomMSConnectionOptions).TypeHandle);
  		}
  		public virtual object __n44d8890f883820620ec58307(TCustomMSConnection Owner) {
  			return new TCustomMSConnectionOptions(Owner);
  		}
  	} /* class MetaTCustomMSConnectionOptions */
  } /* class TCustomMSConnectionOptions */
} /* namespace JallaRel.Sdac */
