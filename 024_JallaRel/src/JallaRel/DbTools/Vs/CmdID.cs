/*
 * Defines integer identifiers for commands, toolbars and menus as constants, arranged in numeric
 * blocks by area. The class carries only constants, so code reads them as CmdID.Name without
 * needing an instance. C# const values are copied into the code that uses them at compile time, so
 * changing a value here takes effect in another assembly only after that assembly is rebuilt.
 */
using System.Resources;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.XData;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// Comandos de Menu da "Visual Studio UI"
	/// </summary>
	public class CmdID
	{
		// IDs dos comandos dos menus Query/QueryBuilder/Table/SQL Editor
		public const int NewSqlEditor          = 6;
		/// <summary>
		/// Values within a group mostly rise by one, and groups are separated by gaps in the
		/// numbering.
		/// </summary>
		public const int NewQueryBuilder       = 7;
		public const int NewObject             = 8;

		public const int AddConnection         = 12;
		public const int ConnectionCombo       = 16;
		public const int BeginTransaction      = 17;
		public const int Commit                = 18;
		public const int Rollback              = 19;
		public const int FreezeView            = 21;

		/// <summary>
		/// The grid editing and paging commands run from 29 to 47 without gaps.
		/// </summary>
		public const int EmptyCell             = 29;
		public const int NewRow                = 30;
		public const int DelRow                = 31;
		public const int RefreshData           = 32;
		public const int ClearResults          = 33;
		public const int ExportData            = 34;
		public const int CachedUpdatesMode     = 35;
		public const int ApplyChanges          = 36;
		public const int CancelChanges         = 37;
		public const int PaginalMode           = 38;
		public const int FirstPage             = 39;
		public const int PrevPage              = 40;
		public const int PageLengthCombo       = 41;
		public const int NextPage              = 42;
		public const int LastPage              = 43;
		public const int StopRefreshData       = 44;
		public const int CardViewMode          = 45;
		public const int GridViewMode          = 46;
		public const int AutoSearchMode        = 47;

		/// <summary>
		/// The execution commands run from 48 to 55, and the plan step commands then resume at 64.
		/// </summary>
		public const int Execute               = 48;
		public const int StopExecution         = 49;
		public const int Parameters            = 50;
		public const int PrevSql               = 51;
		public const int NextSql               = 52;
		public const int History               = 53;
		public const int ExecPlan              = 54;
		public const int ViewTextResults       = 55;

		public const int RefreshPlan           = 64;
		public const int FirstStep             = 65;
		public const int NextStep              = 66;
		public const int PreviousStep          = 67;
		
		public const int ObjProperties         = 68;
		public const int Description           = 69;
		
		public const int SortAsc               = 80;
		public const int SortDesc              = 81;
		public const int GroupBy               = 82;
		public const int LeftJoin              = 83;
		public const int RightJoin             = 84;
		public const int ShowTabbedEditor      = 85;
		
		public const int AddToOutput           = 90;
		public const int SelectAll             = 91;
		public const int UnselectAll           = 92;
		public const int RemoveTable           = 93;
		public const int RemoveRelation        = 94;
		
		/// <summary>
		/// From here on, most blocks start on round hexadecimal values: 256 is 0x100, 304 is 0x130,
		/// 336 is 0x150, 384 is 0x180, 512 is 0x200, 544 is 0x220 and 560 is 0x230.
		/// </summary>
		public const int ViewDesign            = 256;
		public const int ViewText              = 257;
		public const int ViewData              = 258;
		public const int ViewPlan              = 259;

		
		/// <summary>
		/// This block starts one past 0x120, at 289.
		/// </summary>
		public const int ShowDbExplorer        = 289;
		public const int ShowDbData            = 290;
		public const int ShowDbLOBViewer       = 291;
		public const int ShowObjResults        = 292;
		public const int ShowFindObjects       = 293;
		
		public const int EditColumn            = 304;
		public const int NewColumn             = 305;
		public const int InsertColumn          = 306;
		public const int DeleteColumn          = 307;
		public const int MoveUpColumn          = 308;
		public const int MoveDownColumn        = 309;
		
		public const int EditIndex             = 310;
		public const int NewIndex              = 311;
		public const int DeleteIndex           = 312;
		/// <summary>
		/// 313 is skipped between DeleteIndex and EditConstraint.
		/// </summary>
		public const int EditConstraint        = 314;
		public const int NewForeignKey         = 315;
		public const int NewPrimaryKey         = 316;
		public const int DeleteConstraint      = 317;
		
		public const int SessionManager        = 336;
		public const int SecurityManager       = 337;
		public const int DatabaseExport        = 338;
		public const int DatabaseImport        = 339;
		public const int DatabaseDdl           = 340;
		public const int DatabaseFind          = 341;

		/// <summary>
		/// 385, 388, 389 and 393 are not used in this block.
		/// </summary>
		public const int SyncDocOutline        = 384;
		public const int InsertSnippet         = 386;
		public const int SurroundWithSnippet   = 387;
		public const int InsertSql             = 390;
		public const int DesignSql             = 391;
		public const int ExecuteSelection      = 392;
		public const int ExecCurStatement      = 394;

		/// <summary>
		/// The project commands fill 512 through 521 without gaps.
		/// </summary>
		public const int ProjectDeployOrder    = 512;
		public const int ProjectDeploy         = 513;
		public const int ProjectCancelDeploy   = 514;
		public const int ProjectCompile        = 515;
		public const int ProjectCompileDebug   = 516;
		public const int ProjectCancelCompile  = 517;
		public const int ProjectAssignConnection = 518;
		public const int ProjectAddNewFolder   = 519;
		public const int ProjectExclude        = 520;
		public const int ProjectExportToScript = 521;

		/// <summary>
		/// Object compile commands take 544 and 545 in their own block, apart from the project
		/// compile commands at 515 and 516.
		/// </summary>
		public const int ComplileObject        = 544;
		public const int ComplileObjectDebug   = 545;
		
		public const int Refresh               = 560;
		public const int StopRefresh           = 561;
		public const int NextDocView           = 562;
		public const int PrevDocView           = 563;


		/// <summary>
		/// Toolbar IDs reuse numbers already taken by commands, so a bare number does not say which
		/// kind of ID it is. For example, IDM_TLB_SQL and NewSqlEditor are both 6.
		/// </summary>
		public const int IDM_TLB_MAIN          = 4;
		public const int IDM_TLB_DATA          = 5;
		public const int IDM_TLB_SQL           = 6;
		public const int IDM_TLB_PLAN          = 7;
		public const int IDM_TLB_QUERY         = 8;

		/// <summary>
		/// Menu IDs likewise overlap commands: 80, 82 and 83 are also SortAsc, GroupBy and
		/// LeftJoin.
		/// </summary>
		public const int IDM_MNU_TOOLWINDOWS   = 80;
		public const int IDM_MNU_SQL           = 82;
		public const int IDM_MNU_TABLE         = 83;

		/// <summary>
		/// 1 is not used by any command above.
		/// </summary>
		public const int IDM_POPUP             = 1;

		/// <summary>
		/// The public constructor allows instances, though none is needed to read the constants.
		/// </summary>
		public CmdID()
		{}

	}
}
