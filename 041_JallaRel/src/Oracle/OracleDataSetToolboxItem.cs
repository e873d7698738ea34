/*
 * Toolbox entry for placing an OracleDataSet in a designer, limited by the filter attribute to the
 * OracleDataSet type. The overrides give DataSetToolboxItem a provider name, a product name, a
 * registry path and a factory that returns a new OracleDataSet.
 */
namespace JallaRel.Oracle
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Data.Common;
	using System.Drawing;

	using JallaRel.Common;

	[Serializable]
	[ToolboxItem(typeof(OracleDataSetToolboxItem))]
	[ToolboxItemFilter("JallaRel.Oracle.OracleDataSet", ToolboxItemFilterType.Allow)]
	public class OracleDataSetToolboxItem : DataSetToolboxItem
	{
		public OracleDataSetToolboxItem() : base(typeof(OracleDataSet))
		{
		}

		/// <summary>
		/// The type argument is ignored: the base gets typeof(DataSet), and the display name and
		/// bitmap are set here.
		/// </summary>
		public OracleDataSetToolboxItem(Type type, Bitmap icon) : base(typeof(DataSet))
		{
			this.DisplayName = "OracleDataSet";
			this.Bitmap = icon;
		}

		/// <summary>
		/// Serialization constructor; state is restored by Deserialize from info rather than by a
		/// base constructor argument.
		/// </summary>
		private OracleDataSetToolboxItem(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) 
		{
			this.Deserialize(info, context);
		}

		protected override string ProviderName
		{
			get { return "Oracle"; }
		}

		protected override string ProductName
		{
			get { return "OraDirect .NET"; }
		}

		protected override string RegistryKeyPath
		{
			get { return @"Software\Devart\OraDirect"; }
		}

		protected override DataSet CreateDataSet()
		{
			return new OracleDataSet();
		}
	}
}
