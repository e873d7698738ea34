using System;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// Client application commands identifiers.
	/// </summary>
	public class CmdID
	{
		//>>> New items

		///<summary>New SQL editor.</summary>
		public const int	NewSqlEditor			= 6;
		///<summary>New query builder.</summary>
		public const int	NewQueryBuilder			= 7;
		///<summary>New object.</summary>
		public const int	NewObject				= 8;

		//>>> Tool windows toolbar

		///<summary>Add connection.</summary>
		public const int	AddConnection			= 12;
		///<summary>Connection combo item.</summary>
		public const int	ConnectionCombo			= 16;
		///<summary>BeginTransaction.</summary>
		public const int	BeginTransaction		= 17;
		///<summary>CommitTransaction.</summary>
		public const int	Commit					= 18;
		///<summary>RollbackTransaction.</summary>
		public const int	Rollback				= 19;

		//>>> Data toolbar

		///<summary>Freeze View.</summary>
		public const int	FreezeView			= 21;
		///<summary>Empty cell.</summary>
		public const int	EmptyCell			= 29;
		///<summary>Add new row.</summary>
		public const int	NewRow				= 30;
		///<summary>Delete row.</summary>
		public const int	DelRow				= 31;
		///<summary>Refresh result.</summary>
		public const int	RefreshData			= 32;
		///<summary>Clear result.</summary>
		public const int	ClearResults		= 33;
		///<summary>Export result.</summary>
		public const int	ExportData			= 34;
		///<summary>Cached updates mode.</summary>
		public const int	CachedUpdatesMode	= 35;
		///<summary>Apply changes.</summary>
		public const int	ApplyChanges		= 36;
		///<summary>Cancel changes.</summary>
		public const int	CancelChanges		= 37;
		///<summary>Paginal mode.</summary>
		public const int	PaginalMode			= 38;
		///<summary>First page.</summary>
		public const int	FirstPage			= 39;
		///<summary>Previous page.</summary>
		public const int	PrevPage			= 40;
		///<summary>Page length.</summary>
		public const int	PageLengthCombo		= 41;
		///<summary>Next page.</summary>
		public const int	NextPage			= 42;
		///<summary>Last page.</summary>
		public const int	LastPage			= 43;
		///<summary>Stop refresh.</summary>
		public const int	StopRefreshData		= 44;
		///<summary>Card view mode.</summary>
		public const int	CardViewMode		= 45;
		///<summary>Grid view mode.</summary>
		public const int	GridViewMode		= 46;
		///<summary>Auto search.</summary>
		public const int	AutoSearchMode		= 47;

		//>>> SQL toolbar

		///<summary>Execute SQL.</summary>
		public const int	Execute				= 48;
		///<summary>Stop execution SQL.</summary>
		public const int	StopExecution		= 49;
		///<summary>Parameters.</summary>
		public const int	Parameters			= 50;
		///<summary>Previous SQL.</summary>
		public const int	PrevSql				= 51;
		///<summary>Next SQL.</summary>
		public const int	NextSql				= 52;
		///<summary>History.</summary>
		public const int	History				= 53;

		//>>> Explain plan toolbar

		///<summary>Explain plan.</summary>
		public const int	ExecPlan			= 54;
		///<summary>View text results.</summary>
		public const int	ViewTextResults		= 55;
		///<summary>Refresh plan grid.</summary>
		public const int	RefreshPlan			= 64;
		///<summary>First step.</summary>
		public const int	FirstStep			= 65;
		///<summary>Next step.</summary>
		public const int	NextStep			= 66;
		///<summary>Previous step.</summary>
		public const int	PreviousStep		= 67;

		//>>> Query toolbar

		///<summary>Object properties.</summary>
		public const int	ObjProperties		= 68;
		///<summary>Description.</summary>
		public const int	Description			= 69;
		///<summary>Sort ascending.</summary>
		public const int	SortAsc				= 80;
		///<summary>Sort descending.</summary>
		public const int	SortDesc			= 81;
		///<summary>Group.</summary>
		public const int	GroupBy				= 82;
		///<summary>Left join.</summary>
		public const int	LeftJoin			= 83;
		///<summary>Right join.</summary>
		public const int	RightJoin			= 84;
		///<summary>Show tabDialog.</summary>
		public const int	ShowTabbedEditor	= 85;
		///<summary>Add to output.</summary>
		public const int	AddToOutput			= 90;
		///<summary>Select all.</summary>
		public const int	SelectAll			= 91;
		///<summary>Unselect all.</summary>
		public const int	UnselectAll			= 92;
		///<summary>Remove table.</summary>
		public const int	RemoveTable			= 93;
		///<summary>Remove relation.</summary>
		public const int	RemoveRelation		= 94;

		//>>> View toolbar

		///<summary>Design.</summary>
		public const int	ViewDesign	= 256;
		///<summary>Text.</summary>
		public const int	ViewText		= 257;
		///<summary>Data.</summary>
		public const int	ViewData		= 258;
		///<summary>Plan.</summary>
		public const int	ViewPlan		= 259;

		//>>> Database

		///<summary>DB Explorer.</summary>
		public const int	ShowDbExplorer		= 289;
		///<summary>DB Data.</summary>
		public const int	ShowDbData			= 290;
		///<summary>LOB Viewer.</summary>
		public const int	ShowDbLOBViewer		= 291;
		///<summary>Object Results.</summary>
		public const int	ShowObjResults		= 292;
		///<summary>Find Objects.</summary>
		public const int	ShowFindObjects		= 293;

		//>>> Columns

		///<summary>Edit column.</summary>
		public const int	EditColumn			= 304;
		///<summary>New column.</summary>
		public const int	NewColumn			= 305;
		///<summary>Insert column.</summary>
		public const int	InsertColumn		= 306;
		///<summary>Delete column.</summary>
		public const int	DeleteColumn		= 307;
		///<summary>Move up column.</summary>
		public const int	MoveUpColumn		= 308;
		///<summary>Move down column.</summary>
		public const int	MoveDownColumn		= 309;

		//>>> Indexes

		///<summary>Edit index.</summary>
		public const int	EditIndex			= 310;
		///<summary>New index.</summary>
		public const int	NewIndex			= 311;
		///<summary>Delete index.</summary>
		public const int	DeleteIndex			= 312;

		//>>> Constraints

		///<summary>Edit constraint.</summary>
		public const int	EditConstraint			= 314;
		///<summary>New foreign key.</summary>
		public const int	NewForeignKey			= 315;
		///<summary>New primary key.</summary>
		public const int	NewPrimaryKey			= 316;
		///<summary>Delete constraint.</summary>
		public const int	DeleteConstraint		= 317;

		//>>> Security manager

		///<summary>Session manager.</summary>
		public const int	SessionManager			= 336;
		///<summary>Security manager.</summary>
		public const int	SecurityManager			= 337;

		//>>> Database import/export

		///<summary>Database export.</summary>
		public const int	DatabaseExport			= 338;
		///<summary>Database import.</summary>
		public const int	DatabaseImport			= 339;
		///<summary>Database generate DDL.</summary>
		public const int	DatabaseDdl				= 340;
		///<summary>Database search for objects.</summary>
		public const int	DatabaseFind			= 341;

		//>>> SQL Editor commands

		/// <summary>Sync document outline.</summary>
		public const int	SyncDocOutline			= 384;
		///<summary>Insert snippet.</summary>
		public const int	InsertSnippet			= 386;
		///<summary>Surround with snippet.</summary>
		public const int	SurroundWithSnippet		= 387;
		///<summary>Insert SQL with query builder.</summary>
		public const int	InsertSql				= 390;
		///<summary>Design SQL with query builder.</summary>
		public const int	DesignSql				= 391;
		///<summary>Execute selection.</summary>
		public const int	ExecuteSelection		= 392;
		///<summary>Execute current statement.</summary>
		public const int	ExecCurStatement		= 394;

		//>>> Projects

		///<summary>Project deploy order.</summary>
		public const int	ProjectDeployOrder		= 512;
		///<summary>Deploy the solution or project.</summary>
		public const int	ProjectDeploy			= 513;
		///<summary>Cancel solution or project deploy.</summary>
		public const int	ProjectCancelDeploy		= 514;
		///<summary>Compile solution or project.</summary>
		public const int	ProjectCompile			= 515;
		///<summary>Compile solution for debug running.</summary>
		public const int	ProjectCompileDebug		= 516;
		///<summary>Cancel solution or project compilation.</summary>
		public const int	ProjectCancelCompile	= 517;
		///<summary>Assign project connection.</summary>
		public const int	ProjectAssignConnection	= 518;
		///<summary>Add new folder</summary>
		public const int	ProjectAddNewFolder		= 519;
		///<summary>Exclude item from project.</summary>
		public const int	ProjectExclude			= 520;
		///<summary>Export project to script.</summary>
		public const int	ProjectExportToScript	= 521;

		//>>> Object Manager: Explorer

		///<summary>Compile object.</summary>
		public const int	ComplileObject			= 544;
		///<summary>Compile object for debug running.</summary>
		public const int	ComplileObjectDebug		= 545;

		//>>> Window commands

		///<summary>Refresh content.</summary>
		public const int	Refresh					= 560;
		///<summary>Stop refresh.</summary>
		public const int	StopRefresh				= 561;
		///<summary>Next document view.</summary>
		public const int	NextDocView				= 562;
		///<summary>Previous document view.</summary>
		public const int	PrevDocView				= 563;

		#region Toolbars

		/// <summary>
		/// Toolbar and menu identifiers are a separate ID space from the command IDs above, so
		/// values such as 6, 7 and 8 can repeat without a conflict.
		/// </summary>
		public const int	IDM_TLB_MAIN			= 4;
		public const int	IDM_TLB_DATA			= 5;
		public const int	IDM_TLB_SQL				= 6;
		public const int	IDM_TLB_PLAN			= 7;
		public const int	IDM_TLB_QUERY			= 8;

		#endregion

		#region Menus

		public const int	IDM_MNU_TOOLWINDOWS		= 80;
		public const int	IDM_MNU_SQL				= 82;
		public const int	IDM_MNU_TABLE			= 83;
		/// <summary>
		/// IDM_POPUP is 1, which is well below every command ID listed in this class.
		/// </summary>
		public const int	IDM_POPUP				= 1;

		#endregion
	}
}
