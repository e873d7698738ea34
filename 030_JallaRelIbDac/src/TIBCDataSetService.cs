using System.ComponentModel;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
	/// <summary>The IBC dataset's service: makes the IBC SQL generator and updater. 003 keeps the update state
	/// (update query, updating table, identity field) in the service and its updater; the dataset bodies name it
	/// on the dataset, which reads it here.</summary>
	public class TIBCDataSetService : TDADataSetService
	{
		public TIBCDataSetService(TMemDataSet AOwner) : base(AOwner) { SetDataSetUpdater(new TIBCDataSetUpdater(this)); }
		protected override void CreateSQLGenerator() => SetSQLGenerator(new TIBCSQLGenerator(this));
		internal void DoSetSQLGenerator(TDASQLGenerator Value) => SetSQLGenerator(Value);
		internal int UpdatingTableInfoIdx { get => FUpdatingTableInfoIdx; set => FUpdatingTableInfoIdx = value; }
		internal TField IdentityFieldValue { get => FIdentityField; set => FIdentityField = value; }
		internal Component UpdateQuery => (FUpdater as TIBCDataSetUpdater)?.UpdateQuery;
	}

	public class TIBCDataSetUpdater : TDADataSetUpdater
	{
		public TIBCDataSetUpdater(TDataSetService AOwner) : base(AOwner) { }
		internal Component UpdateQuery => FUpdateQuery;
	}

	public partial class TIBCSQLGenerator
	{
		public TIBCSQLGenerator(TDADataSetService Owner) : base(Owner) { }
	}

	public partial class TCustomIBCDataSet
	{
		TIBCDataSetService IBService => FDataSetService as TIBCDataSetService;
		protected override TDataSetService CreateDataSetService() => new TIBCDataSetService(this);
		internal Component FUpdateQuery => IBService?.UpdateQuery;
		internal int FUpdatingTableInfoIdx { get => IBService?.UpdatingTableInfoIdx ?? -1; set => IBService.UpdatingTableInfoIdx = value; }
		internal TField FIdentityField { get => IBService?.IdentityFieldValue; set => IBService.IdentityFieldValue = value; }
		/// <summary>Key and data fields found for the update table: [0] as asked, [1] with all key fields.</summary>
		internal TKeyAndDataFields[] FCachedKeyAndDataFields = new TKeyAndDataFields[2];
		internal void SetSQLGenerator(TDASQLGenerator Value) => IBService.DoSetSQLGenerator(Value);
	}
}
