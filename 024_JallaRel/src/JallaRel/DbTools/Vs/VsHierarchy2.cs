/*
 * Acts as the root of a Visual Studio UI hierarchy. It turns item IDs from the shell into
 * VsHierarchyNode objects through GetItem and forwards property, save, reload and delete requests
 * to those nodes. Event sinks are kept in a table keyed by cookies, and NotifyNativeSink relays
 * node changes to them. Services are looked up first through the OLE provider stored by SetSite,
 * then through the managed provider. Command, drag and drop members only return default error
 * codes, so subclasses override them to add behaviour.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.OLE.Interop;

using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using IOleDataObject = Microsoft.VisualStudio.OLE.Interop.IDataObject;

namespace JallaRel.DbTools.Vs
{
    public class VsHierarchy2 : VsHierarchyNode,
		IVsUIHierarchy,
		IVsPersistHierarchyItem2,
		IVsHierarchyDeleteHandler,
		IVsHierarchyDropDataTarget,
		IVsHierarchyDropDataSource2,
		IOleCommandTarget
	{

		#region fields

		/// <summary>
		/// Next cookie to hand out. It starts at 1 and grows only after a successful Add, so the
		/// first two sinks get 1 and 2. A removed cookie is never reused.
		/// </summary>
		private uint cookie = 1;
		/// <summary>
		/// Set through SetProperty. While it is null, GetProperty reports both parent properties as
		/// not found.
		/// </summary>
		protected IVsHierarchy parentHierarchy;
		protected uint itemIdInParent = VSConstants.VSITEMID_NIL;
		protected System.IServiceProvider systemServiceProvider;
		protected IOleServiceProvider serviceProvider;
		/// <summary>
		/// Maps each cookie, stored as a boxed uint, to its sink. It is created on the first Advise
		/// and set back to null when the last sink is removed, so null means no listeners.
		/// </summary>
		Hashtable _iHierarchyEventSinks;

		#endregion

		#region constructor

		public VsHierarchy2()
		{
			this.itemId = VSConstants.VSITEMID_ROOT;
		}

		#endregion

		#region IService

		/// <summary>
		/// The OLE provider wins when both can supply the service. The result is null if neither
		/// provider is set or neither returns the service.
		/// </summary>
		public object GetService(Type serviceType)
		{
			object obj = null;

			if (serviceProvider != null)
				obj = VsHelper.GetService(serviceType, serviceProvider);

			if (obj == null && systemServiceProvider != null)
				obj = systemServiceProvider.GetService(serviceType);

			return obj;
		}

		#endregion

		#region properties

		public override bool GetProperty(VsHIProperty propId, out object pvar)
		{
			pvar = null;
			switch (propId)
			{
				case VsHIProperty.ParentHierarchy:
					if (parentHierarchy == null)
						return false;
					pvar = parentHierarchy;
					return true;
				case VsHIProperty.ParentHierarchyItemid:
					if (parentHierarchy == null)
						return false;
					// The item ID is kept as uint but handed out boxed as int. SetProperty
					// reverses this.
					pvar = (int)itemIdInParent;
					return true;
				case VsHIProperty.IconImgList:
					{
                        // With no ImageList the handle reported is 0.
                        int hImageList = (ImageList != null ? ImageList.Handle : (IntPtr)0).ToInt32();
						pvar = hImageList;
						return true;
					}
			}
			return base.GetProperty(propId, out pvar);
		}

		public override bool SetProperty(VsHIProperty propId, object var)
		{
			switch (propId)
            {
                case VsHIProperty.ParentHierarchy:
                    parentHierarchy = var as IVsHierarchy;
                    return true;
                case VsHIProperty.ParentHierarchyItemid:
                    // The value arrives as a boxed int, and unboxing straight to uint would throw
                    // InvalidCastException, so it is unboxed to int first and then converted.
                    itemIdInParent = (uint)(int)var;
                    return true;
            }
            return base.SetProperty(propId, var);
        }

        public virtual ImageList ImageList
        {
            get { return null; }
        }

		/// <summary>
		/// Selection sources are tried in order: the multi-item selection, then the selection
		/// container, then the single hierarchy and item pair. A later source is used only if the
		/// earlier ones produced no nodes. Items from hierarchies that are not VsHierarchyNode are
		/// skipped. A missing provider, a missing monitor service or a failed GetCurrentSelection
		/// yields an empty list.
		/// </summary>
		public virtual ArrayList GetSelectedItems()
		{
			ArrayList _selectedItems = new ArrayList();

			if (systemServiceProvider == null)
				return _selectedItems;

			IVsMonitorSelection ms = systemServiceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
			if (ms == null)
				return _selectedItems;

			int hr;
			IntPtr hierPtr = IntPtr.Zero;
			IntPtr selContainerPtr = IntPtr.Zero;
			uint itemId = VSConstants.VSITEMID_NIL;
			IVsMultiItemSelect mis = null;
			VsHierarchyNode curNode = null, curHier = null;
			uint i, selCount = 0;

			hr = ms.GetCurrentSelection(out hierPtr, out itemId, out mis, out selContainerPtr);
			if (hr != 0)
				return _selectedItems;

			if (mis != null)
			{
				int fSingleHierarchy;
				hr = mis.GetSelectionInfo(out selCount, out fSingleHierarchy);

				if (selCount != 0)
				{
					VSITEMSELECTION[] pos = new VSITEMSELECTION[selCount];
					hr = mis.GetSelectedItems(0, selCount, pos);

					for (i = 0; i < selCount; i++)
					{
						curNode = null;
						curHier = pos[i].pHier as VsHierarchyNode;
						if (curHier != null)
							curNode = curHier.GetItem(pos[i].itemid);
						if (curNode != null)
							_selectedItems.Add(curNode);
					}
				}
			}
			
			if (_selectedItems.Count == 0 && selContainerPtr != IntPtr.Zero)
			{

				// The same flag value is passed to CountObjects and GetObjects so that the count
				// matches the array that gets filled.
				ISelectionContainer sc = Marshal.GetObjectForIUnknown(selContainerPtr) as ISelectionContainer;
				if (sc != null)
				{
					hr = sc.CountObjects(2u, out selCount);
					if (selCount != 0)
					{
						object[] pobjs = new object[selCount];
						hr = sc.GetObjects(2u, selCount, pobjs);

						for (i = 0; i < selCount; i++)
						{
							curNode = pobjs[i] as VsHierarchyNode;
							if (curNode != null)
								_selectedItems.Add(curNode);
						}
					}
				}
			}

			if (_selectedItems.Count == 0 && 
				hierPtr != IntPtr.Zero && itemId != VSConstants.VSITEMID_NIL)
			{
				curHier = Marshal.GetObjectForIUnknown(hierPtr) as VsHierarchyNode;
				if (curHier != null)
				{
					curNode = curHier.GetItem(itemId);
					if (curNode != null)
						_selectedItems.Add(curNode);
				}
			}

			// GetCurrentSelection hands back referenced interface pointers, and they are released
			// here once the selection has been read.
			if (hierPtr != IntPtr.Zero)
				Marshal.Release(hierPtr);
			if (selContainerPtr != IntPtr.Zero)
				Marshal.Release(selContainerPtr);
			
			return _selectedItems;
        }

		public virtual void OnNotify(VsHierNotify notify, VsHierarchyNode item, params object[] args)
		{
			NotifyNativeSink(notify, item, args);
		}

		/// <summary>
		/// The sinks are copied to a list first, because a sink may unadvise during its callback
		/// and change the Hashtable. Each sink is checked again with ContainsValue before it is
		/// called, and the loop stops if the table was set to null.
		/// </summary>
		public void NotifyNativeSink(VsHierNotify notify, VsHierarchyNode item, params object[] args)
		{
			if (_iHierarchyEventSinks != null && item != null)
			{
				ArrayList iHierarchyEventSinksList = new ArrayList();
				foreach (DictionaryEntry wr in _iHierarchyEventSinks)
					iHierarchyEventSinksList.Add(wr.Value);

				for (int i = 0; i < iHierarchyEventSinksList.Count; ++i)
				{
					if (_iHierarchyEventSinks == null)
						return;

					if (_iHierarchyEventSinks.ContainsValue(iHierarchyEventSinksList[i]))
					{
						IVsHierarchyEvents sink = iHierarchyEventSinksList[i] as IVsHierarchyEvents;
						switch (notify)
						{
							case VsHierNotify.ItemAdded:
								// A new item is reported with the IDs of its parent, its previous
								// sibling and the item itself, in that order.
								sink.OnItemAdded(GetItemId(item.Parent),
									GetItemId(item.PrevSibling), GetItemId(item));
								break;
							case VsHierNotify.ItemRemoved:
								sink.OnItemDeleted(GetItemId(item));
								break;
							case VsHierNotify.ItemsAppended:
								sink.OnItemsAppended(GetItemId(item));
								break;
							case VsHierNotify.InvalidateItems:
								sink.OnInvalidateItems(GetItemId(item));
								break;
							case VsHierNotify.PropertyChanged:
								// For this notification args[0] must hold the changed property ID
								// as an int.
								sink.OnPropertyChanged(GetItemId(item), (int)args[0], 0);
								break;
						}
					}
				}
			}
		}


		/// <summary>
		/// Hooks for subclasses. By default they let the node answer for itself.
		/// </summary>
		public virtual bool GetItemProperty(VsHierarchyNode item, VsHIProperty propId, out object pvar)
		{
			return item.GetProperty(propId, out pvar);
		}

		public virtual bool SetItemProperty(VsHierarchyNode item, VsHIProperty propId, object var)
		{
			return item.SetProperty(propId, var);
		}

		#endregion

		#region Implementation of IOleServiceProvider

		public int GetSite(out IOleServiceProvider ppSP)
		{
			ppSP = serviceProvider;
			return VSConstants.S_OK;
		}


		/// <summary>
		/// A null site is rejected and the previous provider is kept.
		/// </summary>
		public int SetSite(IOleServiceProvider psp)
		{
			if (psp == null)
				return VSConstants.E_INVALIDARG;
			serviceProvider = psp;
			return VSConstants.S_OK;
		}

		#endregion

		#region Implementation of IVsPersistHierarchyItem2

		public virtual int QueryClose(out int pfCanClose)
		{
			pfCanClose = 1;
			return VSConstants.S_OK;
		}

		public virtual int Close()
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// The canonical name is the item ID in decimal, and ParseCanonicalName reverses it: item 5
		/// gives "5", which parses back to 5.
		/// </summary>
		public int GetCanonicalName(uint itemid, out string pbstrName)
		{
			pbstrName = "";
			if (!ValidateItem(itemid, null))
				return VSConstants.E_INVALIDARG;
			pbstrName = itemid.ToString();
			return VSConstants.S_OK;
		}

		public int ParseCanonicalName(string pszName, out uint pitemid)
		{
			pitemid = 0;

			try
			{
				pitemid = (uint)Convert.ToInt32(pszName);
				if (!ValidateItem(pitemid, null))
					return VSConstants.E_INVALIDARG;
			}
			catch
			{
				// Non-numeric text makes Convert.ToInt32 throw, which ends up here as
				// E_INVALIDARG.
				return VSConstants.E_INVALIDARG;
			}

			return VSConstants.S_OK;
		}

		public int GetGuidProperty(uint itemid, int propid, out Guid pguid)
		{
			pguid = Guid.Empty;

			object pvar;
			int hr = GetProperty(itemid, propid, out pvar);
			if (hr == VSConstants.S_OK)
				pguid = (Guid)pvar;

			return hr;
		}

		public int SetGuidProperty(uint itemid, int propid, ref Guid rguid)
		{
			Guid tmpVar = rguid;
			int hr = SetProperty(itemid, propid, tmpVar);
			return hr;
		}

		/// <summary>
		/// Returns E_INVALIDARG for an unknown item, S_OK when the node handles the property, and
		/// E_UNEXPECTED when it does not. An exception is traced, shown as an error message and
		/// reported as E_FAIL.
		/// </summary>
		public int GetProperty(uint itemid, int propid, out object pvar)
		{
			pvar = null;
			VsHierarchyNode item = GetItem(itemid);
			if (item == null)
				return VSConstants.E_INVALIDARG;
			try
			{
				if (GetItemProperty(item, (VsHIProperty)propid, out pvar) == true)
					return VSConstants.S_OK;
			}
			catch (Exception e)
			{
				Utils.Tracer.WriteException(e);
				ServiceManager.Messages.ShowError((IWin32Window)null, e);
				return VSConstants.E_FAIL;
			}
			return VSConstants.E_UNEXPECTED;
		}

		public int SetProperty(uint itemid, int propid, object var)
		{
			VsHierarchyNode item = GetItem(itemid);
			if (item == null)
				return VSConstants.E_INVALIDARG;
			try
			{
				if (SetItemProperty(item, (VsHIProperty)propid, var) == true)
					return VSConstants.S_OK;
			}
			catch (Exception e)
			{
				Utils.Tracer.WriteException(e);
				ServiceManager.Messages.ShowError((IWin32Window)null, e);
				return VSConstants.E_FAIL;
			}
			// For this property ID an unhandled set returns 1 instead of E_NOTIMPL.
			if (propid == -2026)
				return 1;
			return VSConstants.E_NOTIMPL;
		}

		/// <summary>
		/// The special IDs and any node that is not an IVsHierarchy (a null lookup included) are
		/// refused. The node's IUnknown reference is released once QueryInterface has run, so the
		/// caller owns only the reference for the requested interface.
		/// </summary>
		public int GetNestedHierarchy(uint itemid, ref Guid iidHierarchyNested, out IntPtr ppHierarchyNested, out uint pitemidNested)
		{
			ppHierarchyNested = IntPtr.Zero;
			pitemidNested = VSConstants.VSITEMID_NIL;
			if (itemid == VSConstants.VSITEMID_NIL || itemid == VSConstants.VSITEMID_ROOT || itemid == VSConstants.VSITEMID_SELECTION)
				return VSConstants.E_INVALIDARG;

			VsHierarchyNode item = GetItem(itemid);

			if (!(item is IVsHierarchy))
				return VSConstants.E_FAIL;

			ppHierarchyNested = Marshal.GetIUnknownForObject(item);

			IntPtr pHierarchy;

			Marshal.QueryInterface(ppHierarchyNested, ref iidHierarchyNested, out pHierarchy);
			Marshal.Release(ppHierarchyNested);

			ppHierarchyNested = pHierarchy;

			if (ppHierarchyNested == IntPtr.Zero)
				return VSConstants.E_NOINTERFACE;

			pitemidNested = item.ItemId;

			return VSConstants.S_OK;
		}

		public int AdviseHierarchyEvents(IVsHierarchyEvents pEventSink, out uint pdwCookie)
		{
			pdwCookie = 0;

			if (pEventSink == null)
				return VSConstants.E_INVALIDARG;

			if (_iHierarchyEventSinks == null)
			{
				_iHierarchyEventSinks = new Hashtable();
			}

			pdwCookie = cookie;
			try
			{
				// Hashtable.Add throws on a duplicate key. Because the catch returns before the
				// increment, the cookie counter does not advance on failure.
				_iHierarchyEventSinks.Add(pdwCookie, pEventSink);
			}
			catch (Exception e)
			{
				Utils.Tracer.WriteException(e);
				return VSConstants.E_FAIL;
			}

			++cookie;
			return VSConstants.S_OK;
		}

		public int UnadviseHierarchyEvents(uint dwCookie)
		{
			if (_iHierarchyEventSinks == null)
				return VSConstants.E_UNEXPECTED;

			try
			{
				// The key must be a uint to match the boxed uint used in Advise. Hashtable.Remove
				// does not throw for a missing key, so an unknown cookie still returns S_OK.
				_iHierarchyEventSinks.Remove(dwCookie);
			}
			catch (Exception e)
			{
				Utils.Tracer.WriteException(e);
				return VSConstants.E_INVALIDARG;
			}

			if (_iHierarchyEventSinks.Count == 0)
				_iHierarchyEventSinks = null;

			return VSConstants.S_OK;
		}

		public virtual int ExecCommand(uint itemid, ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			// The item ID is not used; every item shares the hierarchy's command handling.
			return Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
		}

		public virtual int QueryStatusCommand(uint itemid, ref Guid pguidCmdGroup, uint cCmds, 
			OLECMD[] prgCmds, IntPtr pCmdText)
		{
			return QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
		}

		public int Unused0()
		{
			return VSConstants.E_NOTIMPL;
		}

		public int Unused1()
		{
			return VSConstants.E_NOTIMPL;
		}

		public int Unused2()
		{
			return VSConstants.E_NOTIMPL;
		}

		public int Unused3()
		{
			return VSConstants.E_NOTIMPL;
		}

		public int Unused4()
		{
			return VSConstants.E_NOTIMPL;
		}

		/// <summary>
		/// When the caller passes document data that implements IVsPersistDocData, its own dirty
		/// state is used. Otherwise the node's Dirty flag decides.
		/// </summary>
		public int IsItemDirty(uint itemid, IntPtr punkDocData, out int pfDirty)
		{
			object doc;
			if (punkDocData != IntPtr.Zero)
			{
				doc = Marshal.GetObjectForIUnknown(punkDocData);
				if (doc is IVsPersistDocData)
					return (doc as IVsPersistDocData).IsDocDataDirty(out pfDirty);
			}

			VsHierarchyNode item = GetItem(itemid);
			if (item != null)
			{
				pfDirty = item.Dirty ? 1 : 0;
				return VSConstants.S_OK;
			}

			pfDirty = 0;
			return VSConstants.E_INVALIDARG;
		}

		public int SaveItem(VSSAVEFLAGS dwSave, string pszSilentSaveAsName, 
			uint itemid, IntPtr punkDocData, out int pfCanceled)
		{
			pfCanceled = 0;

			VsHierarchyNode item = GetItem(itemid);
			if (item == null)
				return VSConstants.E_INVALIDARG;

			// A new, never-saved item asked to save with no flags is switched to Save As so that
			// it gets a file name.
			if (item.NewUnsaved && dwSave == 0)
				dwSave = VSSAVEFLAGS.VSSAVE_SaveAs;

			// A failed save is reported as a cancel through pfCanceled while the call still
			// returns S_OK.
			if (!item.Save(dwSave))
				pfCanceled = 1;

			return VSConstants.S_OK;
		}

		public int IgnoreItemFileChanges(uint itemid, int fIgnore)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int IsItemReloadable(uint itemid, out int pfReloadable)
		{
			pfReloadable = 0;
			VsHierarchyNode item = GetItem(itemid);
			if (item == null)
				return VSConstants.E_INVALIDARG;

			pfReloadable = (item.Reloadble) ? 1 : 0;

			return VSConstants.S_OK;
		}

		public int ReloadItem(uint itemid, uint dwReserved)
		{
			VsHierarchyNode item = GetItem(itemid);
			if (item == null)
				return VSConstants.E_INVALIDARG;

			// An item that cannot be reloaded gives E_NOTIMPL, and a reload that returns false
			// gives E_FAIL.
			if (!item.Reloadble)
				return VSConstants.E_NOTIMPL;

			if (!item.Reload())
				return VSConstants.E_FAIL;

			return VSConstants.S_OK;
		}

		#endregion
		
		#region Implementation of IVsHierarchyDeleteHandler

		public int DeleteItem(uint dwDelItemOp, uint itemid)
		{
			int hr = VSConstants.E_FAIL;
			try
			{
				VsHierarchyNode item = GetItem(itemid);
				if (item == null)
					hr = VSConstants.E_FAIL;
				else
				{
					// An item without a parent removes itself through RemoveFromParent. Otherwise
					// the parent's RemoveItem supplies the HRESULT directly. In both cases storage
					// is deleted only for the delete-from-storage operation.
					if (item.Parent == null)
						hr = (item.RemoveFromParent(dwDelItemOp == (uint)__VSDELETEITEMOPERATION.DELITEMOP_DeleteFromStorage) ? VSConstants.S_OK : VSConstants.E_FAIL);
					else
						hr = item.Parent.RemoveItem(item, dwDelItemOp == (uint)__VSDELETEITEMOPERATION.DELITEMOP_DeleteFromStorage);
				}
			}
			catch (OperationAbortedException)
			{
				// An aborted operation is reported with the shell's code for a cancelled save
				// prompt.
				hr = VSConstants.OLE_E_PROMPTSAVECANCELLED;
			}
			return hr;
		}

		public int QueryDeleteItem(uint dwDelItemOp, uint itemid, out int pfCanDelete)
		{
			pfCanDelete = 0;
			VsHierarchyNode item = GetItem(itemid);
			if (item == null)
				return VSConstants.E_INVALIDARG;
			// Removal checks Removable and deletion checks Deletable. Any other operation code is
			// rejected.
			if (dwDelItemOp == (uint)__VSDELETEITEMOPERATION.DELITEMOP_RemoveFromProject)
				pfCanDelete = item.Removable ? 1 : 0;
			else if (dwDelItemOp == (uint)__VSDELETEITEMOPERATION.DELITEMOP_DeleteFromStorage)
				pfCanDelete = item.Deletable ? 1 : 0;
			else
				return VSConstants.E_INVALIDARG;

			return VSConstants.S_OK;
		}

		#endregion
		#region Implementation of IVsHierarchyDropDataTarget

		public virtual int DragEnter(IOleDataObject pDataObject, uint grfKeyState, uint itemid, ref uint pdwEffect)
		{
			pdwEffect = 0;
			return VSConstants.E_NOTIMPL;
		}

		public virtual int DragLeave()
		{
			return VSConstants.E_NOTIMPL; 
		}

		public virtual int DragOver(uint grfKeyState, uint itemid, ref uint pdwEffect)
		{
			pdwEffect = 0;
			return VSConstants.E_NOTIMPL;
		}

		public virtual int Drop(IOleDataObject pDataObject, uint grfKeyState, uint itemid, ref uint pdwEffect)
		{
			pdwEffect = 0;
			return VSConstants.E_NOTIMPL;
		}

		#endregion

		#region Implementation of IVsHierarchyDropDataSource2

		public virtual int GetDropInfo(out uint pdwOKEffects, out IOleDataObject ppDataObject, out Microsoft.VisualStudio.Shell.Interop.IDropSource ppDropSource)
		{
			pdwOKEffects = 0;
			ppDataObject = null;
			ppDropSource = null;
			return VSConstants.E_NOTIMPL;
		}

		public virtual int OnBeforeDropNotify(IOleDataObject pDataObject, uint dwEffect, out int pfCancelDrop)
		{
			pfCancelDrop = 0;
			return VSConstants.E_NOTIMPL;
		}

		public virtual int OnDropNotify(int fDropped, uint dwEffects)
		{
			return VSConstants.E_NOTIMPL;
		}

		#endregion

		#region Implementation of IVsCmdTarget

		public virtual int Exec(ref System.Guid pguidCmdGroup,
				   uint nCmdID,
				   uint nCmdexecopt,
				   System.IntPtr pvaIn,
				   System.IntPtr pvaOut)
		{
			// The error constant is a uint above int.MaxValue, so the cast must be unchecked to
			// yield the negative HRESULT.
			return unchecked((int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP);
		}

		public virtual int QueryStatus(ref System.Guid pguidCmdGroup,
						  uint cCmds,
						  OLECMD[] prgCmds,
						  IntPtr pCmdText)
		{
			return unchecked((int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP);
		}

		#endregion



		/// <summary>
		/// The values are single bits, so they combine with OR: Hidden | Pinned is 5.
		/// </summary>
		internal enum NodeFlags
		{
			None2 = 0,
			Hidden = 1,
			Locked = 2,
			Pinned = 4
		}
	}
}
