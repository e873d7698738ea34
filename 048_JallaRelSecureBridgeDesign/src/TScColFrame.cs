/*
 * Base editor frame that lists the items of a collection in a list box and edits the selected item
 * through the controls on PanelItem. GetItems, GetItemName, ItemToControls and ControlsToItem are
 * virtual hooks whose base versions only make an 'Assertion failure' call and return an empty
 * result. A change of selection first writes the controls back into the previously shown item
 * (StoreItem, via FOldItemIndex) and then loads the new one (SelectItem). DoActivate rebuilds the
 * list through InitItems. UpdateControlState walks the panel recursively, greying out and blanking
 * each input whose enabled test fails.
 */
namespace JallaRel.SecureBridge.Design
{
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.SecureBridge;
    using System;
    using System.Runtime.CompilerServices;
    using DelphiSystem = Borland.Delphi.Units.System;

    [TUnitNameAttribute("JallaRel.SecureBridge.Design.ScColFrame")]
    public partial class TScColFrame : TScFrame
    {
        /// <summary>
        /// Named colors used by UpdateControlState: clWindow is the background for editable inputs,
        /// clBtnFace for read-only and disabled ones.
        /// </summary>
        private const TColor clWindow = (TColor)(-16777211);
        private const TColor clBtnFace = (TColor)(-16777201);

        public TListBox lbItemName;
        public TPanel PanelItem;
        public TButton btNew;
        public TButton btDelete;
        /// <summary>
        /// Index of the item whose values the controls show, set by SelectItem; InitItems resets it
        /// to -1, which makes StoreItem write nothing until an entry is selected again.
        /// </summary>
        protected internal int FOldItemIndex;
        /// <summary>
        /// True while ControlsToItem runs, so DoActivate does not rebuild the list in the middle of
        /// a store.
        /// </summary>
        protected internal bool FInStoreItem;
        /// <summary>
        /// True while SelectItem is loading an item into the controls.
        /// </summary>
        protected internal bool FInSelectItem;
        /// <summary>
        /// Item loaded by the last SelectItem; null while loading or when nothing is selected.
        /// </summary>
        protected internal TCollectionItem FCurItem;

        /// <summary>
        /// Acts only on a real change of selection: the edits for the old item are stored first,
        /// then the new item is loaded. Clicking the entry that is already selected does nothing.
        /// </summary>
        public void lbItemNameClick(object Sender)
        {
            if (this.lbItemName.ItemIndex != this.FOldItemIndex)
            {
                try
                {
                    this.StoreItem();
                }
                catch (Exception exception1)
                {
                    Exception exception = exception1;
                    // A thrown object that is not an Exception arrives wrapped in
                    // RuntimeWrappedException, so it is unwrapped and the thrown object itself is
                    // what gets stored.
                    object exceptObject = exception is RuntimeWrappedException ? ((RuntimeWrappedException)exception).WrappedException : exception;
                    DelphiSystem.__n27183e02080b4dd4d85181a9 = exceptObject;
                    // Putting the selection back keeps the list on the item whose values failed to
                    // store, so the list and the controls still match when the exception
                    // propagates.
                    this.lbItemName.ItemIndex = this.FOldItemIndex;
                    throw;
                }
                this.SelectItem();
            }
        }

        /// <summary>
        /// Base version returns null after the 'Assertion failure' call; Items, InitItems,
        /// StoreItem and SelectItem all read the collection through this method.
        /// </summary>
        protected internal virtual TCollection GetItems()
        {
            TCollection collection = null;
            DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScColFrame.pas", 0x4c);
            return collection;
        }

        /// <summary>
        /// Text shown in the list box for one item; the base version returns an empty string after
        /// the 'Assertion failure' call.
        /// </summary>
        protected internal virtual string GetItemName(TCollectionItem Item)
        {
            string str = "";
            DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScColFrame.pas", 0x52);
            return str;
        }

