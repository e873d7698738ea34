/*
 * Hosts a tool window that shows the code template hierarchy of one database provider in a tree,
 * with a toolbar, a provider combo box and a read-only preview editor below a splitter. The
 * constructor builds the UI, picks a default provider from the active document or connection, and
 * fills the combo. Provider changes rebuild the tree and the editor's syntax parser. Selection
 * changes refresh the browse object, button states and preview. The preview's height is kept as a
 * 16-bit fixed-point fraction of the panel height in previewRatio. It is saved under the
 * "ShowTemplatePreview" option, where 0 means hidden.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

internal class CodeTemplatesControl : JallaRel.DbTools.Controls.ToolWindowControl
{
	private System.ComponentModel.IContainer components;
	private JallaRel.DbTools.Controls.HierarchyControl hierarchyControl;
	private DevExpress.XtraBars.BarDockControl barDockControlTop;
	private DevExpress.XtraBars.BarDockControl barDockControlBottom;
	private DevExpress.XtraBars.BarDockControl barDockControlLeft;
	private DevExpress.XtraBars.BarDockControl barDockControlRight;
	private DevExpress.XtraBars.Bar toolBar;
	private DevExpress.XtraBars.BarButtonItem btRefresh;
	private DevExpress.XtraBars.BarButtonItem btDelete;
	private DevExpress.XtraBars.BarButtonItem btNewFolder;
	private DevExpress.XtraBars.BarButtonItem btPreview;
	private DevExpress.XtraBars.BarManager barManager;
	private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
	private DevExpress.XtraBars.BarEditItem edChooseProvider;
	private CodeTemplateManager templateManager;
	private System.Windows.Forms.Panel pnArea;
	private System.Windows.Forms.Splitter splitter;
	private System.Windows.Forms.Control previewControl;
	private System.Windows.Forms.Label lblPreview;
	private ITextEditor textEditor;
	/// <summary>
	/// True while the constructor runs; OnSelectionChanged and the first-resize logic in OnResize
	/// do nothing until it is cleared.
	/// </summary>
	private bool initializing;
	private bool previewVisible;
	/// <summary>
	/// Preview height as a fraction of pnArea.Height scaled by 65536, e.g. 21845 is about one
	/// third.
	/// </summary>
	private int previewRatio;
	private DevExpress.XtraEditors.Repository.RepositoryItemComboBox providerComboBox;

	internal static new System.Windows.Forms.Control CreateControl()
	{
		return new CodeTemplatesControl();
	}

	private bool firstResize = true;
	private bool canUpdatePreview = true;

	public CodeTemplatesControl()
	{
		int num = JallaRel.DbTools.Utils.Tracer.Enter("CodeTemplatesControl");

		// Set before InitializeComponent so events raised while wiring the tree and combo are
		// ignored.
		initializing = true;

		templateManager = (CodeTemplateManager)JallaRel.DbTools.ServiceManager.GetService(typeof(ICodeTemplateManager));

		InitializeComponent();
		AddStringResources();
		HelpKeyword = JallaRel.DbTools.Utils.CommonHelpKeywords.CodeTemplates;

		VisualStyle visualStyle = JallaRel.DbTools.ServiceManager.Windows.Style;
		barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(visualStyle);
		barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
		barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;

		hierarchyControl.SetupUI();
		JallaRel.DbTools.Utils.MiscUtils.SetToolWindowControlLayout(this, pnArea);

		// The editor must exist before UpdateProvider, which assigns its Parser.
		textEditor = (ITextEditor)JallaRel.DbTools.ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
		textEditor.ReadOnly = true;
		textEditor.SetProperty(TextEditorProperty.MarginWidth, 0);
		textEditor.SetProperty(TextEditorProperty.LineNumbers, 0);
		((Control)textEditor).Dock = DockStyle.Fill;
		((Control)textEditor).Parent = previewControl;

		UpdateProvider();

		providerComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
		((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)providerComboBox).TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
		// Index 3 puts the provider combo after Refresh, Delete and New Folder and before Preview,
		// both among the manager's items and the toolbar links below.
		barManager.Items.Insert(3, edChooseProvider);
		barManager.RepositoryItems.Add(providerComboBox);

		toolBar.LinksPersistInfo.Insert(3, new DevExpress.XtraBars.LinkPersistInfo(edChooseProvider));

		edChooseProvider.Edit = providerComboBox;
		// The handler is attached before EditValue is assigned, so the initial value is able to
		// run OnProviderChanged and load the tree.
		edChooseProvider.EditValueChanged += new EventHandler(OnProviderChanged);
		edChooseProvider.EditValue = DefaultProviderNode();
		if ((object)edChooseProvider.EditValue == null)
			hierarchyControl.AddHierarchy((IHierarchy)edChooseProvider.EditValue);
		JallaRel.DbTools.ServiceManager.Documents.DocumentActivated += new JallaRel.DbTools.DocumentEventHandler(OnDocumentActivated);

		// Only providers that have a template hierarchy in the manager are offered in the combo.
		foreach (JallaRel.DbTools.IDatabaseProvider current in JallaRel.DbTools.ServiceManager.Providers)
		{
			IHierarchy hierarchy;
			if ((hierarchy = templateManager[current.Guid]) != null)
			{
				providerComboBox.Items.Add(hierarchy);
			}
		}

		barManager.Images = JallaRel.DbTools.ServiceManager.ImageRepository.Images;
		((DevExpress.XtraBars.BarItem)btRefresh).ImageIndex = JallaRel.DbTools.ServiceManager.ImageRepository.GetImageIndex(207);
		((DevExpress.XtraBars.BarItem)btDelete).ImageIndex = JallaRel.DbTools.ServiceManager.ImageRepository.GetImageIndex(209);
		((DevExpress.XtraBars.BarItem)btNewFolder).ImageIndex = JallaRel.DbTools.ServiceManager.ImageRepository.GetImageIndex(128);
		((DevExpress.XtraBars.BarItem)btPreview).ImageIndex = JallaRel.DbTools.ServiceManager.ImageRepository.GetImageIndex(426);

		// Refresh and New Folder are enabled only when the Exists flag of the provider node's f()
		// result is true; Delete needs a selected node.
		if ((object)CurrentProviderNode() != null)
		{
			if (CurrentProviderNode().f().Exists)
			{
				((DevExpress.XtraBars.BarItem)btNewFolder).Enabled = true;
				((DevExpress.XtraBars.BarItem)btRefresh).Enabled = true;
			}

			if (hierarchyControl.SelectedNodes.Length > 0)
			{
				((DevExpress.XtraBars.BarItem)btDelete).Enabled = true;
			}
		}

		initializing = false;

		JallaRel.DbTools.Utils.Tracer.Leave(num);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// The service manager's event holds a reference to this control, so it is detached
			// here; removal with a new delegate works because delegates compare by target and
			// method.
			JallaRel.DbTools.ServiceManager.Documents.DocumentActivated -= new JallaRel.DbTools.DocumentEventHandler(OnDocumentActivated);
			// barManager is created without the components container, so components.Dispose does
			// not release it and it is disposed separately.
			if (barManager != null)
			{
				((System.ComponentModel.Component)barManager).Dispose();
				barManager = null;
			}
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Returns null when no provider is selected, or when the manager's hierarchy for that provider
	/// is not a ProviderNode.
	/// </summary>
	public ProviderNode CurrentProviderNode()
	{
		JallaRel.DbTools.IDatabaseProvider provider = SelectedProvider();
		if ((object)provider == null)
		{
			return null;
		}
		return templateManager[provider.Guid] as ProviderNode;
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		// Runs once, on the first resize after construction once Window is set, so the panel has
		// its real height before the split position is computed.
		if (firstResize && !initializing && (object)Window != null)
		{
			firstResize = false;

			previewRatio = (int)JallaRel.DbTools.ServiceManager.Options.GetValue("ShowTemplatePreview");

			if (previewRatio < 0)
			{
				// A negative stored value means no saved layout; 65535 / 3 gives 21845, a preview
				// of about a third of the panel.
				previewRatio = (int)65535.0 / 3;
			}

			// The flag is set to the opposite of the wanted state because ToggleShowHidePreview
			// flips it: a stored 0 leaves it true so the toggle hides; any positive ratio leaves
			// it false so the toggle shows.
			previewVisible = (previewRatio == 0);

			this.ToggleShowHidePreview();
		}
	}

	public override string ShortcutContext
	{
		get
		{
			return "CodeTemplates";
		}
	}

	public JallaRel.DbTools.IDatabaseProvider SelectedProvider()
	{
		if (edChooseProvider.EditValue is ProviderNode)
		{
			return ((ProviderNode)edChooseProvider.EditValue).g();
		}
		return null;
	}

	/// <summary>
	/// Chooses the provider in priority order: the active document's if it is connectable, else the
	/// current connection's, else the first registered provider; with none it returns null.
	/// </summary>
	public ProviderNode DefaultProviderNode()
	{
		Guid guid = Guid.Empty;
		JallaRel.DbTools.IDocument activeDocument = JallaRel.DbTools.ServiceManager.Documents.ActiveDocument;
		if ((object)activeDocument != null && activeDocument is JallaRel.DbTools.IConnectable)
		{
			guid = ((JallaRel.DbTools.IConnectable)activeDocument).Provider;
		}
		else if ((object)JallaRel.DbTools.ServiceManager.Connections.CurrentConnection != null)
		{
			guid = JallaRel.DbTools.ServiceManager.Connections.CurrentConnection.Provider;
		}
		else if (((ICollection)JallaRel.DbTools.ServiceManager.Providers).Count > 0)
		{
			guid = JallaRel.DbTools.ServiceManager.Providers[0].Guid;
		}
		if (guid == Guid.Empty)
		{
			return null;
		}
		return this.templateManager[guid] as ProviderNode;
	}

	internal void AddPreviewMenuItem(IList A_0)
	{
		JallaRel.DbTools.ContextMenuItem contextMenuItem = new JallaRel.DbTools.ContextMenuItem(ResourceStrings.cd(), 426, false, new EventHandler(this.OnPreviewMenuClick));

		((System.Windows.Forms.MenuItem)contextMenuItem).Checked = previewVisible;
		// Inserts before the last existing item; Max keeps the index at 0 when the list is empty.
		A_0.Insert(System.Math.Max(0, A_0.Count - 1), contextMenuItem);
	}

	private void ShowPreview()
	{
		previewVisible = true;
		splitter.Visible = true;
		previewControl.Dock = DockStyle.Bottom;
		// Converts the fraction back to pixels, e.g. height 400 and ratio 21845 give 400 * 21845
		// >> 16 = 133.
		splitter.SplitPosition = pnArea.Height * previewRatio >> 16;
		UpdatePreview();
		((DevExpress.XtraBars.BarBaseButtonItem)btPreview).Down = true;
		// Puts the message label behind the text editor in the preview, so the label shows only
		// while the editor is hidden.
		this.lblPreview.SendToBack();
	}

	private void HidePreview()
	{
		previewVisible = false;

		// Stores the current split as a fraction before the splitter is reset, e.g. 133 px of 400
		// gives (133 << 16) / 400 = 21790, so a later ShowPreview restores the same size.
		previewRatio = (int)((long)splitter.SplitPosition << 16) / pnArea.Height;

		previewControl.Dock = DockStyle.None;
		splitter.Visible = false;
		splitter.SplitPosition = 0;
		((DevExpress.XtraBars.BarBaseButtonItem)btPreview).Down = false;

		// Saves 0 so the next first resize starts with the preview hidden, while previewRatio
		// keeps the size for this session.
		JallaRel.DbTools.ServiceManager.Options.SetValue("ShowTemplatePreview", 0);
	}

	private void ToggleShowHidePreview()
	{
		if (previewVisible)
		{
			HidePreview();
		}
		else
		{
			ShowPreview();
		}
	}

	private void UpdateProvider()
	{
		if ((object)SelectedProvider() != null)
		{
			try
			{
				// The parser comes from the selected provider; if creating it throws, the error is
				// traced and the editor runs without a parser.
				textEditor.Parser = (JallaRel.DbTools.ICodeSyntaxParser)SelectedProvider().CreateObject("SyntaxParser");
			}
			catch (Exception ex)
			{
				JallaRel.DbTools.Utils.Tracer.WriteException(ex);
				textEditor.Parser = null;
			}

			// Subscribes on each call so edits to the selected template refresh the preview
			// through OnNodeChanged.
			CurrentProviderNode().NodeChanged += new JallaRel.DbTools.NodeEventHandler(OnNodeChanged);
		}
	}

	private void UpdatePreview()
	{
		if (!previewVisible)
		{
			return;
		}

		// Guards against nested calls while the editor is being filled; the finally block resets
		// it even if filling throws.
		if (!canUpdatePreview)
		{
			return;
		}

		canUpdatePreview = false;
		try
		{
			textEditor.Text = string.Empty;
			JallaRel.DbTools.CodeTemplates.CodeTemplateNode codeTemplateNode = hierarchyControl.GetSelectedNode() as JallaRel.DbTools.CodeTemplates.CodeTemplateNode;
			if (codeTemplateNode != null && codeTemplateNode.Template != null)
			{
				if (codeTemplateNode.f())
				{
					((System.Windows.Forms.Control)textEditor).Visible = true;
					// The editor is read-only for the user, so read-only mode is lifted just long
					// enough to insert the snippet, and the caret is moved back to the top.
					textEditor.ReadOnly = false;
					textEditor.InsertCodeSnippet(codeTemplateNode.Template);
					textEditor.ReadOnly = true;
					textEditor.CaretPosition = Point.Empty;
				}
				else
				{
					// When f() is false the template title is shown in the invalid-template
					// message and the editor is hidden to reveal the label.
					this.lblPreview.Text = string.Format(JallaRel.DbTools.ErrorsRes.InvalidTemplate, codeTemplateNode.Template.Title);
					((System.Windows.Forms.Control)textEditor).Visible = false;
				}
			}
			else
			{
				this.lblPreview.Text = UiStrings.CodeTemplateManagerLblPreviewText();
				((System.Windows.Forms.Control)textEditor).Visible = false;
			}
		}
		finally
		{
			canUpdatePreview = true;
		}
	}

	/// <summary>
	/// Without a provider node every action button is disabled and the method returns before
	/// touching Delete or the Preview button state.
	/// </summary>
	private void UpdateButtons()
	{
		if ((object)CurrentProviderNode() != null)
		{
			bool folderExists = CurrentProviderNode().f().Exists;
			((DevExpress.XtraBars.BarItem)btRefresh).Enabled = folderExists;
			((DevExpress.XtraBars.BarItem)btNewFolder).Enabled = folderExists;
		}
		else
		{
			((DevExpress.XtraBars.BarItem)btRefresh).Enabled = false;
			((DevExpress.XtraBars.BarItem)btDelete).Enabled = false;
			((DevExpress.XtraBars.BarItem)btNewFolder).Enabled = false;
			return;
		}

		if (hierarchyControl.SelectedNodes.Length > 0)
		{
			((DevExpress.XtraBars.BarItem)btDelete).Enabled = true;
		}
		else
		{
			((DevExpress.XtraBars.BarItem)btDelete).Enabled = false;
		}
		((DevExpress.XtraBars.BarBaseButtonItem)btPreview).Down = previewVisible;
	}

	/// <summary>
	/// Builds the controls: pnArea holds the tree filling the space plus the splitter and preview
	/// docked at the bottom; the toolbar is hosted by barManager on this control. BeginInit/EndInit
	/// and SuspendLayout/ResumeLayout batch the setup. Splitter MinSize and MinExtra keep both the
	/// preview and the tree at least 30 px high.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		hierarchyControl = new JallaRel.DbTools.Controls.HierarchyControl();
		barManager = new DevExpress.XtraBars.BarManager();
		toolBar = new DevExpress.XtraBars.Bar();
		btRefresh = new DevExpress.XtraBars.BarButtonItem();
		btDelete = new DevExpress.XtraBars.BarButtonItem();
		btNewFolder = new DevExpress.XtraBars.BarButtonItem();
		btPreview = new DevExpress.XtraBars.BarButtonItem();
		edChooseProvider = new DevExpress.XtraBars.BarEditItem();
		barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(components);
		barDockControlTop = new DevExpress.XtraBars.BarDockControl();
		barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
		barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
		barDockControlRight = new DevExpress.XtraBars.BarDockControl();
		splitter = new System.Windows.Forms.Splitter();
		pnArea = new System.Windows.Forms.Panel();
		previewControl = new System.Windows.Forms.Control();
		lblPreview = new System.Windows.Forms.Label();
		((System.ComponentModel.ISupportInitialize)barManager).BeginInit();
		((System.ComponentModel.ISupportInitialize)barAndDockingController).BeginInit();
		pnArea.SuspendLayout();
		base.SuspendLayout();
		pnArea.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		pnArea.Controls.Add(hierarchyControl);
		pnArea.Controls.Add(splitter);
		pnArea.Controls.Add(previewControl);
		pnArea.Location = new Point(1, 26);
		pnArea.Name = "pnArea";
		pnArea.Size = new Size(260, 400);
		pnArea.TabIndex = 1;
		pnArea.SizeChanged += new EventHandler(OnAreaSizeChanged);
		hierarchyControl.AllowDefaultAction = false;
		((Control)hierarchyControl).AllowDrop = true;
		((Control)hierarchyControl).Dock = DockStyle.Fill;
		hierarchyControl.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
		hierarchyControl.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Single;
		hierarchyControl.LabelEdit = true;
		((Control)hierarchyControl).Location = new Point(0, 0);
		((Control)hierarchyControl).Name = "hierarchyControl";
		((Control)hierarchyControl).Size = new Size(260, 196);
		((Control)hierarchyControl).TabIndex = 0;
		hierarchyControl.SelectionChanged += new EventHandler(OnSelectionChanged);
		previewControl.Name = "previewControl";
		previewControl.Dock = DockStyle.Bottom;
		previewControl.Location = new Point(0, 204);
		previewControl.Size = new Size(260, 196);
		previewControl.TabIndex = 2;
		previewControl.TabStop = true;
		previewControl.BackColor = SystemColors.Control;
		previewControl.Controls.Add(lblPreview);
		lblPreview.Name = "lblPreview";
		lblPreview.Location = new Point(20, 20);
		lblPreview.Size = new Size(220, 160);
		lblPreview.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		lblPreview.AutoSize = false;
		lblPreview.TextAlign = ContentAlignment.TopCenter;
		barManager.AllowQuickCustomization = false;
		barManager.AllowCustomization = false;
		barManager.AllowShowToolbarsPopup = false;
		barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[]
		{
			toolBar
		});
		barManager.Controller = barAndDockingController;
		barManager.DockControls.Add(barDockControlTop);
		barManager.DockControls.Add(barDockControlBottom);
		barManager.DockControls.Add(barDockControlLeft);
		barManager.DockControls.Add(barDockControlRight);
		barManager.Form = this;
		barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[]
		{
			btRefresh,
			btDelete,
			btNewFolder,
			btPreview
		});
		barManager.MaxItemId = 2;
		barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
		toolBar.BarName = "toolBar";
		toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
		toolBar.DockCol = 0;
		toolBar.DockRow = 0;
		toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
		toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[]
		{
			new DevExpress.XtraBars.LinkPersistInfo(btRefresh),
			new DevExpress.XtraBars.LinkPersistInfo(btDelete),
			new DevExpress.XtraBars.LinkPersistInfo(btNewFolder),
			new DevExpress.XtraBars.LinkPersistInfo(btPreview)
		});
		toolBar.OptionsBar.AllowQuickCustomization = false;
		toolBar.OptionsBar.DisableClose = true;
		toolBar.OptionsBar.DisableCustomization = true;
		toolBar.OptionsBar.DrawDragBorder = false;
		toolBar.OptionsBar.UseWholeRow = true;
		((DevExpress.XtraBars.BarItem)btRefresh).Enabled = false;
		((DevExpress.XtraBars.BarItem)btRefresh).Id = 1;
		((DevExpress.XtraBars.BarItem)btRefresh).Name = "btRefresh";
		((DevExpress.XtraBars.BarItem)btRefresh).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnRefreshClick);
		((DevExpress.XtraBars.BarItem)btDelete).Enabled = false;
		((DevExpress.XtraBars.BarItem)btDelete).Id = 2;
		((DevExpress.XtraBars.BarItem)btDelete).Name = "btDelete";
		((DevExpress.XtraBars.BarItem)btDelete).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnDeleteClick);
		((DevExpress.XtraBars.BarItem)btNewFolder).Enabled = false;
		((DevExpress.XtraBars.BarItem)btNewFolder).Id = 3;
		((DevExpress.XtraBars.BarItem)btNewFolder).Name = "btNewFolder";
		((DevExpress.XtraBars.BarItem)btNewFolder).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnNewFolderClick);
		((DevExpress.XtraBars.BarItem)btPreview).Enabled = true;
		((DevExpress.XtraBars.BarItem)btPreview).Id = 4;
		((DevExpress.XtraBars.BarItem)btPreview).Name = "btPreview";
		((DevExpress.XtraBars.BarBaseButtonItem)btPreview).ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
		((DevExpress.XtraBars.BarItem)btPreview).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnPreviewClick);
		((DevExpress.XtraBars.BarItem)edChooseProvider).Width = 100;
		((DevExpress.XtraBars.BarItem)edChooseProvider).Name = "edChooseProvider";
		((DevExpress.XtraBars.BarItem)edChooseProvider).PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Standard;
		barAndDockingController.PaintStyleName = "Office2003";
		barAndDockingController.PropertiesBar.AllowLinkLighting = false;
		barAndDockingController.PropertiesBar.ScaleIcons = false;
		splitter.Location = new Point(0, 204);
		splitter.Dock = DockStyle.Bottom;
		splitter.Name = "splitter";
		splitter.Size = new Size(260, 4);
		splitter.MinSize = 30;
		splitter.MinExtra = 30;
		splitter.Paint += new PaintEventHandler(OnSplitterPaint);
		splitter.DoubleClick += new EventHandler(OnSplitterDoubleClick);
		splitter.SplitterMoved += new SplitterEventHandler(OnSplitterMoved);
		BackColor = SystemColors.ControlDark;
		base.Controls.AddRange(new Control[]
		{
			pnArea,
			barDockControlLeft,
			barDockControlRight,
			barDockControlBottom,
			barDockControlTop
		});
		base.Name = "CodeTemplatesControl";
		((System.ComponentModel.ISupportInitialize)barManager).EndInit();
		((System.ComponentModel.ISupportInitialize)barAndDockingController).EndInit();
		base.Size = new Size(262, 427);
		pnArea.ResumeLayout(false);
		base.ResumeLayout(false);
	}

	private void AddStringResources()
	{
		lblPreview.Text = UiStrings.CodeTemplateManagerLblPreviewText();
		((DevExpress.XtraBars.BarItem)btPreview).Hint = UiStrings.CodeTemplateManagerBtPreviewHint();
		((DevExpress.XtraBars.BarItem)edChooseProvider).Hint = UiStrings.CodeTemplateManagerEdChooseProviderHint();
		((DevExpress.XtraBars.BarItem)btRefresh).Hint = UiStrings.CodeTemplateManagerBtRefreshHint();
		((DevExpress.XtraBars.BarItem)btDelete).Hint = UiStrings.CodeTemplateManagerBtDeleteHint();
		((DevExpress.XtraBars.BarItem)btNewFolder).Hint = UiStrings.CodeTemplateManagerBtNewFolderHint();
	}

	private void OnSplitterPaint(object A_0, PaintEventArgs A_1)
	{
		// Paints the splitter bar flat in the control color with a one-pixel dark border; the pen
		// is disposed after drawing.
		A_1.Graphics.FillRectangle(SystemBrushes.Control, 0, 0, splitter.Width - 1, splitter.Height - 1);
		using (Pen pen = new Pen(SystemColors.ControlDark, 1f))
		{
			A_1.Graphics.DrawRectangle(pen, 0, 0, splitter.Width - 1, splitter.Height - 1);
		}
	}

	private void OnSplitterDoubleClick(object A_0, EventArgs A_1)
	{
		this.ToggleShowHidePreview();
	}

	private void OnSplitterMoved(object sender, SplitterEventArgs e)
	{
		// Skips a zero-height panel, then saves the new split as a fraction so later resizes and
		// restarts keep the same proportion.
		if (pnArea.Height > 0)
		{
			previewRatio = (int)((long)splitter.SplitPosition << 16) / pnArea.Height;
			JallaRel.DbTools.ServiceManager.Options.SetValue("ShowTemplatePreview", previewRatio);
		}
	}

	private void OnAreaSizeChanged(object A_0, EventArgs A_1)
	{
		if (base.IsHandleCreated)
		{
			// BeginInvoke defers the update until the current layout pass has finished; it needs a
			// window handle, hence the check.
			base.BeginInvoke(new EventHandler(UpdateSplitPosition), new object[]
			{
				A_0,
				A_1
			});
		}
	}

	private void UpdateSplitPosition(object A_0, EventArgs A_1)
	{
		if (previewVisible)
		{
			splitter.SplitPosition = pnArea.Height * previewRatio >> 16;
		}
	}

	private void OnRefreshClick(object A_0, DevExpress.XtraBars.ItemClickEventArgs A_1)
	{
		JallaRel.DbTools.IHierarchy hierarchy = CurrentProviderNode();
		if ((object)hierarchy != null)
		{
			// With no provider node the refresh cannot run, so the buttons are re-synced instead,
			// which disables them.
			hierarchy.StartRefresh(null);
		}
		else
		{
			this.UpdateButtons();
		}
	}

	private void OnDeleteClick(object A_0, DevExpress.XtraBars.ItemClickEventArgs A_1)
	{
		JallaRel.DbTools.INode node = null;

		if (hierarchyControl.SelectedNodes.Length > 0)
		{
			// The tree uses single selection, so only the first selected node is deleted.
			node = hierarchyControl.SelectedNodes[0];
		}
		if ((object)node != null)
		{
			hierarchyControl.DeleteNode(node);
			this.UpdateButtons();
		}
	}

	private void OnNewFolderClick(object A_0, DevExpress.XtraBars.ItemClickEventArgs A_1)
	{
		if ((object)CurrentProviderNode() == null)
		{
			this.UpdateButtons();
			return;
		}

		JallaRel.DbTools.INode node = null;

		if (hierarchyControl.SelectedNodes.Length > 0)
		{
			node = hierarchyControl.SelectedNodes[0];
		}

		// A selected template is replaced by its parent folder; with nothing selected the
		// provider's f() result is used. Any other selected node is used as it is and must be a
		// FolderNode for the cast below to succeed.
		if ((object)node != null)
		{
			if ((object)node is JallaRel.DbTools.CodeTemplates.CodeTemplateNode)
			{
				node = node.ParentNode;
			}
		}
		else
		{
			node = CurrentProviderNode().f();
		}
		((FolderNode)node).e();
	}

	private void OnPreviewClick(object A_0, DevExpress.XtraBars.ItemClickEventArgs A_1)
	{
		this.ToggleShowHidePreview();
	}

	private void OnPreviewMenuClick(object A_0, System.EventArgs A_1)
	{
		this.ToggleShowHidePreview();
	}

	private void OnSelectionChanged(object A_0, System.EventArgs A_1)
	{
		if (initializing)
		{
			return;
		}

		JallaRel.DbTools.INode node = null;

		if (hierarchyControl.SelectedNodes.Length > 0)
		{
			node = hierarchyControl.SelectedNodes[0];
		}

		((IWindow)Window).SelectedObject = ((node == null) ? null : node.GetBrowseObject());

		UpdateButtons();
		UpdatePreview();
	}

	private void OnNodeChanged(object A_0, JallaRel.DbTools.NodeEventArgs A_1)
	{
		// Edits to nodes other than the selected one do not affect the preview and are ignored.
		if (A_1.Node == hierarchyControl.GetSelectedNode())
		{
			UpdatePreview();
		}
	}

	private void OnProviderChanged(object A_0, System.EventArgs A_1)
	{
		JallaRel.DbTools.IHierarchy hierarchy = CurrentProviderNode();
		if ((object)hierarchy != null)
		{
			hierarchy.NodeChanged -= new JallaRel.DbTools.NodeEventHandler(OnNodeChanged);
		}
		hierarchyControl.ClearHierarchies();
		hierarchyControl.AddHierarchy((JallaRel.DbTools.IHierarchy)edChooseProvider.EditValue);
		UpdateButtons();
		UpdateProvider();
	}

	private void OnDocumentActivated(object A_0, JallaRel.DbTools.DocumentEventArgs A_1)
	{
		if ((object)A_1.Document is JallaRel.DbTools.IConnectable)
		{
			// Activating a connectable document switches the combo to that document's provider
			// hierarchy, which goes on to OnProviderChanged through EditValueChanged.
			edChooseProvider.EditValue = templateManager[((JallaRel.DbTools.IConnectable)A_1.Document).Provider];
		}
	}
}
