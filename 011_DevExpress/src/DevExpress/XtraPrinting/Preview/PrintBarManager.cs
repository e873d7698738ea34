/*
 * Connects a print preview control to a bar manager, so that toolbar buttons, drop-down menus and
 * status panels reflect and drive the preview. Clicks on bar items are turned into printing-system
 * commands and run on the attached PrintControl. Events raised by that control (page, zoom,
 * document and command-state changes) flow back to refresh the panel captions and the Enabled,
 * Visibility and Down states of items. Items are found by a linear search over Items, matching on
 * command or panel type, with detached dummy items returned when nothing matches. Two nested
 * command handlers take over the multiple-pages and fill-background commands and apply the choice
 * made in the item's drop-down once that drop-down closes.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Reflection;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.Utils.Serializing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Commands;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraPrinting.Commands;
using DevExpress.XtraPrinting.Localization;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting.Control;
namespace DevExpress.XtraPrinting.Preview {
	[Designer("DevExpress.XtraPrinting.Design.PrintBarManagerDesigner, DevExpress.XtraPrinting.v6.2.Design", typeof(IDesigner))]
	[ToolboxBitmap(typeof(PSBitmapCreator), "Bitmaps256.PrintBarManager.bmp")]
	public class PrintBarManager : BarManager, IPrintPreviewControl {
		/// <summary>
		/// Applied to the zoom factor times 100, so a zoom of 1.5 shows as "150%".
		/// </summary>
		internal static readonly string ZoomStringFormat = "{0:###}%";
		/// <summary>
		/// Shared across instances and used by GetCommands only while no printing system is
		/// reachable through the PrintControl.
		/// </summary>
		static CommandSet defaultCommandSet = new CommandSet(PSCommandHelper.GetCommands(), false);
		PrintControl printControl;
		PopupMenuEx exportMenu;
		PopupMenuEx sendMenu;
		Bar previewBar;
		BarSubItem pageLayoutItem;
		ZoomBarEditItem zoomItem;
		ImageCollection imageCollection;
		MultiplePagesCommandHandler multiplePagesCommandHandler;
		FillBackgroundCommandHandler fillBackgroundCommandHandler;
		MultiplePagesControlContainer multiplePagesControlContainer;
		ColorPopupControlContainer colorPopupControlContainer;
		/// <summary>
		/// Null whenever no PrintControl is attached; several update paths rely on this to skip
		/// visibility changes.
		/// </summary>
		PrintingSystem PrintingSystem { get { return printControl == null ? null : printControl.PrintingSystem; } }
		/// <summary>
		/// The setter moves the Popup subscription from the old item to the new one, so only the
		/// current item drives OnPageLayoutItemPopup.
		/// </summary>
		internal BarSubItem PageLayoutItem {
			get { return pageLayoutItem; }
			set {
				if(pageLayoutItem != null) {
					pageLayoutItem.Popup -= new EventHandler(OnPageLayoutItemPopup);
				}
				pageLayoutItem = value;
				if(pageLayoutItem != null) {
					pageLayoutItem.Popup += new EventHandler(OnPageLayoutItemPopup);
				}
			}
		}
		[
		Description("Gets or sets the print preview bar controlled by this preview bar manager."),
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public Bar PreviewBar {
			get { return previewBar; }
			set { previewBar = value; }
		}
		[
		Category("Print Preview"),
		DefaultValue(null),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Gets the source of images that can be displayed within items.")
		]
		public new Images Images {
			// The cast relies on the constructor having assigned an ImageCollection to
			// base.Images.
			get { return ((ImageCollection)base.Images).Images; }
		}
		[
		EditorBrowsable(EditorBrowsableState.Never),
		DefaultValue(null),
		Browsable(false)
		]
		public ImageCollectionStreamer ImageStream {
			get { return ((ImageCollection)base.Images).ImageStream; }
			set { ((ImageCollection)base.Images).ImageStream = value; }
		}
		[
		EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false)
		]
		public new object LargeImages {
			get { return base.LargeImages; }
			set { base.LargeImages = value; }
		}
		/// <summary>
		/// Uses the attached printing system's command set if there is one, otherwise the shared
		/// default set.
		/// </summary>
		CommandSetItem[] GetCommands() {
			if(this.PrintingSystem == null)
				return defaultCommandSet.GetAllCommands();
			else return this.PrintingSystem.CommandSet.GetAllCommands();
		}
		[
Editor("DevExpress.XtraPrinting.Design.PrintBarManagerItemsEditor,DevExpress.XtraPrinting.v6.2.Design", typeof(UITypeEditor)),
Browsable(true),
Category("Print Preview"),
Description("Provides access to the bar manager's collection of items.")]
		public new BarItems Items {
			get { return base.Items; }
		}
		[DefaultValue(null), Description("Gets or sets the PrintControl class instance to which the Print Bar Manager belongs."), Category("Print Preview")]
		public PrintControl PrintControl {
			get { return printControl; }
			// The order matters: the old control is unsubscribed before it is replaced, the zoom
			// item is rebound, and only then is the new control subscribed and command states
			// refreshed. Assigning null detaches everything and hands null to the zoom item.
			set {
				if(printControl != null) UnsubscribeEvents(printControl);
				printControl = value;
				InitZoomItem();
				if(printControl != null) SubscribeEvents(printControl);
				UpdateCommands();
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public MultiplePagesControlContainer MultiplePagesControlContainer {
			get { return multiplePagesControlContainer; }
			set { multiplePagesControlContainer = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public ColorPopupControlContainer ColorPopupControlContainer {
			get { return colorPopupControlContainer; }
			set { colorPopupControlContainer = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public ZoomBarEditItem ZoomItem { get{ return zoomItem;} set { zoomItem = value;}}
		/// <summary>
		/// If no matching button exists, these return the shared dummy item, so callers can set
		/// Down or DropDownControl without null checks; such writes affect no visible item.
		/// </summary>
		internal PrintPreviewBarItem ButtonHandTool { get { return GetButtonByCommand(PrintingSystemCommand.HandTool); } }
		internal PrintPreviewBarItem ButtonMagnifier { get { return GetButtonByCommand(PrintingSystemCommand.Magnifier); } }
		internal PrintPreviewBarItem ButtonDocumentMap { get { return GetButtonByCommand(PrintingSystemCommand.DocumentMap); } }
		internal PrintPreviewBarItem ButtonExportDocument { get { return GetButtonByCommand(PrintingSystemCommand.ExportFile); } }
		internal PrintPreviewBarItem ButtonSendDocument { get { return GetButtonByCommand(PrintingSystemCommand.SendFile); } }
		internal PrintPreviewStaticItem PanelCurrentPageNo { get { return GetPanelByID("CurrentPageNo"); } }
		internal PrintPreviewStaticItem PanelTotalPageNo { get { return GetPanelByID("TotalPageNo"); } }
		internal PrintPreviewStaticItem PanelZoomFactor { get { return GetPanelByID("ZoomFactor"); } }
		/// <summary>
		/// Fallback results for the panel and button lookups, never added to Items.
		/// </summary>
		PrintPreviewStaticItem dummyBarItem = new PrintPreviewStaticItem();
		PrintPreviewBarItem dummyItem = new PrintPreviewBarItem();
		/// <summary>
		/// Loads the bar images from an embedded resource and creates the two command handlers that
		/// pc_CommandExecute consults.
		/// </summary>
		public PrintBarManager() {
			imageCollection = Native.ImageCollectionHelper.CreateImageCollectionFromResources("Images.PrintPreviewBar.png", Assembly.GetExecutingAssembly());
			base.Images = imageCollection;
			multiplePagesCommandHandler = new MultiplePagesCommandHandler(this);
			fillBackgroundCommandHandler = new FillBackgroundCommandHandler(this);
		}
		/// <summary>
		/// Rebuilds from scratch: drops the popup containers, clears every bar and item, binds the
		/// control, then lets the configurator create the default bars. UpdateCommands run by the
		/// setter returns early here because Items is empty at that point.
		/// </summary>
		public void Initialize(PrintControl printControl) {
			DisposeControlContainers();
			ClearBarsAndItems();
			PrintControl = printControl;
			SetDefaultBars();
		}
		/// <summary>
		/// Returns the first item whose command matches. It never returns null, since the dummy
		/// button is returned when nothing matches.
		/// </summary>
		public BarItem GetBarItemByCommand(PrintingSystemCommand command) {
			foreach(BarItem item in Items) {
				ISupportPrintingSystemCommand supportCommand = item as ISupportPrintingSystemCommand;
				if(supportCommand != null && supportCommand.Command == command)
					return item;
			}
			return dummyItem;
		}
		protected void SetDefaultBars() {
			PrintBarManagerConfigurator configurator = new PrintBarManagerConfigurator(this);
			configurator.Configure();
		}
		/// <summary>
		/// Unsubscribes from the control first, so no control events reach this manager while its
		/// handlers and images are disposed.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(printControl != null) {
					UnsubscribeEvents(printControl);
					printControl = null;
				}
				DisposeControlContainers();
				if(imageCollection != null) {
					imageCollection.Dispose();
					imageCollection = null;
				}
				if(multiplePagesCommandHandler != null) {
					multiplePagesCommandHandler.Dispose();
					multiplePagesCommandHandler = null;
				}
				if(fillBackgroundCommandHandler != null) {
					fillBackgroundCommandHandler.Dispose();
					fillBackgroundCommandHandler = null;
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Overridden with an empty body, so the base form-closed handling does not run for this
		/// manager.
		/// </summary>
		protected override void OnFormClosed(object sender, EventArgs e) {
		}
		/// <summary>
		/// The base click event is raised first. Command handling then runs only for preview bar
		/// items, and only while a control is attached.
		/// </summary>
		protected internal override void RaiseItemClick(ItemClickEventArgs e) {
			base.RaiseItemClick(e);
			PrintPreviewBarItem item = e.Item as PrintPreviewBarItem;
			if(item == null || printControl == null) return;
			HandleItemClick(item);
		}
		/// <summary>
		/// Only restores a saved layout whose version key reads "1.0". Command states are reapplied
		/// either way, because a restored layout can carry stale Enabled or Visibility values.
		/// </summary>
		protected override void RestoreLayoutCore(XtraSerializer serializer, object path) {
			bool res = BarManagerConfigurator.CheckLayoutVersion(PrintBarManagerConfigurator.LayoutVersionKey, "PreviewLayoutVersion", "1.0");
			if(res) base.RestoreLayoutCore(serializer, path);
			UpdateCommands();
		}
		/// <summary>
		/// Writes the version key before saving, so RestoreLayoutCore will accept this layout
		/// later.
		/// </summary>
		protected override bool SaveLayoutCore(XtraSerializer serializer, object path) {
			BarManagerConfigurator.SaveLayoutVersion(PrintBarManagerConfigurator.LayoutVersionKey, "PreviewLayoutVersion", "1.0");
			return base.SaveLayoutCore(serializer, path);
		}
		void DisposeControlContainers() {
			if(multiplePagesControlContainer != null) {
				multiplePagesControlContainer.Dispose();
				multiplePagesControlContainer = null;
			}
			if(colorPopupControlContainer != null) {
				colorPopupControlContainer.Dispose();
				colorPopupControlContainer = null;
			}
		}
		void ClearBarsAndItems() {
			Bars.Clear();
			Items.Clear();
		}
		/// <summary>
		/// Before the page layout submenu opens, marks exactly one of the continuous and facing
		/// buttons as down, following the control's Continuous flag.
		/// </summary>
		void OnPageLayoutItemPopup(object sender, EventArgs e) {
			if(printControl == null) return;
			BarButtonItem buttonContinuous = GetButtonByCommand(PrintingSystemCommand.PageLayoutContinuous);
			if(buttonContinuous != null)
				buttonContinuous.Down = printControl.Continuous;
			BarButtonItem buttonFacing = GetButtonByCommand(PrintingSystemCommand.PageLayoutFacing);
			if(buttonFacing != null)
				buttonFacing.Down = !printControl.Continuous;
		}
		/// <summary>
		/// Attached to every item of both export menus; it runs the clicked item's own command
		/// directly.
		/// </summary>
		void HandleExportEvent(Object sender, ItemClickEventArgs e) {
			PrintPreviewBarCheckItem item = e.Item as PrintPreviewBarCheckItem;
			if(item != null && printControl != null)
				printControl.ExecCommand(item.Command);
		}
		void HandleZoomMenuEvent(Object sender, ItemClickEventArgs e) {
			PrintPreviewBarCheckItem item = e.Item as PrintPreviewBarCheckItem;
			if(item != null)
				ExecZoomCommand(e.Item as PrintPreviewBarCheckItem);
		}		
		/// <summary>
		/// The menus are built after initialization, when the export and send items already exist
		/// in Items.
		/// </summary>
		protected override void OnEndInit() {
			base.OnEndInit();
			InitDropDownMenus();
			InitZoomItem();
		}
		/// <summary>
		/// Group indices 1 and 2 make each menu a separate radio group. PDF is checked by default,
		/// so the export and send buttons have a target before the user picks one.
		/// </summary>
		void InitDropDownMenus() {
			exportMenu = new PopupMenuEx(this, 1, new PrintingSystemCommand[] { PrintingSystemCommand.ExportPdf, 
					PrintingSystemCommand.ExportHtm, PrintingSystemCommand.ExportTxt, PrintingSystemCommand.ExportCsv,
					PrintingSystemCommand.ExportMht, PrintingSystemCommand.ExportXls, PrintingSystemCommand.ExportRtf,
					PrintingSystemCommand.ExportGraphic}, HandleExportEvent);
			sendMenu = new PopupMenuEx(this, 2, new PrintingSystemCommand[] { PrintingSystemCommand.SendPdf, 
					PrintingSystemCommand.SendTxt, PrintingSystemCommand.SendCsv,
					PrintingSystemCommand.SendMht, PrintingSystemCommand.SendXls, PrintingSystemCommand.SendRtf,
					PrintingSystemCommand.SendGraphic }, HandleExportEvent);
			PrintPreviewBarCheckItem itemExport = exportMenu[PrintingSystemCommand.ExportPdf];
			if(itemExport != null) itemExport.Checked = true;
			PrintPreviewBarCheckItem itemSend = sendMenu[PrintingSystemCommand.SendPdf];
			if(itemSend != null) itemSend.Checked = true;
			ButtonSendDocument.DropDownControl = sendMenu;
			ButtonExportDocument.DropDownControl = exportMenu;
		}
		/// <summary>
		/// Resets the zoom editor and points it at the current control, which may be null.
		/// </summary>
		internal void InitZoomItem() {
			if(ZoomItem != null) {
				this.ZoomItem.Init();
				ZoomItem.PrintControl = this.printControl;
			}
		}
		/// <summary>
		/// Routes a clicked item to the control. The export and send buttons run whichever format
		/// is checked in their menu, and do nothing if none is checked.
		/// </summary>
		internal void HandleItemClick(PrintPreviewBarItem barItem) {
			PrintingSystemCommand command = barItem.Command;
			switch(command) {
				case PrintingSystemCommand.ExportFile:
					PrintPreviewBarCheckItem exportItem = exportMenu.CheckedItem;
					if (exportItem != null) printControl.ExecCommand(exportItem.Command);
					break;
				case PrintingSystemCommand.SendFile:
					PrintPreviewBarCheckItem sendItem = sendMenu.CheckedItem;
					if (sendItem != null) printControl.ExecCommand(sendItem.Command);
					break;
				// Magnifier and hand tool exclude each other: pressing one releases the other, and
				// the button's Down state tells the control whether to turn the mode on or off.
				case PrintingSystemCommand.Magnifier:
					ButtonHandTool.Down = false;
					printControl.ExecCommand(command, barItem.Down);
					break;
				case PrintingSystemCommand.HandTool:
					ButtonMagnifier.Down = false;
					printControl.ExecCommand(command, barItem.Down);
					break;
				case PrintingSystemCommand.DocumentMap:
					printControl.ExecCommand(command, barItem.Down);
					break;
				// The bar item is passed as the single argument, because the nested command
				// handlers read args[0] as a PrintPreviewBarItem to reach its drop-down.
				case PrintingSystemCommand.MultiplePages:
				case PrintingSystemCommand.FillBackground:
					printControl.ExecCommand(command, barItem);
					break;
				// These open dialogs or run once, so the button is released afterwards instead of
				// staying down.
				case PrintingSystemCommand.Customize:
				case PrintingSystemCommand.Print:
				case PrintingSystemCommand.PageSetup:
				case PrintingSystemCommand.EditPageHF:
					printControl.ExecCommand(command);
					barItem.Down = false;
					break;
				default:
					printControl.ExecCommand(command);
					break;
			}
		}
		/// <summary>
		/// Zoom menu items carry their factor in the caption. For example "75%" gives 75, and the
		/// control receives 0.75.
		/// </summary>
		void ExecZoomCommand(PrintPreviewBarCheckItem item) {
			if(item == null) return;
			if(item.Command == PrintingSystemCommand.Zoom) {
				 int zoomValue = GetZoomValue(item.Caption);
				 if(zoomValue > 0)
					 this.printControl.ExecCommand(PrintingSystemCommand.Zoom, (float)zoomValue/100);
			}
			else this.printControl.ExecCommand(item.Command);
		}
		/// <summary>
		/// Splits on '%': "200%" gives "200" and "", so 200 is returned. A caption without '%'
		/// gives one part and -1, which ExecZoomCommand ignores.
		/// </summary>
		int GetZoomValue(string s) {
			string[] splittedStrings = s.Split(new char[]{'%'});
			if(splittedStrings.Length <= 1) return -1;
			return Convert.ToInt32(splittedStrings[0]);
		}
		/// <summary>
		/// Also falls back to the dummy when the matching item is not a PrintPreviewBarItem.
		/// </summary>
		PrintPreviewBarItem GetButtonByCommand(PrintingSystemCommand command) {
			PrintPreviewBarItem button = GetBarItemByCommand(command) as PrintPreviewBarItem;
			if(button != null) return button;
			return dummyItem;
		}
		/// <summary>
		/// Must stay paired with UnsubscribeEvents handler for handler, or the old control would
		/// keep calling into this manager after a swap.
		/// </summary>
		void SubscribeEvents(PrintControl printControl) {
			printControl.SelectedPageChanged += new PageEventHandler(pc_SelectedPageChanged);
			printControl.CommandChanged += new EventHandler(pc_CommandChanged);
			printControl.DocumentChanged += new EventHandler(pc_DocumentChanged);
			printControl.ZoomChanged += new EventHandler(pc_ZoomChanged);
			printControl.Disposed += new EventHandler(pc_Disposed);
			printControl.CommandExecute += new CommandExecuteEventHandler(pc_CommandExecute);
			printControl.BeforeViewControlParentFormActivate += new EventHandler(pc_BeforeViewControlParentFormActivate);
		}
		void UnsubscribeEvents(PrintControl printControl) {
			printControl.SelectedPageChanged -= new PageEventHandler(pc_SelectedPageChanged);
			printControl.CommandChanged -= new EventHandler(pc_CommandChanged);
			printControl.DocumentChanged -= new EventHandler(pc_DocumentChanged);
			printControl.ZoomChanged -= new EventHandler(pc_ZoomChanged);
			printControl.Disposed -= new EventHandler(pc_Disposed);
			printControl.CommandExecute -= new CommandExecuteEventHandler(pc_CommandExecute);
			printControl.BeforeViewControlParentFormActivate -= new EventHandler(pc_BeforeViewControlParentFormActivate);
		}
		void pc_ZoomChanged(object sender, EventArgs e) {
			UpdatePreviewStatusPanels();
		}
		void pc_CommandChanged(object sender, EventArgs e) {
			UpdateCommands();
		}
		/// <summary>
		/// When the document map button is shown, its Down state follows whether the new document
		/// has bookmarks, unless the control locks that change. The click is then replayed so the
		/// control's map panel matches the button.
		/// </summary>
		void pc_DocumentChanged(object sender, EventArgs e) {
			UpdatePreviewStatusPanels();
			UpdateCommands();
			if (ButtonDocumentMap.Visibility == BarItemVisibility.Always) {
				if (printControl != null && !printControl.LockDocumentMapChanging) {
					ButtonDocumentMap.Down = (printControl.PrintingSystem.Document.BookmarkNodes.Count > 0);
				}				
				HandleItemClick(ButtonDocumentMap);
			}
		}
		/// <summary>
		/// Goes through the property setter, so the disposed control is unsubscribed and the items
		/// are refreshed in the detached state.
		/// </summary>
		void pc_Disposed(object sender, EventArgs e) {
			PrintControl = null;
		}
		/// <summary>
		/// Both handlers are asked in turn. A handler that cannot take the command leaves e.Handled
		/// as it was.
		/// </summary>
		void pc_CommandExecute(object sender, CommandExecuteEventArgs e) {
			HandleCommand(multiplePagesCommandHandler, e);
			HandleCommand(fillBackgroundCommandHandler, e);
		}
		void pc_BeforeViewControlParentFormActivate(object sender, EventArgs e) {
			ForceInitialize();
		}
		/// <summary>
		/// Copies the handler's result into e.Handled, which may also reset it to false.
		/// </summary>
		void HandleCommand(PrintBarManagerCommandHandler handler, CommandExecuteEventArgs e) {
			if(handler.CanHandleCommand(e.Command, printControl)) {
				bool handled = false;
				handler.HandleCommand(e.Command, e.Args, printControl, ref handled);
				e.Handled = handled;
			}
		}
		/// <summary>
		/// Does nothing until items exist. Otherwise it syncs the hand tool and magnifier buttons
		/// to the control's modes, then refreshes every command's item; commands without an item
		/// update the dummy.
		/// </summary>
		public void UpdateCommands() {
			CommandSetItem[] commandsArr = GetCommands();
			if(this.Items.Count == 0)
				return;
			if(this.printControl != null) {
				GetButtonByCommand(PrintingSystemCommand.HandTool).Down = printControl.HandTool;
				GetButtonByCommand(PrintingSystemCommand.Magnifier).Down = printControl.AutoZoom;
			}
			foreach(CommandSetItem item in commandsArr) {
				UpdateBarItem(GetBarItemByCommand(item.Command), item);
			}
		}
		/// <summary>
		/// Visibility is changed only while a printing system is attached; Enabled is always
		/// refreshed.
		/// </summary>
		void UpdateBarItem(BarItem barItem, CommandSetItem commandSetItem) {
			if(barItem != null) {
				if(this.PrintingSystem != null)
					barItem.Visibility = GetBarItemVisibility(commandSetItem.Command);
				barItem.Enabled = IsCommandEnabled(commandSetItem);
			}
		}
		/// <summary>
		/// With a control attached, a command must be enabled in the set and executable by the
		/// control. ExportFile and SendFile only need to be enabled in the set.
		/// </summary>
		bool IsCommandEnabled(CommandSetItem item) {
			if(this.PrintingSystem != null && PrintControl != null)
				return item.Enabled &&
					(printControl.CanExecCommand(item.Command) || item.Command == PrintingSystemCommand.SendFile
					|| item.Command == PrintingSystemCommand.ExportFile);
			return item.Enabled;
		}
		/// <summary>
		/// Only a visibility of None hides the item; every other value shows it.
		/// </summary>
		BarItemVisibility GetBarItemVisibility(PrintingSystemCommand command) {
			if(this.PrintingSystem.CommandSet.GetCommandVisibility(command) == PrintingSystemCommandVisibility.None)
				return BarItemVisibility.Never;
			return BarItemVisibility.Always;
		}
		void pc_SelectedPageChanged(object sender, PageEventArgs e) {
			UpdatePreviewStatusPanels();
		}
		/// <summary>
		/// The page index is zero-based, so it is shifted by one. Without a document the panels
		/// show 100%, the localized no-page text and a total of 0.
		/// </summary>
		void UpdatePreviewStatusPanels() {
			if(printControl != null && printControl.PrintingSystem != null) {
				UpdatePreviewStatusPanels(printControl.Zoom, printControl.SelectedPageIndex + 1, printControl.PrintingSystem.Document.PageCount);
			} else UpdatePreviewStatusPanels(1, -1, 0);
		}
		void UpdatePreviewStatusPanels(float zoom, int pageNo, int pageCount) {
			SetPanelText(PanelZoomFactor, string.Format(ZoomStringFormat, zoom * 100));
			string pageText = pageNo > 0 ? Convert.ToString(pageNo) : PreviewLocalizer.GetString(PreviewStringId.SB_PageNone);
			SetPanelText(PanelCurrentPageNo, pageText);
			SetPanelText(PanelTotalPageNo, Convert.ToString(pageCount));
		}
		/// <summary>
		/// Keeps the label before the first colon and replaces the rest, so "Page: 3" becomes
		/// "Page: 4". A caption that is empty or starts with ':' is left unchanged.
		/// </summary>
		void SetPanelText(PrintPreviewStaticItem barItem, string text) {
			if(barItem != null) {
				string[] panelText = barItem.Caption.Split(new char[] { ':' });
				if(panelText.Length > 0 && panelText[0].Length > 0)
					barItem.Caption = panelText[0] + ": " + text;
			}
		}
		/// <summary>
		/// Matches on the item's Type string and returns the dummy panel when no item has that
		/// type.
		/// </summary>
		PrintPreviewStaticItem GetPanelByID(string panelID) {
			foreach(BarItem item in Items) {
				PrintPreviewStaticItem StaticItem = item as PrintPreviewStaticItem;
				if(StaticItem != null && StaticItem.Type == panelID)
					return StaticItem;
			}
			return dummyBarItem;
		}
		/// <summary>
		/// Popup menu that collects existing check items for a list of commands and reports which
		/// one is checked.
		/// </summary>
		[ToolboxItem(false)]
		public class PopupMenuEx : PopupMenu {
			public PrintPreviewBarCheckItem this[PrintingSystemCommand command] {
				get { return GetItemByCommand(command); }
			}
			public PrintPreviewBarCheckItem CheckedItem {
				get { return GetCheckedItem(); }
			}
			ItemClickEventHandler handler;
			/// <summary>
			/// Commands with no check item in the manager are skipped. Each item that is found gets
			/// the click handler and the shared group index before it is linked into the menu.
			/// </summary>
			public PopupMenuEx(PrintBarManager manager, int groupIndex, PrintingSystemCommand[] commands,
				ItemClickEventHandler handler)
				: base(manager) {
				this.handler = handler;
				foreach (PrintingSystemCommand command in commands) {
					BarItem item = manager.GetBarItemByCommand(command) as PrintPreviewBarCheckItem;
					if(item is PrintPreviewBarCheckItem) {
						item.ItemClick += handler;
#pragma warning disable 618						
						((PrintPreviewBarCheckItem)item).GroupIndex = groupIndex;
#pragma warning restore 618						
						AddItem(item);
					}
				}
			}
			/// <summary>
			/// Returns the first checked item among the links, or null if none is checked.
			/// </summary>
			PrintPreviewBarCheckItem GetCheckedItem() {
				foreach(BarItemLink link in ItemLinks) {
					PrintPreviewBarCheckItem item = link.Item as PrintPreviewBarCheckItem;
					if(item != null && item.Checked)
						return item;
				}
				return null;
			}
			/// <summary>
			/// Detaches the click handler from the items still linked to this menu before the base
			/// dispose.
			/// </summary>
			protected override void Dispose(bool disposing) {
				foreach(BarItemLink link in ItemLinks) {
					link.Item.ItemClick -= handler;
				}
				base.Dispose(disposing);
			}
			PrintPreviewBarCheckItem GetItemByCommand(PrintingSystemCommand command) {
				foreach(BarItemLink link in ItemLinks) {
					PrintPreviewBarCheckItem item = link.Item as PrintPreviewBarCheckItem;
					if(item != null && item.Command == command)
						return item;
				}
				return null;
			}
		}
		/// <summary>
		/// Base for the handlers that act when an item's drop-down closes. By default it declines
		/// every command.
		/// </summary>
		class PrintBarManagerCommandHandler : DevExpress.XtraPrinting.Native.ICommandHandler, IDisposable {
			protected PrintPreviewBarItem item;
			protected PrintControl printControl;
			protected PrintBarManager printBarManager;
			public PrintBarManagerCommandHandler(PrintBarManager printBarManager) {
				this.printBarManager = printBarManager;
			}
			public virtual bool CanHandleCommand(PrintingSystemCommand command, PrintControl printControl) {
				return false;
			}
			/// <summary>
			/// Accepts only a single PrintPreviewBarItem argument. It stores that item and the
			/// control for OnCloseUp, and subscribes to the item's drop-down CloseUp.
			/// </summary>
			public virtual void HandleCommand(PrintingSystemCommand command, object[] args, PrintControl printControl, ref bool handled) {
				item = args[0] as PrintPreviewBarItem;
				this.printControl = printControl;
				if(args.Length != 1 || item == null) {
					handled = false;
					return;
				}
				if(item.DropDownControl != null) {
					item.DropDownControl.CloseUp += new EventHandler(OnCloseUp);
				}
				handled = true;
			}
			/// <summary>
			/// Removes the CloseUp subscription from the item stored by the last HandleCommand
			/// call.
			/// </summary>
			public void Dispose() {
				if(item != null && item.DropDownControl != null) {
					item.DropDownControl.CloseUp -= new EventHandler(OnCloseUp);
				}
			}
			protected virtual void OnCloseUp(object sender, System.EventArgs e) {
			}
		}
		/// <summary>
		/// Also watches DocumentMap, only to mirror the requested bool state into the map button.
		/// It leaves that command unhandled so the control still runs it.
		/// </summary>
		class MultiplePagesCommandHandler : PrintBarManagerCommandHandler {
			public MultiplePagesCommandHandler(PrintBarManager printBarManager)
				: base(printBarManager) {
			}
			public override bool CanHandleCommand(PrintingSystemCommand command, PrintControl printControl) {
				return command == PrintingSystemCommand.MultiplePages || command == PrintingSystemCommand.DocumentMap;
			}
			public override void HandleCommand(PrintingSystemCommand command, object[] args, PrintControl printControl, ref bool handled) {
				if(command == PrintingSystemCommand.DocumentMap) {
					printBarManager.ButtonDocumentMap.Down = (bool)args[0];
					handled = false;
					return;
				}
				base.HandleCommand(command, args, printControl, ref handled);
			}
			/// <summary>
			/// Applies the grid picked in the drop-down, provided both the column and row
			/// selections are non-negative.
			/// </summary>
			protected override void OnCloseUp(object sender, EventArgs e) {
				MultiplePagesControlContainer control = item.DropDownControl as MultiplePagesControlContainer;
				if(control.SelectedColumns >= 0 && control.SelectedRows >= 0) {
					printControl.SetFixedPageView(control.SelectedColumns, control.SelectedRows);
				}
			}
		}
		class FillBackgroundCommandHandler : PrintBarManagerCommandHandler {
			public FillBackgroundCommandHandler(PrintBarManager printBarManager)
				: base(printBarManager) {
			}
			public override bool CanHandleCommand(PrintingSystemCommand command, PrintControl printControl) {
				return command == PrintingSystemCommand.FillBackground;
			}
			/// <summary>
			/// Copies the color chosen in the drop-down to the page background of the printing
			/// system.
			/// </summary>
			protected override void OnCloseUp(object sender, EventArgs e) {
				ColorPopupControlContainer control = item.DropDownControl as ColorPopupControlContainer;
				printControl.PrintingSystem.Graph.PageBackColor = control.ResultColor;
			}
		}
	}
}
