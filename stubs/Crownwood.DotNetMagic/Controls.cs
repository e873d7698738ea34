// Stand-in for Crownwood.DotNetMagic (Controls, Common, Docking) of the DotNetMagic control library (not to be had here):
// a tab control whose pages are panels picked from a tab strip, a tree control over a Windows Forms TreeView, and the
// style enumerations the callers set. The library's PopupMenu and Office2003Color are the project's own files.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Common
{
    public enum VisualStyle { System, IDE, Plain, Office2003, IDE2005, Office2007Blue, Office2007Silver, Office2007Black, MediaPlayerBlue }
    public enum ButtonStyle { PushButton, ToggleButton, Standalone }
    public enum VisualAppearance { MultiDocument, MultiForm, MultiBox }
}

namespace JallaRel.DbTools.Controls
{
    /// <summary>The type of TabControl.SelectedIndexChanged under the name its caller (018) spells; internal, shown to
    /// 018 alone, since public it would clash with DevExpress.Data's handler of the same name where both are imported.</summary>
    internal delegate void SelectionChangedEventHandler(Crownwood.DotNetMagic.Controls.TabControl tabControl,
        Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage);
}

namespace Crownwood.DotNetMagic.Docking
{
    public class StringCollection : System.Collections.Specialized.StringCollection { }
}

namespace Crownwood.DotNetMagic.Controls
{
    public enum HideTabsModes { ShowAlways, HideAlways, HideUsingLogic, HideWithoutMouse }
    public enum VisualAppearance { MultiDocument, MultiForm, MultiBox, Office2003, Single }
    public enum SelectMode { None, Single, Multiple, Node, ShowSelectWhenUnfocusTransparent }
    public enum TreeBorderStyle { None, Solid, Theme }
    public enum LineBoxVisibility { Nowhere, Everywhere, Hidden, HasChildrenMinusExpanded, OnlyBelowRoot }

    public delegate void SelectTabHandler(TabControl sender, TabPage oldPage, TabPage newPage);
    public delegate void CancelSelectTabHandler(TabControl sender, TabPage oldPage, TabPage newPage, ref bool cancel);

    /// <summary>
    /// The handlers of TabControl.SelectionChanging: callers add either the plain handler or the one
    /// that can cancel the change (both are spelled with +=).
    /// </summary>
    public sealed class TabChangingHandlers
    {
        SelectTabHandler plain;
        CancelSelectTabHandler cancelable;
        static TabChangingHandlers With(TabChangingHandlers h, SelectTabHandler p, CancelSelectTabHandler c)
        {
            return new TabChangingHandlers { plain = p, cancelable = c };
        }
        public static TabChangingHandlers operator +(TabChangingHandlers h, SelectTabHandler d) { return With(h, h?.plain + d, h?.cancelable); }
        public static TabChangingHandlers operator -(TabChangingHandlers h, SelectTabHandler d) { return With(h, h?.plain - d, h?.cancelable); }
        public static TabChangingHandlers operator +(TabChangingHandlers h, CancelSelectTabHandler d) { return With(h, h?.plain, h?.cancelable + d); }
        public static TabChangingHandlers operator -(TabChangingHandlers h, CancelSelectTabHandler d) { return With(h, h?.plain, h?.cancelable - d); }
        /// <summary>Runs the handlers; true when one cancelled the change.</summary>
        internal bool Invoke(TabControl sender, TabPage oldPage, TabPage newPage)
        {
            plain?.Invoke(sender, oldPage, newPage);
            bool cancel = false;
            cancelable?.Invoke(sender, oldPage, newPage, ref cancel);
            return cancel;
        }
    }

