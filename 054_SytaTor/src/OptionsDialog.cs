/*
 * Shows a modal settings dialog with a tree of option pages on the left and a page area on the
 * right. The constructor fills the tree and the flat nodes list from the options provider's root
 * node, with each parent before its children. Selecting a tree node first runs validation in
 * BeforeSelect, then AfterSelect calls NavigateTo. NavigateTo loads the page's module on the first
 * visit, creates its control once, caches it on the node and swaps it into pageArea. OK validates
 * and applies every page that has been created; any other close discards their changes. The active
 * page is saved to the registry as module guid plus page name and selected again once the window
 * handle exists.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.Common;
using Devart.SytaTor;
using JallaRel.DbTools.Controls;
using Devart.SytaTor.Utils;

internal class OptionsDialog : SizeableDialog
{
	private System.ComponentModel.IContainer	components;
	private System.Windows.Forms.Button			btOK;
	private System.Windows.Forms.Button			btCancel;
	private System.Windows.Forms.TreeView		treeView;
	private System.Windows.Forms.Control		pageArea;
	private System.Windows.Forms.Label			lbFailureMessage;
	private System.Windows.Forms.Button			btHelp;
	private Devart.SytaTor.LineControl			lbFooterPan;

	/// <summary>
	/// Flat list of every page node in the order PopulateTreeRecursive visits them, each parent
	/// before its children; Ctrl+Tab cycling and NavigateTo's child search both depend on this
	/// order.
	/// </summary>
	private System.Collections.ArrayList		nodes = new System.Collections.ArrayList();
	private OptionPageNode						requestedNode = null;
	private OptionPageNode						activeNode = null;
	/// <summary>
	/// Raw registry value in the form "{guid}:pageName", read in LoadRegistryAdditionalInfo and
	/// parsed by SetActivePage.
	/// </summary>
	private string								savedActivePage = string.Empty;
	/// <summary>
	/// Cleared only after OK has applied changes; while it is true, closing the dialog discards
	/// page changes.
	/// </summary>
	private bool								cancelOnClose = true;

	public OptionsDialog()
	{
		useRegistrySaving = true;
		InitializeComponent();
		InitializeStrings();
		ControlsHelper.GetDevExpressStyle(ServiceManager.Windows.Style);

		UnsafeNativeMethods.ShowScrollBar(treeView.Handle, (int)0x3, false);

		if (!ServiceManager.DesignMode)
			PopulateTreeRecursive(((OptionsProvider)ServiceManager.Options).GetRootNode(), treeView.Nodes, null);
	}

	protected override void Dispose( bool disposing )
	{
		if (disposing)
		{
			if (components != null)
				components.Dispose();

			// Only nodes whose page was created own a control, and the provider reference is
			// dropped along with it.
			foreach (OptionPageNode optionsNode in nodes)
			{
				if (optionsNode.pageControl != null)
				{
					optionsNode.pageControl.Dispose();
					optionsNode.pageControl = null;
					optionsNode.controlProvider = null;
				}
			}
		}
		base.Dispose( disposing );
	}

	protected override string HelpKeyword
	{
		get
		{
			// No active page, or a page whose load failed, yields an empty help keyword.
			if (activeNode == null || activeNode.controlProvider == null)
				return String.Empty;

			return activeNode.controlProvider.HelpKeyword;
		}
	}

	protected override void CreateHandle()
	{
		base.CreateHandle();
		// Selecting a tree node raises AfterSelect, which loads the page, so the saved page is
		// selected only once the handle exists.
		SetActivePage();
	}

	protected override void OnClosing(CancelEventArgs e)
	{
		base.OnClosing (e);
		// Any close that did not come through a successful OK, such as Cancel or the title bar,
		// discards changes on every created page.
		if (cancelOnClose)
			CancelChanges();
	}

	#region Keyboard navigation
	protected override void OnKeyDown(KeyEventArgs e)
	{
		// Ctrl+Tab goes to the next enabled page and Ctrl+Shift+Tab to the previous one;
		// KeyPreview lets the form see the key before the focused control.
		if (e.KeyCode == Keys.Tab && e.Control)
		{
			Control ftc = ActiveControl;
			if (e.Shift)
				MovePrevPomPageToNext();
			else
				MoveToNextPageToNext();

			e.Handled = true;

			// Focus stays in the tree if it was there; otherwise it moves to the first tab stop
			// inside the newly shown page.
			if (ftc == treeView)
				ActiveControl = treeView;
			else
			{
				ActiveControl = pageArea;
				pageArea.SelectNextControl(pageArea, true, true, true, false);
			}
		}
		else
			base.OnKeyDown(e);
	}

	private void MoveToNextPageToNext()
	{
		if (this.nodes.Count == 0)
			return;

		int n = this.nodes.Count;
		int j = this.nodes.IndexOf(activeNode);

		if (j < 0)
			j = -1;

		for (int i = 0; i < n; i++)
		{
			// Example: with n = 5 and the active page at index 3, the loop tries indices 4, 0, 1,
			// 2, 3 and stops at the first enabled one. With no active page, j is -1 and the search
			// starts at 0.
			OptionPageNode node = (OptionPageNode)this.nodes[(j + i + 1) % n];

			if (node.isEnable)
			{
				ScrollPomPage(node);
				return;
			}
		}
	}

	private void MovePrevPomPageToNext()
	{
		if (this.nodes.Count == 0)
			return;

		int n = this.nodes.Count;
		int j = this.nodes.IndexOf(activeNode);

		// With no active page, starting from n makes the last node the first candidate.
		if (j < 0)
			j = n;

		for (int i = 0; i < n; i++)
		{
			// Example: with n = 5 and j = 1, the loop tries indices 0, 4, 3, 2, 1.
			OptionPageNode node = (OptionPageNode)this.nodes[(n + j - i - 1) % n];

			if (node.isEnable)
			{
				ScrollPomPage(node);
				return;
			}
		}
	}

	private void ScrollPomPage(OptionPageNode tn)
	{
		// A null target, for example when no saved page matched, falls back to the first enabled
		// page after the active one.
		if (tn == null)
			MoveToNextPageToNext();
		else
			treeView.SelectedNode = tn.treeNode;
	}
	#endregion

	#region Navigation

	#region Private

	#region Handlers

	private void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
	{
		// A validation exception on any created page cancels the selection change, so the user
		// stays where they are.
		if (!ConfirmApplyChanges())
			e.Cancel = true;
	}
	#endregion

	#region Private methods

	/// <summary>
	/// Replaces the current active page with the page whose node is given.
	/// </summary>
	/// <param name="node"></param>
	private void NavigateTo(OptionPageNode node)
	{
		OptionPageNode startNode = activeNode;
		requestedNode = node;

		// A disabled node stands in for its first enabled direct child; the scan stops at the
		// first following node that is not its child, and the node stays disabled if none
		// qualifies.
		if (!node.isEnable)
		{
			// locate next selectable node
			for (int i=this.nodes.IndexOf(node)+1; i<this.nodes.Count; i++)
			{
				OptionPageNode n = (OptionPageNode)this.nodes[i];
				if (n.item.parent == node.item)
				{
					if (n.isEnable)
					{
						node = n;
						break;
					}
				}
				else
					break;
			}
		}

		// nothing to select
		if (object.ReferenceEquals(node, startNode))
			return;

		// Each node's page control is created at most once, and a failure is remembered so later
		// visits do not retry the module load.
		if (node.isEnable && node.pageControl == null && !node.hasPageControlFailure)
		{
			IOptionProvider flOptionProvider = null;
			try
			{
				// A module that fails to load (e.g. stopped at its trial check) fails only its pages.
				flOptionProvider = ServiceManager.Modules.LoadModule(node.item.ObjectGuid) as IOptionProvider;
				if (flOptionProvider != null)
				{
					node.controlProvider = flOptionProvider.CreateOptionPage(node.item.name);
					node.pageControl = node.controlProvider as Control;
				}
			}
			catch( Exception flException )
			{
				// The error is reported against the provider if one was obtained, otherwise
				// against the dialog.
				ServiceManager.HandleException((object)flOptionProvider ?? this, flException);
			}

			if (node.controlProvider == null || node.pageControl == null)
				node.hasPageControlFailure = true;
		}


		Control activeItemControl = null;
		if (node.hasPageControlFailure)
			activeItemControl = lbFailureMessage;
		else
		{
			activeItemControl = node.pageControl;
			lbFailureMessage.Visible = false;
		}

		// A disabled node with no enabled child has no control, so nothing new is shown and the
		// previous page is only hidden.
		if (activeItemControl != null)
		{
			if (activeItemControl.Parent != pageArea)
			{
				activeItemControl.Parent = pageArea;
				activeItemControl.Dock = System.Windows.Forms.DockStyle.Fill;
			}

			activeItemControl.BringToFront();
			activeItemControl.Visible = true;

			if (activeItemControl is ScalableControl)
				((ScalableControl)activeItemControl).PerformFontScaling();
		}

		// The previous page is hidden only after the new one is in front, so the page area is not
		// left blank in between.
		if (startNode != null && startNode.pageControl != null)
			startNode.pageControl.Visible = false;

		activeNode = node;
	}
	#endregion


	#endregion
	#endregion

	#region Lifecycle

	#region Protected

	#region Methods

	protected virtual bool ConfirmApplyChanges()
	{
		try
		{
			// ValidateControls signals failure by throwing; the first exception's message is shown
			// as a warning and false is returned.
			foreach (OptionPageNode node in nodes)
			{
				if (node.controlProvider != null)
					node.controlProvider.ValidateControls();
			}
			return true;
		}
		catch (Exception e)
		{
			ServiceManager.Messages.ShowWarning(this, e.Message);
		}
		return false;
	}

	protected virtual void ApplyChanges()
	{
		// Only pages that have been visited, and so created, are applied; exceptions propagate to
		// OKButton_Click.
		foreach (OptionPageNode node in nodes)
			if (node.controlProvider != null)
				node.controlProvider.ApplyChanges();
	}

	protected virtual void CancelChanges()
	{
		try
		{
			foreach (OptionPageNode node in nodes)
				if (node.controlProvider != null)
					node.controlProvider.DiscardChanges();
		}
		catch (Exception flException)
		{
			ServiceManager.HandleException(this, flException);
		}
	}

	#endregion

	#endregion

	#endregion

	#region Client registry storing
	protected override void LoadRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
	{
		base.LoadRegistryAdditionalInfo (key);
		savedActivePage = (string)key.GetValue("ActivePage", string.Empty);
	}

	protected override void SaveRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
	{
		base.SaveRegistryAdditionalInfo(key);
		if (activeNode != null)
			key.SetValue("ActivePage", activeNode.item.ObjectGuid.ToString("B") + ":" + activeNode.item.name);
	}
	#endregion

	#region Initialization
	private void SetActivePage()
	{
		string activePageRelativePath = null;
		Guid activePageProviderModule = Guid.Empty;

		string[] activePage = savedActivePage.Split(':');
		if (activePage.Length == 2)
		{
			try
			{
				// An unparseable guid leaves Guid.Empty, which skips the lookup below and falls
				// back to the first enabled page.
				activePageProviderModule = new Guid(activePage[0]);
			}
			catch {}
			activePageRelativePath = activePage[1];
		}


		OptionPageNode itemToSet = null;
		if ((activePageRelativePath != null) && (activePageProviderModule != Guid.Empty))
		{
			foreach(OptionPageNode node in this.nodes)
				if ((node.item.name == activePageRelativePath) && (node.item.ObjectGuid == activePageProviderModule))
				{
					itemToSet = node;
					break;
				}
		}

		ScrollPomPage(itemToSet);
	}

	private void PopulateTreeRecursive(PriorityNode parentItem, TreeNodeCollection treeNodes, TreeNode parentNode)
	{
		foreach(PriorityNode item in parentItem.children)
		{
			TreeNode node = new TreeNode(item.sortName);
			OptionPageNode pnode = new OptionPageNode(item, node);
			// A node missing either the name or the module guid cannot host a page and becomes a
			// disabled heading.
			pnode.isEnable = (!String.IsNullOrEmpty(item.name) && item.ObjectGuid != Guid.Empty);
			node.Tag = pnode;

			treeNodes.Add(node);
			this.nodes.Add(pnode);

			PopulateTreeRecursive(item, node.Nodes, node);
		}
	}

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.btOK = new System.Windows.Forms.Button();
		this.btCancel = new System.Windows.Forms.Button();
		this.treeView = new System.Windows.Forms.TreeView();
		this.lbFooterPan = new Devart.SytaTor.LineControl();
		this.btHelp = new System.Windows.Forms.Button();
		this.pageArea = new System.Windows.Forms.Control();
		this.lbFailureMessage = new System.Windows.Forms.Label();
		this.pageArea.SuspendLayout();
		this.SuspendLayout();

		this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btOK.Location = new System.Drawing.Point(361, 315);
		this.btOK.Name = "btOK";
		this.btOK.Size = new System.Drawing.Size(75, 25);
		this.btOK.TabIndex = 2;
		this.btOK.Click += new System.EventHandler(this.OKButton_Click);
		this.btOK.Visible = true;

		this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btCancel.Location = new System.Drawing.Point(441, 315);
		this.btCancel.Name = "btCancel";
		this.btCancel.Size = new System.Drawing.Size(75, 25);
		this.btCancel.TabIndex = 3;
		this.btCancel.Visible = true;

		this.treeView.Location = new System.Drawing.Point(8, 8);
		this.treeView.Name = "treeView";
		this.treeView.Scrollable = true;
		this.treeView.ShowLines = true;
		this.treeView.HideSelection = false;
		this.treeView.ShowPlusMinus = true;
		this.treeView.ShowRootLines = true;
		this.treeView.Size = new System.Drawing.Size(170, 296);
		this.treeView.TabIndex = 0;
		this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.List_MouseDown);
		this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.List_AfterSelect);
		this.treeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeSelect);

		this.lbFooterPan.Location = new System.Drawing.Point(188, 304);
		this.lbFooterPan.Name = "lbFooterPan";
		this.lbFooterPan.Size = new System.Drawing.Size(408, 2);

		this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btHelp.Location = new System.Drawing.Point(521, 315);
		this.btHelp.Name = "btHelp";
		this.btHelp.Size = new System.Drawing.Size(75, 25);
		this.btHelp.TabIndex = 4;
		this.btHelp.Click += new System.EventHandler(this.HelpButton_Click);

		this.lbFailureMessage.Location = new System.Drawing.Point(0, 0);
		this.lbFailureMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

		this.pageArea.Location = new System.Drawing.Point(188, 10);
		this.pageArea.Name = "pageArea";
		this.pageArea.Size = new System.Drawing.Size(408, 292);
		this.pageArea.TabIndex = 1;
		this.pageArea.TabStop = false;

		this.AcceptButton = this.btOK;
		this.CancelButton = this.btCancel;
		this.ClientSize = new System.Drawing.Size(604, 351);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	  this.btHelp, this.lbFooterPan,
																	  this.treeView,
																	  this.btCancel,
																	  this.btOK,
																	  this.pageArea});
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "OptionsForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.KeyPreview = true;

		this.pageArea.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	private void InitializeStrings()
	{
		this.lbFailureMessage.Text = OptionsRes.OptionsForm_lbFailureMessageText;
		this.btOK.Text = OptionsRes.OptionsForm_btOKText;
		this.btCancel.Text = OptionsRes.OptionsForm_btCancelText;
		this.btHelp.Text = OptionsRes.OptionsForm_btHelpText;
		this.Text = OptionsRes.OptionsForm_Text;
	}

	#endregion

	#region Events

	#region Handlers

	#region OK, Cancel, Help events
	private void OKButton_Click(object sender, System.EventArgs e)
	{
		// Clearing ActiveControl makes the focused control lose focus, so its Leave and validation
		// events run before the pages are validated.
		ActiveControl = null;

		if (!ConfirmApplyChanges())
			return;

		try
		{
			ApplyChanges();
			DialogResult = System.Windows.Forms.DialogResult.OK;
			// A throwing ApplyChanges keeps the dialog open with this flag still set, so a later
			// close discards the changes.
			cancelOnClose = false;
		}
		catch( Exception flException )
		{
			ServiceManager.HandleException(this, flException);
		}
	}

	private void HelpButton_Click(object sender, System.EventArgs e)
	{
		this.ShowHelp();
	}

	#endregion

	#region OptionsForm events
	private void List_AfterSelect(object sender, TreeViewEventArgs e)
	{
		NavigateTo(e.Node.Tag as OptionPageNode);
	}

	private void List_MouseDown(object sender, MouseEventArgs e)
	{
		// Either mouse button selects the node under the cursor, so a right-click also switches
		// pages.
		if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
		{
			TreeNode node = treeView.GetNodeAt(e.Location);

			if (node != null)
				treeView.SelectedNode = node;
		}
	}
	#endregion

	#endregion

	#endregion
}
