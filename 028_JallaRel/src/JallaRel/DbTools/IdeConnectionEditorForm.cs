/*
 * A modal dialog that lets the user pick a database provider and edit a connection for it,
 * returning the result through CreateConnection or ModifyConnection. Those methods set
 * databaseProvider and dataConnection, then call FillProviderList, which lists providers and calls
 * LoadProviderInfo to host the provider's "DataConnectionEditor" control on the Connection page.
 * The owner-drawn left list box is the only way to move between pages, because the tab strip is
 * hidden, and the two stay in step by index. On OK the editor writes its properties into
 * dataConnection. The chosen provider's GUID is kept under HKEY_CURRENT_USER so the next
 * CreateConnection starts with it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Common;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.CommonRes;
using DataConnection = Devart.SytaTor.DataConnection;

namespace JallaRel.DbTools
{
    //============================================================================//
    // class IdeConnectionEditorForm
    //============================================================================//
    internal class IdeConnectionEditorForm: SizeableDialog, 
                                            IDataConnectionEditorForm
    {
        #region Class Data
        /// <summary>
        /// Registry value name under which the last provider's GUID is stored as a string.
        /// </summary>
        const  string LastUsedProviderKeyName = "LastUsedProvider";
        /// <summary>
        /// Index into lbxProvider's items, not into ServiceManager.Providers, because providers
        /// with empty display names are skipped; -1 means no provider has been loaded.
        /// </summary>
        private int                selectedProviderIndex = -1;
        /// <summary>
        /// Size recorded in LoadRegistryAdditionalInfo and reapplied in OnLoad.
        /// </summary>
        private Size               loadedSize = Size.Empty;
        private IContainer         components;
        //
        // gui objects
        //
        protected Button        btOK;
        protected Button        btCancel;
        private ListBox         lbxPager;
        private TabControl      tabControl;
        private TabPage         tpDataSource;
        private Label           lbProvider;
        private TabPage         tpConnection;
        private TabPage         tpAll;

        private PropertyGrid    propertyGrid;

        protected Button        btTestConnection;
        private ListBox         lbxProvider;
        private ImageList       imageList;
        
        /// <summary>
        /// Editor control created by the current provider; null means no provider is loaded, which
        /// makes OnTabControl_SelectionChanging keep the user on the Data Source page.
        /// </summary>
        private IDataConnectionEditor dataConnectionEditor;
        private IDatabaseProvider     databaseProvider;
	    /// <summary>
	    /// Holds the connection passed to ModifyConnection, and after OK holds the connection the
	    /// caller receives.
	    /// </summary>
	    private IDataConnection       dataConnection;
        private Label           lbTop;
        private Label           lbProvider1;
        /// <summary>
        /// Chooses between colored and discolored page images in lbxPager_DrawItem; it is set once
        /// a provider editor loads and cleared when loading fails.
        /// </summary>
        private bool                  connected;
        /// <summary>
        /// Load error kept until the dialog is visible, then shown and cleared by OnVisibleChanged.
        /// </summary>
        private Exception             errorRes;
		#endregion

		#region Constructors & Destructors
        //-------------------------------//
	    // IdeConnectionEditorForm       //
	    //-------------------------------//
        public IdeConnectionEditorForm()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it sets texts on the controls created
            // there.
            InitializeForm();

            tabControl.Style = 
                       (Crownwood.DotNetMagic.Common.VisualStyle)WinUtils.GetDotNetMagicStyle(VisualStyle.System);

            LayoutInfo = LayoutInfo.CenterOwner;

            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

#pragma warning disable 0618
            // With large system fonts the page list is widened by 10 pixels.
            if (WinUtils.SystemHasLargeFonts)
#pragma warning restore 0618
                lbxPager.Width += 10;


            // The strip is cut into 48x48 images (the size set in InitializeComponent), giving
            // index 0 for Data Source, 1 for Connection and 2 for Parameters, matching each tab
            // page's ImageIndex.
            Image bitmaps = Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("Images.ConnectionDialog.bmp"));
            imageList.Images.AddStrip(bitmaps);

            // Discolored copies of images 1 and 2 land at indexes 3 and 4, so they must be added
            // after the strip; lbxPager_DrawItem adds 2 to reach them.
            imageList.Images.Add(MiscUtils.DiscolorImage((Bitmap)imageList.Images[1]));
            imageList.Images.Add(MiscUtils.DiscolorImage((Bitmap)imageList.Images[2]));
        }
		#endregion
        
		#region Protected Methods
        protected override void Dispose(bool disposing)
        {
            // components owns imageList, so disposing it releases the images.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#endregion
		#region Public Methods

        //--------------------//
        // CreateConnection   //
        //--------------------//
        public IDataConnection CreateConnection()
        {
            IDataConnection     result                  = null;
            IDatabaseProvider   initialDatabaseProvider = null;
            
            // A failed registry read or provider lookup only means no initial provider;
            // FillProviderList then preselects one only when exactly one provider exists.
            try
            {
                Guid lastUsedProvider = this.LastUsedProvider;
                // The getter returns Guid.Empty when no value is stored or the stored text cannot
                // be parsed.
                if (lastUsedProvider != Guid.Empty)
                    initialDatabaseProvider = (IDatabaseProvider)ServiceManager.Providers[lastUsedProvider];
            }
            catch 
            {
                initialDatabaseProvider = null;
            }
            // Errors are shown to the user only after activated is set; before that they are just
            // traced.
            bool activated = false;
            try
            {
                databaseProvider = initialDatabaseProvider;
                activated = true;

                // Can throw, because LoadProviderInfo rethrows when fewer than two providers are
                // listed.
                FillProviderList();

                // dataConnection is filled by btOK_Click just before it sets DialogResult.OK;
                // cancel leaves result null.
                if (DialogResult.OK == ShowDialog())
                    result = dataConnection;

                // The provider is remembered only when a connection was actually produced.
                if (result != null)
                    this.LastUsedProvider = result.Provider;
	        }
	        catch (Exception ex)
	        {
                Tracer.WriteException(ex);
            
                if (activated)
                    ServiceManager.Messages.ShowError(null, ex);
            }
            
            return result;
        }

       
        
        //--------------------//
        // ModifyConnection   //
        //--------------------//
        public bool ModifyConnection(ref IDataConnection connection)
        {
            // Unlike CreateConnection, activated is set after FillProviderList, so failures in the
            // provider lookup or in loading the editor are only traced and the method returns
            // false.
            bool activated = false;

            try
            {
            // Because the provider GUID matches, LoadProviderInfo loads the editor from this
            // existing connection instead of a new one.
            dataConnection     = connection;
	            databaseProvider   = ServiceManager.Providers[connection.Provider];
	            
	            FillProviderList();
            activated = true;

            // Opens on the Connection page; if no editor was loaded,
            // OnTabControl_SelectionChanging sends the selection back to Data Source.
            tabControl.SelectedTab = tpConnection;
                
		        if (DialogResult.OK == ShowDialog())
		        {
		            // This may be a different object than the one passed in, because btOK_Click
		            // creates a new DataConnection when the user switched provider.
		            connection = dataConnection;
                this.LastUsedProvider = connection.Provider;  // just in case it was changed
		            return true;
		        }
	        }
	        catch (Exception ex)
	        {
                Tracer.WriteException(ex);
            
                if (activated)
                    ServiceManager.Messages.ShowError(null, ex);
            }       
            // Reached on cancel and on any caught error.
            return false;
        }
		#endregion

		#region Public Properties
        //--------------------//
        // LastUsedProvider   //
        //--------------------//
        private Guid LastUsedProvider
        {
            get
            {
                Guid        result  = Guid.Empty;
                RegistryKey key     = null;
                
                try
                {
                    // The key path is the product key from ServiceManager.Globals plus "Dialogs\"
                    // plus the form's Name; CreateSubKey opens the key or creates it if missing.
                    key = Registry.CurrentUser
                                  .CreateSubKey(     ServiceManager.Globals[ConfigRes.ProductKey] 
                                                   + "Dialogs\\" + Name);
                }
                catch (Exception ex)
                {
                    Tracer.WriteException(ex);
                }
                        
                if (key != null)
                {
                    try
                    {
                        string lastUsedProvider = key.GetValue(IdeConnectionEditorForm.LastUsedProviderKeyName) as string;
                        // A malformed string makes the Guid constructor throw; the exception is
                        // traced and Guid.Empty is returned.
                        if (!MiscUtils.IsEmpty(lastUsedProvider))
                            result = new Guid(lastUsedProvider);
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteException(ex);
                    }

                    // Closed on both paths of the inner try, since any failure there is caught.
                    key.Close();
                }
                return result;
            }
            
            set
            {
                RegistryKey key = null;
                
                try
                {
                    key = Registry.CurrentUser
                                  .CreateSubKey(     ServiceManager.Globals[ConfigRes.ProductKey] 
                                                   + "Dialogs\\" + Name);
                }
                catch (Exception ex)
                {
                    Tracer.WriteException(ex);
                }
                        
                if (key != null)
                {
                    try
                    {
                        // Stored in Guid.ToString() form, which the getter parses back with the
                        // Guid constructor.
                        key.SetValue(IdeConnectionEditorForm.LastUsedProviderKeyName, value.ToString());
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteException(ex);
                    }

                    key.Close();
                }
            }
        }
		#endregion

		#region Private Methods
        //-------------------//
        // FillProviderList  //
        //-------------------//
        private void FillProviderList()
        {
            // The list is built only once per form instance; later calls return without rebuilding
            // or reselecting.
            if (lbxProvider.Items.Count > 0)
                return;
            
            // With exactly one registered provider it is chosen even when no provider was
            // remembered.
            if (databaseProvider == null && ServiceManager.Providers.Count == 1)
                databaseProvider = (IDatabaseProvider)ServiceManager.Providers[0];

            foreach (IDatabaseProvider provider in ServiceManager.Providers)
            {
                // Providers with an empty display name are not listed, so list positions can
                // differ from provider positions.
                if (provider.DisplayName == string.Empty)
                    continue;
                
                lbxProvider.Items.Add(provider.DisplayName);
                if (provider == databaseProvider)
                {
                    // The field is set before SelectedIndex so the SelectedIndexChanged handler
                    // sees an equal index and returns without loading the provider a second time.
                    selectedProviderIndex  = lbxProvider.Items.Count - 1;
                    lbxProvider.SelectedIndex = selectedProviderIndex;
                }
            }
            
            // With nothing listed the dialog cannot be confirmed.
            if (lbxProvider.Items.Count == 0)
            {
                btOK.Enabled = false;
                return;
            }
            
            if (selectedProviderIndex != -1)
            {
                // selectedProviderIndex counts list items, so the provider is looked up by the
                // display name shown at that position.
                LoadProviderInfo((IDatabaseProvider)ServiceManager.Providers[lbxProvider.Items[selectedProviderIndex]]);

                // Setting the pager index moves the tab control through
                // lbxPager_SelectedIndexChanged.
                if (dataConnectionEditor != null)
                    lbxPager.SelectedIndex = 1; // Connection page
            }
        }
        //---------------------//
        // LoadProviderInfo    //
        //---------------------//
        private void LoadProviderInfo(IDatabaseProvider prov)
        {
            try
            {
                // Caption becomes the localized title followed by " - " and the provider's display
                // name.
                Text = CommonRes.CommonRes.IdeConnectionEditorForm_Text + " - " + prov.DisplayName;

                IDataConnectionEditor dataConnEditor =
                                        (IDataConnectionEditor)prov.CreateObject("DataConnectionEditor");

                // Removes the previous provider's editor before the new one is added.
                tpConnection.Controls.Clear();

                Control control = (Control)dataConnEditor;
                control.Location = new Point(0, 0);
                tpConnection.Controls.Add(control);
                control.Dock = DockStyle.Fill;


                // An existing connection is edited only when it belongs to this provider;
                // otherwise the editor starts from a fresh DataConnection built from the
                // provider's "DataConnectionSupport" object.
                if (dataConnection != null && 
                    dataConnection.Provider.Equals(prov.Guid))
                {
                    dataConnEditor.LoadProperties(dataConnection);
                }
                else
                {
                    IDataConnectionSupport dataConnSupport =
                                            (IDataConnectionSupport)prov.CreateObject("DataConnectionSupport");

                    dataConnEditor.LoadProperties(new DataConnection(ServiceManager.Connections, dataConnSupport));
                }

                //Attach to Conn string changed event(to enable/disable OK button)
                dataConnEditor.Change += new EventHandler(DataConnectionEditor_Modified);

                // Stored only after loading succeeded; the catch block resets it to null.
                dataConnectionEditor = dataConnEditor;

                // The catch block removes the Connection and Parameters pages, so they are added
                // back when only Data Source remains.
                if (tabControl.TabPages.Count == 1)
                {
                    tabControl.TabPages.Add(tpConnection);
                    tabControl.TabPages.Add(tpAll);
                }

                // OK starts enabled only when the editor reports a usable connection string; the
                // Change handler keeps it updated.
                btOK.Enabled = dataConnEditor.IsConnectionStringUsable;

                // Buffer it, to light up the connected images.
                if (!connected)
                {
                    connected = true;
                    lbxPager.Invalidate();
                }
            }
            catch (Exception ex)
            {
                //Disable it - to prevent light-up in the images
                if (connected)
                {
                    connected = false;
                    lbxPager.Invalidate();
                }
                
                dataConnectionEditor = null;
                tabControl.SelectedTab = tpDataSource;
                if (tabControl.TabPages.Contains(tpConnection))
                    tabControl.TabPages.Remove(tpConnection);
                if (tabControl.TabPages.Contains(tpAll))
                    tabControl.TabPages.Remove(tpAll);
                btOK.Enabled = false;

                // Before the window exists, or while it is hidden with an alternative provider
                // available, the error is deferred to OnVisibleChanged; otherwise it is shown at
                // once.
                if (IsHandleCreated == false || (Visible == false && lbxProvider.Items.Count > 1))
                    errorRes = ex;
                else
                    ServiceManager.HandleException(this, ex);
                
                // With fewer than two providers the user has nothing else to pick, so the error
                // goes up to CreateConnection or ModifyConnection.
                if (lbxProvider.Items.Count < 2)
                    throw;
            }
            finally
            {
                // The pager is usable only when Connection and Parameters pages exist besides Data
                // Source.
                lbxPager.Enabled = tabControl.TabPages.Count > 1;
            }
        }

        /// <summary>
        /// Records the form's size at the moment this is called, outside the designer, for OnLoad
        /// to reapply.
        /// </summary>
        protected override void LoadRegistryAdditionalInfo(RegistryKey key)
        {
            if (!DesignMode)
            {
                loadedSize = Size;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Reapplies the recorded size when it differs from the current one.
            if (!loadedSize.Equals(Size))
            {
                Size = loadedSize;
            }
#pragma warning disable 0618
            // Large system fonts raise the minimum size to 601x532.
            if (WinUtils.SystemHasLargeFonts)
#pragma warning restore 0618
                MinimumSize = new Size(601, 532);

            // Puts focus on the first selectable control of the starting page.
            if (tabControl.SelectedTab.Controls.Count > 0)
                tabControl.SelectedTab.SelectNextControl(tabControl.SelectedTab.Controls[0], true, true, true, true);
        }
        
        protected override void OnVisibleChanged(EventArgs e)
        {            
            base.OnVisibleChanged (e);
            // Shows a load error deferred by LoadProviderInfo once the dialog is really on screen.
            if (IsHandleCreated && Visible)
            {
                if (errorRes != null)
                {
                    Show();
                    // Show and DoEvents let the dialog paint before the error message appears over
                    // it.
                    Application.DoEvents();

                    ServiceManager.HandleException(this, errorRes);

                    // Cleared so each deferred error is shown only once.
                    errorRes = null;
                }
            }
        }
        
        
        protected override void OnHelpRequested (HelpEventArgs e)
        {
            ServiceManager.Help.ShowHelpFromF1Keyword ( "JallaRel.DbTools.ConnectionEditor" );
            // Marked handled so F1 opens only this help keyword.
            e.Handled = true;
            base.OnHelpRequested (e);
        }
        #endregion

        #region Initializations

        /// <summary>
        /// The pager's three items are in the same order as the three tab pages, so one index
        /// addresses both. Tabs are hidden with HideAlways, leaving the pager as the only
        /// navigation. ItemHeight 76 is also used by lbxPager_DrawItem to place images. btCancel
        /// closes with DialogResult.Cancel, and btTestConnection starts disabled until a page other
        /// than Data Source is shown.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            btOK = new Button();
            btCancel = new Button();
            lbxPager = new ListBox();
            tabControl = new TabControl();
            tpDataSource = new TabPage();
            lbxProvider = new ListBox();
            lbProvider = new Label();
            lbTop = new Label();

            lbProvider1 = new Label();

            imageList = new ImageList(components);
            tpConnection = new TabPage();
            tpAll = new TabPage();
            propertyGrid = new PropertyGrid();
            btTestConnection = new Button();
            tabControl.SuspendLayout();
            tpDataSource.SuspendLayout();
            tpAll.SuspendLayout();
            SuspendLayout();

            btOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btOK.Location = new System.Drawing.Point(224, 382);
            btOK.Name = "btOK";
            btOK.Size = new System.Drawing.Size(75, 25);
            btOK.TabIndex = 100;
            btOK.Click += new System.EventHandler(btOK_Click);
            btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btCancel.Location = new System.Drawing.Point(305, 382);
            btCancel.Name = "btCancel";
            btCancel.Size = new System.Drawing.Size(75, 25);
            btCancel.TabIndex = 101;

            lbxPager.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            lbxPager.BackColor = System.Drawing.SystemColors.ControlLight;
#pragma warning disable 0618
            lbxPager.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            lbxPager.ItemHeight = 76;
#pragma warning restore 0618
            lbxPager.Items.AddRange(new object[] {"Data Source",
            "Connection",
            "Parameters"});
            lbxPager.Location = new System.Drawing.Point(8, 8);
            lbxPager.Name = "lbxPager";
            lbxPager.Size = new System.Drawing.Size(76, 366);
            lbxPager.SelectedIndex = 0;
            lbxPager.TabStop = false;
            lbxPager.DrawItem += new System.Windows.Forms.DrawItemEventHandler(lbxPager_DrawItem);
            lbxPager.KeyDown += new System.Windows.Forms.KeyEventHandler(lbxPager_KeyDown);
            lbxPager.SelectedIndexChanged += new System.EventHandler(lbxPager_SelectedIndexChanged);

            tabControl.AllowDragReorder = false;
            tabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tabControl.IDEPixelBorder = false;
            tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.HideAlways;
            tabControl.Location = new System.Drawing.Point(94, 8);
            tabControl.Name = "tabControl";
            tabControl.OfficeDockSides = false;
            tabControl.PositionTop = true;
            tabControl.SelectedIndex = 0;
            tabControl.Size = new System.Drawing.Size(296, 366);
            tabControl.TabIndex = 103;
            tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
            tpDataSource,
            tpConnection,
            tpAll});
            tabControl.TextTips = false;
            tabControl.SelectionChanging += new CancelSelectTabHandler(OnTabControl_SelectionChanging);
            tabControl.SelectionChanged += new SelectTabHandler(OnTabControl_SelectionChanged);

            tpDataSource.Controls.AddRange(new Control[] {
            lbxProvider,
            lbProvider,
            lbTop});
            tpDataSource.ImageIndex = 0;
            tpDataSource.ImageList = imageList;
            tpDataSource.InactiveBackColor = Color.Empty;
            tpDataSource.InactiveTextBackColor = Color.Empty;
            tpDataSource.InactiveTextColor = Color.Empty;
            tpDataSource.Location = new System.Drawing.Point(2, 25);
            tpDataSource.Name = "tpDataSource";
            tpDataSource.SelectBackColor = Color.Empty;
            tpDataSource.SelectTextBackColor = Color.Empty;
            tpDataSource.SelectTextColor = Color.Empty;
            tpDataSource.Size = new System.Drawing.Size(292, 339);
            tpDataSource.TabIndex = 2;

            lbxProvider.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lbxProvider.BorderStyle = System.Windows.Forms.BorderStyle.None;
            lbxProvider.HorizontalScrollbar = true;
            lbxProvider.IntegralHeight = false;
            lbxProvider.Location = new System.Drawing.Point(0, 25);
            lbxProvider.Name = "lbxProvider";
            lbxProvider.Size = new System.Drawing.Size(294, 339);
            lbxProvider.TabIndex = 1;
            lbxProvider.MouseDown += new System.Windows.Forms.MouseEventHandler(lbxProvider_MouseDown);
            lbxProvider.SelectedIndexChanged += new System.EventHandler(this.lbxProvider_SelectedIndexChanged);

            lbProvider.AutoSize = true;
            lbProvider.Location = new System.Drawing.Point(0, 6);
            lbProvider.Name = "lbProvider";
            lbProvider.Size = new System.Drawing.Size(294, 14);
            lbProvider.TabIndex = 0;

            lbTop.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lbTop.AutoSize = false;
            lbTop.Location = new System.Drawing.Point(0, 24);
            lbTop.Name = "lbProvider";
            lbTop.Size = new System.Drawing.Size(294, 1);
            lbTop.BackColor = SystemColors.ControlDark;

            imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            imageList.ImageSize = new System.Drawing.Size(48, 48);
            imageList.TransparentColor = System.Drawing.Color.Magenta;

            tpConnection.BackColor = SystemColors.ControlDark;
            tpConnection.DockPadding.All = 1;
            tpConnection.ImageIndex = 1;
            tpConnection.ImageList = imageList;
            tpConnection.InactiveBackColor = Color.Empty;
            tpConnection.InactiveTextBackColor = Color.Empty;
            tpConnection.InactiveTextColor = Color.Empty;
            tpConnection.Location = new System.Drawing.Point(2, 25);
            tpConnection.Name = "tpConnection";
            tpConnection.SelectBackColor = Color.Empty;
            tpConnection.Selected = false;
            tpConnection.SelectTextBackColor = Color.Empty;
            tpConnection.SelectTextColor = Color.Empty;
            tpConnection.Size = new System.Drawing.Size(292, 339);
            tpConnection.TabIndex = 3;

            tpAll.Controls.AddRange(new Control[] {
            propertyGrid});
            tpAll.ImageIndex = 2;
            tpAll.ImageList = imageList;
            tpAll.InactiveBackColor = Color.Empty;
            tpAll.InactiveTextBackColor = Color.Empty;
            tpAll.InactiveTextColor = Color.Empty;
            tpAll.Location = new System.Drawing.Point(2, 25);
            tpAll.Name = "tpAll";
            tpAll.SelectBackColor = Color.Empty;
            tpAll.Selected = false;
            tpAll.SelectTextBackColor = Color.Empty;
            tpAll.SelectTextColor = Color.Empty;
            tpAll.Size = new System.Drawing.Size(292, 339);
            tpAll.TabIndex = 0;

            propertyGrid.CommandsVisibleIfAvailable = true;
            propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            propertyGrid.HelpVisible = false;
            propertyGrid.LargeButtons = false;
            propertyGrid.LineColor = SystemColors.ScrollBar;
            propertyGrid.Name = "propertyGrid";
            propertyGrid.Size = new System.Drawing.Size(292, 339);
            propertyGrid.TabIndex = 103;
            propertyGrid.ToolbarVisible = false;
            propertyGrid.ViewBackColor = SystemColors.Window;
            propertyGrid.ViewForeColor = SystemColors.WindowText;
            propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(propertyGrid_PropertyValueChanged);

            btTestConnection.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btTestConnection.Enabled = false;
            btTestConnection.Location = new System.Drawing.Point(94, 382);
            btTestConnection.Name = "btTestConnection";
            btTestConnection.Size = new System.Drawing.Size(104, 25);
            btTestConnection.TabIndex = 104;
            btTestConnection.Click += new System.EventHandler(btTestConnection_Click);

            AcceptButton = btOK;
            CancelButton = btCancel;
            ClientSize = new System.Drawing.Size(396, 415);
            Controls.AddRange(new Control[] {
            btCancel,
            btOK,
            lbxPager,
            tabControl,
            btTestConnection});
            HelpButton = true;
            MinimumSize = new System.Drawing.Size(396, 415);

            Name = "IdeConnectionEditorForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            tabControl.ResumeLayout(false);
            tpDataSource.ResumeLayout(false);
            tpAll.ResumeLayout(false);
 
            ResumeLayout(false);
        }

        //--------------------//
        // InitializeForm     //
        //--------------------//
        private void InitializeForm()
        {
            // Replaces designer texts with localized strings from CommonRes.
            btOK.Text            = CommonRes.CommonRes.IdeConnectionEditorForm_btOKText;
            btCancel.Text        = CommonRes.CommonRes.IdeConnectionEditorForm_btCancelText;

            tpDataSource.Title = CommonRes.CommonRes.IdeConnectionEditorForm_tpDataSourceTitle;
            lbProvider.Text    = CommonRes.CommonRes.IdeConnectionEditorForm_lbProviderText;

            tpConnection.Title = CommonRes.CommonRes.IdeConnectionEditorForm_tpConnectionTitle;

            tpAll.Title        = CommonRes.CommonRes.IdeConnectionEditorForm_tpAllTitle;
            propertyGrid.Text     = CommonRes.CommonRes.IdeConnectionEditorForm_propertyGridText;

            btTestConnection.Text = CommonRes.CommonRes.IdeConnectionEditorForm_btTestConnectionText;
            this.Text             = CommonRes.CommonRes.IdeConnectionEditorForm_Text;
        }
		
        
        
        /// <summary>
        /// Raised by the hosted editor when its connection string changes, so OK follows the
        /// string's usability.
        /// </summary>
        private void DataConnectionEditor_Modified(object sender, EventArgs e)
        {
            btOK.Enabled = dataConnectionEditor.IsConnectionStringUsable;
        }

        //--------------------//
        // lbxProvider_MouseDown//
        //--------------------//
        // Selecting next page in the PropertySheet
        private void lbxProvider_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a left double click with a selected item counts.
            if ((lbxProvider.SelectedIndex > -1)
                && (e.Button == MouseButtons.Left)
                && (e.Clicks == 2)) // exepected event
            {

                // The click must fall inside the selected item's rectangle, so double clicks on
                // empty list space do nothing.
                if (lbxProvider.GetItemRectangle(lbxProvider.SelectedIndex).Contains(
                    new Point(e.X, e.Y)))
                {
                    // Provider page was clicked
                    lbxPager.SelectedIndex = 1;
                }
            }
        }
        //-----------------------//
        // lbxProvider_SelectedIndexChanged //
        //-----------------------//
        private void lbxProvider_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores cleared selections and reselection of the provider already loaded, avoiding
            // a reload.
            if (lbxProvider.SelectedIndex < 0 ||
                lbxProvider.SelectedIndex == selectedProviderIndex)
                return;

            try
            {
                 LoadProviderInfo((IDatabaseProvider)ServiceManager.Providers[lbxProvider.Items[lbxProvider.SelectedIndex]]);
                // Updated only when LoadProviderInfo returns; it throws only when fewer than two
                // providers are listed, leaving the old index.
                selectedProviderIndex = lbxProvider.SelectedIndex;
            }
            catch(Exception ex)
            {
                ServiceManager.Messages.ShowError(null, ex);
            }
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            ServiceManager.Help.ShowHelpFromF1Keyword ( "JallaRel.DbTools.ConnectionEditor" );
        }
        
        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Clearing the active control makes the focused editor field lose focus before the
                // connection string is read.
                ActiveControl = null;
                string realConnectionString = dataConnectionEditor.ConnectionString.ToString();
                // An empty string raises an error shown through HandleException, and the dialog
                // stays open.
                if (realConnectionString == "")
                    throw new DbToolsException(Devart.SytaTor.SR.ConnectionEditorForm_EmptyConnectionString);
                    
                
                // Uses the last successfully loaded provider, not necessarily the list's current
                // selection.
                IDatabaseProvider provider = (IDatabaseProvider)ServiceManager.Providers[lbxProvider.Items[selectedProviderIndex]];
                // The existing connection is reused for the same provider; a provider change
                // produces a new DataConnection.
                if (dataConnection == null || (provider.Guid != dataConnection.Provider))
                    dataConnection = new DataConnection(ServiceManager.Connections, (IDataConnectionSupport)provider.CreateObject("DataConnectionSupport"));
                
                dataConnectionEditor.SaveProperties(dataConnection);
                // Setting DialogResult closes the modal dialog and makes ShowDialog return OK.
                DialogResult = DialogResult.OK;
            }
            catch (Exception exc)
            {
                ServiceManager.HandleException(this, exc);
            }
        }
        
        /// <summary>
        /// The grid edits the editor's ConnectionString object directly, so the editor is told to
        /// resync and OK is re-evaluated; failures appear as warnings.
        /// </summary>
        private void propertyGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {            
            try
            {
                dataConnectionEditor.OnConnectionStringChanged();
                btOK.Enabled = dataConnectionEditor.IsConnectionStringUsable;
            }
            catch (Exception exc)
            {
                ServiceManager.Messages.ShowWarning(null, exc.Message);
            }
        }
        
        private void btTestConnection_Click(object sender, EventArgs e)
        {
            // The wait cursor is restored in finally whether or not the test succeeds.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                string realConnectionString = dataConnectionEditor.ConnectionString.ToString();
                if (realConnectionString == "")
                    throw new System.InvalidOperationException(Devart.SytaTor.SR.ConnectionEditorForm_EmptyConnectionString);
            
                // Uses the provider currently selected in the list and a fresh IDbConnection,
                // leaving dataConnection untouched.
                IDatabaseProvider provider = (IDatabaseProvider)ServiceManager.Providers[lbxProvider.Items[lbxProvider.SelectedIndex]];
                IDataConnectionSupport support = (IDataConnectionSupport)provider.CreateObject("DataConnectionSupport");
                IDbConnection conn = support.CreateIDbConnection();
                conn.ConnectionString = realConnectionString;
                conn.Open();  
                ServiceManager.Messages.ShowMessage(this, Devart.SytaTor.SR.SuccessfullyConnected);
            }
            catch (Exception exc)
            {
                ServiceManager.Messages.ShowError(this, exc);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        
        private void lbxPager_DrawItem(object sender, DrawItemEventArgs e)
        {
            Pen borderPen;
            SolidBrush fillBrush;
            // The selected page gets a highlight border and a lighter fill; others blend into the
            // list background.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                borderPen  = new Pen(SystemColors.Highlight);
                fillBrush = new SolidBrush(SystemColors.ControlLightLight);
            }
            else
            {
                borderPen = new Pen(lbxPager.BackColor);
                fillBrush = new SolidBrush(SystemColors.ControlLight);
            }
            
            // Inset by one pixel on each side so neighboring items keep a visible gap.
            Rectangle rect = new Rectangle(e.Bounds.X + 1,
                                           e.Bounds.Y + 1,
                                           e.Bounds.Width  - 2,
                                           e.Bounds.Height - 2);
            
            e.Graphics.FillRectangle(fillBrush, rect);
            e.Graphics.DrawRectangle(borderPen, rect);
            
            string itemText = lbxPager.Items[e.Index] as string;
            
            int imageIndex = e.Index;
            // Connection and Parameters use the discolored copies until a provider loads: index 1
            // becomes 3 and 2 becomes 4; Data Source always stays colored.
            if (!connected && imageIndex != 0)
                imageIndex += 2;
            
            Image image = imageList.Images[imageIndex];
            
            e.Graphics.MeasureString(itemText, e.Font);
            
            // Combined height of image and text, used to center both vertically.
            int textHeight = image.Height
                             + (int)Math.Ceiling(e.Graphics.MeasureString(
                                                                     itemText, 
                                                                     e.Font).Height);
            
            int x = rect.X + (e.Bounds.Width - image.Width) / 2;
            // For index 1, a 48-pixel image and 13-pixel text give textHeight 61, so y = 76 + (76
            // - 61) / 2 = 83.
            int y =   e.Index * lbxPager.ItemHeight 
                    + (e.Bounds.Height - textHeight) / 2;
            
            e.Graphics.DrawImageUnscaled(image, x, y);
            
            // The fill brush is reused as the text brush.
            fillBrush.Color = SystemColors.ControlText;
            
            StringFormat sf = new StringFormat();
            sf.Alignment     = StringAlignment.Center;
            // Text is centered horizontally and placed at the bottom of the item, under the image.
            sf.LineAlignment = StringAlignment.Far;
            e.Graphics.DrawString(itemText, e.Font, fillBrush, rect, sf);
        }
        
        private void lbxPager_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                    // At index 0, Up gives -1 and at the last item Down gives the count; both fail
                    // the range check and the selection stays.
                    int forvKey = (e.KeyCode == Keys.Up)? lbxPager.SelectedIndex - 1: lbxPager.SelectedIndex + 1;
                    if (forvKey > -1 && forvKey < lbxPager.Items.Count)
                        lbxPager.SetSelected(forvKey, true);
                    e.Handled = true;
                    break;
        
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Right:
                    // These keys are swallowed so only Up and Down change pages.
                    e.Handled = true;
                    break;
            }
        }

        private void lbxPager_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the tab control on the same page as the pager; the change can still be
            // cancelled by OnTabControl_SelectionChanging.
            if (tabControl.SelectedIndex != lbxPager.SelectedIndex)
                tabControl.SelectedIndex = lbxPager.SelectedIndex;
        }

        private void OnTabControl_SelectionChanged(TabControl viewedTabControl, TabPage oldTabPage, TabPage newTabPage)
        {
            // Testing needs a loaded editor, so it is offered only away from the Data Source page.
            btTestConnection.Enabled = !(tabControl.SelectedTab == tpDataSource);

            if (tabControl.SelectedTab.Controls.Count > 0)
                tabControl.SelectedTab.SelectNextControl(tabControl.SelectedTab.Controls[0], true, true, true, true);

            if (tabControl.SelectedTab == tpAll)
            {
                // The grid edits the editor's live ConnectionString object, and Refresh shows
                // values changed on the Connection page.
                propertyGrid.SelectedObject = dataConnectionEditor.ConnectionString;
                propertyGrid.Refresh();
            }
        }
        
        
        /// <summary>
        /// Blocks the Connection and Parameters pages until a provider editor is loaded, and forces
        /// the selection back to Data Source.
        /// </summary>
        private void OnTabControl_SelectionChanging(TabControl viewedTabControl, TabPage oldTabPage, TabPage newTabPage, ref bool cancel)
        {
            if (newTabPage != tpDataSource && dataConnectionEditor == null)
            {
                cancel = true;
                tabControl.SelectedTab = tpDataSource;
            }
        }
        #endregion
    }
}
