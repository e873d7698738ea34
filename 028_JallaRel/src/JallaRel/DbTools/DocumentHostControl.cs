/*
 * Shows one document's views as pages of a tab control, one page per opened view, with a
 * right-click popup menu to switch views, hide the current one or reopen all hidden ones. The
 * constructor builds that menu in a fixed order: one check item per entry of document.Views, then
 * the hide item, then the show-all item. The context-menu handler finds items by position and
 * depends on that order. OpenView creates pages lazily and keeps them in viewPages, so a page
 * closed by CloseView can later be reinserted at its earlier position. The tab control's selection
 * events send changes through document.Window.ActiveView, and the selectingTab flag blocks
 * re-entry while that runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using DevExpress.XtraBars;
using JallaRel.DbTools.Utils;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace JallaRel.DbTools {
	[ToolboxItem(false)]
	internal class DocumentHostControl : UserControl {
		/// <summary>
		/// Shared by every instance; the static constructor loads the 14-pixel view icons once, and
		/// OpenView maps each view's SmallIconId into this list.
		/// </summary>
		private static ImageRepository imageRepository = new ImageRepository(new Size(14, 14));

		static DocumentHostControl() {
			imageRepository.AddImageStrip(typeof(DocumentHostControl).Assembly.FullName, "Images.ViewsSmall.bmp", 14, Color.Fuchsia);
		}

		private IContainer components;
		private TabControl tabControl;
		private BarManager barManager = new BarManager();
		private PopupMenu popupMenu;
		/// <summary>
		/// Control focused after the last tab switch, handed focus once by OnTabPageGotFocus and
		/// then cleared.
		/// </summary>
		private Control tabFocusedControl = null;
		protected IDocument document;
		private IDocumentView activeView;
		private bool selectingTab = false;
		/// <summary>
		/// Pages in creation order, filled from the front, so null slots only follow used ones. A
		/// page stays here after CloseView takes it off the tab control.
		/// </summary>
		private TabPage[] viewPages;

		public DocumentHostControl(IDocument document) {
			InitializeComponent();

			Dock = DockStyle.Fill;
			tabControl.ImageList = imageRepository.Images;
			tabControl.ImageSize = imageRepository.ImageSize;

			barManager.Form = this;
			barManager.Images = ServiceManager.ImageRepository.Images;
			barManager.Controller = new BarAndDockingController();
			barManager.Controller.PaintStyleName = WinUtils.GetDevExpressStyle(ServiceManager.Windows.Style);
			barManager.Controller.PropertiesBar.ScaleIcons = false;
			barManager.MenuAnimationType = AnimationType.None;
			popupMenu = new PopupMenu(barManager);

			// Item i is tagged with view i, so OnTabControlContextMenuStripDisplay can read the
			// first Views.Count links as view items.
			foreach (IDocumentView view in document.Views) {
				BarButtonItem item = new BarButtonItem(barManager, view.Caption, ServiceManager.ImageRepository.GetImageIndex(view.ImageId));
				item.ButtonStyle = BarButtonStyle.Check;
				item.ItemClick += new ItemClickEventHandler(OnViewItemClick);
				item.Tag = view;
				popupMenu.AddItem(item);
			}

			BarButtonItem hideItem = new BarButtonItem(barManager, SR.HideCmdText);
			hideItem.ItemClick += new ItemClickEventHandler(OnHideViewItemClick);
			popupMenu.AddItem(hideItem);
			// Starts a new group so the hide and show-all items sit apart from the view items.
			hideItem.Links[0].BeginGroup = true;

			BarButtonItem showAllItem = new BarButtonItem(barManager, SR.ShowAllViews);
			showAllItem.ItemClick += new ItemClickEventHandler(OnShowAllViewsItemClick);
			popupMenu.AddItem(showAllItem);

			tabControl.Style = (Crownwood.DotNetMagic.Common.VisualStyle)WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);


			this.document = document;
			// One slot per view, so a view gets at most one page.
			this.viewPages = new TabPage[document.Views.Count];

			components.Add(barManager);
			components.Add(popupMenu);
		}


		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (barManager != null) {
					barManager.Dispose();
					barManager = null;
				}
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public virtual IDocumentView ActiveView {
			get {
				return activeView;
			}
			set {
				// Only a view that has a page on the tab control can become active; any other
				// value is ignored.
				if (activeView != value) {
					IDocumentView oldView = activeView;
					foreach (TabPage tabPage in tabControl.TabPages) {
						if (tabPage.Tag == value) {
							bool cancel = false;
							// The document can cancel the change, and then nothing is updated.
							document.OnActiveViewChanging(value, ref cancel);
							if (!cancel) {
								// activeView is set before the tab is selected, so
								// OnTabControlSelectionChanged already compares against the new
								// view and moves focus instead of reverting.
								activeView = value;

								if (activeView.Control != null) {
									tabPage.StartFocus = activeView.Control;
								}
								tabControl.SelectedTab = tabPage;
								document.OnActiveViewChanged(value);
								((WindowService)ServiceManager.Windows).Win32WindowSetActiveView(document.Window, value, oldView);
							}
							break;
						}
					}
				}
			}
		}

		public IDocument Document {
			get {
				return document;
			}
		}

		public void OpenView(IDocumentView view) {
			if (view.Control != null) {
				// A single-view document hides its tab strip.
				if (document.Views.Count == 1) {
					tabControl.HideTabsMode = HideTabsModes.HideAlways;
				}
				else {
					tabControl.HideTabsMode = HideTabsModes.ShowAlways;
				}

				// index counts earlier pages that are still attached, which gives the insert
				// position that keeps creation order. With A, B, C created and B, C closed,
				// reopening C gives index 1 (A, C). Reopening B then also gives 1 (A, B, C).
				int index = 0;
				for (int i = 0; i < viewPages.Length; i++) {
					if (viewPages[i] == null) {
						// A null slot means no page exists yet for this view, so a new one is
						// built below.
						break;
					}
					else {
						if (viewPages[i].Tag == view) {
							// An already attached page is left as is.
							if (viewPages[i].Parent == null) {
								if (index < tabControl.TabPages.Count) {
									tabControl.TabPages.Insert(index, viewPages[i]);
								}
								else {
									tabControl.TabPages.Add(viewPages[i]);
								}
							}
							return;
						}
						else if (viewPages[i].Parent != null) {
							index++;
						}
					}
				}

				TabPage tabPage = new TabPage(view.Caption);
				// The page takes the tab control's size before the view's control is sized to its
				// client area.
				tabPage.Size = tabControl.Size;
				tabPage.Tag = view;
				view.Control.Location = new Point(0, 0);
				view.Control.Size = tabPage.ClientSize;
				view.Control.Dock = DockStyle.Fill;
				view.Control.CreateControl();
				tabPage.Controls.Add(view.Control);
				// -1 means the view has no small icon, and the page keeps none.
				if (view.SmallIconId != -1) {
					tabPage.ImageIndex = imageRepository.GetImageIndex(view.SmallIconId);
				}
				// The first unused slot is the next free slot.
				viewPages[Array.IndexOf(viewPages, null)] = tabPage;
				tabControl.TabPages.Add(tabPage);
			}
		}

		/// <summary>
		/// Only detaches the page; viewPages keeps it for OpenView. Clearing Visible is how
		/// OnShowAllViewsItemClick later finds hidden views.
		/// </summary>
		public void CloseView(IDocumentView view) {
			foreach (TabPage tabPage in tabControl.TabPages) {
				if (tabPage.Tag == view) {
					view.Visible = false;
					tabControl.TabPages.Remove(tabPage);
					// Returning at once avoids going on through TabPages after changing it.
					return;
				}
			}
		}

		/// <summary>
		/// Takes every view's page off the tab control: the package empties a document's window this
		/// way before it closes the document at shutdown (QueryClose).
		/// </summary>
		public void Clear() {
			tabControl.TabPages.Clear();
		}

		protected override bool ProcessTabKey(bool forward) {
			// Tab moves through nested child controls of this control and wraps around at either
			// end.
			return SelectNextControl(this, forward, true, true, true);
		}

		private void OnViewItemClick(object sender, ItemClickEventArgs e) {
			// Goes through the window rather than this control's ActiveView.
			document.Window.ActiveView = (IDocumentView)e.Item.Tag;
		}

		private void OnHideViewItemClick(object sender, ItemClickEventArgs e) {
			// Acts on the selected tab. The menu disables this item when only one page is left.
			CloseView((IDocumentView)tabControl.SelectedTab.Tag);
		}

		private void OnShowAllViewsItemClick(object sender, ItemClickEventArgs e) {
			// Open all closed views
			foreach (IDocumentView view in document.Views) {
				if (!view.Visible) {
					// Reopens through the document, not through this control's OpenView.
					document.OpenView(view);
				}
			}
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.AllowDragReorder = false;
			this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiBox;
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.IDEPixelArea = false;
			this.tabControl.Name = "tabControl";
			this.tabControl.OfficeDockSides = false;
			this.tabControl.Size = new System.Drawing.Size(150, 150);
			this.tabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
			this.tabControl.IDE2005ExtraTabInset = 2;
			this.tabControl.TabIndex = 0;
			this.tabControl.TextTips = true;
			this.tabControl.ContextMenuStripDisplay += new System.ComponentModel.CancelEventHandler(this.OnTabControlContextMenuStripDisplay);
			this.tabControl.SelectionChanging += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.OnTabControlSelectionChanging);
			this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.OnTabControlSelectionChanged);
			this.tabControl.PageGotFocus += new EventHandler(this.OnTabPageGotFocus);
			// 
			// DocumentHostControl
			// 
			this.Controls.AddRange(new Control[] {
				this.tabControl});
			this.Name = "DocumentHostControl";
			this.ResumeLayout(false);
		}

		private void OnTabControlSelectionChanging(TabControl sender, TabPage oldPage, TabPage newPage) {
			// While the assignment below runs, any nested selection events are ignored.
			// Reselecting a page of the same view does nothing.
			if (!selectingTab) {
				if ((oldPage == null) || (oldPage.Tag != newPage.Tag)) {
					selectingTab = true;
					document.Window.ActiveView = (IDocumentView)newPage.Tag;
					selectingTab = false;
				}
			}
		}

		private void OnTabControlSelectionChanged(TabControl sender, TabPage oldPage, TabPage newPage) {
			// If ActiveView still equals the old page's view, the change was cancelled or never
			// applied, so the selection goes back.
			if (oldPage != null && oldPage.Tag == ActiveView) {
				tabControl.SelectedTab = oldPage;

			}
			else {
				// The page's first child is the view control added by OpenView; it is kept so
				// OnTabPageGotFocus can refocus it.
				this.ActiveControl = tabControl.SelectedTab.Controls[0];
				tabFocusedControl = this.ActiveControl;
			}
		}

		private void OnTabControlContextMenuStripDisplay(object sender, System.ComponentModel.CancelEventArgs e) {

			for (int i = 0; i < document.Views.Count; i++) {
				IDocumentView view = (IDocumentView)popupMenu.ItemLinks[i].Item.Tag;
				((BarButtonItem)popupMenu.ItemLinks[i].Item).Down = (view == ActiveView);
			}
			// The link at Views.Count is the hide item, enabled only when more than one page is
			// shown.
			popupMenu.ItemLinks[document.Views.Count].Item.Enabled = tabControl.TabPages.Count > 1;

			popupMenu.ShowPopup(new Point(Control.MousePosition.X, Control.MousePosition.Y));
		}

		private void OnTabPageGotFocus(object sender, EventArgs e) {
			// Focus goes to the remembered control only when it is visible, and the control is
			// forgotten either way.
			if (tabFocusedControl != null) {
				if (tabFocusedControl.Visible) {
					this.ActiveControl = tabFocusedControl;
				}
				tabFocusedControl = null;
			}
		}
	}
}
