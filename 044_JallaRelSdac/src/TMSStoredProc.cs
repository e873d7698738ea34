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
  /// <para><c>TMSStoredProc</c> implements a dataset that retrieves results from a stored procedure.</para>
  /// </summary>
  public partial class TMSStoredProc : JallaRel.Sdac.TCustomMSStoredProc {
  	public class MetaTMSStoredProc : TCustomMSStoredProc.MetaTCustomMSStoredProc {
  		public static new MetaTMSStoredProc Instance;
  		public MetaTMSStoredProc() {
  			FInstanceTypeHandle = typeof(TMSStoredProc).TypeHandle;
  			FClassParent = TCustomMSStoredProc.MetaTCustomMSStoredProc.Instance;
  		}
  		static MetaTMSStoredProc() {
  			Instance = new JallaRel.Sdac.TMSStoredProc.MetaTMSStoredProc();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSStoredProc).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(Component Owner) {
  			return new TMSStoredProc(Owner);
  		}
  	} /* class MetaTMSStoredProc */
  } /* class TMSStoredProc */
} /* namespace JallaRel.Sdac */
