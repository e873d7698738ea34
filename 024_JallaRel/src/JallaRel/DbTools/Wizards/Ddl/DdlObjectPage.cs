using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.QueryBuilder;

namespace JallaRel.DbTools.Wizards.Ddl
{
	/// <summary>
	/// Object selection page. Fills a tree of the current user's schema, or of all schemas, in the
	/// background, and collects the checked nodes into the wizard's node list.
	/// </summary>
	public class DdlObjectPage : ScalableControl, IWizardPage
	{
		private ObjectSelectControl objSelect;
		private bool slowFillTree;
		private CheckBox chkShowAll;
		private System.ComponentModel.Container components = null;
		private ObjectHierarchy objRefresher;
		private EventHandler showAllHandler;
		private NodeEventHandler refreshStartedHandler;
		private EventHandler refreshHandler;
		private AsyncErrorHandler asyncErrorHandler;
		private bool firstTime;
		private bool pageIsInitialized;
		private INode refreshNode;
		private IWizard wizard;
		private EventHandler eCanContinueChanged;	//Controls, such as the "Next" button, that depend on whether the page is complete
		private EventHandler eImmediateChanges;
		private bool responding;

		/// <summary>
		/// Event raised when the state of the object used to control if the page is 
		/// complete change
		/// </summary>
		public event EventHandler CanContinueChanged
		{
			add { eCanContinueChanged = (EventHandler)(Delegate.Combine(eCanContinueChanged, value)); }
			remove { eCanContinueChanged = (EventHandler)(Delegate.Remove(eCanContinueChanged, value)); }
		}
		/// <summary>
		/// Event raised when state is changed to other controls, such as the node tree
		/// </summary>
		public event EventHandler ImmediateChanges
		{
			add { eImmediateChanges = (EventHandler)(Delegate.Combine(eImmediateChanges, value)); }
			remove { eImmediateChanges = (EventHandler)(Delegate.Remove(eImmediateChanges, value)); }
		}

