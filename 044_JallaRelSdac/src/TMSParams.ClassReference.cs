using System;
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
  /// <para><c>TMSParams</c> is used to create a list of parameters, each parameter represented by the <see cref="TMSParam"/> object.</para>
  /// </summary>
  public partial class TMSParams : JallaRel.Dac.TDAParams {
  	public class MetaTMSParams : TDAParams.__ne681e58aa32081eebc93c648 {
  		public static MetaTMSParams Instance;
  		public MetaTMSParams() {
  			FInstanceTypeHandle = typeof(TMSParams).TypeHandle;
  			FClassParent = TDAParams.__ne681e58aa32081eebc93c648.__nb235c1e93c71e7796b98d39c;
  		}
  		static MetaTMSParams() {
  			Instance = new JallaRel.Sdac.TMSParams.MetaTMSParams();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSParams).TypeHandle);
  		}
  		public virtual object __n44d8890f883820620ec58307(MarshalByRefObject Owner) {
  			return new TMSParams(Owner);
  		}
  	} /* class MetaTMSParams */
  } /* class TMSParams */
} /* namespace JallaRel.Sdac */
