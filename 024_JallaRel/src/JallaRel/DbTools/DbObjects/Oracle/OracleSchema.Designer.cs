using System;
using System.Collections;
using System.Data;
using System.Data.SqlTypes;

using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

using DataServices = JallaRel.DbTools.Data.DataServices;
using ImageKeys = JallaRel.DbTools.ImageKeys;
using DmlImages = JallaRel.DbTools.DmlImages;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Summary description for OracleSchemaNode
	/// </summary>
	internal class OracleSchemaNode : DbObjectNode
	{
		public OracleSchemaNode(IContainerObject containerObject) : base(containerObject)
		{
			iconIndex = ImageKeys.Database;
			IsAlwaysLeaf = false;
			objectDropped = OracleSR.SchemaDropped;
		}
		public override string Text
		{
			get
			{
				if (SchemaType == SchemaType.CurrentUser)
					return base.Text + " (current user)";
				else
					return base.Text;
			}
		}

		public override IList Nodes
		{
      set
      {
			base.Nodes = value;
      if (value != null)
      {
        for (int i = 0; i < value.Count; i++)
        {
          DbCollectionNode node = value[i] as DbCollectionNode;
          if (node != null)
          {
            if (node.NodeObject == OracleSchema.Tables)
            {
              ArrayList collection = new ArrayList();
              collection.Add(new ContextMenuItem(SR.NewTable, ServiceManager.ImageRepository.GetImage(ImageKeys.Table), new EventHandler(OnNewMenuItemClick)));
              if (OracleSchema.ConnectionSupport.IsSupported("SupportsObjects"))
                collection.Add(new ContextMenuItem(OracleSR.NewObjectTable, ServiceManager.ImageRepository.GetImage(ImageKeys.ObjectTable), new EventHandler(OnNewObjectTableClick)));
              if (OracleSchema.ConnectionSupport.IsSupported("SupportsXmlSchemas"))
                collection.Add(new ContextMenuItem(OracleSR.NewXmlTable, ServiceManager.ImageRepository.GetImage(ImageKeys.XmlTable), new EventHandler(OnNewXmlTableClick)));
              node.MenuItems = new ContextMenuItem[collection.Count];
              collection.CopyTo(node.MenuItems);
            }
            else if (node.NodeObject == OracleSchema.Views)
              node.MenuItems = new ContextMenuItem[] {new ContextMenuItem(SR.NewView, ServiceManager.ImageRepository.GetImage(ImageKeys.View), new EventHandler(OnNewViewClick))};
            else if (node.NodeObject == OracleSchema.Sequences)
              node.MenuItems = new ContextMenuItem[] {new ContextMenuItem(OracleSR.NewSequence, ServiceManager.ImageRepository.GetImage(ImageKeys.Sequence), new EventHandler(OnNewSequenceClick))};
            else if (node.NodeObject == OracleSchema.Procedures)
              node.MenuItems = new ContextMenuItem[] {new ContextMenuItem(SR.NewProcedure, ServiceManager.ImageRepository.GetImage(ImageKeys.Procedure), new EventHandler(OnNewProcedureClick))};
            else if (node.NodeObject == OracleSchema.Functions)
              node.MenuItems = new ContextMenuItem[] {new ContextMenuItem(SR.NewFunction, ServiceManager.ImageRepository.GetImage(ImageKeys.Function), new EventHandler(OnNewFunctionClick))};
            else if (node.NodeObject == OracleSchema.Packages)
              node.MenuItems = new ContextMenuItem[] {new ContextMenuItem(OracleSR.NewPackage, ServiceManager.ImageRepository.GetImage(ImageKeys.Package), new EventHandler(OnNewPackageClick))};
            else if (node is OracleUserTypesNode)
              (node as OracleUserTypesNode).SchemaNode = this;
            else if (node.NodeObject == OracleSchema.Triggers)
              node.MenuItems = new ContextMenuItem[] {new ContextMenuItem(OracleSR.NewTrigger, ServiceManager.ImageRepository.GetImage(ImageKeys.Trigger), new EventHandler(OnNewTriggerClick))};
            else if (node.NodeObject == OracleSchema.XmlSchemas)
            {
              node.CanGenerateDdl = false;
              node.MenuItems = new ContextMenuItem[] {new ContextMenuItem(OracleSR.NewXmlSchema, ServiceManager.ImageRepository.GetImage(ImageKeys.XmlSchema), new EventHandler(OnNewXmlSchemaClick))};
            }
            else if (node.NodeObject == OracleSchema.MaterializedViews)
              node.MenuItems = new ContextMenuItem[] {new ContextMenuItem(OracleSR.NewMaterializedView, ServiceManager.ImageRepository.GetImage(ImageKeys.MaterializedView), new EventHandler(OnNewMaterializedViewClick))};
              else if (node.NodeObject == OracleSchema.MaterializedViewLogs)
              node.MenuItems = new ContextMenuItem[] {new ContextMenuItem(OracleSR.NewMaterializedViewLog, ServiceManager.ImageRepository.GetImage(ImageKeys.MaterializedViewLog), new EventHandler(OnNewMaterializedViewLogClick))};
            else if (node.NodeObject == OracleSchema.Synonyms)
              node.MenuItems = new ContextMenuItem[] {new ContextMenuItem(OracleSR.NewSynonym, ServiceManager.ImageRepository.GetImage(ImageKeys.Synonym), new EventHandler(OnNewSynonymClick))};
            else if (node.NodeObject == OracleSchema.Clusters)
              node.MenuItems = new ContextMenuItem[] {new ContextMenuItem(OracleSR.NewCluster, ServiceManager.ImageRepository.GetImage(ImageKeys.Cluster), new EventHandler(OnNewClusterClick))};
            else if (node.NodeObject == this.OracleSchema.DbLinks)
            {
              if (OracleSchema.Name == ServiceManager.Connections.CurrentConnection.ConnectionSupport.Database)
                node.MenuItems = new ContextMenuItem[] { new ContextMenuItem(OracleSR.NewDbLink, ServiceManager.ImageRepository.GetImage(ImageKeys.DbLink), new EventHandler(OnNewDatabaseLinkClick)) };
              else
                node.MenuItems = null;
            }

          }
        }
      }
      }
		}

		OracleSchema OracleSchema{get {return (OracleSchema)NodeObject;}}

    public override bool ConfirmDeleteNode()
    {
      return DataConnectionSupport.ConfirmDeleteObject(OracleSchema, OracleSR.ConfirmDropSchema, OracleSR.ConfirmDropSchemaOpenTables);
    }

		public override void GetContextMenuItems(IList menuItems)
		{
			menuItems.Add(new ContextMenuItem(SR.FindObject, ServiceManager.ImageRepository.GetImage(ImageKeys.FindObject), new EventHandler(OnFindDependentClick)));
      ContextMenuItem menu = new ContextMenuItem(SR.ExpImpText);
      menu.MenuItems.Add(new ContextMenuItem(SR.SchemaExportMenuText, ServiceManager.ImageRepository.GetImage(ImageKeys.SchemaExport), new EventHandler(OnSchemaExportClick)));
      menu.MenuItems.Add(new ContextMenuItem(SR.SchemaImportMenuText, ServiceManager.ImageRepository.GetImage(ImageKeys.SchemaImport), new EventHandler(OnSchemaImportClick)));
      menu.MenuItems.Add(new ContextMenuItem(OracleSR.UtilityExportMenuText, ServiceManager.ImageRepository.GetImage(ImageKeys.UtilityExport), new EventHandler(OnUtilityExportClick)));
      menu.MenuItems.Add(new ContextMenuItem(OracleSR.UtilityImportMenuText, ServiceManager.ImageRepository.GetImage(ImageKeys.UtilityImport), new EventHandler(OnUtilityImportClick)));
      menuItems.Add(menu);
			menuItems.Add(new ContextMenuItem(SR.NewObject, ServiceManager.ImageRepository.GetImage(DmlImages.CreateObject), new EventHandler(OnCreateObjectClick)));
		}

    public override void OnDelete()
    {
      DeleteObject();
      base.OnDelete();
      ServiceManager.Output.OutputString("General", String.Format(objectDropped, OracleSchema.FullName), ServiceManager.Output.ActivePane != "SQL Log");
    }

		private void OnFindDependentClick(object sender, EventArgs e)
		{
			IToolWindow findObjectWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectWindowId);
			IFindObjectControl findObjectControl = (IFindObjectControl) findObjectWindow.HostedControl;
      IDataConnectionSupport dbInfo = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
			((IConnectable)findObjectControl).ConnectionSupport = OracleSchema.ConnectionSupport;
			findObjectControl.InitialDatabase = OracleSchema.Name;
			((IWindow)findObjectWindow).Activate();
		}
		private void OnCreateObjectClick(object sender, EventArgs e)
		{
			NewOracleObjectForm.CreateObject(OracleSchema.ConnectionSupport, String.Empty, OracleSchema.Name);
		}

		private void OnNewMenuItemClick(object sender, EventArgs e)
		{
			CreateObject(OracleSchema.Name, GlossaryRes.Table, "TABLE", OracleSchema.ConnectionSupport);
		}
    private void OnNewObjectTableClick(object sender, EventArgs e)
    {
      CreateObject(OracleSchema.Name, GlossaryRes.ObjectTable, "TABLE", OracleSchema.ConnectionSupport);
    }
    private void OnNewXmlTableClick(object sender, EventArgs e)
    {
      CreateObject(OracleSchema.Name, GlossaryRes.XmlTable, "TABLE", OracleSchema.ConnectionSupport);
    }
    private void OnNewViewClick(object sender, EventArgs e)
		{
			CreateObject(OracleSchema.Name, GlossaryRes.View, "VIEW", OracleSchema.ConnectionSupport);
		}
		private void OnNewSynonymClick(object sender, EventArgs e)
		{
			CreateObject(OracleSchema.Name, GlossaryRes.Synonym, "SYNONYM", OracleSchema.ConnectionSupport);
		}
    private void OnNewDatabaseLinkClick(object sender, EventArgs e)
    {
      CreateObject(OracleSchema.Name, GlossaryRes.DbLink, "DB_LINK", OracleSchema.ConnectionSupport);
    }
		private void OnNewSequenceClick(object sender, EventArgs e)
		{
			CreateObject(OracleSchema.Name, GlossaryRes.Sequence, "SEQUENCE", OracleSchema.ConnectionSupport);
		}
		private void OnNewProcedureClick(object sender, EventArgs e)
		{
			CreateObject(OracleSchema.Name, GlossaryRes.Procedure, "PROCEDURE", OracleSchema.ConnectionSupport);
		}
		private void OnNewFunctionClick(object sender, EventArgs e)
		{
			CreateObject(OracleSchema.Name, GlossaryRes.Function, "FUNCTION", OracleSchema.ConnectionSupport);
		}
		private void OnNewPackageClick(object sender, EventArgs e)
		{
			CreateObject(OracleSchema.Name, GlossaryRes.Package, "PACKAGE", OracleSchema.ConnectionSupport);
		}
		private void OnNewTriggerClick(object sender, EventArgs e)
		{
			CreateObject(OracleSchema.Name, GlossaryRes.Trigger, "TRIGGER", OracleSchema.ConnectionSupport);
		}
    private void OnNewXmlSchemaClick(object sender, EventArgs e)
    {
      CreateObject(OracleSchema.Name, GlossaryRes.XmlSchema, "XML_SCHEMA", OracleSchema.ConnectionSupport);
    }
    private void OnNewMaterializedViewClick(object sender, EventArgs e)
    {
      CreateObject(OracleSchema.Name, GlossaryRes.MaterializedView, "MATERIALIZED_VIEW", OracleSchema.ConnectionSupport);
    }
    private void OnNewMaterializedViewLogClick(object sender, EventArgs e)
		{
			string mViewLogName = @"MATERIALIZED VIEW LOG";
			bool nameExist;
			int i = 0;
			do
			{
				nameExist = false;
				i++;
				foreach (IDocument d in ServiceManager.Documents)
				{
					DbObjectDocument document = d as DbObjectDocument;
					if (document != null)
						if (document.IsNew)
						{
							IDbObject dbObject = document.DbObject;
							if (String.Compare(dbObject.Name, mViewLogName + i, true) == 0)
							{
								nameExist = true;
								break;
							}
						}
				}
			}
			while (nameExist);
			{
				OracleMaterializedViewLog newMViewLog = new OracleMaterializedViewLog(mViewLogName + i, OracleSchema.Name, OracleSchema.ConnectionSupport);
				newMViewLog.IsNotCreated = true;
				DocumentUtils.Execute(null, newMViewLog);
			}
		}
		private void OnNewClusterClick(object sender, EventArgs e)
		{
			CreateObject(OracleSchema.Name, GlossaryRes.Cluster, "CLUSTER", OracleSchema.ConnectionSupport);
		}
    private void OnUtilityExportClick(object sender, EventArgs e)
    {
      ((OracleDataConnectionSupport)OracleSchema.ConnectionSupport).ExportUtility(OracleSchema);
    }
    private void OnUtilityImportClick(object sender, EventArgs e)
    {
      ((OracleDataConnectionSupport)OracleSchema.ConnectionSupport).ImportUtility(OracleSchema);
    }
    private void OnSchemaExportClick(object sender, EventArgs e)
    {
      ((DataConnectionSupport)OracleSchema.ConnectionSupport).ExportSchema(OracleSchema);
    }
    private void OnSchemaImportClick(object sender, EventArgs e)
    {
      ((DataConnectionSupport)OracleSchema.ConnectionSupport).ImportSchema(OracleSchema);
    }

    public static void CreateObject(string owner, string type, string prefix, IDataConnectionSupport connectionSupport)
		{
      if (!connectionSupport.IsOpen)
        connectionSupport.Open();

      if (owner == null || owner == "")
        owner = connectionSupport.Database;

      bool notSupported = false;
      if (type == GlossaryRes.ObjectTable)
        notSupported = !connectionSupport.IsSupported("SupportsObjects");
      else if (type == GlossaryRes.XmlSchema || type == GlossaryRes.XmlTable)
        notSupported = !connectionSupport.IsSupported("SupportsXmlSchemas");
      else if (type == GlossaryRes.ArrayType || type == GlossaryRes.TableType || type == GlossaryRes.ObjectType)
        notSupported = !connectionSupport.IsSupported("SupportsObjects");
      else if (type == GlossaryRes.MaterializedView || type == GlossaryRes.MaterializedViewLog)
        notSupported = !connectionSupport.IsSupported("SupportsMViews");

      if (notSupported)
        throw new DbToolsException(String.Format(ErrorsRes.DbObjectType_NotSupported, type));

      string quotedOwner = owner == null ? null : owner.Replace("'", "''");
      string query;
      if (type == GlossaryRes.DbLink)
        query = @"SELECT distinct DECODE(sub, NULL, DB_LINK, sub) as db_link_part 
  FROM 
  (SELECT DB_LINK, SUBSTR(DB_LINK, 0, INSTR(DB_LINK, '.') - 1) as sub 
    FROM sys.all_db_links 
  WHERE LOWER(db_link) like 'db_link%')";
      else
        if (connectionSupport.IsSupported("SupportsXmlSchemas"))
          query = String.Format(@"SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND
 UPPER(o.object_name) LIKE '{1}%' UNION SELECT a.schema_url 
FROM sys.all_xml_schemas a 
WHERE a.owner = '{0}' AND 
UPPER(a.schema_url) LIKE '{1}%'", quotedOwner, prefix);
        else
          query = String.Format(@"SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND
 UPPER(o.object_name) LIKE '{1}%'", quotedOwner, prefix);
      if (type == GlossaryRes.Cluster)
        query += String.Format(OracleMetaDataSql.CheckDefaultClusterName, quotedOwner, prefix);
			string resName = NewObjectForm.GetDefaultObjectName(query, connectionSupport, owner, prefix);
			if (resName.Trim() != String.Empty)
				NewOracleObjectForm.CreateNewObject(resName, ((OracleDataConnectionSupport)connectionSupport).NewConnection(owner), type);
		}
	}

	/// <summary>
	/// Summary description for OracleUserTypesNode
	/// </summary>
	internal class OracleUserTypesNode : DbCollectionNode
	{
		private OracleSchemaNode _schemaNode;

		public OracleUserTypesNode(IContainerObject containerObject)
			: base(containerObject, ImageKeys.UserTypes)
		{
			MenuItems = new ContextMenuItem[] {
                      new ContextMenuItem(OracleSR.NewArrayType, ServiceManager.ImageRepository.GetImage(ImageKeys.ArrayType), new EventHandler(OnNewArrayTypeClick)), 
                      new ContextMenuItem(OracleSR.NewObjectType, ServiceManager.ImageRepository.GetImage(ImageKeys.ArrayType), new EventHandler(OnNewObjectTypeClick)), 
                      new ContextMenuItem(OracleSR.NewTableType, ServiceManager.ImageRepository.GetImage(ImageKeys.ArrayType), new EventHandler(OnNewTableTypeClick))
                    };
		}

		internal OracleSchemaNode SchemaNode
		{
			set { _schemaNode = value; }
			get { return _schemaNode; }
		}

		OracleSchema OracleSchema
		{
			get { return _schemaNode.NodeObject as OracleSchema; }
		}

		public override IList Nodes
		{
      set
      {
			base.Nodes = value;
      if (value != null)
      {
        for (int i = 0; i < value.Count; i++)
        {
          DbCollectionNode node = value[i] as DbCollectionNode;
          if (node != null)
          {
            if (node.NodeObject == OracleSchema.ArrayTypes)
              node.MenuItems = new ContextMenuItem[] {
                    new ContextMenuItem(OracleSR.NewArrayType, ServiceManager.ImageRepository.GetImage(ImageKeys.ArrayType), new EventHandler(OnNewArrayTypeClick))};
            else if (node.NodeObject == OracleSchema.ObjectTypes)
              node.MenuItems = new ContextMenuItem[] {
                    new ContextMenuItem(OracleSR.NewObjectType, ServiceManager.ImageRepository.GetImage(ImageKeys.ArrayType), new EventHandler(OnNewObjectTypeClick))};
            else if (node.NodeObject == OracleSchema.TableTypes)
              node.MenuItems = new ContextMenuItem[] {
                    new ContextMenuItem(OracleSR.NewTableType, ServiceManager.ImageRepository.GetImage(ImageKeys.ArrayType), new EventHandler(OnNewTableTypeClick))};
          }
        }
      }
      }
		}

		private void OnNewArrayTypeClick(object sender, EventArgs e)
		{
			OracleSchemaNode.CreateObject(OracleSchema.Name, GlossaryRes.ArrayType, "USER_TYPE", OracleSchema.ConnectionSupport);
		}

		private void OnNewTableTypeClick(object sender, EventArgs e)
		{
			OracleSchemaNode.CreateObject(OracleSchema.Name, GlossaryRes.TableType, "USER_TYPE", OracleSchema.ConnectionSupport);
		}

		private void OnNewObjectTypeClick(object sender, EventArgs e)
		{
			OracleSchemaNode.CreateObject(OracleSchema.Name, GlossaryRes.ObjectType, "USER_TYPE", OracleSchema.ConnectionSupport);
		}
	}
}
