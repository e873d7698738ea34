/*
 * Class-level object for TMSSQLMonitor: it builds monitors for an owner, hands out the monitor
 * kept in MSSQLMonitor.MSMonitor, and supplies parameter type names and a caption string.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Sdac;

namespace JallaRel.Sdac {
	///<summary>
	///<para>TMSSQLMonitor allows logging SQL statements executed during an application's runtime.</para>
	///</summary>
	public partial class TMSSQLMonitor : TCustomDASQLMonitor {
		public class MetaTMSSQLMonitor : TCustomDASQLMonitor.__n9dce901959942ea2cc607288 {
			public static MetaTMSSQLMonitor Instance;
			public MetaTMSSQLMonitor() {
				FInstanceTypeHandle = typeof(TMSSQLMonitor).TypeHandle;
				FClassParent = TCustomDASQLMonitor.__n9dce901959942ea2cc607288.__nb235c1e93c71e7796b98d39c;
			}
			/// <summary>
			/// Creates the single Instance, then makes sure TMSSQLMonitor's own static constructor
			/// has run.
			/// </summary>
			static MetaTMSSQLMonitor() {
				Instance = new JallaRel.Sdac.TMSSQLMonitor.MetaTMSSQLMonitor();
				RuntimeHelpers.RunClassConstructor(typeof(TMSSQLMonitor).TypeHandle);
			}
			/// <summary>
			/// Hands back the monitor held in MSSQLMonitor.MSMonitor instead of creating one.
			/// </summary>
			protected override TCustomDASQLMonitor GetMonitor() {
				return JallaRel.Sdac.Units.MSSQLMonitor.MSMonitor;
			}
			public override object __n44d8890f883820620ec58307(Component AOwner) {
				return new TMSSQLMonitor(AOwner);
			}
			/// <summary>
			/// Field type codes 50 and 51 get the fixed names XML and UDT. Any other type falls
			/// back to the base class's naming.
			/// </summary>
			public override string  GetParamDataType(TDAParam Param) {
			    string result;
			    if (Param.DataType == (TFieldType)50)
			      result = "XML";
			    else if (Param.DataType == (TFieldType)51)
			      result = "UDT";
			    else
			      result = base.GetParamDataType(Param);
			  return result;
			}

			public override string  GetCaption() {
			  return "MS SQL";
			}
		} /* class MetaTMSSQLMonitor */
	} /* class TMSSQLMonitor */
} /* namespace JallaRel.Sdac */
