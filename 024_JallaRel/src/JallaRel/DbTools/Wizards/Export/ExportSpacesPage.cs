/*
 * Lets the user pick tablespaces for an export wizard from a tree of Oracle objects and hands the
 * choice back to the wizard. LoadState builds the tree once, the first time the wizard offers a
 * data connection, and subscribes to the tree's refresh and error events. Those events and
 * selection changes all raise CanContinueChanged so the wizard re-reads CanContinue. SaveState
 * stops any running refresh while the wizard is held, then writes the joined tablespace names and,
 * only when the check box is ticked, the tablespace objects into the wizard.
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
	/// Summary description for ExportSpacesPage.
	/// </summary>
	public class ExportSpacesPage : ScalableControl, IWizardPage
	{
		#region private
		/// <summary>
		/// Ticked by default; decides whether SaveState also passes the selected tablespace objects
		/// to the wizard.
		/// </summary>
		private CheckBox chkReadOnly;
		private ObjectSelectControl objectsControl;
		private bool connected = false;
		private bool hasSelection = false;
		private OracleObjectsNode refresher;
		/// <summary>
		/// The handler delegates are kept in fields so LoadState can detach these same instances
		/// from a previous refresher.
		/// </summary>
		private EventHandler refreshFinishedHandler;
		private NodeEventHandler refreshStartedHandler;
        private AsyncErrorHandler errorHandler; 
        private System.ComponentModel.Container components;
        #endregion private

		#region IWizardPage Members
		
		public ExportSpacesPage()
		{
			InitializeComponent();
		    // Must follow InitializeComponent, since it sets text on a check box that
		    // InitializeComponent creates.
		    InitResources();
			objectsControl.LeftText = WizardText.ActiveAvailableSpacesCaption();
			objectsControl.RightText = WizardText.ActiveSelectedSpacesCaption();
			refreshStartedHandler = new NodeEventHandler(RefreshStarted);
			refreshFinishedHandler = new EventHandler(RefreshFinished);
            this.errorHandler = new AsyncErrorHandler(this.AsyncError);
		}

        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                // Stops any running tree refresh before the child components are disposed.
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
				return WizardText.ActiveExportSpacesPage();
			}
		}

		public string Description
		{
			get
			{
				return WizardText.ActiveExportSpacesPageDescription();
			}
		}

		public bool CanContinue
		{
			get
			{
				// Before LoadState has connected, refresher is null and only the selection count
				// matters; with three spaces selected but a refresh still running, the result is
				// false.
				return objectsControl.SelectedObjectsCount > 0 && (null == refresher || !refresher.IsRefreshing);
			}
		}

		public string HelpKeyword
		{
			get {return OracleKeywords.ExportTablespaces;}
		}

		/// <summary>
		/// connected is set after the connection check. If a call finds no ExportWizard or
		/// no connection, a later call tries again to build the tree.
		/// </summary>
		public void LoadState(IWizard wizard)
		{
            // Reset on every load; SaveState sets it from the joined names.
            this.hasSelection = true;
            // Once connected, returning to the page keeps the existing tree and its selection.
            if (connected) return;

            ExportWizard wiz = wizard as ExportWizard;

            if (null == wiz || null == wiz.GetDataConnection())
                return;
            connected = true;

			// Detaches this page from any earlier refresher so its events no longer reach the
			// page.
			if (null != refresher)
			{
				refresher.RefreshStarted -= refreshStartedHandler;
				refresher.Refreshed -= refreshFinishedHandler;
                refresher.AsyncError -= this.errorHandler;
			}

            refresher = new OracleObjectsNode(wiz.GetDataConnection());
			refresher.RefreshStarted += refreshStartedHandler;
			refresher.Refreshed += refreshFinishedHandler;
            refresher.AsyncError += this.errorHandler;
            
            objectsControl.InitializeTree( refresher );
		}

		public void SaveState( IWizard wizard )
		{
            ExportWizard wiz = wizard as ExportWizard;
			
			if (null == wiz)
			    return;

            // The wizard is held and listeners notified before the refresh is stopped, then
            // released and notified again, so ImmediateChanges fires once for each state.
            wiz.SetHeld(true);
            OnImmediateChanges(EventArgs.Empty);
            objectsControl.StopRefresh(true);
            wiz.SetHeld(false);
            OnImmediateChanges(EventArgs.Empty);

			string names = string.Empty;
			// Cleared first so repeated saves do not accumulate tablespaces.
			wiz.GetTablespaces().Clear();
			// SelectedObjects maps to sorted lists keyed by tablespace name; each list value is a
			// node whose NodeObject is the tablespace.
			foreach (DictionaryEntry item in objectsControl.SelectedObjects)
				foreach (DictionaryEntry item2 in (SortedList)item.Value)
				{
                    names = names + CommandIds.NamePrefix + item2.Key.ToString() + CommandIds.NameSuffix;
					// Names are always collected, but objects only with the box ticked: two
					// selected spaces with the box unchecked give both names and an empty list.
					if (chkReadOnly.Checked)
                        wiz.GetTablespaces().Add((OracleTablespace)((INode)item2.Value).NodeObject);
				}
			// Removes the final two characters after the last entry; a string of two or fewer
			// characters is left as it is.
			if (names.Length > 2)
				names = names.Remove(names.Length - 2, 2);
			wiz.SetTablespaceNames(names);
			// False when nothing is selected.
			this.hasSelection = names.Length > 0;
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
		/// Raised when <see cref="CanContinue"/> property changed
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
		
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
            this.chkReadOnly = new System.Windows.Forms.CheckBox();
            this.objectsControl = new JallaRel.DbTools.Controls.ObjectSelectControl();
            this.SuspendLayout();
            //
            // chkReadOnly
            //
            this.chkReadOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkReadOnly.Location = new System.Drawing.Point(8, 240);
            this.chkReadOnly.Name = "chkReadOnly";
            this.chkReadOnly.Size = new System.Drawing.Size(480, 24);
            this.chkReadOnly.TabIndex = 3;
            this.chkReadOnly.Checked = true;
            //
            // ocSpaces
            //
            this.objectsControl.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.objectsControl.Location = new System.Drawing.Point(8, 0);
            this.objectsControl.Name = "ocSpaces";
            this.objectsControl.Size = new System.Drawing.Size(484, 232);
            this.objectsControl.TabIndex = 2;
            this.objectsControl.UseFullName = true;
            this.objectsControl.ShowHeader = true;
            this.objectsControl.SelectedObjectsChanged += new System.EventHandler(this.SelectedObjectsChanged);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.objectsControl,
            this.chkReadOnly});
            // 
            // ExportSpacesPage
            // 
            this.Location = new System.Drawing.Point(0, 72);
            this.Name = "ExportSpacesPage";
            this.Size = new System.Drawing.Size(500, 270);
            this.ResumeLayout(false);

		}
		#endregion

        private void InitResources()
        {
            // Check box text comes from the resource texts rather than from the designer.
            chkReadOnly.Text = CheckBoxTexts.ActiveReadOnly(); 
        }

		#region event handling
		/// <summary>
		/// Each of these handlers only re-announces CanContinue, which depends on both the refresh
		/// state and the selection.
		/// </summary>
		private void RefreshStarted(object sender, NodeEventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}
		
		private void RefreshFinished(object sender, EventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

        private void AsyncError(object sender, AsyncExceptionEventArgs e)
        {
            OnCanContinueChanged(EventArgs.Empty);
        }

        private void SelectedObjectsChanged(object sender, EventArgs e)
        {
            OnCanContinueChanged(EventArgs.Empty);
        }
		#endregion
	}
}
