/*
 * Builds the extra controls of the session monitor and handles their events: disconnect and trace
 * menu buttons, each paired with an Alt twin on the same click handler, and a two-page tab control
 * whose pages share one cursors grid. Changing tabs moves that single grid between the cursors
 * panel and the statistics page. It then reloads through UpdateAdditional and
 * AfterUpdateAdditional. Focused-row changes record the key of the focused row, and RestoreFilter
 * uses it to re-focus the same row after a reload. InitializeComponent must run before DoLocalize,
 * which writes captions onto the items it creates.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;

using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using JallaRel.DbTools.Oracle;
using System.ComponentModel;
using DevExpress.XtraBars;
using System.Drawing.Design;

using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Common;

internal partial class SessionMonitorView
{
	/// <summary>
	/// Chooses which ALTER SYSTEM statement GetKillerAction builds: KILL SESSION or DISCONNECT
	/// SESSION.
	/// </summary>
	private enum KillMode
	{
		Kill = 0,
		Disconnect = 1 // WITH CLAUSE "POST_TRANSACTION"
	}

	/// <summary>
	/// Creates the tab pages, splitter, cursors grid and six buttons, and hooks them into
	/// barManager, barPopupMenu, barPopupMenuDataGrid, panelCenter and gridViewSessions, which must
	/// already exist. Every button starts disabled until UpdateButtons enables it. Links go in at
	/// menu positions 2, 4 and 5, and the true flag on the trace-enable link starts a new group.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();

		this.barButtonDisconnectSesion = new DevExpress.XtraBars.BarButtonItem();
		this.barButtonDisconnectSesionAlt = new DevExpress.XtraBars.BarButtonItem();

		this.barButtonTraceEnable = new DevExpress.XtraBars.BarButtonItem();
		this.barButtonTraceEnableAlt = new DevExpress.XtraBars.BarButtonItem();

		this.barButtonTraceDisable = new DevExpress.XtraBars.BarButtonItem();
		this.barButtonTraceDisableAlt = new DevExpress.XtraBars.BarButtonItem();

		this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
		this.tpCursors = new Crownwood.DotNetMagic.Controls.TabPage();
		this.tpStatistic = new Crownwood.DotNetMagic.Controls.TabPage();
		this.pnAreaCursors = new System.Windows.Forms.Panel();
		this.splitterCursors = new System.Windows.Forms.Splitter();
		this.gridControlCursors = new DevExpress.XtraGrid.GridControl();
		this.gridViewCursors = new DevExpress.XtraGrid.Views.Grid.GridView();
		((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.barPopupMenuDataGrid)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.gridControlCursors)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.gridViewCursors)).BeginInit();
		this.tabControl.SuspendLayout();
		this.tpCursors.SuspendLayout();
		this.tpStatistic.SuspendLayout();
		this.pnAreaCursors.SuspendLayout();
		this.SuspendLayout();

		this.gridViewSessions.CustomDrawCell += new RowCellCustomDrawEventHandler(GridView_CustomDrawCell);

		this.panelCenter.Controls.Add(this.tabControl);

		this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
																			 this.barButtonDisconnectSesionAlt,
																			 this.barButtonDisconnectSesion,
																			 this.barButtonTraceEnableAlt,
																			 this.barButtonTraceEnable,
																			 this.barButtonTraceDisableAlt,
																			 this.barButtonTraceDisable});

		this.barPopupMenu.LinksPersistInfo.Insert(2, new LinkPersistInfo(this.barButtonDisconnectSesion));
		this.barPopupMenu.LinksPersistInfo.Insert(4, new LinkPersistInfo(this.barButtonTraceEnable, true));
		this.barPopupMenu.LinksPersistInfo.Insert(5, new LinkPersistInfo(this.barButtonTraceDisable));

		this.barButtonDisconnectSesion.Enabled = false;
		this.barButtonDisconnectSesion.Id = 17;
		this.barButtonDisconnectSesion.Name = "btDisconnectSession";
		this.barButtonDisconnectSesion.ItemClick += new ItemClickEventHandler(SessionActionItemClick);

		this.barButtonDisconnectSesionAlt.Enabled = false;
		this.barButtonDisconnectSesionAlt.ItemClick += new ItemClickEventHandler(SessionActionItemClick);

		this.barButtonTraceEnable.Enabled = false;
		this.barButtonTraceEnable.Id = 18;
		this.barButtonTraceEnable.Name = "btTraceEnable";
		this.barButtonTraceEnable.ItemClick += new ItemClickEventHandler(barButtonTraceEnable_ItemClick);

		this.barButtonTraceEnableAlt.Enabled = false;
		this.barButtonTraceEnableAlt.ItemClick += new ItemClickEventHandler(barButtonTraceEnable_ItemClick);

		this.barButtonTraceDisable.Enabled = false;
		this.barButtonTraceDisable.Id = 19;
		this.barButtonTraceDisable.Name = "btTraceDisable";
		this.barButtonTraceDisable.ItemClick += new ItemClickEventHandler(barButtonTraceDisable_ItemClick);

		this.barButtonTraceDisableAlt.Enabled = false;
		this.barButtonTraceDisableAlt.ItemClick += new ItemClickEventHandler(barButtonTraceDisable_ItemClick);

		this.barPopupMenuDataGrid.LinksPersistInfo.Insert(2, new LinkPersistInfo(this.barButtonDisconnectSesion));
		this.barPopupMenuDataGrid.LinksPersistInfo.Insert(4, new LinkPersistInfo(this.barButtonTraceEnable, true));
		this.barPopupMenuDataGrid.LinksPersistInfo.Insert(5, new LinkPersistInfo(this.barButtonTraceDisable));

		this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tabControl.IDEPixelArea = false;
		this.tabControl.Name = "tcAdditional";
		this.tabControl.OfficeDockSides = false;
		this.tabControl.IDE2005PixelBorder = false;
		this.tabControl.IDE2005HeaderBorder = true;
		this.tabControl.IDEPixelBorder = false;
		this.tabControl.OfficePixelBorder = false;
		this.tabControl.PositionTop = true;
		this.tabControl.SelectedIndex = 0;
		this.tabControl.Location = new System.Drawing.Point(4, 4);
		this.tabControl.Size = new System.Drawing.Size(568, 144);
		this.tabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
		this.tabControl.TabIndex = 1;
		this.tabControl.AllowDragReorder = false;
		this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] { tpCursors, tpStatistic });
		this.tabControl.TextTips = true;
		this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.AdditionalTabControl_SelectionChanged);

		// tpCursors
		this.tpCursors.Controls.Add(this.statusBar);
		this.tpCursors.Controls.Add(this.splitterCursors);
		this.tpCursors.Controls.Add(this.pnAreaCursors);
		this.tpCursors.InactiveBackColor = System.Drawing.Color.Empty;
		this.tpCursors.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.tpCursors.InactiveTextColor = System.Drawing.Color.Empty;
		this.tpCursors.Location = new System.Drawing.Point(0, 25);
		this.tpCursors.Name = "tpCursors";
		this.tpCursors.SelectBackColor = System.Drawing.Color.Empty;
		this.tpCursors.SelectTextBackColor = System.Drawing.Color.Empty;
		this.tpCursors.SelectTextColor = System.Drawing.Color.Empty;
		this.tpCursors.Size = new System.Drawing.Size(562, 118);
		this.tpCursors.Visible = false;

		// tpStatistics
		this.tpStatistic.AutoScroll = true;
		this.tpStatistic.Name = "tpStatistics";
		this.tpStatistic.Size = new System.Drawing.Size(562, 118);
		this.tpStatistic.InactiveBackColor = System.Drawing.Color.Empty;
		this.tpStatistic.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.tpStatistic.InactiveTextColor = System.Drawing.Color.Empty;
		this.tpStatistic.Location = new System.Drawing.Point(0, 25);
		this.tpStatistic.Name = "tpStatistics";
		this.tpStatistic.SelectBackColor = System.Drawing.Color.Empty;
		this.tpStatistic.Selected = false;
		this.tpStatistic.SelectTextBackColor = System.Drawing.Color.Empty;
		this.tpStatistic.SelectTextColor = System.Drawing.Color.Empty;
		this.tpStatistic.Size = new System.Drawing.Size(288, 315);
		this.tpStatistic.Visible = false;

		// pnAreaCursors
		this.pnAreaCursors.AutoScroll = true;
		this.pnAreaCursors.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.pnAreaCursors.Dock = System.Windows.Forms.DockStyle.Left;
		this.pnAreaCursors.Location = new System.Drawing.Point(0, 0);
		this.pnAreaCursors.Name = "pnAreaCursors";
		this.pnAreaCursors.Size = new System.Drawing.Size(300, 118);

		// splitterCursors
		this.splitterCursors.Dock = DockStyle.Left;
		this.splitterCursors.Location = new Point(300, 0);
		this.splitterCursors.MinSize = 40;
		this.splitterCursors.Name = "splitterCursors";
		this.splitterCursors.Size = new Size(4, 118);
		this.splitterCursors.Paint += new PaintEventHandler(SplitterPaint);

		// gridControlCursors
		this.gridControlCursors.Dock = System.Windows.Forms.DockStyle.Fill;
		this.gridControlCursors.DataSource = null;
		this.gridControlCursors.EmbeddedNavigator.Name = "";
		this.gridControlCursors.Location = new System.Drawing.Point(0, 0);
		this.gridControlCursors.MainView = this.gridViewCursors;
		this.gridControlCursors.Name = "dgAdditional";
		this.gridControlCursors.Size = new System.Drawing.Size(300, 118);
		this.gridControlCursors.TabIndex = 2;
		this.gridControlCursors.LookAndFeel.UseDefaultLookAndFeel = false;
		this.gridControlCursors.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.gridControlCursors.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
																										  this.gridViewCursors});
		this.gridControlCursors.DataSourceChanged += new EventHandler(gridControlCursors_DataSourceChanged);

		// gridViewCursors
		this.gridViewCursors.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
		this.gridViewCursors.GridControl = this.gridControlCursors;
		this.gridViewCursors.Name = "dgAdditionalView";
		this.gridViewCursors.OptionsBehavior.Editable = false;
		this.gridViewCursors.OptionsCustomization.AllowColumnMoving = false;
		this.gridViewCursors.OptionsCustomization.AllowFilter = false;
		this.gridViewCursors.OptionsCustomization.AllowSort = false;
		this.gridViewCursors.OptionsNavigation.UseTabKey = false;
		this.gridViewCursors.OptionsSelection.EnableAppearanceFocusedCell = false;
		this.gridViewCursors.OptionsMenu.EnableColumnMenu = false;
		this.gridViewCursors.OptionsView.ShowGroupPanel = false;
		this.gridViewCursors.OptionsView.ShowColumnHeaders = false;
		this.gridViewCursors.CustomDrawCell += new RowCellCustomDrawEventHandler(GridViewCursors_CustomDrawCell);

		fastTimer.Interval = 100;

		this.tabControl.ResumeLayout(false);
		this.tpCursors.ResumeLayout(false);
		this.tpStatistic.ResumeLayout(false);
		this.pnAreaCursors.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.barPopupMenuDataGrid)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.gridControlCursors)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.gridViewCursors)).EndInit();
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Fills captions and hints for all six buttons and both tab titles. It reads the items created
	/// by InitializeComponent, so it must run after it.
	/// </summary>
	private void DoLocalize()
	{
		this.barButtonDisconnectSesion.Caption = MonitorCaptions.DisconnectSessionCaption();
		this.barButtonDisconnectSesion.Hint = MonitorCaptions.DisconnectSessionHint();

		this.barButtonDisconnectSesionAlt.Caption = MonitorCaptions.DisconnectSessionAltCaption();
		this.barButtonDisconnectSesionAlt.Hint = MonitorCaptions.DisconnectSessionAltHint();

		this.barButtonTraceEnable.Caption = MonitorCaptions.TraceEnableCaption();
		this.barButtonTraceEnable.Hint = MonitorCaptions.TraceEnableHint();

		this.barButtonTraceEnableAlt.Caption = MonitorCaptions.TraceEnableAltCaption();
		this.barButtonTraceEnableAlt.Hint = MonitorCaptions.TraceEnableAltHint();

		this.barButtonTraceDisable.Caption = MonitorCaptions.TraceDisableCaption();
		this.barButtonTraceDisable.Hint = MonitorCaptions.TraceDisableHint();

		this.barButtonTraceDisableAlt.Caption = MonitorCaptions.TraceDisableAltCaption();
		this.barButtonTraceDisableAlt.Hint = MonitorCaptions.TraceDisableAltHint();

		this.tpCursors.Title = MonitorCaptions.CursorsTitle();
		this.tpStatistic.Title = MonitorCaptions.StatisticTitle();
	}

	/// <summary>
	/// Shared by both disconnect buttons, so it always passes Disconnect. Kill mode reaches
	/// ActionSessionKiller only through ActionKillSession.
	/// </summary>
	private void SessionActionItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		this.ActionSessionKiller(KillMode.Disconnect);
	}

	private void barButtonTraceEnable_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		this.ActionTraceEnable(true);
	}

	private void barButtonTraceDisable_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		this.ActionTraceEnable(false);
	}

	/// <summary>
	/// Column headers show only while the grid is bound, so an empty grid shows no bare header row.
	/// </summary>
	private void gridControlCursors_DataSourceChanged(object sender, EventArgs e)
	{
		this.gridViewCursors.OptionsView.ShowColumnHeaders = this.gridControlCursors.DataSource != null;
	}

	/// <summary>
	/// Shows byte-array cells as hex, each byte left-aligned in a three-character field. For
	/// example, bytes 0x0A and 0xFF become "A  FF ". It reuses the shared strBuilder, so Length is
	/// reset first.
	/// </summary>
	private void GridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
	{
		if (e.CellValue is byte[])
		{
			this.strBuilder.Length = 0;
			byte[] bytes = e.CellValue as byte[];
			if (bytes != null)
			{
				foreach (byte item in bytes)
				{
					this.strBuilder.Append(string.Format("{0,-3:X}", item));
				}
			}
			e.DisplayText = this.strBuilder.ToString();
		}
	}

	/// <summary>
	/// The focused-row handler is detached while the grid changes parent, so the move cannot
	/// overwrite the saved focus keys. The finally block re-attaches it even if the move throws.
	/// Afterwards UpdateAdditional queries the new tab's table only if it is not cached, and
	/// AfterUpdateAdditional rebinds the grid.
	/// </summary>
	private void AdditionalTabControl_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldSelected, Crownwood.DotNetMagic.Controls.TabPage newSelected)
	{
		this.gridViewCursors.FocusedRowChanged -= this.focusedRowChangedHandler;
		try
		{
			switch (this.tabControl.SelectedIndex)
			{
				case 0:
					this.pnAreaCursors.Controls.Add(this.gridControlCursors);
					break;
				case 1:
					this.tpStatistic.Controls.Add(this.gridControlCursors);
					break;
			}
		}
		finally
		{
			this.gridViewCursors.FocusedRowChanged += this.focusedRowChangedHandler;
		}

		this.UpdateAdditional();
		this.AfterUpdateAdditional();
	}

	/// <summary>
	/// Paints the splitter as a control-coloured bar with a dark one-pixel outline sized to the
	/// splitter.
	/// </summary>
	private void SplitterPaint(object sender, PaintEventArgs e)
	{
		e.Graphics.FillRectangle(SystemBrushes.Control, 0, 0, this.splitterCursors.Width - 1, this.splitterCursors.Height - 1);
		Pen pen = new Pen(SystemColors.ControlDark, 1.0f);
		e.Graphics.DrawRectangle(pen, 0, 0, this.splitterCursors.Width - 1, this.splitterCursors.Height - 1);
	}

	/// <summary>
	/// Remembers the identity of the focused row so RestoreFilter can re-focus it after a reload.
	/// On the cursors tab that is its HASH_VALUE, on the statistics tab its STAT_NAME. The cursors
	/// tab also refreshes the shown SQL text.
	/// </summary>
	private void SessionMonitorView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
	{
		if (this.tabControl.SelectedIndex == 0)
		{
			this.ShowQueryText();
			DataRow dataRow = this.gridViewCursors.GetDataRow(e.FocusedRowHandle);
			if (dataRow != null)
			{
				// save ID values
				this.focusedHashValue = dataRow[HashValueColumn];
			}
		}
		else if (this.tabControl.SelectedIndex == 1)
		{
			DataRow dataRow = this.gridViewCursors.GetDataRow(e.FocusedRowHandle);
			if (dataRow != null)
			{
				// save ID values
				this.focusedStatName = dataRow[StatNameColumn];
			}
		}
	}

	/// <summary>
	/// Only the STATEMENT_TYPE column is drawn here. Rows of type CURRENT or LAST get the cell
	/// background plus the bullet image. Any other type, such as CURSOR, is left blank, because
	/// Handled is set for every cell of that column and default drawing never runs.
	/// </summary>
	private void GridViewCursors_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
	{
		// image for statement type
		if (e.Column.FieldName != StatementTypeColumn)
			return;

		DataRow dataRow = this.gridViewCursors.GetDataRow(e.RowHandle);
		if (dataRow == null)
			return;

		object statementType = dataRow[StatementTypeColumn];
		bool typeIsStatement = object.Equals(statementType, "CURRENT") || object.Equals(statementType, "LAST");

		if (typeIsStatement)
		{
			// draw cell interior
			GridCellInfo info = e.Cell as GridCellInfo;
			e.Graphics.FillRectangle(new SolidBrush(info.Appearance.BackColor), info.CellValueRect.Left, info.CellValueRect.Top, info.CellValueRect.Width, info.CellValueRect.Height);

			// draw bullet image
			e.Graphics.DrawImage(this.statementImage, new Point(info.CellValueRect.Left, info.CellValueRect.Top));
		}

		e.Handled = true;
	}
}
