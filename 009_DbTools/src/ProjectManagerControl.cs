/*
 * Tool window control that shows each project of the project manager as a hierarchy in a tree. It
 * keeps the property browser and the window caption in step with the selection. The constructor
 * fills the tree with the projects present at that time, then follows ProjectAdded and
 * ProjectRemoved and attaches a node-change handler to projects added later. Drag and drop calls
 * coming through IHierarchyDropTarget are passed to the hierarchy that owns the focused node. When
 * no node has focus, they are raised as the control's own drag events instead.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

internal class ProjectManagerControl : ToolWindowControl, IHierarchyDropTarget
{
  private IContainer components;
  private HierarchyControl hierarchyControl;
  private ProjectManager2 projectManager;
  private NodeEventHandler nodeChangedHandler;

  public ProjectManagerControl()
  {
    int num = Tracer.Enter("ProjectManagerControl");
    this.InitializeComponent();
    this.HelpKeyword = CommonHelpKeywords.ProjectExplorer;
    ITabbedDocumentsStyle style = ServiceManager.Windows.Style;
    // ServiceManager.ProjectManager must be a ProjectManager2; otherwise the cast gives null and
    // the loop below throws.
    this.projectManager = ServiceManager.ProjectManager as ProjectManager2;
    foreach (IProject project in this.projectManager.Projects)
    {
      this.hierarchyControl.AddHierarchy(project);
    }
    this.projectManager.ProjectAdded += new EventHandler(this.OnProjectAdded);
    this.projectManager.ProjectRemoved += new EventHandler(this.OnProjectRemoved);
    // A single delegate instance is kept, so the handler attached in OnProjectAdded is the one
    // detached in OnProjectRemoved.
    this.nodeChangedHandler = new NodeEventHandler(this.OnNodeChanged);
    this.hierarchyControl.SetupUI();
    Tracer.Leave(num);
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && (this.components != null))
    {
      this.components.Dispose();
    }
    base.Dispose(disposing);
  }

  private INode GetSelectedNode()
  {
    INode node = null;
    if (this.hierarchyControl.SelectedNodes.Length > 0)
    {
      // The tree allows multiple selection, and only the first selected node is used.
      node = this.hierarchyControl.SelectedNodes[0];
    }
    return node;
  }

  private void UpdateBrowseObject()
  {
    IWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.ProjectManagerWindowId);
    if (window == null)
    {
      return;
    }
    INode node = this.GetSelectedNode();
    // With nothing selected, the property browser is cleared.
    window.SelectedObject = (node == null) ? null : node.GetBrowseObject();
  }

  private void UpdateCaption()
  {
    IProjectService projectManager = ServiceManager.ProjectManager;
    IToolWindow window = (IToolWindow) projectManager.Window;
    if (projectManager.CurrentProject != null)
    {
      // For example, a caption of Projects and a current project named Sales give Projects -
      // Sales.
      window.FullCaption = window.Caption + " - " + projectManager.CurrentProject.Name;
    }
    else
    {
      window.FullCaption = window.Caption;
    }
  }

  public int DragEnter(System.Windows.Forms.IDataObject dataObject, int keyState, INode node, out System.Windows.Forms.DragDropEffects effect)
  {
    effect = System.Windows.Forms.DragDropEffects.None;
    INode focusedNode = this.hierarchyControl.FocusedNode;
    if (focusedNode != null)
    {
      // The focused node's hierarchy must implement IHierarchyDropTarget, and the focused node
      // replaces the node passed in.
      return (focusedNode.ParentHierarchy as IHierarchyDropTarget).DragEnter(dataObject, keyState, focusedNode, out effect);
    }
    // With no focused node, the effect stays None and 0 is returned.
    base.OnDragEnter(new DragEventArgs(dataObject, keyState, 0, 0, effect, effect));
    return 0;
  }

  public int DragLeave()
  {
    INode focusedNode = this.hierarchyControl.FocusedNode;
    if (focusedNode != null)
    {
      return (focusedNode.ParentHierarchy as IHierarchyDropTarget).DragLeave();
    }
    base.OnDragLeave(EventArgs.Empty);
    return 0;
  }

  public int DragOver(System.Windows.Forms.IDataObject dataObject, int keyState, INode node, out System.Windows.Forms.DragDropEffects effect)
  {
    effect = System.Windows.Forms.DragDropEffects.None;
    INode focusedNode = this.hierarchyControl.FocusedNode;
    if (focusedNode != null)
    {
      return (focusedNode.ParentHierarchy as IHierarchyDropTarget).DragOver(dataObject, keyState, focusedNode, out effect);
    }
    base.OnDragOver(new DragEventArgs(dataObject, keyState, 0, 0, effect, effect));
    return 0;
  }

  public int Drop(System.Windows.Forms.IDataObject dataObject, int keyState, INode parentNode, INode node, out System.Windows.Forms.DragDropEffects effect)
  {
    effect = System.Windows.Forms.DragDropEffects.None;
    INode focusedNode = this.hierarchyControl.FocusedNode;
    if (focusedNode != null)
    {
      // The drop goes to the focused node, with that node's own parent as the parent node.
      return (focusedNode.ParentHierarchy as IHierarchyDropTarget).Drop(dataObject, keyState, focusedNode.ParentNode, focusedNode, out effect);
    }
    base.OnDragDrop(new DragEventArgs(dataObject, keyState, 0, 0, effect, effect));
    return 0;
  }

  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
    this.hierarchyControl = new HierarchyControl();
    base.SuspendLayout();
    this.hierarchyControl.AllowDefaultAction = false;
    this.hierarchyControl.AllowDrop = true;
    this.hierarchyControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    this.hierarchyControl.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
    this.hierarchyControl.Dock = DockStyle.Fill;
    this.hierarchyControl.LabelEdit = true;
    this.hierarchyControl.Location = new Point(1, 0x1a);
    this.hierarchyControl.Name = "hierarchyControl";
    this.hierarchyControl.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Multiple;
    this.hierarchyControl.Size = new Size(0x94, 0x7b);
    this.hierarchyControl.TabIndex = 0;
    this.hierarchyControl.SelectionChanged += new EventHandler(this.OnSelectionChanged);
    this.BackColor = SystemColors.ControlDark;
    base.Controls.AddRange(new Control[] { this.hierarchyControl });
    base.Name = "ProjectManagerControl";
    base.ResumeLayout(false);
  }

  public override string ShortcutContext
  {
    get { return "ProjectManager"; }
  }

  private void OnSelectionChanged(object sender, EventArgs e)
  {
    this.UpdateBrowseObject();
    this.UpdateCaption();
  }

  private void OnNodeChanged(object sender, NodeEventArgs e)
  {
    // Only a change to the first selected node refreshes the browse object, and only changes to
    // nodes without a parent refresh the caption.
    if (this.GetSelectedNode() == e.Node)
    {
      this.UpdateBrowseObject();
    }
    if (e.Node.ParentNode == null)
    {
      this.UpdateCaption();
    }
  }

  private void OnProjectAdded(object sender, EventArgs e)
  {
    // The event sender is taken to be the added project's hierarchy itself.
    IHierarchy hierarchy = sender as IHierarchy;
    hierarchy.NodeChanged += this.nodeChangedHandler;
    this.hierarchyControl.AddHierarchy(hierarchy);
  }

  private void OnProjectRemoved(object sender, EventArgs e)
  {
    (sender as IHierarchy).NodeChanged -= this.nodeChangedHandler;
    this.hierarchyControl.RemoveHierarchy(sender as IHierarchy);
    // Refreshed because the removed hierarchy may have held the selected node.
    this.UpdateBrowseObject();
  }

  [Browsable(false)]
  public IHierarchyWindow HierarchyWindow
  {
    get { return this.hierarchyControl; }
  }
}
