/*
 * A grid control and its grid and card views that add context-menu handling, record positions
 * shifted by a page offset, and an "edit immediately" mode. On mouse down the control hit-tests
 * the view under the cursor and records whether a right-click landed on a menu-capable area. In
 * edit-immediately mode, a click on a cell other than the focused one makes that view read-only
 * until mouse up or leave. The popup menu opens on right mouse up or the Apps key, after
 * BeforeShowPopupMenu is raised. Both views map DbDataRowView rows to their DataRow and refuse
 * editors on read-only DataColumns; the grid view rebuilds its built-in menus as bar-manager
 * popups through ColumnViewHelper.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Card.ViewInfo;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid;

using JallaRel.Common;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Controls
{
	public class CustomGridControl : DevExpress.XtraGrid.GridControl, DevExpress.XtraEditors.INavigatableControl
	{
		public CustomGridControl()
		{
			// Turns off the application-wide default look and feel, so this control's own
			// LookAndFeel settings apply.
			LookAndFeel.UseDefaultLookAndFeel = false;
			// KeyUp opens the menu for the Apps key; MouseUp opens it on right-click when
			// OnMouseDown found a suitable hit area.
			KeyUp += new KeyEventHandler(CustomGridControl_KeyUp);
			MouseUp += new System.Windows.Forms.MouseEventHandler(CustomGridControl_MouseUp);
		}

		/// <summary>
		/// True only when the last mouse-down was a right-click on a menu-capable area of a grid or
		/// card view; every mouse-down resets it.
		/// </summary>
		public bool CanShowMenu
		{
			get
			{
				return m_bShowPopupMenu;
			}
		}

		public PopupMenu PopupMenu
		{
			get
			{
				return popupMenu;
			}
			set
			{
				popupMenu = value;
			}
		}

		/// <summary>
		/// Added to the counts reported to the navigator. With an offset of 100 and 25 rows,
		/// RecordCount is 125 and focused handle 3 is reported as position 103.
		/// </summary>
		public int CurrentPageOffset
		{
			get
			{
				return m_pageOffset;
			}
			set
			{
				m_pageOffset = value;
			}
		}

		/// <summary>
		/// When true, a mouse-down on a cell other than the focused cell makes the view
		/// non-editable until mouse up or leave, so that click cannot open an editor.
		/// </summary>
		public bool EditImmediatelly
		{
			get
			{
				return m_editImmediatelly;
			}
			set
			{
				m_editImmediatelly = value;
			}
		}

		#region INavigatableControl Members

		/// <summary>
		/// Zero when there is no navigation view; otherwise the view's row count plus the page
		/// offset.
		/// </summary>
		int INavigatableControl.RecordCount
		{
			get
			{
				if (NavView == null)
					return 0;

				return NavView.RowCount + m_pageOffset;
			}
		}

		int INavigatableControl.Position
		{
			get
			{
				if (NavView == null)
					return 0;

				// An invalid handle, or one at or past RowCount, reports 0 without the offset.
				int focusedRowHandle = NavView.FocusedRowHandle;
				if (focusedRowHandle == DevExpress.XtraGrid.GridControl.InvalidRowHandle || focusedRowHandle >= NavView.RowCount)
					return 0;

				// The new-item row maps to the last real row. With 10 rows and offset 20 it
				// reports 29; with no rows it reports the offset alone.
				if (focusedRowHandle == DevExpress.XtraGrid.GridControl.NewItemRowHandle)
					return Math.Max(NavView.RowCount - 1, 0) + m_pageOffset;

				return focusedRowHandle + m_pageOffset;
			}
		}

		#endregion

		/// <summary>
		/// If painting throws a DbException, it is traced and painting returns quietly; any other
		/// exception is rethrown.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				base.OnPaint(e);
			}
			catch (Exception ex)
			{
				ProcessException(ex);
			}
		}

		void ProcessException(Exception e)
		{
			if (e is DbException)
				Tracer.WriteException(e);
			else
				throw e;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Cleared first, so a click outside any column view, or on a view that is neither a
			// grid nor a card view, leaves the menu disabled.
			m_bShowPopupMenu = false;

			// Hit-testing uses the current cursor position converted to client coordinates.
			Point point = PointToClient(Cursor.Position);
			ColumnView cv = GetViewAt(point) as ColumnView;
			if (cv == null)
			{
				base.OnMouseDown(e);
				return;
			}

			if (cv is GridView)
			{
				GridHitInfo hitInfo = ((GridView)cv).CalcHitInfo(point);
				// Only a hit inside a data cell can switch the view to read-only for
				// edit-immediately mode.
				if (hitInfo.InRowCell)
					UpdateHighlightRow(cv, hitInfo.Column, hitInfo.RowHandle);

				// Only the right button counts. Rows, cells, row details, the group panel and the
				// filter panel enable the menu; column headers do not.
				m_bShowPopupMenu = (e.Button == MouseButtons.Right &&
					(hitInfo.HitTest == GridHitTest.Row ||
						hitInfo.HitTest == GridHitTest.GroupPanel ||
						hitInfo.HitTest == GridHitTest.FilterPanel ||
						hitInfo.HitTest == GridHitTest.RowCell ||
						hitInfo.HitTest == GridHitTest.RowDetailIndicator ||
						hitInfo.HitTest == GridHitTest.FilterPanelCustomizeButton ||
						hitInfo.HitTest == GridHitTest.RowDetail));
			}
			else
			{
				if (cv is CardView)
				{
					CardHitInfo hitInfo = ((CardView)cv).CalcHitInfo(point);
					if (hitInfo.InField)
						UpdateHighlightRow(cv, hitInfo.Column, hitInfo.RowHandle);

					// For card views, a hit on no element (None) also enables the menu, along with
					// cards, captions and fields.
					m_bShowPopupMenu = (e.Button == MouseButtons.Right &&
						(hitInfo.HitTest == CardHitTest.FieldPopupActionArea ||
							hitInfo.HitTest == CardHitTest.Card ||
							hitInfo.HitTest == CardHitTest.CardCaption ||
							hitInfo.HitTest == CardHitTest.Field ||
							hitInfo.HitTest == CardHitTest.FieldCaption ||
							hitInfo.HitTest == CardHitTest.FieldValue ||
							hitInfo.HitTest == CardHitTest.None));
				}
			}

			// The base handler runs after the view may have been made non-editable, so the view's
			// own click handling sees Editable as false.
			base.OnMouseDown(e);
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave(e);
			// Restores the saved editability once the pointer leaves the control.
			ColumnViewMouseLeave();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// A column header dropped anywhere other than the column panel, filter panel, group
			// panel or a grouped column has its drag cancelled. In card views, or outside any
			// view, cancel stays true.
			if (DevExpress.Utils.Drag.DragController.IsDragging && DevExpress.Utils.Drag.DragController.DragObject is GridColumn)
			{
				bool cancel = true;
				Point point = PointToClient(Cursor.Position);
				ColumnView cv = GetViewAt(point) as ColumnView;
				if (cv is GridView)
				{
					GridHitInfo hitInfo = ((GridView)cv).CalcHitInfo(point);
					cancel = !(hitInfo.InColumnPanel || hitInfo.InFilterPanel || hitInfo.InGroupColumn || hitInfo.InGroupPanel);
				}

				if (cancel)
					DevExpress.Utils.Drag.DragController.CancelDrag();
			}

			base.OnMouseUp(e);
			// Runs after the base handler, so the menu handler on MouseUp still sees the view in
			// its read-only state.
			ColumnViewMouseLeave();
		}

		public override bool PreProcessMessage(ref Message msg)
		{
			// Escape at key-down presses the embedded navigator's CancelEdit button when it is
			// enabled, and returns true to consume the key; all other keys get normal
			// preprocessing.
			if (msg.Msg == Win32Constants.WM_KEYDOWN)
			{
				Keys keyCode = (Keys)(int)msg.WParam;
				if (keyCode == Keys.Escape)
				{
					INavigatorOwner navOwner = (INavigatorOwner)EmbeddedNavigator;
					NavigatorButton cancelButton = EmbeddedNavigator.Buttons.CancelEdit;
					if (cancelButton != null && cancelButton.Enabled && cancelButton.DefaultEnabled)
					{
						navOwner.OnButtonClick(new NavigatorButtonClickEventArgs(cancelButton));
						return true;
					}
				}
			}

			return base.PreProcessMessage(ref msg);
		}

		/// <summary>
		/// Returns the focused view. When the data source is a DataSet with more than one table or
		/// an IList with more than one item, and the focused row can expand, it returns the first
		/// detail view of that row instead.
		/// </summary>
		public ColumnView GetViewToExport()
		{
			ColumnView view = (ColumnView)FocusedView;

			bool hasRelations = false;
			if (DataSource is DataSet && ((DataSet)DataSource).Tables.Count > 1)
				hasRelations = true;
			else if (DataSource is IList && ((IList)DataSource).Count > 1)
				hasRelations = true;

			if (hasRelations && view is GridView && ((GridView)view).ViewRepository.Views.Count > 0 && ((GridView)view).CanExpandMasterRow(view.FocusedRowHandle))
			{
				// GetDetailView returns a view only for an expanded master row, so the row is
				// expanded first.
				if (!((GridView)view).GetMasterRowExpanded(view.FocusedRowHandle))
					((GridView)view).SetMasterRowExpanded(view.FocusedRowHandle, true);

				view = (ColumnView)((GridView)view).GetDetailView(view.FocusedRowHandle, 0);
			}

			return view;
		}

		public bool CanSelectAll
		{
			get
			{
				ColumnView cv = FocusedView as ColumnView;
				// Needs a column view with at least one row, and the control itself must have
				// focus.
				return cv != null && cv.RowCount > 0 && Focused;
			}
		}

		public void SelectAll()
		{
			((ColumnView)FocusedView).SelectAll();
		}

		/// <summary>
		/// Applies only when the focus moves to another row or column. It closes any open editor,
		/// saves Editable, turns it off and remembers the view for ColumnViewMouseLeave.
		/// </summary>
		private void UpdateHighlightRow(ColumnView cv, GridColumn column, int rowHandle)
		{
			if (m_editImmediatelly)
			{
				if (cv.FocusedRowHandle != rowHandle || !object.ReferenceEquals(cv.FocusedColumn, column))
				{
					if (cv.IsEditing)
						cv.CloseEditor();

					m_saveEditable = cv.OptionsBehavior.Editable;
					cv.OptionsBehavior.Editable = false;
					m_hiddenView = cv;
				}
			}
		}

		private void ColumnViewMouseLeave()
		{
			// Does nothing unless a view was made non-editable by UpdateHighlightRow.
			if (m_editImmediatelly && m_hiddenView != null)
			{
				m_hiddenView.OptionsBehavior.Editable = m_saveEditable;
				m_hiddenView = null;
			}
		}

		private void DoShowMenu(Point location)
		{
			// Nothing happens without an assigned menu. Subscribers to BeforeShowPopupMenu run
			// before the menu appears and receive its screen location.
			if (popupMenu != null)
			{
				OnBeforeShowPopupMenu(location);
				popupMenu.ShowPopup(location);
			}
		}

		private bool m_bShowPopupMenu;
		private PopupMenu popupMenu;

		protected void OnBeforeShowPopupMenu(Point point)
		{
			if (BeforeShowPopupMenu != null)
			{
				BeforeShowPopupMenu(this, point);
			}
		}

		public event ShowPopupMenuHandler BeforeShowPopupMenu;

		/// <summary>
		/// The Apps key shows the menu at the control's top-left corner, in screen coordinates.
		/// </summary>
		private void CustomGridControl_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Apps)
				DoShowMenu(PointToScreen(System.Drawing.Point.Empty));
		}

		private void CustomGridControl_MouseUp(object sender, MouseEventArgs e)
		{
			// The menu opens at the cursor, and only if the preceding mouse-down enabled it.
			if (e.Button == MouseButtons.Right)
			{
				if (CanShowMenu)
					DoShowMenu(System.Windows.Forms.Cursor.Position);
			}
		}

		private int m_pageOffset;
		private bool m_editImmediatelly;
		/// <summary>
		/// The view made non-editable by UpdateHighlightRow, or null; m_saveEditable holds its
		/// previous Editable value.
		/// </summary>
		private ColumnView m_hiddenView;
		private bool m_saveEditable;
	}

	public class CustomGridView : GridView
	{
		/// <summary>
		/// The helper sets the border style and enables multi-select before the event handlers are
		/// attached.
		/// </summary>
		public CustomGridView()
		{
			this._helper = CreateColumnViewHelper();
			HookEvents();
		}

		public ColumnViewHelper Helper
		{
			get { return _helper; }
		}

		/// <summary>
		/// When set, the next focused-row change is skipped and the flag is cleared, so it
		/// suppresses exactly one change.
		/// </summary>
		public bool KeepSelection
		{
			get { return _keepSelection; }
			set { _keepSelection = value; }
		}

		/// <summary>
		/// Called from the constructor; derived views may override it to supply another helper.
		/// </summary>
		protected virtual ColumnViewHelper CreateColumnViewHelper()
		{
			return new ColumnViewHelper(this);
		}

		private void HookEvents()
		{
			SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(CustomGridView_SelectionChanged);
			ShowingEditor += new CancelEventHandler(CustomGridView_ShowingEditor);
		}

		/// <summary>
		/// A row wrapped in a DbDataRowView returns its underlying Row; any other row uses the base
		/// lookup.
		/// </summary>
		public override System.Data.DataRow GetDataRow(int rowHandle)
		{
			object row = GetRow(rowHandle);

			if (row is DbDataRowView)
				return (row as DbDataRowView).Row;

			return base.GetDataRow(rowHandle);
		}

		/// <summary>
		/// Views the grid creates from this one are also CustomGridView and use the same grid
		/// control.
		/// </summary>
		protected override BaseView CreateInstance()
		{
			CustomGridView gridView = new CustomGridView();
			gridView.SetGridControl(GridControl);
			return gridView;
		}

		protected override void DoChangeFocusedRowInternal(int newRowHandle, bool updateCurrentRow)
		{
			if (_keepSelection)
			{
				_keepSelection = false;
				return;
			}
			base.DoChangeFocusedRowInternal(newRowHandle, updateCurrentRow);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				SelectionChanged -= new DevExpress.Data.SelectionChangedEventHandler(CustomGridView_SelectionChanged);
				if (_helper != null)
				{
					_helper.Dispose();
					_helper = null;
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The helper's BarManager must be set. With no manager, or for user menus, no menu appears
		/// at all, because e.Allow is always cleared.
		/// </summary>
		protected override void DoShowGridMenu(GridMenuEventArgs e)
		{
			ColumnViewHelper.DoShowGridMenu(_helper.BarManager, e);
		}

		protected override void RaiseInvalidValueException(DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e)
		{
			// A null value shows as NULL; for example, the value 12x gives "Value '12x' is not
			// valid".
			e.ErrorText = String.Format("Value '{0}' is not valid", e.Value == null ? "NULL" : e.Value.ToString());
			base.RaiseInvalidValueException(e);
		}

		protected override DevExpress.XtraGrid.Filter.FilterCustomDialog CreateCustomFilterDialog(GridColumn column)
		{
			DevExpress.XtraGrid.Filter.FilterCustomDialog dialog = base.CreateCustomFilterDialog(column);
			// Styles the filter dialog with the window style from the window service.
			WinUtils.SetDevExpressControlsStyle(dialog, ServiceManager.Windows.Style);

			return dialog;
		}

		void CustomGridView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			// Repaints the focused row when a refresh happens during multi-selection with exactly
			// two rows selected.
			if (e.Action == System.ComponentModel.CollectionChangeAction.Refresh && State == GridState.MultiSelection &&
				SelectedRowsCount == 2)
			{
				InvalidateRow(FocusedRowHandle);
			}
		}

		private void CustomGridView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The editor is refused for a read-only DataColumn. If there is no DataRow, no focused
			// column or no column with a matching name, the default applies.
			DataRow row = GetDataRow(FocusedRowHandle);
			GridColumn focusedColumn = FocusedColumn;
			if (row != null && focusedColumn != null)
			{
				DataColumn column = row.Table.Columns[focusedColumn.FieldName];

				if (column != null)
					e.Cancel = column.ReadOnly;
			}
		}

		ColumnViewHelper _helper;
		bool _keepSelection;
	}

	/// <summary>
	/// Holds the view and an optional BarManager, and turns built-in grid menus into bar-manager
	/// popups.
	/// </summary>
	public class ColumnViewHelper
	{
		protected DevExpress.XtraGrid.Views.Base.ColumnView view;
		protected DevExpress.XtraBars.BarManager barManager;

		public ColumnViewHelper(DevExpress.XtraGrid.Views.Base.ColumnView view)
		{
			this.view = view;

			// Borderless only when the window service is loaded and its style is Office2007; the
			// service is read only after the load check passes.
			if (ServiceManager.IsServiceLoaded(typeof(IWindowService)) && ServiceManager.Windows.Style == VisualStyle.Office2007)
				view.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			else
				view.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;

			view.OptionsSelection.MultiSelect = true;
		}

		/// <summary>
		/// Only drops the view reference; the BarManager is left as it is.
		/// </summary>
		public void Dispose()
		{
			view = null;
		}

		public static void DoShowGridMenu(BarManager barManager, GridMenuEventArgs e)
		{
			PopupMenu popupMenu = DoShowGridMenu(barManager, e.MenuType, e.Menu);
			// The grid's own menu is always suppressed, and the rebuilt popup is shown at the
			// event point converted to screen coordinates.
			e.Allow = false;
			if (popupMenu != null)
				popupMenu.ShowPopup(e.Menu.View.GridControl.PointToScreen(e.Point));
		}

		/// <summary>
		/// Builds a new popup on each call. It copies each item's caption, image, enabled state,
		/// check state and group separator, and skips the group-by-box item.
		/// </summary>
		private static PopupMenu DoShowGridMenu(BarManager barManager, GridMenuType menuType, GridViewMenu menu)
		{
			if (menuType == GridMenuType.User || barManager == null)
				return null;

			DevExpress.XtraBars.PopupMenu popup = new DevExpress.XtraBars.PopupMenu(barManager);
			for (int i = 0; i < menu.Items.Count; i++)
			{
				DXMenuItem item = menu.Items[i];
				if (item.Tag is GridStringId && (GridStringId)item.Tag == GridStringId.MenuColumnGroupByBox)
					continue;

				BarButtonItem barItem = new BarButtonItem(barManager, item.Caption);
				if (item.Image != null)
				{
					// ImageIndex is cleared so the item's Glyph is used instead of the manager's
					// image list.
					barItem.ImageIndex = -1;
					barItem.Glyph = item.Image;
				}

				barItem.Enabled = item.Enabled;
				// Every button uses Check style, so only DXMenuCheckItem entries can show as
				// pressed.
				barItem.ButtonStyle = BarButtonStyle.Check;
				if (item is DXMenuCheckItem)
					barItem.Down = ((DXMenuCheckItem)item).Checked;

				popup.AddItem(barItem);
				// The item's first link exists only after AddItem, so BeginGroup is set
				// afterwards.
				barItem.Links[0].BeginGroup = item.BeginGroup;
				// The original menu item is kept in Tag so a click can be forwarded to it.
				barItem.Tag = menu.Items[i];
				barItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(PopupMenu_ItemClick);
			}
			return popup;
		}

		/// <summary>
		/// Runs the original item's click, so the grid performs its built-in action.
		/// </summary>
		protected static void PopupMenu_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			((DXMenuItem)e.Item.Tag).GenerateClickEvent();
		}

		public DevExpress.XtraBars.BarManager BarManager
		{
			get { return barManager; }
			set { barManager = value; }
		}
	}

	public class CustomCardView : CardView
	{
		public CustomCardView()
		{
			// The helper sets the border and multi-select; the card options below follow it.
			this._helper = CreateColumnViewHelper();

			OptionsBehavior.AllowExpandCollapse = true;
			OptionsBehavior.AutoFocusNewCard = true;
			OptionsBehavior.AutoHorzWidth = false;
			OptionsBehavior.FieldAutoHeight = true;
			OptionsBehavior.ImmediateUpdateRowPosition = true;

			OptionsSelection.MultiSelect = true;

			OptionsView.ShowCardCaption = true;
			OptionsView.ShowCardExpandButton = true;
			OptionsView.ShowEmptyFields = true;
			OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Default;
			OptionsView.ShowHorzScrollBar = true;
			OptionsView.ShowLines = false;
			OptionsView.ShowQuickCustomizeButton = true;

			VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;
			// The card caption format comes from the string resources.
			CardCaptionFormat = StringsRes.CardCaptionFormat;

			HookEvents();
		}

		public ColumnViewHelper Helper
		{
			get { return _helper; }
		}

		protected virtual ColumnViewHelper CreateColumnViewHelper()
		{
			return new ColumnViewHelper(this);
		}

		/// <summary>
		/// Views the grid creates from this one are also CustomCardView and use the same grid
		/// control.
		/// </summary>
		protected override BaseView CreateInstance()
		{
			CustomCardView cardView = new CustomCardView();
			cardView.GridControl = GridControl;
			return cardView;
		}

		void CustomCardView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			// Each selection change repaints the focused card.
			this.InvalidateCard(FocusedRowHandle);
		}

		public override System.Data.DataRow GetDataRow(int rowHandle)
		{
			object row = GetRow(rowHandle);

			if (row is DbDataRowView)
				return (row as DbDataRowView).Row;

			return base.GetDataRow(rowHandle);
		}

		protected override DevExpress.XtraGrid.Filter.FilterCustomDialog CreateCustomFilterDialog(GridColumn column)
		{
			DevExpress.XtraGrid.Filter.FilterCustomDialog dialog = base.CreateCustomFilterDialog(column);
			WinUtils.SetDevExpressControlsStyle(dialog, ServiceManager.Windows.Style);

			return dialog;
		}

		/// <summary>
		/// Supplies the custom quick-customization form, whose popup behavior depends on the IDE
		/// type.
		/// </summary>
		protected override CardQuickCustomizationForm CreateCardQuickCustomizationForm()
		{
			return new CustomCardQuickCustomizationForm(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				SelectionChanged -= new DevExpress.Data.SelectionChangedEventHandler(CustomCardView_SelectionChanged);

				if (_helper != null)
				{
					_helper.Dispose();
					_helper = null;
				}
			}

			base.Dispose(disposing);
		}

		private void HookEvents()
		{
			SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(CustomCardView_SelectionChanged);
			ShowingEditor += new CancelEventHandler(CustomCardView_ShowingEditor);
		}

		void CustomCardView_ShowingEditor(object sender, CancelEventArgs e)
		{
			// Refuses the editor on a read-only DataColumn, matched by the focused column's
			// FieldName.
			DataRow row = GetDataRow(FocusedRowHandle);
			GridColumn focusedColumn = FocusedColumn;
			if (row != null && focusedColumn != null)
			{
				DataColumn column = row.Table.Columns[focusedColumn.FieldName];

				if (column != null)
					e.Cancel = column.ReadOnly;
			}
		}

		ColumnViewHelper _helper;
	}

	class CustomCardQuickCustomizationForm : DevExpress.XtraGrid.Views.Card.CardQuickCustomizationForm
	{
		public CustomCardQuickCustomizationForm(DevExpress.XtraGrid.Views.Card.CardView view) : base(view) {}

		protected override DevExpress.XtraEditors.Repository.RepositoryItemPopupBase CreateRepositoryItem()
		{
			DevExpress.XtraEditors.Repository.RepositoryItemPopupBase item = base.CreateRepositoryItem();
			// For any IDE type except the studio type, the customization popup closes on a mouse
			// click outside it; the base item is cast to a popup container edit for this.
			if ((string)ServiceManager.Globals[ConfigRes.IdeType] != ConfigRes.IdeTypeStudio)
				((DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit)item).CloseOnOuterMouseClick = true;

			return item;
		}
	}
}
