/*
 * Supplies a design-time toolbox entry for OracleDataSet: it gives DataSetToolboxItem the provider
 * prefix, provider name and registry key strings, and creates a new OracleDataSet whenever the
 * base asks for one.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using JallaRel.Common;
using System.Data;
using System.Runtime.Serialization;
using System.Drawing;
using System.ComponentModel.Design.Serialization;

namespace JallaRel.Oracle
{
	[ToolboxItemFilter("JallaRel.Oracle.OracleDataSet", ToolboxItemFilterType.Allow)]
	[ToolboxItem(typeof(OracleDataSetToolboxItem))]
	[Serializable()]
	public class OracleDataSetToolboxItem : DataSetToolboxItem
	{
		public OracleDataSetToolboxItem() : base(typeof(OracleDataSet)) {}
		/// <summary>
		/// This constructor is used by serialization, so its state is restored through Deserialize
		/// rather than through a base constructor.
		/// </summary>
		private OracleDataSetToolboxItem(SerializationInfo info, StreamingContext context) {
			Deserialize(info, context);
		}

		/// <summary>
		/// The type argument is not read here. The base receives typeof(DataSet), and the display
		/// name and bitmap are set directly.
		/// </summary>
		public OracleDataSetToolboxItem(Type type, System.Drawing.Bitmap bitmap)
            : base(typeof(DataSet)) {
			DisplayName = "OracleDataSet";
			Bitmap = bitmap;
		}

		protected override string ProviderPrefix { get { return "Oracle"; } }
		protected override string ProviderName { get { return "OraDirect .NET"; } }
		protected override string ProviderRegKey { get { return @"Software\JallaRel\OraDirect"; } }

		protected override DataSet CreateDataSet() {
			return new OracleDataSet();
		}
	}
}
