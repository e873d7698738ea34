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
  /// <para>The <c>TMSDataSetOptions</c> class describes dataset options of TCustomMSDataSet.</para>
  /// </summary>
  public partial class TMSDataSetOptions : JallaRel.Dac.TDADataSetOptions {
  	public class MetaTMSDataSetOptions : TDADataSetOptions.__n89efcca105ee98282c5ff515 {
  		public static MetaTMSDataSetOptions Instance;
  		public MetaTMSDataSetOptions() {
  			FInstanceTypeHandle = typeof(TMSDataSetOptions).TypeHandle;
  			FClassParent = TDADataSetOptions.__n89efcca105ee98282c5ff515.__nb235c1e93c71e7796b98d39c;
  		}
  		static MetaTMSDataSetOptions() {
  			Instance = new JallaRel.Sdac.TMSDataSetOptions.MetaTMSDataSetOptions();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSDataSetOptions).TypeHandle);
  		}
  		public virtual object __n44d8890f883820620ec58307(TCustomDADataSet Owner) {
  			return new TMSDataSetOptions(Owner);
  		}
  	} /* class MetaTMSDataSetOptions */
  } /* class TMSDataSetOptions */
} /* namespace JallaRel.Sdac */
