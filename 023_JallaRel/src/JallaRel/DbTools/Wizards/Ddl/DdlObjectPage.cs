/*
 * Wizard page where the user picks the objects to generate DDL for from a tree of the connection's
 * objects. LoadState builds an ObjectsHierarchy only while the selector has no nodes, and hooks
 * the hierarchy's refresh events. The Show All check box sets the schema type and either loads the
 * tree the first time or clears and refreshes it. SaveState stops any pending refresh and copies
 * the selected nodes, sorted, into the wizard together with the schema type. A single node passed
 * in by the wizard is checked after the first refresh.
 */
namespace JallaRel.DbTools.Wizards.Ddl
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;
	using DevExpress.XtraEditors;
	using Controls;
	using Utils;

	public class DdlObjectPage : ScalableControl, IWizardPage
	{
		private ObjectSelectControl objSelect;
		private bool locked;
		private CheckBox chkShowAll;
		private Container components;
		private ObjectsHierarchy hierarchy;
		private EventHandler refreshedHandler;
		private NodeEventHandler refreshStartedHandler;
		private AsyncErrorHandler asyncErrorHandler;
		/// <summary>
		/// Set when a new hierarchy is made, so the next Show All pass calls InitializeTree instead
		/// of clearing and refreshing.
		/// </summary>
		private bool needInitializeTree;
		/// <summary>
		/// Makes only the first Refreshed event after LoadState check the initial node or restore
		/// at the connection's database.
		/// </summary>
		private bool firstRefreshHandled;
		private INode initialNode;
		private IWizard wizard;
		private EventHandler showAllChangedHandler;
		/// <summary>
		/// True while RestoreTree runs; it blocks CanContinue and nested restores.
		/// </summary>
		private bool restoring;

		public event EventHandler CanContinueChanged;

		public event EventHandler ImmediateChanges;

		public DdlObjectPage()
		{
			InitializeComponent();
			LocalizeComponent();
			// The handler is kept in a field so chkShowAll_CheckedChanged can detach and reattach
			// it.
			showAllChangedHandler = new EventHandler(chkShowAll_CheckedChanged);
			chkShowAll.CheckedChanged += showAllChangedHandler;
			refreshStartedHandler = new NodeEventHandler(hierarchy_RefreshStarted);
			refreshedHandler = new EventHandler(hierarchy_Refreshed);
			asyncErrorHandler = new AsyncErrorHandler(hierarchy_AsyncError);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				objSelect.StopRefresh(false);
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		public string Caption
		{
			get
			{
				return SR.DdlObjectPage_Caption;
			}
		}

		public string Description
		{
			get
			{
				return SR.DdlObjectPage_Description;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.DdlObjectPage;
			}
		}

		/// <summary>
		/// Continuing is blocked while the selector is locked or a restore runs. Otherwise an
		/// initial node is enough; failing that, at least one selected object is needed with no
		/// refresh in progress.
		/// </summary>
		public bool CanContinue
		{
			get
			{
				return !locked && !restoring &&
					(initialNode != null || objSelect.SelectedObjectsCount > 0 && !hierarchy.IsRefreshing);
			}
		}

		private SchemaType SchemaType
		{
			get
			{
				// With Show All unchecked the result is Current. With it checked, a connection
				// using All gives All, and any other connection value gives NonSystem.
				SchemaType connectionSchemaType = ((DdlWizard)wizard).ConnectionSupport.SchemaType;
				if(!chkShowAll.Checked)
					return SchemaType.Current;
				if(connectionSchemaType != SchemaType.All)
					return SchemaType.NonSystem;
				return SchemaType.All;
			}
		}

		public void LoadState(IWizard wizard)
		{
			needInitializeTree = false;
			firstRefreshHandled = false;
			DdlWizard ddlWizard = wizard as DdlWizard;
			this.wizard = wizard;
			if(ddlWizard == null)
				return;

			// The tree is built only when the selector is empty, so returning to this page keeps
			// the existing tree and selection.
			if(!objSelect.HasNodes)
			{
				if(ddlWizard.Nodes.Count == 1 && ddlWizard.Nodes[0] != null)
					initialNode = (INode)ddlWizard.Nodes[0];

				if(hierarchy != null)
				{
					// The old hierarchy is unhooked before it is replaced, so its events no longer
					// reach this page.
					hierarchy.RefreshStarted -= refreshStartedHandler;
					hierarchy.Refreshed -= refreshedHandler;
					hierarchy.AsyncError -= asyncErrorHandler;
				}

				bool isSecurityNode = initialNode != null &&
					initialNode.ParentHierarchy is Security.SecurityHierarchy;
				// Show All starts on when the wizard's schema type is not Current, or when the
				// initial object's owner differs from the connection's database.
				bool showAll = ddlWizard.SchemaType != SchemaType.Current;
				if(!showAll && initialNode is DbObjects.DbObjectNode)
				{
					IDbObject dbObject = (IDbObject)initialNode.NodeObject;
					showAll = ddlWizard.ConnectionSupport.Database != dbObject.Owner;
				}

				hierarchy = new ObjectsHierarchy(ddlWizard.ConnectionSupport, isSecurityNode);
				needInitializeTree = true;
				// When the box already shows the wanted state, setting Checked would raise no
				// event, so the handler is called directly. Security nodes also take this path,
				// and the box is then hidden.
				if(isSecurityNode || showAll == chkShowAll.Checked)
					chkShowAll_CheckedChanged(chkShowAll, null);
				else
					chkShowAll.Checked = showAll;

				chkShowAll.Visible = !isSecurityNode;
				hierarchy.RefreshStarted += refreshStartedHandler;
				hierarchy.Refreshed += refreshedHandler;
				hierarchy.AsyncError += asyncErrorHandler;
			}

			OnCanContinueChanged(EventArgs.Empty);
		}

		public void SaveState(IWizard wizard)
		{
			DdlWizard ddlWizard = wizard as DdlWizard;
			// With an initial node, the wizard's node list, which that node came from, is left
			// unchanged.
			if(ddlWizard == null || initialNode != null)
				return;

			// WaitAsyncOperation is raised around StopRefresh(true), and ImmediateChanges is
			// raised after each switch so listeners see both states.
			ddlWizard.WaitAsyncOperation = true;
			OnImmediateChanges(EventArgs.Empty);
			objSelect.StopRefresh(true);
			ddlWizard.WaitAsyncOperation = false;
			OnImmediateChanges(EventArgs.Empty);

			ddlWizard.Nodes.Clear();
			// Each SelectedObjects value is a SortedList of nodes. All of them are flattened into
			// the wizard's list, which is then sorted.
			foreach(DictionaryEntry entry in objSelect.SelectedObjects)
			{
				SortedList nodes = (SortedList)entry.Value;
				foreach(DictionaryEntry nodeEntry in nodes)
					ddlWizard.Nodes.Add((INode)nodeEntry.Value);
			}
			ddlWizard.Nodes.Sort();
			ddlWizard.SchemaType = this.SchemaType;
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if(CanContinueChanged != null)
				CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if(ImmediateChanges != null)
				ImmediateChanges(this, e);
		}

		private void InitializeComponent()
		{
			objSelect = new ObjectSelectControl();
			chkShowAll = new CheckBox();
			SuspendLayout();
			// 
			// objSelect
			// 
			objSelect.Location = new Point(8, 8);
			objSelect.Name = "objSelect";
			objSelect.ShowHeader = false;
			objSelect.Size = new Size(479, 228);
			objSelect.TabIndex = 0;
			objSelect.UseFullName = true;
			objSelect.Lock += new EventHandler(objSelect_Lock);
			objSelect.Unlock += new EventHandler(objSelect_Unlock);
			objSelect.SelectedObjectsChanged += new EventHandler(objSelect_SelectedObjectsChanged);
			// 
			// chkShowAll
			// 
			chkShowAll.FlatStyle = FlatStyle.System;
			chkShowAll.Location = new Point(8, 244);
			chkShowAll.Name = "chkShowAll";
			chkShowAll.Size = new Size(206, 16);
			chkShowAll.TabIndex = 1;
			// 
			// DdlObjectPage
			// 
			Controls.AddRange(new Control[] {
				objSelect,
				chkShowAll});
			DockPadding.All = 8;
			Location = new Point(0, 72);
			Name = "DdlObjectPage";
			Size = new Size(495, 268);
			ResumeLayout(false);
		}

		private void LocalizeComponent()
		{
			chkShowAll.Text = WizardsRes.DdlObjectPage_chkShowAllText;
		}

		private void hierarchy_RefreshStarted(object sender, NodeEventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
			chkShowAll.Enabled = false;
		}

		private void hierarchy_Refreshed(object sender, EventArgs e)
		{
			string database = string.Empty;
			if(!firstRefreshHandled)
			{
				firstRefreshHandled = true;
				if(initialNode != null)
				{
					// If the initial node cannot be checked, the wizard's node list is cleared.
					// Either way initialNode is reset, so CanContinue then depends on the
					// selection.
					if(!objSelect.CheckNode(initialNode) && wizard is DdlWizard)
						((DdlWizard)wizard).Nodes.Clear();
					initialNode = null;
				}
				else
				{
					// Without an initial node, the first restore targets the connection's
					// database; later restores pass an empty string.
					database = hierarchy.ConnectionSupport.Database;
				}
			}

			if(!restoring)
			{
				restoring = true;
				try
				{
					objSelect.RestoreTree(database);
				}
				finally
				{
					restoring = false;
				}
			}

			OnCanContinueChanged(EventArgs.Empty);
			chkShowAll.Enabled = true;
		}

		private void hierarchy_AsyncError(object sender, AsyncExceptionEventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
			chkShowAll.Enabled = true;
		}

		private void objSelect_SelectedObjectsChanged(object sender, EventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void objSelect_Lock(object sender, EventArgs e)
		{
			chkShowAll.Enabled = false;
			locked = true;
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void objSelect_Unlock(object sender, EventArgs e)
		{
			chkShowAll.Enabled = true;
			locked = false;
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void chkShowAll_CheckedChanged(object sender, EventArgs e)
		{
			objSelect.StoreTree();
			// During a refresh the toggle is undone with the handler detached, so the revert does
			// not re-enter this method and the tree stays as it is.
			if(hierarchy.IsRefreshing)
			{
				chkShowAll.CheckedChanged -= showAllChangedHandler;
				chkShowAll.Checked = !chkShowAll.Checked;
				chkShowAll.CheckedChanged += showAllChangedHandler;
				return;
			}

			// Errors are passed to ServiceManager.HandleException instead of being thrown, and the
			// wait indicator always stops.
			ServiceManager.Wait.Start();
			try
			{
				hierarchy.SchemaType = this.SchemaType;
				if(needInitializeTree)
				{
					objSelect.InitializeTree(hierarchy);
					needInitializeTree = false;
				}
				else
				{
					// Later toggles clear the selection and the hierarchy and start a refresh from
					// the root, after which hierarchy_Refreshed restores the stored tree.
					objSelect.ClearObjects();
					objSelect.SelectFirstNode();
					hierarchy.ClearHierarchy();
					hierarchy.StartRefresh(null);
				}
			}
			catch(Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
	}
}
