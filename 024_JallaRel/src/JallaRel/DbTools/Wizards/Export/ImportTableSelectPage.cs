/*
 * Wizard page that shows a tree of database objects for the user to tick, loaded through an
 * ObjectTreeSource that refreshes asynchronously. LoadState does its work only on the first call:
 * it creates the tree source, hooks its start, finish and error events, and sets the check box
 * from the connection's schema type, which starts the first tree load. Toggling the check box
 * reloads the tree with a wider or narrower schema type and is refused while a refresh is running.
 * SaveState stops any running refresh and stores the selected objects as the wizard's table list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.Export
{
	public class ImportTableSelectPage : ScalableControl, IWizardPage
	{
		private System.ComponentModel.Container components;
		private CheckBox chkAll;
		private ObjectSelectControl ocTables;

		private bool fInit = false;
		/// <summary>
		/// Set in LoadState and read by the SchemaType property; SaveState uses its own local of
		/// the same name.
		/// </summary>
		private ImportWizard imWizard = null;
		private ObjectTreeSource fRefresher = null;
		/// <summary>
		/// Handlers are kept in fields so the same delegate instances can be detached from an
		/// earlier tree source or from the check box.
		/// </summary>
		private NodeEventHandler fOnRefreshStarted;
		private EventHandler fOnRefreshed;
		private AsyncErrorHandler fOnAsyncError;
		private EventHandler fOnChkAllClick;
		/// <summary>
		/// True until the tree has been built once; the first load goes through InitializeTree, and
		/// later loads clear the tree and restart the refresh.
		/// </summary>
		private bool fRefreshFirst;

		public ImportTableSelectPage()
		{
			InitializeComponent();
			LoadLanguage();

			fOnRefreshStarted = new NodeEventHandler(OnRefreshStarted);
			fOnRefreshed = new EventHandler(OnRefreshed);
			fOnAsyncError = new AsyncErrorHandler(OnAsyncError);
			fOnChkAllClick = new EventHandler(OnChkAllClick);
			chkAll.CheckedChanged += fOnChkAllClick;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Stops any refresh still running on the tree control before the page is torn
				// down.
				ocTables.StopRefresh(false);

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region IWizardPage Members

		public string Caption
		{
			get { return WizardText.ImportTableSelectPageCaption(); }
		}

		public string Description
		{
			get { return WizardText.ImportTableSelectPageDescription(); }
		}

		public bool CanContinue
		{
			get 
			{ 
				// Continuing is blocked while a refresh runs, so the page does not report ready
				// while the tree is still loading.
				return ocTables.SelectedObjectsCount > 0 && !fRefresher.IsRefreshing;
			}
		}
		public string HelpKeyword
		{
			get { return OracleKeywords.ImportTableSelect; }
		}

		private SchemaType SchemaType
		{
			get
			{
				SchemaType oldSchemaType = imWizard.ConnectionSupport.SchemaType;
				// When unchecked, the tree is limited to SchemaType.Oracle; when checked, it
				// widens to Full, except that a Sql connection stays Sql.
				if (!chkAll.Checked)
					return SchemaType.Oracle;
				else if (oldSchemaType == SchemaType.Sql)
					return SchemaType.Sql; 
				else
					return SchemaType.Full;
			}
		}

		public void LoadState(IWizard wizard)
		{
			// Only the first call builds the tree source; later visits keep the existing tree and
			// its selection.
			if (fInit)
				return;
			fInit = true;

			imWizard = wizard as ImportWizard;
			if (imWizard == null)
				return;

			if (fRefresher != null)
			{
				fRefresher.RefreshStarted -= fOnRefreshStarted;
				fRefresher.Refreshed -= fOnRefreshed;
				fRefresher.AsyncError -= fOnAsyncError;
			}

			fRefresher = new ObjectTreeSource(imWizard.ConnectionSupport);
			fRefreshFirst = true;
			fRefresher.RefreshStarted += fOnRefreshStarted;
			fRefresher.Refreshed += fOnRefreshed;
			fRefresher.AsyncError += fOnAsyncError;

			// The box starts checked whenever the connection's schema type is not Oracle. Changing
			// Checked fires OnChkAllClick through the event; if the box already has that value,
			// the handler is called directly, so a load starts in either case.
			bool cbState = (imWizard.ConnectionSupport.SchemaType != SchemaType.Oracle);
			if (cbState != chkAll.Checked)
				chkAll.Checked = cbState;
			else
				OnChkAllClick(chkAll, null);
		}

		public void SaveState(IWizard wizard)
		{
			ImportWizard imWizard = wizard as ImportWizard;
			if (imWizard == null)
				return;

			// WaitAsyncOperation is raised around the waiting StopRefresh call, and
			// ImmediateChanges is sent before and after it so listeners see the flag change.
			imWizard.WaitAsyncOperation = true;
			OnImmediateChanges(EventArgs.Empty);
			ocTables.StopRefresh(true);
			imWizard.WaitAsyncOperation = false;
			OnImmediateChanges(EventArgs.Empty);

			// The fromUserType flag passed to BuildObjectList is true when the client version
			// number is below 92060.
			bool fromUserType = imWizard.ClientVersionNumber < 92060;
			imWizard.TableList = ExportTablePage.BuildObjectList(fromUserType, imWizard.ConnectionSupport.Database, ocTables.SelectedObjects, true);
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}
    
		public void SaveToXml(XmlTextWriter writer)
		{
		}

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		protected virtual void OnCanContinueChanged(EventArgs e) 
		{
			if (CanContinueChanged != null) 
				CanContinueChanged(this, e); 
		}

		protected virtual void OnImmediateChanges(EventArgs e) 
		{
			if (ImmediateChanges != null) 
				ImmediateChanges(this, e); 
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ocTables = new JallaRel.DbTools.Controls.ObjectSelectControl();
			this.chkAll = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// ocTables
			// 
			this.ocTables.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ocTables.Location = new System.Drawing.Point(8, 8);
			this.ocTables.Name = "ocTables";
			this.ocTables.Size = new System.Drawing.Size(484, 226);
			this.ocTables.TabIndex = 0;
			this.ocTables.UseFullName = true;
			this.ocTables.SelectedObjectsChanged += new System.EventHandler(this.OnTablesChanged);
			// 
			// chkAll
			// 
			this.chkAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAll.Location = new System.Drawing.Point(8, 242);
			this.chkAll.Name = "chkAll";
			this.chkAll.Size = new System.Drawing.Size(200, 16);
			this.chkAll.TabIndex = 1;
			// 
			// ImportTableSelectPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.chkAll,
																		  this.ocTables});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ImportTableSelectPage";
			this.Size = new System.Drawing.Size(500, 268);
			this.ResumeLayout(false);

		}
		#endregion

		private void LoadLanguage()
		{
			chkAll.Text = CheckBoxTexts.AllUserObjects();
		}

		private void OnChkAllClick(object sender, EventArgs e)
		{
			if (fRefresher.IsRefreshing)
			{
				// While a refresh runs, the toggle is undone with the handler detached, so
				// resetting Checked does not re-enter this method.
				chkAll.CheckedChanged -= fOnChkAllClick;
				chkAll.Checked = !chkAll.Checked;
				chkAll.CheckedChanged += fOnChkAllClick;
				return;
			}

			ServiceManager.Wait.Start();
			try
			{
				// The tree source takes the schema type derived from the new check state before
				// any load starts.
				fRefresher.SchemaType = SchemaType;
				if (fRefreshFirst)
				{
					ocTables.InitializeTree(fRefresher);
					fRefreshFirst = false;
				}
				else
				{
					// Later toggles drop the current objects and hierarchy, then start a fresh
					// refresh with a null node.
					ocTables.ClearObjects();
					fRefresher.ClearHierarchy();
					fRefresher.StartRefresh((INode)null);
				}
			}
			catch (Exception exc)
			{
                // Errors from starting a load are shown and traced; the finally block stops the
                // wait indicator in either case.
                ServiceManager.Messages.ShowError(this.Parent, exc);
				Tracer.WriteException(exc);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void OnRefreshStarted(object sender, NodeEventArgs e)
		{
			if (CanContinueChanged != null) 
				CanContinueChanged(this, EventArgs.Empty); 
			// The check box is disabled for the length of a refresh and re-enabled when the
			// refresh finishes or fails.
			chkAll.Enabled = false;
		}

		private void OnRefreshed(object sender, EventArgs e)
		{
			if (CanContinueChanged != null) 
				CanContinueChanged(this, EventArgs.Empty); 
			chkAll.Enabled = true;
		}

		private void OnAsyncError(object sender, AsyncExceptionEventArgs e)
		{
			if (CanContinueChanged != null) 
				CanContinueChanged(this, EventArgs.Empty); 
			chkAll.Enabled = true;
		}

		private void OnTablesChanged(object sender, EventArgs e)
		{
			if (CanContinueChanged != null) 
				CanContinueChanged(this, EventArgs.Empty); 
		}
	}
}
