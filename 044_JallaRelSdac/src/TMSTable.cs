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
  /// <para>The TMSTable class describes the <see cref="TCustomDADataSet.TableName">TableName</see> property in addition to the methods and properties inherited from the <see cref="TCustomMSDataSet">TCustomMSDataSet</see> and <see cref="TCustomMSTable">TCustomMSTable</see> classes.</para>
  /// </summary>
  public partial class TMSTable : JallaRel.Sdac.TCustomMSTable {
  	public class MetaTMSTable : TCustomMSTable.MetaTCustomMSTable {
  		public static new MetaTMSTable Instance;
  		public MetaTMSTable() {
  			FInstanceTypeHandle = typeof(TMSTable).TypeHandle;
  			FClassParent = TCustomMSTable.MetaTCustomMSTable.Instance;
  		}
  		static MetaTMSTable() {
  			Instance = new JallaRel.Sdac.TMSTable.MetaTMSTable();
  			RuntimeHelpers.RunClassConstructor(typeof(TMSTable).TypeHandle);
  		}
  		public override object __n44d8890f883820620ec58307(Component Owner) {
  			return new TMSTable(Owner);
  		}
  	} /* class MetaTMSTable */
  } /* class TMSTable */
} /* namespace JallaRel.Sdac */
