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
  /// <para><c>TMSDataSource</c> is a component that enables you to link dataset components to data-aware controls.</para>
  /// </summary>
  public partial class TMSDataSource : JallaRel.Dac.TCRDataSource {
  	public class MetaTMSDataSource : TCRDataSource.__n7bc49f11b196065db38b22c7 {
  		public static MetaTMSDataSource Instance;
  		public MetaTMSDataSource() {
  			FInstanceTypeHandle = typeof(TMSDataSource).TypeHandle;
  			FClassParent = TCRDataSource.__n7bc49f11b196065db38b22c7.__nb235c1e93c71e7796b98d39c;
  		}
  		static MetaTMSDataSource() {
  			Instance = new JallaRel.Sdac.TMSDataSource.MetaTMSDataSource();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSDataSource).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(Component Owner) {
  			return new TMSDataSource(Owner);
  		}
  	} /* class MetaTMSDataSource */
  } /* class TMSDataSource */
} /* namespace JallaRel.Sdac */