		#region Constructors
		/// <summary>
		/// Initializes the DDL Object page
		/// </summary>
		public DdlObjectPage()
		{
			InitializeComponent();
			Localize();
			showAllHandler = new EventHandler(chkShowAll_ckecked);
			chkShowAll.CheckedChanged += showAllHandler;
			refreshStartedHandler = new NodeEventHandler(objRefresher_RefreshStarted);
			refreshHandler = new EventHandler(objRefresher_Refreshed);
			this.asyncErrorHandler = new AsyncErrorHandler(objRefresher_AsyncError);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Any background refresh still running is stopped before the page goes away.
				this.objSelect.StopRefresh(false);
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// The title of the page (shown at the top)
		/// </summary>
		public string Caption { get { return ResourceStrings2.DdlWizard_SelectObjectPageTitle(); } }

		/// <summary>
		/// The description of the page (note that this is shown only in Windows XP style formatting
		/// </summary>
		public string Description { get { return ResourceStrings2.DdlWizard_SelectObjectPageDescription(); } }

		/// <summary>
		/// The help keyword that shall be used to provide context help
		/// for this page. If <c>String.Empty</c> is returned, no
		/// context help shall be displayed when the user presses F1 for
		/// this page		
		/// </summary>
		public string HelpKeyword { get { return CommonHelpKeywords.DdlObjectPage; } }

		/// <summary>
		/// Indicates if the 'Next' button should be enabled. If true, the
		/// next button shall be enabled. If false, the 'Next' button shall
		/// be disabled.
		/// </summary>
		public bool CanContinue
		{
			get
			{
				// Continue is blocked while the tree is filling, while a refresh callback is being
				// handled, or while a refresh runs. A single node passed in from the database tree
				// is enough on its own, even with nothing checked yet.
				return (!slowFillTree && !responding && (refreshNode != null ||
					((objSelect.SelectedObjectsCount > 0) && !objRefresher.IsRefreshing)));
			}
		}
		#endregion
	
		#region Handle Opening and Closing
		/// <summary>
		/// Method automatically called by the wizard container to open the page and retrieve state created in any package
		/// </summary>
		/// <param name="wizard">The current wizard that handles all the logic for this page</param>
		public void LoadState(IWizard wizard)
		{
			// These are reset on every visit. firstTime is set again only when the tree is rebuilt
			// below.
			firstTime = false;
			pageIsInitialized = false;
			DdlWizard relWiz = wizard as DdlWizard;
			this.wizard = wizard;
			if(relWiz == null)
				return;

			// The tree is built only while it has no nodes, so coming back to the page keeps the
			// user's selection.
			if(!objSelect.HasNodes)
			{
				// A single node handed in by the wizard becomes the node to check once the first
				// refresh ends.
				if(relWiz.GetNodes().Count == 1)
				{
					if(relWiz.GetNodes()[0] != null)
						refreshNode = (INode) relWiz.GetNodes()[0];
				}
				// Handlers are removed from the old hierarchy so its events no longer reach this
				// page.
				if(objRefresher != null)
				{
					objRefresher.RefreshStarted -= refreshStartedHandler;
					objRefresher.Refreshed -= refreshHandler;
					objRefresher.AsyncError -= asyncErrorHandler;
				}
				bool isDataAccessHierarchy = (refreshNode != null) && (refreshNode.ParentHierarchy is SecurityHierarchy);
				bool showAll = relWiz.GetSchemaType() != SchemaType.CurrentUser;
				if(!showAll && refreshNode is DbObjectNode)
				{
					IDbObject parent = (IDbObject) refreshNode.NodeObject;
					// Objects owned by someone other than the connection's database user need the
					// all-schemas view.
					showAll = (relWiz.GetConnection().Database != parent.Owner);
				}
				objRefresher = new ObjectHierarchy(relWiz.GetConnection(), isDataAccessHierarchy);
				firstTime = true;
				// Setting Checked to the value it already has raises no CheckedChanged, so the
				// handler is called directly. For the security hierarchy it is called directly
				// whatever the box shows.
				if(isDataAccessHierarchy || (showAll == chkShowAll.Checked))
					chkShowAll_ckecked(chkShowAll, null);
				else
					chkShowAll.Checked = showAll;
				chkShowAll.Visible = !isDataAccessHierarchy;
				// Handlers are attached after the first refresh has been started.
				objRefresher.RefreshStarted += refreshStartedHandler;
				objRefresher.Refreshed += refreshHandler;
				objRefresher.AsyncError += asyncErrorHandler;
			}
			OnCanContinueChanged(EventArgs.Empty);
		}
		/// <summary>
		/// Automatically called by the wizard container after state is requested to the page
		/// </summary>
		/// <param name="wizard">The current wizard that handles all the logic for this page</param>
		public void SaveState(IWizard wizard)
		{
			DdlWizard relWiz = wizard as DdlWizard;
			// Nothing is collected while a passed-in node has not yet been checked in the tree.
			if(relWiz == null || refreshNode != null)
				return;
			// The wizard is flagged as saving, and listeners are notified on both sides of the
			// stop, while a running refresh is ended.
			relWiz.SetInSaveState(true);
			OnImmediateChanges(EventArgs.Empty);
			objSelect.StopRefresh(true);
			relWiz.SetInSaveState(false);
			OnImmediateChanges(EventArgs.Empty);
			relWiz.GetNodes().Clear();
			// SelectedObjects holds sorted lists of nodes. They are flattened into the wizard's
			// list, which is then sorted.
			foreach(DictionaryEntry de in objSelect.SelectedObjects)
			{
				SortedList sel = (SortedList) de.Value;
				foreach(DictionaryEntry de2 in sel)
					relWiz.GetNodes().Add((INode) de2.Value);
			}
			relWiz.GetNodes().Sort();
			relWiz.SetSchemaType(this.SchemaType);
		}
		/// <summary>
		/// Restores the state of the page from its XML (XSD based) format
		/// </summary>
		/// <param name="reader">A reader the wizard container passes to the page</param>
		public void LoadFromXml(XmlTextReader reader) {}
		public void SaveToXml(XmlTextWriter writer) {}
		#endregion

		#region Load and save helper methods
		/// <summary>
		/// Unchecked means the current user's schema. Checked means Public when the connection's
		/// schema type is Public, and OtherUser otherwise. Casting the wizard to DdlWizard throws
		/// if the page was loaded by some other wizard type.
		/// </summary>
		private SchemaType SchemaType { get { return (! chkShowAll.Checked) ? SchemaType.CurrentUser : (((DdlWizard) wizard).GetConnection().SchemaType != SchemaType.Public ? SchemaType.OtherUser : SchemaType.Public); } }
		#endregion
		
		#region Private Events and Methods
		private void InitializeComponent()
		{
			this.objSelect = new JallaRel.DbTools.Controls.ObjectSelectControl();
			this.chkShowAll = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// objSelect
			// 
			this.objSelect.Location = new System.Drawing.Point(8, 8);
			this.objSelect.Name = "objSelect";
			this.objSelect.ShowHeader = false;
			this.objSelect.Size = new System.Drawing.Size(479, 228);
			this.objSelect.TabIndex = 0;
			this.objSelect.UseFullName = true;
			this.objSelect.Lock += new System.EventHandler(this.penObjSelect_Lock);
			this.objSelect.Unlock += new System.EventHandler(this.penObjSelect_Unlock);
			this.objSelect.SelectedObjectsChanged += new System.EventHandler(this.objSelect_SelectedObjectsChanged);
			// 
			// chkShowAll
			// 
			this.chkShowAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowAll.Location = new System.Drawing.Point(8, 244);
			this.chkShowAll.Name = "chkShowAll";
			this.chkShowAll.Size = new System.Drawing.Size(206, 16);
			this.chkShowAll.TabIndex = 1;
			// 
			// DdlObjectPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																	this.objSelect,
																																	this.chkShowAll});
			this.DockPadding.All = 8;
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "DdlObjectPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);

		}
		private void Localize()
		{
			chkShowAll.Text = ControlTexts.DdlWizard_SelectObjectShowAll();
		}

