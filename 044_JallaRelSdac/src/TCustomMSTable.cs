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
  /// <para>This class is a base class for <c>TMSTable</c>, describes common properties of these class.</para>
  /// </summary>
  public partial class TCustomMSTable : JallaRel.Sdac.TCustomMSDataSet {
    public class MetaTCustomMSTable : TCustomMSDataSet.MetaTCustomMSDataSet {
    	public static new MetaTCustomMSTable Instance;
    	public MetaTCustomMSTable() {
    		FInstanceTypeHandle = typeof(TCustomMSTable).TypeHandle;
    		FClassParent = TCustomMSDataSet.MetaTCustomMSDataSet.Instance;
    	}
    	static MetaTCustomMSTable() {
    		Instance = new JallaRel.Sdac.TCustomMSTable.MetaTCustomMSTable();
    		RuntimeHelpers.RunClassConstructor(typeof(TCustomMSTable).TypeHandle);
    	}
    	public override object __n44d8890f883820620ec58307(Component Owner) {
    		return new TCustomMSTable(Owner);
    	}
    } /* class MetaTCustomMSTable */
  } /* class TCustomMSTable */
} /* namespace JallaRel.Sdac */
