/*
 * Runs a modal dialog in which the user picks a database provider and edits a connection for it.
 * CreateConnection and ModifyConnection set startProvider or currentConnection, fill the provider
 * list through CheckPagerItems, then show the dialog. ShowEditor asks the chosen provider for an
 * editor control, docks it on the connection page and loads properties into it. The owner-drawn
 * pager list on the left and the tab control, whose tabs are hidden, mirror each other's
 * selection, and every page but the data source page is refused while no editor is loaded. On OK
 * the editor's properties are saved into currentConnection, which is handed back, and the provider
 * Guid is written under the current user's registry key for this dialog, where CreateConnection
 * reads it back when given Guid.Empty.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Devart.SytaTor;
using JallaRel.DbTools.Controls;
using Devart.SytaTor.Utils;
using Microsoft.Win32;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

internal class ConnectionEditorForm : SizeableDialog, IDataConnectionEditorForm
{
	#region Nested types

	#endregion

	#region Fields

	private const string LastUsedProviderKeyName = "LastUsedProvider";

	private System.ComponentModel.IContainer components;
	protected System.Windows.Forms.Button okButton;
	protected System.Windows.Forms.Button cancelButton;
	private System.Windows.Forms.ListBox pager;
	private TabControl tabControl;
	private PropertyGrid propertyGrid;
	private ListBox providerListBox;
	private TabPage dataSourceTabPage;
	private TabPage connectionTabPage;
	private TabPage propertiesTabPage;
	private IDataConnectionEditor editor;
	private System.Windows.Forms.ImageList imageList;
	protected Button testConnectionButton;
	private Label providerLabel;
	private Label providerSeparatorLabel;

	/// <summary>
	/// Index in providerListBox of the provider whose editor was last requested, or -1 before any
	/// was.
	/// </summary>
	private int currentIndex = -1;
	/// <summary>
	/// Provider preselected when CheckPagerItems fills the list.
	/// </summary>
	private IDatabaseProvider startProvider = null;
	private IDataConnection currentConnection;

	/// <summary>
	/// When false, pager_DrawItem draws the greyed copies of the Connection and Parameters images.
	/// </summary>
	private bool hasImages = false;
	/// <summary>
	/// Editor load failure held back while the form is not yet shown; OnVisibleChanged reports it.
	/// </summary>
	private Exception loadError = null;
	private Size regSize = Size.Empty;

	#endregion

	#region Constructors

	public ConnectionEditorForm()
	{
		InitializeComponent();
		UpdateStrings();

		tabControl.Style = ControlsHelper.GetDotNetMagicStyle(JallaRel.DbTools.VisualStyle.Default);
		LayoutInfo = LayoutInfo.LI_INCLUDES_FORMPOSSIZESTATE;

		if (WinUtils.SystemHasLargeFonts)
			pager.Width += 10;

		// ImageSize is 48x48, so the strip is split into 48-pixel images. The greyed copies of
		// images 1 and 2 are added at indices 3 and 4 for pager_DrawItem.
		Image strip = Image.FromStream(GetType().Assembly.GetManifestResourceStream("Images.ConnectionDialog.bmp"));
		imageList.Images.AddStrip(strip);
		imageList.Images.Add(MiscUtils.DiscolorImage((System.Drawing.Bitmap)imageList.Images[1]));
		imageList.Images.Add(MiscUtils.DiscolorImage((System.Drawing.Bitmap)imageList.Images[2]));

		this.HelpKeyword = "Devart.SytaTor.ConnectionEditor";
	}

	#endregion

	#region Properties

	#endregion

	#region Methods

	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	public IDataConnection CreateConnection(Guid targetProvider)
	{
		IDataConnection result = null;
		IDatabaseProvider provider = null;

		// Any failure in the registry read or the provider lookup just leaves no provider
		// preselected.
		try
		{
			Guid guid = targetProvider;
			if (guid == Guid.Empty)
				guid = GetLastUsedProvider();

			if (guid != Guid.Empty)
				provider = ServiceManager.Providers[guid];
		}
		catch
		{
			provider = null;
		}

		bool haveMessages = false;
		try
		{
			// haveMessages turns true right away, so failures in CheckPagerItems or ShowDialog,
			// including a rethrow from ShowEditor, are shown with ShowError.
			startProvider = provider;
			haveMessages = true;
						
			CheckPagerItems();

			if (ShowDialog() == DialogResult.OK)
				result = currentConnection;

			if (result != null)
				SaveLastUsedProvider(result.Provider);
		}
		catch (Exception e)
		{
			if (haveMessages)
				ServiceManager.Messages.ShowError(null, e);
		}

		return result;
	}

	public bool ModifyConnection(ref IDataConnection connection)
	{
		bool haveMessages = false;

		try
		{
			currentConnection = connection;
			// haveMessages is still false here, so a failed lookup, a null connection or a rethrow
			// from CheckPagerItems returns false with no message.
			startProvider = ServiceManager.Providers[connection.Provider];
			
			CheckPagerItems();

			haveMessages = true;
			tabControl.SelectedTab = connectionTabPage;
			if (ShowDialog() == DialogResult.OK)
			{
				connection = currentConnection;
				SaveLastUsedProvider(connection.Provider);

				return true;
			}
		}
		catch (Exception e)
		{
			if (haveMessages)
				ServiceManager.Messages.ShowError(null, e);
		}

		return false;
	}

	private Guid GetLastUsedProvider()
	{
		Guid result = Guid.Empty;
		
		RegistryKey key = null;
		try
		{
			// CreateSubKey opens the key, or creates it if it is missing. Any registry error
			// leaves key null and yields Guid.Empty.
			key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + "Dialogs\\" + this.Name);
		}
		catch (Exception)
		{
		}

		if (key != null)
		{
			try
			{
				string providerGuid = key.GetValue(LastUsedProviderKeyName) as string;
				// A stored value that does not parse as a Guid throws inside the try, and the
				// result stays Guid.Empty.
				if (!string.IsNullOrEmpty(providerGuid))
					result = new Guid(providerGuid);
			}
			catch (Exception)
			{
			}

			key.Close();
		}

		return result;
	}

	private void SaveLastUsedProvider(Guid guid)
	{
		RegistryKey key = null;
		try
		{
			key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + "Dialogs\\" + this.Name);
		}
		catch (Exception)
		{
		}

		if (key != null)
		{
			try
			{
				key.SetValue(LastUsedProviderKeyName, guid.ToString());
			}
			catch (Exception)
			{
			}

			key.Close();
		}
	}

	private void CheckPagerItems()
	{
		#region if

		// The list is filled once per form instance; later calls keep the existing list and
		// selection.
		if (providerListBox.Items.Count > 0)
			return;

		#endregion

		#region if

		// With exactly one provider it is preselected even when no start provider was given.
		if (startProvider == null && ServiceManager.Providers.Count == 1)
			startProvider = ServiceManager.Providers[0];

		#endregion

		foreach (IDatabaseProvider provider in ServiceManager.Providers)
		{
			#region if

			// Providers with an empty display name are skipped, so list positions need not match
			// provider positions, and lookups go through the display name. Example: providers A,
			// "" and B with startProvider B give the list [A, B] and currentIndex 1.
			if (provider.DisplayName == string.Empty)
				continue;

			#endregion

			providerListBox.Items.Add(provider.DisplayName);
			if (provider == startProvider)
			{
				currentIndex = providerListBox.Items.Count - 1;
				providerListBox.SelectedIndex = currentIndex;
			}
		}

		#region if

		if (providerListBox.Items.Count == 0)
			okButton.Enabled = false;
		else
			if (currentIndex != -1)
			{
				// When the preselected editor loads, the pager moves on to the Connection page.
				ShowEditor(ServiceManager.Providers[providerListBox.Items[currentIndex]]);
				if (editor != null)
					pager.SelectedIndex = 1;
			}
	
		#endregion
	}

	private void ShowEditor(IDatabaseProvider provider)
	{
		try
		{
			try
			{
				Text = CommonRes.IdeConnectionEditorForm_Text + " - " + provider.DisplayName;

				// The editor object is also cast to Control further down and docked on the
				// connection page.
				editor = (IDataConnectionEditor)provider.CreateObject("DataConnectionEditor");
				if (editor == null)
				{
					throw new DbToolsException(string.Format(CultureInfo.InvariantCulture, "Failed to load database provider for {0}.", provider.DisplayName));
				}

				connectionTabPage.Controls.Clear();
				Control control = (Control)editor;
				control.Location = new Point(0, 0);
				connectionTabPage.Controls.Add(control);
				control.Dock = DockStyle.Fill;

				// The existing connection is loaded only if it belongs to this provider; otherwise
				// the editor starts from a new DataConnection.
				if (currentConnection != null && currentConnection.Provider.Equals(provider.Guid))
					editor.LoadProperties(currentConnection);
				else
				{
					IDataConnectionSupport support = (IDataConnectionSupport)provider.CreateObject("DataConnectionSupport");
					editor.LoadProperties(new DataConnection(ServiceManager.Connections, support));
				}

				editor.Change += new EventHandler(OnEditorChange);
				
				#region if

				// A failed load leaves only the data source page, so the other two pages are added
				// again here.
				if (tabControl.TabPages.Count == 1)
				{
					tabControl.TabPages.Add(connectionTabPage);
					tabControl.TabPages.Add(propertiesTabPage);
				}

				#endregion

				#region if

				okButton.Enabled = editor.IsConnectionStringUsable;

				#endregion

				#region if

				if (!hasImages)
				{
					hasImages = true;
					pager.Invalidate();
				}

				#endregion
			}
			catch (Exception e)
			{
				#region if

				if (hasImages)
				{
					hasImages = false;
					pager.Invalidate();
				}

				#endregion

				editor = null;

				tabControl.SelectedTab = dataSourceTabPage;

				#region if

				if (tabControl.TabPages.Contains(connectionTabPage))
					tabControl.TabPages.Remove(connectionTabPage);
				if (tabControl.TabPages.Contains(propertiesTabPage))
					tabControl.TabPages.Remove(propertiesTabPage);
				okButton.Enabled = false;

				#endregion

				#region if

				// The error is reported now if the form is shown or at most one provider is
				// listed. Otherwise, for example during CheckPagerItems before ShowDialog, it is
				// deferred to OnVisibleChanged.
				if (IsHandleCreated && (Visible || providerListBox.Items.Count <= 1))
					ServiceManager.HandleException(this, e);
				else
					loadError = e;

				#endregion

				#region if
				// With fewer than two listed providers the error reaches the caller; otherwise the
				// user stays on the data source page.
				if (providerListBox.Items.Count < 2)
					throw;
				#endregion
			}
		}
		finally
		{
			// The pager can be used only while the connection and parameters pages are present.
			pager.Enabled = tabControl.TabPages.Count > 1;
		}
	}

	protected override void LoadRegistryAdditionalInfo(RegistryKey key)
	{
		if (!DesignMode)
			regSize = Size;
	}

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		// Reapplies the size recorded in LoadRegistryAdditionalInfo once the form is loaded (none before the first
		// close: the dialog's key is made then, or by GetLastUsedProvider).
		if (!regSize.IsEmpty && !regSize.Equals(Size))
			Size = regSize;
		// Large system fonts raise the minimum size above the designer's 396x415.
		if (WinUtils.SystemHasLargeFonts)
			this.MinimumSize = new Size(601, 532);
		// Focuses the first control on the selected page.
		if (tabControl.SelectedTab.Controls.Count > 0)
			tabControl.SelectedTab.SelectNextControl(tabControl.SelectedTab.Controls[0],
				true, true, true, true);
	}

	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);

		if (IsHandleCreated && Visible && loadError != null)
		{
			// Showing the form and pumping messages paints it before the error is reported;
			// clearing loadError makes it report only once.
			Show();
			Application.DoEvents();
			ServiceManager.HandleException(this, loadError);
			loadError = null;
		}
	}

	#endregion

	#region Win Form Designer generated code

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.okButton = new System.Windows.Forms.Button();
		this.cancelButton = new System.Windows.Forms.Button();
		this.pager = new System.Windows.Forms.ListBox();
		this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
		this.dataSourceTabPage = new Crownwood.DotNetMagic.Controls.TabPage();
		this.providerListBox = new System.Windows.Forms.ListBox();
		this.providerLabel = new System.Windows.Forms.Label();
		this.providerSeparatorLabel = new System.Windows.Forms.Label();
		this.imageList = new System.Windows.Forms.ImageList(this.components);
		this.connectionTabPage = new Crownwood.DotNetMagic.Controls.TabPage();
		this.propertiesTabPage = new Crownwood.DotNetMagic.Controls.TabPage();
		this.propertyGrid = new System.Windows.Forms.PropertyGrid();
		this.testConnectionButton = new System.Windows.Forms.Button();
		this.tabControl.SuspendLayout();
		this.dataSourceTabPage.SuspendLayout();
		this.propertiesTabPage.SuspendLayout();
		this.SuspendLayout();
		// 
		// okButton
		// 
		this.okButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.okButton.Location = new System.Drawing.Point(224, 382);
		this.okButton.Name = "btOK";
		this.okButton.Size = new System.Drawing.Size(75, 25);
		this.okButton.TabIndex = 100;
		this.okButton.Click += new System.EventHandler(this.OnOKButtonClick);
		// 
		// cancelButton
		// 
		this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(305, 382);
		this.cancelButton.Name = "btCancel";
		this.cancelButton.Size = new System.Drawing.Size(75, 25);
		this.cancelButton.TabIndex = 101;
		// 
		// pager
		// 
		this.pager.Anchor = (System.Windows.Forms.AnchorStyles.Top
			| System.Windows.Forms.AnchorStyles.Bottom
			| System.Windows.Forms.AnchorStyles.Left);
		this.pager.BackColor = System.Drawing.SystemColors.ControlLight;
		this.pager.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
		this.pager.ItemHeight = 76;
		this.pager.Items.AddRange(new object[] {
													   "Data Source",
													   "Connection",
													   "Parameters"});
		this.pager.Location = new System.Drawing.Point(8, 8);
		this.pager.Name = "lbxPager";
		this.pager.Size = new System.Drawing.Size(76, 366);
		this.pager.SelectedIndex = 0;
		this.pager.TabStop = false;
		this.pager.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.pager_DrawItem);
		this.pager.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pager_KeyDown);
		this.pager.SelectedIndexChanged += new System.EventHandler(this.pager_SelectedIndexChanged);
		// 
		// tabControl
		// 
		this.tabControl.AllowDragReorder = false;
		this.tabControl.Anchor = (System.Windows.Forms.AnchorStyles.Top
			| System.Windows.Forms.AnchorStyles.Bottom
			| System.Windows.Forms.AnchorStyles.Left
			| System.Windows.Forms.AnchorStyles.Right);
		this.tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.HideAlways;
		this.tabControl.IDEPixelBorder = false;
		this.tabControl.Location = new System.Drawing.Point(94, 8);
		this.tabControl.Name = "tabControl";
		this.tabControl.OfficeDockSides = false;
		this.tabControl.PositionTop = true;
		this.tabControl.SelectedIndex = 0;
		this.tabControl.Size = new System.Drawing.Size(296, 366);
		this.tabControl.TabIndex = 103;
		this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
			this.dataSourceTabPage,
			this.connectionTabPage,
			this.propertiesTabPage});
		this.tabControl.TextTips = false;
		this.tabControl.SelectionChanging += new Crownwood.DotNetMagic.Controls.CancelSelectTabHandler(this.tabControl_SelectionChanging);
		this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tabControl_SelectionChanged);
		// 
		// dataSourceTabPage
		// 
		this.dataSourceTabPage.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.providerListBox,
			this.providerLabel,
			this.providerSeparatorLabel});
		this.dataSourceTabPage.ImageIndex = 0;
		this.dataSourceTabPage.ImageList = this.imageList;
		this.dataSourceTabPage.InactiveBackColor = System.Drawing.Color.Empty;
		this.dataSourceTabPage.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.dataSourceTabPage.InactiveTextColor = System.Drawing.Color.Empty;
		this.dataSourceTabPage.Location = new System.Drawing.Point(2, 25);
		this.dataSourceTabPage.Name = "tpDataSource";
		this.dataSourceTabPage.SelectBackColor = System.Drawing.Color.Empty;
		this.dataSourceTabPage.SelectTextBackColor = System.Drawing.Color.Empty;
		this.dataSourceTabPage.SelectTextColor = System.Drawing.Color.Empty;
		this.dataSourceTabPage.Size = new System.Drawing.Size(292, 339);
		this.dataSourceTabPage.TabIndex = 2;
		// 
		// providerListBox
		// 
		this.providerListBox.Anchor = (System.Windows.Forms.AnchorStyles.Top
			| System.Windows.Forms.AnchorStyles.Bottom
			| System.Windows.Forms.AnchorStyles.Left
			| System.Windows.Forms.AnchorStyles.Right);
		this.providerListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.providerListBox.HorizontalScrollbar = true;
		this.providerListBox.IntegralHeight = false;
		this.providerListBox.Location = new System.Drawing.Point(0, 25);
		this.providerListBox.Name = "lbxProvider";
		this.providerListBox.Size = new System.Drawing.Size(294, 339);
		this.providerListBox.TabIndex = 1;
		this.providerListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.providerListBox_MouseDown);
		this.providerListBox.SelectedIndexChanged += new System.EventHandler(this.providerListBox_SelectedIndexChanged);
		// 
		// providerLabel
		// 
		this.providerLabel.AutoSize = true;
		this.providerLabel.Location = new System.Drawing.Point(0, 6);
		this.providerLabel.Name = "lbProvider";
		this.providerLabel.Size = new System.Drawing.Size(294, 14);
		this.providerLabel.TabIndex = 0;
		// 
		// providerSeparatorLabel
		// 
		this.providerSeparatorLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top
			| System.Windows.Forms.AnchorStyles.Left
			| System.Windows.Forms.AnchorStyles.Right);
		this.providerSeparatorLabel.AutoSize = false;
		this.providerSeparatorLabel.Location = new System.Drawing.Point(0, 24);
		this.providerSeparatorLabel.Name = "lbProvider";
		this.providerSeparatorLabel.Size = new System.Drawing.Size(294, 1);
		this.providerSeparatorLabel.BackColor = System.Drawing.SystemColors.ControlDark;
		// 
		// imageList
		// 
		this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
		this.imageList.ImageSize = new System.Drawing.Size(48, 48);
		this.imageList.TransparentColor = System.Drawing.Color.Magenta;
		// 
		// connectionTabPage
		// 
		this.connectionTabPage.BackColor = System.Drawing.SystemColors.ControlDark;
		this.connectionTabPage.DockPadding.All = 1;
		this.connectionTabPage.ImageIndex = 1;
		this.connectionTabPage.ImageList = this.imageList;
		this.connectionTabPage.InactiveBackColor = System.Drawing.Color.Empty;
		this.connectionTabPage.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.connectionTabPage.InactiveTextColor = System.Drawing.Color.Empty;
		this.connectionTabPage.Location = new System.Drawing.Point(2, 25);
		this.connectionTabPage.Name = "tpConnection";
		this.connectionTabPage.SelectBackColor = System.Drawing.Color.Empty;
		this.connectionTabPage.Selected = false;
		this.connectionTabPage.SelectTextBackColor = System.Drawing.Color.Empty;
		this.connectionTabPage.SelectTextColor = System.Drawing.Color.Empty;
		this.connectionTabPage.Size = new System.Drawing.Size(292, 339);
		this.connectionTabPage.TabIndex = 3;
		// 
		// propertiesTabPage
		// 
		this.propertiesTabPage.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.propertyGrid});
		this.propertiesTabPage.ImageIndex = 2;
		this.propertiesTabPage.ImageList = this.imageList;
		this.propertiesTabPage.InactiveBackColor = System.Drawing.Color.Empty;
		this.propertiesTabPage.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.propertiesTabPage.InactiveTextColor = System.Drawing.Color.Empty;
		this.propertiesTabPage.Location = new System.Drawing.Point(2, 25);
		this.propertiesTabPage.Name = "tpAll";
		this.propertiesTabPage.SelectBackColor = System.Drawing.Color.Empty;
		this.propertiesTabPage.Selected = false;
		this.propertiesTabPage.SelectTextBackColor = System.Drawing.Color.Empty;
		this.propertiesTabPage.SelectTextColor = System.Drawing.Color.Empty;
		this.propertiesTabPage.Size = new System.Drawing.Size(292, 339);
		this.propertiesTabPage.TabIndex = 0;
		// 
		// propertyGrid
		// 
		this.propertyGrid.CommandsVisibleIfAvailable = true;
		this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
		this.propertyGrid.HelpVisible = false;
		this.propertyGrid.LargeButtons = false;
		this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
		this.propertyGrid.Name = "propertyGrid";
		this.propertyGrid.Size = new System.Drawing.Size(292, 339);
		this.propertyGrid.TabIndex = 103;
		this.propertyGrid.ToolbarVisible = false;
		this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
		this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
		this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.OnPropertyValueChanged);
		// 
		// testConnectionButton
		// 
		this.testConnectionButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
		this.testConnectionButton.Enabled = false;
		this.testConnectionButton.Location = new System.Drawing.Point(94, 382);
		this.testConnectionButton.Name = "btTestConnection";
		this.testConnectionButton.Size = new System.Drawing.Size(104, 25);
		this.testConnectionButton.TabIndex = 104;
		this.testConnectionButton.Click += new System.EventHandler(this.testConnectionButton_Click);
		// 
		// IdeConnectionEditorForm
		// 
		this.AcceptButton = this.okButton;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(396, 415);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.pager);
		this.Controls.Add(this.tabControl);
		this.Controls.Add(this.testConnectionButton);
		this.HelpButton = true;
		this.MinimumSize = new System.Drawing.Size(396, 415);
		this.Name = "IdeConnectionEditorForm";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.tabControl.ResumeLayout(false);
		this.dataSourceTabPage.ResumeLayout(false);
		this.propertiesTabPage.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	private void UpdateStrings()
	{
		okButton.Text = CommonRes.IdeConnectionEditorForm_btOKText;
		cancelButton.Text = CommonRes.IdeConnectionEditorForm_btCancelText;
		dataSourceTabPage.Title = CommonRes.IdeConnectionEditorForm_tpDataSourceTitle;
		providerLabel.Text = CommonRes.IdeConnectionEditorForm_lbProviderText;
		connectionTabPage.Title = CommonRes.IdeConnectionEditorForm_tpConnectionTitle;
		propertiesTabPage.Title = CommonRes.IdeConnectionEditorForm_tpAllTitle;
		propertyGrid.Text = CommonRes.IdeConnectionEditorForm_propertyGridText;
		testConnectionButton.Text = CommonRes.IdeConnectionEditorForm_btTestConnectionText;
		this.Text = CommonRes.IdeConnectionEditorForm_Text;
	}
	
	#endregion

	#region Events handling

	private void OnEditorChange(object sender, EventArgs e)
	{
		// Re-evaluates whether OK may be pressed each time the editor raises Change.
		okButton.Enabled = editor.IsConnectionStringUsable;
	}
	
	private void providerListBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		#region if

		// Double-clicking the selected provider moves the pager to the Connection page.
		if (providerListBox.SelectedIndex > -1 &&
			e.Button == MouseButtons.Left &&
			e.Clicks == 2 &&
			providerListBox.GetItemRectangle(providerListBox.SelectedIndex).Contains(new System.Drawing.Point(e.X, e.Y)))

		#endregion
			pager.SelectedIndex = 1;
	}

	private void providerListBox_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		#region if

		// Reselecting the provider already shown does nothing.
		if (providerListBox.SelectedIndex < 0 || providerListBox.SelectedIndex == currentIndex)

		#endregion

			return;

		try
		{
			ShowEditor(ServiceManager.Providers[providerListBox.Items[providerListBox.SelectedIndex]]);
			// ShowEditor rethrows only when fewer than two providers are listed, so after a failed
			// load currentIndex can still move here while editor is null.
			currentIndex = providerListBox.SelectedIndex;
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowError(null, ex);
		}
	}

	private void HelpButton_Click(object sender, EventArgs e)
	{
		ShowHelp();
	}
	private void OnOKButtonClick(object sender, EventArgs e)
	{
		try
		{
			// Clearing ActiveControl makes the focused control lose focus, so its Leave and
			// Validating handlers run before the string is read.
			ActiveControl = null;

			string connectionString = editor.ConnectionString.ToString();
			if (connectionString == "")
				throw new DbToolsException(SR.ConnectionEditorForm_EmptyConnectionString);

			IDatabaseProvider provider = ServiceManager.Providers[providerListBox.Items[currentIndex]];
			// A new connection object is made when there is none or the provider changed;
			// otherwise the connection passed to ModifyConnection is updated in place.
			if (currentConnection == null || provider.Guid != currentConnection.Provider)
				currentConnection = new DataConnection(ServiceManager.Connections,
					(IDataConnectionSupport)provider.CreateObject("DataConnectionSupport"));

			editor.SaveProperties(currentConnection);
			// Setting DialogResult closes the modal dialog. On an exception the dialog stays open.
			DialogResult = DialogResult.OK;
		}
		catch (Exception ex)
		{
			ServiceManager.HandleException(this, ex);
		}
	}

	private void OnPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
	{
		try
		{
			// The grid edits editor.ConnectionString directly, so the editor is told after each
			// change. Errors appear as warnings and the edited value stays.
			editor.OnConnectionStringChanged();

			okButton.Enabled = editor.IsConnectionStringUsable;
		}
		catch(Exception ex)
		{
			ServiceManager.Messages.ShowWarning(null, ex.Message);
		}
	}

	private void testConnectionButton_Click(object sender, EventArgs e)
	{
		Cursor.Current = Cursors.WaitCursor;

		try
		{
			string strconn = editor.ConnectionString.ToString();
				
			if (strconn == "")
				throw new InvalidOperationException(SR.ConnectionEditorForm_EmptyConnectionString);

			// The provider comes from SelectedIndex here, not from currentIndex as in
			// OnOKButtonClick.
			IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[providerListBox.Items[providerListBox.SelectedIndex]].CreateObject("DataConnectionSupport");

			// The test connection is opened and disposed at once, so success means only that Open
			// did not throw.
			using (IDbConnection connection = support.CreateIDbConnection())
			{
				connection.ConnectionString = strconn;
				connection.Open();
			}
			ServiceManager.Messages.ShowMessage(this, SR.SuccessfullyConnected);
		}
		catch(Exception ex)
		{
			ServiceManager.Messages.ShowError(this, ex);
		}
		finally
		{
			Cursor.Current = Cursors.Default;
		}
	}

	private void pager_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
	{
		Pen pen;
		SolidBrush brush;
		if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
		{
			pen = new Pen(SystemColors.Highlight);
			brush = new SolidBrush(SystemColors.ControlLightLight);
		}
		else
		{
			pen = new Pen(pager.BackColor);
			brush = new SolidBrush(SystemColors.ControlLight);
		}
		Rectangle r = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 2,
			e.Bounds.Height - 2);
		e.Graphics.FillRectangle(brush, r);
		e.Graphics.DrawRectangle(pen, r);
		string str = pager.Items[e.Index] as string;
		int imageIndex = e.Index;
		// Without a loaded editor, items 1 and 2 use the greyed images 3 and 4. Example: item 1
		// draws image 3.
		if (!hasImages && imageIndex != 0)
			imageIndex += 2;
		Image img = imageList.Images[imageIndex];
		SizeF size = e.Graphics.MeasureString(str, e.Font);
		int height = img.Height + (int)Math.Ceiling(e.Graphics.MeasureString(str, e.Font).Height);
		int x = r.X + (e.Bounds.Width - img.Width) / 2;
		// The image sits above the text and the pair is centred in the item. Example: ItemHeight
		// 76, image 48 and text 14 high give height 62, so item 1 starts at y = 76 + 7 = 83.
		int y = e.Index * pager.ItemHeight + (e.Bounds.Height - height) / 2;
		e.Graphics.DrawImageUnscaled(img, x, y);
		brush.Color = SystemColors.ControlText;
		StringFormat strFormat = new StringFormat();
		strFormat.Alignment = StringAlignment.Center;
		strFormat.LineAlignment = StringAlignment.Far;
		e.Graphics.DrawString(str, e.Font, brush, r, strFormat);
	}

	private void pager_KeyDown(object sender, KeyEventArgs e)
	{
		switch (e.KeyCode)
		{
			case Keys.Up:
			case Keys.Down:
			{
				// Up and Down move one item, and an index outside the list is ignored. Other
				// navigation keys are swallowed, so nothing else changes the page.
				int index = (e.KeyCode == Keys.Up ? pager.SelectedIndex - 1 : pager.SelectedIndex + 1);
				if (!(index <= -1 || index >= pager.Items.Count))
					pager.SetSelected(index, true);
				e.Handled = true;
				break;
			}
			case Keys.PageUp:
			case Keys.PageDown:
			case Keys.End:
			case Keys.Home:
			case Keys.Left:
			case Keys.Right:
			{
				e.Handled = true;
				break;
			}
		}
	}

	private void pager_SelectedIndexChanged(object sender, EventArgs e)
	{
		#region if

		// The tab change may still be cancelled by tabControl_SelectionChanging.
		if (tabControl.SelectedIndex != pager.SelectedIndex)

		#endregion

			tabControl.SelectedIndex = pager.SelectedIndex;
	}

	private void tabControl_SelectionChanged(TabControl sender, TabPage oldPage, TabPage newPage)
	{
		// Testing is possible only from the connection and parameters pages.
		testConnectionButton.Enabled = (tabControl.SelectedTab != dataSourceTabPage);

		if (tabControl.SelectedTab.Controls.Count > 0)
			tabControl.SelectedTab.SelectNextControl(tabControl.SelectedTab.Controls[0],
				true, true, true, true);

		#region if

		if (tabControl.SelectedTab == propertiesTabPage)

		#endregion
		{
			// The grid edits the editor's ConnectionString object itself, not a copy made here.
			propertyGrid.SelectedObject = editor.ConnectionString;
			propertyGrid.Refresh();
		}
	}

	private void tabControl_SelectionChanging(TabControl sender, TabPage oldPage,
		TabPage newPage, ref bool Cancel)
	{
		#region if

		// Any page other than the data source page is refused while no editor is loaded, and the
		// selection is forced back.
		if (!(newPage == dataSourceTabPage || editor != null))

		#endregion
		{
			Cancel = true;
			tabControl.SelectedTab = dataSourceTabPage;
		}
	}


	#endregion
}
