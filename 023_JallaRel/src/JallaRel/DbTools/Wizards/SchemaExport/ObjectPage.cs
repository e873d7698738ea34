/*
 * Lets the user pick which database objects to export from a tree built on a StructureHierarchy
 * for the wizard's connection and database. LoadState rebuilds that hierarchy only when the
 * wizard's UpdateObjectTree flag is set, which ModePage sets when the mode changes, and clears the
 * flag after a successful rebuild. Hierarchy refresh events, async errors and selection changes
 * all raise CanContinueChanged, so the wizard re-reads CanContinue. CanContinue requires at least
 * one selected object and no refresh in progress. SaveState stops any running refresh, then stores
 * the selection in the wizard's ObjectsCollection as one ObjectFilter per object type.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
#endregion

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	public class ObjectPage : JallaRel.DbTools.Controls.ScalableControl, IWizardPage
	{
		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;
		/// <summary>
		/// Chosen by matching the wizard's ConnectionName; it keeps its previous value when no
		/// connection name matches.
		/// </summary>
		private IDataConnection connection;
		/// <summary>
		/// Handlers are kept in fields so that the same delegate instances can later be detached
		/// from an old hierarchy.
		/// </summary>
		private EventHandler refreshedHandler;
		private NodeEventHandler refreshStartedHandler;
		private AsyncErrorHandler asyncErrorHandler;

		private ObjectSelectControl ocSelect;
		private StructureHierarchy hierarchy;

		public ObjectPage()
		{
			this.InitializeComponent();
			this.refreshStartedHandler = new NodeEventHandler(this.OnRefreshStarted);
			this.refreshedHandler = new System.EventHandler(this.OnRefreshed);
			this.asyncErrorHandler = new AsyncErrorHandler(this.OnAsyncError);

		}

		public string Caption
		{
			get
			{
				return SR.ObjectPage_Caption;
			}
		}

		public string Description
		{
			get
			{
				return SR.ObjectPage_Description;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.BackupObjectPage;
			}
		}

		public bool CanContinue
		{
			get
			{
				// Reads the hierarchy built by LoadState, so it relies on LoadState having run
				// first.
				return this.ocSelect.SelectedObjectsCount > 0 && !this.hierarchy.IsRefreshing;
			}
		}

		public void LoadState(IWizard wizard)
		{
			SchemaExportWizard schemaWizard = wizard as SchemaExportWizard;

			if (schemaWizard == null)
				return;


			if (schemaWizard.UpdateObjectTree)
			{
				foreach (IDataConnection conn in ServiceManager.Connections)
				{
					if (conn.Name == schemaWizard.ConnectionName)
					{
						connection = conn;
						break;
					}
				}

				try
				{
					// Detaching from the old hierarchy stops its events from reaching this page
					// after it is replaced.
					if (this.hierarchy != null)
					{
                        this.hierarchy.RefreshStarted -= this.refreshStartedHandler;
                        this.hierarchy.Refreshed -= this.refreshedHandler;
                        this.hierarchy.AsyncError -= this.asyncErrorHandler;
					}
					this.hierarchy = new StructureHierarchy(connection.ConnectionSupport, schemaWizard.DatabaseName);
                    this.hierarchy.RefreshStarted += this.refreshStartedHandler;
                    this.hierarchy.Refreshed += this.refreshedHandler;
                    this.hierarchy.AsyncError += this.asyncErrorHandler;

					this.ocSelect.InitializeTree(this.hierarchy);
					// Cleared only after InitializeTree succeeds, so after an exception the next
					// LoadState tries again.
					schemaWizard.UpdateObjectTree = false;

				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(this.Parent, ex);
				}
			}
		}

		public void SaveState(IWizard wizard)
		{
			SchemaExportWizard schemaWizard = wizard as SchemaExportWizard;

			if (schemaWizard == null)
				return;
			
			// Each change of WaitAsyncOperation is followed by ImmediateChanges, so listeners see
			// the flag both set and cleared around the blocking StopRefresh(true).
			schemaWizard.WaitAsyncOperation = true;

			OnImmediateChanges(EventArgs.Empty);
			this.ocSelect.StopRefresh(true);

			schemaWizard.WaitAsyncOperation = false;

			OnImmediateChanges(EventArgs.Empty);

			ObjectFilter objFilter;
			string typeName;
			SortedList list;
			int index;
			// Each entry maps a type name to a SortedList keyed by object name. An existing filter
			// for that type is reused and its names replaced, e.g. {"Table": [A, B]} gives
			// ObjectNames ["A", "B"] in sorted order. Types absent from the selection keep any
			// earlier filter.
			foreach (DictionaryEntry entry in this.ocSelect.SelectedObjects)
			{
				list = (SortedList)entry.Value;
				typeName = (string)entry.Key;
				objFilter = schemaWizard.ObjectsCollection[typeName];
				if (objFilter == null)
				{
					objFilter = new ObjectFilter();
					objFilter.ObjectType = typeName;
					schemaWizard.ObjectsCollection.Add(objFilter);
				}

				objFilter.ObjectNames = new string[list.Count];
				index = 0;
				foreach (DictionaryEntry entry2 in list)
				{
					objFilter.ObjectNames[index++] = (string)entry2.Key;
				}
			}
		}

		public void LoadFromXml(System.Xml.XmlTextReader reader)
		{
		}

		public void SaveToXml(System.Xml.XmlTextWriter writer)
		{
		}
		protected virtual void OnCanContinueChanged(System.EventArgs e)
		{
			if (CanContinueChanged != null) CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(System.EventArgs e)
		{
			if (ImmediateChanges != null) ImmediateChanges(this, e);
		}			
		private void InitializeComponent()
		{
			this.ocSelect = new ObjectSelectControl();
			this.SuspendLayout();
			this.ocSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ocSelect.Location = new System.Drawing.Point(8, 8);
			this.ocSelect.Name = "ocSelect";
			this.ocSelect.ShowHeader = false;
			this.ocSelect.Size = new System.Drawing.Size(479, 252);
			this.ocSelect.TabIndex = 0;
			this.ocSelect.UseFullName = false;
			this.ocSelect.SelectedObjectsChanged += new System.EventHandler(this.OnSelectedObjectsChanged);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ocSelect});
			this.DockPadding.All = 8;
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ObjectPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);			
		}
		

		/// <summary>
		/// Refresh start, completion and async errors all change IsRefreshing or the tree, so the
		/// wizard re-queries CanContinue.
		/// </summary>
		private void OnRefreshStarted(object sender, NodeEventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void OnRefreshed(object sender, System.EventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void OnAsyncError(object sender, AsyncExceptionEventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void OnSelectedObjectsChanged(object sender, System.EventArgs e)
		{
			// Selection changes can move SelectedObjectsCount to or from zero.
			OnCanContinueChanged(EventArgs.Empty);
		}
	}
}
