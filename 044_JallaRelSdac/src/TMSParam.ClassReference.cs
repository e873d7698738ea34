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
  /// <para><c>TMSParam</c> is used to create named parameter objects.</para>
  /// </summary>
  public partial class TMSParam : JallaRel.Dac.TDAParam {
  	public class MetaTMSParam : TDAParam.__n5363323309d744f15b4a9b00 {
  		public static MetaTMSParam Instance;
  		public MetaTMSParam() {
  			FInstanceTypeHandle = typeof(TMSParam).TypeHandle;
  			FClassParent = TDAParam.__n5363323309d744f15b4a9b00.__nb235c1e93c71e7796b98d39c;
  		}
  		static MetaTMSParam() {
  			Instance = new JallaRel.Sdac.TMSParam.MetaTMSParam();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSParam).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(TCollection Collection) {
  			return new TMSParam(Collection);
  		}
  		public virtual object __n44d8890f883820620ec58307(TParams AParams, TParamType AParamType) {
  			return new TMSParam(AParams, AParamType);
  		}
  	} /* class MetaTMSParam */
  } /* class TMSParam */
} /* namespace JallaRel.Sdac */
