/*
 * Provides the Oracle version of the new-object dialog. It fills the base form's type list
 * according to what the server supports, suggests a default name for each type that no existing
 * object in the schema uses yet, and checks names against sys.all_objects. The static CreateObject
 * shows the dialog modally. On OK, the instance CreateNewObject reads the selected schema and
 * type, finds or creates the OracleSchema, and passes both to the static CreateNewObject, which
 * calls the matching factory and opens the new object as a document.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using JallaRel.Oracle;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Oracle
{
	internal class NewOracleObjectForm : NewObjectForm
	{
		#region Construction

		/// <summary>
		/// Nothing happens on Cancel. A failure while building or showing the dialog is reported
		/// with the form as owner. A failure while creating the object, which runs after the dialog
		/// has closed, is reported with no owner.
		/// </summary>
		public static void CreateObject(IDataConnectionSupport connectionSupport, string type, string database)
		{
			NewOracleObjectForm form = null;
			try
			{
				form = new NewOracleObjectForm(connectionSupport, type, database);
				if (form.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
				{
					try
					{
						form.CreateNewObject();
					}
					catch (Exception e)
					{
						ServiceManager.Messages.ShowError(null, e);
					}
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(form, ex);
			} 
		}
		
		public NewOracleObjectForm(IDataConnectionSupport connectionSupport, string type, string database): 
			base(connectionSupport, type, database)
		{
			InitializeComponent();

			HelpKeyword = HelpKeywords.NewObject;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Name = "NewOracleObjectForm";
			this.ResumeLayout(false);
		}

		#endregion Construction
		
		#region Overriden

		/// <summary>
		/// The base method runs first so that the disabling below overrides whatever it set: a
		/// materialized view log gets no editable name.
		/// </summary>
		protected override void UpdateControlsState()
		{
			base.UpdateControlsState();

			if (lvObjectType.SelectedItems.Count > 0 && lvObjectType.SelectedItems [0].Text == GlossaryRes.MaterializedViewLog)
				edName.Enabled = false;
		}
		
		/// <summary>
		/// Fills three parallel lists, where entry i of each describes the same type.
		/// LoadDefaultNames reads defaultPrefixes[i] for each position of objectTypes, so any new
		/// type must be added to all three at the same point. With no optional capability the list
		/// has ten entries: Table, View, Package, Procedure, Function, Trigger, Sequence, Synonym,
		/// Cluster and DbLink.
		/// </summary>
		protected override void InitObjectTypes()
		{
			ArrayList types = new ArrayList();
			ArrayList imageIndexes = new ArrayList();
			ArrayList prefixes = new ArrayList();

			types.Add(GlossaryRes.Table);
			imageIndexes.Add(2);
			prefixes.Add("TABLE");

			if (connectionSupport.IsSupported("SupportsObjects"))
			{
				types.Add(GlossaryRes.ObjectTable);
				imageIndexes.Add(24);
				// Several entries share a prefix: all three table kinds use TABLE, and all three
				// user types use USER_TYPE.
				prefixes.Add("TABLE");
			}
			if (connectionSupport.IsSupported("SupportsXmlSchemas"))
			{
				types.Add(GlossaryRes.XmlTable);
				imageIndexes.Add(25);
				prefixes.Add("TABLE");
			}
			types.AddRange(new string[] { GlossaryRes.View, GlossaryRes.Package, GlossaryRes.Procedure, GlossaryRes.Function, GlossaryRes.Trigger });
			imageIndexes.AddRange(new int[] {3, 22, 10, 11, 9});
			prefixes.AddRange(new string[] { "VIEW", "PACKAGE", "PROCEDURE", "FUNCTION", "TRIGGER" });

			if (connectionSupport.IsSupported("SupportsObjects"))
			{
				types.AddRange(new string[] { GlossaryRes.ArrayType, GlossaryRes.TableType, GlossaryRes.ObjectType});
				imageIndexes.AddRange(new int[] { 16, 16, 16});
				prefixes.AddRange(new string[] {"USER_TYPE", "USER_TYPE", "USER_TYPE"});
			}
			
			types.Add(GlossaryRes.Sequence);
			imageIndexes.Add(21);
			prefixes.Add("SEQUENCE");

			if (connectionSupport.IsSupported("SupportsMViews"))
			{
				types.AddRange(new string[] { GlossaryRes.MaterializedView, GlossaryRes.MaterializedViewLog});
				imageIndexes.AddRange(new int[] {28, 29});
				prefixes.AddRange(new string[] { "MATERIALIZED_VIEW", "MATERIALIZED_VIEW_LOG"} );
			}

			types.AddRange(new string[] { GlossaryRes.Synonym, GlossaryRes.Cluster, GlossaryRes.DbLink });
			imageIndexes.AddRange(new int[] { 17, 34, 35});
			prefixes.AddRange(new string[] {"SYNONYM", "CLUSTER", "DB_LINK"});

			if (connectionSupport.IsSupported("SupportsXmlSchemas"))
			{
				types.Add(GlossaryRes.XmlSchema);
				imageIndexes.Add(26);
				prefixes.Add("XML_SCHEMA");
			}

			// ToArray with an element type turns the boxed list contents into typed arrays.
			this.objectTypes = (string[])types.ToArray(typeof(string));
			this.imageConsts = (int[])imageIndexes.ToArray(typeof(int));
			this.defaultPrefixes = (string[])prefixes.ToArray(typeof(string));
		}

		protected override void InitRootNode(Node root)
		{
			// Only the connection options are read here, to label the tree root with the
			// connection's user ID.
			OracleConnection conn = (OracleConnection) connectionSupport.CreateIDbConnection();
			root.Text = conn.ConnectionOptions.UserID;
		}

		/// <summary>
		/// The owner is compared exactly, while names are compared in lower case on both sides. For
		/// example, ObjectTable is mapped to 'TABLE' before it is placed in the query.
		/// </summary>
		protected override string GetSqlUnique(string objectType, string databaseName, string objectName)
		{
			objectType = GetQueryObjType(objectType);
			return String.Format(@"SELECT o.object_name, o.last_ddl_time, o.status FROM sys.all_objects o 
WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'", 
				EscapeLiteral(databaseName), EscapeLiteral(objectType), EscapeLiteral(objectName.ToLower()));
		}

		protected override void ValidateName()
		{
	
			// A type must be selected here. The flag is set before the base validation runs, so
			// the base method sees the current selection.
			string type = lvObjectType.SelectedItems[0].Text ;
			this.requiresNoNameValidation = (type == GlossaryRes.XmlSchema) ;
			
			base.ValidateName();
		}
		
		#endregion Overriden
		
		#region Utils

		/// <summary>
		/// Doubles single quotes so the value can sit inside a '...' SQL literal; for example a'b
		/// becomes a''b. A null value is returned unchanged.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? value : value.Replace("'", "''");
		}

		/// <summary>
		/// Maps a display type to the object_type value used in sys.all_objects. The three
		/// user-type kinds become TYPE, and the object and XML tables become TABLE. Any other type
		/// is the display text in upper case, so a display name "Sequence" becomes "SEQUENCE".
		/// </summary>
		private string GetQueryObjType(string objectType)
		{
			if (objectType == GlossaryRes.ArrayType || objectType == GlossaryRes.TableType || objectType == GlossaryRes.ObjectType)
				return "TYPE";
			else if (objectType == GlossaryRes.ObjectTable || objectType == GlossaryRes.XmlTable)
				return "TABLE";

			return objectType.ToUpper();
		}
		
		/// <summary>
		/// Gathers the names already taken that start with a known prefix: objects in the owner
		/// schema, database links and, when supported, XML schema URLs. It then picks one default
		/// name per type, in objectTypes order.
		/// </summary>
		protected override ArrayList LoadDefaultNames(string database)
		{
			string sql;
	
			if  (connectionSupport.IsSupported("SupportsXmlSchemas"))
				sql = String.Format(@"SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND 
( LOWER(o.object_name) LIKE 'function%' OR 
LOWER(o.object_name) LIKE 'user_type%' OR 
LOWER(o.object_name) LIKE 'package%' OR 
LOWER(o.object_name) LIKE 'procedure%' OR 
LOWER(o.object_name) LIKE 'sequence%' OR 
LOWER(o.object_name) LIKE 'synonym%' OR 
LOWER(o.object_name) LIKE 'table%' OR 
LOWER(o.object_name) LIKE 'trigger%' OR 
LOWER(o.object_name) LIKE 'view%' OR 
LOWER(o.object_name) LIKE 'cluster%' OR 
LOWER(o.object_name) LIKE 'materialized_view%' 
) GROUP BY object_name 
UNION 
SELECT distinct DECODE(sub, NULL, DB_LINK, sub) as db_link_part 
  FROM 
  (SELECT DB_LINK, SUBSTR(DB_LINK, 0, INSTR(DB_LINK, '.') - 1) as sub 
    FROM sys.all_db_links 
  WHERE LOWER(db_link) like 'db_link%') 
UNION SELECT a.schema_url 
FROM sys.all_xml_schemas a 
WHERE a.owner = '{0}' AND 
LOWER(a.schema_url) LIKE 'xml_schema%' 
GROUP BY schema_url 
ORDER BY 1",	EscapeLiteral(database));
			else
				sql = String.Format(@"SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND 
( LOWER(o.object_name) LIKE 'function%' OR 
LOWER(o.object_name) LIKE 'user_type%' OR 
LOWER(o.object_name) LIKE 'package%' OR 
LOWER(o.object_name) LIKE 'procedure%' OR 
LOWER(o.object_name) LIKE 'sequence%' OR 
LOWER(o.object_name) LIKE 'synonym%' OR 
LOWER(o.object_name) LIKE 'table%' OR 
LOWER(o.object_name) LIKE 'trigger%' OR 
LOWER(o.object_name) LIKE 'view%' OR 
LOWER(o.object_name) LIKE 'cluster%' OR 
LOWER(o.object_name) LIKE 'materialized_view%' 
) GROUP BY object_name 
UNION 
SELECT distinct DECODE(sub, NULL, DB_LINK, sub) as db_link_part 
  FROM 
  (SELECT DB_LINK, SUBSTR(DB_LINK, 0, INSTR(DB_LINK, '.') - 1) as sub 
    FROM sys.all_db_links 
  WHERE LOWER(db_link) like 'db_link%')", EscapeLiteral(database));

			ArrayList existingNames = new ArrayList();
			IDataReader reader = null;
			try
			{
				// The reader is closed in the finally block even if reading throws.
				reader = QueryHelper.ExecuteReader(connectionSupport, sql);
				while (reader.Read())
					existingNames.Add (reader.GetString(0).ToLower ());
			}
			finally
			{ 
				if (reader !=null && !reader.IsClosed)
					reader.Close();
			}


			ArrayList result = new ArrayList();
			for (int i = 0; i < objectTypes.Length; i++)
			{
				int index = 1;
				string prefix = defaultPrefixes[i].ToLower();
				// The first argument says whether prefix plus 1 (e.g. "table1") is already taken.
				// The returned index is appended to the upper-case prefix, giving a name such as
				// TABLE1.
				index = NewObjectForm.EvaluatePrefixIndex(
					existingNames.Contains(prefix + index),
					connectionSupport,
					database,
					prefix, existingNames);
				result.Add(defaultPrefixes[i] + index);
			}
			
			return result;
		}

		/// <summary>
		/// Reuses a schema that FindSchema returns, otherwise creates one. Both casts require the
		/// connection support to be an OracleDataConnectionSupport.
		/// </summary>
		private OracleSchema GetSchema(string database)
		{
			OracleSchema schema = ((OracleDataConnectionSupport)connectionSupport).FindSchema(database);
			if (schema == null)
				schema = (OracleSchema)((OracleDataConnectionSupport)connectionSupport).NewSchema(database);
			return schema;
		}

		/// <summary>
		/// Function and Procedure share NewProcedure, with the flag telling them apart. A type that
		/// matches no branch leaves obj null, and then nothing is opened.
		/// </summary>
		public static void CreateNewObject(string name, OracleSchema oracleSchema, string objectType)
		{
			DbObject obj = null;
			if (objectType == GlossaryRes.ArrayType)
				obj = oracleSchema.NewArrayType(name);
			else if (objectType == GlossaryRes.Function || objectType == GlossaryRes.Procedure)
				obj = oracleSchema.NewProcedure(name, objectType == GlossaryRes.Function);
			else if (objectType == GlossaryRes.ObjectType)
				obj = oracleSchema.NewObjectType(name);
			else if (objectType == GlossaryRes.Package)
				obj = oracleSchema.NewPackage(name);
			else if (objectType == GlossaryRes.Synonym)
				obj = oracleSchema.NewSynonym(name);
			else if (objectType == GlossaryRes.Sequence)
				obj = oracleSchema.NewSequence(name);
			else if (objectType == GlossaryRes.Table)
				obj = oracleSchema.NewTable(name);
			else if (objectType == GlossaryRes.ObjectTable)
				obj = oracleSchema.NewObjectTable(name);
			else if (objectType == GlossaryRes.TableType)
				obj = oracleSchema.NewTableType(name);
			else if (objectType == GlossaryRes.Trigger)
				obj = oracleSchema.NewTrigger(name);
			else if (objectType == GlossaryRes.View)
				obj = oracleSchema.NewView(name);
			else if (objectType == GlossaryRes.XmlTable)
				obj = oracleSchema.NewXmlTable(name);
			else if (objectType == GlossaryRes.XmlSchema)
				obj = oracleSchema.NewXmlSchema(name);
			else if (objectType == GlossaryRes.Cluster)
				obj = oracleSchema.NewCluster(name);
			else if (objectType == GlossaryRes.MaterializedView)
				obj = oracleSchema.NewMaterializedView(name);
			else if (objectType == GlossaryRes.MaterializedViewLog)
				obj = oracleSchema.NewMaterializedViewLog(name);
			else if (objectType == GlossaryRes.DbLink)
				obj = oracleSchema.NewDbLink(name);

			if (obj != null)
				DocumentUtils.OpenDocument(null, obj);
		}

		public override void CreateNewObject()
		{
			// Needs a selected tree node, whose text is used as the schema name, and a selected
			// object type.
			string database = tvLocation.SelectedNode.Text;
			string objectType = lvObjectType.SelectedItems[0].Text;

			OracleSchema oracleSchema = GetSchema(database);

			CreateNewObject(edName.Text, oracleSchema, objectType);
		}
		#endregion
	}
}
