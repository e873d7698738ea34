/*
 * Shows the code templates of one database provider as a tree in a docked tool window, with a
 * toolbar to refresh the tree, delete a node, add a folder and toggle a read-only preview editor
 * under a splitter. The constructor resolves the template manager, fills a provider combo and
 * picks a starting hierarchy from the active document, the current connection or the first
 * provider. Changing the combo value rebuilds the tree and sets the preview's syntax parser.
 * Selecting a node updates the property browser, the buttons and the preview. The preview height
 * is kept as a fraction of the panel height scaled by 65536 and stored in the
 * "ShowTemplatePreview" option.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using System.Windows.Forms;
using WinCursors = System.Windows.Forms.Cursors;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System.ComponentModel;
using DevExpress.Utils;
using Borland.Studio.ToolsAPI;
using DevExpress.LookAndFeel;

namespace JallaRel.DbTools.CodeTemplates 
{	
	internal class CodeTemplatesControl : JallaRel.DbTools.Controls.ToolWindowControl
	{				
		#region Construction
		public CodeTemplatesControl() : base()
		{		
			int trace = Tracer.Enter("CodeTemplatesControl");

			// Holds off hierarchyControl_SelectionChanged and the first preview switch in OnResize
			// until construction has finished; it is cleared at the end of the constructor.
			m_updating = true;

			m_codeTemplateManager = (CodeTemplateManager)ServiceManager.GetService(typeof(ICodeTemplateManager));
							
			InitializeComponent();
			SetupComponentResources();
           		
			HelpKeyword = CommonHelpKeywords.CodeTemplates;
			
			VisualStyle style = ServiceManager.Windows.Style;
			barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(style);
			barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
			barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;
           				
			hierarchyControl.SetupUI();
			
			MiscUtils.SetToolWindowControlLayout(this, pnArea);

			// The preview is a shared SQL editor hosted inside previewControl, where it sits over
			// lblPreview; UpdatePreview shows one or the other.
			m_previewControl = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
			m_previewControl.ReadOnly = true;
			m_previewControl.SetProperty(TextEditorProperty.LeftGutterVisible, 0);
			m_previewControl.SetProperty(TextEditorProperty.RightGutterVisible, 0);
			((Control)m_previewControl).Dock = DockStyle.Fill;
			((Control)m_previewControl).Parent = previewControl;
                       		                        		                                 										
			UpdateEditorHighlighter(); 
			
            providersCombo = new RepositoryItemComboBox();
            ((RepositoryItemButtonEdit)providersCombo).TextEditStyle = TextEditStyles.HideTextEditor;
			// Index 3 puts the provider combo after the new-folder button and before the preview
			// button, both in the item list and in the toolbar links.
			barManager.Items.Insert(3, edChooseProvider);
			barManager.RepositoryItems.Add(providersCombo);
			toolBar.LinksPersistInfo.Insert(3, new LinkPersistInfo(edChooseProvider));

			edChooseProvider.Edit = providersCombo;
			edChooseProvider.EditValueChanged += new EventHandler(provider_EditValueChanged);
			// Setting EditValue raises provider_EditValueChanged, which clears and repopulates the
			// tree; the explicit clear and AddHierarchy afterwards cover the case where no change is raised.
			edChooseProvider.EditValue = DefaultHierarchy;
			hierarchyControl.ClearHierarchies();
			hierarchyControl.AddHierarchy(edChooseProvider.EditValue as IHierarchy);

			ServiceManager.Documents.DocumentActivated += 
				new DocumentEventHandler(Documents_DocumentActivated);
			
			// Only providers for which the manager returns a hierarchy appear in the combo.
			foreach(IDatabaseProvider provider in ServiceManager.Providers)
			{
				IHierarchy hierarchy = m_codeTemplateManager[provider.Guid];
				if (hierarchy != null) 
                       providersCombo.Items.Add(hierarchy);
			}
			
			barManager.Images = ServiceManager.ImageRepository.Images;
			btRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(207);						
			btDelete.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(209);
			btNewFolder.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(128);
			btPreview.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(426);

			// The designer leaves refresh, delete and new-folder disabled; this enables them from
			// the starting hierarchy, like UpdateButtonsState does later.
			if(CurrentHierarchy != null)
			{
				if (CurrentHierarchy.RootTemplateCollection.Exists)
				{
					btNewFolder.Enabled = true;
					btRefresh.Enabled = true;
				}
				if(hierarchyControl.SelectedNodes.Length > 0)
				{						
					btDelete.Enabled = true;
				}		
			}
			m_updating = false;

			Tracer.Leave(trace);				
		}

		protected override void Dispose(bool disposing) 
		{			
			if (disposing)
			{
				// The documents service outlives this control, so the handler has to be removed
				// here or the service would keep calling into a disposed window; a new delegate
				// for the same method and target compares equal, so the removal matches.
				ServiceManager.Documents.DocumentActivated -=
					new DocumentEventHandler(Documents_DocumentActivated);

				if (barManager != null)
				{
					barManager.Dispose();
					barManager = null;
				}

				if (components != null)
				{
					components.Dispose();
				}				
			}
			base.Dispose(disposing);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			// The saved preview state is applied on the first resize that comes after construction
			// and after Window is set, and only once.
			if (m_needToSwitchPreview && !m_updating && Window != null) 
			{			
				m_needToSwitchPreview = false;

				// A stored value of 0 means the preview was hidden, and a negative value means no
				// value has been stored yet. m_isPreviewVisible is set to the opposite of the
				// wanted state because SwitchPreview flips it: a stored 0 sets it true, so
				// SwitchPreview calls HidePreview. Any other value sets it false, so ShowPreview
				// opens the pane at that fraction.
				m_previewSplitPosn = ((int)ServiceManager.Options.GetValue("ShowTemplatePreview"));
				if (m_previewSplitPosn < 0)
					m_previewSplitPosn = PREVIEW_SPLIT_POSN_DEFAULT;
				m_isPreviewVisible = (m_previewSplitPosn == 0);		
				SwitchPreview();
			}
		}
		#endregion

		#region Public
		
		public override string ShortcutContext
		{
			get
			{
				return "CodeTemplates";
			}
		}

	     
	    /// <summary>
	    /// Null when the combo holds no CodeTemplateHierarchy, for example when no default could be
	    /// found.
	    /// </summary>
	    public IDatabaseProvider CurrentProvider
	    {
	        get
	        {
	            if (edChooseProvider.EditValue is CodeTemplateHierarchy)
	            {	                                                
					return (edChooseProvider.EditValue as CodeTemplateHierarchy).Provider;	            	
	            }
	            else 
	              return null;
	        }	    	    
	    }
			    		

        public CodeTemplateHierarchy CurrentHierarchy
        {
            get
            {
				IDatabaseProvider provider = CurrentProvider;
				if (provider == null) return null;

                // Looks the hierarchy up again in the manager by the provider's Guid rather than
                // returning the combo value itself.
                return m_codeTemplateManager[provider.Guid] as CodeTemplateHierarchy;
            }
        }
    					        
  	    /// <summary>
  	    /// Checks sources in order: an active document that is IConnectable, then the current
  	    /// connection, then the first registered provider. When none of them gives a provider, or
  	    /// the manager has no hierarchy for it, the result is null.
  	    /// </summary>
  	    public CodeTemplateHierarchy DefaultHierarchy
  	    {
  	    	get
  	    	{
  				Guid providerType = Guid.Empty;
                        
                IDocument doc = ServiceManager.Documents.ActiveDocument;
                if (doc != null && (doc is IConnectable))
                        providerType = (doc as IConnectable).Provider;
                else if (ServiceManager.Connections.CurrentConnection != null)                                              
					    providerType = ServiceManager.Connections.CurrentConnection.Provider;
				else if (ServiceManager.Providers.Count > 0)
	                    providerType = ServiceManager.Providers[0].Guid;

                if (providerType != Guid.Empty) 
                        return m_codeTemplateManager[providerType] as CodeTemplateHierarchy;
                else             
                	return null;
  	    	}
  	    }
  	    
		internal void AddContextMenuItems(IList ml)
		{
			// Puts the preview toggle just before the last entry. With three items it goes in at
			// index 2; an empty list gets it at index 0. The check mark mirrors the current
			// preview state.
			int sepIndex = Math.Max(0, ml.Count - 1);

			ContextMenuItem cmi = new ContextMenuItem(btPreview.Hint,
				ServiceManager.ImageRepository.GetImage(426), false,
				new EventHandler(btPreview_Click));
			cmi.Checked = m_isPreviewVisible;
			ml.Insert(sepIndex, cmi);			
		}
		#endregion

		#region Private
		internal static System.Windows.Forms.Control ShowControlCallback()
		{
			return new CodeTemplatesControl();
		}
		
		private void ShowPreview()
		{
			m_isPreviewVisible = true;
			splitter.Visible = true;
			previewControl.Dock = DockStyle.Bottom;
			// Turns the stored fraction back into pixels. With the default 21845 and a 400-pixel
			// panel, 400 * 21845 = 8,738,000, and shifted right by 16 that gives a splitter
			// position of 133.
			splitter.SplitPosition = (pnArea.Height * m_previewSplitPosn) >> 16;
			UpdatePreview();
			btPreview.Down = true;
			// Sends the label behind the editor, so the editor covers it whenever UpdatePreview
			// makes it visible.
			lblPreview.SendToBack();
		}
		private void HidePreview()
		{
			m_isPreviewVisible = false;
			// Saves the current split as a fraction before the splitter is collapsed, so
			// ShowPreview can restore it within the session. The option is set to 0, so the next
			// window starts with the preview hidden.
			m_previewSplitPosn = (splitter.SplitPosition << 16) / pnArea.Height;
			previewControl.Dock = DockStyle.None;
			splitter.Visible = false;
			splitter.SplitPosition = 0;
			btPreview.Down = false;
			ServiceManager.Options.SetValue("ShowTemplatePreview", 0);
		}
		private void SwitchPreview()
		{
			if (m_isPreviewVisible) HidePreview();
			else ShowPreview();		
		}

		private void UpdateEditorHighlighter()
		{
			if (CurrentProvider != null)
			{
				try
				{
					// Each provider supplies its own parser. If creating it fails, the exception
					// is traced and the preview shows plain text with no highlighting.
					m_previewControl.Parser = (ICodeSyntaxParser)CurrentProvider.CreateObject("SyntaxParser");		
				}
				catch(Exception ex)
				{
					Tracer.WriteException(ex);
					m_previewControl.Parser = null;
				}							
				
				// Subscribes to the current hierarchy so edits to the selected template refresh
				// the preview through Hierarchy_NodeChanged.
				CurrentHierarchy.NodeChanged += new NodeEventHandler(Hierarchy_NodeChanged);
			}
		}

		private void UpdatePreview()
		{
			if (!m_isPreviewVisible) return;
			// Guards against a nested call while the editor is being filled; the flag is restored
			// in the finally block even if the insert throws.
			if (!m_isPreviewUpdatePosible) return;

			m_isPreviewUpdatePosible = false;

			try
			{
				m_previewControl.Text = string.Empty;

				CodeTemplateNode node = hierarchyControl.GetSelectedNode() as CodeTemplateNode;
				if (node != null && node.Template != null)
				{                        
					if(node.IsTemplateValid())
					{
						((Control)m_previewControl).Visible = true;
						// The editor is briefly made writable because InsertCodeSnippet cannot
						// insert into a read-only editor. The caret then goes back to the start.
						m_previewControl.ReadOnly = false;						
						m_previewControl.InsertCodeSnippet(node.Template);
						m_previewControl.ReadOnly = true;
						m_previewControl.CaretPosition = Point.Empty;		
					}
					else
					{
						// An invalid template hides the editor and shows an error message with the
						// template's title in the label instead.
						lblPreview.Text = String.Format(ErrorsRes.InvalidTemplate, node.Template.Title);
						((Control)m_previewControl).Visible = false;
					}
				}			
				else
				{
					lblPreview.Text = global::UiStrings.CodeTemplateManagerLblPreviewText;
					((Control)m_previewControl).Visible = false;
				}
			}
			finally
			{
				m_isPreviewUpdatePosible = true;
			}
		}

        #region Event handling

        /// <summary>
        /// Recomputes the enabled state of the buttons from the current hierarchy and the tree
        /// selection, and syncs the preview toggle with m_isPreviewVisible.
        /// </summary>
        private void UpdateButtonsState()
		{						
	   	 	if(CurrentHierarchy != null)
            {
                // A provider without a snippet folder turns them off again.
                btRefresh.Enabled = CurrentHierarchy.RootTemplateCollection.Exists;
                btNewFolder.Enabled = CurrentHierarchy.RootTemplateCollection.Exists;
            } 
            else 
            {
                // Without a hierarchy, every tree action is disabled. The early return leaves the
                // preview toggle as it is.
                btRefresh.Enabled = false;
                btDelete.Enabled = false;
                btNewFolder.Enabled = false;   	    	
                return;
            }
            if (hierarchyControl.SelectedNodes.Length > 0)
            {                                                            
                btDelete.Enabled = true;
            }
            else
            {                
                 btDelete.Enabled = false;
            }              
            btPreview.Down = m_isPreviewVisible;
		}
		
		private void SetupComponentResources()
		{
			lblPreview.Text = global::UiStrings.CodeTemplateManagerLblPreviewText;			                        			
			btPreview.Hint = global::UiStrings.CodeTemplateManagerBtPreviewHint;
			edChooseProvider.Hint = global::UiStrings.CodeTemplateManagerEdChooseProviderHint;
			btRefresh.Hint = global::UiStrings.CodeTemplateManagerBtRefreshHint;
			btDelete.Hint = global::UiStrings.CodeTemplateManagerBtDeleteHint;
			btNewFolder.Hint = global::UiStrings.CodeTemplateManagerBtNewFolderHint;
		}
				
		private IContainer components;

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
		
		private CodeTemplateManager m_codeTemplateManager;
				    		
		private System.Windows.Forms.Panel pnArea;
		private System.Windows.Forms.Splitter splitter;
		private Control previewControl;		
		private Label lblPreview;
		private ITextEditor m_previewControl;                        

		private bool m_updating;		
		private bool m_isPreviewVisible;
		/// <summary>
		/// Starts true so that the first eligible OnResize applies the saved preview state.
		/// </summary>
		private bool m_needToSwitchPreview = true;	
		private bool m_isPreviewUpdatePosible = true;		
		
		/// <summary>
		/// Preview height as a fraction of pnArea.Height scaled by 65536, so 32768 is half the
		/// panel.
		/// </summary>
		private int m_previewSplitPosn;

		/// <summary>
		/// As a fraction this is 21845 / 65536, about a third of the panel height.
		/// </summary>
		private const int PREVIEW_SPLIT_POSN_DEFAULT = 21845;
		
		private void provider_EditValueChanged(object sender, System.EventArgs e)
		{
			IHierarchy oldHierarchy = CurrentHierarchy;
			if (oldHierarchy != null)
    	      oldHierarchy.NodeChanged -= new NodeEventHandler(Hierarchy_NodeChanged);
            	
  	      	// The tree always shows just the selected hierarchy. A combo value that is not an
  	      	// IHierarchy gives null here.
  	      	hierarchyControl.ClearHierarchies();
			hierarchyControl.AddHierarchy(edChooseProvider.EditValue as IHierarchy);
			UpdateButtonsState(); 			
						
			UpdateEditorHighlighter();   						
		}

		private void btRefresh_ItemClick(object sender, ItemClickEventArgs e)
		{
			//Service Refresh
			IHierarchy hierarchy = CurrentHierarchy;
			if (hierarchy!=null)			
			{
				// Without a hierarchy there is nothing to refresh, so the button states are
				// recomputed, which disables them.
				hierarchy.StartRefresh(null);			
			}
			else
			{
				UpdateButtonsState();
			}
		}

		private void btDelete_ItemClick(object sender, ItemClickEventArgs e)
		{
			//Deletes an Element from the Code Template Tree						
			INode node = null;
			if(hierarchyControl.SelectedNodes.Length > 0)
			{
				// The tree is in single-select mode, so only the first selected node is deleted.
				node = hierarchyControl.SelectedNodes[0]; 
			}
			if (node != null)
			{														
				hierarchyControl.DeleteNode( node ); 
				UpdateButtonsState();
			}			
		}

		private void btNewFolder_ItemClick(object sender, ItemClickEventArgs e)
		{			
			//Create a New Folder
			if (CurrentHierarchy == null)
			{
				UpdateButtonsState();
				return;
			}

			INode node = null;
			
			if(hierarchyControl.SelectedNodes.Length > 0)
			{
				node = hierarchyControl.SelectedNodes[0];
			}

			if (node != null)
			{																
				// A selected template cannot hold a folder, so the new folder goes into its parent
				// collection; a selected folder is used as it is. With nothing selected, the root
				// collection is used.
				if (node is CodeTemplateNode) node = node.ParentNode;
			}
			else
			{
				node = CurrentHierarchy.RootTemplateCollection;
			}

			(node as CodeTemplateCollection).CreateNewFolder();  
		}
				
		/// <summary>
		/// The toolbar button and the context menu item from AddContextMenuItems both toggle the
		/// preview through SwitchPreview.
		/// </summary>
		private void btPreview_ItemClick(object sender, ItemClickEventArgs e)
		{
			SwitchPreview();
		}

		private void btPreview_Click(object sender, System.EventArgs e)
		{
			SwitchPreview();
		}

		private void hierarchyControl_SelectionChanged(object sender, System.EventArgs e)
		{
			if (m_updating) return;
			INode node = null;
			if(hierarchyControl.SelectedNodes.Length > 0)
			{
				node = hierarchyControl.SelectedNodes[0];
			}	
			// Shows the selected node's browse object in the host window's property browser, or
			// clears it when nothing is selected.
			Window.SelectedObject = (node == null ? null : node.GetBrowseObject());
			UpdateButtonsState();
			UpdatePreview();
	   	}
  	    	    
		private void Hierarchy_NodeChanged(object sender, NodeEventArgs e)
		{			
			// Edits to nodes other than the selected one do not touch the preview.
			if (e.Node == hierarchyControl.GetSelectedNode())
				UpdatePreview();
		}

		private void Documents_DocumentActivated(object sender, DocumentEventArgs e)
		{	
			// Follows the provider of a newly activated connectable document; setting EditValue
			// raises provider_EditValueChanged, which rebuilds the tree. Other documents leave the
			// choice unchanged.
			if (e.Document is IConnectable) 	
				edChooseProvider.EditValue = m_codeTemplateManager[((IConnectable)e.Document).Provider];															
		}

		private void splitter_Paint(object sender, PaintEventArgs e)
		{
			// The width - 1 and height - 1 sizes keep the one-pixel border inside the splitter's
			// bounds.
			e.Graphics.FillRectangle(SystemBrushes.Control, 0, 0, splitter.Width - 1, splitter.Height - 1);
	 		using (Pen pen = new Pen(SystemColors.ControlDark, 1))
				e.Graphics.DrawRectangle(pen, 0, 0, splitter.Width - 1, splitter.Height - 1);
		}	
						        
		private void splitter_DoubleClick(object sender, System.EventArgs e)
		{
			SwitchPreview();
		}
        
        private void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
	        // Skips the update when the panel has no height, which would otherwise divide by zero.
	        // Example: a split of 100 pixels in a 400-pixel panel stores (100 << 16) / 400 =
	        // 16384, a quarter.
	        if (pnArea.Height > 0)
	        {    
				m_previewSplitPosn = (splitter.SplitPosition << 16) / pnArea.Height;
				ServiceManager.Options.SetValue("ShowTemplatePreview", m_previewSplitPosn);
			}
        }
        
		private void pnArea_SizeChanged(object sender, System.EventArgs e)
		{
			// Defers the update with BeginInvoke so the splitter is resized after the current
			// layout pass. BeginInvoke needs a window handle, hence the IsHandleCreated check.
			if (IsHandleCreated)			
				BeginInvoke(new EventHandler(OnPaneAreaSizeChanged), sender, e);
		}
		
		private void OnPaneAreaSizeChanged(object sender, EventArgs e)
		{
			if (m_isPreviewVisible)
			{
				// Reapplies the stored fraction, so the preview keeps the same share of the panel
				// as the window grows or shrinks.
				splitter.SplitPosition = (pnArea.Height * m_previewSplitPosn) >> 16;
			}						
		}
        #endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();				
			this.hierarchyControl = new JallaRel.DbTools.Controls.HierarchyControl();
			this.barManager = new DevExpress.XtraBars.BarManager();
			this.toolBar = new DevExpress.XtraBars.Bar();
			this.btRefresh = new DevExpress.XtraBars.BarButtonItem();
			this.btDelete = new DevExpress.XtraBars.BarButtonItem();
			this.btNewFolder = new DevExpress.XtraBars.BarButtonItem();
			this.btPreview = new DevExpress.XtraBars.BarButtonItem();
			this.edChooseProvider = new DevExpress.XtraBars.BarEditItem();
			this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.splitter = new System.Windows.Forms.Splitter();
			this.pnArea   = new System.Windows.Forms.Panel();
			this.previewControl = new System.Windows.Forms.Control();			
			this.lblPreview = new System.Windows.Forms.Label();			
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
			this.pnArea.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnArea
			// 
			this.pnArea.Anchor =
				((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				
				| System.Windows.Forms.AnchorStyles.Left) 
				
				| System.Windows.Forms.AnchorStyles.Right));
			this.pnArea.Controls.AddRange(new System.Windows.Forms.Control[] 
			{
					this.hierarchyControl,
					this.splitter,
					this.previewControl			
			});
            this.pnArea.Location = new System.Drawing.Point(1, 26);
			this.pnArea.Name = "pnArea";
			this.pnArea.Size = new System.Drawing.Size(260, 400);
			this.pnArea.TabIndex = 1;
			this.pnArea.SizeChanged += new System.EventHandler(this.pnArea_SizeChanged);
			// 
			// hierarchyControl
			//
			this.hierarchyControl.AllowDefaultAction = false;
			this.hierarchyControl.AllowDrop = true;
			this.hierarchyControl.Dock = System.Windows.Forms.DockStyle.Fill;			
			this.hierarchyControl.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
			this.hierarchyControl.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Single;
			this.hierarchyControl.LabelEdit = true;
			this.hierarchyControl.Location = new System.Drawing.Point(0, 0);
			this.hierarchyControl.Name = "hierarchyControl";
			this.hierarchyControl.Size = new System.Drawing.Size(260, 196);
			this.hierarchyControl.TabIndex = 0;
			this.hierarchyControl.SelectionChanged += new System.EventHandler(this.hierarchyControl_SelectionChanged);
			// 
			// previewControl
			//
			this.previewControl.Name = "previewControl";
			this.previewControl.Dock = System.Windows.Forms.DockStyle.Bottom;			
			this.previewControl.Location = new System.Drawing.Point(0, 204);
			this.previewControl.Size = new System.Drawing.Size(260, 196);
			this.previewControl.TabIndex = 2;
			this.previewControl.TabStop = true;

			this.previewControl.BackColor = System.Drawing.SystemColors.Control;
			this.previewControl.Controls.Add(this.lblPreview);

			// lblPreview
			this.lblPreview.Name = "lblPreview";
			this.lblPreview.Location = new Point(20, 20);
			this.lblPreview.Size = new Size(220, 160);
			this.lblPreview.Anchor =
				((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				
				| System.Windows.Forms.AnchorStyles.Left)
				
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblPreview.AutoSize = false;
			this.lblPreview.TextAlign = ContentAlignment.TopCenter;
			// 
			// barManager
			// 			
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {	this.toolBar	});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] 
											   {
												   this.btRefresh,
												   this.btDelete,
												   this.btNewFolder,
												   this.btPreview
											   });
			this.barManager.MaxItemId = 2;
			this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.SysDefault;
			// 
			// toolBar
			// 
			this.toolBar.BarName = "toolBar";
			this.toolBar.CanDockStyle = ((DevExpress.XtraBars.BarCanDockStyle) (DevExpress.XtraBars.BarCanDockStyle.Top));
			this.toolBar.DockCol = 0;
			this.toolBar.DockRow = 0;
			this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[]{ 
																								 new DevExpress.XtraBars.LinkPersistInfo(this.btRefresh),
																								 new DevExpress.XtraBars.LinkPersistInfo(this.btDelete),
																								 new DevExpress.XtraBars.LinkPersistInfo(this.btNewFolder),
																								 new DevExpress.XtraBars.LinkPersistInfo(this.btPreview)
																							 });
			this.toolBar.OptionsBar.AllowQuickCustomization = false;
			this.toolBar.OptionsBar.DisableClose = true;
			this.toolBar.OptionsBar.DisableCustomization = true;
			this.toolBar.OptionsBar.DrawDragBorder = false;
			this.toolBar.OptionsBar.UseWholeRow = true;
			// 
			// btRefresh
			// 
			this.btRefresh.Enabled = false;
			this.btRefresh.Id = 1;
			this.btRefresh.Name = "btRefresh";
			this.btRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRefresh_ItemClick);
			// 
			// btDelete
			// 
			this.btDelete.Enabled = false;
			this.btDelete.Id = 2;
			this.btDelete.Name = "btDelete";
			this.btDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btDelete_ItemClick);
			// 
			// btNewFolder
			// 
			this.btNewFolder.Enabled = false;
			this.btNewFolder.Id = 3;
			this.btNewFolder.Name = "btNewFolder";
			this.btNewFolder.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btNewFolder_ItemClick);
			// 
			// btPreview
			// 
			this.btPreview.Enabled = true;
			this.btPreview.Id = 4;
			this.btPreview.Name = "btPreview";
			this.btPreview.ButtonStyle = BarButtonStyle.Check;
			this.btPreview.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btPreview_ItemClick);
			// 
			// edChooseProvider
			// 
			this.edChooseProvider.Width = 100;
			this.edChooseProvider.Name = "edChooseProvider";
			this.edChooseProvider.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Standard;
			// 
			// barAndDockingController
			//
			this.barAndDockingController.PaintStyleName = "Office2003";
			this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
			this.barAndDockingController.PropertiesBar.ScaleIcons = false;
			// 
			// splitter
			//
			this.splitter.Location = new System.Drawing.Point(0, 204);
			this.splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(260, 4);
			this.splitter.MinSize = 30;
			this.splitter.MinExtra = 30;
			this.splitter.Paint += new System.Windows.Forms.PaintEventHandler(this.splitter_Paint);
			this.splitter.DoubleClick += new System.EventHandler(this.splitter_DoubleClick);
			this.splitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.OnSplitterMoved);
			// 
			// CodeTemplatesControl
			// 
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.Controls.AddRange(new System.Windows.Forms.Control[]
			{
				this.pnArea,
				this.barDockControlLeft,
				this.barDockControlRight,
				this.barDockControlBottom,
				this.barDockControlTop
			});
			this.Name = "CodeTemplatesControl";
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			this.Size = new System.Drawing.Size(262, 427);
			this.pnArea.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
        		
		/// <summary>
		/// Created in the constructor rather than the designer; it holds the hierarchies that the
		/// provider combo offers.
		/// </summary>
		private RepositoryItemComboBox providersCombo;
		#endregion
	}
}
