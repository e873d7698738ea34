/*
 * Shows a summary of the single node selected in the explorer and refreshes it when the selection
 * or a node changes. Change events set refreshRequired and either restart a one-second timer or,
 * off screen, set pendingUpdate so the next paint with a visible area runs the update.
 * UpdateSummary picks the node's summary object, chooses the text editor or the grid as the
 * contents view, and starts a SummaryOperation, cancelling any running one. On completion the
 * header is filled in, or the split container is hidden and a centred message is painted instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Devart.SytaTor.Utils;
using Devart.SytaTor;
using JallaRel.DbTools.Controls;

    internal partial class SummaryWindowControl : ToolWindowControl
    {
        #region
        private SplitContainer splitContainer;
        private Label captionLabel;  
        private Label descriptionLabel;
        
        private Label itemsCountLabel;        
        private PictureBox iconPictureBox;
        
        #endregion
        
        private SummaryEditorControl summaryEditor;
        private SummaryGridWindow summaryGrid;
        
        /// <summary>
        /// The view that the current summary operation fills and that OnSummaryCompleted asks to
        /// display; it is always either summaryEditor or summaryGrid.
        /// </summary>
        private IRecordContentsView contentsView;
        
        private System.Windows.Forms.Timer updateTimer;
        private EventHandler selectionChangedHandler;
        private JallaRel.DbTools.NodeEventHandler nodeChangedHandler;
        
        private Devart.SytaTor.ISummaryObject summaryObject;
        private SummaryOperation summaryOperation;
        #region Fields
        /// <summary>
        /// refreshRequired forces an update even when the selected object has not changed;
        /// pendingUpdate defers an update to the next paint; emptyText is painted over the client
        /// area and is cleared once a summary is shown.
        /// </summary>
        private bool refreshRequired = false;        
        private string nodeText = null;        
        private string emptyText;
        private bool pendingUpdate;
        #endregion
        
        #region Constructors
        public SummaryWindowControl()
        {
            this.InitializeComponent();
            this.HelpKeyword = CommonHelpKeywords.SummaryWindow;
            this.selectionChangedHandler = new EventHandler(this.OnSelectionChanged);
            this.nodeChangedHandler = new JallaRel.DbTools.NodeEventHandler(this.OnNodeChanged);

            MiscUtils.SetToolWindowControlLayout(this, this.summaryGrid);
            MiscUtils.SetToolWindowControlLayout(this, this.summaryEditor);

            // The editor starts as the contents view and receives empty summary arguments so it
            // begins with no contents.
            this.contentsView = summaryEditor;
            this.contentsView.UpdateContentsHandler(null, new SummaryEventArgs(null, null, null));

            WinUtils.FixFPU();

            this.captionLabel.Font = new Font("Tahoma", 14f);
            emptyText = ShellSR.NoSummaryInfo;
            
            // Registers the standard Print command: OnPrintUpdate sets its enabled state and
            // OnPrint opens a print preview of the grid.
            this.RegisterCommandHandlers("Print", "Standard", new CommandHandler(this.OnPrint),
                new CommandHandler(this.OnPrintUpdate));
        }
        #endregion
        
        #region Dispose method
        private System.ComponentModel.Container components = null;       
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                
                // Unhooking and nulling the timer makes UpdateSummary return at once for any call
                // that arrives after disposal.
                if (updateTimer != null)
                {
                    updateTimer.Tick -= new EventHandler(this.OnTimerTick);
                    updateTimer.Stop();
                    updateTimer = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion
        
        #region Methods
        protected override void CreateHandle()
        {
            base.CreateHandle();
            // Selection and node-change events are hooked only once the window handle exists,
            // using the delegate instances created in the constructor.
            JallaRel.DbTools.ServiceManager.Explorer.HierarchyWindow.SelectionChanged += this.selectionChangedHandler;
            JallaRel.DbTools.ServiceManager.Connections.NodeChanged += this.nodeChangedHandler;
        }
        #endregion
        
        #region Implementation
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // A deferred update runs only when part of the control actually needs painting,
                // and the flag is cleared first so it runs once; exceptions go to the shared
                // handler so painting still continues.
                if (pendingUpdate && !e.Graphics.IsVisibleClipEmpty)
                {
                    pendingUpdate = false;
                    this.UpdateSummary();
                }
            }
            catch (Exception ex)
            {
                ServiceManager.HandleException(this, ex);
            }
            base.OnPaint(e);

            TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
            // The text is drawn centred across the whole client area; while a summary is shown it
            // is empty and the split container covers the area.
            TextRenderer.DrawText(e.Graphics, emptyText, Font, this.ClientRectangle, SystemColors.ControlText, flags);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Invalidate();
            // Keeps the item count label right-aligned 10 px from the right edge: a 560 px wide
            // control with an 80 px label places it at x = 470.
            this.itemsCountLabel.Location = new Point(Width - this.itemsCountLabel.Width - 10, 35);
        }
        private void ScheduleUpdate()
        {
            // Turning Enabled off and on restarts the 1000 ms interval, so several changes within
            // a second lead to one update a second after the last; when the control is disabled or
            // off screen the tick runs at once and UpdateSummary decides whether to defer.
            if (Enabled && IsOnScreen)
            {
                updateTimer.Enabled = false;
                updateTimer.Enabled = true;
            }
            else
                this.OnTimerTick(this.updateTimer, EventArgs.Empty);
        }
        /// <summary>
        /// Pushes the first selected node's browse object to the tool window found by the summary
        /// window id, only while that window is visible and this control is on screen.
        /// </summary>
        private void UpdatePropertiesWindow()
        {
            var toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.SummaryWindowId);
            if (ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Count > 0)
            {
                var node = ServiceManager.Explorer.HierarchyWindow.SelectedNodes[0];
                if (((node != null) && toolWindow.Visible) && IsOnScreen)
                {
                    toolWindow.SelectedObject = node.GetBrowseObject();
                }
            }
        }
        /// <summary>
        /// Builds a horizontal split whose fixed 50 px top panel holds the icon, caption,
        /// description and item count, while the bottom panel docks the text editor and the grid
        /// with only the editor visible. The split container starts hidden, so the text painted by
        /// OnPaint is what shows first.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainer();
            this.summaryEditor = new SummaryEditorControl();
            summaryGrid = new SummaryGridWindow();
            this.updateTimer = new System.Windows.Forms.Timer();
            this.captionLabel = new Label();
            this.descriptionLabel = new Label();
            this.itemsCountLabel = new Label();
            this.iconPictureBox = new PictureBox();
            
            this.splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            SuspendLayout();

            updateTimer.Interval = 1000;
            updateTimer.Tick += new EventHandler(this.OnTimerTick);

            this.captionLabel.Location = new Point(35, 5);
            this.captionLabel.AutoSize = true;
            captionLabel.Text = ShellSR.NoSummaryInfo;
            descriptionLabel.Location = new Point(36, 35);
            descriptionLabel.AutoSize = true;
            itemsCountLabel.Location = new Point(350, 35);
            itemsCountLabel.AutoSize = true;
            iconPictureBox.Location = new Point(8, 10);
            iconPictureBox.Name = "pictureBox";
            iconPictureBox.Size = new Size(16, 16);
            iconPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            iconPictureBox.TabStop = false;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            splitContainer.FixedPanel = FixedPanel.Panel1;
            splitContainer.IsSplitterFixed = true;
            splitContainer.Location = new Point(0, 0);
            splitContainer.Name = "splitContainer1";
            splitContainer.Orientation = Orientation.Horizontal;
            splitContainer.TabStop = false;
            splitContainer.SplitterDistance = 50;
            splitContainer.Visible = false;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.captionLabel);
            this.splitContainer.Panel1.Controls.Add(descriptionLabel);
            this.splitContainer.Panel1.Controls.Add(this.itemsCountLabel);
            this.splitContainer.Panel1.Controls.Add(this.iconPictureBox);
            // 
            // splitContainer.Panel2
            // 
            splitContainer.Panel2.Controls.Add(this.summaryEditor);            
            splitContainer.Panel2.Controls.Add(summaryGrid);
            // 
            // summaryEditor
            // 
            this.summaryEditor.Dock = DockStyle.Fill;
            this.summaryEditor.Visible = true;
            // 
            // summaryGrid
            // 
            summaryGrid.Dock = DockStyle.Fill;
            summaryGrid.Visible = false;
            // 
            // SummaryWindowControl
            // 
            Name = "SummaryContainerControl";
            Size = new Size(560, 286);
            Controls.Add(splitContainer);
            this.splitContainer.Panel1.ResumeLayout();
            splitContainer.Panel2.ResumeLayout();
            splitContainer.ResumeLayout();
            ResumeLayout(false);
        }

        private void OnPrint(JallaRel.DbTools.ICommand command, ref CommandStatus status, object parameter)
        {
            this.summaryGrid.PrintPreview();
        }

        private void OnPrintUpdate(JallaRel.DbTools.ICommand command, ref CommandStatus status, object parameter)
        {
            // The command state is set only while the control can take focus and is on screen;
            // otherwise it is left as it was.
            if (CanFocus && IsOnScreen)
                command.Enabled = !(this == null);
        }
        #endregion
        #region Events handlers
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            this.refreshRequired = true;
            // Off screen, a selection change only marks the update as pending for the next paint.
            if (this.IsOnScreen)
                this.ScheduleUpdate();
            else
                this.pendingUpdate = true;
        }

        private void OnNodeChanged(object sender, JallaRel.DbTools.NodeEventArgs e)
        {
            this.refreshRequired = true;
            // Node changes always go through ScheduleUpdate, whether or not the control is on
            // screen.
            this.ScheduleUpdate();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Ticks that arrive before the handle exists or after disposal are ignored.
            if (!IsHandleCreated || IsDisposed)
                return;
            this.UpdateSummary();
        }
        #endregion
        
        #region Private methods
        private void UpdateSummary()
        {
            if (updateTimer == null)
                return;

            // Stops the timer so a queued tick does not repeat this update.
            updateTimer.Enabled = false;
            JallaRel.DbTools.INode node = null;

            nodeText = null;
            bool objectChanged = false;

            // A summary object is taken only when exactly one node is selected and the current
            // connection is open, and any other case clears it; objectChanged is set only when the
            // node's object differs by reference from the one held.
            if (ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Count == 1 &&
                ServiceManager.Connections.CurrentConnection != null && ServiceManager.Connections.CurrentConnection.IsOpen)
            {
                node = ServiceManager.Explorer.HierarchyWindow.SelectedNodes[0];
                nodeText = node.Text;
                if (summaryObject != node.NodeObject)
                {
                    summaryObject = node.NodeObject as Devart.SytaTor.ISummaryObject;
                    objectChanged = true;
                }
            }
            else
                summaryObject = null;

            if (ServiceManager.Connections.CurrentConnection != null && (objectChanged || refreshRequired))
            {
                // Off screen, the update is postponed by setting pendingUpdate, and
                // refreshRequired is left as it is.
                if (!IsOnScreen)
                {
                    pendingUpdate = true;
                    return;
                }

                refreshRequired = false;

                // A missing summary object, or one with SummaryType.None, uses the text editor;
                // every other object uses the grid.
                bool useTextEditor = summaryObject == null || summaryObject.SummaryType == SummaryType.None;

                summaryEditor.Visible = useTextEditor;
                summaryGrid.Visible = !useTextEditor;

                contentsView = useTextEditor ? (IRecordContentsView)summaryEditor : summaryGrid;

                StartSummaryOperation(contentsView, ServiceManager.Connections.CurrentConnection.ConnectionSupport);

                this.UpdatePropertiesWindow();
            }
        }

        private void StartSummaryOperation(IRecordContentsView view, JallaRel.DbTools.IDataConnectionSupport connectionSupport)
        {
            // The previous operation's handlers are detached before it is cancelled, so its
            // completion or failure no longer reaches this control; cancellation is requested only
            // if it is still running and not already cancelling.
            if (summaryOperation != null)
            {
                summaryOperation.RemoveSummaryUpdated(new ContentsUpdatedHandler(view.UpdateContentsHandler));
                summaryOperation.Completed -= new JallaRel.DbTools.AsyncOperationEventHandler(this.OnSummaryCompleted);
                summaryOperation.Failed -= new JallaRel.DbTools.AsyncExceptionEventHandler(this.OnSummaryFailed);
                if (!summaryOperation.IsDone && !summaryOperation.CancelRequested)
                    summaryOperation.Cancel();
            }
            summaryOperation = new SummaryOperation(summaryObject, connectionSupport);
            summaryOperation.AddSummaryUpdated(new ContentsUpdatedHandler(view.UpdateContentsHandler));
            summaryOperation.Completed += new JallaRel.DbTools.AsyncOperationEventHandler(this.OnSummaryCompleted);
            summaryOperation.Failed += new JallaRel.DbTools.AsyncExceptionEventHandler(this.OnSummaryFailed);
            // Set to the loading message here; OnSummaryCompleted sets the status bar back to
            // Ready.
            summaryOperation.StatusText = ShellSR.SummaryInfoLoading;

            summaryOperation.Start();
        }

        private void OnSummaryCompleted(object sender, JallaRel.DbTools.AsyncOperationEventArgs e)
        {
            ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
            int itemCount;
            // The view displays its contents under the node's text and reports how many items it
            // shows.
            this.contentsView.DisplayContents(this.nodeText, out itemCount);

            // The header is filled only when exactly one node is still selected and it has a
            // summary object; otherwise the split container is hidden, the empty text says whether
            // several objects or none are selected, and Invalidate repaints it.
            if ((ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Count == 1) && (summaryObject != null))
            {
                splitContainer.Visible = true;
                emptyText = string.Empty;

                captionLabel.Text = summaryObject.Caption;
                descriptionLabel.Text = summaryObject.Description;
                // The count is appended to the label prefix, formatted with the application's
                // culture.
                itemsCountLabel.Text = ShellSR.SummaryItemsCount + itemCount.ToString(ServiceManager.CultureInfo);
                var node = ServiceManager.Explorer.HierarchyWindow.SelectedNodes[0];
                iconPictureBox.Image = ServiceManager.Images.GetImage(node.IconIndex);
            }
            else
            {
                splitContainer.Visible = false;

                if (ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Count > 1)
                    emptyText = ShellSR.NoSummaryInfoForSeveralObjects;
                else
                    emptyText = ShellSR.NoSummaryInfo;

                Invalidate();
            }
            SuspendLayout();
            itemsCountLabel.Location = new Point(Width - itemsCountLabel.Width - 10, 35);
            ResumeLayout(false);
        }

        private void OnSummaryFailed(object sender, JallaRel.DbTools.AsyncExceptionEventArgs e)
        {
            // Failures are reported only if the current operation was not asked to cancel.
            if (!summaryOperation.CancelRequested)
                JallaRel.DbTools.ServiceManager.HandleException(sender, e.Exception);
        }
        #endregion
    }
