/*
 * Wizard page for choosing which database objects, of any type, to export. When the wizard's
 * AllowNext flag is set, LoadState finds the connection by name, builds a HierarchyRefresher,
 * wires its events, loads it into the select control, and then clears the flag so revisits keep
 * the existing tree. SaveState holds the wizard's filters while it stops the refresh, then writes
 * one ObjectFilter per selected object type. Hierarchy and selection events raise
 * CanContinueChanged so the wizard re-reads CanContinue.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.SchemaExport
{

	#region Import Object page

	/// <summary>
	/// Choose database objects to export 
	/// </summary>
	public class ObjectPage : ScalableControl, IWizardPage
	{

		#region Fields

		private ObjectSelectControl ocSelect;
		
		/// <summary>
		/// Built by LoadState; CanContinue reads its IsRefreshing after checking the selection
		/// count.
		/// </summary>
		private HierarchyRefresher hierarchy;

		private IDataConnection connection;
		
		private EventHandler hierarchyRefreshedHandler;
		private NodeEventHandler hierarchyNodeEvent;
		private AsyncErrorHandler exceptionHandler;


		#endregion


		#region Events

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		#endregion


		#region Constructors

		public ObjectPage()
		{
			InitializeComponent();

			hierarchyNodeEvent = new NodeEventHandler(hierarchy_RefreshCompleted);
			hierarchyRefreshedHandler = new EventHandler(hierarchy_Refreshed);
			exceptionHandler = new AsyncErrorHandler(hierarchy_ExceptionOccurred);
		}

		#endregion


		#region Properties

		public string Caption
		{
			get
			{
				return ResourceStrings2.ObjectPageCaption();
			}
		}

		public string Description
		{
			get
			{
				return ResourceStrings2.ObjectPageDescription();
			}
		}

		public string HelpKeyword
		{
			get{return CommonHelpKeywords.BackupObjectPage;}
		}

		public bool CanContinue
		{
			get
			{
				// Continuing needs at least one selected object and no refresh in progress.
				return ocSelect.SelectedObjectsCount >0 && !hierarchy.IsRefreshing;
			}
		}

		#endregion


		#region Public Methods

		public void LoadState(IWizard wizard)
		{
			SchemaExportWizardBase w = wizard as SchemaExportWizardBase;
			
			if(w == null)
				return;
				
			// AllowNext acts as a "rebuild the tree" flag here.
			if(w.GetAllowNext())
			{
				foreach(IDataConnection conn in ServiceManager.Connections)
					if(conn.Name == w.GetConnectionName())
					{
						connection = conn;
						break;
					}
				try
				{
					if(hierarchy != null)
					{
						// Detaches from the previous hierarchy before it is replaced.
						hierarchy.RefreshStarted -= hierarchyNodeEvent;
						hierarchy.Refreshed -= hierarchyRefreshedHandler;
						hierarchy.AsyncError -= exceptionHandler;
					}
					
					hierarchy = new HierarchyRefresher(connection.ConnectionSupport, w.GetDatabaseName());
					hierarchy.RefreshStarted += hierarchyNodeEvent;
					hierarchy.Refreshed += hierarchyRefreshedHandler;
					hierarchy.AsyncError += exceptionHandler;
					
					ocSelect.InitializeTree(hierarchy);
					// Cleared only after a successful build, so a failed build is retried on the
					// next LoadState.
					w.SetAllowNext(false);
				}
				catch(Exception e)
				{
					ServiceManager.Messages.ShowError(Parent, e);
				}
			}
		}
	
		public void SaveState(IWizard wizard)
		{
			SchemaExportWizardBase w = wizard as SchemaExportWizardBase;

			if(w == null)
				return;

			// evezem az objektumok listáját tartalmazó filtereket, ebbe nem lehet beleszólni
			w.SetHold(true);
			// azonnal hívódjon meg a szűrő változására az OnCanContinueChanged
			OnImmediateChanges(EventArgs.Empty);

			ocSelect.StopRefresh(true);

			// a filterek már írhatóak
			w.SetHold(false);

			// hanyagoljunk az OnCanContinueChanged-től
			OnImmediateChanges(EventArgs.Empty);

			ObjectFilter filter;
			string objectType;
			SortedList objNameList;
			int i;

			foreach(DictionaryEntry item in ocSelect.SelectedObjects)
			{
				objNameList = (SortedList)item.Value;
				objectType = (string)item.Key;
				
				// ha az adott típus nincs a szűrőkben, akkor felvesszük
				filter = w.GetObjectFilters()[objectType];

				if(filter == null)
				{
					filter = new ObjectFilter();
					filter.ObjectType = objectType;
					w.GetObjectFilters().Add(filter);
				}

				// SortedList értékei beleteszem az objektum filterébe
				filter.ObjectNames = new string[objNameList.Count];
				i = 0;

				foreach(DictionaryEntry obj in objNameList)
					filter.ObjectNames[i++] = (string)obj.Key;
			}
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

		private void InitializeComponent()
		{
			ocSelect = new ObjectSelectControl();
			SuspendLayout();
			// 
			// ocSelect
			// 
			ocSelect.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			ocSelect.Location = new Point(8, 8);
			ocSelect.Name = "ocSelect";
			ocSelect.ShowHeader = false;
			ocSelect.Size = new Size(479, 252);
			ocSelect.TabIndex = 0;
			ocSelect.UseFullName = false;
			ocSelect.SelectedObjectsChanged += new EventHandler(ocSelect_SelectedObjectsChanged);
			// 
			// ObjectPage
			// 
			Controls.AddRange(new Control[] {ocSelect});
			this.DockPadding.All = 8;
			Location = new Point(0, 72);
			Name = "ObjectPage";
			Size = new Size(495, 268);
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
