using System;
using System.ComponentModel;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Dac.Units;

namespace JallaRel.MyDac
{
	// The MySQL data set on 003's TCustomDADataSet, written from its callers (the connection's name lists, the
	// monitor, TMyAccessUtils, the SQL generator): it keeps typed references to the MySQL record set and command.
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public partial class TCustomMyDataSet : TCustomDADataSet
	{
		protected internal new TMySQLRecordset FIRecordSet;
		protected internal new TMySQLCommand FICommand;

		public TCustomMyDataSet(Component Owner) : base(Owner) { CreateAutoRefreshTimer(); }

		/// <summary>The data set reads through a MySQL record set (and its command), made with the data set.</summary>
		protected override void CreateIRecordSet()
		{
			base.CreateIRecordSet();
			if (FIRecordSet == null)
				SetIRecordSet(new TMySQLRecordset());
		}

		protected override void SetIRecordSet(TData Value)
		{
			base.SetIRecordSet(Value);
			FIRecordSet = Value as TMySQLRecordset;
			FICommand = FIRecordSet?.GetCommand() as TMySQLCommand;
		}

		/// <summary>The name a field goes by in generated SQL: its table-qualified, quoted name on a refresh.</summary>
		internal string GetActualFieldName(TCRFieldDesc FldDesc, bool IsRefresh)
		{
			string Name = FldDesc.ActualName;
			if (IsRefresh && FldDesc.TableInfo != null)
				return FldDesc.TableInfo.TableName + "." + QuoteName(Name);
			return QuoteName(Name);
		}

		internal new string QuoteName(string AName) => base.QuoteName(AName);

		/// <summary>Refreshes the open data set every Options.AutoRefreshInterval seconds while Options.AutoRefresh is on.</summary>
		internal Borland.Vcl.TTimer FAutoRefreshTimer;
		/// <summary>The query that reads for the data set (index lists).</summary>
		internal Component FUpdateQuery;

		public new TCustomMyConnection Connection { get => base.Connection as TCustomMyConnection; set => base.Connection = value; }
		public new TMyDataSetOptions Options => base.Options as TMyDataSetOptions;

		protected override TDADataSetOptions CreateOptions() => new TMyDataSetOptions(this);

		protected override void CheckUpdateQuery(TStatementType StatementType)
		{
			if (FUpdateQuery == null)
				FUpdateQuery = new TMyQuery(null);
			(FUpdateQuery as TCustomMyDataSet).Connection = Connection;
		}

		/// <summary>Adds a condition to the WHERE clause of the data set's SQL.</summary>
		public void AddWhere(string Condition) => SQL.Text = DBAccess._AddWhere(SQL.Text, Condition, TMyParser.bq.kw, false);

		void CreateAutoRefreshTimer()
		{
			FAutoRefreshTimer = new Borland.Vcl.TTimer(this) { Enabled = false };
			FAutoRefreshTimer.OnTimer = Sender => { if (Active) Refresh(); };
		}
	}

	// A disposal guard the DAC data set lacks (the table and the server control use it).
	public partial class TCustomMyDataSet { protected internal bool Disposed_; }

	public partial class TCustomMyDataSet
	{
		public class MetaClass : TCustomDADataSet.__n4af6c788baceba2201b1ceba
		{
			public static readonly MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(TCustomMyDataSet).TypeHandle; FClassParent = TCustomDADataSet.__n4af6c788baceba2201b1ceba.__nb235c1e93c71e7796b98d39c; }
			public override object __n44d8890f883820620ec58307(Component Owner) => new TCustomMyDataSet(Owner);
		}
	}

	/// <summary>The data set that runs the SQL its user gives.</summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public partial class TMyQuery : TCustomMyDataSet
	{
		public TMyQuery(Component Owner) : base(Owner) { }
	}
}
