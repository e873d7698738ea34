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
  /// <para>The <c>TMSQuery</c> component is used to execute queries not returning a result set, or to execute a query one time and then fetch all the retrieved data. <c>TMSQuery</c> components can also be used to perform data definition operations.</para>
  /// </summary>
  public partial class TMSQuery : JallaRel.Sdac.TCustomMSDataSet {
  	public class MetaTMSQuery : TCustomMSDataSet.MetaTCustomMSDataSet {
  		public static new MetaTMSQuery Instance;
  		public MetaTMSQuery() {
  			FInstanceTypeHandle = typeof(TMSQuery).TypeHandle;
  			FClassParent = TCustomMSDataSet.MetaTCustomMSDataSet.Instance;
  		}
  		static MetaTMSQuery() {
  			Instance = new JallaRel.Sdac.TMSQuery.MetaTMSQuery();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSQuery).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(Component Owner) {
  			return new TMSQuery(Owner);
  		}
  	} /* class MetaTMSQuery */
  } /* class TMSQuery */
} /* namespace JallaRel.Sdac */
