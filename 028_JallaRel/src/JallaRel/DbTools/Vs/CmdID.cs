/*
 * Holds the numeric command and menu ids of the DbTools command set as integer constants, grouped
 * by value range with gaps between the groups. EditorCmdFilter compares incoming command ids in
 * the DbTools command group against some of these values, so a value changed here changes which
 * command that filter handles.
 */
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;

namespace JallaRel.DbTools.Vs
{
    /// <summary>
    /// Every member is a public const int, so each value is compiled into the code that reads it
    /// and takes effect there only when that code is rebuilt.
    /// </summary>
    public class CmdID
    {
        /// <summary>
        /// Values from 0x06 to 0x5E rise but are not contiguous: 0x14, 0x16 to 0x1C and 0x38 to
        /// 0x3F are skipped. A new id should take a value not used here, because two names with one
        /// value cannot be told apart by a filter comparing nCmdID.
        /// </summary>
        public const int NewSqlEditor = 0x06;
        public const int NewQueryBuilder = 0x07;
        public const int NewObject = 0x08;
        public const int AddConnection = 0x0C;
        public const int ConnectionCombo = 0x10;
        public const int BeginTransaction = 0x11;
        public const int Commit = 0x12;
        public const int Rollback = 0x13;
        public const int FreezeView = 0x15;
        public const int EmptyCell = 0x1D;
        public const int NewRow = 0x1E;
        public const int DelRow = 0x1F;
        public const int RefreshData = 0x20;
        public const int ClearResults = 0x21;
        public const int ExportData = 0x22;
        public const int CachedUpdatesMode = 0x23;
        public const int ApplyChanges = 0x24;
        public const int CancelChanges = 0x25;
        public const int PaginalMode = 0x26;
        public const int FirstPage = 0x27;
        public const int PrevPage = 0x28;
        public const int PageLengthCombo = 0x29;
        public const int NextPage = 0x2A;
        public const int LastPage = 0x2B;
        public const int StopRefreshData = 0x2C;
        public const int CardViewMode = 0x2D;
        public const int GridViewMode = 0x2E;
        public const int AutoSearchMode = 0x2F;
        public const int Execute = 0x30;
        public const int StopExecution = 0x31;
        public const int Parameters = 0x32;
        public const int PrevSql = 0x33;
        public const int NextSql = 0x34;
        public const int History = 0x35;
        public const int ExecPlan = 0x36;
        public const int ViewTextResults = 0x37;
        public const int RefreshPlan = 0x40;
        public const int FirstStep = 0x41;
        public const int NextStep = 0x42;
        public const int PreviousStep = 0x43;
        public const int ObjProperties = 0x44;
        public const int Description = 0x45;
        public const int SortAsc = 0x50;
        public const int SortDesc = 0x51;
        public const int GroupBy = 0x52;
        public const int LeftJoin = 0x53;
        public const int RightJoin = 0x54;
        public const int ShowTabbedEditor = 0x55;
        public const int AddToOutput = 0x5A;
        public const int SelectAll = 0x5B;
        public const int UnselectAll = 0x5C;
        public const int RemoveTable = 0x5D;
        public const int RemoveRelation = 0x5E;

        /// <summary>
        /// View switch ids begin a separate range at 0x100, clear of the block above.
        /// </summary>
        public const int ViewDesign = 0x100;
        public const int ViewText = 0x101;
        public const int ViewData = 0x102;
        public const int ViewPlan = 0x103;

        // DbExplorer
        public const int ShowDbExplorer = 0x121;
        public const int ShowDbData = 0x122;
        public const int ShowDbLOBViewer = 0x123;
        public const int ShowObjResults = 0x124;
        public const int ShowFindObjects = 0x125;

        // ColumnProperties
        public const int EditColumn = 0x130;
        public const int NewColumn = 0x131;
        public const int InsertColumn = 0x132;
        public const int DeleteColumn = 0x133;
        public const int MoveUpColumn = 0x134;
        public const int MoveDownColumn = 0x135;
        
        // IndexProperties
        public const int EditIndex = 0x136;
        public const int NewIndex = 0x137;
        public const int DeleteIndex = 0x138;

        // ConstraintProperties
        public const int EditConstraint = 0x13A;
        public const int NewForeignKey = 0x13B;
        public const int NewPrimaryKey = 0x13C;
        public const int DeleteConstraint = 0x13D;

        public const int SessionManager = 0x150;
        public const int SecurityManager = 0x151;
        public const int DatabaseExport = 0x152;
        public const int DatabaseImport = 0x153;
        public const int DatabaseDdl = 0x154;
        public const int DatabaseFind = 0x155;

        /// <summary>
        /// EditorCmdFilter.QueryStatus tests the literal 0x180 rather than this constant, so
        /// changing SyncDocOutline alone would leave that check on the old value.
        /// </summary>
        public const int SyncDocOutline = 0x180;
        /// <summary>
        /// EditorCmdFilter sets the state of InsertSnippet and SurroundWithSnippet itself, from the
        /// pane type and the read-only flag.
        /// </summary>
        public const int InsertSnippet = 0x182;
        public const int SurroundWithSnippet = 0x183;

        /// <summary>
        /// EditorCmdFilter hides InsertSql and DesignSql outside a SQL pane and leaves their state
        /// to the next command target inside one.
        /// </summary>
        public const int InsertSql = 0x186;
        public const int DesignSql = 0x187;
        public const int ExecuteSelection = 0x188;

        public const int ExecCurStatement = 0x18A;

        /// <summary>
        /// Project commands take the 0x200 range; the object compile pair, the refresh pair and the
        /// document view pair follow at 0x220, 0x230 and 0x232.
        /// </summary>
        public const int ProjectDeployOrder = 0x200;
        public const int ProjectDeploy = 0x201;
        public const int ProjectCancelDeploy = 0x202;
        public const int ProjectCompile = 0x203;
        public const int ProjectCompileDebug = 0x204;
        public const int ProjectCancelCompile = 0x205;
        public const int ProjectAssignConnection = 0x206;
        public const int ProjectAddNewFolder = 0x207;
        public const int ProjectExclude = 0x208;
        public const int ProjectExportToScript = 0x209;

        public const int ComplileObject = 0x220;
        public const int ComplileObjectDebug = 0x221;

        public const int Refresh = 0x230;
        public const int StopRefresh = 0x231;

        public const int NextDocView = 0x232;
        public const int PrevDocView = 0x233;

        /// <summary>
        /// The IDM_ values reuse numbers found among the command ids: 0x6, 0x7 and 0x8 equal
        /// NewSqlEditor, NewQueryBuilder and NewObject, and 0x50 equals SortAsc. The meaning of an
        /// id therefore depends on which of the two sets the caller reads it as.
        /// </summary>
        public const int IDM_TLB_MAIN = 0x4; 
        public const int IDM_TLB_DATA = 0x5; 
        public const int IDM_TLB_SQL = 0x6; 
        public const int IDM_TLB_PLAN = 0x7; 
        public const int IDM_TLB_QUERY = 0x8; 
        public const int IDM_MNU_TOOLWINDOWS = 0x50; 
        public const int IDM_MNU_SQL = 0x52; 
        public const int IDM_MNU_TABLE = 0x53; 
        public const int IDM_POPUP = 0x1; 
    }
}
