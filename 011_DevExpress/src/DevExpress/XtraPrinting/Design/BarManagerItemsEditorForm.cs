/*
 * A design-time dialog for editing the items of a BarManager. The left list holds every manager
 * item that is not a BarLinksHolder. Selecting one shows it in the property grid and ticks, in the
 * lower checklist, each bar or sub-menu holder that contains one of its links. Ticking or
 * unticking a holder adds or removes a link to the selected item. The Add button opens a popup
 * built from the given item types; a click there creates the item and puts it in both the design
 * container and the manager. Remove detaches the item from all holders and from both collections.
 * When a designer transaction closes, the caption and image of the edited entry are refreshed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Design;
using System.Reflection;

using DevExpress.Utils;
using DevExpress.Utils.Frames;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraPrinting.Design {
  public class BarManagerItemsEditorForm : XtraForm {
    /// <summary>
    /// The manager being edited. Items are always added to or removed from both its Items and the
    /// design container below, so the two stay in step.
    /// </summary>
    private BarManager manager;
    private System.ComponentModel.IContainer container;

    private Panel panel1;
    private ImageListBoxControl customButtonsList;
    private ImageCollection ilManagerImages;
    private System.ComponentModel.IContainer components;
     

    private IServiceProvider servProvider;
    private IDesignerHost designerHost;
    private CheckedListBoxControl barsCheckList;
    private SimpleButton buttonRemove;
    private SimpleButton buttonAdd;
    private SimpleButton buttonClose;
    private Label lblBarItems;
    private Label label1;
    private Label label2;
    private PanelControl panelControl1;
    private PropertyGridEx propertyGrid;
    private ISelectionService selectionService;

    /// <summary>
    /// A private manager owned by the form that only hosts the Add popup menu; it is unhooked and
    /// disposed in Dispose.
    /// </summary>
    private BarManager barManager;
    private PopupMenu addItemsMenu;

    /// <summary>
    /// One entry in the item list. The caption is shown with '&amp;' removed and the ImageIndex is
    /// copied from the wrapped bar item.
    /// </summary>
    internal class ImageListBoxItemBarItem : ImageListBoxItem {
      public BarItem BarItem { 
        get { return barItem; }
        set { barItem = value; }
      }   

      private BarItem barItem;   
 
      public ImageListBoxItemBarItem(BarItem barItem) {  
        this.barItem = barItem;
        UpdateImageListBoxItem();
      }

      /// <summary>
      /// Called again by UpdateListBox so that caption or image edits made in the property grid
      /// appear in the list.
      /// </summary>
      public void UpdateImageListBoxItem() {
        this.Value = TitleHelper.RemoveAmpersand(this.BarItem.Caption);
        ImageIndex = BarItem.ImageIndex;
      }  
    }


    /// <summary>
    /// One checklist entry; it starts unchecked and keeps the holder that ticking it will change.
    /// </summary>
    internal class BarLinksHolderItem : CheckedListBoxItem {
      private BarLinksHolder barLinksHolder;

      public BarLinksHolder BarLinksHolder { get { return barLinksHolder; } }
 
      public BarLinksHolderItem(BarLinksHolder holder, string text) : base(text, false) {
        barLinksHolder = holder;
      }        
    }
 
    
    /// <summary>
    /// Every entry added to customButtonsList is an ImageListBoxItemBarItem, so the cast holds;
    /// null means nothing is selected.
    /// </summary>
    private BarItem SelectedBarItem { get {
      if(customButtonsList.SelectedItem != null)
        return (customButtonsList.SelectedItem as ImageListBoxItemBarItem).BarItem;
      return null; 
    }}
    
    
    /// <summary>
    /// barItemTypes and friendlyItemTypeNames are parallel arrays: entry i of each describes the
    /// same Add menu choice.
    /// </summary>
    public BarManagerItemsEditorForm(BarManager manager, System.ComponentModel.IContainer container,
      IServiceProvider provider, Type[] barItemTypes, string[] friendlyItemTypeNames) {
      this.manager = manager;
      this.container = container;
      
      // The controls are created here, so this must run before the lists are filled or the grid is
      // given a site.
      InitializeComponent();

      FillCustomButtonsList();      
      FillBarsCheckList();
 
      servProvider = provider;
      propertyGrid.Site = new MySite(provider, propertyGrid);
      propertyGrid.CommandsVisibleIfAvailable = false;

      designerHost = servProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;                   
      // Unsubscribed in Dispose so the host no longer refers to this form once it is closed.
      designerHost.TransactionClosed += new DesignerTransactionCloseEventHandler(OnTransactionClosed);
      selectionService = servProvider.GetService(typeof(ISelectionService)) as ISelectionService;
           
      UpdateControlsVisibility();

      // Selecting the first entry raises SelectedIndexChanged, which loads that item into the grid
      // and sets the checklist.
      if(customButtonsList.ItemCount > 0)
        this.customButtonsList.SelectedIndex = 0;

      InitBarManager(barItemTypes, friendlyItemTypeNames);
      this.buttonAdd.Image = ImageHelper.CreateImageFromResources("Images.Triangle.gif", Assembly.GetExecutingAssembly());
      this.buttonAdd.ImageAlignment = DevExpress.Utils.HorzAlignment.Far;
    }
    
    private void InitBarManager(Type[] barItemTypes, string[] friendlyItemTypeNames) {
      this.barManager = new BarManager();
      barManager.ItemClick += new ItemClickEventHandler(barManager_ItemClick);
      barManager.Form = this;
      this.addItemsMenu = new PopupMenu(barManager);
      for(int i=0; i < barItemTypes.Length; i++) {
        // The caption combines both names; for example a friendly name "Button" with type
        // BarButtonItem shows "Button (BarButtonItem)". The Type is kept in Tag for
        // barManager_ItemClick.
        BarButtonItem item = new BarButtonItem(barManager, string.Format("{0} ({1})", friendlyItemTypeNames[i], barItemTypes[i].Name));
        item.Tag = barItemTypes[i];
        addItemsMenu.ItemLinks.Add(item);
      }
    }

    private void OnTransactionClosed(object sender, DesignerTransactionCloseEventArgs e) {
      UpdateListBox();
    }
    
    /// <summary>
    /// Compares by reference with the grid's object and refreshes only that one entry, stopping at
    /// the first match.
    /// </summary>
    private void UpdateListBox() {
      foreach(ImageListBoxItemBarItem item in customButtonsList.Items) {
        if(item.BarItem == propertyGrid.SelectedObject) {
          item.UpdateImageListBoxItem();
          break;
        }  
      }
    }
    
    protected override void Dispose( bool disposing ) {
      if(disposing) {
        if(components != null) {
          components.Dispose();
        }
        if(this.designerHost != null) {
          designerHost.TransactionClosed -= new DesignerTransactionCloseEventHandler(OnTransactionClosed);
          designerHost = null;
        }
        if(this.barManager != null) {
          barManager.ItemClick -= new ItemClickEventHandler(barManager_ItemClick);
          barManager.Dispose();
          barManager = null;
        }
        if(this.addItemsMenu != null) {
          addItemsMenu.Dispose();
          addItemsMenu = null;
        }
      }
      base.Dispose( disposing );
    }

    #region InitializeComponent 

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.buttonClose = new DevExpress.XtraEditors.SimpleButton();
      this.panel1 = new System.Windows.Forms.Panel();
      this.customButtonsList = new DevExpress.XtraEditors.ImageListBoxControl();
      this.ilManagerImages = new DevExpress.Utils.ImageCollection(this.components);
      this.barsCheckList = new DevExpress.XtraEditors.CheckedListBoxControl();
      this.buttonRemove = new DevExpress.XtraEditors.SimpleButton();
      this.buttonAdd = new DevExpress.XtraEditors.SimpleButton();
      this.lblBarItems = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
      this.propertyGrid = new DevExpress.Utils.Frames.PropertyGridEx();
      ((System.ComponentModel.ISupportInitialize)(this.customButtonsList)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barsCheckList)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
      this.panelControl1.SuspendLayout();
      this.SuspendLayout();
      this.buttonClose.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonClose.Location = new System.Drawing.Point(440, 400);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new System.Drawing.Size(88, 24);
      this.buttonClose.TabIndex = 6;
      this.buttonClose.Text = "Close";
      this.panel1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panel1.Location = new System.Drawing.Point(8, 392);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(520, 4);
      this.panel1.TabIndex = 7;
      this.customButtonsList.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left;
      this.customButtonsList.Location = new System.Drawing.Point(8, 24);
      this.customButtonsList.Name = "customButtonsList";
      this.customButtonsList.Size = new System.Drawing.Size(224, 328);
      this.customButtonsList.TabIndex = 8;
      this.customButtonsList.SelectedValueChanged += new System.EventHandler(this.customButtonsList_SelectedValueChanged);
      this.customButtonsList.SelectedIndexChanged += new System.EventHandler(this.customButtonsList_SelectedIndexChanged);
      this.ilManagerImages.ImageSize = new System.Drawing.Size(16, 16);
      this.ilManagerImages.TransparentColor = System.Drawing.Color.Transparent;
      this.barsCheckList.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
      this.barsCheckList.CheckOnClick = true;
      this.barsCheckList.Enabled = false;
      this.barsCheckList.Location = new System.Drawing.Point(256, 288);
      this.barsCheckList.Name = "barsCheckList";
      this.barsCheckList.Size = new System.Drawing.Size(272, 98);
      this.barsCheckList.TabIndex = 10;
      this.barsCheckList.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.barsCheckList_ItemCheck);
      this.buttonRemove.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
      this.buttonRemove.Enabled = false;
      this.buttonRemove.Location = new System.Drawing.Point(136, 360);
      this.buttonRemove.Name = "buttonRemove";
      this.buttonRemove.Size = new System.Drawing.Size(96, 24);
      this.buttonRemove.TabIndex = 12;
      this.buttonRemove.Text = "&Remove";
      this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
      this.buttonAdd.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
      this.buttonAdd.Location = new System.Drawing.Point(8, 360);
      this.buttonAdd.Name = "buttonAdd";
      this.buttonAdd.Size = new System.Drawing.Size(96, 24);
      this.buttonAdd.TabIndex = 11;
      this.buttonAdd.Text = "&Add";
      this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
      this.lblBarItems.Location = new System.Drawing.Point(8, 8);
      this.lblBarItems.Name = "lblBarItems";
      this.lblBarItems.Size = new System.Drawing.Size(64, 16);
      this.lblBarItems.TabIndex = 13;
      this.lblBarItems.Text = "Bar items:";
      this.label1.Location = new System.Drawing.Point(256, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(64, 16);
      this.label1.TabIndex = 14;
      this.label1.Text = "Properties:";
      this.label2.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
      this.label2.Location = new System.Drawing.Point(256, 272);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(120, 16);
      this.label2.TabIndex = 15;
      this.label2.Text = "This item appears in:";
      this.panelControl1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
      this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
      this.panelControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                 this.propertyGrid});
      this.panelControl1.Location = new System.Drawing.Point(256, 24);
      this.panelControl1.Name = "panelControl1";
      this.panelControl1.Size = new System.Drawing.Size(272, 240);
      this.panelControl1.TabIndex = 16;
      this.panelControl1.Text = "panelControl1";
      this.propertyGrid.BackColor = System.Drawing.SystemColors.Control;
      this.propertyGrid.CommandsVisibleIfAvailable = true;
      this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertyGrid.DrawFlat = true;
      this.propertyGrid.LargeButtons = false;
      this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
      this.propertyGrid.Location = new System.Drawing.Point(1, 1);
      this.propertyGrid.Name = "propertyGrid";
      this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
      this.propertyGrid.Size = new System.Drawing.Size(270, 238);
      this.propertyGrid.TabIndex = 10;
      this.propertyGrid.Text = "propertyGrid1";
      this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
      this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.buttonClose;
      this.ClientSize = new System.Drawing.Size(544, 430);
      this.ControlBox = false;
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.panelControl1,
                                                                  this.label2,
                                                                  this.label1,
                                                                  this.lblBarItems,
                                                                  this.buttonRemove,
                                                                  this.buttonAdd,
                                                                  this.barsCheckList,
                                                                  this.customButtonsList,
                                                                  this.panel1,
                                                                  this.buttonClose});
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(520, 350);
      this.Name = "DesignBarManagerEditorForm";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Bar Items Editor";
      ((System.ComponentModel.ISupportInitialize)(this.customButtonsList)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barsCheckList)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
      this.panelControl1.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion 

    /// <summary>
    /// Copies the manager's images when they are an ImageCollection; any other kind of image source
    /// leaves the copy empty. Holder items are left out here because they are listed in the
    /// checklist instead.
    /// </summary>
    private void FillCustomButtonsList() {
      ilManagerImages.Images.Clear();
      
      ImageCollection managerImages = manager.Images as ImageCollection;
      if(managerImages != null)
        foreach(Image image in managerImages.Images)
          ilManagerImages.Images.Add(image);

      foreach(BarItem item in manager.Items)
        if(!(item is BarLinksHolder))
          customButtonsList.Items.Add(new ImageListBoxItemBarItem(item));
    }

    /// <summary>
    /// Bars come first, then holder items, and a checklist index from ItemCheck maps straight back
    /// to one of these entries.
    /// </summary>
    private void FillBarsCheckList() {
      barsCheckList.Items.Clear();
 
      foreach(Bar bar in manager.Bars)
        barsCheckList.Items.Add(new BarLinksHolderItem(bar, TitleHelper.GetBarTitle(bar)));

      foreach(BarItem item in manager.Items)
        AddBarLinksHolderItem(item);
    }

    private void AddBarLinksHolderItem(BarItem barItem) {
      if(barItem is BarLinksHolder)
        barsCheckList.Items.Add(new BarLinksHolderItem(barItem as BarLinksHolder, TitleHelper.GetBarItemTitle(barItem)));
    }

    private void ResetBarsCheckList() {
      foreach(CheckedListBoxItem item in barsCheckList.Items)
        item.CheckState = CheckState.Unchecked;
    }

    private void customButtonsList_SelectedIndexChanged(object sender, System.EventArgs e) {
      UpdatePropertyGrid();
      UpdateBarsCheckBox();
    }

    private void UpdatePropertyGrid() {
      try {
        this.propertyGrid.SelectedObject = SelectedBarItem;
      }
      catch {
        this.propertyGrid.SelectedObject = null;
      }
    }    

    /// <summary>
    /// The ItemCheck handler is detached while checks are set from code; otherwise each
    /// programmatic tick would run ProcessItemCheck and add or remove links. For each link only the
    /// first holder containing it is ticked.
    /// </summary>
    private void UpdateBarsCheckBox() {
      if(SelectedBarItem == null)
        return;

      barsCheckList.ItemCheck -= new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.barsCheckList_ItemCheck);
      ResetBarsCheckList();
      
      foreach(BarItemLink link in SelectedBarItem.Links) {
        foreach(BarLinksHolderItem item in barsCheckList.Items) {
          BarLinksHolder holder = item.BarLinksHolder;

          if(holder.ItemLinks.Contains(link)) {
            item.CheckState = CheckState.Checked;
            break;
          }
        }
      }
      barsCheckList.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.barsCheckList_ItemCheck);
    }

    private void barsCheckList_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e) {
      ProcessItemCheck((barsCheckList.Items[e.Index] as BarLinksHolderItem).BarLinksHolder, e.State);
    }

    /// <summary>
    /// Checking adds a new link to the selected item in the holder. Unchecking removes only the
    /// first link to it there, so a holder with two links to the same item keeps one.
    /// </summary>
    private void ProcessItemCheck(BarLinksHolder holder, CheckState state) {
      if(SelectedBarItem == null)
        return;

      if(state == CheckState.Checked)
        holder.AddItem(SelectedBarItem);
      else {
        foreach(BarItemLink link in holder.ItemLinks) {
          if(link.Item == SelectedBarItem) {
            holder.RemoveLink(link);
            break;
          }  
        }
      }  
    }

    #region add/remove items

    private void buttonAdd_Click(object sender, System.EventArgs e) {
      // The popup opens at the Add button's bottom-left corner, converted to screen coordinates.
      addItemsMenu.ShowPopup(buttonAdd.PointToScreen(new Point(0, buttonAdd.Size.Height)));
    }

    private void barManager_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      AddBarItem(e.Item.Tag as Type);
    }  
    
    /// <summary>
    /// The type must have a public parameterless constructor. The caption is copied from Name only
    /// after the item has been added to the container and the manager.
    /// </summary>
    private void AddBarItem(Type barItemType) {
      BarItem item = (BarItem)Activator.CreateInstance(barItemType);
      container.Add(item);
      manager.Items.Add(item);
      item.Caption = item.Name;
       
      // Holder items skip the list and go only to the checklist; other items are added and
      // selected, which loads them into the grid.
      if(!(item is BarLinksHolder)) {
        ImageListBoxItemBarItem listItem = new ImageListBoxItemBarItem(item);
        customButtonsList.Items.Add(listItem); 
        customButtonsList.SelectedItem = listItem;
      }

      AddBarLinksHolderItem(item);
    }

    private void buttonRemove_Click(object sender, System.EventArgs e) {
      RemoveSelectedBarItem();
    }

    /// <summary>
    /// SelectedBarItem is read again on each line, so the list entry must be removed last; removing
    /// it first would change the selection. Clearing Links first takes the item off every bar and
    /// holder.
    /// </summary>
    private void RemoveSelectedBarItem() {
      if(SelectedBarItem == null)
        return;

      SelectedBarItem.Links.Clear();
      manager.Items.Remove(SelectedBarItem);
      container.Remove(SelectedBarItem);
      customButtonsList.Items.RemoveAt(customButtonsList.SelectedIndex);
    }
    #endregion
        
    private void customButtonsList_SelectedValueChanged(object sender, System.EventArgs e) {
      UpdateControlsVisibility();
    }

    private void UpdateControlsVisibility() {
      // Remove and the checklist are usable only while an item is selected.
      buttonRemove.Enabled = barsCheckList.Enabled = customButtonsList.SelectedItem != null;
    }

    private void propertyGrid_SelectedObjectsChanged(object sender, System.EventArgs e) {
      UpdateSite((propertyGrid.SelectedObject as System.ComponentModel.Component).Site);
      propertyGrid.ShowEvents(true);
    }

    /// <summary>
    /// A null provider leaves the form without a site; otherwise the form gets a new site and the
    /// grid gains an events tab.
    /// </summary>
    public void UpdateSite(IServiceProvider provider) {
      Site = null;

      if(provider != null) {
        Site = new MySite(provider, this);
        propertyGrid.PropertyTabs.AddTabType(typeof(System.Windows.Forms.Design.EventsTab));
      }
    }
  }
}