    /// <summary>A page of a tab control: a panel with a title and an image.</summary>
    [ToolboxItem(false)]
    public class TabPage : Panel
    {
        string title = "";
        int imageIndex = -1;
        Image image;
        public TabPage() { Dock = DockStyle.Fill; }
        public TabPage(string title) : this() { Title = title; }
        public TabPage(string title, Control control) : this(title) { if (control != null) { control.Dock = DockStyle.Fill; Controls.Add(control); } }
        public string Title { get { return title; } set { title = value ?? ""; Owner?.UpdateStrip(); } }
        public override string Text { get { return Title; } set { Title = value; } }
        public int ImageIndex { get { return imageIndex; } set { imageIndex = value; Owner?.UpdateStrip(); } }
        public Image Image { get { return image; } set { image = value; Owner?.UpdateStrip(); } }
        public ImageList ImageList { get; set; }
        public string ToolTip { get; set; }
        public Control StartFocus { get; set; }
        /// <summary>The older name of StartFocus (the control focused when the page shows).</summary>
        public Control SelectedControl { get { return StartFocus; } set { StartFocus = value; } }
        public bool ShowImage { get; set; } = true;
        public Color ImageTransparentColor { get; set; }
        public Control Control { get { return Controls.Count > 0 ? Controls[0] : null; } }
        public bool Selected { get { return Owner != null && Owner.SelectedTab == this; } set { if (value && Owner != null) Owner.SelectedTab = this; } }
        public TabControl Owner { get; internal set; }
        public bool TitleVisible { get; set; } = true;
        public Color SelectTextColor { get; set; }
        public Color SelectBackColor { get; set; }
        public Color SelectTextBackColor { get; set; }
        public Color SelectedForeColor { get; set; }
        public Color InactiveTextColor { get; set; }
        public Color InactiveBackColor { get; set; }
        public Color InactiveTextBackColor { get; set; }
        public Color SplitterColor { get; set; }
        public Color ButtonColor { get; set; }
        public Color ButtonColorExtra1 { get; set; }
        public Color ButtonColorExtra2 { get; set; }
        public Color ParentColor { get; set; }
        public Color InactiveBorderColor { get; set; }
        public Color InactiveForeColor { get; set; }
        public Color SelectedBackColor { get; set; }
        public Color SelectedBorderColor { get; set; }
    }

    public class TabPageCollection : CollectionBase
    {
        readonly TabControl owner;
        internal TabPageCollection(TabControl owner) { this.owner = owner; }
        public TabPage this[int index] { get { return (TabPage)List[index]; } }
        public TabPage this[string title] { get { foreach (TabPage p in List) if (p.Title == title) return p; return null; } }
        public TabPage Add(TabPage page) { List.Add(page); return page; }
        public void AddRange(TabPage[] pages) { foreach (TabPage p in pages) Add(p); }
        public void Insert(int index, TabPage page) { List.Insert(index, page); }
        public void Remove(TabPage page) { List.Remove(page); }
        public bool Contains(TabPage page) { return List.Contains(page); }
        public int IndexOf(TabPage page) { return List.IndexOf(page); }
        protected override void OnInsertComplete(int index, object value) { owner.PageAdded((TabPage)value); }
        protected override void OnRemoveComplete(int index, object value) { owner.PageRemoved((TabPage)value); }
        protected override void OnClear() { foreach (TabPage p in new ArrayList(List)) { p.Owner = null; owner.Controls.Remove(p); } }
        protected override void OnClearComplete() { owner.PageRemoved(null); }
    }

