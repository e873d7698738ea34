/*
 * A master-detail page for editing a collection. The list box shows one name per item. The panel's
 * controls show the selected item's values. Descendants supply the collection, the item captions
 * and the copying between item and controls. FOldItemIndex records which item the panel currently
 * holds. Changing the selection, or finishing the page, writes the panel back to that item before
 * another item is loaded. Controls that are not usable are greyed and blanked.
 */
namespace JallaRel.Dac.Design
{
	using System.ComponentModel;
	using Borland.Delphi;
	using Borland.Vcl.Design.Units;
	using Borland.Vcl.Units;
	using Borland.Vcl;

	[TUnitNameAttribute("JallaRel.Dac.Design.CRColFrame")]
	public partial class TCRColFrame : TCRFrame // , IUnknown
	{
		
		public TListBox lbItemName;
		public TPanel PanelItem;
		
		protected internal int FOldItemIndex;
		
		protected internal bool FInStoreItem;
		
		protected internal bool FInSelectItem;
		
		public void lbItemNameClick(object Sender)
		{
			// Clicking the item that is already shown does nothing. Otherwise the current edits
			// are saved before the new item is loaded.
			if (lbItemName.ItemIndex != FOldItemIndex)
			{
				StoreItem();
				SelectItem();
			}
		}

		protected internal virtual TCollection GetItems()
		{
			return null;
		}

		protected internal virtual string GetItemName(TCollectionItem Item)
		{
			return "";
		}

		protected internal virtual void InitItems()
		{
			int ItemIndex;
			
			ItemIndex = lbItemName.ItemIndex;
			lbItemName.Items.Clear();
			// An empty collection disables the whole frame. If nothing has focus and this page is
			// active in the tab editor, the page itself receives focus.
			Enabled = (Items.Count > 0);
			if (!Enabled)
			{
				UpdateControlsState();
				if ((Editor.ActiveControl == null) && ((((Editor as TCRTabEditorForm).PageControl.ActivePage) == (Page))))
					Editor.ActiveControl = (TWinControl)(Page);
			}
			else
			{
				// Resetting the index to -1 stops SelectItem's later store from writing to a stale
				// item.
				FOldItemIndex = -1;
				for (int stop = Items.Count - 1, i = 0; i <= stop; i++)
				{
					lbItemName.Items.Add(GetItemName(Items.get_Items(i)));
				}
				// The previous selection is kept when it is still in range. For example, index 4
				// with only 3 items falls back to 0.
				if ((ItemIndex >= 0) && (ItemIndex < Items.Count))
					lbItemName.ItemIndex = ItemIndex;
				else
					lbItemName.ItemIndex = 0;
				SelectItem();
			}
		}

		protected internal void StoreItem()
		{
			TCollectionItem item;
			// Skips the write when no item was shown or the item is gone. For example,
			// FOldItemIndex 3 with Count 3 is skipped.
			if ((FOldItemIndex != -1) && (Items.Count > FOldItemIndex))
			{
				item = Items.get_Items(FOldItemIndex);
				// While this flag is set, DoActivate does not rebuild the list, so re-entry during
				// ControlsToItem cannot reset the items.
				FInStoreItem = true;
				try
				{
					ControlsToItem(item);
				}
				finally
				{
					FInStoreItem = false;
				}
			}
		}

		protected internal bool IsControlEnabled(TControl Control)
		{
			int j;
			// A control counts as usable only when the frame, the control and its parent are all
			// enabled and the control is visible.
			if (!(Enabled && Control.Enabled && (Control.Parent.Enabled) && Control.Visible))
				j = 0;
			else
				j = 1;
			bool result = (j != 0);
			return result;
		}

		protected internal virtual void ItemToControls(TCollectionItem Item)
		{
		}
		
		protected internal virtual void ControlsToItem(TCollectionItem Item)
		{
		}

		protected internal void UpdateControlState(TControl Control)
		{
			bool vis;
			vis = IsControlEnabled(Control);
			if (Control is TComboBox)
			{
				if (vis)
					((TComboBox)(Control)).Color = Graphics.clWindow;
				else
				{
					((TComboBox)(Control)).Color = Graphics.clBtnFace;
					((TComboBox)(Control)).ItemIndex = -1;
				}
			}
			else
				if (Control is TEdit)
			{
				if (vis)
				{
					((TEdit)(Control)).Color = Graphics.clWindow;
					((TEdit)(Control)).ParentFont = true;
				}
				else
				{
					((TEdit)(Control)).Color = Graphics.clBtnFace;
					((TEdit)(Control)).Font.Color = Graphics.clBtnFace;
					((TEdit)(Control)).Text = "";
				}
			}
			else
				if (Control is TMemo)
			{
				if (vis)
				{
					((TMemo)(Control)).Color = Graphics.clWindow;
					((TMemo)(Control)).ParentFont = true;
				}
				else
				{
					((TMemo)(Control)).Color = Graphics.clBtnFace;
					((TMemo)(Control)).Font.Color = Graphics.clBtnFace;
					((TCustomEdit)(Control)).Text = "";
				}
			}
		}

		protected internal virtual void UpdateControlsState()
		{
			for (int stop = PanelItem.ControlCount - 1, i = 0; i <= stop; i++)
			{
				UpdateControlState(PanelItem.get_Controls(i));
			}
		}

		protected internal override void DoActivate()
		{
			base.DoActivate();
			if (!FInStoreItem)
				InitItems();
		}

		protected internal override void DoFinish()
		{
			base.DoFinish();
			StoreItem();
		}

		protected internal TCollection Items
		{
			get
			{
				TCollection result;
				result = GetItems();
				return result;
			}
		}
		
		public void SelectItem()
		{
			TCollectionItem Item;
			bool oldmodified;
			
			// Modified is saved and restored, so filling the controls with the item's values does
			// not leave the frame marked modified.
			oldmodified = Modified;
			FInSelectItem = true;
			try
			{
				PanelItem.Enabled = (lbItemName.ItemIndex != -1);
				if (PanelItem.Enabled)
				{
					for (int stop = PanelItem.ControlCount - 1, i = 0; i <= stop; i++)
					{
						PanelItem.get_Controls(i).Enabled = true;
					}
					Item = Items.get_Items(lbItemName.ItemIndex);
					ItemToControls(Item);
					FOldItemIndex = lbItemName.ItemIndex;
				}
			}
			finally
			{
				// The finally block runs even when loading the item fails, so control colours are
				// always refreshed and the flags restored.
				UpdateControlsState();
				FInSelectItem = false;
				Modified = oldmodified;
			}
		}

		public TCRColFrame(Component AOwner) : base(AOwner)
		{
		}
	}
}
