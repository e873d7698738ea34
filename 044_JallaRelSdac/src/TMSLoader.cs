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
  /// <para>Loads data into a table.</para>
  /// </summary>
  public partial class TMSLoader : JallaRel.Dac.TDALoader {
    public class MetaTMSLoader : TDALoader.__n5dbb8e863f3217926cb77ed6 {
    	public static MetaTMSLoader Instance;
    	public MetaTMSLoader() {
    		FInstanceTypeHandle = typeof(TMSLoader).TypeHandle;
    		FClassParent = TDALoader.__n5dbb8e863f3217926cb77ed6.__nb235c1e93c71e7796b98d39c;
    	}
    	static MetaTMSLoader() {
    		Instance = new JallaRel.Sdac.TMSLoader.MetaTMSLoader();
    		RuntimeHelpers.RunClassConstructor(typeof(TMSLoader).TypeHandle);
    	}
    	[return:TAliasType(typeof(JallaRel.Dac.TDAColumn.__n4cb6f185edfc411127b6b35a))]
    	protected override TDAColumn.ColumnClassKind DAColumnClass() {
    		TDAColumn.__n4cb6f185edfc411127b6b35a result = TMSColumn.MetaTMSColumn.Instance;
    		return result;
    	}
    	public override object __n44d8890f883820620ec58307(Component Owner) {
    		return new TMSLoader(Owner);
    	}
    } /* class MetaTMSLoader */
  } /* class TMSLoader */
} /* namespace JallaRel.Sdac */
