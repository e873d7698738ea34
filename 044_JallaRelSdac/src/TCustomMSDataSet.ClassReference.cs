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
  /// <summary>
  /// <para>This class is the ancestor for the high-level datasets (e.g. TMSQuery).</para>
  /// </summary>
  public partial class TCustomMSDataSet : JallaRel.Dac.TCustomDADataSet {
  	public class MetaTCustomMSDataSet : TCustomDADataSet.__n4af6c788baceba2201b1ceba {
  		public static MetaTCustomMSDataSet Instance;
  		public MetaTCustomMSDataSet() {
  			FInstanceTypeHandle = typeof(TCustomMSDataSet).TypeHandle;
  			FClassParent = TCustomDADataSet.__n4af6c788baceba2201b1ceba.__nb235c1e93c71e7796b98d39c;
  		}
  		static MetaTCustomMSDataSet() {
  			Instance = new JallaRel.Sdac.TCustomMSDataSet.MetaTCustomMSDataSet();
  			RuntimeHelpers.RunClassConstructor(typeof(TCustomMSDataSet).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(Component Owner) {
  			return new TCustomMSDataSet(Owner);
  		}
  	} /* class MetaTCustomMSDataSet */
  } /* class TCustomMSDataSet */
} /* namespace JallaRel.Sdac */
