// Stand-in for DevExpress.XtraBars of the DevExpress WinForms library (not to be had here): a bar manager whose
// bars become Windows Forms tool strips (the main menu a menu strip) in the form's dock controls, and whose items
// become tool-strip items and context-menu entries that raise ItemClick.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum AnimationType { None, Fade, Random, Slide, SlideFade, SlideHorzOrVert, SlideVerticalNegative, SysDefault, System, Unfold }
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    [Flags] public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    public enum BarStaticItemSize { None, Content, Spring }
    [Flags] public enum BarLinkUserDefines { None = 0, Caption = 1, Glyph = 2, PaintStyle = 4, Width = 8, KeyTip = 16 }

    public class BarShortcut
    {
        public static readonly BarShortcut Empty = new BarShortcut(Keys.None);
        public BarShortcut() : this(Keys.None) { }
        public BarShortcut(Keys key) : this(key, Keys.None) { }
        public BarShortcut(Shortcut shortcut) : this((Keys)shortcut) { }
        public BarShortcut(Keys key, Keys secondKey) { Key = key; SecondKey = secondKey; }
        public Keys Key { get; }
        public Keys SecondKey { get; }
        public bool IsExist { get { return Key != Keys.None; } }
        public override string ToString()
        {
            if (!IsExist) return "";
            KeysConverter c = new KeysConverter();
            return c.ConvertToString(Key) + (SecondKey != Keys.None ? ", " + c.ConvertToString(SecondKey) : "");
        }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>One place (a bar, a sub-menu or a popup menu) where an item is shown.</summary>
    public class BarItemLink
    {
        internal ToolStripItem Strip;
        internal BarItemLink(BarItem item, BarLinksHolder holder, bool beginGroup) { Item = item; LinksHolder = holder; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public BarLinksHolder LinksHolder { get; }
        public bool BeginGroup { get; set; }
        public string Caption { get { return Item.Caption; } }
        public bool Visible { get { return Strip == null || Strip.Visible; } set { if (Strip != null) Strip.Visible = value; } }
        public object Data { get; set; }
        public int Width { get; set; }
        public string DisplayHint { get { return string.IsNullOrEmpty(Item.Hint) ? Item.Caption : Item.Hint; } }
        public void Invalidate() { if (Strip != null) Item.UpdateStrip(Strip); }
        public void Focus() { Strip?.Select(); }
        public void ShowPopup() { (Strip as ToolStripDropDownItem)?.ShowDropDown(); }
    }

    public class BarItemLinkCollection : ReadOnlyCollectionBase, IList
    {
        readonly BarLinksHolder holder;
        internal BarItemLinkCollection(BarLinksHolder holder) { this.holder = holder; }
        public BarItemLink this[int index] { get { return (BarItemLink)InnerList[index]; } }
        public BarItemLink Add(BarItem item) { return Insert(Count, item, false); }
        public BarItemLink Add(BarItem item, bool beginGroup) { return Insert(Count, item, beginGroup); }
        public BarItemLink Insert(int index, BarItem item) { return Insert(index, item, false); }
        BarItemLink Insert(int index, BarItem item, bool beginGroup)
        {
            BarItemLink link = new BarItemLink(item, holder, beginGroup);
            InnerList.Insert(index, link);
            item.links.Add(link);
            holder.OnLinksChanged();
            return link;
        }
        public void Remove(BarItemLink link) { InnerList.Remove(link); link.Item.links.Remove(link); holder.OnLinksChanged(); }
        public void RemoveAt(int index) { Remove(this[index]); }
        public void Clear() { foreach (BarItemLink l in InnerList) l.Item.links.Remove(l); InnerList.Clear(); holder.OnLinksChanged(); }
        public int IndexOf(BarItemLink link) { return InnerList.IndexOf(link); }
        public int IndexOf(BarItem item) { for (int i = 0; i < Count; i++) if (this[i].Item == item) return i; return -1; }
        public bool Contains(BarItem item) { return IndexOf(item) >= 0; }
        object IList.this[int index] { get { return this[index]; } set { throw new NotSupportedException(); } }
        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }
        int IList.Add(object value) { Add((BarItem)value); return Count - 1; }
        void IList.Clear() { Clear(); }
        bool IList.Contains(object value) { return InnerList.Contains(value); }
        int IList.IndexOf(object value) { return InnerList.IndexOf(value); }
        void IList.Insert(int index, object value) { Insert(index, (BarItem)value); }
        void IList.Remove(object value) { Remove((BarItemLink)value); }
        void IList.RemoveAt(int index) { RemoveAt(index); }
    }

    /// <summary>Design-time description of a link: the item and whether a group starts before it.</summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public LinkPersistInfo(BarItem item, bool beginGroup, string caption, int imageIndex) : this(item, beginGroup) { }
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool visible, bool mostRecentlyUsed, int width)
            : this(item, beginGroup) { Width = width; }
        public BarItem Item { get; set; }
        public bool BeginGroup { get; set; }
        public int Width { get; set; }
        public bool Visible { get; set; } = true;
        public BarItemLink Link { get; internal set; }
    }

    public class LinksInfo : CollectionBase
    {
        readonly BarLinksHolder holder;
        internal LinksInfo(BarLinksHolder holder) { this.holder = holder; }
        public LinkPersistInfo this[int index] { get { return (LinkPersistInfo)List[index]; } }
        public int Add(LinkPersistInfo info) { return List.Add(info); }
        public void AddRange(LinkPersistInfo[] infos) { foreach (LinkPersistInfo i in infos) List.Add(i); }
        public void Insert(int index, LinkPersistInfo info) { List.Insert(index, info); }
        public void Remove(LinkPersistInfo info) { List.Remove(info); }
        protected override void OnInsertComplete(int index, object value)
        {
            LinkPersistInfo i = (LinkPersistInfo)value;
            if (i.Item != null) { BarItemLink l = holder.ItemLinks.Insert(Math.Min(index, holder.ItemLinks.Count), i.Item); l.BeginGroup = i.BeginGroup; l.Width = i.Width; i.Link = l; holder.OnLinksChanged(); }
        }
        protected override void OnRemoveComplete(int index, object value)
        {
            int i = holder.ItemLinks.IndexOf(((LinkPersistInfo)value).Item);
            if (i >= 0) holder.ItemLinks.RemoveAt(i);
        }
    }

    /// <summary>Something that holds item links: a bar, a sub-menu or a popup menu.</summary>
    public abstract class BarLinksHolder : Component
    {
        protected BarLinksHolder() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(this); }
        public BarItemLinkCollection ItemLinks { get; }
        public string Name { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LinksInfo LinksPersistInfo { get; }
        public virtual BarManager Manager { get; set; }
        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }
        public void AddItems(BarItem[] items) { foreach (BarItem i in items) AddItem(i); }
        public BarItemLink InsertItem(BarItemLink before, BarItem item) { return ItemLinks.Insert(before == null ? ItemLinks.Count : ItemLinks.IndexOf(before), item); }
        public void RemoveLink(BarItemLink link) { ItemLinks.Remove(link); }
        protected internal virtual void OnLinksChanged() { }
        /// <summary>Fills a tool-strip item collection with the holder's links.</summary>
        internal void Fill(ToolStripItemCollection target, bool inMenu)
        {
            target.Clear();
            foreach (BarItemLink link in ItemLinks)
            {
                if (link.Item.Visibility == BarItemVisibility.Never) continue;
                if (link.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                ToolStripItem s = link.Item.CreateStripItem(link, inMenu);
                link.Strip = s;
                link.Item.UpdateStrip(s);
                target.Add(s);
            }
        }
    }

    /// <summary>A command of the bar manager; a click raises ItemClick on the item and on the manager.</summary>
    [DesignTimeVisible(false), ToolboxItem(false)]
    public class BarItem : Component
    {
        internal readonly ArrayList links = new ArrayList();
        string caption = "";
        bool enabled = true;
        BarItemVisibility visibility;
        int imageIndex = -1;
        Image glyph;
        BarShortcut shortcut = BarShortcut.Empty;
        string hint;
        BarManager manager;
        public BarItem() { }
        public BarItem(BarManager manager, string caption) { Caption = caption; Manager = manager; }
        public virtual BarManager Manager
        {
            get { return manager; }
            set { if (manager == value) return; manager?.Items.Remove(this); manager = value; if (manager != null && !manager.Items.Contains(this)) manager.Items.Add(this); }
        }
        public int Id { get; set; } = -1;
        public string Name { get; set; }
        public string Caption { get { return caption; } set { caption = value ?? ""; Update(); } }
        public string Hint { get { return hint; } set { hint = value; Update(); } }
        public string Description { get; set; }
        public bool Enabled { get { return enabled; } set { enabled = value; Update(); } }
        public BarItemVisibility Visibility { get { return visibility; } set { visibility = value; Update(); } }
        public int ImageIndex { get { return imageIndex; } set { imageIndex = value; Update(); } }
        public int LargeImageIndex { get; set; } = -1;
        public Image Glyph { get { return glyph; } set { glyph = value; Update(); } }
        public BarShortcut ItemShortcut { get { return shortcut; } set { shortcut = value ?? BarShortcut.Empty; Update(); } }
        public BarItemPaintStyle PaintStyle { get; set; }
        public int Width { get; set; }
        public object Tag { get; set; }
        public int CategoryGuid { get; set; }
        public object Category { get; set; }
        public BarItemLink[] Links { get { return (BarItemLink[])links.ToArray(typeof(BarItemLink)); } }
        public event ItemClickEventHandler ItemClick;
        public event ItemClickEventHandler ItemPress;
        public event ItemClickEventHandler ItemDoubleClick;
        public void PerformClick() { PerformClick(links.Count > 0 ? (BarItemLink)links[0] : null); }
        protected internal virtual void PerformClick(BarItemLink link)
        {
            if (!Enabled) return;
            OnClick(link);
            ItemClickEventArgs e = new ItemClickEventArgs(this, link);
            ItemPress?.Invoke(this, e);
            ItemClick?.Invoke(this, e);
            Manager?.RaiseItemClick(e);
        }
        protected virtual void OnClick(BarItemLink link) { }
        public void Refresh() { Update(); }
        protected internal void Update() { foreach (BarItemLink l in links) if (l.Strip != null) UpdateStrip(l.Strip); }
        internal virtual ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripItem s = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            s.Click += delegate { PerformClick(link); };
            return s;
        }
        internal virtual void UpdateStrip(ToolStripItem s)
        {
            s.Text = Caption.Replace("&&", "&");
            s.ToolTipText = string.IsNullOrEmpty(Hint) ? Caption.Replace("&", "") : Hint;
            s.Enabled = Enabled;
            s.Visible = Visibility != BarItemVisibility.Never && Visibility != BarItemVisibility.OnlyInCustomizing;
            Image img = Glyph;
            ImageList images = Manager?.Images as ImageList;
            if (img == null && images != null && ImageIndex >= 0 && ImageIndex < images.Images.Count) img = images.Images[ImageIndex];
            s.Image = img;
            if (!(s is ToolStripMenuItem) && img != null && PaintStyle != BarItemPaintStyle.CaptionGlyph) s.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolStripMenuItem m = s as ToolStripMenuItem;
            if (m != null) m.ShortcutKeyDisplayString = ItemShortcut.ToString();
        }
        protected override void Dispose(bool disposing) { if (disposing) Manager = null; base.Dispose(disposing); }
    }

    public class BarBaseButtonItem : BarItem
    {
        bool down;
        public BarBaseButtonItem() { }
        public BarBaseButtonItem(BarManager manager, string caption) : base(manager, caption) { }
        public int GroupIndex { get; set; }
        public bool AllowAllUp { get; set; }
        public virtual BarButtonStyle ButtonStyle { get; set; }
        public event ItemClickEventHandler DownChanged;
        public virtual bool Down
        {
            get { return down; }
            set
            {
                if (down == value) return;
                down = value;
                if (down && GroupIndex != 0 && Manager != null)
                    foreach (BarItem i in Manager.Items) { BarBaseButtonItem b = i as BarBaseButtonItem; if (b != null && b != this && b.GroupIndex == GroupIndex) b.Down = false; }
                Update();
                DownChanged?.Invoke(this, new ItemClickEventArgs(this, null));
            }
        }
        protected override void OnClick(BarItemLink link)
        {
            if (ButtonStyle == BarButtonStyle.Check || ButtonStyle == BarButtonStyle.CheckDropDown || GroupIndex != 0)
                Down = GroupIndex != 0 && !AllowAllUp ? true : !Down;
        }
        internal override void UpdateStrip(ToolStripItem s)
        {
            base.UpdateStrip(s);
            if (s is ToolStripButton) ((ToolStripButton)s).Checked = Down;
            if (s is ToolStripMenuItem) ((ToolStripMenuItem)s).Checked = Down;
        }
    }

    public class BarButtonItem : BarBaseButtonItem
    {
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) : base(manager, caption) { }
        public BarButtonItem(BarManager manager, string caption, int imageIndex) : base(manager, caption) { ImageIndex = imageIndex; }
        public PopupControl DropDownControl { get; set; }
        public bool DropDownEnabled { get; set; } = true;
        public bool ActAsDropDown { get; set; }
        public event EventHandler BeforePopup;
        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
        {
            if (ButtonStyle != BarButtonStyle.DropDown || DropDownControl == null || inMenu) return base.CreateStripItem(link, inMenu);
            PopupControlContainer container = DropDownControl as PopupControlContainer;
            if (container != null)
            {
                ToolStripSplitButton c = new ToolStripSplitButton();
                c.ButtonClick += delegate { PerformClick(link); };
                c.DropDownOpening += delegate { BeforePopup?.Invoke(this, EventArgs.Empty); c.HideDropDown(); container.ShowPopup(c.Owner.PointToScreen(new Point(c.Bounds.Left, c.Bounds.Bottom))); };
                c.DropDownItems.Add(new ToolStripMenuItem());
                return c;
            }
            ToolStripSplitButton s = new ToolStripSplitButton();
            s.ButtonClick += delegate { PerformClick(link); };
            s.DropDownOpening += delegate { BeforePopup?.Invoke(this, EventArgs.Empty); DropDownControl.FillDropDown(s.DropDownItems); };
            s.DropDownItems.Add(new ToolStripMenuItem());
            return s;
        }
    }

    public class BarCheckItem : BarBaseButtonItem
    {
        public BarCheckItem() { }
        public BarCheckItem(BarManager manager) : base(manager, "") { }
        public BarCheckItem(BarManager manager, bool isChecked) : base(manager, "") { Checked = isChecked; }
        public override BarButtonStyle ButtonStyle { get { return BarButtonStyle.Check; } set { } }
        public bool Checked { get { return Down; } set { Down = value; } }
        public CheckState CheckState { get { return Checked ? CheckState.Checked : CheckState.Unchecked; } set { Checked = value == CheckState.Checked; } }
        public event ItemClickEventHandler CheckedChanged { add { DownChanged += value; } remove { DownChanged -= value; } }
    }

    public class BarStaticItem : BarItem
    {
        public XtraEditors.Controls.BorderStyles Border { get; set; }
        public BarStaticItem() { }
        public BarStaticItem(BarManager manager, string caption) : base(manager, caption) { }
        public BarStaticItemSize AutoSize { get; set; } = BarStaticItemSize.Content;
        public StringAlignment TextAlignment { get; set; }
        public Utils.AppearanceObject Appearance { get; } = new Utils.AppearanceObject();
        public int LeftIndent { get; set; }
        public int RightIndent { get; set; }
        public bool AllowRightClickInMenu { get; set; }
        public string Text { get { return Caption; } set { Caption = value; } }
        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripStatusLabel s = new ToolStripStatusLabel { Spring = AutoSize == BarStaticItemSize.Spring };
            s.Click += delegate { PerformClick(link); };
            return s;
        }
    }

    /// <summary>A bar item that shows an editor (made from its repository item) in the tool strip.</summary>
    public class BarEditItem : BarItem
    {
        object editValue;
        public BarEditItem() { }
        public BarEditItem(BarManager manager, RepositoryItem edit) { Edit = edit; Manager = manager; }
        public RepositoryItem Edit { get; set; }
        public XtraEditors.Controls.BorderStyles Border { get; set; }
        public bool AutoFillWidth { get; set; }
        public int EditHeight { get; set; } = -1;
        public event EventHandler EditValueChanged;
        public object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                foreach (BarItemLink l in links) { ToolStripControlHost h = l.Strip as ToolStripControlHost; if (h != null) ((XtraEditors.BaseEdit)h.Control).EditValue = value; }
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
        {
            XtraEditors.BaseEdit edit = Edit != null ? Edit.CreateEditor() : new XtraEditors.TextEdit();
            edit.EditValue = editValue;
            edit.Width = Width > 0 ? Width : link.Width > 0 ? link.Width : 100;
            edit.EditValueChanged += delegate { EditValue = edit.EditValue; };
            return new ToolStripControlHost(edit);
        }
        internal override void UpdateStrip(ToolStripItem s) { s.Enabled = Enabled; s.Visible = Visibility != BarItemVisibility.Never; s.ToolTipText = Hint; }
    }

    /// <summary>An item that holds links of its own (a sub-menu).</summary>
    public delegate void CanOpenMenuEventHandler(BarCustomContainerItem item, ref bool canOpen);

    public class BarCustomContainerItem : BarItem
    {
        readonly SubLinks holder;
        public BarCustomContainerItem() { holder = new SubLinks(this); }
        public BarItemLinkCollection ItemLinks { get { return holder.ItemLinks; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LinksInfo LinksPersistInfo { get { return holder.LinksPersistInfo; } }
        public BarItemLink AddItem(BarItem item) { return holder.AddItem(item); }
        /// <summary>Asked before the menu opens; a handler that clears canOpen keeps it closed (empty).</summary>
        public event CanOpenMenuEventHandler CanOpenMenu;
        public void AddItems(BarItem[] items) { holder.AddItems(items); }
        public void ClearLinks() { ItemLinks.Clear(); }
        public event EventHandler Popup;
        public event EventHandler CloseUp;
        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem s = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            s.DropDownOpening += delegate
            {
                bool canOpen = true;
                CanOpenMenu?.Invoke(this, ref canOpen);
                if (!canOpen) { s.DropDownItems.Clear(); return; }
                Popup?.Invoke(this, EventArgs.Empty); holder.Fill(s.DropDownItems, true);
            };
            s.DropDownClosed += delegate { CloseUp?.Invoke(this, EventArgs.Empty); };
            holder.Fill(s.DropDownItems, true);
            return s;
        }
        sealed class SubLinks : BarLinksHolder
        {
            readonly BarCustomContainerItem owner;
            public SubLinks(BarCustomContainerItem owner) { this.owner = owner; }
            public override BarManager Manager { get { return owner.Manager; } set { } }
            protected internal override void OnLinksChanged() { foreach (BarItemLink l in owner.links) { ToolStripDropDownItem d = l.Strip as ToolStripDropDownItem; if (d != null) Fill(d.DropDownItems, true); } }
        }
    }

    public class BarSubItem : BarCustomContainerItem
    {
        public BarSubItem() { }
        public BarSubItem(BarManager manager, string caption) { Caption = caption; Manager = manager; }
        public BarSubItem(BarManager manager, string caption, BarItem[] items) : this(manager, caption) { AddItems(items); }
    }

    /// <summary>A drop-down that a button can show: fills the menu it opens.</summary>
    public class PopupControl : BarLinksHolder
    {
        internal void FillDropDown(ToolStripItemCollection items) { Fill(items, true); }
    }

    public class ShowPopupMenuEventArgs : EventArgs { }

    /// <summary>A context menu of bar items, shown with ShowPopup.</summary>
    public class PopupMenu : PopupControl, ISupportInitialize
    {
        ContextMenuStrip strip;
        public PopupMenu() { }
        public PopupMenu(IContainer container) { container?.Add(this); }
        public PopupMenu(BarManager manager) { Manager = manager; }
        public event CancelEventHandler BeforePopup;
        public event EventHandler Popup;
        public event EventHandler CloseUp;
        /// <summary>Raised whenever any popup menu opens (sender: the menu).</summary>
        public static event EventHandler Show;
        public void BeginInit() { }
        public void EndInit() { }
        public bool Visible { get { return strip != null && strip.Visible; } }
        public string MenuCaption { get; set; }
        public bool ShowCaption { get; set; }
        public void ShowPopup(Point p) { ShowPopup(Manager, p); }
        public void ShowPopup(BarManager manager, Point p)
        {
            CancelEventArgs e = new CancelEventArgs();
            BeforePopup?.Invoke(this, e);
            if (e.Cancel) return;
            if (strip == null)
            {
                strip = new ContextMenuStrip();
                strip.Closed += delegate { CloseUp?.Invoke(this, EventArgs.Empty); };
            }
            Fill(strip.Items, true);
            Popup?.Invoke(this, EventArgs.Empty);
            Show?.Invoke(this, EventArgs.Empty);
            if (strip.Items.Count > 0) strip.Show(p);
        }
        public void HidePopup() { strip?.Close(); }
        protected override void Dispose(bool disposing) { if (disposing) strip?.Dispose(); base.Dispose(disposing); }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; } = true;
        public bool UseWholeRow { get; set; }
        public bool MultiLine { get; set; }
        public bool RotateWhenVertical { get; set; } = true;
        public bool DrawSizeGrip { get; set; }
        public bool AllowRename { get; set; }
        public bool Hidden { get; set; }
    }

    /// <summary>A tool bar (or the main menu, or the status bar) of the manager, shown in the matching dock control.</summary>
    public class Bar : BarLinksHolder
    {
        internal ToolStrip Strip;
        string text = "";
        bool visible = true;
        public Bar() { }
        public Bar(BarManager manager) : this(manager, "") { }
        public Bar(BarManager manager, string name) { BarName = name; manager?.Bars.Add(this); }
        public string BarName { get; set; } = "";
        public string Text { get { return text; } set { text = value; if (Strip != null) Strip.Text = value; } }
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public Point FloatLocation { get; set; }
        public int Offset { get; set; }
        public Size FloatSize { get; set; }
        public bool Visible { get { return visible; } set { visible = value; if (Strip != null) Strip.Visible = value; } }
        public bool IsMainMenu { get { return Manager != null && Manager.MainMenu == this; } }
        public bool IsStatusBar { get { return Manager != null && Manager.StatusBar == this; } }
        public BarOptions OptionsBar { get; } = new BarOptions();
        public Control StandaloneBarDockControl { get; set; }
        public void ApplyDockRowCol() { Manager?.Build(); }
        protected internal override void OnLinksChanged() { if (Strip != null) Fill(Strip.Items, false); }
        internal ToolStrip CreateStrip()
        {
            Strip = IsMainMenu ? new MenuStrip() : IsStatusBar ? new StatusStrip() : new ToolStrip();
            Strip.Text = Text;
            Strip.Visible = visible;
            Strip.GripStyle = OptionsBar.DrawDragBorder ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden;
            Strip.Dock = System.Windows.Forms.DockStyle.Top;
            if (OptionsBar.UseWholeRow) Strip.Stretch = true;
            Fill(Strip.Items, IsMainMenu);
            return Strip;
        }
    }

    public class Bars : CollectionBase
    {
        readonly BarManager manager;
        internal Bars(BarManager manager) { this.manager = manager; }
        public Bar this[int index] { get { return (Bar)List[index]; } }
        public Bar this[string name] { get { foreach (Bar b in List) if (b.BarName == name) return b; return null; } }
        public int Add(Bar bar) { return List.Add(bar); }
        public void AddRange(Bar[] bars) { foreach (Bar b in bars) Add(b); }
        public void Remove(Bar bar) { List.Remove(bar); }
        public bool Contains(Bar bar) { return List.Contains(bar); }
        public int IndexOf(Bar bar) { return List.IndexOf(bar); }
        public void Sort(IComparer comparer) { InnerList.Sort(comparer); }
        protected override void OnInsertComplete(int index, object value) { ((Bar)value).Manager = manager; manager.Build(); }
        protected override void OnRemoveComplete(int index, object value) { manager.Build(); }
    }

    public class BarItems : CollectionBase
    {
        readonly BarManager manager;
        internal BarItems(BarManager manager) { this.manager = manager; }
        public BarItem this[int index] { get { return (BarItem)List[index]; } }
        public BarItem this[string name] { get { foreach (BarItem i in List) if (i.Name == name) return i; return null; } }
        public int Add(BarItem item) { return Contains(item) ? IndexOf(item) : List.Add(item); }
        public void AddRange(BarItem[] items) { foreach (BarItem i in items) Add(i); }
        public void Insert(int index, BarItem item) { List.Insert(index, item); }
        public void Remove(BarItem item) { List.Remove(item); }
        public bool Contains(BarItem item) { return List.Contains(item); }
        public int IndexOf(BarItem item) { return List.IndexOf(item); }
        public BarItem FindById(int id) { foreach (BarItem i in List) if (i.Id == id) return i; return null; }
        protected override void OnInsertComplete(int index, object value)
        {
            BarItem i = (BarItem)value;
            if (i.Manager != manager) i.Manager = manager;
            if (i.Id < 0) i.Id = manager.GetNewItemId();
        }
    }

    /// <summary>The dock area (top, bottom, left or right) of a form where the manager's bars are placed.</summary>
    public class BarDockControl : Panel
    {
        public BarDockControl() { Height = 0; Width = 0; }
        public bool MdiMode { get; set; }
        public BarDockStyle DockStyle { get; internal set; } = BarDockStyle.None;
        public BarManager Manager { get; internal set; }
    }

    public class BarDockControls : CollectionBase
    {
        readonly BarManager manager;
        internal BarDockControls(BarManager manager) { this.manager = manager; }
        public BarDockControl this[int index] { get { return (BarDockControl)List[index]; } }
        public BarDockControl this[BarDockStyle style] { get { foreach (BarDockControl c in List) if (c.DockStyle == style) return c; return null; } }
        public int Add(BarDockControl control) { return List.Add(control); }
        protected override void OnInsertComplete(int index, object value)
        {
            BarDockControl c = (BarDockControl)value;
            c.Manager = manager;
            BarDockStyle[] order = { BarDockStyle.Top, BarDockStyle.Bottom, BarDockStyle.Left, BarDockStyle.Right };
            c.DockStyle = index < order.Length ? order[index] : BarDockStyle.Standalone;
            c.Dock = c.DockStyle == BarDockStyle.Top ? DockStyle.Top : c.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : c.DockStyle == BarDockStyle.Left ? DockStyle.Left : c.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.None;
            manager.Build();
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BarManagerProperties
    {
        public bool AllowLinkLighting { get; set; } = true;
        public AnimationType MenuAnimationType { get; set; }
        public AnimationType SubmenuHasShadow { get; set; }
        public bool ScaleIcons { get; set; } = true;
        public bool LargeIcons { get; set; }
        public bool ShowShortcutInScreenTips { get; set; }
    }

    /// <summary>Look-and-feel settings shared by the bar managers that name it as their Controller.</summary>
    public class BarAndDockingController : Component, ISupportInitialize
    {
        public BarAndDockingController() { }
        public BarAndDockingController(IContainer container) { container?.Add(this); }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public string PaintStyleName { get; set; } = "Default";
        public BarManagerProperties PropertiesBar { get; } = new BarManagerProperties();
        public Styles.BarManagerPaintStyleCollection PaintStyles { get; } = new Styles.BarManagerPaintStyleCollection();
        public object AppearancesBar { get; } = new Utils.AppearanceObject();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SelectionInfo
    {
        public Controls.CustomControl ActiveBarControl { get; internal set; } = new Controls.CustomControl();
        public ViewInfo.BarPopupCollection OpenedPopups { get; } = new ViewInfo.BarPopupCollection();
        public void UnLockNullPressedChanging() { }
        public BarItemLink ToolTipLink { get; internal set; }
        public BarItemLink HighlightedLink { get; internal set; }
        public void CloseEditor() { }
        public void CloseAllPopups() { }
    }

    public class ShortcutItemClickEventArgs : EventArgs
    {
        public ShortcutItemClickEventArgs(BarItem item, BarShortcut shortcut) { Item = item; Shortcut = shortcut; }
        public BarItem Item { get; }
        public BarShortcut Shortcut { get; }
        public bool Cancel { get; set; }
    }
    public delegate void ShortcutItemClickEventHandler(object sender, ShortcutItemClickEventArgs e);

    public class CreateCustomizationFormEventArgs : EventArgs { public Form CustomizationForm { get; set; } }
    public delegate void CreateCustomizationFormEventHandler(object sender, CreateCustomizationFormEventArgs e);
    public class CreateToolbarEventArgs : EventArgs { public CreateToolbarEventArgs(Bar bar) { Bar = bar; } public Bar Bar { get; } }
    public delegate void CreateToolbarEventHandler(object sender, CreateToolbarEventArgs e);
    public class QueryShowPopupMenuEventArgs : CancelEventArgs
    {
        public QueryShowPopupMenuEventArgs(PopupMenu menu, Control control, Point position) { Menu = menu; Control = control; Position = position; }
        public PopupMenu Menu { get; }
        public Control Control { get; }
        public Point Position { get; }
    }
    public delegate void QueryShowPopupMenuEventHandler(object sender, QueryShowPopupMenuEventArgs e);

    /// <summary>Holds the bars and items of a form; builds them into the form's dock controls and handles item shortcuts.</summary>
    public class BarManager : XtraEditors.Container.ComponentEditorContainer, ISupportInitialize
    {
        Control form;
        int initCount;
        int maxItemId;
        BarAndDockingController controller;
        public BarManager() { Bars = new Bars(this); Items = new BarItems(this); DockControls = new BarDockControls(this); }
        public BarManager(IContainer container) : this() { container?.Add(this); }
        public Bars Bars { get; }
        public BarItems Items { get; }
        public BarDockControls DockControls { get; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ArrayList Categories { get; } = new ArrayList();
        public SelectionInfo SelectionInfo { get; } = new SelectionInfo();
        public object Images { get; set; }
        public object LargeImages { get; set; }
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public BarAndDockingController Controller { get { return controller ?? (controller = new BarAndDockingController()); } set { controller = value; } }
        public AnimationType MenuAnimationType { get; set; }
        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;
        public bool AllowMoveBarOnToolbar { get; set; } = true;
        public bool ShowFullMenus { get; set; }
        public bool ShowScreenTipsInToolbars { get; set; } = true;
        public bool ShowShortcutInScreenTips { get; set; } = true;
        public bool UseAltKeyForMenu { get; set; } = true;
        public bool UseF10KeyForMenu { get; set; } = true;
        public Font DockWindowTabFont { get; set; }
        public int MaxItemId { get { return maxItemId; } set { maxItemId = value; } }
        public int GetNewItemId() { return maxItemId++; }
        public bool IsCustomizing { get; private set; }
        public XtraEditors.BaseEdit ActiveEditor { get { return null; } }
        public event ItemClickEventHandler ItemClick;
        public event ShortcutItemClickEventHandler ShortcutItemClick;
        public event CreateCustomizationFormEventHandler CreateCustomizationForm;
        public event CreateToolbarEventHandler CreateToolbar;
        public event QueryShowPopupMenuEventHandler QueryShowPopupMenu;
        public event EventHandler StartCustomization;
        public event EventHandler EndCustomization;
        public Control Form
        {
            get { return form; }
            set
            {
                if (form == value) return;
                if (form != null) form.ParentChanged -= OnFormParentChanged;
                form = value;
                if (form != null) form.ParentChanged += OnFormParentChanged;
                Hook();
                Build();
            }
        }
        void OnFormParentChanged(object sender, EventArgs e) { Hook(); }
        Form hooked;
        void Hook()
        {
            Form f = form as Form ?? form?.FindForm();
            if (f == hooked) return;
            if (hooked != null) hooked.KeyDown -= OnFormKeyDown;
            hooked = f;
            if (hooked != null) { hooked.KeyPreview = true; hooked.KeyDown += OnFormKeyDown; }
        }
        void OnFormKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled || e.KeyData == Keys.None) return;
            foreach (BarItem i in Items)
            {
                if (i.ItemShortcut.Key != e.KeyData || !i.Enabled) continue;
                ShortcutItemClickEventArgs se = new ShortcutItemClickEventArgs(i, i.ItemShortcut);
                ShortcutItemClick?.Invoke(this, se);
                if (se.Cancel) continue;
                i.PerformClick();
                e.Handled = true;
                return;
            }
        }
        internal void RaiseItemClick(ItemClickEventArgs e) { ItemClick?.Invoke(this, e); }
        public void BeginInit() { initCount++; }
        public void EndInit() { if (initCount > 0) initCount--; Build(); }
        public void BeginUpdate() { initCount++; }
        public void EndUpdate() { EndInit(); }
        /// <summary>Puts one tool strip per visible bar into the dock control of the bar's side.</summary>
        internal void Build()
        {
            if (initCount > 0 || DockControls.Count == 0) return;
            foreach (BarDockControl dc in DockControls) { dc.Controls.Clear(); dc.Height = 0; dc.Width = 0; }
            ArrayList ordered = new ArrayList(Bars);
            ordered.Sort(new RowComparer());
            foreach (Bar bar in ordered)
            {
                BarDockControl dc = DockControls[bar.DockStyle == BarDockStyle.None ? BarDockStyle.Top : bar.DockStyle] ?? DockControls[0];
                ToolStrip s = bar.CreateStrip();
                bool vertical = dc.DockStyle == BarDockStyle.Left || dc.DockStyle == BarDockStyle.Right;
                if (vertical) { s.Dock = DockStyle.Left; s.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow; }
                dc.Controls.Add(s);
                s.BringToFront();
                if (bar.Visible) { if (vertical) dc.Width += s.PreferredSize.Width; else dc.Height += s.PreferredSize.Height; }
            }
        }
        sealed class RowComparer : IComparer
        {
            public int Compare(object x, object y) { Bar a = (Bar)x, b = (Bar)y; return a.DockRow != b.DockRow ? a.DockRow.CompareTo(b.DockRow) : a.DockCol.CompareTo(b.DockCol); }
        }
        public PopupMenu GetPopupContextMenu(Control control) { return null; }
        public void SetPopupContextMenu(Control control, PopupMenu menu)
        {
            control.MouseUp += delegate (object s, MouseEventArgs e)
            {
                if (e.Button != MouseButtons.Right) return;
                QueryShowPopupMenuEventArgs q = new QueryShowPopupMenuEventArgs(menu, control, control.PointToScreen(e.Location));
                QueryShowPopupMenu?.Invoke(this, q);
                if (!q.Cancel) menu.ShowPopup(q.Position);
            };
        }
                /// <summary>Shows the customization dialog (the one CreateCustomizationForm supplies, else the default).</summary>
        public void Customize()
        {
            IsCustomizing = true;
            StartCustomization?.Invoke(this, EventArgs.Empty);
            CreateCustomizationFormEventArgs e = new CreateCustomizationFormEventArgs();
            CreateCustomizationForm?.Invoke(this, e);
            using (Form f = e.CustomizationForm ?? new Customization.CustomizationForm())
            {
                Customization.CustomizationForm cf = f as Customization.CustomizationForm;
                if (cf != null) cf.Manager = this;
                f.ShowDialog(Form?.FindForm());
            }
            IsCustomizing = false;
            EndCustomization?.Invoke(this, EventArgs.Empty);
            Build();
        }
        public void ForceInitialize() { Build(); }
        public void ForceLinkCreate() { Build(); }
        public void RestoreLayoutFromRegistry(string path) { }
        public void SaveLayoutToRegistry(string path) { }
        public void RestoreLayoutFromXml(string path) { }
        public void SaveLayoutToXml(string path) { }
        public void RestoreFromRegistry() { }
        public void SaveToRegistry() { }
        public string RegistryPath { get; set; }
        protected override void Dispose(bool disposing) { if (disposing && hooked != null) hooked.KeyDown -= OnFormKeyDown; base.Dispose(disposing); }
    }
}

namespace DevExpress.XtraBars.Controls
{
    public enum BarMenuCloseType { None, All, AllExceptMiniToolbars }

    public class MouseInfoArgs : MouseEventArgs
    {
        public MouseInfoArgs(MouseButtons button, int clicks, int x, int y, int delta) : base(button, clicks, x, y, delta) { }
        public bool Handled { get; set; }
    }

    /// <summary>A window (a completion list, a hint) that tells the bar manager how menus close around it.</summary>
    public interface IBarObject
    {
        bool IsBarObject { get; }
        BarManager Manager { get; }
        bool ShouldCloseOnLostFocus(Control newFocus);
        bool ShouldCloseOnOuterClick(MouseInfoArgs e);
        BarMenuCloseType ShouldCloseMenuOnClick(MouseInfoArgs e);
    }

    /// <summary>The bar (or menu) that has the keyboard; keys sent to it go to the focused control.</summary>
    public class CustomControl
    {
        public bool ProcessKeyDown(KeyEventArgs e) { return false; }
        public bool ProcessKeyUp(KeyEventArgs e) { return false; }
    }
}

namespace DevExpress.XtraBars.ViewInfo
{
    public class BarPopupCollection : CollectionBase
    {
        /// <summary>An open popup window; its bounds are in screen coordinates.</summary>
        public System.Windows.Forms.Control this[int index] { get { return (System.Windows.Forms.Control)List[index]; } }
    }
}
