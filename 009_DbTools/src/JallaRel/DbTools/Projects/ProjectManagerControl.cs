/*
 * Tool window listing the project manager's projects in a HierarchyControl. The constructor shows
 * projects already loaded, and the ProjectAdded and ProjectRemoved handlers add or remove trees
 * and attach or detach one shared NodeChanged handler. Selection and node changes push the
 * selected node's browse object to the tool window and refresh its caption with the current
 * project's name. Drag and drop is passed to the focused node's hierarchy, or raised as the
 * control's own drag events when no node is focused.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Projects
{
    /// <summary>
    /// Summary description for ProjectManagerControl.
    /// </summary>
    internal class ProjectManagerControl : ToolWindowControl, IHierarchyDropTarget
    {
        private System.ComponentModel.IContainer components;

        private HierarchyControl hierarchyControl;

        ProjectManager manager;
        /// <summary>
        /// One delegate instance, attached in ProjectAdded and detached in ProjectRemoved.
        /// </summary>
        NodeEventHandler nodeChanged;

        public ProjectManagerControl()
        {
            // The value returned by Tracer.Enter is passed to Tracer.Leave at the end.
            int i = Tracer.Enter("ProjectManagerControl");
            this.InitializeComponent();

            HelpKeyword = JallaRel.DbTools.Utils.CommonHelpKeywords.ProjectExplorer;

            LookAndFeel style = ServiceManager.Windows.Style;

            manager = ServiceManager.ProjectManager as ProjectManager;

            // Projects loaded before this window existed are added here; only those added later
            // through ProjectAdded get the NodeChanged handler.
            foreach (IProject proj in manager.Projects)
                hierarchyControl.AddHierarchy(proj);

            manager.ProjectAdded += new EventHandler(ProjectAdded);
            manager.ProjectRemoved += new EventHandler(ProjectRemoved);
            nodeChanged = new NodeEventHandler(OnNodeChanged);

            hierarchyControl.SetupUI();
            Tracer.Leave(i);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region IHierarchyWindow Members

        public IHierarchyWindow HierarchyWindow
        {
            get { return hierarchyControl; }
        }

        #endregion

        #region ToolWindowControl methods

        public override string ShortcutContext
        {
            get { return "ProjectManager"; }
        }

        #endregion

        /// <summary>
        /// First selected node, or null when nothing is selected.
        /// </summary>
        private INode SelectedNode
        {
            get
            {
                INode node = null;
                if (hierarchyControl.SelectedNodes.Length > 0)
                    node = hierarchyControl.SelectedNodes[0];
                return node;
            }
        }

        private void OnSelectionChanged()
        {
            IWindow wnd = ServiceManager.Windows.FindToolWindow(ConfigRes.ProjectManagerWindowId);
            if (wnd == null)
                return;

            INode node = SelectedNode;
            // Shows the node's browse object, or clears it when nothing is selected.
            wnd.SelectedObject = node == null ? null : node.GetBrowseObject();
        }

        private void UpdateCaption()
        {
            IProjectService manager = ServiceManager.ProjectManager;
            IToolWindow window = (IToolWindow)manager.Window;
            // Adds " - " and the current project's name to the base caption, or shows the base
            // caption alone when there is no current project.
            if (manager.CurrentProject != null)
                window.FullCaption = window.Caption + " - " + manager.CurrentProject.Name;
            else
                window.FullCaption = window.Caption;
        }

        public int DragEnter(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
        {
            effect = DragDropEffects.None;
            // The passed node is ignored; the focused node's parent hierarchy, cast to
            // IHierarchyDropTarget, takes the call. Without a focused node, the control's own drag
            // event is raised with effect None and 0 returned.
            INode target = hierarchyControl.FocusedNode;
            if (target != null)
                return ((IHierarchyDropTarget)target.ParentHierarchy).DragEnter(dataObject, keyState, target, out effect);

            OnDragEnter(new DragEventArgs(dataObject, keyState, 0, 0,
                effect, effect));
            return 0;
        }

        public int DragLeave()
        {
            INode target = hierarchyControl.FocusedNode;
            if (target != null)
                return ((IHierarchyDropTarget)target.ParentHierarchy).DragLeave();

            OnDragLeave(EventArgs.Empty);
            return 0;
        }

        public int DragOver(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
        {
            effect = DragDropEffects.None;
            INode target = hierarchyControl.FocusedNode;
            if (target != null)
                return ((IHierarchyDropTarget)target.ParentHierarchy).DragOver(dataObject, keyState, target, out effect);

            OnDragOver(new DragEventArgs(dataObject, keyState, 0, 0,
                effect, effect));
            return 0;
        }

        public int Drop(IDataObject dataObject, int keyState, INode parentNode, INode node, out DragDropEffects effect)
        {
            effect = DragDropEffects.None;
            INode target = hierarchyControl.FocusedNode;
            // Passes the focused node's parent as the drop parent, so the drop lands beside the
            // focused node in its hierarchy.
            if (target != null)
                return ((IHierarchyDropTarget)target.ParentHierarchy).Drop(dataObject, keyState,
                    target.ParentNode, target, out effect);

            OnDragDrop(new DragEventArgs(dataObject, keyState, 0, 0, effect, effect));
            return 0;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.hierarchyControl = new JallaRel.DbTools.Controls.HierarchyControl();
            this.SuspendLayout();
            // 
            // hierarchyControl
            // 
            this.hierarchyControl.AllowDefaultAction = false;
            this.hierarchyControl.AllowDrop = true;
            this.hierarchyControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right;
            this.hierarchyControl.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
            this.hierarchyControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hierarchyControl.LabelEdit = true;
            this.hierarchyControl.Location = new System.Drawing.Point(1, 26);
            this.hierarchyControl.Name = "hierarchyControl";
            this.hierarchyControl.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Node;
            this.hierarchyControl.Size = new System.Drawing.Size(148, 123);
            this.hierarchyControl.TabIndex = 0;
            this.hierarchyControl.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // ProjectManagerControl
            // 
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.hierarchyControl});
            this.Name = "ProjectManagerControl";
            this.ResumeLayout(false);

        }
        #endregion

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            OnSelectionChanged();
            UpdateCaption();
        }

        private void OnNodeChanged(object sender, NodeEventArgs e)
        {
            // Refreshes the browse object only when the changed node is the selected one.
            if (SelectedNode == e.Node)
                OnSelectionChanged();
            // A change to a root node updates the caption.
            if (e.Node.ParentNode == null)
                UpdateCaption();
        }

        private void ProjectAdded(object sender, EventArgs e)
        {
            IHierarchy prj = sender as IHierarchy;
            prj.NodeChanged += nodeChanged;
            hierarchyControl.AddHierarchy(prj);
        }

        private void ProjectRemoved(object sender, EventArgs e)
        {
            (sender as IHierarchy).NodeChanged -= nodeChanged;
            // Removes the tree, then refreshes the browse object because the selection may have
            // been in it.
            hierarchyControl.RemoveHierarchy(sender as IHierarchy);
            OnSelectionChanged();
        }
    }
}
