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
  /// <para><c>TMSColumn</c> refers to certain aspects of a column in a table the loader will load.</para>
  /// </summary>
  public partial class TMSColumn : JallaRel.Dac.TDAColumn {
  	public class MetaTMSColumn : TDAColumn.__n4cb6f185edfc411127b6b35a {
  		public static MetaTMSColumn Instance;
  		public MetaTMSColumn() {
  			FInstanceTypeHandle = typeof(TMSColumn).TypeHandle;
  			FClassParent = TDAColumn.__n4cb6f185edfc411127b6b35a.__nb235c1e93c71e7796b98d39c;
  		}
  		static MetaTMSColumn() {
  			Instance = new JallaRel.Sdac.TMSColumn.MetaTMSColumn();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSColumn).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(TCollection Collection) {
  			return new TMSColumn(Collection);
  		}
  	} /* class MetaTMSColumn */
  } /* class TMSColumn */
} /* namespace JallaRel.Sdac */