        protected internal virtual void InitItems()
        {
            int i;
            int Stop;
            // Read before Clear, because clearing the list resets its selection.
            int OldIndex = this.lbItemName.ItemIndex;
            this.lbItemName.Items.Clear();
            this.PanelItem.Enabled = this.Items.Count > 0;
            // With no items the check boxes are unchecked and the inputs greyed and blanked. Focus
            // moves to the page only when nothing holds focus and this page is the active tab.
            if (!this.PanelItem.Enabled)
            {
                Stop = this.PanelItem.ControlCount - 1;
                i = 0;
                // Stop++ with the do-while visits indices 0 to ControlCount-1; the guard skips the
                // loop when the panel has no controls.
                if (Stop >= i)
                {
                    Stop++;
                    do
                    {
                        if (this.PanelItem.get_Controls(i) is TCheckBox)
                        {
                            (this.PanelItem.get_Controls(i) as TCheckBox).Checked = false;
                        }
                        i++;
                    }
                    while (i != Stop);
                }
                this.UpdateControlsState();
                if (this.Editor.ActiveControl == null && object.Equals((this.Editor as TScTabEditorForm).PageControl.ActivePage, this.Page))
                {
                    this.Editor.ActiveControl = (TWinControl)this.Page;
                }
            }
            else
            {
                // Reset because after the rebuild the old index may point at a different item, and
                // StoreItem must not write into it.
                this.FOldItemIndex = -1;
                Stop = this.Items.Count - 1;
                i = 0;
                if (Stop >= i)
                {
                    Stop++;
                    do
                    {
                        this.lbItemName.Items.Add(this.GetItemName(this.Items.get_Items(i)));
                        i++;
                    }
                    while (i != Stop);
                }
                // Restores the previous position, clamped to the new end: old index 5 with 3 items
                // selects index 2, and no previous selection (-1) selects the first entry.
                if (OldIndex >= 0)
                {
                    if (OldIndex < this.Items.Count)
                    {
                        this.lbItemName.ItemIndex = OldIndex;
                    }
                    else
                    {
                        this.lbItemName.ItemIndex = this.Items.Count - 1;
                    }
                }
                else
                {
                    this.lbItemName.ItemIndex = 0;
                }
                this.SelectItem();
            }
        }

        /// <summary>
        /// Does nothing when no item is shown or when FOldItemIndex now lies beyond the end of the
        /// collection.
        /// </summary>
        protected internal void StoreItem()
        {
            TCollectionItem item;
            if ((this.FOldItemIndex != -1) && (this.Items.Count > this.FOldItemIndex))
            {
                item = this.Items.get_Items(this.FOldItemIndex);
                this.FInStoreItem = true;
                try
                {
                    this.ControlsToItem(item);
                }
                finally
                {
                    // Cleared in finally so that a failing ControlsToItem does not leave
                    // DoActivate blocked.
                    this.FInStoreItem = false;
                }
            }
        }

        protected internal bool IsControlEnabled(TControl Control)
        {
            // A control counts as enabled only when the frame, the control and its parent are all
            // enabled and the control is visible.
            return base.Enabled && Control.Enabled && Control.Parent.Enabled && Control.Visible;
        }

        /// <summary>
        /// Base version only makes the 'Assertion failure' call; SelectItem uses this hook to fill
        /// the panel from an item.
        /// </summary>
        protected internal virtual void ItemToControls(TCollectionItem Item)
        {
            DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScColFrame.pas", 0x57);
        }

        /// <summary>
        /// Base version only makes the 'Assertion failure' call; StoreItem uses this hook to write
        /// the panel back into an item.
        /// </summary>
        protected internal virtual void ControlsToItem(TCollectionItem Item)
        {
            DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\Design\ScColFrame.pas", 0x5c);
        }

