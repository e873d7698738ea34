using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// Represent a VsProject.
	/// Implements IVsProject2 and IVsSelectionEvents interface.
	/// </summary>
	public abstract class VsProject : VsHierarchy2, IVsProject2, IVsSelectionEvents, IVsGetCfgProvider, IDisposable
	{
		/// <summary>
		/// Hash of the items with their file paths.
		/// </summary>
		protected Hashtable itemsWithMoniker;
		/// <summary>
		/// Project factory.
		/// </summary>
		protected VsProjectFactory projectFactory;
		/// <summary>
		/// Project GUID.
		/// </summary>
		protected Guid projectGuid = Guid.Empty;		

		/// <summary>
		/// Selection event cookie. This is iretated to the IVsMonitorSelection interface.
		/// </summary>
		private uint selEventsCookie;
		/// <summary>
		/// Stores currently selected item.
		/// </summary>
		private ArrayList m_selectedNodes;
		/// <summary>
		/// Indicates whether we need to get selected item
		/// </summary>
		private bool m_needSelectedNodes = true;
		/// <summary>
		/// CfgProvider object.
		/// </summary>
		private VsProjCfgProvider cfgProvider;
		
		private bool enableHierEvents;

		private int m_silentActionCount;

		/// <summary>
		/// Creates a new instance of the VsProject.
		/// </summary>
		/// <param name="sp"></param>
		/// <param name="factory"></param>
		/// <param name="fileName"></param>
		/// <param name="fLoad"></param>
		public VsProject(System.IServiceProvider sp, VsProjectFactory factory, string fileName, bool fLoad)
		{
			systemServiceProvider = sp;
			serviceProvider = sp as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
			// The project is advised for selection events before anything else, and Dispose undoes
			// this through selEventsCookie.
			projectFactory = factory;
			documentName = fileName;
			itemsWithMoniker = new Hashtable();

			IVsMonitorSelection selMonitor = systemServiceProvider.GetService(typeof(SVsShellMonitorSelection)) 
				as IVsMonitorSelection; 

			selMonitor.AdviseSelectionEvents(this, out selEventsCookie);			

			// Hierarchy events stay off while loading or first saving, so items built here are
			// indexed but not broadcast, and the project is then marked clean.
			EnableHierEvents = false;
			// fNew is the inverse of fLoad: a cloned project is initialized as new and saved
			// straight away.
			Initialize(fileName, !fLoad);

			cfgProvider = this.CreateCfgProvider();		
			
			if (fLoad)
			{
				if (!Load(fileName, false))
					throw new Exception("Failed to load project!");
			}
			else
			{
				// The return value of Save is ignored here, unlike Load, which throws on failure.
				Save(fileName, false);
			}
			
			Dirty = false;
			EnableHierEvents = true;
		}

		#region Virtual Properties
		/// <summary>
		/// Gets the project type GUID.
		/// </summary>
		public virtual Guid ProjectType
		{
			get
			{
				return projectFactory.ProjectType;
			}
		}

		/// <summary>
		/// Gets or set the project GUID.
		/// </summary>
		public virtual Guid ProjectID
		{
			get { return projectGuid; }
			set { projectGuid = value; }
		}

		/// <summary>
		/// Gets or set the flag controlled events propagating.
		/// </summary>
		public virtual bool EnableHierEvents
		{
			get { return enableHierEvents; }
			set { enableHierEvents = value; }
		}

		/// <summary>
		/// A nesting counter: each true must be balanced by a false, and actions stay silent until
		/// the count is back to zero.
		/// </summary>
		public virtual bool SilentActions
		{
			get { return (m_silentActionCount != 0); }
			set 
			{ 
				if (value) m_silentActionCount++; 
				else m_silentActionCount--; 			
			}
		}

		/// <summary>
		/// Gets the stipulation string for filtering files displayed/opened by Open...File dialog.
		/// </summary>
		public virtual string FormatList
		{
			get
			{
				return string.Empty;
			}
		}
		#endregion

		#region Virtual Overrides
		/// <summary>
		/// Gets the value of project property.
		/// </summary>
		/// <param name="propId">VsHIPROPID identified the project property.</param>
		/// <param name="pvar">The value returned from called method.</param>
		/// <returns>true in case of success, false in case of failure.</returns>
		public override bool GetProperty(VsHIProperty propId, out object pvar)
		{			
			switch (propId)
			{
				case VsHIProperty.ProjectIDGuid:
					pvar = projectGuid;
					return true;

				case VsHIProperty.ProjectDir:
					// ProjectDir is answered here from the project's own file path.
					if (!string.IsNullOrEmpty(this.Moniker))
						pvar = Path.GetDirectoryName(this.Moniker);
					else
						pvar = string.Empty;
					return true;

                case VsHIProperty.ConfigurationProvider:
					pvar = cfgProvider;
					return true;

				case VsHIProperty.DefaultEnableBuildProjectCfg:
					pvar = true;
					return true;

				case VsHIProperty.DefaultEnableDeployProjectCfg:
					pvar = true;
					return true;
				
			}

			return base.GetProperty(propId, out pvar);
		}
		
		/// <summary>
		/// Sets the value of project property.
		/// </summary>
		/// <param name="propId">VsHIPROPID identified the project property.</param>
		/// <param name="var">The property value to set.</param>
		/// <returns>true in case of success, false in case of failure.</returns>
		public override bool SetProperty(VsHIProperty propId, object var)
		{
			switch (propId)
			{
				case VsHIProperty.ProjectIDGuid:
					projectGuid = (Guid)var;
					return true;
			}

			return base.SetProperty(propId, var);
		}

		/// <summary>
		/// Gets a collection of selected items.
		/// </summary>
		/// <returns>collection of selected items</returns>
		public override ArrayList GetSelectedItems()
		{	
			// The selection is cached until OnSelectionChanged marks it stale, so repeated calls
			// return the same list instance.
			if (m_needSelectedNodes)
			{				
				m_selectedNodes = base.GetSelectedItems();
				m_needSelectedNodes = false;
			}

			return m_selectedNodes;
		}		
		
		/// <summary>
		/// Is used to pre process actions that should be performed by certaion circumstances.
		/// </summary>
		/// <param name="notify">The notification type.</param>
		/// <param name="item">Node (item or subproject) which we post processing.</param>
		/// <param name="args">Optional arguments for notification.</param>
		public override void OnNotify(VsHierNotify notify, VsHierarchyNode item, params object[] args)
		{
			// Every notification marks the project dirty, even when hierarchy events are off.
			this.Dirty = true;

			switch (notify)
			{
				case VsHierNotify.ItemAdded:
					OnItemAdded(item);
					break;
				case VsHierNotify.ItemRemoved:
					OnItemRemoved(item);
					break;
				
				case VsHierNotify.ItemRenamed:
					OnItemRenamed(item, (string)args[0], (string)args[1]);
					break;
			}

			if (this.EnableHierEvents)
				base.OnNotify(notify, item, args);
		}

		/// <summary>
		/// called when new item added into project.
		/// </summary>
		/// <param name="item">the new item.</param>
		protected virtual void OnItemAdded(VsHierarchyNode item)
		{
			string path = item.Moniker;

			// Keys are lower-cased when the path compares without case, so lookups in GetItem,
			// OnItemRemoved and OnItemRenamed must fold the same way.
			if (DocumentUtils.IsDocumentFileBased(path))
				path = path.ToLower();

			// Items without a moniker are not indexed, and a duplicate path keeps the first node
			// registered.
			if (path != string.Empty)
			{
				object obj = itemsWithMoniker[path];
				if (obj == null)
					itemsWithMoniker.Add(path, item);
			}
			
			// The whole subtree is indexed, because adding a folder does not raise an added event
			// for each child.
			if (item != null)
			{
				// process children.
                item = item.FirstChild;

				while (item != null)
				{
					OnItemAdded(item);
					item = item.NextSibling;
				}
			}			
		}

		/// <summary>
		/// called when item is deleted from project.
		/// </summary>
		/// <param name="item">the exist item.</param>
		protected virtual void OnItemRemoved(VsHierarchyNode item)
		{
			string path = item.Moniker;

			if (DocumentUtils.IsDocumentFileBased(path))
				path = path.ToLower();

			// Removing a missing key does nothing in Hashtable, so removing an unindexed item is
			// harmless.
			itemsWithMoniker.Remove(path);
	
			if (item != null)
			{
				// process children.
				item = item.FirstChild;
				while (item != null)
				{
					OnItemRemoved(item);
					item = item.NextSibling;
				}
			}
		}

		/// <summary>
		/// called when item was renamed.		
		/// </summary>
		/// <param name="item">the renamed item.</param>
		/// <param name="oldMoniker">teh old moniker.</param>
		/// <param name="newMoniker">teh new moniker.</param>
		protected virtual void OnItemRenamed(VsHierarchyNode item, string oldMoniker, string newMoniker)
		{
			// Case folding is decided by the new moniker alone and applied to both names, so the
			// old key is found in the same form it was stored.
			if (DocumentUtils.IsDocumentFileBased(newMoniker))
			{
				oldMoniker = oldMoniker.ToLower();
				newMoniker = newMoniker.ToLower();
			}

			// A rename that differs only in case, on a case-insensitive path, leaves the index
			// unchanged.
			if (oldMoniker != newMoniker)
			{
				VsHierarchyNode node = itemsWithMoniker[oldMoniker] as VsHierarchyNode;

				if (node != null)
					itemsWithMoniker.Remove(oldMoniker);
				else
					node = item;	// it's possible in case when item was created but not inserted before use.

				// Hashtable.Add throws if newMoniker is already a key.
				itemsWithMoniker.Add(newMoniker, node);
			}
		}

		#endregion

		#region virtual methods
        /// <summary>
        /// called when we need to get item in hash by file path.
        /// </summary>
        /// <param name="moniker"></param>
        /// <returns></returns>
        public VsHierarchyNode GetItem(string moniker)
        {
            if (DocumentUtils.IsDocumentFileBased(moniker))
                moniker = moniker.ToLower();

            return itemsWithMoniker[moniker] as VsHierarchyNode;
        }

        /// <summary>
		/// CreateInstance is used to create an instance of item class by file name.
		/// </summary>
		/// <param name="fileName">the name of the item file.</param>
		/// <param name="fCreateNew">flag that need to use for item creation.</param>
		/// <returns>the object that derived from VsHierarchyNode.</returns>
		public virtual VsHierarchyNode CreateItem(string fileName, bool fCreateNew) 
		{
			VsHierarchyNode res = null;

			return res;
		}

		/// <summary>
		/// called when we need to get parent item for given item.
		/// </summary>
        public virtual VsHierarchyNode GetDefaultNode(VsHierarchyNode item)
		{
			return null;
		}

		/// <summary>
		/// called when we need to check whether possible to assign item to current node.
		/// </summary>
		/// <param name="node">node where item assigned.</param>
		/// <param name="item">the item to assign.</param>
		public virtual bool CanNodePersistItem(VsHierarchyNode node, VsHierarchyNode item)
		{
			return false;
		}

		/// <summary>
		/// called when we need to check whether we can add file into project
		/// </summary>
		/// <param name="moniker"></param>
		/// <returns>true if file can be added into project. false otherwise.</returns>
		public virtual bool CanFileBeAdded(string moniker)
		{							
			return true;
		}

		/// <summary>
		/// called when we need to check whether we can add file into project
		/// </summary>
		/// <param name="moniker"></param>
		/// <returns>true if file can be added into project. false otherwise.</returns>
		public virtual bool CanFileBeAMember(string moniker)
		{							
			return true;
		}

		public virtual VsProjCfgProvider CreateCfgProvider()
		{
			return new VsProjCfgProvider(this);
		}

		/// <summary>
		/// Is used to initialize created project.
		/// </summary>
		/// <param name="filename">the name of the project file.</param>
		/// <param name="fNew">if true we need to create an empty project otherwise we need to load it from file.</param>
		public virtual void Initialize(string filename, bool fNew)
		{
		}

		/// <summary>
		/// Is used to save project file.
		/// </summary>
		/// <param name="filename">the name of the project file.</param>
		/// <param name="fSaveCopy">if true we need to save data to file and make the file dirty.</param>
		/// <returns>true in case of success. false in case of failure.</returns>
		public virtual bool Save(string filename, bool fSaveCopy)
		{			
			return true;
		}

		/// <summary>
		/// Is used to reload dirty project file.
		/// </summary>
		/// <param name="filename">the name of the project file.</param>
		/// <param name="fReadOnly">if true read only.</param>
		/// <returns>true in case of success. false in case of failure.</returns>
		public virtual bool Load(string filename, bool fReadOnly)
		{			
			return true;
		}

		/// <summary>
		/// Is used to open the editor.
		/// </summary>
		/// <param name="item">the item to open.</param>
		/// <param name="logicalView"></param>
		/// <returns>true in case of success. false in case of failure.</returns>
		public virtual bool OpenItemEditor(VsHierarchyNode item, Guid logicalView)
		{
			if (item == null)
				return false;

			return item.OpenEditor(logicalView);
		}
		#endregion
		#region IVsProject2 Members
		/// <summary>
		/// Adds one or more new items to the project by creating instances of the project items.
		/// </summary>
		/// <param name="itemidLoc">The identifier of the folder within the project subtree where items are to be added.</param>
		/// <param name="dwAddItemOperation">The add item operation, identified by a addItemOperation enumerated type.</param>
		/// <param name="pszItemName">The name given to the item.</param>
		/// <param name="cFilesToOpen">The number of files that will be added to the project.</param>
		/// <param name="rgpszFilesToOpen">The array of file paths pointing to the files to be added to the project.</param>
		/// <param name="hwndDlgOwner">The handle of the dialog, which is used to specify where any user interface should be parented.</param>
		/// <param name="pResult">The result returned as a VSADDRESULT enumerator.</param>
		/// <returns>Returns S_OK if the function succeeds, or one of the OLE-defined error codes</returns>
		public int AddItem(uint itemidLoc, VSADDITEMOPERATION dwAddItemOperation, string pszItemName, uint cFilesToOpen, string[] rgpszFilesToOpen, IntPtr hwndDlgOwner, VSADDRESULT[] pResult)
		{
			Guid editorType = Guid.Empty;
			Guid logicalView = VSConstants.LOGVIEWID_Primary;
			return AddItemWithSpecific(itemidLoc, dwAddItemOperation, pszItemName, cFilesToOpen, rgpszFilesToOpen, hwndDlgOwner, 1, ref editorType, String.Empty, ref logicalView, pResult);
		}

		/// <summary>
		/// Adds a new item to the project hierarchy using a specified editor, or a specified set of extended editor information. 
		/// Clients should use either the AddItem method or the AddItemWithSpecific method. Clients should not use both.
		/// </summary>
		/// <param name="itemidLoc">The identifier of the folder within the project subtree where items are to be added.</param>
		/// <param name="dwAddItemOperation">The add item operation, identified by a addItemOperation enumerated type. </param>
		/// <param name="pszItemName">The name given to the item being added.</param>
		/// <param name="cFilesToOpen">The number of files to be added to the project.</param>
		/// <param name="rgpszFilesToOpen">The array of file paths pointing to the files to be added to the project.</param>
		/// <param name="hwndDlgOwner">Where any UI should be parented.</param>
		/// <param name="grfEditorFlags">Specifies how to interpret rguidEditorType and/or pszEditorString, using one or more constants from the _EDITORFLAGS enumeration.</param>
		/// <param name="rguidEditorType">The GUID of the specific CLSID of an editor, or GUID_VSDocDataTypeCode if you don’t know which is needed (in other words, in the cases where the project type should not be determining the editor). When using GUID_VSDocDataTypeCode, the environment uses the value in pszPhysicalView to open a code editor. If GUID_VsDocDataTypeCode is used and pszPhysicalView is empty or NULL, the code editor is chosen based on the extension.</param>
		/// <param name="pszPhysicalView">(Not used in languages) Overrides the default view with a specific view. This view will be sent to the IVsEditorFactory indicated by rguidEditorType.</param>
		/// <param name="rguidLogicalView">The specified view guid.</param>
		/// <param name="pResult">Returns a single structure or an array of structures, each of which describes the result of a linear ADD operation.</param>
		/// <returns>Returns S_OK if the function succeeds, or one of the OLE-defined error codes if not.</returns>
		public virtual int AddItemWithSpecific(
			uint itemidLoc, 
			VSADDITEMOPERATION dwAddItemOperation, 
			string pszItemName, 
			uint cFilesToOpen, 
			string[] rgpszFilesToOpen, 
			IntPtr hwndDlgOwner, 
			uint grfEditorFlags, 
			ref Guid rguidEditorType, 
			string pszPhysicalView, 
			ref Guid rguidLogicalView, 
			VSADDRESULT[] pResult)
		{		
			bool fCreateNew = false;
			
			if (dwAddItemOperation == VSADDITEMOPERATION.VSADDITEMOP_CLONEFILE)
				fCreateNew = true;
			else if (dwAddItemOperation != VSADDITEMOPERATION.VSADDITEMOP_OPENFILE)
				return VSConstants.E_NOTIMPL;			

			// Exactly one selected node is needed to act as the default parent for the new items.
			ArrayList selectedNodes = this.GetSelectedItems();
			if (selectedNodes.Count != 1)
				return VSConstants.E_UNEXPECTED;

			uint nItemsWithoutError = 0;
			// A file is skipped when it is refused, yields no item, or finds no parent; success
			// means at least one file was added.
			for (uint i = 0; i < cFilesToOpen; i++)
			{
				if (this.CanFileBeAdded(rgpszFilesToOpen[i]))
				{
					VsHierarchyNode item = CreateItem(rgpszFilesToOpen[i], fCreateNew);
					if (item == null)
						continue;

					VsHierarchyNode parent = selectedNodes[0] as VsHierarchyNode;

					// When the selected node cannot hold the item, the project picks its own
					// parent, and the file is dropped if there is none.
					if (!CanNodePersistItem(parent, item))					
					{
						parent = this.GetDefaultNode(item);
						if (parent == null)
							continue;
					}
				
					int hr = parent.AddItem(item);
					if (hr == VSConstants.S_OK)
						nItemsWithoutError++;
				}					
			}

			if (nItemsWithoutError == 0)
			{
				// pResult must have at least one element; only one overall result is reported, not
				// one per file.
				pResult[0] = VSADDRESULT.ADDRESULT_Failure;
				return VSConstants.E_FAIL;
			}	
			
			pResult[0] = VSADDRESULT.ADDRESULT_Success;			
			
			return VSConstants.S_OK;
		}
		/// <summary>
		/// Creates a new file name, based on a suggested root and extension.
		/// </summary>
		/// <param name="itemidLoc">The identifier of the folder within the project subtree.</param>
		/// <param name="pszExt">
		/// Pointer to an extension, including the period, to be used for the file name. 
		/// If NULL, the extension will not be appended to the file name.
		/// </param>
		/// <param name="pszSuggestedRoot">The suggested root to be combined to create a new file name.</param>
		/// <param name="pbstrItemName">A new name generated by the project, based on the suggested root specified.</param>
		/// <returns></returns>
		public virtual int GenerateUniqueItemName(uint itemidLoc, string pszExt, string pszSuggestedRoot, out string pbstrItemName)
		{
			pbstrItemName = string.Empty;
			return VSConstants.E_NOTIMPL;

		}

		/// <summary>
		/// Gets the project item moniker of the specified project item ID. 
		/// </summary>
		/// <param name="itemid">The ItemID.</param>
		/// <param name="ppSP">Pointer to an interface of IOleServiceProvider that returns a service provider.</param>
		/// <returns></returns>
		public int GetItemContext(uint itemid, out Microsoft.VisualStudio.OLE.Interop.IServiceProvider ppSP)
		{
			ppSP = null;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Gets the project item moniker of the specified project item ID.
		/// </summary>
		/// <param name="itemid">Identifies the project item.</param>
		/// <param name="pbstrMkDocument">The BSTR containing the moniker string</param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code</returns>		
		public virtual int GetMkDocument(uint itemid, out string pbstrMkDocument)
		{
			pbstrMkDocument = string.Empty;
			VsHierarchyNode node = this.GetItem(itemid);

			if (node == null)
				return VSConstants.E_INVALIDARG;

			pbstrMkDocument = node.Moniker;

			return VSConstants.S_OK;
		}
		/// <summary>
		/// Determines whether the given document is part of the project.
		/// </summary>
		/// <param name="pszMkDocument">The path of the document to check.</param>
		/// <param name="pfFound">TRUE indicates that the document is within the project, while FALSE indicates that the document is not within this project.
		/// Even if pfFound is FALSE, the value returned is S_OK, because the method is indeed able to determine that the document is not in this project.
		/// (When the owner specified in pszMkDocument does not match the source control provider, the method can still answer the question.)
		/// </param>
		/// <param name="pdwPriority">A VSDOCUMENTPRIORITY value</param>
		/// <param name="pitemid">The ItemID of the given project item.</param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code</returns>		
		public virtual int IsDocumentInProject(
			string pszMkDocument, 
			out int pfFound, 
			VSDOCUMENTPRIORITY[] pdwPriority, 
			out uint pitemid)
		{			
			pfFound = 0;
			// uint.MaxValue matches the host's VSITEMID_NIL when the document is not found.
			pitemid = uint.MaxValue;

			VsHierarchyNode node = this.GetItem(pszMkDocument);
			if (node != null)
			{
				pfFound = 1;
				pitemid = node.ItemId;
				
				// Known items get Standard or CanAddAsNonMember; unknown files get NonMember or
				// External if they can be added, else Unsupported.
				if (this.CanFileBeAMember(pszMkDocument))
					pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Standard;				
				else
					pdwPriority[0] = VSDOCUMENTPRIORITY.DP_CanAddAsNonMember;
			}
			else if (this.CanFileBeAdded(pszMkDocument))
			{
				if (this.CanFileBeAMember(pszMkDocument))
					pdwPriority[0] = VSDOCUMENTPRIORITY.DP_NonMember;
				else
					pdwPriority[0] = VSDOCUMENTPRIORITY.DP_External;				
			}
			else
			{
				pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Unsupported;
			}						
			return VSConstants.S_OK;
		}
		/// <summary>
		/// Removes a specified project from the project hierarchy.
		/// </summary>
		/// <param name="dwReserved"> Reserved for future use.</param>
		/// <param name="itemid">Identifies the project to be removed from the hierarchy.</param>
		/// <param name="pfResult"></param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code.</returns>		
		public virtual int RemoveItem(uint dwReserved, uint itemid, out int pfResult)
		{
			pfResult = 0;
			return VSConstants.E_NOTIMPL;			
		}
		/// <summary>
		/// Opens an editor and loads a project item, using the project manager if the specified open type is not physical view.
		/// </summary>
		/// <param name="itemid">The ItemID.</param>
		/// <param name="rguidEditorType">A Guid of the editor type.</param>
		/// <param name="pszPhysicalView">The view name, depending on the value of rguidLogicalView.</param>
		/// <param name="rguidLogicalView">The file name view to use. The only supported value for this parameter is LOGVIEWID_Primary.</param>
		/// <param name="punkDocDataExisting">If NULL, the document is created by calling GetDocData. </param>
		/// <param name="ppWindowFrame">An IVsWindowFrame pointer associated with the newly opened document.</param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code</returns>		
		public virtual int ReopenItem(
			uint itemid, 
			ref Guid rguidEditorType, 
			string pszPhysicalView, 
			ref Guid rguidLogicalView, 
			IntPtr punkDocDataExisting, 
			out IVsWindowFrame ppWindowFrame)
		{
			ppWindowFrame = null;
			VsHierarchyNode item = this.GetItem(itemid);

			if (item != null && this.OpenItemEditor(item, rguidLogicalView))
			{
				ppWindowFrame = item.WindowFrame;
				return VSConstants.S_OK;
			}

			return VSConstants.E_FAIL;			
		}

		/// <summary>
		/// Opens the project item. Used to reopen using an editor with physical view running.
		/// </summary>
		/// <param name="itemid">The ItemID.</param>
		/// <param name="rguidLogicalView">The GUID of the view. This parameter is only supported for constant LOGVIEW_Primary or GUID_NULL.</param>
		/// <param name="punkDocDataExisting">If NULL, the document is created by calling GetDocData.</param>
		/// <param name="ppWindowFrame">An IVsWindowFrame pointer.</param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code</returns>		
		public virtual int OpenItem(
			uint itemid, 
			ref Guid rguidLogicalView, 
			IntPtr punkDocDataExisting, 
			out IVsWindowFrame ppWindowFrame)
		{
			Guid empty = Guid.Empty;
			int res = this.OpenItemWithSpecific(itemid, 1, ref empty, string.Empty, ref rguidLogicalView, 
				punkDocDataExisting, out ppWindowFrame);
			return res;
		}
		/// <summary>
		/// Opens the window where the specified item is to be displayed, using a specified editor or extended editor information.
		/// </summary>
		/// <param name="itemid">The ItemID.</param>
		/// <param name="grfEditorFlags">Only a single editor flag is supported— EDITORFLAGS_OPEN _VSDOCDATA_UPCAST.</param>
		/// <param name="rguidEditorType">The GUID of the specific CLSID of an editor, or GUID_VSDocDataTypeCode if you don’t know which is needed (in other words, in the cases where the project type should not be determining the editor). When using GUID_VSDocDataTypeCode, the environment uses the value in pszPhysicalView to open a code editor. If GUID_VsDocDataTypeCode is used and pszPhysicalView is empty or NULL, the code editor is chosen based on the extension.</param>
		/// <param name="pszPhysicalView">(Not used in languages) Overrides the default view with a specific view. This view will be sent to the IVsEditorFactory indicated by rguidEditorType.</param>
		/// <param name="rguidLogicalView">The specified view GUID.</param>
		/// <param name="punkDocDataExisting">If NULL, the document is created by calling GetDocData. </param>
		/// <param name="ppWindowFrame">An IVsWindowFrame pointer.</param>
		/// <returns></returns>
		public virtual int OpenItemWithSpecific(
			uint itemid, 
			uint grfEditorFlags, 
			ref Guid rguidEditorType, 
			string pszPhysicalView, 
			ref Guid rguidLogicalView, 
			IntPtr punkDocDataExisting, 
			out IVsWindowFrame ppWindowFrame)
		{	
			ppWindowFrame = null;
			VsHierarchyNode node = this.GetItem(itemid);

			if (node == null)
				return VSConstants.E_FAIL;
			
			// An editor that fails to open is reported as a cancelled save prompt, not as E_FAIL.
			if (!this.OpenItemEditor(node, rguidLogicalView))
				return VSConstants.OLE_E_PROMPTSAVECANCELLED;
			
			ppWindowFrame = node.WindowFrame;

			return VSConstants.S_OK;
		}

		/// <summary>
		/// Identifies to the project manager that the new document has been saved under a new name using Save As or has been moved.
		/// </summary>
		/// <param name="pszMkDocumentOld">The document’s former name.</param>
		/// <param name="pszMkDocumentNew">The document’s current name.</param>
		/// <param name="punkWindowFrame"></param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code</returns>		
		public virtual int TransferItem(string pszMkDocumentOld, string pszMkDocumentNew, IVsWindowFrame punkWindowFrame)
		{
			return VSConstants.E_NOTIMPL;
		}
		#endregion

		#region IVsSelectionEvents Members
		/// <summary>
		/// Called when a command UI context has changed.
		/// </summary>
		/// <param name="dwCmdUICookie">The value that was passed to the UICONTEXT parameter of the AdviseShellPropertyContext property function.</param>
		/// <param name="fActive">This method is called when the UI context for which you are listening becomes active or inactive.
		/// If fActive is true, the UI context is now active; otherwise, it is inactive.</param>
		/// <returns>Returns S_OK.</returns>		
		public virtual int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive)
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Called when a shell property value changes.
		/// </summary>
		/// <param name="elementid">The shell property that changed. </param>
		/// <param name="varValueOld">The previous value.</param>
		/// <param name="varValueNew">The new value.</param>
		/// <returns>Returns S_OK.</returns>		
		public virtual int OnElementValueChanged(uint elementid, object varValueOld, object varValueNew)
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Called when the element selection of a hierarchy changes.
		/// </summary>
		/// <param name="pHierOld">The old hierarchy.</param>
		/// <param name="itemidOld">The old item.</param>
		/// <param name="pMISOld">The container that holds the old item objects in case of multiple selection.</param>
		/// <param name="pSCOld">The old selection container.</param>
		/// <param name="pHierNew">The new hierarchy.</param>
		/// <param name="itemidNew">The new item.</param>
		/// <param name="pMISNew"> The container that holds the new item objects in case of multiple selection.</param>
		/// <param name="pSCNew">The new selection container.</param>
		/// <returns>Returns S_OK if the function succeeds, or one of the OLE-defined error codes</returns>		
		public virtual int OnSelectionChanged(
			IVsHierarchy pHierOld,
			uint itemidOld,
			IVsMultiItemSelect pMISOld,
			ISelectionContainer pSCOld,
			IVsHierarchy pHierNew,
			uint itemidNew,
			IVsMultiItemSelect pMISNew,
			ISelectionContainer pSCNew)
		{
			// Only the cache is invalidated; the selection is read again when it is next needed.
			this.m_needSelectedNodes = true;
			return VSConstants.S_OK;
		}

		#endregion

		#region IVsGetCfgProvider members
		/// <summary>
		/// Called when debug engine want to get Configuration Provider.
		/// </summary>
		/// <param name="ppCfgProvider">Gets a IVsCfgProvider object that represents the configuration provider for this project.</param>
		/// <returns></returns>
		public int GetCfgProvider(out IVsCfgProvider ppCfgProvider)
		{
			ppCfgProvider = cfgProvider;
			if (cfgProvider != null)
				return VSConstants.S_OK;
			else
				return VSConstants.E_NOTIMPL;
		}

		#endregion

		#region IPersistFileFormat override
		/// <summary>
		/// Gets the class identifier of the project.
		/// </summary>
		/// <param name="pClassID">The project type GUID.</param>
		/// <returns>Returns S_OK.</returns>
		public int GetClassID(out Guid pClassID)
		{
			pClassID = this.ProjectType;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Gets the current file name.
		/// </summary>
		/// <param name="ppszFilename">Full path to the current file.</param>
		/// <param name="pnFormatIndex">A 0-based offset into the formats array that holds the current format GUID.</param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code.</returns>
		public int GetCurFile(out string ppszFilename, out uint pnFormatIndex)
		{
			ppszFilename = this.documentName;
			pnFormatIndex = 0;
			string ext = Path.GetExtension(this.documentName);
			// FormatList holds alternating description and pattern entries separated by ';', and
			// patterns sit at odd indexes. With "Db (*.dbp);*.dbp;All;*.*", ".dbp" matches index
			// 1, so the format index is 1 >> 1 = 0.
			string[] formats = this.FormatList.Split(';');

			for (int i = 1; i < formats.Length; i += 2)
			{
				// Substring(1) drops the leading '*' of the pattern, so "*.dbp" is compared to the
				// extension ".dbp" without case.
				if (String.Compare(ext, formats[i].Substring(1), true) == 0)
				{
					pnFormatIndex = (uint)(i >> 1);
					break;
				}
			}
			return VSConstants.S_OK;
		}
		/// <summary>
		/// Gets the project stipulation string for filtering displayed/opened by the Open_File dialog.
		/// </summary>
		/// <param name="ppszFormatList">A pointer to the format list string. The Open_File dialog uses the string to filter file types that can be opened by the dialog.</param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code.</returns>
		public virtual int GetFormatList(out string ppszFormatList)
		{
			// The host expects entries separated by newlines and ending in one. An empty
			// FormatList gives "\n".
			ppszFormatList = this.FormatList.Replace(';', '\n');
			if (ppszFormatList.LastIndexOf("\n") != ppszFormatList.Length - 1)
				ppszFormatList += "\n";
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Is used to initialize the new project.
		/// </summary>
		/// <param name="nFormatIndex">A 0-based offset into the formats array that holds the current format GUID.</param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code.</returns>
		public virtual int InitNew(uint nFormatIndex)
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Called when the project is dirty, not for it's children.
		/// </summary>
		/// <param name="pfIsDirty">TRUE, if the item is dirty, otherwise FALSE.</param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code.</returns>		
		public virtual int IsDirty(out int pfIsDirty)
		{
			pfIsDirty = this.Dirty ? 1 : 0;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Re-opens the open file described by either pszFilename or grfMode.
		/// </summary>
		/// <param name="pszFilename">The name of the file to load.</param>
		/// <param name="grfMode">Mode flags from the STGM constants enumeration, defined in objidl.h. 
		/// Null indicates to use mode flags from the project file load.</param>
		/// <param name="fReadOnly">It must be different than 0, if you want load the file as readonly.</param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code.</returns>
		public int Load(string pszFilename, uint grfMode, int fReadOnly)
		{
			if (!Load(pszFilename, fReadOnly != 0))
				return VSConstants.E_FAIL;

			return VSConstants.S_OK;
		}
        
		/// <summary>
		/// Is used to save project to the file.
		/// </summary>
		/// <param name="pszFilename">The name of the file to which the current file should be saved.</param>
		/// <param name="fRemember">It must be different than 0, if you need to make the current file as the file for making subsequent changes.</param>
		/// <param name="nFormatIndex">A 0-based offset into the formats array that holds the current format GUID</param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code.</returns>
		public int Save(string pszFilename, int fRemember, uint nFormatIndex)
		{
			// The save writes a copy unless fRemember is set, and only a remembered save clears
			// the dirty flag.
			if (!Save(pszFilename, fRemember == 0))
				return VSConstants.E_FAIL;

			if (fRemember != 0)
				Dirty = false;

			return VSConstants.S_OK;
		}

		/// <summary>
		/// Used by project to know if it can write to a file now.
		/// </summary>
		/// <param name="pszFilename">The name of the file to which the project manager is requesting to save.</param>
		/// <returns>Returns S_OK if the method succeeds, otherwise it returns an OLE error code.</returns>
		public virtual int SaveCompleted(string pszFilename)
		{
			return VSConstants.S_OK;
		}
		#endregion		

		#region IDisposable override
		/// <summary>
		/// Clears hash. Releases some members.
		/// </summary>
		public void Dispose()
		{
			if (itemsWithMoniker != null)
			{
				itemsWithMoniker.Clear();
				itemsWithMoniker = null;
			}

			// A zero cookie means selection events were never advised or have been unadvised, so
			// Dispose can run more than once.
			if (selEventsCookie != 0)
			{
				IVsMonitorSelection selMonitor = 
					systemServiceProvider.GetService(typeof(SVsShellMonitorSelection)) 
						as IVsMonitorSelection; 
	
				selMonitor.UnadviseSelectionEvents(selEventsCookie);
				selEventsCookie = 0;
			}
		}
		#endregion
	}
}
