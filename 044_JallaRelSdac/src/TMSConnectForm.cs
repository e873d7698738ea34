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
  /// <para><c>TMSConnectForm</c> implements Connect dialog.</para>
  /// </summary>
  public partial class TMSConnectForm : Borland.Vcl.TForm {
  	public class MetaTMSConnectForm : TForm.__n5b1e0a34e8ae09a62a0eb5a3 {
  		public static MetaTMSConnectForm Instance;
  		public MetaTMSConnectForm() {
  			FInstanceTypeHandle = typeof(TMSConnectForm).TypeHandle;
  			FClassParent = TForm.__n5b1e0a34e8ae09a62a0eb5a3.__nb235c1e93c71e7796b98d39c;
  		}
  		static MetaTMSConnectForm() {
  			Instance = new JallaRel.Sdac.TMSConnectForm.MetaTMSConnectForm();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSConnectForm).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(Component AOwner) {
  			return new TMSConnectForm(AOwner);
  		}
  		public override object __n031d950c2947446590b0e203(Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue(0)] int Dummy, TCustomForm.__n0be0df517a220723ab663310 AFormClass = default(TCustomForm.__n0be0df517a220723ab663310)) {
  			return new TMSConnectForm(AOwner);
  		}
  	} /* class MetaTMSConnectForm */
  } /* class TMSConnectForm */
} /* namespace JallaRel.Sdac */
