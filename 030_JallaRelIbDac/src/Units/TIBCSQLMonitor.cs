using System.ComponentModel;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.IbDac.Units
{
	/// <summary>
	/// The SQL monitor of the InterBase connections: the first one made becomes the unit's monitor (IBCSQLMonitor.IBCMonitor),
	/// which the class reference hands to the connections' trace calls; parameter types are named by the InterBase names.
	/// </summary>
	[TUnitName("JallaRel.IbDac.IBCSQLMonitor")]
	public partial class TIBCSQLMonitor : TCustomDASQLMonitor
	{
		public class MetaTIBCSQLMonitor : TCustomDASQLMonitorClass
		{
			public static MetaTIBCSQLMonitor Instance = new MetaTIBCSQLMonitor();
			public MetaTIBCSQLMonitor() : base(typeof(TIBCSQLMonitor))
			{
				FClassParent = TCustomDASQLMonitor.__n9dce901959942ea2cc607288.__nb235c1e93c71e7796b98d39c;
			}
			protected override TCustomDASQLMonitor GetMonitor() => IBCSQLMonitor.IBCMonitor;
			public override string GetParamDataType(TDAParam Param)
			{
				int t = (int)Param.DataType;
				return t < IBCSQLMonitor.FieldTypeNames.Length && IBCSQLMonitor.FieldTypeNames[t] != "" ? IBCSQLMonitor.FieldTypeNames[t] : base.GetParamDataType(Param);
			}
		}

		public static void TRStart(Meta Self, Component Component, ref uint MessageID, bool BeforeEvent) => Self?.TRStart(Component, ref MessageID, BeforeEvent);
		public static void TRCommit(Meta Self, Component Component, ref uint MessageID, bool BeforeEvent) => Self?.TRCommit(Component, ref MessageID, BeforeEvent);
		public static void TRRollback(Meta Self, Component Component, ref uint MessageID, bool BeforeEvent) => Self?.TRRollback(Component, ref MessageID, BeforeEvent);

		public TIBCSQLMonitor(Component AOwner) : base(AOwner)
		{
			if (IBCSQLMonitor.IBCMonitor == null)
				IBCSQLMonitor.IBCMonitor = this;
		}

		public override void Dispose()
		{
			if (object.Equals(IBCSQLMonitor.IBCMonitor, this))
				IBCSQLMonitor.IBCMonitor = null;
			base.Dispose();
		}
	}
}
