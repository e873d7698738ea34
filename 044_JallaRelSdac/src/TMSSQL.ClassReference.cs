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
  /// <para>The <c>TMSSQL</c> component is used to execute SQL statements. It is intended for executing queries not returning a result set or executing a query one time and then fetching</para>
  /// <para>all the retrieved data.</para>
  /// </summary>
  public partial class TMSSQL : JallaRel.Dac.TCustomDASQL {
  	public class MetaTMSSQL : TCustomDASQL.__n7ddd0d0dea864927315cdf14 {
  		public static MetaTMSSQL Instance;
  		public MetaTMSSQL() {
  			FInstanceTypeHandle = typeof(TMSSQL).TypeHandle;
  			FClassParent = TCustomDASQL.__n7ddd0d0dea864927315cdf14.__nb235c1e93c71e7796b98d39c;
  		}
  		static MetaTMSSQL() {
  			Instance = new JallaRel.Sdac.TMSSQL.MetaTMSSQL();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSSQL).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(Component Owner) {
  			return new TMSSQL(Owner);
  		}
  	} /* class MetaTMSSQL */
  } /* class TMSSQL */
} /* namespace JallaRel.Sdac */
