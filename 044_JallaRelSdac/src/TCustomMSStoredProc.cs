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
  /// <para>This class is a base class for <see cref="TMSStoredProc">TMSStoredProc</see>, describes common properties for these classes.</para>
  /// </summary>
  public partial class TCustomMSStoredProc : TCustomMSDataSet {
  	public class MetaTCustomMSStoredProc : TCustomMSDataSet.MetaTCustomMSDataSet {
  		public static new MetaTCustomMSStoredProc Instance;
  		public MetaTCustomMSStoredProc() {
  			FInstanceTypeHandle = typeof(TCustomMSStoredProc).TypeHandle;
  			FClassParent = TCustomMSDataSet.MetaTCustomMSDataSet.Instance;
  		}
  		static MetaTCustomMSStoredProc() {
  			Instance = new JallaRel.Sdac.TCustomMSStoredProc.MetaTCustomMSStoredProc();
  			RuntimeHelpers.RunClassConstructor(typeof(TCustomMSStoredProc).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(Component Owner) {
  			return new TCustomMSStoredProc(Owner);
  		}
  	} /* class MetaTCustomMSStoredProc */
  } /* class TCustomMSStoredProc */
} /* namespace JallaRel.Sdac */
