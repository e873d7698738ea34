using System;
using System.Collections;
using System.Data.Common;
using System.Windows.Forms;
using JallaRel.DbTools.Bds;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Explorer node for a package specification; the body is reached through the Body and BodyName
	/// members rather than as a separate node here.
	/// </summary>
	internal class OraclePackageNode : DbSourceObjectNode
	{
		#region Constructors

		public OraclePackageNode(IContainerObject containerObject) : base(containerObject)
		{
			// Icons
			iconIndex = ImageConsts.Package;

			confirmDropText = OracleSR.ConfirmDropPackage;
			canGenerateDdl = true;
			canDuplicateObject = false;
			IsAlwaysLeaf = false;

			// Set delete node
			CanDeleteNode = true;
			objectDropped = OracleSR.PackageDropped;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Text is redefined to provide correct object caption
		/// </summary>
		public override string Text
		{
			get
			{
				OracleDependency nodeDependency = NodeObject as OracleDependency;
				// A node can hold either the package itself or a dependency entry pointing at it,
				// so the caption is taken from whichever object is present.
				DbObject dbObject = nodeDependency == null ? OraclePackage : (DbObject) nodeDependency;

				// The owner prefix is added when the tree lists objects across schemas or when a
				// dependency lives in another schema, so same-named objects stay distinguishable.
				if (SchemaType == SchemaType.AllObjects || ( nodeDependency != null && !nodeDependency.SameSchema ) )
				{
					return dbObject.Owner + "." + dbObject.Name;
				}

				return dbObject.Name;
			}
		}

		public override int OverlayIndex
		{
			get
			{
				IOracleObject oracleObject = NodeObject as IOracleObject;

				// Any status other than exactly "VALID" shows the invalid overlay; -1 means no
				// overlay. NodeObject is assumed to implement IOracleObject, otherwise this
				// throws.
				if (oracleObject.Status == "VALID")
					overlayIndex = -1;
				else
					overlayIndex = (int) DbServerOverlayIcons.Invalid;

				return overlayIndex;
			}
		}

		public override bool HasDataObject
		{
            get { return true; }
		}

		private OraclePackage OraclePackage
		{
			get { return (OraclePackage) GetDbObject(); }
		}
		#endregion

		#region Methods

		public override void OnDelete()
		{
			base.OnDelete();
			// After the drop, an open editor for the body would point at a dropped object, so it
			// is closed, asking the user whether to save changes.
			if (OraclePackage.Body != null)
			{
				IDocument document = ServiceManager.Documents.FindDocument (
					DocumentUtils.GenerateObjectMoniker(OraclePackage.Body));

				if (document != null)
					ServiceManager.Documents.CloseDocument(document, SaveChanges.Prompt);
			}
		}

		public override IDataObject CreateDataObject()
		{
			// create and remember oracle data object
			IDataObject dataObject = base.CreateDataObject();
			IDataObject specificDataObject = null;

			IDataConnectionSupport connectionSupport = OraclePackage.ConnectionSupport;
			IDataAccessComponentBuilder bldr = connectionSupport.Factory.CreateObject("ComponentBuilder") as IDataAccessComponentBuilder;

			// The provider-specific data object is only built when the active designer is the VCL
			// designer; otherwise specificDataObject stays null and the plain data object is
			// returned.
			if (bldr != null && bldr.IsCurrentDesignerVclDesigner)
				bldr.Serialize(connectionSupport.ConnectionString, "Package", OraclePackage.Name, ref specificDataObject);

			IFormDesignerService formDesigner = ServiceManager.FormDesigner;
#if PROVIDER_PARTS // OraclePackageToolBoxItem is not built (its OraDirectSupport stands on the other generation)
            if (formDesigner != null && formDesigner.CanSerialize)
			{
				AdoNetProviderSupport adoNetProviderSupport =
					(AdoNetProviderSupport) OraclePackage.ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
				// When the form designer can serialize and the provider can create components, the
				// toolbox-item data object replaces the one from the base class.
				if (adoNetProviderSupport.CanCreateComponents)
				{
					dataObject =
						formDesigner.SerializeToolboxItem(
							new OraclePackageToolBoxItem(
								OraclePackage.ConnectionSupport, OraclePackage));
				}
			}
#endif

			// Every format of the ADO.NET data object is copied onto the provider-specific one, so
			// a drop target reading either kind finds the same data.
			if (specificDataObject != null)
			{
				// collect all data from ADO.NET data object and set all data to provider specific and return it
				string[] formats = dataObject.GetFormats();
				foreach (string format in formats)
				{
					specificDataObject.SetData(format, false, dataObject.GetData(format));
				}

				return specificDataObject;
			}

			return dataObject;
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			menuItems.Add(new ContextMenuItem(SR.Privileges,
				ServiceManager.ImageRepository.GetImage(305),
				DbSecurityNode.GrantManagerClick));

			ContextMenuItem compileRoot = new ContextMenuItem(SR.DbObject_CompileMenu, true, null);

			// Compiling is disabled while a debug session runs; the service check comes first so
			// Debugger is not touched when the debugger service is not loaded.
			bool hasDebugSession =
				ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) &&
				ServiceManager.Debugger.HasDebugSession;

			ContextMenuItem item;

			item = new ContextMenuItem(SR.DbObject_CompileMenu,
				ServiceManager.ImageRepository.GetImage(ImageConstants.CompileIndex),
				new EventHandler(CompileObjectEnventHandler));
			item.Enabled = !hasDebugSession;
			compileRoot.MenuItems.Add(item);

			item = new ContextMenuItem(OracleSR.OracleObject_CompileDebugMenu,
				ServiceManager.ImageRepository.GetImage(ImageConstants.CompileDebugIndex),
				new EventHandler(CompileDebugObjectHandler));
			item.Enabled = !hasDebugSession;
			compileRoot.MenuItems.Add(item);

			item = new ContextMenuItem(OracleSR.CompileDependents, new EventHandler(CompileDependentsHandler));
			item.Enabled = !hasDebugSession;
			compileRoot.MenuItems.Add(item);

			item = new ContextMenuItem(OracleSR.CompileDependencies, new EventHandler(CompileDependenciesHandler));
			item.Enabled = !hasDebugSession;
			compileRoot.MenuItems.Add(item);

			menuItems.Add(compileRoot);
			
			// Body commands are offered only for a real package, not for a dependency entry; an
			// empty or null BodyName means no body exists yet.
			if (NodeObject is OraclePackage)
			{
				if (OraclePackage.BodyName == null || OraclePackage.BodyName == string.Empty)
				{
					menuItems.Add(new ContextMenuItem(OracleSR.CreatePackageBody,
						                                 new EventHandler(CreateBodyClick)));
				}
				else
				{
					menuItems.Add(new ContextMenuItem(OracleSR.OpenPackageBody,
						                                 new EventHandler(OpenBodyClick)));
				}
			}

			item = new ContextMenuItem(OracleSR.EditPackage, new EventHandler(EditHandler));
			// Editing the specification is the default item, matching the base double-click
			// action.
			item.DefaultItem = true;
			menuItems.Add(item);
		}

		public override bool OnDoubleClick()
		{
			IOptionService options = ServiceManager.Options;
			if (options == null)
				return false;
			
			string defaultAction = options.GetValue("OracleOptions", "PackageDefaultAction") as string;
			// When the option asks for the body and one exists, double-click opens the body
			// instead of the specification.
			if (defaultAction == "PackageBody" && OraclePackage.BodyName != null && OraclePackage.BodyName != string.Empty)
			{
				OpenBodyClick(null, EventArgs.Empty);
				return true;
			}

			return base.OnDoubleClick();
		}
		#endregion

		#region Event handlers
		private void EditHandler(object sender, EventArgs e)
		{
			EditObject();
		}

		private void CreateBodyClick(object sender, EventArgs e)
		{
			OraclePackageBody oraPackageBody = this.OraclePackage.NewPackageBody();
			// The new body is marked as not yet created so the form that opens treats it as new
			// rather than loading it from the server.
			oraPackageBody.IsNotCreated = true;
			DocumentUtils.ShowDbObject(null, oraPackageBody);
		}

		private void OpenBodyClick(object sender, EventArgs e)
		{
			if (OraclePackage.Body != null)
				DocumentUtils.ShowDbObject(null, OraclePackage.Body);
		}

		private void CompileObjectEnventHandler(object sender, EventArgs e)
		{
			OracleSourceObjectNode.Compile(this, OraclePackage.TypeName, false);
		}

		private void CompileDebugObjectHandler(object sender, EventArgs e)
		{
			OracleSourceObjectNode.Compile(this, OraclePackage.TypeName, true);
		}

		private void CompileDependenciesHandler(object sender, EventArgs e)
		{
			DbObject source = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(source, false);
		}

		private void CompileDependentsHandler(object sender, EventArgs e)
		{
			DbObject source = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(source, true);
		}


		#endregion
	}
}
