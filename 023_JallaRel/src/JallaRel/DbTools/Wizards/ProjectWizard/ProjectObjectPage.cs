/*
 * Shows the database objects of the import connection and database chosen earlier in the wizard,
 * and lets the user select which ones to include. LoadState rebuilds the StructureHierarchy only
 * when the wizard's UpdateObjectTree flag is set, moving its refresh and error events to the new
 * tree. SaveState stops any running refresh, then copies the selection into the wizard's
 * ObjectsCollection as one ObjectFilter per object type. Every tree or selection event only raises
 * CanContinueChanged, because CanContinue depends on the selection count and on whether the tree
 * is still refreshing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	public class ProjectObjectPage : ScalableControl, IWizardPage
	{
		private ObjectSelectControl ocSelect;
		private StructureHierarchy schemaTree;
		private IDataConnection connection;
		/// <summary>
		/// Delegates are created once in the constructor, so the same instances can be detached
		/// from an old tree and attached to a new one.
		/// </summary>
		private System.EventHandler objectsLoadedEventHandler;
		private NodeEventHandler nodeEventHandler;
		private AsyncErrorHandler asyncErrorEventHandler;

		public event System.EventHandler CanContinueChanged;
		public event System.EventHandler ImmediateChanges;

		public ProjectObjectPage()
		{
			InitializeComponent();

			nodeEventHandler = new NodeEventHandler( TreeView_RefreshNode );
			objectsLoadedEventHandler = new System.EventHandler( TreeView_ObjectsLoaded );
			asyncErrorEventHandler = new AsyncErrorHandler( TreeView_AsyncError );
		}

		public string Caption
		{
			get { return SR.ProjectWizard_ObjectPage_Caption; }
		}

		public string Description
		{
			get { return SR.ProjectWizard_ObjectPage_Description; }
		}

		public string HelpKeyword
		{
			get { return CommonHelpKeywords.ProjectObjectsPage; }
		}

		public bool CanContinue
		{
			get
			{
				// Continuing is blocked while a refresh is running, even if objects are already
				// selected.
				return ocSelect.SelectedObjectsCount > 0 &&
					!schemaTree.IsRefreshing;
			}
		}

		public void LoadState( IWizard wizard )
		{
			ProjectWizard projectWizard = (ProjectWizard)wizard;
			if( projectWizard.UpdateObjectTree )
			{
				connection = projectWizard.ImportConnection;
				try
				{
					// Detaches from the previous tree so its later refresh or error events no
					// longer reach this page.
					if( schemaTree != null )
					{
						schemaTree.RefreshStarted -= nodeEventHandler;
						schemaTree.Refreshed -= objectsLoadedEventHandler;
						schemaTree.AsyncError -= asyncErrorEventHandler;
					}
					schemaTree = new StructureHierarchy(  connection.ConnectionSupport, projectWizard.ImportDatabase );
					schemaTree.RefreshStarted += nodeEventHandler;
					schemaTree.Refreshed += objectsLoadedEventHandler;
					schemaTree.AsyncError += asyncErrorEventHandler;
					
					ocSelect.InitializeTree( schemaTree );

					// The flag is cleared only after the tree was built. If anything throws, the
					// error is shown and the flag stays set, so the next LoadState tries again.
					projectWizard.UpdateObjectTree = false;
				}
				catch( Exception e )
				{
					ServiceManager.Messages.ShowError( this.Parent, e );
				}
			}
		}

		public void SaveState( IWizard wizard )
		{

			ProjectWizard projectWizard = (ProjectWizard)wizard;
			// The wait flag is set and announced through ImmediateChanges before
			// StopRefresh(true), then cleared and announced again, so the host sees the wizard
			// waiting while the refresh stops.
			projectWizard.WaitAsyncOperation = true;
			OnImmediateChanges( EventArgs.Empty );
			ocSelect.StopRefresh( true );
			projectWizard.WaitAsyncOperation = false;
			OnImmediateChanges( EventArgs.Empty );
			
			// SelectedObjects maps an object type name to a SortedList keyed by object name. Each
			// type reuses its existing filter or gets a new one, and its ObjectNames are replaced
			// by the list keys in sorted order, e.g. keys B and A give { A, B }. Types with no
			// entry here keep the filter they already had.
			foreach( DictionaryEntry entry in ocSelect.SelectedObjects )
			{
				SortedList list = (SortedList)entry.Value;

				ObjectFilter objFilter = projectWizard.ObjectsCollection[ (string)entry.Key ];
				
				if( objFilter == null )
				{
					objFilter = new ObjectFilter();
					objFilter.ObjectType = (string)entry.Key;
					projectWizard.ObjectsCollection.Add( objFilter );
				}

				objFilter.ObjectNames = new string[ list.Count ];

				int i = 0;
				foreach( DictionaryEntry entry2 in list )
				{
					objFilter.ObjectNames[i++] = (string)entry2.Key;
				}
			}
		}

		public void LoadFromXml( System.Xml.XmlTextReader reader )
		{}

		public void SaveToXml( System.Xml.XmlTextWriter writer )
		{}

		protected virtual void OnCanContinueChanged( EventArgs e )
		{
			if( CanContinueChanged != null )
				CanContinueChanged( this, e );
		}

		protected virtual void OnImmediateChanges( EventArgs e )
		{
			if( ImmediateChanges != null )
				ImmediateChanges( this, e );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.ocSelect = new ObjectSelectControl();
			this.SuspendLayout();
			// 
			// ocSelect
			// 
			this.ocSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ocSelect.Location = new System.Drawing.Point(8, 8);
			this.ocSelect.Name = "ocSelect";
			this.ocSelect.ShowHeader = false;
			this.ocSelect.Size = new System.Drawing.Size(479, 252);
			this.ocSelect.TabIndex = 0;
			this.ocSelect.UseFullName = false;
			this.ocSelect.SelectedObjectsChanged += new System.EventHandler(this.ocSelect_SelectedObjectsChanged);
			// 
			// ProjectObjectPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.ocSelect});
			this.DockPadding.All = 8;
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ProjectObjectPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);
		}

		#endregion

		private void TreeView_RefreshNode( object sender, NodeEventArgs e )
		{
			OnCanContinueChanged( EventArgs.Empty );
		}

		private void TreeView_ObjectsLoaded( object sender, System.EventArgs e )
		{
			OnCanContinueChanged( EventArgs.Empty );
		}

		private void TreeView_AsyncError( object sender, AsyncExceptionEventArgs e )
		{
			OnCanContinueChanged( EventArgs.Empty );
		}

		private void ocSelect_SelectedObjectsChanged( object sender, System.EventArgs e )
		{
			OnCanContinueChanged( EventArgs.Empty );
		}
	}
}
