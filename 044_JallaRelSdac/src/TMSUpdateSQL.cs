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
  /// <para><c>TMSUpdateSQL</c> is intended for customizing <c>TMSQuery</c> and <c>TMSTable</c> update operations.</para>
  /// </summary>
  public partial class TMSUpdateSQL : JallaRel.Dac.TCustomDAUpdateSQL {
  	public class MetaTMSUpdateSQL : TCustomDAUpdateSQL.__n40458232951bd96dfba3c046 {
  		public static MetaTMSUpdateSQL Instance;
  		public MetaTMSUpdateSQL() {
  			FInstanceTypeHandle = typeof(TMSUpdateSQL).TypeHandle;
  			FClassParent = TCustomDAUpdateSQL.__n40458232951bd96dfba3c046.__nb235c1e93c71e7796b98d39c;
  		}
  		static MetaTMSUpdateSQL() {
  			Instance = new JallaRel.Sdac.TMSUpdateSQL.MetaTMSUpdateSQL();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSUpdateSQL).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(Component Owner) {
  			return new TMSUpdateSQL(Owner);
  		}
  	} /* class MetaTMSUpdateSQL */
  } /* class TMSUpdateSQL */
} /* namespace JallaRel.Sdac */
