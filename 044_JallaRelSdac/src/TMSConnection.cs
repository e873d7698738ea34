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
  /// </summary>
  public partial class TMSConnection : JallaRel.Sdac.TCustomMSConnection {
  	public class MetaTMSConnection : TCustomMSConnection.MetaTCustomMSConnection {
  		public static new MetaTMSConnection Instance;
  		public MetaTMSConnection() {
  			FInstanceTypeHandle = typeof(TMSConnection).TypeHandle;
  			FClassParent = TCustomMSConnection.MetaTCustomMSConnection.Instance;
  		}
  		static MetaTMSConnection() {
  			Instance = new JallaRel.Sdac.TMSConnection.MetaTMSConnection();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSConnection).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(Component Owner) {
  			return new TMSConnection(Owner);
  		}
  	} /* class MetaTMSConnection */
  } /* class TMSConnection */
} /* namespace JallaRel.Sdac */
