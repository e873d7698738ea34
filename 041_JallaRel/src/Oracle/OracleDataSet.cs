/*
 * Specializes DbDataSet for Oracle. New tables are made as OracleDataTable through
 * CreateDataTable. Connection re-exposes the inherited connection as an OracleConnection. Tables
 * and Relations only forward to the base collections while carrying design-time editor attributes.
 * ShouldSerializeConnection lets the designer skip persisting an unset connection.
 */
namespace JallaRel.Oracle
{
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Data.Common;
	using System.Data;
	using System.Drawing.Design;
	using System.Runtime.Serialization;

	using JallaRel.Common;

	/// <summary>
	/// Represents a strongly typed in-memory cache of data.
	/// <seealso cref="DataSet"/>
	/// </summary>
	[DesignTimeVisible(true)]
	[ToolboxItem(typeof(OracleDataSetToolboxItem))]
	[Designer("JallaRel.Oracle.Design.OracleDataSetDesigner, JallaRel.Oracle.Design")]
	[DesignerSerializer("JallaRel.Oracle.Design.OracleDataSetSerializer, JallaRel.Oracle.Design","System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public class OracleDataSet : DbDataSet
	{
		/// <summary>
		/// Flag that forces Connection to be serialized even while it is null.
		/// </summary>
		bool shouldSerializeConnection;

		/// <summary>
		/// Initializes a new instance of the <c>OracleDataSet</c> class.
		/// </summary>
		public OracleDataSet() : base()
		{
		}

		/// <summary>
		/// Serialization constructor; all work is done by the DbDataSet constructor with the same
		/// arguments.
		/// </summary>
		public OracleDataSet(SerializationInfo info,StreamingContext context,bool ConstructSchema) : base(info, context, ConstructSchema)
		{
		}

		#region Properties
		/// <summary>
		/// Found by name through reflection during designer serialization. It returns flag OR
		/// non-null connection, so only flag false with no connection yields false.
		/// </summary>
		private bool ShouldSerializeConnection()
		{
			return shouldSerializeConnection || (Connection != null);
		}

		/// <summary>
		/// Factory the base class calls, making every table it creates an OracleDataTable.
		/// </summary>
		public override DbDataTable CreateDataTable()
		{
			return new OracleDataTable();
		}

		/// <summary>
		/// Gets or sets an <see cref="OracleConnection"/> to underlaying commands which has no
		/// specified connection.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Behavior")]
		[Editor("JallaRel.Oracle.Design.OracleConnectionEditor, JallaRel.Oracle.Design", typeof(UITypeEditor))]
		[TypeConverter("JallaRel.Common.Design.ParentTypeConverter, JallaRel.Data.Design")]
		[MergableProperty(false)]
		[JallaRel.Common.Description("DbDataSet_Connection")]
		public new OracleConnection Connection {
			// Casting null yields null; a non-Oracle connection in the base property makes this
			// getter throw.
			get { return (OracleConnection)base.Connection; }
			// No conversion on set: the base property holds the value for both views.
			set { base.Connection = value; }
		}

		[Editor("JallaRel.Common.Design.DbDataSetTablesEditor, JallaRel.Oracle.Design", typeof(UITypeEditor))]
		[MergableProperty(false)]
		public new DataTableCollection Tables {
			get { return base.Tables; }
		}

		[Editor("JallaRel.Common.Design.DbDataSetTablesEditor, JallaRel.Oracle.Design", typeof(UITypeEditor))]
		[MergableProperty(false)]
		public new DataRelationCollection Relations {
			// Returns the inherited relations; redeclared only to carry the designer editor
			// attributes.
			get { return base.Relations; }
		}
		#endregion
	}
}
