/*
 * A user control that lists a DbObjectCollection in a DevExpress grid bound to a two-column
 * DataTable: the text shown for each object, and the object itself in a hidden column. Assigning
 * Collection or calling Reload refills the table through the virtual GetDbObjectRow, setting up
 * grid columns on first load or when the collection name changes. Focusing a row raises
 * SelectionChanged. Double-clicking or pressing Return over a row cell raises ObjectSelected. Both
 * events pass the selected object as sender.
 */
using System;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security {
  public class DbObjectCollectionViewer : System.Windows.Forms.UserControl, IDbObjectCollectionViewer {
    private System.ComponentModel.Container components = null;

    private DbObjectCollection fCollection;
    private DevExpress.XtraGrid.GridControl dgDbObjects;
    private DevExpress.XtraGrid.Views.Grid.GridView dgDbObjectsView;
    protected System.Data.DataTable dtDbObjects;
    private System.Data.DataColumn colDbObjectName;
    /// <summary>
    /// Set while the table is refilled, so the focus changes this causes don't raise
    /// SelectionChanged.
    /// </summary>
    private bool fBlockEvents;
    private System.Data.DataColumn colDbObject;
    private EventHandler DoObjectSelected;
    private EventHandler DoSelectionChanged;
    /// <summary>
    /// Names given to the two table columns in the constructor; InitViewer hides the object column
    /// by columnDbObject.
    /// </summary>
    protected static string columnName = "Name";
    protected static string columnDbObject = "DbObject";
    /// <summary>
    /// F1 keyword passed to the help service; subclasses can replace the default topic.
    /// </summary>
    protected string helpKeyword = CommonHelpKeywords.TopicNotFound;

    public DbObjectCollectionViewer() {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      InitializeComponentUser();

      // Names are set after the designer code has built the table, so InitViewer can find the
      // object column by name.
      colDbObjectName.ColumnName = columnName;
      colDbObject.ColumnName = columnDbObject;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if ( disposing && (components != null) ) {
        components.Dispose();
      }

      base.Dispose( disposing );
    }

    #region IDbObjectCollectionViewer Members

    public Control Editor {
      get { return this; }
    }

    public DbObjectCollection Collection {
      get { return fCollection; }
      // Only a different collection instance triggers a refill; Reload refills even for the same
      // one.
      set {
        if ( fCollection != value ) {
          ShowDbObjectCollection( value );
        }
      }
    }
    public object SelectedObject {
      get { 
        DataRow row = dgDbObjectsView.GetDataRow(dgDbObjectsView.FocusedRowHandle);
        if (row!=null) {
          // Index 1 is the hidden object column; null when the focused handle has no data row, as
          // in an empty grid.
          return row[1];
        } else {
          return null;
        }
      }
    }

    public virtual void Reload(IDbObjectCollection dbObjectCollection) {
      ShowDbObjectCollection( (DbObjectCollection) dbObjectCollection );
    }

    public event EventHandler ObjectSelected {
      add { DoObjectSelected += value; }
      remove { DoObjectSelected -= value; }
    }
    
    public event EventHandler SelectionChanged {
      add { DoSelectionChanged += value; }
      remove { DoSelectionChanged -= value; }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Verificar si fue presionada la tecla Return sobre la grilla.
    /// </summary>
    private void EditorBoxKeyDownHandler(object sender, KeyEventArgs e) {
      // Return goes through DoDoubleClick, which hit-tests the mouse pointer, so the key selects
      // only while the pointer is over a row cell.
      if ( e.KeyCode == Keys.Return ) {
        DoDoubleClick();
      }
    }

    private void EditorBoxDoubleClickHandler(object sender, EventArgs e) {
      DoDoubleClick();
    }

    private void EditorBoxSelectionChanged(object sender, FocusedRowChangedEventArgs e) {
      if ( !fBlockEvents ) {
        DoSelectionChangedHandler();
      }
    }

    private void DoDoubleClick() {
      // The hit test uses the pointer's current position in grid coordinates, since the event
      // carries no location.
      System.Drawing.Point p = this.dgDbObjects.PointToClient( System.Windows.Forms.Cursor.Position );
      DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo ghi = dgDbObjectsView.CalcHitInfo(p);
      if (ghi.InRowCell && DoObjectSelected!=null) {
        object o = this.SelectedObject;
        if (o!=null) {
          DoObjectSelected(o,EventArgs.Empty);
        }
      }
    }

    private void DoSelectionChangedHandler() {
      // Nothing is raised when no row has focus or nobody subscribed.
      if (DoSelectionChanged!=null) {
        object o = this.SelectedObject;
        if (o!=null) {
          DoSelectionChanged(o,EventArgs.Empty);
        }
      }
    }

    protected override void OnResize(EventArgs e) {
      base.OnResize (e);

      // The grid sits at (8, 4), so subtracting 12 and 8 leaves a 4-pixel margin on the right and
      // bottom.
      dgDbObjects.Width = this.Width - 12;
      dgDbObjects.Height = this.Height - 8;
    }

    private void ShowDbObjectCollection(DbObjectCollection dbObjectCollection) {      
      // Columns are set up on the first load and when the new collection's name differs from the
      // current one. A failure there is traced and the rows are still filled.
      if ( fCollection==null || (dbObjectCollection!=null && !fCollection.Name.Equals(dbObjectCollection.Name)) ) {
        ServiceManager.Wait.Start();
        try {
          InitViewer();
        } catch (Exception ex) {
          Tracer.WriteException( ex );
        } finally {
          ServiceManager.Wait.Stop();
        }
      }

      // A null collection is stored and leaves the table empty.
      fCollection = dbObjectCollection;      
      fBlockEvents = true;
      try {
        dtDbObjects.Rows.Clear();
        if (dbObjectCollection!=null) {
          for (int i=0;i<dbObjectCollection.Count;i++) {
            object[] newRow = GetDbObjectRow(dbObjectCollection[i]);
            // A null row from GetDbObjectRow leaves that object out of the list.
            if (newRow!=null) {
              DataRow dr = dtDbObjects.NewRow();
              dr.ItemArray = newRow;
              dtDbObjects.Rows.Add(dr);
            }
          }
        }
      } finally {
        fBlockEvents = false;
      }
      // Runs after events are unblocked, so focusing the first row can raise SelectionChanged for
      // it.
      if (dgDbObjectsView.RowCount>0) {
        dgDbObjectsView.FocusedRowHandle = 0;
      }
    }

    /// <summary>
    /// Values must follow the table's column order, display text then the object, which
    /// SelectedObject reads back from index 1.
    /// </summary>
    protected virtual object[] GetDbObjectRow(DbObject dbObject) {
      object[] result = new object[2];
      result[0] = dbObject.ToString();
      result[1] = dbObject;
      return result;
    }

    protected override void OnHelpRequested(HelpEventArgs e) {
      ServiceManager.Help.ShowHelpFromF1Keyword(this.helpKeyword);
      // Marking it handled keeps parent controls from showing their own help for the same request.
      e.Handled=true;
      base.OnHelpRequested(e);
    }

    private void InitViewer() {
      dgDbObjects.DataSource = this.dtDbObjects;

      // The view is editable, but every column below refuses focus and edits, so cells can't be
      // changed.
      this.dgDbObjectsView.OptionsBehavior.Editable = true;

      #region Define view format
      // Builds the grid's columns from the table's columns, so the hidden object column exists by
      // name before the last line.
      dgDbObjectsView.PopulateColumns(this.dtDbObjects);

      for (int i=0;i<dgDbObjectsView.Columns.Count;i++) {                        
        dgDbObjectsView.Columns[i].OptionsColumn.AllowFocus = false;
        dgDbObjectsView.Columns[i].OptionsColumn.AllowMove = false;
        dgDbObjectsView.Columns[i].OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
        dgDbObjectsView.Columns[i].OptionsFilter.AllowFilter = false;
        dgDbObjectsView.Columns[i].OptionsColumn.AllowEdit = false;
      }
      #endregion

      dgDbObjectsView.Columns[columnDbObject].Visible = false;
    }

    private void InitializeComponentUser() {
      colDbObjectName.Caption = ResourceStrings.ObjectCollectionNameColumnCaption();
    }
    #endregion

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.colDbObjectName = new System.Data.DataColumn();
      this.colDbObject = new System.Data.DataColumn();
      this.dtDbObjects = new System.Data.DataTable();
      this.dgDbObjects = new DevExpress.XtraGrid.GridControl();
      this.dgDbObjectsView = new DevExpress.XtraGrid.Views.Grid.GridView();
      ((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgDbObjects)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgDbObjectsView)).BeginInit();
      this.SuspendLayout();
      // 
      // colDbObjectName
      // 
      this.colDbObjectName.DefaultValue = "";
      // 
      // colDbObject
      // 
      this.colDbObject.DataType = typeof(object);
      // 
      // dtDbObjects
      // 
      this.dtDbObjects.Columns.AddRange(new System.Data.DataColumn[] {
                                                        this.colDbObjectName,
                                                        this.colDbObject});
      // 
      // dgDbObjects
      // 
      this.dgDbObjects.Location = new System.Drawing.Point(8, 4);
      this.dgDbObjects.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.dgDbObjects.LookAndFeel.UseDefaultLookAndFeel = false;
      this.dgDbObjects.EmbeddedNavigator.Name = "";
      this.dgDbObjects.MainView = this.dgDbObjectsView;
      this.dgDbObjects.Name = "dgDbObjects";
      this.dgDbObjects.Size = new System.Drawing.Size(800, 600);
      this.dgDbObjects.TabIndex = 0;
      this.dgDbObjects.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                                                                                         this.dgDbObjectsView});
      this.dgDbObjects.AccessibleRole = System.Windows.Forms.AccessibleRole.Table;
      // 
      // dgDbObjectsView
      // 
      this.dgDbObjectsView.GridControl = this.dgDbObjects;
      this.dgDbObjectsView.Name = "dgDbObjectsView";
      this.dgDbObjectsView.OptionsBehavior.Editable = false;
      this.dgDbObjectsView.OptionsCustomization.AllowFilter = false;
      this.dgDbObjectsView.OptionsCustomization.AllowGroup = false;
      this.dgDbObjectsView.OptionsCustomization.AllowSort = false;
      this.dgDbObjectsView.OptionsMenu.EnableColumnMenu = false;
      this.dgDbObjectsView.OptionsMenu.EnableFooterMenu = false;
      this.dgDbObjectsView.OptionsMenu.EnableGroupPanelMenu = false;
      this.dgDbObjectsView.OptionsNavigation.AutoFocusNewRow = true;
      this.dgDbObjectsView.OptionsNavigation.UseTabKey = false;
      this.dgDbObjectsView.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.dgDbObjectsView.OptionsView.ColumnAutoWidth = true;
      this.dgDbObjectsView.OptionsView.ShowGroupPanel = false;
      this.dgDbObjectsView.OptionsView.RowAutoHeight = true;
      this.dgDbObjectsView.OptionsView.ShowIndicator = false;
      this.dgDbObjectsView.DoubleClick += new System.EventHandler(this.EditorBoxDoubleClickHandler);
      this.dgDbObjectsView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EditorBoxKeyDownHandler);
      this.dgDbObjectsView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.EditorBoxSelectionChanged);
      this.dgDbObjectsView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
      // 
      // DbObjectCollectionViewer
      // 
      this.Controls.Add(this.dgDbObjects);
      this.Dock = System.Windows.Forms.DockStyle.Fill;
      this.Name = "DbObjectCollectionViewer";
      ((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgDbObjects)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgDbObjectsView)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion


  } // DbObjectCollectionViewer
} // JallaRel.DbTools.Security
