/*
 * Holds the buttons of a DataNavigator and gives them access to the bound data through the owner's
 * CurrencyManager. The manager is not stored here: CurrencyManager, List and BindingList are read
 * from an owner that implements IDataNavigatorOwner each time they are accessed, and they are null
 * when there is no such owner or manager. The owning control calls CurrencyManagerChanged whenever
 * it swaps its manager, and that call refreshes button state. Each named button property fetches
 * its button by type from the DataNavigatorButtonCollection built by the factory override.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;

namespace DevExpress.XtraEditors {
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DataNavigatorButtons : NavigatorButtonsBase {
		private int pageRecordCount;
		public DataNavigatorButtons(INavigatorOwner owner) : base(owner) { 
			// The page size starts at 10; the setter below keeps it above 1.
			pageRecordCount = 10;
		}
		
		protected override NavigatorButtonCollectionBase CreateNavigatorButtonCollection() {
			return new DataNavigatorButtonCollection(this);
		}
		[Browsable(false)]
		public CurrencyManager CurrencyManager {
			get { 
				// Owner can be any INavigatorOwner, but only an IDataNavigatorOwner supplies a
				// manager.
				IDataNavigatorOwner nInfo = Owner as IDataNavigatorOwner;
				if(nInfo != null) return nInfo.CurrencyManager;
				return null;
			}
		}
		protected internal IBindingList BindingList {
			get { 
				// Null when unbound or when the manager's list does not implement IBindingList, as
				// with a plain array.
				if(CurrencyManager == null || !(CurrencyManager.List is IBindingList)) return null;
				return CurrencyManager.List as IBindingList;
			}
		}
		protected internal IList List {
			get { 
				// Returns the manager's list whether or not it supports IBindingList.
				if(CurrencyManager == null) return null;
				return CurrencyManager.List;
			}
		}
		/// <summary>
		/// DataNavigator's CurrencyManager setter calls this after the event handlers have been
		/// moved to the new manager.
		/// </summary>
		public void CurrencyManagerChanged() {
			UpdateButtonsState();
		}
		[DXDescription("DevExpress.XtraEditors.DataNavigatorButtons,PageRecordCount")]		
		override public int PageRecordCount { 
			get { return pageRecordCount;  }
			set { 
				// Values of 1 or less are dropped without error: setting 0 or 1 leaves the earlier
				// count, for example 10, unchanged.
				if(value <= 1) return;
				pageRecordCount = value;
			}
		}
		/// <summary>
		/// Lets the designer skip the First button when its settings are unchanged.
		/// </summary>
		private bool ShouldSerializeFirst() { return First.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.DataNavigatorButtons,First"),
		]
		public NavigatorButton First { get { return ButtonByButtonType(NavigatorButtonType.First); } }

		private bool ShouldSerializePrevPage() { return PrevPage.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.DataNavigatorButtons,PrevPage"),
		]
		public NavigatorButton PrevPage { get { return ButtonByButtonType(NavigatorButtonType.PrevPage); } }

		private bool ShouldSerializePrev() { return Prev.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.DataNavigatorButtons,Prev"),
		]
		public NavigatorButton Prev { get { return ButtonByButtonType(NavigatorButtonType.Prev); } }

		private bool ShouldSerializeNext() { return Next.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.DataNavigatorButtons,Next")
		]
		public NavigatorButton Next { get { return ButtonByButtonType(NavigatorButtonType.Next); } }

		private bool ShouldSerializeNextPage() { return NextPage.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.DataNavigatorButtons,NextPage"),
		]
		public NavigatorButton NextPage { get { return ButtonByButtonType(NavigatorButtonType.NextPage); } }

		private bool ShouldSerializeLast() { return Last.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.DataNavigatorButtons,Last"),
		]
		public NavigatorButton Last { get { return ButtonByButtonType(NavigatorButtonType.Last); } }

		private bool ShouldSerializeAppend() { return Append.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.DataNavigatorButtons,Append"),
		]
		public NavigatorButton Append { get { return ButtonByButtonType(NavigatorButtonType.Append); } }

		private bool ShouldSerializeRemove() { return Remove.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.DataNavigatorButtons,Remove"),
		]
		public NavigatorButton Remove { get { return ButtonByButtonType(NavigatorButtonType.Remove); } }

		/// <summary>
		/// Unlike ControlNavigatorButtons, this class has no Edit property, so EndEdit comes
		/// directly after Remove.
		/// </summary>
		private bool ShouldSerializeEndEdit() { return EndEdit.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.DataNavigatorButtons,EndEdit"),
		]
		public NavigatorButton EndEdit { get { return ButtonByButtonType(NavigatorButtonType.EndEdit); } }

		private bool ShouldSerializeCancelEdit() { return CancelEdit.ShouldSerialize; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DXDescription("DevExpress.XtraEditors.DataNavigatorButtons,CancelEdit"),
		]
		public NavigatorButton CancelEdit { get { return ButtonByButtonType(NavigatorButtonType.CancelEdit); } }
	}
}