        protected internal void UpdateControlState(TControl Control)
        {
            int i;
            int Stop;
            bool enabled = this.IsControlEnabled(Control);
            // A panel passes its own result to each child before recursing, so one disabled panel
            // disables everything nested inside it.
            if (Control is TPanel)
            {
                Stop = (Control as TPanel).ControlCount - 1;
                i = 0;
                if (Stop >= i)
                {
                    Stop++;
                    do
                    {
                        (Control as TPanel).get_Controls(i).Enabled = enabled;
                        this.UpdateControlState((Control as TPanel).get_Controls(i));
                        i++;
                    }
                    while (i != Stop);
                }
            }
            else if (Control is TComboBox)
            {
                // A disabled combo box also loses its text and selection, so no stale value stays
                // visible.
                if (enabled)
                {
                    (Control as TComboBox).Color = clWindow;
                }
                else
                {
                    (Control as TComboBox).Color = clBtnFace;
                    (Control as TComboBox).Text = "";
                    (Control as TComboBox).ItemIndex = -1;
                }
            }
            else if (Control is TEdit)
            {
                // When disabled, an edit gets the same font and background color and an empty
                // text, so nothing readable is left.
                if (enabled)
                {
                    // Enabled read-only edits keep the button-face background; ParentFont undoes
                    // the font color set while the edit was disabled.
                    if ((Control as TEdit).ReadOnly)
                    {
                        (Control as TEdit).Color = clBtnFace;
                    }
                    else
                    {
                        (Control as TEdit).Color = clWindow;
                    }
                    (Control as TEdit).ParentFont = true;
                }
                else
                {
                    (Control as TEdit).Color = clBtnFace;
                    (Control as TEdit).Font.Color = clBtnFace;
                    (Control as TEdit).Text = "";
                }
            }
            else if (Control is TMemo)
            {
                // Memos follow the edit rules, without a read-only case.
                if (enabled)
                {
                    (Control as TMemo).Color = clWindow;
                    (Control as TMemo).ParentFont = true;
                }
                else
                {
                    (Control as TMemo).Color = clBtnFace;
                    (Control as TMemo).Font.Color = clBtnFace;
                    ((TCustomEdit)(Control as TMemo)).Text = "";
                }
            }
            else if ((((!(Control is TLabel) && !(Control is TButton)) && !(Control is TBevel)) && !(Control is TCheckBox)))
            {
                // Labels, buttons, bevels and check boxes are left untouched; any other control
                // type makes an 'Assertion failure' call naming the control and its class, so a
                // new kind of input on the panel needs its own branch above.
                DelphiSystem.__na9e2653a6652c9751c5e0669(Control.Name + " is " + TControl.ClassName(DelphiSystem.__nef0726f7190bd53527b35cfc(Control) as TControl.__n4ca8c4fc9c8d6b046098b255), @"D:\Projects\Delphi\SecureBridge\Source\Design\ScColFrame.pas", 0xc0);
            }
        }

        /// <summary>
        /// Only direct children of PanelItem are visited here; nested panels are reached through
        /// the recursion in UpdateControlState.
        /// </summary>
        protected internal virtual void UpdateControlsState()
        {
            int i = 0;
            int Stop = this.PanelItem.ControlCount - 1;
            if (Stop >= i)
            {
                Stop++;
                do
                {
                    this.UpdateControlState(this.PanelItem.get_Controls(i));
                    i++;
                }
                while (i != Stop);
            }
        }

        /// <summary>
        /// Skipped during StoreItem so the list is not rebuilt while an item is being written.
        /// </summary>
        protected internal override void DoActivate()
        {
            if (!this.FInStoreItem)
            {
                this.InitItems();
            }
        }

        /// <summary>
        /// Calls GetItems on every access, so each use sees whatever collection the override
        /// returns at that moment.
        /// </summary>
        protected internal TCollection Items
        {
            get
            {
                return this.GetItems();
            }
        }

        /// <summary>
        /// Modified is saved and restored around the load so filling the controls does not count as
        /// a user change. On normal completion it ends false; if loading throws, it keeps its
        /// earlier value.
        /// </summary>
        public void SelectItem()
        {
            int i;
            int Stop;
            bool modified = this.Modified;
            this.FInSelectItem = true;
            this.FCurItem = null;
            try
            {
                this.PanelItem.Enabled = this.lbItemName.ItemIndex != -1;
                if (this.PanelItem.Enabled)
                {
                    Stop = this.PanelItem.ControlCount - 1;
                    i = 0;
                    if (Stop >= i)
                    {
                        Stop++;
                        do
                        {
                            // Children are re-enabled because UpdateControlState may have disabled
                            // them while nothing was selected; UpdateControlsState in finally then
                            // sets their final state.
                            this.PanelItem.get_Controls(i).Enabled = true;
                            i++;
                        }
                        while (i != Stop);
                    }
                    this.FCurItem = this.Items.get_Items(this.lbItemName.ItemIndex);
                    this.ItemToControls(this.FCurItem);
                    // Recorded only after a successful load, so the next change of selection
                    // stores into this item.
                    this.FOldItemIndex = this.lbItemName.ItemIndex;
                }
            }
            finally
            {
                this.UpdateControlsState();
                this.FInSelectItem = false;
                this.Modified = modified;
            }
            this.Modified = false;
        }

        /// <summary>
        /// Runs the class constructor of Units.ScColFrame before this type is first used.
        /// </summary>
        static TScColFrame()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Units.ScColFrame).TypeHandle);
        }

        public TScColFrame(System.ComponentModel.Component AOwner) : base(AOwner)
        {
        }
    }
}
