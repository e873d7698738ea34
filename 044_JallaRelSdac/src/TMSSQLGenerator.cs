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
  /// <para>Instances of <c>TMSSQLGenerator</c> class are created automatically by <see cref="JallaRel.Dac.TCustomDADataSet">TCustomDADataSet</see> when SQL generation required.</para>
  /// </summary>
  public partial class TMSSQLGenerator : JallaRel.Dac.TDASQLGenerator {
    public class MetaTMSSQLGenerator : TDASQLGenerator.__ne5a5b877914b313367575425 {
    	public static MetaTMSSQLGenerator Instance;
    	public MetaTMSSQLGenerator() {
    		FInstanceTypeHandle = typeof(TMSSQLGenerator).TypeHandle;
    		FClassParent = TDASQLGenerator.__ne5a5b877914b313367575425.__nb235c1e93c71e7796b98d39c;
    	}
    	static MetaTMSSQLGenerator() {
    		Instance = new JallaRel.Sdac.TMSSQLGenerator.MetaTMSSQLGenerator();
    		RuntimeHelpers.RunClassConstructor(typeof(TMSSQLGenerator).TypeHandle);
    	}
    	public virtual object __n44d8890f883820620ec58307(TCustomDADataSet Owner) {
    		return new TMSSQLGenerator(Owner);
    	}
    } /* class MetaTMSSQLGenerator */
  } /* class TMSSQLGenerator */
} /* namespace JallaRel.Sdac */
