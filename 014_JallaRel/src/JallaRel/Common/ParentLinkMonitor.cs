/*
 * Watches the current row of a master list and reports a change of its parent-column values to a
 * detail callback. The Link and Owner setters pick the source and the control. UpdateEventHandlers
 * gets a CurrencyManager for that pair, subscribes to it, reads the named columns from the current
 * DbDataRowView and calls the callback when they differ from the stored value. List changes on the
 * source, and current-row changes on the manager, run UpdateEventHandlers again, so all paths
 * share masterSource, linkOwner, masterMgr and old_master_data_value.
 */
using System; 
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using JallaRel.Data;

namespace JallaRel.Common
{
	class ParentLinkMonitor : IDisposable
	{
		/// <summary>
		/// Link is assigned last so its setter, which calls UpdateEventHandlers, sees masterControl
		/// and onDetailChanged already set; a null link leaves everything unsubscribed because the
		/// setter's condition is false.
		/// </summary>
		public ParentLinkMonitor(DbDataTable link, Control owner, OnMasterChangedEventHandler onDetailChanged)
		{
			this.onDetailChanged = onDetailChanged;
			masterControl = owner;
			Link = link;
		}

		void IDisposable.Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The finalizer runs this same path, so currency-manager and list-changed handlers are
		/// detached either way.
		/// </summary>
		private void Dispose(bool disposing)
		{
			Unsubscribe();

			if (masterSource != null)
				linkListChanged -= new ListChangedEventHandler(linkListChangedHandler);
		}

		~ParentLinkMonitor()
		{
			Dispose(false);
		}

		/// <summary>
		/// Returns false, and drops the currency-manager handlers, when the owner control is
		/// missing or disposed or IsControl fails.
		/// </summary>
		private bool HandleOwnerDestroyed()
		{
			if (masterControl == null || masterControl.IsDisposed)
			{
				Unsubscribe();
				return false;
			}
			if (!IsControl)
			{
				Unsubscribe();
				return false;
			}
			return true;
		}

		void PMMetaDataChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// masterMgr keeps its value, so UpdateEventHandlers must call this before replacing it or
		/// the old manager keeps firing into this object.
		/// </summary>
		void Unsubscribe()
		{
			if (masterMgr != null)
			{
                masterMgr.CurrentChanged -= new EventHandler(MasterCurrencyManagerCurrentChanged);
                masterMgr.PositionChanged -= new EventHandler(PMMetaDataChanged);
                masterMgr.MetaDataChanged -= new EventHandler(PMMetaDataChanged);
			}
		}

		internal object LinkOwner
		{
			get
			{
				return linkOwner;
			}
		}

		public string[] ParentColumnNames
		{
			get
			{
				return masterColumnNames;
			}
			set
			{
				masterColumnNames = value;
				masterDataValue();
			}
		}

		/// <summary>
		/// Only a DbDataTable reports an owner; any other source, such as a DataLink, gives null.
		/// </summary>
		static object GetListSourceOwner(IListSource li)
		{
			if (li is DbDataTable)
			{
				return ((DbDataTable)li).Owner;
			}
			return null;
		}

		/// <summary>
		/// A source that supplies its own CurrencyManager is enough; otherwise a source and a live
		/// owner are needed, and any non-null owner is expected to be a Control.
		/// </summary>
		private bool IsControl
		{
			get
			{
				ICurrencyManagerProvider icmp = masterSource as ICurrencyManagerProvider;
				if (icmp != null)
				{
					return true;
				}
				if (masterSource == null ||
					linkOwner == null || ((Control)linkOwner).IsDisposed)
				{
					return false;
				}
				return true;
			}
		}

		private CurrencyManager MasterCurrencyManager
		{
			get
			{
				ICurrencyManagerProvider icmp = masterSource as ICurrencyManagerProvider;
				if (icmp != null)
				{
					// if its a control, just use it, otherwise use the control 
					return icmp.CurrencyManager;
				}
				else if (masterSource != null && linkOwner is Control)
				{
					// The owner's BindingContext returns the manager for this source, so master
					// and detail share one position.
					BindingContext bc = ((Control)linkOwner).BindingContext;
					return ((CurrencyManager)bc[masterSource]);
				}
				return null;

			}
		}

		public IListSource Link
		{
			set
			{
				// Re-links when the source instance changes or when the same table now reports a
				// different owner.
				if (!ReferenceEquals(masterSource, value) ||
					((value != null) && (GetListSourceOwner(value) != linkOwner)))
				{
					// stop listening for changes to the old source table
					linkListChanged -= new ListChangedEventHandler(linkListChangedHandler);
					masterSource = value;
					linkOwner = null;
					if (value != null)
						linkOwner = GetListSourceOwner(value);
					// start listening for chnages
					linkListChanged += new ListChangedEventHandler(linkListChangedHandler);
					UpdateEventHandlers();
				}
			}
		}

		public object Owner
		{
			set
			{
				if (!ReferenceEquals(masterControl, value as Control))
				{
					masterControl = value as Control;
					UpdateEventHandlers();
				}
			}
		}

