/*
 * Provides the design-time toolbox entry that puts a PostgreSQL typed data set on a designer
 * surface. The base class does the work and calls the overrides here for the assembly part name,
 * the framework name, a settings key and the data set instance to create.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;

namespace JallaRel.PostgreSql
{
	[ToolboxItemFilter("JallaRel.PostgreSql.PgSqlDataSet", ToolboxItemFilterType.Allow)]
	[ToolboxItem(typeof(PgSqlDataSetToolboxItem))]
	[Serializable()]
	internal class PgSqlDataSetToolboxItem : JallaRel.Common.DataSetToolboxItem
	{
		public PgSqlDataSetToolboxItem()
			: base(typeof(PgSqlDataSet))
		{
		}

		/// <summary>
		/// This serialization constructor passes no type to the base and restores all state through
		/// Deserialize, as deserializing a [Serializable] toolbox item requires.
		/// </summary>
		private PgSqlDataSetToolboxItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			this.Deserialize(info, context);
		}

		/// <summary>
		/// Sets the display name and bitmap explicitly rather than leaving them to the base
		/// constructor.
		/// </summary>
		public PgSqlDataSetToolboxItem(Type dataSetType, Bitmap bitmap)
			: base(typeof(DataSet))
		{
			this.DisplayName = "PgSqlDataSet";
			this.Bitmap = bitmap;
		}

		protected override string GetAssemblyPartialName()
		{
			return "PgSql";
		}

		protected override string GetFrameworkName()
		{
			return "PostgreSQLDirect .NET";
		}

		protected override string GetKeyName()
		{
			return @"Software\Devart\PostgreSQLDirect";
		}

		/// <summary>
		/// Returns a new, empty PgSqlDataSet on each call.
		/// </summary>
		protected override DataSet CreateDataSet()
		{
			return new PgSqlDataSet();
		}
	}
}
