/*
 * Wizard page for choosing which tables' data to export. When the wizard sets UpdateTableTree,
 * LoadState finds the connection by name, asks the wizard for a data hierarchy, wires that
 * hierarchy's events, and fills the ObjectSelectControl with it. Once the hierarchy reports
 * Refreshed, the tables named in the wizard's "Table" filter are preselected. Later visits repeat
 * that selection when refreshOnSelect is set. Every hierarchy and selection event raises
 * CanContinueChanged so the wizard re-reads CanContinue. SaveState stops the refresh and writes
 * the chosen names into the "Table Data" filter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	#region Data Page

	/// <summary>
	/// Choose data to export 
	/// </summary>
	public class DataPage : ScalableControl, IWizardPage
	{

		#region Fields

		private ObjectSelectControl ocSelect;

		/// <summary>
		/// Null until the first LoadState that builds the tree, which is why CanContinue checks it
		/// for null.
		/// </summary>
		private DataHierarchy hierarchy;

		private IDataConnection connection;
		private SchemaExportWizard wizard;

		/// <summary>
		/// The three delegates are kept in fields so the same instances can be detached from an old
		/// hierarchy.
		/// </summary>
		private EventHandler hierarchyRefreshedHandler;
		private NodeEventHandler hierarchyNodeEvent;
		private AsyncErrorHandler exceptionHandler;

		/// <summary>
		/// Becomes true after the first Refreshed event and false whenever the tree is rebuilt; it
		/// gates RefreshHierarchy on later LoadState calls.
		/// </summary>
		private bool refreshOnSelect = false;
		private Container components = null;
		/// <summary>
		/// True while RefreshHierarchy selects root objects, making CanContinue report false during
		/// that time.
		/// </summary>
		private bool changingFilters;

		#endregion


		#region Events

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		#endregion


		#region Constructors

		public DataPage()
		{
			InitializeComponent();

			hierarchyNodeEvent = new NodeEventHandler(hierarchy_RefreshCompleted);
			hierarchyRefreshedHandler = new EventHandler(hierarchy_Refreshed);
			exceptionHandler = new AsyncErrorHandler(hierarchy_ExceptionOccurred);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				ocSelect.StopRefresh(false);
				components?.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion


		#region Properties

		public string Caption
		{
			get
			{
				return ResourceStrings2.DataPageCaption();
			}
		}

		public string Description
		{
			get
			{
				return ResourceStrings2.DataPageDescription();
			}
		}

		public string HelpKeyword
		{
			get{return CommonHelpKeywords.BackupDataPage;}
		}

		public bool CanContinue
		{
			get
			{
				// Continuing needs all four conditions: no filter change in progress, a built
				// hierarchy, no running refresh, and at least one selected object.
				return !changingFilters && hierarchy != null && !hierarchy.IsRefreshing && ocSelect.SelectedObjectsCount > 0;
			}
		}

		#endregion


		#region Public Methods

		public void LoadState(IWizard wizard)
		{
			this.wizard = wizard as SchemaExportWizard;

			if(this.wizard == null)
				return;

			if(this.wizard.UpdateTableTree)
			{
				refreshOnSelect = false;
				// Allowing "previous" here also lets RefreshHierarchy run once the new hierarchy
				// finishes refreshing.
				this.wizard.SetAllowPrevious(true);
				this.wizard.UpdateTableTree = false;
				
				// If no connection matches and none was found earlier, connection stays null, and
				// the dereference below throws inside the try, so the failure is shown as an
				// error.
				foreach(IDataConnection conn in ServiceManager.Connections)
					if(conn.Name == this.wizard.ConnectionName)
					{
						connection = conn;
						break;
					}
				try
				{
					// Detaches from the old hierarchy so its late events no longer update this
					// page.
					if(hierarchy != null)
					{
						hierarchy.RefreshStarted -= hierarchyNodeEvent;
						hierarchy.Refreshed -= hierarchyRefreshedHandler;
						hierarchy.AsyncError -= exceptionHandler;
					}

					hierarchy = this.wizard.CreateDataHierarchy(connection.ConnectionSupport, this.wizard.DatabaseName);

					hierarchy.RefreshStarted += hierarchyNodeEvent;
					hierarchy.Refreshed += hierarchyRefreshedHandler;
					hierarchy.AsyncError += exceptionHandler;

					ocSelect.InitializeTree(hierarchy);
					this.wizard.UpdateTableTree = false;
				}
				catch(Exception e)
				{
					ServiceManager.Messages.ShowError(Parent, e);
				}
			}
			else if(refreshOnSelect)
				RefreshHierarchy();
		}
	
		public void SaveState(IWizard wizard)
		{
			SchemaExportWizard w = wizard as SchemaExportWizard;

			if(w == null)
				return;

			// evezem az objektumok listáját tartalmazó filtereket, ebbe nem lehet beleszólni
			w.WaitAsyncOperation = true;
			// azonnal hívódjon meg a szűrő változására az OnCanContinueChanged
			OnImmediateChanges(EventArgs.Empty);

			ocSelect.StopRefresh(true);

			// a filterek már írhatóak
			w.WaitAsyncOperation = false;

			// hanyagoljunk az OnCanContinueChanged-től
			OnImmediateChanges(EventArgs.Empty);

			ObjectFilter filter;
			SortedList objNameList;
			int i;

			// Each value in SelectedObjects is a SortedList whose keys are the selected names, in
			// sorted order. For example, keys "DEPT" and "EMP" give ObjectNames ["DEPT", "EMP"].
			foreach(DictionaryEntry item in ocSelect.SelectedObjects)
			{
				objNameList = (SortedList)item.Value;
				
				// ha az adott típus nincs a szűrőkben, akkor felvesszük
				filter = w.ObjectsCollection["Table Data"];

				if(filter == null)
				{
					filter = new ObjectFilter();
					filter.ObjectType = "Table Data";
					w.ObjectsCollection.Add(filter);
				}

				// SortedList értékei beleteszem az objektum filterébe
				filter.ObjectNames = new string[objNameList.Count];
				i = 0;

				foreach(DictionaryEntry obj in objNameList)
					filter.ObjectNames[i++] = (string)obj.Key;
			}

			// Going back is allowed only if the user did not modify the selection.
			w.SetAllowPrevious(!ocSelect.Modified);
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		#endregion


		#region Protected Methods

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

		#endregion


		#region Private Methods

		private void RefreshHierarchy()
		{
			// Runs only while the wizard allows "previous". It then clears that flag, so it runs
			// again only after something re-enables it.
			if(wizard.GetAllowPrevious())
			{
				changingFilters = true;
				wizard.SetAllowPrevious(false);
				
				// If the "Table" filter is missing, nothing is selected, but the
				// CanContinueChanged notification still fires.
				ObjectFilter filter = wizard.ObjectsCollection["Table"];
				if (filter != null)
				ocSelect.SelectRootObjects(filter.ObjectNames);

				changingFilters = false;
				OnCanContinueChanged(EventArgs.Empty);				
			}
		}

		private void InitializeComponent()
		{
			ocSelect = new ObjectSelectControl();
			SuspendLayout();
			// 
			// ocSelect
			// 
			ocSelect.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			ocSelect.Location = new System.Drawing.Point(8, 8);
			ocSelect.Name = "ocSelect";
			ocSelect.ShowHeader = false;
			ocSelect.Size = new System.Drawing.Size(479, 252);
			ocSelect.TabIndex = 0;
			ocSelect.UseFullName = false;
			ocSelect.SelectedObjectsChanged += new EventHandler(ocSelect_SelectedObjectsChanged);
			// 
			// TablePage
			// 
			Controls.AddRange(new Control[] {ocSelect});
			this.DockPadding.All = 8;
			Location = new System.Drawing.Point(0, 72);
			Name = "TablePage";
			Size = new System.Drawing.Size(495, 268);
			ResumeLayout(false);

		}

		#endregion


		#region Event handlers

		private void hierarchy_RefreshCompleted(object sender, NodeEventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void hierarchy_Refreshed(object sender, EventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
			// From now on, revisiting the page reapplies the "Table" filter selection.
			refreshOnSelect = true;
			RefreshHierarchy();
		}

		private void hierarchy_ExceptionOccurred(object sender, AsyncExceptionEventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void ocSelect_SelectedObjectsChanged(object sender, EventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		#endregion
	}
	#endregion
}
