/*
 * Presents a node's children from an IHierarchy as an IVsObjectList for the object browser. A
 * child is kept only when GetListFlags maps its database object type to this list's list type, so
 * one tree node yields separate namespace, class and member lists. GetList creates child lists on
 * demand and caches them in typeLists, keyed by index and list type. Invalidate drops that cache,
 * refilters the children and bumps updateCounter, which UpdateCounter reports so the browser
 * requeries. Dispose releases cached lists recursively and clears the references.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools.DbObjects;
namespace JallaRel.DbTools
{
	/// <summary>
	/// Provides basic implementation of IVsObjectList.
	/// </summary>
	public class VsObjectList : IVsObjectList, IDisposable
	{
		/// <summary>
		/// Incremented by each Invalidate call; changes holds the mask passed to the most recent
		/// Invalidate.
		/// </summary>
		protected uint updateCounter = 0;
		protected uint changes;

		protected IHierarchy hierarchy;
		protected INode item;
		protected _LIB_LISTTYPE listType;
		protected VsLibrary library;
		/// <summary>
		/// Cache of the child lists created by GetList, keyed by a long that combines index and
		/// list type. The children list holds the filtered child nodes that are served by index.
		/// </summary>
		protected Hashtable typeLists;
		protected ArrayList children;
		
		/// <summary>
		/// With a null hierarchy no children are gathered, so the list stays empty and the
		/// index-based calls fail or return nothing.
		/// </summary>
		public VsObjectList(VsLibrary lib, IHierarchy hier, INode node, _LIB_LISTTYPE type)
		{
			library = lib;
			hierarchy = hier;
			item = node;
			listType = type;
			typeLists = new Hashtable();
			children = new ArrayList();
			
			if(hierarchy != null)
			{
				IList childList = hierarchy.GetChildren(item);
				uint flags;
				_LIB_LISTTYPE dummyType;  
				
				foreach(INode node2 in childList)
				{
					// GetListFlags returns false for nodes that are not DbObjectNode2 or whose
					// type code is unmapped, so those nodes never appear in any list.
					if(GetListFlags(node2, out dummyType, out flags) && dummyType == listType)
						children.Add(node2);
				}
			}
		}
		
		public IHierarchy Hierarchy
		{
			get {return hierarchy;}
		}

		public INode Item
		{
			get {return item;}
		}

		/// <summary>
		/// Invalidates this object list, so that VS will update it.
		/// </summary>
		public void Invalidate()
		{
			Invalidate((_VSTREEITEMCHANGESMASK)0xFFFF);
		}

		public void Invalidate(_VSTREEITEMCHANGESMASK flags)
		{
			// Children are cleared and rebuilt from the hierarchy here, and cached sub-lists are
			// dropped until VS asks for fresh lists through GetList.
			ClearLists();
			if(hierarchy != null && children != null)
			{
				uint nodeFlags;
				_LIB_LISTTYPE nodeType;
				foreach(INode node in hierarchy.GetChildren(item))
				{
					if(GetListFlags(node, out nodeType, out nodeFlags) && nodeType == listType)
						children.Add(node);
				}
			}
			// Stored for UpdateCounter; bumping the counter is what marks the browser's cached
			// view as stale.
			changes = (uint)flags;
			updateCounter++;
		}

		/// <summary>
		/// Maps a node's database object type code to the browser list type it belongs to, and to
		/// the class or member category flag that GetCategoryField reports. For example, code 0x800
		/// becomes a member-list entry flagged LCMT_METHOD. For null or non-DbObjectNode2 nodes and
		/// for unmapped codes it returns false and leaves the default type and zero flags.
		/// </summary>
		private bool GetListFlags(INode node, out _LIB_LISTTYPE type, out uint flags)
		{
			// Default values.
			type = (_LIB_LISTTYPE)0x100000;
			flags = 0;

			if(!(node is DbObjectNode2))
				return false;
			
			switch((long)(node as DbObjectNode2).GetDbObject().Type)
			{
				case 0x2:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					flags = (uint)_LIBCAT_MEMBERTYPE.LCMT_VARIABLE;
					break;
				case 0x8:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					flags = (uint)_LIBCAT_MEMBERTYPE.LCMT_CONSTANT;
					break;
				case 0x10:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					flags = (uint)_LIBCAT_MEMBERTYPE.LCMT_OPERATOR;
					break;
				case 0x20:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					flags = (uint)_LIBCAT_MEMBERTYPE.LCMT_FIELD;
					break;
				case 0x80:
					type = _LIB_LISTTYPE.LLT_CLASSES;
					flags = (uint)_LIBCAT_CLASSTYPE.LCCT_MAP;
					break;
				case 0x100:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					flags = (uint)_LIBCAT_MEMBERTYPE.LCMT_MAPITEM;
					break;
				case 0x400:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					flags = (uint)_LIBCAT_MEMBERTYPE.LCMT_FUNCTION;
					break;
				case 0x800:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					flags = (uint)_LIBCAT_MEMBERTYPE.LCMT_METHOD;
					break;
				case 0x1000:
					type = _LIB_LISTTYPE.LLT_CLASSES;
					flags = (uint)_LIBCAT_CLASSTYPE.LCCT_CLASS;
					break;
				case 0x2000:
					type = _LIB_LISTTYPE.LLT_CLASSES;
					flags = (uint)_LIBCAT_CLASSTYPE.LCCT_INTRINSIC;
					break;
				// Namespace entries carry no category flag, so flags stays zero.
				case 0x4000:
					type = _LIB_LISTTYPE.LLT_NAMESPACES;
					break;
				case 0x8000:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					flags = (uint)_LIBCAT_MEMBERTYPE.LCMT_TYPEDEF;
					break;
				case 0x10000:
					type = _LIB_LISTTYPE.LLT_CLASSES;
					flags = (uint)_LIBCAT_CLASSTYPE.LCCT_STRUCT;
					break;
				case 0x80000:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					flags = (uint)_LIBCAT_MEMBERTYPE.LCMT_PROPERTY;
					break;
				case 0x100000:
					type = _LIB_LISTTYPE.LLT_MEMBERS;
					flags = (uint)_LIBCAT_MEMBERTYPE.LCMT_DECLARATION;
					break;
				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns null for out-of-range indexes and after Dispose; callers turn that into E_FAIL
		/// or empty results.
		/// </summary>
		protected virtual INode GetItem(uint index)
		{
			if(children == null || index >= children.Count)
				return null;

			return children[(int)index] as INode;
		}

		protected virtual int GetNumItems()
		{
			return children == null ? 0 : children.Count;
		}

		/// <summary>
		/// Disposes each cached child list so that its own cached lists are released too, then
		/// empties the cache and the children. Callers that need the children again must refill
		/// them, as Invalidate does.
		/// </summary>
		protected void ClearLists()
		{
			if(typeLists != null)
			{
				foreach(DictionaryEntry de in typeLists)
				{
					if(de.Value is IDisposable)
						((IDisposable)de.Value).Dispose();
				}

				typeLists.Clear();
			}

			if(children != null)
				children.Clear();
		}
		
		/// <summary>
		/// Reporting zero in pfOK tells the browser deletion is not allowed, so DoDelete is not
		/// expected to run; CanRename does the same for DoRename.
		/// </summary>
		public int CanDelete(uint index, out int pfOK)
		{
			pfOK = 0;
			return 0;
		}

		public int DoDelete(uint index, uint grfFlags)
		{
			Debug.Assert(false, "CanDelete returned true so this should never be called.");
			return VSConstants.E_FAIL;
		}

		/// <summary>
		/// Only go-to-definition is offered. GoToSource then runs the node's double-click action
		/// for any source type, and returns success even for an invalid index.
		/// </summary>
		public int CanGoToSource(uint index, VSOBJGOTOSRCTYPE SrcType, out int pfOK)
		{
			pfOK = (SrcType == VSOBJGOTOSRCTYPE.GS_DEFINITION) ? 1 : 0;
			return 0;
		}

		public int GoToSource(uint index, VSOBJGOTOSRCTYPE SrcType)
		{
			INode item = this.GetItem(index);
			if(item != null)
				item.OnDoubleClick();

			return 0;
		}

		public int CanRename(uint index, string pszNewName, out int pfOK)
		{
			pfOK = 0;
			return 0;
		}

		public int DoRename(uint index, string pszNewName, uint grfFlags)
		{
			Debug.Assert(false, "CanRename returned true so this should never be called.");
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
		/// Fails with E_UNEXPECTED when there is no hierarchy, and with E_NOTIMPL when the index is
		/// out of range or the node has no browse object.
		/// </summary>
		public int GetBrowseObject(uint index, out object ppdispBrowseObj)
		{
			ppdispBrowseObj = null;
			
			if(hierarchy == null)
				return VSConstants.E_UNEXPECTED;
			
			INode item = this.GetItem(index);
			
			if(item != null)
				ppdispBrowseObj = item.GetBrowseObject();
			
			if(ppdispBrowseObj == null)
				return VSConstants.E_NOTIMPL;

			return 0;
		}
		
		public int GetCapabilities(out uint pgrfCapabilities)
		{
			pgrfCapabilities = 0;
			return 0;
		}
		
		/// <summary>
		/// Index ~0u asks about the list itself: for LC_LISTTYPE it returns this list's type, while
		/// any item index reports all five list types. For an item, class and member type come from
		/// GetListFlags, and an out-of-range item index is rejected only for those two categories.
		/// Visibility is always visible, and class and member access are always public.
		/// </summary>
		public virtual int GetCategoryField(uint index, LIB_CATEGORY Category, out uint pfCatField)
		{
			pfCatField = 0;
			INode item = this.GetItem(index);

			if(item == null && index != ~0u)
			{
				if(Category == LIB_CATEGORY.LC_CLASSTYPE ||
					Category == LIB_CATEGORY.LC_MEMBERTYPE)
					return VSConstants.E_INVALIDARG;
			}
			
			_LIB_LISTTYPE dummyType;
			uint flags;
			
			// The return value is ignored; for a null or unmapped node, flags stays zero.
			GetListFlags(item, out dummyType, out flags);

			switch(Category)
			{
				case LIB_CATEGORY.LC_LISTTYPE:
				{
					if(index == ~0u)
						pfCatField = (uint)listType;
					else
						pfCatField = (uint)(_LIB_LISTTYPE.LLT_NAMESPACES   |
							_LIB_LISTTYPE.LLT_CLASSES	        |
							_LIB_LISTTYPE.LLT_MEMBERS		            |
							_LIB_LISTTYPE.LLT_DEFINITIONS		            |
						   _LIB_LISTTYPE.LLT_REFERENCES);
				}
				break;
				case LIB_CATEGORY.LC_VISIBILITY:
				{
					pfCatField = (uint)_LIBCAT_VISIBILITY.LCV_VISIBLE;
				}
				break;
				case LIB_CATEGORY.LC_MEMBERTYPE:
				case LIB_CATEGORY.LC_CLASSTYPE:
				{
					pfCatField = flags;
				}
				break;
				case LIB_CATEGORY.LC_CLASSACCESS:
				{
					pfCatField = (uint)_LIBCAT_CLASSACCESS.LCCA_PUBLIC;
				}
				break;
				case LIB_CATEGORY.LC_MEMBERACCESS:
				{
					pfCatField = (uint)_LIBCAT_MEMBERACCESS.LCMA_PUBLIC;
				}
				break;
				default:
				{
					pfCatField = 0;
				}
				break;
			}

			return 0;
		}

		public virtual int GetContextMenu(
			uint index,
			out Guid pclsidActive,
			out int pnMenuId,
			out IOleCommandTarget ppCmdTrgtActive
			)
		{
			pclsidActive = Guid.Empty;
			pnMenuId = 0;
			ppCmdTrgtActive = null;
			
			return VSConstants.E_NOTIMPL;
		}

		public virtual int GetFlags(out uint pFlags)
		{
			pFlags = 0x00F6;
			return 0;
		}

		public virtual int GetItemCount(out uint pCount)
		{
			pCount = (uint)this.GetNumItems();
			return 0;
		}
		
		/// <summary>
		/// The image index is looked up from the node's IconIndex in the shared image repository
		/// and used for both the normal and selected states. The hierarchy's image list supplies
		/// the bitmaps.
		/// </summary>
		public virtual int GetDisplayData(uint index, VSTREEDISPLAYDATA[] pData)
		{
			INode item = this.GetItem(index);
			
			if(item == null)
				return VSConstants.E_FAIL;

			pData[0].Image = pData[0].SelectedImage =
				(ushort)ServiceManager.ImageRepository.GetImageIndex(item.IconIndex);
			pData[0].hImageList = hierarchy.Images.Handle;
			return 0;
		}
			
		/// <summary>
		/// Nodes marked always-leaf and invalid indexes report not expandable, matching GetList,
		/// which refuses to build lists for them.
		/// </summary>
		public virtual int GetExpandable(uint index, out int pfExpandable)
		{
			INode item = this.GetItem(index);

			pfExpandable = (item != null && !item.IsAlwaysLeaf) ? 1 : 0;
			return 0;
		}
		
		/// <summary>
		/// The excluded list type is ignored.
		/// </summary>
		public int GetExpandable2(uint index, uint ListTypeExcluded, out int pfExpandable)
		{
			return GetExpandable(index, out pfExpandable);
		}

		/// <summary>
		/// Search-filtered requests are refused. Otherwise a child's list is created once per index
		/// and list type and reused until Invalidate or Dispose clears the cache.
		/// </summary>
		public virtual int GetList(
			uint index,
			uint ListType, 
			uint flags,
			VSOBSEARCHCRITERIA[] pobSrch,
			out IVsObjectList pplist
			)
		{
			pplist = null;
			
			// Search filters not yet supported.
			if((flags & (uint)_LIB_LISTFLAGS.LLF_USESEARCHFILTER) != 0)
				return VSConstants.E_NOTIMPL;
				
			INode item = GetItem(index);

			if(item == null || item.IsAlwaysLeaf)
				return VSConstants.E_FAIL;

			// Build the dictionary key to find the correct list now
			long dictKey = index | ((long)ListType << 32);
			VsObjectList list = typeLists[dictKey] as VsObjectList;

			if(list == null)
			{
				list = new VsObjectList(library, hierarchy, item, (_LIB_LISTTYPE)ListType);
				typeLists.Add(dictKey, list);
			}

			pplist = list;
			return 0;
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

		/// <summary>
		/// Display text is the node's Text, while GetTipText shows its EditText instead.
		/// </summary>
		public virtual int GetText(uint index, VSTREETEXTOPTIONS tto, out string pbstrText)
		{
			pbstrText = String.Empty;
			INode item = this.GetItem(index);
			
			if(item == null)
				return VSConstants.E_FAIL;
				
			pbstrText = item.Text;
			return 0;
		}

		public virtual int GetTipText(uint index, VSTREETOOLTIPTYPE eTipType, out string pbstrText)
		{
			pbstrText = String.Empty;
			INode item = GetItem(index);
			
			if(item == null)
				return VSConstants.E_FAIL;

			pbstrText = item.EditText;
			return 0;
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

		public int LocateNavigationInfo(
			VSOBNAVIGATIONINFO2[] pobNav,
			VSOBNAVNAMEINFONODE[] pobName,
			int fDontUpdate,
			out int pfMatchedName,
			uint[] pIndex
			)
		{
			pfMatchedName = 0;
			return VSConstants.E_NOTIMPL;
		}

		public int OnClose(VSTREECLOSEACTIONS[] ptca)
		{
			return 0;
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
		/// The browser compares this counter with the value it saw before; a change means the list
		/// must be requeried, and pgrfChanges reports what changed.
		/// </summary>
		public int UpdateCounter(out uint pCurUpdate, out uint pgrfChanges)
		{
			pCurUpdate = updateCounter;
			pgrfChanges = changes;
			return 0;
		}

		/// <summary>
		/// After Dispose, children is null, so GetItem returns null, the item count is zero, and
		/// Invalidate skips rebuilding.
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
	}
}
