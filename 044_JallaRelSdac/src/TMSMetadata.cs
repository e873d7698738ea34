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
  /// <para><c>TMSMetadata</c> is used to gain information on tables in the database.</para>
  /// </summary>
  public partial class TMSMetadata : JallaRel.Sdac.TCustomMSDataSet {
  	public class MetaTMSMetadata : TCustomMSDataSet.MetaTCustomMSDataSet {
  		public static new MetaTMSMetadata Instance;
  		public MetaTMSMetadata() {
  			FInstanceTypeHandle = typeof(TMSMetadata).TypeHandle;
  			FClassParent = TCustomMSDataSet.MetaTCustomMSDataSet.Instance;
  		}
  		static MetaTMSMetadata() {
  			Instance = new JallaRel.Sdac.TMSMetadata.MetaTMSMetadata();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSMetadata).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(Component Owner) {
  			return new TMSMetadata(Owner);
  		}
  	} /* class MetaTMSMetadata */
  } /* class TMSMetadata */
} /* namespace JallaRel.Sdac */
