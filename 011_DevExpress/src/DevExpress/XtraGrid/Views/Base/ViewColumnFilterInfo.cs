using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.Utils;
using DevExpress.XtraGrid.Drawing;
using DevExpress.Utils.Drawing;
using System.Runtime.Serialization;

namespace DevExpress.XtraGrid.Views.Base {
	/// <summary>
	/// Provides information about the filter criteria applied to a column.
	/// </summary>
	[Serializable]
	public class ViewColumnFilterInfo : ISerializable {		
		/// <summary>
		/// Only the filter and a column name are written, by GetObjectData. The view link and the
		/// resolved column are rebuilt after loading, through ViewFilter.OnDeserialize and
		/// RestoreColumn.
		/// </summary>
		[NonSerialized]
		internal ViewFilter viewFilter;
		[NonSerialized]
		private DevExpress.XtraGrid.Columns.GridColumn column;
		[NonSerialized]
		private ColumnFilterInfo filter;
		[NonSerialized]
		private string columnName;
		/// <summary>
		/// Creates a new instance of the ViewColumnFilterInfo class using the specified column and filter information.
		/// </summary>
		/// <param name="column">A GridColumn object representing the column to be associated with the filter being created.</param>
		/// <param name="filter">A ColumnFilterInfo.ColumnFilterInfo object representing the filter being created.</param>
		public ViewColumnFilterInfo(DevExpress.XtraGrid.Columns.GridColumn column, ColumnFilterInfo filter) {
			this.column = column; 
			this.filter = filter;
		}
		/// <summary>
		/// Gets the column associated with the existing filter.
		/// </summary>
		public DevExpress.XtraGrid.Columns.GridColumn Column { get { return column; } }
		/// <summary>
		/// Specifies the filter criteria applied to a column.
		/// </summary>
		public ColumnFilterInfo Filter {
			get { return filter; }
			set {
				// Null and every value equal to ColumnFilterInfo.Empty collapse to the single
				// Empty instance, so the owner's emptiness check sees one form.
				if(value == null || value.Equals(ColumnFilterInfo.Empty)) value = ColumnFilterInfo.Empty;
				// Assigning the same instance or an equal filter raises no change notification.
				if(Filter == value || Filter.Equals(value)) return;
				filter = value;
				// The owning ViewFilter may remove this item here if the new filter is Empty or of
				// type None.
				OnFilterChanged();
			}
		}
		/// <summary>
		/// Gets whether the filter is empty, i.e. do not refer to an existing column or does not provide any filter information.
		/// </summary>
		public bool IsEmpty { get { return Column == null || Filter.Type == ColumnFilterType.None; } }
		protected internal ViewFilter ViewFilter { get { return viewFilter; } }
		protected void OnFilterChanged() {
			if(ViewFilter != null) ViewFilter.OnFilterChanged(this);
		}		
		/// <summary>
		/// An item whose column is not yet restored writes its pending name, so saving again before
		/// RestoreColumn keeps the column reference. The assembly's short name is recorded so the
		/// formatter can find the type.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo si, StreamingContext context) {
			si.AddValue("Filter", Filter);
			si.AddValue("Column", Column == null ? columnName : Column.Name);
			si.AssemblyName = GetType().Assembly.GetName().Name;
		}		
		/// <summary>
		/// On success the pending name is cleared, so a second call returns false.
		/// ViewFilter.OnDeserialize removes items that return false, so restoring must run once per
		/// load.
		/// </summary>
		internal bool RestoreColumn(GridColumnCollection columns) {
			if(columnName == null || columnName == string.Empty || columns == null) return false;
			GridColumn column = columns.ColumnByName(columnName);
			if(column != null) {
				columnName = string.Empty;
				this.column = column;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Entries are matched by name, and unknown ones are ignored. Column stays null until
		/// RestoreColumn, so IsEmpty is true until then.
		/// </summary>
		internal ViewColumnFilterInfo(SerializationInfo si, StreamingContext context) : this(null, null) {
			foreach(SerializationEntry entry in si) {
				switch(entry.Name) {
					case "Filter":
						filter = (ColumnFilterInfo)entry.Value;
						break;
					case "Column":
						column = null;
						columnName = (string)entry.Value;
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Provides information about the current set of filters applied to a view.
	/// </summary>
	[Serializable, ListBindable(false)]
	public class ViewFilter : CollectionBase, System.ICloneable {
		/// <summary>
		/// This is a nesting counter for BeginUpdate/EndUpdate. Changed is raised only while it is
		/// zero.
		/// </summary>
		[NonSerialized]
		private int lockUpdate;
		[NonSerialized]
		private EventHandler changed;
		/// <summary>
		/// Occurs when the current collection has been changed.
		/// </summary>
		[Description("Occurs when the current collection has been changed.")]
		public event EventHandler Changed { add { changed += value; } remove { changed -= value; } }
		/// <summary>
		/// Initializes a new instance of the ViewFilter class.
		/// </summary>
		public ViewFilter() { 
		}
		/// <summary>
		/// Creates a duplicate of the current ViewFilter object.
		/// </summary>
		public object Clone() {
			ViewFilter filter = new ViewFilter();
			filter.Assign(this, null);
			return filter;
		}
		/// <summary>
		/// Locks the current collection.
		/// </summary>
		public void BeginUpdate() {
			lockUpdate++;
		}
		/// <summary>
		/// Undoes one BeginUpdate without raising Changed, for a batch that is abandoned.
		/// </summary>
		internal void CancelUpdate() {
			lockUpdate--;
		}
		/// <summary>
		/// Unlocks the current collection.
		/// </summary>
		public void EndUpdate() {
			// Only the call that brings the count back to zero raises Changed, once for the whole
			// batch. An unmatched EndUpdate leaves the count negative and suppresses events.
			if(--lockUpdate == 0) {
				OnViewFilterChanged();
			}
		}
		/// <summary>
		/// Returns a string that represents the current collection.
		/// </summary>
		public override string ToString() { return DisplayText; }
		/// <summary>
		/// Adds items to the current collection. 
		/// </summary>
		/// <param name="info">An array of ViewColumnFilterInfo objects to add.</param>
		public void AddRange(ViewColumnFilterInfo[] info) { 
			foreach(ViewColumnFilterInfo i in info) Add(i);
		}
		/// <summary>
		/// Adds a ViewColumnFilterInfo object to the current collection.
		/// </summary>
		/// <param name="info">A ViewColumnFilterInfo object to add.</param>
		/// <returns>The position index of the added object.</returns>
		public int Add(ViewColumnFilterInfo info) {
			// Null items and items without a column or with a None filter are not stored, and -1
			// is returned.
			if(info == null || info.IsEmpty) return -1;
			try {
				return List.Add(info);
			} catch(Exception e) { 
				// An ArgumentOutOfRangeException from the list is reported as -1; every other
				// exception propagates.
				if(e is ArgumentOutOfRangeException) return -1;
				throw;
			}
		}
		/// <summary>
		/// Adds a GridColumn - ColumnFilterInfo pair to the current collection.
		/// </summary>
		/// <param name="column">The column in the pair to add.</param>
		/// <param name="filter">The filter data in the pair to add.</param>
		/// <returns>The position index of the added pair.</returns>
		public int Add(DevExpress.XtraGrid.Columns.GridColumn column, ColumnFilterInfo filter) {
			// This overload keeps at most one item per column. An existing item gets the new
			// filter instead of a second entry.
			ViewColumnFilterInfo info = this[column];
			try {
				// A value filter without a filter string gets its string and display texts
				// computed from the column's view. The passed filter object is modified.
				if(filter.Type == ColumnFilterType.Value && filter.FilterString == string.Empty) UpdateValueFilter(column, filter);
				if(info == null) {
					// A None filter for a column with no item adds nothing.
					if(filter.Type == ColumnFilterType.None) return -1;
					return List.Add(new ViewColumnFilterInfo(column, filter));
				} 
				// A None or Empty filter makes the owner remove this item, and the IndexOf below
				// then returns -1.
				info.Filter = filter;
			} catch(Exception e) {
				if(e is ArgumentOutOfRangeException) return -1;
				throw;
			}
			return IndexOf(info);
		}
		protected void UpdateValueFilter(DevExpress.XtraGrid.Columns.GridColumn column, ColumnFilterInfo filter) {
			// Without a column or view nothing is computed, and the filter stays as passed.
			if(column == null || column.View == null) return;
			string displayText = column.View.GetDisplayTextByColumnValue(column, filter.Value);
			string filterString = column.View.DataController.FilterHelper.CalcColumnFilterStringByValue(column.ColumnHandle, filter.Value, true, column.View.IsRoundDateTime(column));
			filter.SetValueDisplayText(displayText);
			filter.SetFilterString(filterString);
			// A display text already present on the filter is kept.
			if(filter.DisplayText == string.Empty) filter.SetDisplayText(column.View.CalcFilterDisplayText(column, true, displayText, filter.Value));
		}
		/// <summary>
		/// Removes information about the filter associated with the specified column from the current collection.
		/// </summary>
		/// <param name="column">A GridColumn object representing the column to be removed.</param>
		public void Remove(DevExpress.XtraGrid.Columns.GridColumn column) {
			ViewColumnFilterInfo info = this[column];
			if(info != null) Remove(info);
		}
		/// <summary>
		/// Gets the position index of the specified object in the current collection.
		/// </summary>
		/// <param name="info">A ViewColumnFilterInfo object to search for.</param>
		/// <returns>The position index of the specified object, if the search was successful, or -1, otherwise.</returns>
		public int IndexOf(ViewColumnFilterInfo info) { return List.IndexOf(info); }
		/// <summary>
		/// Gets the collection's item that represents the filter criteria associated with the specified column.
		/// </summary>
		[Description("Gets the collection's item that represents the filter criteria associated with the specified column.")]
		public ViewColumnFilterInfo this[DevExpress.XtraGrid.Columns.GridColumn column] { 
			get { 
				// The column is compared by reference, scanning from the end. If
				// Add(ViewColumnFilterInfo) has stored duplicates, the last one wins.
				for(int i = Count - 1; i >= 0; i--) {
					if(this[i].Column == column) return this[i];
				}
				return null;
			} 
		}
		/// <summary>
		/// Gets the total filter expression.
		/// </summary>
		[Description("Gets the total filter expression.")]
		public string Expression { 
			get { 
				string res = string.Empty;
				if(Count == 0) return res;
				foreach(ViewColumnFilterInfo info in this) {
					// Each filter string is parenthesized. Example: "[A] = 1" and "[B] > 2"
					// give "([A] = 1) AND ([B] > 2)".
					if(res.Length > 0) res += " AND ";
					res += "(" + info.Filter.FilterString + ")";
				}
				return res;
			} 
		}
		/// <summary>
		/// Gets the textual representation of the entire filter string.
		/// </summary>
		[Description("Gets the textual representation of the entire filter string.")]
		public string DisplayText {
			get {
				string res = string.Empty;
				if(Count == 0) return res;
				foreach(ViewColumnFilterInfo info in this) {
					// Each part is parenthesized. Example: "(A = 1) AND (B > 2)".
					if(res != "") res += " AND ";
					res += string.Format("({0})", info.Filter.GetDisplayText());
				}
				return res;
			}
		}
		protected internal void OnDeserialize(GridColumnCollection columns) {
			// Iterates backwards so RemoveAt does not shift unvisited items. Items whose column
			// name matches no column are dropped.
			for(int i = Count - 1; i >= 0; i--) {
				if(!this[i].RestoreColumn(columns)) RemoveAt(i); else this[i].viewFilter = this;
			}
		}
		protected internal void Assign(ViewFilter filter, GridColumnCollection columns) {
			// When both collections are empty, no Changed event is raised for the no-op.
			if(filter.Count == 0 && Count == 0) return;
			// Clear and all the adds run under one lock, so listeners get a single Changed at
			// EndUpdate.
			BeginUpdate();
			Clear();
			try {
				GridColumn c;
				foreach(ViewColumnFilterInfo info in filter) {
					// Given a column collection, each column is mapped to its counterpart there,
					// and items with no counterpart are skipped. Filters are cloned, so the two
					// collections share no ColumnFilterInfo.
					c = columns == null ? info.Column : columns.Find(info.Column);
					if(c != null) Add(c, info.Filter.Clone() as ColumnFilterInfo);
				}
			} finally {
				EndUpdate();
			}
		}
		/// <summary>
		/// Gets the collection's item that represents the filter criteria associated with the specified column.
		/// </summary>
		[Description("Gets the collection's item that represents the filter criteria associated with the specified column.")]
		public new ViewColumnFilterInfo this[int index] { get { return List[index] as ViewColumnFilterInfo; } }
		/// <summary>
		/// Removes a ViewColumnFilterInfo object from the current collection.
		/// </summary>
		/// <param name="info">A ViewColumnFilterInfo object to remove from the current collection.</param>
		public void Remove(ViewColumnFilterInfo info) { List.Remove(info); }
		protected override void OnInsertComplete(int position, object item) {
			ViewColumnFilterInfo info = (ViewColumnFilterInfo)item;
			// The back-reference lets later filter edits on the item reach this collection.
			info.viewFilter = this;
			OnViewFilterChanged();
		}
		protected override void OnRemoveComplete(int position, object item) {
			ViewColumnFilterInfo info = (ViewColumnFilterInfo)item;
			info.viewFilter = null;
			OnViewFilterChanged();
		}
		protected override void OnClear() {
			// Clearing the inner list here detaches every item and raises Changed once. An already
			// empty list raises nothing.
			if(InnerList.Count == 0) return;
			foreach(ViewColumnFilterInfo info in this) info.viewFilter = null;
			InnerList.Clear();
			OnViewFilterChanged();
		}
		protected internal void OnFilterChanged(ViewColumnFilterInfo info) {
			// An item whose filter became Empty or None is removed. Removal raises Changed through
			// OnRemoveComplete.
			if(info.Filter.Equals(ColumnFilterInfo.Empty) || info.Filter.Type == ColumnFilterType.None) {
				Remove(info);
				return;
			}
			OnViewFilterChanged();
		}
		/// <summary>
		/// Raises the Changed event.
		/// </summary>
		protected virtual void OnViewFilterChanged() {
			// Suppressed while any BeginUpdate is outstanding.
			if(lockUpdate != 0) return;
			if(changed != null) changed(this, EventArgs.Empty);
        }
	}	
	/// <summary>
	/// Provides properties and methods used to specify and retrieve the set of filter criteria applied to a view.
	/// </summary>
	[Serializable, ListBindable(false)]
	public class ViewFilterCollection : System.Collections.CollectionBase { 
		public new ViewFilter this[int index] { get { return List[index] as ViewFilter; } }
		public int Add(ViewFilter filter) {
			if(!CanAdd(filter)) return -1;
			return List.Add(filter);
		}
		public void Insert(int index, ViewFilter filter) {
			if(!CanAdd(filter)) return;
			List.Insert(index, filter);
		}
		/// <summary>
		/// Null and empty filters are never stored. Insert ignores them silently, and Add returns
		/// -1.
		/// </summary>
		protected virtual bool CanAdd(ViewFilter filter) { return filter != null && filter.Count != 0; }
		/// <summary>
		/// With exactly one entry, the list is offered only if that entry's expression differs from
		/// the active filter's. activeFilter must then be non-null.
		/// </summary>
		internal bool CanShowMRU(ViewFilter activeFilter) {
			if(Count == 0) return false;
			if(Count > 1) return true;
			return this[0].Expression != activeFilter.Expression;
		}
		/// <summary>
		/// A clone goes to the front after any entry with the same expression is removed. The list
		/// is then trimmed from the end to maxCount, so later edits to the filter leave the history
		/// unchanged.
		/// </summary>
		internal void InsertMRU(ViewFilter filter, int maxCount) {
			if(filter == null || filter.Count == 0) return;
			int indexFilter = Find(filter);
			if(indexFilter != -1) RemoveAt(indexFilter);
			Insert(0, filter.Clone() as ViewFilter);
			CheckCount(maxCount);
		}
		/// <summary>
		/// Entries match by expression text, not by reference, so the same strings in the same
		/// order match.
		/// </summary>
		internal int Find(ViewFilter filter) {
			string expression = filter.Expression;
			for(int i = 0; i < Count; i++) {
				if(this[i].Expression == expression) return i;
			}
			return -1;
		}
		public void Remove(ViewFilter filter) { List.Remove(filter); }
		/// <summary>
		/// Iterates backwards, dropping each filter that removing the column leaves empty.
		/// </summary>
		protected internal void Remove(DevExpress.XtraGrid.Columns.GridColumn column) { 
			for(int i = Count - 1; i >= 0; i--) { 
				ViewFilter filter = this[i];
				filter.Remove(column);
				if(filter.Count == 0) RemoveAt(i);
			}
		}
		protected internal void CheckCount(int maxCount) {
			// A negative maxCount counts as zero and clears the list. The oldest entries, at the
			// end, go first.
			maxCount = Math.Max(0, maxCount);
			while(Count > maxCount) RemoveAt(Count - 1);
		}
		/// <summary>
		/// Filters left empty after column restoration are dropped.
		/// </summary>
		protected internal void OnDeserialize(GridColumnCollection columns) { 
			for(int i = Count - 1; i >= 0; i--) {
				ViewFilter filter = this[i];
				filter.OnDeserialize(columns);
				if(filter.Count == 0) RemoveAt(i);
			}
		}
		/// <summary>
		/// Entries are added as clones through Add, so CanAdd applies. In the MRU subclass,
		/// expression duplicates are dropped.
		/// </summary>
		protected internal void Assign(ViewFilterCollection filters) { 
			Clear();
			for(int i = 0; i < filters.Count; i++) {
				Add(filters[i].Clone() as ViewFilter);
			}
		}
	}
	/// <summary>
	/// Provides information about a list of the most recently used filters in the current view.
	/// </summary>
	[Serializable]
	public class MRUViewFilterCollection : ViewFilterCollection { 
		/// <summary>
		/// Expression duplicates are rejected in addition to the base rule.
		/// </summary>
		protected override bool CanAdd(ViewFilter filter) {
			return base.CanAdd(filter) && Find(filter) == -1; 
		}
	}
}