		/// <summary>
		/// Raises the CanContinueChanged event
		/// </summary>
		/// <param name="e">Event parameter</param>
		protected virtual void OnCanContinueChanged(EventArgs e) { if(eCanContinueChanged != null) eCanContinueChanged(this, e); }
		/// <summary>
		/// Raises the ImmediateChanges event
		/// </summary>
		/// <param name="e">Event parameter</param>
		protected virtual void OnImmediateChanges(EventArgs e) { if(eImmediateChanges != null) eImmediateChanges(this, e); }
		#endregion

		#region Event Handlers
		private void objRefresher_RefreshStarted(object sender, NodeEventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
			chkShowAll.Enabled = false;
		}
		private void objRefresher_Refreshed(object sender, EventArgs e)
		{
			// The responding flag stops a nested Refreshed raised while the tree is being restored
			// from running this work again. The finally block clears it even when restoring
			// throws.
			if(! responding)
			{
				responding = true;
				string db = string.Empty;
				try
				{
					if(! pageIsInitialized)		//First activation
					{
						if(refreshNode != null)
						{
							//This is being done when the user runs the wizard from the Database Tree (context menu)
							INode testNode = refreshNode;
							// The node is cleared before it is checked so that this runs only
							// once. If it cannot be checked, the wizard's node list is emptied.
							refreshNode = null;
							if(! objSelect.CheckNode(testNode))
							{
								DdlWizard relWiz = wizard as DdlWizard;
								if(relWiz != null)
									relWiz.GetNodes().Clear();
							}
						}
						else
						{
							//Check current user on activation
							db = objRefresher.GetRefreshNode().Database;
						}
						pageIsInitialized = true;
					}
					// db stays empty unless this is the first activation without a passed-in node.
					objSelect.RestoreTree(db);
				}
				finally
				{
					responding = false;
				}
			}
			OnCanContinueChanged(EventArgs.Empty);
			chkShowAll.Enabled = true;
		}
		private void objRefresher_AsyncError(object sender, AsyncExceptionEventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
			chkShowAll.Enabled = true;
		}

		private void objSelect_SelectedObjectsChanged(object sender, EventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void penObjSelect_Lock(object sender, EventArgs e)
		{
			chkShowAll.Enabled = false;
			slowFillTree = true;
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void penObjSelect_Unlock(object sender, EventArgs e)
		{
			chkShowAll.Enabled = true;
			slowFillTree = false;
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void chkShowAll_ckecked(object sender, EventArgs e)
		{
			// The tree state is stored before any rebuild.
			objSelect.StoreTree();
			// A change made during a refresh is undone, with the handler detached so the revert
			// does not call this method again.
			if(objRefresher.IsRefreshing)
			{
				chkShowAll.CheckedChanged -= showAllHandler;
				chkShowAll.Checked = ! chkShowAll.Checked;
				chkShowAll.CheckedChanged += showAllHandler;
				return;
			}
			ServiceManager.Wait.Start();
			try
			{
				objRefresher.SchemaType = this.SchemaType;
				if(firstTime)
				{
					// The first call hands the hierarchy to the control. Later calls clear it and
					// start a full refresh.
					objSelect.InitializeTree(objRefresher);
					firstTime = false;
				}
				else
				{
					objSelect.ClearObjects();
					objSelect.SelectFirstNode();
					objRefresher.ClearHierarchy();
					objRefresher.StartRefresh(null);
				}
			}
			catch(Exception exc)
			{
				ServiceManager.HandleException(this, exc);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
		#endregion
	}
}