		public void UpdateEventHandlers()
		{
			// A table whose owner changed since linking is re-linked first, refreshing linkOwner
			// and the list subscription.
			if ((masterSource != null) && (GetListSourceOwner(masterSource) != linkOwner))
				Link = masterSource;

			if (masterControl != null && IsControl)
			{
				Unsubscribe();

				masterMgr = MasterCurrencyManager;
				if (masterMgr != null)
				{
					// listen to the position change event
					masterMgr.CurrentChanged += new EventHandler(MasterCurrencyManagerCurrentChanged);
					masterMgr.PositionChanged += new EventHandler(PMMetaDataChanged);
					// listen to the Meta data change evnt:  this is for when the gridTiems change
					masterMgr.MetaDataChanged += new EventHandler(PMMetaDataChanged);
				}
				object newMasterValue = null;
				if (onDetailChanged != null)
				{
					newMasterValue = masterDataValue();
					// MasterDataValueChanged returns true when the values are equal, so the
					// callback runs only when they differ, after the new value is stored.
					if (!MasterDataValueChanged(newMasterValue))
					{
						old_master_data_value = newMasterValue;
						onDetailChanged(masterSource, masterMgr.Position);
					}                       

				}
			}
			else
			{
				// Clearing the stored value means the next successful attach compares against
				// null.
				old_master_data_value = null;
			}

		}

		/// <summary>
		/// With one column "Id" holding 5 the result is 5; with "Id" and "Code" it is object[] {5,
		/// "A"}; it is null with no manager, a negative position, no column names, or a current
		/// item that is not a DbDataRowView.
		/// </summary>
		object masterDataValue()
		{
			object dataItem = null;
			if (masterMgr != null && masterMgr.Position >= 0 && masterColumnNames != null && masterColumnNames.Length > 0)
			{
				DbDataRowView drv = masterMgr.Current as DbDataRowView;
				if (drv != null)
				{
					DataRow dr = drv.Row;
					if (masterColumnNames.Length > 1)
					{
						dataItem = new object[masterColumnNames.Length];
					}
					for (int i = 0; i < masterColumnNames.Length; i++)
					{
						if (masterColumnNames.Length > 1)
							((object[])dataItem)[i] = dr[masterColumnNames[i]];
						else
							dataItem = dr[masterColumnNames[i]];
					}
				}
			}
			return dataItem;
		}

		/// <summary>
		/// Equality rules: two nulls match, one null never does, arrays of equal length match
		/// element by element with Equals, anything else uses Equals.
		/// </summary>
		bool MasterDataValueChanged(object newMasterValue)
		{
			if (newMasterValue == null && old_master_data_value == null)
				return true;
			if (newMasterValue == null || old_master_data_value == null)
				return false;
			if (newMasterValue == DBNull.Value && old_master_data_value == DBNull.Value)
				return true;

			// handle arrays
			object[] newArray = newMasterValue as object[];
			object[] oldArray = old_master_data_value as object[];
			if (newArray != null && oldArray != null)
			{
				// new length does not match old length
				if (newArray.Length != oldArray.Length)
					return false;
				for (int i = 0; i < newArray.Length; i++)
				{
					// if item has changed
					if (!Equals(newArray[i], oldArray[i]))
						return false;
				}
				return true;
			}
			return Equals(newMasterValue, old_master_data_value);
		}

		/// <summary>
		/// For WinForms add parent current change event
		/// </summary>
		void MasterCurrencyManagerCurrentChanged(object sender, EventArgs e)
		{
			HandleOwnerDestroyed();
			UpdateEventHandlers();
		}

		/// <summary>
		/// Routes the handler to the table's binding list or to the DataLink; any other source type
		/// is silently ignored, and both accessors read masterSource, so it must be unchanged
		/// between add and remove.
		/// </summary>
		private event ListChangedEventHandler linkListChanged
		{
			add
			{
				DbDataTable dataTable = masterSource as DbDataTable;
				if (dataTable != null)
				{
					((IBindingList)((IListSource)dataTable).GetList()).ListChanged += value;
					return;
				}
				DataLink dataLink = masterSource as DataLink;
				if (dataLink != null)
					dataLink.ListChanged += value;
			}
			remove
			{
				DbDataTable dataTable = masterSource as DbDataTable;
				if (dataTable != null)
				{
					((IBindingList)((IListSource)dataTable).GetList()).ListChanged -= value;
					return;
				}
				DataLink dataLink = masterSource as DataLink;
				if (dataLink != null)
					dataLink.ListChanged -= value;
			}
		}

		void linkListChangedHandler(object sender, ListChangedEventArgs e)
		{
			bool found = false;
			// Reset and delete always refresh; add and change refresh only at the current
			// position; a property change refreshes only when its name matches a parent column,
			// ignoring case.
			switch (e.ListChangedType)
			{
				case ListChangedType.Reset:
				case ListChangedType.ItemDeleted:
					found = true;
					break;
				case ListChangedType.ItemAdded:
					// new master has been added, and it is the current position
					if (masterMgr != null && e.NewIndex == masterMgr.Position)
						found = true;
					break;
				case ListChangedType.ItemChanged:
					// if the master item changed, we need to update as well
					if (masterMgr != null && e.NewIndex == masterMgr.Position)
						found = true;
					break;
				case ListChangedType.PropertyDescriptorChanged:
					if (e.PropertyDescriptor != null)
						// check to see if the property changed is one of the linked properties						
						for (int i = 0; i < masterColumnNames.Length; i++)
							if (0 == String.Compare(e.PropertyDescriptor.Name, masterColumnNames[i], true))
							{
								found = true;
								break;
							}
					break;
			}
			if (found)
				UpdateEventHandlers();
		}

		/// <summary>
		/// Returns -1 until a currency manager has been found.
		/// </summary>
		public int MasterPosition
		{
			get
			{
				if (masterMgr != null)
					return masterMgr.Position;
				else
					return -1;
			}
		}

		Control masterControl;

		IListSource masterSource;
		object linkOwner;
		string[] masterColumnNames;

		CurrencyManager masterMgr;
		OnMasterChangedEventHandler onDetailChanged;
		/// <summary>
		/// Last value passed to the callback, or stored when the monitor could not attach.
		/// </summary>
		object old_master_data_value = null;
	}
}
