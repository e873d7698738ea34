/*
 * Shows a SQL document's generated execution plan as a tree and lets commands step through its
 * nodes in a fixed order. Setting Document fetches the plan object. ShowPlan generates it, builds
 * the tree from parent links, and numbers the nodes in post-order, so the planNodes array and
 * currentItem drive first, next and previous navigation. Selecting a node, by navigation or in the
 * tree, fills the description pane, pushes a browse object to the document window and
 * resynchronizes currentItem. PlanItemCollection is a plain list of plan items whose indexer
 * yields null out of range.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.XBars;
using JallaRel.XData;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools {
    internal class ExecutionPlanControl : ToolWindowControl {
		private TreeView treeView;
        private RichTextBox edDescription;
        private Panel pnTree;
        private Splitter splitter;
        private Panel pnDescription;
		private ImageList imageList;
        private IContainer components;
        private SqlDocument document;
        private IExecutionPlan plan;
        /// <summary>
        /// Zero-based index into planNodes of the selected step, equal to that item's Step minus
        /// one, or -1 when no plan is shown.
        /// </summary>
        private int currentItem = -1;
        /// <summary>
        /// Tree nodes ordered by step number; null until ShowPlan builds a plan with at least one
        /// item.
        /// </summary>
        private TreeNode[] planNodes;
        private object browseComponent;
        /// <summary>
        /// Running post-order step counter for the recursive build; static, so it is shared by all
        /// instances and reset at the start of each ShowPlan.
        /// </summary>
        private static int s_Number;

		public ExecutionPlanControl() {
			InitializeComponent();
            WinUtils.FixFPU();
            edDescription.Font = new Font("Courier New", 9.75f);
            InitializeImageList();
            HelpKeyword = CommonHelpKeywords.PlanTool;
        }

        public SqlDocument Document {
            get { return document; }
            set {
                document = value;
                // The plan object is taken once here, so Document must be set before ShowPlan is
                // called.
                plan = document.GetExecutionPlan();
            }
        }

        public void ShowPlan() {
            ServiceManager.ErrorList.RemoveErrors(document);
            // Clearing first means that when Generate yields no items, planNodes stays null and
            // currentItem stays -1, so every navigation Can check returns false.
            Clear();
            int count = plan.Generate();
            if (count == 0) 
                return;
            planNodes = new TreeNode[count];
            s_Number = 0;
            // plan[0] is taken as the root, and the whole tree hangs from it.
            PlanTreeNodeCreate(plan[0], treeView.Nodes);
            treeView.ExpandAll();
            GotoFirstStep();
        }

        public void Clear() {
            treeView.Nodes.Clear();
            browseComponent = null;
            planNodes = null;
            currentItem = -1;
            edDescription.Text = String.Empty;
        }

        public void GotoFirstStep() {
            currentItem = 0;
            treeView.SelectedNode = planNodes[currentItem];
        }

        public bool CanGotoFirstStep() {
            // Same test as CanGotoPreviousStep: the first step is reachable from every step but
            // itself.
            return planNodes != null && currentItem > 0;
        }

        public void GotoNextStep() {
            // There is no bounds check here, so CanGotoNextStep must be consulted first; stepping
            // past the last index throws.
            treeView.SelectedNode = planNodes[++currentItem];
        }

        public bool CanGotoNextStep() {
            return planNodes != null && currentItem < planNodes.Length - 1;
        }

        public void GotoPreviousStep() {
            treeView.SelectedNode = planNodes[--currentItem];
        }

        public bool CanGotoPreviousStep() {
            return planNodes != null && currentItem > 0;
        }

        public void ShowProperties() {
            ServiceManager.PropertyBrowser.Window.Activate();
        }

        public bool CanShowProperties() {
            return treeView.SelectedNode != null && treeView.SelectedNode.Tag != null;
        }

        public void ShowDescription() {
            pnDescription.Visible = !pnDescription.Visible;
            // The splitter is enabled only while the pane it resizes is visible.
            splitter.Enabled = pnDescription.Visible;
        }

        public bool CanShowDescription() { return true; }
        public bool IsDescriptionVisible() { return pnDescription != null && pnDescription.Visible; }

        protected virtual IExecutionPlan GetExecutionPlan(IDataConnection connection, string sqlText) {
            return null;
        }

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

        protected override void OnEnter(EventArgs e) {
            base.OnEnter(e);
            // Pushes the last selected item's browse object again, so the document window shows
            // this control's selection after focus returns.
            if (browseComponent != null)
                document.Window.SelectedObject = browseComponent;
        }

        /// <summary>
        /// Makes an unattached node with the mapped icon and the plan item in Tag; its text is set
        /// only after the item has a step number.
        /// </summary>
        private TreeNode PlanTreeNodeCreate(IPlanItem planItem) {
            int imageIndex = ConvertPlanImageToIndex(planItem.ImageIndex);
            TreeNode planNode = new TreeNode("", imageIndex, imageIndex);
            planNode.Tag = planItem;
            return planNode;
        }

        /// <summary>
        /// Scans every plan item for those whose ParentId matches this item's ItemId and recurses
        /// into each before numbering the item itself. For a root with children A and B, where A
        /// has child C, the steps are C=1, A=2, B=3 and root=4, so step 1 is the first leaf and the
        /// root comes last.
        /// </summary>
        private void PlanTreeNodeCreate(IPlanItem planItem, TreeNodeCollection parentChildren) {
            TreeNode planNode = PlanTreeNodeCreate(planItem);

            int count = plan.Count;
            for(int i = 0; i < count; i++) {
                IPlanItem item = plan[i];
                if (item.ParentId == planItem.ItemId)
                    PlanTreeNodeCreate(item, planNode.Nodes);
            }
            planItem.SetStep(++s_Number, count);
            planNode.Text = planItem.Content;
            // Step - 1 is the node's zero-based slot, so planNodes is ordered by step rather than
            // by tree position.
            planNodes[planItem.Step - 1] = planNode;
            // Children are already attached, so the subtree is added complete.
            parentChildren.Add(planNode);
        }

        /// <summary>
        /// Maps repository image ids to positions in imageList. The return values must match the
        /// order in which InitializeImageList adds the images, and unknown ids give -1.
        /// </summary>
        private int ConvertPlanImageToIndex(int planImage)
        {
            switch (planImage)
            {
                case 427:
                    return 0;
                case 2:
                    return 1;
                case 8:
                    return 2;
                case 507:
                    return 3;
                case 500:
                    return 4;
                case 502:
                    return 5;
                case 501:
                    return 6;
                case 503:
                    return 7;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// The order of these Add calls defines the indices that ConvertPlanImageToIndex returns.
        /// </summary>
        private void InitializeImageList() {
            imageList.Images.Add(ServiceManager.ImageRepository.GetImage(427));
            imageList.Images.Add(ServiceManager.ImageRepository.GetImage(2));
            imageList.Images.Add(ServiceManager.ImageRepository.GetImage(8));
            imageList.Images.Add(ServiceManager.ImageRepository.GetImage(507));
            imageList.Images.Add(ServiceManager.ImageRepository.GetImage(500));
            imageList.Images.Add(ServiceManager.ImageRepository.GetImage(502));
            imageList.Images.Add(ServiceManager.ImageRepository.GetImage(501));
            imageList.Images.Add(ServiceManager.ImageRepository.GetImage(503));
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.pnTree = new System.Windows.Forms.Panel();
            this.treeView = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.splitter = new System.Windows.Forms.Splitter();
            this.pnDescription = new System.Windows.Forms.Panel();
            this.edDescription = new System.Windows.Forms.RichTextBox();
            this.pnTree.SuspendLayout();
            this.pnDescription.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnTree
            // 
            this.pnTree.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnTree.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.treeView});
            this.pnTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnTree.Name = "pnTree";
            this.pnTree.Size = new System.Drawing.Size(472, 233);
            // 
            // treeView
            // 
            this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView.HideSelection = false;
            this.treeView.ImageList = this.imageList;
            this.treeView.Location = new System.Drawing.Point(1, 1);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(470, 231);
            this.treeView.TabIndex = 0;
            this.treeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.treeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnNodeSelected);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // splitter
            // 
            this.splitter.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter.Location = new System.Drawing.Point(0, 233);
            this.splitter.Name = "splitter";
            this.splitter.Size = new System.Drawing.Size(472, 3);
            this.splitter.TabStop = false;
            // 
            // pnDescription
            // 
            this.pnDescription.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnDescription.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.edDescription});
            this.pnDescription.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnDescription.Location = new System.Drawing.Point(0, 236);
            this.pnDescription.Name = "pnDescription";
            this.pnDescription.Size = new System.Drawing.Size(472, 100);
            // 
            // edDescription
            // 
            this.edDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.edDescription.BackColor = System.Drawing.SystemColors.Window;
            this.edDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.edDescription.Location = new System.Drawing.Point(1, 1);
            this.edDescription.Name = "edDescription";
            this.edDescription.ReadOnly = true;
            this.edDescription.Size = new System.Drawing.Size(470, 98);
            this.edDescription.TabIndex = 1;
            this.edDescription.Text = "";
            // 
            // ExecutionPlanControl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.pnTree,
            this.splitter,
            this.pnDescription});
            this.Name = "ExecutionPlanControl";
            this.Size = new System.Drawing.Size(472, 336);
            this.pnTree.ResumeLayout(false);
            this.pnDescription.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        private void OnNodeSelected(object sender, TreeViewEventArgs e) {
            IPlanItem planItem = (IPlanItem)e.Node.Tag;
            edDescription.Text = planItem.Description;
            // Kept so that OnEnter can restore it.
            browseComponent = ExecutionPlan.GetBrowseComponent(planItem);
            document.Window.SelectedObject = browseComponent;
            // Keeps step navigation in line with a selection made directly in the tree.
            currentItem = planItem.Step - 1;
        }

        private void OnMouseUp(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                ICommandBar cmbPopup = ServiceManager.CommandBars[ConfigRes.PlanPopupMenu];
                cmbPopup.ShowPopup(Cursor.Position, null);
            }
        }

        private void OnKeyUp(object sender, KeyEventArgs e) {
            if (e.KeyData == Keys.Apps && treeView.SelectedNode != null) {
                Rectangle rc = treeView.SelectedNode.Bounds;
                // Horizontal centre of the selected node; the menu opens below the node's bottom
                // edge, converted to screen coordinates.
                int x = rc.Left + treeView.SelectedNode.Bounds.Width / 2;
                ICommandBar cmbPopup = ServiceManager.CommandBars[ConfigRes.PlanPopupMenu];
                cmbPopup.ShowPopup(treeView.PointToScreen(new Point(x, treeView.SelectedNode.Bounds.Bottom)), null);
            }
        }
	}

    internal class PlanItemCollection : CollectionBase {
        public PlanItemCollection() {
        }

        public void Add(IPlanItem item) {
            List.Add(item);
        }

        public IPlanItem this[int index] {
            get {
               // An out-of-range index yields null instead of throwing.
               return index >= 0 && index < List.Count ? (IPlanItem)List[index] : null;
            }
        }
    }
}