    /// <summary>Tabs above (or below) the selected page; clicking a tab selects its page and raises the selection events.</summary>
    public class TabControl : Panel, ISupportInitialize
    {
        readonly ToolStrip strip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, RenderMode = ToolStripRenderMode.System };
        TabPage selected;
        HideTabsModes hideTabsMode;
        bool positionTop = true;
        public TabControl() { TabPages = new TabPageCollection(this); Controls.Add(strip); }
        public TabPageCollection TabPages { get; }
        public VisualStyle Style { get; set; }
        public VisualAppearance Appearance { get; set; }
        public HideTabsModes HideTabsMode { get { return hideTabsMode; } set { hideTabsMode = value; UpdateStrip(); } }
        public bool PositionTop { get { return positionTop; } set { positionTop = value; strip.Dock = value ? DockStyle.Top : DockStyle.Bottom; } }
        public ImageList ImageList { get; set; }
        public bool IDEPixelBorder { get; set; }
        public bool IDE2005PixelBorder { get; set; }
        public bool IDE2005HeaderBorder { get; set; }
        public int IDE2005ExtraTabInset { get; set; }
        public Size ImageSize { get; set; } = new Size(16, 16);
        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); UpdateStrip(); }
        public bool IDEPixelArea { get; set; }
        public bool OfficePixelBorder { get; set; }
        public bool OfficeDockSides { get; set; }
        public bool ShowClose { get; set; }
        public bool ShowArrows { get; set; }
        public bool ShowDropSelect { get; set; }
        public bool ShrinkPagesToFit { get; set; }
        public bool BoldSelectedPage { get; set; }
        public bool AllowDragReorder { get; set; }
        public bool TextTips { get; set; }
        public bool UseCustomColors { get; set; }
        public Color SelectTextColor { get; set; }
        public Color SelectBackColor { get; set; }
        public Color SelectTextBackColor { get; set; }
        public Color InactiveTextColor { get; set; }
        public Color InactiveBackColor { get; set; }
        public Color InactiveTextBackColor { get; set; }
        public Color HotTextColor { get; set; }
        public Color HotBackColor { get; set; }
        public Color ButtonColor { get; set; }
        public Color ButtonColorExtra { get; set; }
        public TabChangingHandlers SelectionChanging { get; set; }
        public event SelectTabHandler SelectionChanged;
        internal event JallaRel.DbTools.Controls.SelectionChangedEventHandler SelectedIndexChanged;
        public event EventHandler ClosePressed;
        public event EventHandler PageGotFocus;
        public event CancelEventHandler ContextMenuStripDisplay;
        public TabPage SelectedTab
        {
            get { return selected; }
            set
            {
                if (selected == value || (value != null && !TabPages.Contains(value))) return;
                TabPage old = selected;
                if (SelectionChanging != null && SelectionChanging.Invoke(this, old, value)) return;
                selected = value;
                foreach (TabPage p in TabPages) p.Visible = p == selected;
                UpdateStrip();
                SelectionChanged?.Invoke(this, old, value);
                SelectedIndexChanged?.Invoke(this, old, value);
                if (selected?.StartFocus != null && selected.StartFocus.CanFocus) selected.StartFocus.Focus();
            }
        }
        public int SelectedIndex { get { return selected == null ? -1 : TabPages.IndexOf(selected); } set { SelectedTab = value >= 0 && value < TabPages.Count ? TabPages[value] : null; } }
        public Control SelectedControl { get { return selected?.Control; } }
        internal void PageAdded(TabPage page)
        {
            page.Owner = this;
            page.Visible = false;
            page.GotFocus += delegate { PageGotFocus?.Invoke(this, EventArgs.Empty); };
            Controls.Add(page);
            page.BringToFront();
            if (selected == null) SelectedTab = page; else UpdateStrip();
        }
        internal void PageRemoved(TabPage page)
        {
            if (page != null) { page.Owner = null; Controls.Remove(page); }
            if (selected != null && !TabPages.Contains(selected)) { selected = null; SelectedIndex = TabPages.Count > 0 ? 0 : -1; }
            UpdateStrip();
        }
        internal void UpdateStrip()
        {
            strip.Items.Clear();
            foreach (TabPage p in TabPages)
            {
                TabPage page = p;
                Image img = p.Image;
                if (img == null && ImageList != null && p.ImageIndex >= 0 && p.ImageIndex < ImageList.Images.Count) img = ImageList.Images[p.ImageIndex];
                ToolStripButton b = new ToolStripButton(p.Title, img) { Checked = p == selected, ToolTipText = p.ToolTip };
                if (BoldSelectedPage && p == selected) b.Font = new Font(strip.Font, FontStyle.Bold);
                b.Click += delegate { SelectedTab = page; };
                strip.Items.Add(b);
            }
            strip.Visible = HideTabsMode == HideTabsModes.ShowAlways || (HideTabsMode == HideTabsModes.HideUsingLogic && TabPages.Count > 1) || HideTabsMode == HideTabsModes.HideWithoutMouse;
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right) { CancelEventArgs c = new CancelEventArgs(); ContextMenuStripDisplay?.Invoke(this, c); }
        }
        protected void OnClosePressed() { ClosePressed?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>A group of tab controls side by side; each leaf holds one tab control.</summary>
    public class TabbedGroups : Panel
    {
        public TabbedGroups() { RootSequence = new ArrayList(); }
        public ArrayList RootSequence { get; }
        public TabGroupLeaf ActiveLeaf { get; set; }
        public TabGroupLeaf AddLeaf()
        {
            TabGroupLeaf leaf = new TabGroupLeaf(this);
            RootSequence.Add(leaf);
            leaf.TabControl.Dock = RootSequence.Count == 1 ? DockStyle.Fill : DockStyle.Right;
            Controls.Add(leaf.TabControl);
            if (ActiveLeaf == null) ActiveLeaf = leaf;
            return leaf;
        }
    }
    public class TabGroupLeaf
    {
        public TabGroupLeaf(TabbedGroups owner) { Owner = owner; }
        public TabbedGroups Owner { get; }
        public TabControl TabControl { get; } = new TabControl();
        public TabPageCollection TabPages { get { return TabControl.TabPages; } }
    }

    /// <summary>A flat push button with a style and an image from an image list.</summary>
    public class ButtonWithStyle : Button
    {
        bool pushed;
        public ButtonWithStyle() { FlatStyle = FlatStyle.Flat; }
        public Common.ButtonStyle ButtonStyle { get; set; }
        public VisualStyle Style { get; set; }
        public bool Pushed { get { return pushed; } set { pushed = value; BackColor = value ? SystemColors.ControlDark : SystemColors.Control; } }
        public string ToolTip { get; set; }
        protected override void OnClick(EventArgs e)
        {
            if (ButtonStyle == Common.ButtonStyle.ToggleButton) Pushed = !Pushed;
            base.OnClick(e);
        }
    }
}
