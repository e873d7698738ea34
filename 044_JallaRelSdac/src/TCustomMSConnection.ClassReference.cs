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
  /// <para>This class provides the connection to database and is common for most of the database access components.</para>
  /// <para>Use <c>TCustomMSConnection</c> if you need to implement connection logic for your own class.</para>
  /// </summary>
  public partial class TCustomMSConnection : JallaRel.Dac.TCustomDAConnection {
  	public class MetaTCustomMSConnection : TCustomDAConnection.__nca2a4b6048112cb43c0bcb91 {
  		public static MetaTCustomMSConnection Instance;
  		public MetaTCustomMSConnection() {
  			FInstanceTypeHandle = typeof(TCustomMSConnection).TypeHandle;
  			FClassParent = TCustomDAConnection.__nca2a4b6048112cb43c0bcb91.__nb235c1e93c71e7796b98d39c;
  		}
  		static MetaTCustomMSConnection() {
  			Instance = new JallaRel.Sdac.TCustomMSConnection.MetaTCustomMSConnection();
  			RuntimeHelpers.RunClassConstructor(typeof(TCustomMSConnection).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(Component Owner) {
  			return new TCustomMSConnection(Owner);
  		}
  	} /* class MetaTCustomMSConnection */
  } /* class TCustomMSConnection */
} /* namespace JallaRel.Sdac */
