/*
 * A navigator control that moves through an IList or IListSource data source using the
 * CurrencyManager that its BindingContext returns for the DataSource and DataMember pair. Changes
 * to DataSource, DataMember or the binding context all lead to UpdateCurrencyManager, which looks
 * the manager up again and requests a layout update. The CurrencyManager setter moves the
 * ItemChanged and PositionChanged handlers from the old manager to the new one and notifies the
 * buttons; when the source is also an IBindingList, its ListChanged event is hooked as well. Each
 * of these events ends in Buttons.UpdateButtonsState, so the buttons follow the data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors {
	[ToolboxItem(true), ToolboxBitmap(typeof(BaseEdit), "Bitmaps256.DataNavigator.bmp")]
	public class DataNavigator : NavigatorBase, IDataNavigatorOwner {
		private object dataSource;
		private System.Windows.Forms.CurrencyManager currencyManager;
		private string dataMember = string.Empty;

		public DataNavigator() {
		}
		protected override void Dispose(bool disposing) {
			if(disposing) {
				// Assigning null through the property detaches the ItemChanged and PositionChanged
				// handlers from the current manager.
				CurrencyManager = null;
				// The ListChanged handler added in InitBindingList is removed as well, so the list
				// no longer holds a reference to this disposed control.
				if(GetBindingList(DataSource) != null)
					GetBindingList(DataSource).ListChanged -= new ListChangedEventHandler(OnBindingList_ListChanged);
			}
			base.Dispose (disposing);
		}
		[Category("Behavior"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.DataNavigator,Buttons")
		]
		public new DataNavigatorButtons Buttons { 
			// The cast succeeds because the CreateButtons override returns a DataNavigatorButtons.
			get { return ButtonsCore as DataNavigatorButtons;  }
		}
		[
		DXDescription("DevExpress.XtraEditors.DataNavigator,DataSource"),
		DefaultValue(null),
		Category("Data"),
		AttributeProvider(typeof(IListSource))
		]
		public object DataSource {
			get { return dataSource; }
			set {
				// Reference equality is checked first, then Equals, so an equal but distinct
				// source does not re-hook events or rebuild the manager.
				if(value == DataSource) return;
				if(value != null && DataSource != null && DataSource.Equals(value)) return;
				// Values that are neither null, IList nor IListSource are ignored without error,
				// and the previous source stays in place.
				if(IsValidDataSource(value)) {
					// InitDataSource must run before the field is assigned, because it unhooks
					// ListChanged from the old source, which it reads through DataSource.
					InitDataSource(value);
					dataSource = value;
					UpdateCurrencyManager();
				}
			}
		}

		[
		DXDescription("DevExpress.XtraEditors.DataNavigator,Position"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public int Position {
			// -1 means there is no manager; otherwise this is the manager's zero-based position.
			get { return CurrencyManager == null ? -1 : CurrencyManager.Position; }
			// Without a manager the assigned value is dropped.
			set { if(CurrencyManager != null) CurrencyManager.Position = value; }
		}

		[DefaultValue(""),
		 Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor)),
		DXDescription("DevExpress.XtraEditors.DataNavigator,DataMember"),
		Category("Data")]
		public string DataMember {
			get { return dataMember; }
			set {
				if(DataMember == value) return;
				dataMember = value;
				UpdateCurrencyManager();
			}
		}
		
		protected override NavigatorButtonsBase CreateButtons() {
			return new DataNavigatorButtons(this);
		}
		protected override int RecordCount {
			get {
				if(CurrencyManager == null) return 0;
				return CurrencyManager.Count;
			}
		}
		protected override int CurrentRecordIndex {
			get { 
				// Converts to a one-based index for display: position 0 among 5 records gives 1,
				// and an empty or unbound list gives 0.
				if(CurrencyManager == null || RecordCount <= 0) return 0;
				return CurrencyManager.Position + 1;
			}
		}
		protected CurrencyManager CurrencyManager {
			get { return currencyManager; }
			set {
				// Assigning the same manager again is skipped, so handlers are never attached
				// twice.
				if(CurrencyManager == value) return;
				if(CurrencyManager != null) {
					CurrencyManager.ItemChanged -= new ItemChangedEventHandler(CurrencyManagerItemChanged);
					CurrencyManager.PositionChanged -= new EventHandler(CurrencyManagerPositionChanged);
				}
				currencyManager = value; 
				if(value != null) {
					value.ItemChanged += new ItemChangedEventHandler(CurrencyManagerItemChanged);
					value.PositionChanged += new EventHandler(CurrencyManagerPositionChanged);
				}
				// The buttons are notified after the handlers are moved, including when the
				// manager becomes null.
				Buttons.CurrencyManagerChanged();
			}
		}

		protected override void OnBindingContextChanged(EventArgs e) {
			// A new binding context can return a different manager for the same source, so the
			// lookup is repeated before the base class raises the event.
			UpdateCurrencyManager();
			base.OnBindingContextChanged (e);
		}

		#region IDataNavigatorOwner Members
		/// <summary>
		/// The explicit interface member lets DataNavigatorButtons reach the manager while the
		/// class property stays protected.
		/// </summary>
		CurrencyManager IDataNavigatorOwner.CurrencyManager { get { return CurrencyManager; } }
		#endregion
		private void CurrencyManagerItemChanged(object sender, ItemChangedEventArgs e) {
			Buttons.UpdateButtonsState();
		}
		private void CurrencyManagerPositionChanged(object sender, EventArgs e) {
			Buttons.UpdateButtonsState();
		}
		private bool IsValidDataSource(object dataSource) {
			// Null is accepted so the source can be cleared.
			if(dataSource == null) return true;
			if(dataSource is System.Collections.IList) return true;
			if(dataSource is IListSource) return true;
			return false;
		}
		private void UpdateCurrencyManager() {
			// The BindingContext indexer returns a BindingManagerBase; the as-cast gives null when
			// it is not a CurrencyManager, such as a PropertyManager.
			if(DataSource != null && BindingContext != null)
				CurrencyManager = BindingContext[DataSource, DataMember] as CurrencyManager;
			else CurrencyManager = null;
			// LayoutChanged is called even when the lookup returned the same manager.
			LayoutChanged();
		}
		private void InitDataSource(object dataSource) {
			InitBindingList(dataSource);
		}
		private void InitBindingList(object dataSource) {
			// The old source is still in the DataSource property at this point, because the setter
			// assigns the field only after this call.
			if(GetBindingList(DataSource) != null)
				GetBindingList(DataSource).ListChanged -= new ListChangedEventHandler(OnBindingList_ListChanged);
			if(GetBindingList(dataSource) != null)
				GetBindingList(dataSource).ListChanged += new ListChangedEventHandler(OnBindingList_ListChanged);
		}
		private System.ComponentModel.IBindingList GetBindingList(object dataSource) {
			if(dataSource == null || !(dataSource is System.ComponentModel.IBindingList)) return null;
			return dataSource as System.ComponentModel.IBindingList;
		}
		private void OnBindingList_ListChanged(object sender, ListChangedEventArgs e) {
			Buttons.UpdateButtonsState();
		}
	}
}
