using System;
using System.Collections;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools
{
	/// <summary>
	/// One level of the object browser tree: the children of one hierarchy node whose list type
	/// matches this list's type, plus a cache of the sublists handed out for them.
	/// </summary>
	public class VsObjectList : IVsObjectList, IDisposable
	{
		protected uint updateCounter;
		protected uint changes;
		protected IHierarchy hierarchy;
		protected INode item;
		protected _LIB_LISTTYPE listType;
		protected VsLibrary library;
		protected Hashtable typeLists;
		protected ArrayList children;

		/// <summary>
		/// Children are gathered once here. A null hierarchy leaves the list empty. Children whose
		/// object type has no mapping, or whose type differs from this list's, are left out.
		/// </summary>
		public VsObjectList(VsLibrary lib, IHierarchy hier, INode node, _LIB_LISTTYPE type)
		{
			library = lib;
			hierarchy = hier;
			item = node;
			listType = type;
			typeLists = new Hashtable();
			children = new ArrayList();

			if (hierarchy != null)
			{
				IList lst = hierarchy.GetChildren(item);
				foreach (INode child in lst)
				{
					uint flags;
					_LIB_LISTTYPE childType;

					// Only the list type filters children here; the category is used later by
					// GetCategoryField.
					if (GetObjectListType(child, out childType, out flags))
						if (childType == listType)
							children.Add(child);
				}
			}
		}

		public IHierarchy Hierarchy
		{
			get { return hierarchy; }
		}

		public INode Item
		{
			get { return item; }
		}

		public void Invalidate()
		{
			Invalidate(_VSTREEITEMCHANGESMASK.TCT_TOOMANYCHANGES);
		}

		/// <summary>
		/// Clearing disposes the cached sublists and empties the children. Bumping the counter is
		/// what makes the browser ask again through UpdateCounter. The children are not refilled
		/// here, so the list stays empty until a new list is built.
		/// </summary>
		public void Invalidate(_VSTREEITEMCHANGESMASK flags)
		{
			ClearLists();

			changes = (uint)flags;
			updateCounter++;
		}

		/// <summary>
		/// Maps a database object to the browser list it belongs in and the category value shown
		/// for it. Returns false for non object nodes and unmapped types; the outputs then stay at
		/// LLT_DEFEREXPANSION and 0.
		/// </summary>
		private bool GetObjectListType(INode item, out _LIB_LISTTYPE type, out uint category)
		{
			// These defaults also apply when the node is null, which GetCategoryField relies on.
			type = _LIB_LISTTYPE.LLT_DEFEREXPANSION;
			category = 0;

			if (!(item is ObjectViewItemNode))
				return false;

#if PROVIDER_PARTS
			switch (((ObjectViewItemNode)item).Object.Type)
			{
				case DbObjectType.Table:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					category = 4;
					break;
				case DbObjectType.Procedure:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					category = 4096;
					break;
				case DbObjectType.Synonym:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					category = 8192;
					break;
				case DbObjectType.View:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					category = 16;
					break;
				case DbObjectType.SystemTable:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					category = 2;
					break;
				case DbObjectType.Package:
					type = _LIB_LISTTYPE.LLT_CLASSES;
					category = 256;
					break;
				case DbObjectType.Type:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					category = 512;
					break;
				case DbObjectType.Function:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					category = 8;
					break;
				case DbObjectType.Index:
					type = _LIB_LISTTYPE.LLT_CLASSES;
					category = 8;
					break;
				case DbObjectType.Trigger:
					type = _LIB_LISTTYPE.LLT_CLASSES;
					category = 2;
					break;
				case DbObjectType.Constraint:
					// Constraints get no category and keep 0.
					type = _LIB_LISTTYPE.LLT_NAMESPACES;
					break;
				case DbObjectType.ForeignKey:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					category = 128;
					break;
				case DbObjectType.Event:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					category = 1;
					break;
				case DbObjectType.Column:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					category = 32;
					break;
				case DbObjectType.Unique:
					type = _LIB_LISTTYPE.LLT_CLASSES;
					category = 2048;
					break;
				default:
					return false;
			}

			return true;
#else
			// The object view nodes' list types and categories name DbObjectType, which stands nowhere.
			return false;
#endif
		}

		/// <summary>
		/// Returns null for an index past the end, including VSITEMID_NIL, and after Dispose.
		/// Callers treat null as "no such item".
		/// </summary>
		protected virtual INode GetItem(uint index)
		{
			if (children == null || index >= children.Count)
				return null;

			return (children[(int)index] as INode);
		}

		protected virtual int GetNumItems()
		{
			return children == null ? 0 : children.Count;
		}

		/// <summary>
		/// Sublists are disposed before the table is cleared, so their own caches are released as
		/// well.
		/// </summary>
		protected void ClearLists()
		{
			if (typeLists != null)
			{
				foreach (DictionaryEntry ent in typeLists)
				{
					if (ent.Value is IDisposable)
						((IDisposable)ent.Value).Dispose();
				}

				typeLists.Clear();
			}

			if (children != null)
				children.Clear();
		}

		#region IVsObjectList
		
		public int CanDelete(uint index, out int pfOK)
		{
			pfOK = 0;
			return VSConstants.S_OK;
		}

		public int DoDelete(uint index, uint grfFlags)
		{
			return VSConstants.E_FAIL;
		}

		/// <summary>
		/// Only "go to definition" is offered. GoToSource handles it through the node's
		/// double-click action.
		/// </summary>
		public int CanGoToSource(uint index, VSOBJGOTOSRCTYPE SrcType, out int pfOK)
		{
			pfOK = 0;

			if (SrcType == VSOBJGOTOSRCTYPE.GS_DEFINITION)
				pfOK = 1;

			return VSConstants.S_OK;
		}

		public int GoToSource(uint index, VSOBJGOTOSRCTYPE SrcType)
		{
			INode child = GetItem(index);

			if (child != null)
				child.OnDoubleClick();

			return VSConstants.S_OK;
		}

		public int CanRename(uint index, string pszNewName, out int pfOK)
		{
			pfOK = 0;
			return VSConstants.S_OK;
		}

		public int DoRename(uint index, string pszNewName, uint grfFlags)
		{
			return VSConstants.E_FAIL;
		}

		public int CountSourceItems(uint index, out IVsHierarchy ppHier, out uint pItemid, out uint pcItems)
		{
			ppHier = null;
			pItemid = VSConstants.VSITEMID_NIL;
			pcItems = 0;

			return VSConstants.E_NOTIMPL;
		}

		public int GetMultipleSourceItems(uint index, uint grfGSI, uint cItems, VSITEMSELECTION[] rgItemSel)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int EnumClipboardFormats(uint index, uint grfFlags, uint celt, VSOBJCLIPFORMAT[] rgcfFormats, uint[] pcActual)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int GetClipboardFormat(uint index, uint grfFlags, FORMATETC[] pFormatetc, STGMEDIUM[] pMedium)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int GetExtendedClipboardVariant(uint index, uint grfFlags, VSOBJCLIPFORMAT[] pcfFormat, out object pvarFormat)
		{
			pvarFormat = null;
			return VSConstants.E_NOTIMPL;
		}

		public int FillDescription(uint index, uint grfOptions, IVsObjectBrowserDescription2 pobDesc)
		{
			return VSConstants.E_NOTIMPL;
		}

		/// <summary>
		/// Reports E_NOTIMPL both when the index is out of range and when the node has no browse
		/// object.
		/// </summary>
		public int GetBrowseObject(uint index, out object ppdispBrowseObj)
		{
			ppdispBrowseObj = null;

			if (hierarchy == null)
				return VSConstants.E_UNEXPECTED;

			INode child = GetItem(index);

			if (child != null)
				ppdispBrowseObj = child.GetBrowseObject();

			if (ppdispBrowseObj == null)
				return VSConstants.E_NOTIMPL;

			return VSConstants.S_OK;
		}

		public int GetCapabilities(out uint pgrfCapabilities)
		{
			pgrfCapabilities = 0;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// For an out-of-range index, only the class and member type categories fail. The other
		/// categories still answer with fixed values.
		/// </summary>
		public virtual int GetCategoryField(uint index, LIB_CATEGORY Category, out uint pfCatField)
		{
			pfCatField = 0;

			INode child = GetItem(index);
			if (child == null && index != VSConstants.VSITEMID_NIL)
			{
				if (Category == LIB_CATEGORY.LC_CLASSTYPE ||
					Category == LIB_CATEGORY.LC_MEMBERTYPE)
					return VSConstants.E_INVALIDARG;
			}

			_LIB_LISTTYPE type;
			uint category;

			GetObjectListType(child, out type, out category);

			switch (Category)
			{
				case LIB_CATEGORY.LC_LISTTYPE:
					// VSITEMID_NIL asks about the list itself. An item reports every list type it
					// could be expanded into.
					if (index == VSConstants.VSITEMID_NIL)
					{
						pfCatField = (uint)listType;
					}
					else
					{
						pfCatField = (uint)_LIB_LISTTYPE.LLT_NAMESPACES | (uint)_LIB_LISTTYPE.LLT_CLASSES |
									(uint)_LIB_LISTTYPE.LLT_MEMBERS | (uint)_LIB_LISTTYPE.LLT_DEFINITIONS |
									(uint)_LIB_LISTTYPE.LLT_REFERENCES;
					}
					break;

				case LIB_CATEGORY.LC_VISIBILITY:
					pfCatField = (uint)_LIBCAT_VISIBILITY.LCV_VISIBLE;
					break;

				case LIB_CATEGORY.LC_MEMBERTYPE:
				case LIB_CATEGORY.LC_CLASSTYPE:
					// The same per-object value serves both class and member categories, so Index
					// and Function both read as 8 despite being in different list types.
					pfCatField = category;
					break;

				case LIB_CATEGORY.LC_CLASSACCESS:
					pfCatField = (uint)_LIBCAT_CLASSACCESS.LCCA_PUBLIC;
					break;

				case LIB_CATEGORY.LC_MEMBERACCESS:
					pfCatField = (uint)_LIBCAT_MEMBERACCESS.LCMA_PUBLIC;
					break;
			}

			return VSConstants.S_OK;
		}

		public virtual int GetContextMenu(uint index, out Guid pclsidActive, out int pnMenuId, out IOleCommandTarget ppCmdTrgtActive)
		{
			pclsidActive = Guid.Empty;
			pnMenuId = 0;
			ppCmdTrgtActive = null;
			return VSConstants.E_NOTIMPL;
		}

		/// <summary>
		/// These flags are advertised even though rename, delete and drag-drop are refused or not
		/// implemented elsewhere in this class.
		/// </summary>
		public virtual int GetFlags(out uint pFlags)
		{
			pFlags = 0;
			pFlags |= (uint)_LIB_LISTCAPABILITIES.LLC_HASDESCPANE;
			pFlags |= (uint)_LIB_LISTCAPABILITIES.LLC_HASSOURCECONTEXT;
			pFlags |= (uint)_LIB_LISTCAPABILITIES.LLC_ALLOWDRAGDROP;
			pFlags |= (uint)_LIB_LISTCAPABILITIES.LLC_ALLOWRENAME;
			pFlags |= (uint)_LIB_LISTCAPABILITIES.LLC_ALLOWDELETE;
			pFlags |= (uint)_LIB_LISTCAPABILITIES.LLC_ALLOWSCCOPS;

			return VSConstants.S_OK;
		}

		public virtual int GetItemCount(out uint pCount)
		{
			pCount = (uint)GetNumItems();
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Assumes a non-null hierarchy that provides Images. A list built with a null hierarchy is
		/// empty, so every index returns E_FAIL before this point.
		/// </summary>
		public virtual int GetDisplayData(uint index, VSTREEDISPLAYDATA[] pData)
		{
			INode child = GetItem(index);

			if (child == null)
				return VSConstants.E_FAIL;

			pData[0].Image = pData[0].SelectedImage = (ushort)ServiceManager.ImageRepository.GetImageIndex(child.IconIndex);
			pData[0].hImageList = (IntPtr)hierarchy.Images.Handle;
			return VSConstants.S_OK;
		}

		public virtual int GetExpandable(uint index, out int pfExpandable)
		{
			INode child = GetItem(index);
			pfExpandable = (child == null || child.IsAlwaysLeaf) ? 0 : 1;
			return VSConstants.S_OK;
		}

		public int GetExpandable2(uint index, uint ListTypeExcluded, out int pfExpandable)
		{
			return GetExpandable(index, out pfExpandable);
		}

		/// <summary>
		/// Search-filtered requests are refused. Leaf nodes and bad indexes cannot be expanded.
		/// </summary>
		public virtual int GetList(uint index, uint ListType, uint flags, VSOBSEARCHCRITERIA[] pobSrch, out IVsObjectList pplist)
		{
			pplist = null;

			if ((flags & (uint)_LIB_LISTFLAGS.LLF_USESEARCHFILTER) != 0)
				return VSConstants.E_NOTIMPL;

			INode child = GetItem(index);

			if (child == null || child.IsAlwaysLeaf)
				return VSConstants.E_FAIL;

			// The cache key packs the index into the low 32 bits and the list type into the high
			// 32 bits. For example, index 3 with type 2 gives 0x0000000200000003, so each (item,
			// type) pair gets one cached sublist.
			long key = (long)index | ((long)ListType) << 32;

			VsObjectList lst = typeLists[key] as VsObjectList;

			if (lst == null)
			{
				// A sublist holds the same hierarchy and library. It is owned by this list and
				// disposed when this list is invalidated.
				lst = new VsObjectList(library, hierarchy, child, (_LIB_LISTTYPE)ListType);
				typeLists.Add(key, lst);
			}

			pplist = lst;

			return VSConstants.S_OK;
		}

		public int GetListChanges(ref uint pcChanges, VSTREELISTITEMCHANGE[] prgListChanges)
		{
			pcChanges = 0;
			return VSConstants.E_NOTIMPL;
		}

		public int GetSourceContext(uint index, IntPtr pszFilename, out uint pulLineNum)
		{
			pulLineNum = 0;
			return VSConstants.E_NOTIMPL;
		}

		public virtual int GetText(uint index, VSTREETEXTOPTIONS tto, out string pbstrText)
		{
			pbstrText = String.Empty;

			INode child = GetItem(index);

			if (child == null)
				return VSConstants.E_FAIL;

			pbstrText = child.Text;

			return VSConstants.S_OK;
		}

		/// <summary>
		/// The tooltip shows the node's edit text rather than its display text.
		/// </summary>
		public virtual int GetTipText(uint index, VSTREETOOLTIPTYPE eTipType, out string pbstrText)
		{
			pbstrText = String.Empty;

			INode child = GetItem(index);

			if (child == null)
				return VSConstants.E_FAIL;

			pbstrText = child.EditText;

			return VSConstants.S_OK;
		}

		public int GetUserContext(uint index, out object ppunkUserCtx)
		{
			ppunkUserCtx = null;
			return VSConstants.E_NOTIMPL;
		}

		public int GetExpandedList(uint index, out int pfCanRecurse, out IVsLiteTreeList pptlNode)
		{
			pfCanRecurse = 0;
			pptlNode = null;
			return VSConstants.E_NOTIMPL;
		}

		public int LocateExpandedList(IVsLiteTreeList ExpandedList, out uint iIndex)
		{
			iIndex = 0;
			return VSConstants.E_NOTIMPL;
		}

		public int GetNavigationInfo(uint index, VSOBNAVIGATIONINFO2[] pobNav)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int LocateNavigationInfo(VSOBNAVIGATIONINFO2[] pobNav, VSOBNAVNAMEINFONODE[] pobName, int fDontUpdate, out int pfMatchedName, uint[] pIndex)
		{
			pfMatchedName = 0;
			return VSConstants.E_NOTIMPL;
		}

		public int OnClose(VSTREECLOSEACTIONS[] ptca)
		{
			return VSConstants.S_OK;
		}

		public int QueryDragDrop(uint index, IDataObject pDataObject, uint grfKeyState, ref uint pdwEffect)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int DoDragDrop(uint index, IDataObject pDataObject, uint grfKeyState, ref uint pdwEffect)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int ShowHelp(uint index)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int ToggleState(uint index, out uint ptscr)
		{
			ptscr = 0;
			return VSConstants.E_NOTIMPL;
		}

		/// <summary>
		/// The browser compares this counter with its last value to decide whether to re-query the
		/// list.
		/// </summary>
		public int UpdateCounter(out uint pCurUpdate, out uint pgrfChanges)
		{
			pCurUpdate = updateCounter;
			pgrfChanges = changes;

			return VSConstants.S_OK;
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// After this, GetItem returns null and GetNumItems returns 0, because the children list
		/// is gone.
		/// </summary>
		public void Dispose()
		{
			ClearLists();
			typeLists = null;
			children = null;

			hierarchy = null;
			item = null;
			library = null;
		}

		#endregion
	}
}
