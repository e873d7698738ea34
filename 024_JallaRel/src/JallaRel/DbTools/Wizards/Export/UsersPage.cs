/*
 * Lets the user pick database users for either an export or an import wizard, chosen by the
 * constructor flag. The flag switches the caption, description and help keyword and decides where
 * SaveState writes the chosen names. LoadState takes the connection from whichever wizard type it
 * gets and builds the user tree on its first call only. Tree refresh events, async errors and
 * selection changes each raise CanContinueChanged. SaveState stops any refresh, joins the selected
 * user names with commas and passes them to the import wizard's Owners or the export wizard's user
 * names.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

namespace JallaRel.DbTools.Wizards.Export
{
	/// <summary>
	/// Summary description for UsersPage.
	/// </summary>
	public class UsersPage : ScalableControl, IWizardPage
	{
        #region private

        private System.ComponentModel.Container components;
        private ObjectSelectControl objectsControl;
        private bool connected = false;
        /// <summary>
        /// True when constructed with export false; it selects import captions, the import help
        /// keyword and the Owners target in SaveState.
        /// </summary>
        private bool imports = false;
        private OracleDatabasesNode refresher;
        private System.EventHandler refreshFinishedHandler;
        private NodeEventHandler refreshStartedHandler;
        /// <summary>
        /// Starts true and is reset to true in LoadState; SaveState sets it false when no user is
        /// selected.
        /// </summary>
        internal bool hasSelection = true;
        private AsyncErrorHandler errorHandler; 

        #endregion private

        public UsersPage(bool export)
		{
            InitializeComponent();
			imports = !export;
            refreshStartedHandler = new NodeEventHandler(RefreshStarted);
			refreshFinishedHandler = new EventHandler(RefreshFinished);
            this.errorHandler = new AsyncErrorHandler(this.AsyncError);
		}

        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                // Halts a running tree refresh before the child components are disposed.
                this.objectsControl.StopRefresh(false);
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region IWizardPage Members

		public string Caption
		{
			get
			{
				if (!imports)
				
					return WizardText.ActiveExportUsersPage();
				
					return WizardText.ActiveImportUsersPage();
			}
		}

		public string Description
		{
			get
			{
				if (!imports)
					return WizardText.ActiveExportUsersPageDescription();
					
				return WizardText.ActiveImportUsersPageDescription(); 
			}
		}

		public bool CanContinue
		{
			get
			{
                // Needs at least one selected user and no refresh in progress.
                return objectsControl.SelectedObjectsCount > 0 && !refresher.IsRefreshing;
			}
		}

		public string HelpKeyword
		{
			get 
			{
				if (!imports)
					return OracleKeywords.ExportUsers;
				else
					return OracleKeywords.ImportSelectUsers;
			}
		}

		public void LoadState(IWizard wizard)
		{
            hasSelection = true;
            // An ExportWizard supplies its data connection; any other wizard is treated as an
            // ImportWizard.
            IDataConnectionSupport connSupport =
							(wizard is ExportWizard) ?
								(wizard as ExportWizard).GetDataConnection() : 
							    (wizard as ImportWizard).ConnectionSupport;

            // connected is set before the tree is built and whatever connSupport holds, so only
            // the first LoadState builds the tree.
            if (connected) return;
            connected = true;

			// Detaches this page from any earlier refresher so its events stop reaching the page.
			if (null != refresher)
			{
				refresher.RefreshStarted -= refreshStartedHandler;
				refresher.Refreshed -= refreshFinishedHandler;
                refresher.AsyncError -= this.errorHandler;
			}

            refresher = new OracleDatabasesNode( connSupport );
            refresher.RefreshStarted += refreshStartedHandler;
            refresher.Refreshed += refreshFinishedHandler;
            refresher.AsyncError += this.errorHandler;			
			objectsControl.InitializeTree( refresher );
		}

        /// <summary>
        /// Does nothing unless the wizard is an ExportWizard or this page serves an import.
        /// </summary>
        public void SaveState(IWizard wizard)
        {
            ExportWizard wiz = wizard as ExportWizard;

            // An import page continues even without an ExportWizard, because it writes to the
            // ImportWizard instead.
            if (null == wiz && !imports)
                return;

            // Only an export wizard is held while the refresh stops; ImmediateChanges fires before
            // and after in both modes.
            if (null != wiz)
                wiz.SetHeld(true);
            OnImmediateChanges(EventArgs.Empty);
            objectsControl.StopRefresh(true);
            if (null != wiz)
                wiz.SetHeld(false);
            OnImmediateChanges(EventArgs.Empty);

            string names = string.Empty;
            // Flattens every selected list; each key is a user name formatted by
            // ImportWizard.FormUserName.
            foreach (SortedList list in objectsControl.SelectedObjects.Values)
                foreach (string s in list.Keys)
                    names = names + ImportWizard.FormUserName(s) + ", ";
            // Users A and B give "A, B, " before trimming and "A, B" after; with no users the
            // string stays empty and hasSelection becomes false.
            this.hasSelection = names.Length > 0;
            if (this.hasSelection)
                names = names.Remove(names.Length - 2, 2);
            // In import mode the wizard is cast to ImportWizard.
            if (imports)
                ((ImportWizard)wizard).Owners = names;
            else
                wiz.SetUserNames(names);
		}

        public void LoadFromXml( System.Xml.XmlTextReader reader )
        {
            // do nothing
        }

        public void SaveToXml( System.Xml.XmlTextWriter writer )
        {
            // do nothing
        }

        #endregion

        /// <summary>
        ///  Raised when <see cref="CanContinue"/> property changed
        /// </summary>
        public event EventHandler CanContinueChanged;

        /// <summary>
        /// Raise CanContinueChanged event
        /// </summary>
        /// <param name="e">Empty</param>
        protected virtual void OnCanContinueChanged(EventArgs e)
        {
            if (CanContinueChanged != null)
                CanContinueChanged(this, e);
        }

        /// <summary>
        /// Raised upon any change inside control. Allows to perform requested operations
        /// with page and wizard without waiting for user action.
        /// </summary>
        public event EventHandler ImmediateChanges;

        protected virtual void OnImmediateChanges(EventArgs e)
        {
            if (ImmediateChanges != null)
                ImmediateChanges(this, e);
        }

        #region Component Designer generated code
        /// <summary>
        /// Designer layout for the single selection control; its captions are fixed strings here.
        /// </summary>
        private void InitializeComponent()
		{
            this.objectsControl = new JallaRel.DbTools.Controls.ObjectSelectControl();
            this.SuspendLayout();
            // 
            // ocUsers
            // 
            this.objectsControl.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.objectsControl.Location = new System.Drawing.Point(8, 8);
            this.objectsControl.Size = new System.Drawing.Size(484, 254);
            this.objectsControl.Location = new System.Drawing.Point(8, 0);
            this.objectsControl.Name = "ocUsers";
            this.objectsControl.TabIndex = 0;
            this.objectsControl.UseFullName = true;
            this.objectsControl.ShowHeader = true;
            this.objectsControl.LeftText = "Available users:";
            this.objectsControl.RightText = "Selected users:";
            this.objectsControl.SelectedObjectsChanged += new System.EventHandler(this.SelectedObjectsChanged);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.objectsControl});
            // 
            // UsersPage
            // 
            this.Location = new System.Drawing.Point(0, 72);
            this.Name = "UsersPage";
            this.Size = new System.Drawing.Size(500, 270);
            this.ResumeLayout(false);

		}
		#endregion
		
		#region event handling
        /// <summary>
        /// Refresh start and finish change IsRefreshing, so listeners must re-read CanContinue.
        /// </summary>
        private void RefreshStarted(object sender, NodeEventArgs e)
        {
            OnCanContinueChanged(EventArgs.Empty);
        }
		
		private void RefreshFinished(object sender, EventArgs e)
        {
            OnCanContinueChanged(EventArgs.Empty);
        }

        /// <summary>
        /// An async error may end the refresh, so CanContinue is announced again.
        /// </summary>
        private void AsyncError(object sender, AsyncExceptionEventArgs e)
        {
            OnCanContinueChanged(EventArgs.Empty);
        }

        /// <summary>
        /// The selection count feeds CanContinue, so every selection change re-announces it.
        /// </summary>
        private void SelectedObjectsChanged(object sender, EventArgs e)
        {
            OnCanContinueChanged(EventArgs.Empty);
        } 
		#endregion
	}
}
