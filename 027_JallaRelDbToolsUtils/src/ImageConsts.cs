/*
 * Defines integer constants that name image strips and the images within them, grouped by the
 * window or menu they serve. The class holds only public const fields, so each value is compiled
 * into the code that reads it, and code in another assembly sees a change only after it is
 * rebuilt. Two numbering spaces sit side by side: strip constants run from 0 to 21, and image ids
 * for each group start at a multiple of 100. The first id of every group, divided by 100, equals a
 * strip constant, as with CallStack 1500 and DebuggerStrip 15. Several ids share one value, so a
 * value alone does not always identify one name.
 */
using System;

namespace JallaRel.DbTools.Utils {
	/// <summary>
	/// Constants for icons.
	/// </summary>
	public class ImageConsts {
		// Image sets:

		public const int ExplorerStrip   =  0;
		/// <summary>
		/// Strip constants take every value from 0 to 21 except 6 and 16. A new strip should take a
		/// value no other strip uses, because each strip value matches the hundreds of one group of
		/// image ids below.
		/// </summary>
		public const int CommonStip      =  1;
		public const int ConnectionStrip =  2;
		public const int DatabaseStripStrip    =  3;
		public const int DocumentCommandsStrip =  4;
		public const int SqlDocumentStrip      =  5;
		/// <summary>
		/// No strip takes 6, and correspondingly no image id in this class lies between 600 and
		/// 699.
		/// </summary>
		public const int DiagramStrip    =  7;
		public const int HelpStrip       =  8;
		public const int WebBrowserStrip =  9;
		public const int DataViewStrip   = 10;
		public const int SecurityStrip   = 11;
		public const int ArrowsStrip     = 12;
		public const int ViewsStrip      = 13;
		public const int ViewsSmallStrip = 14;
		public const int DebuggerStrip   = 15;
		/// <summary>
		/// No strip takes 16, and likewise no image id lies in the 1600s.
		/// </summary>
		public const int OutlineStrip    = 17;
		public const int LargeStrip      = 18;
		public const int TextEditorStrip = 19;
		public const int AdminToolsStrip = 20;
		/// <summary>
		/// This is the highest strip value; the folder-type ids from 2100 to 2118 divide by 100 to
		/// it.
		/// </summary>
		public const int FoldersStrip	 = 21;

		// General purposes images:

		public const int Folder       = 0;
		/// <summary>
		/// General-image ids share their numbers with the strip constants above, so 3 is both View
		/// and DatabaseStripStrip. The two sets are told apart only by which constant a caller
		/// passes.
		/// </summary>
		public const int Storage      = 1; // 1
		/// <summary>
		/// Database repeats the value of Storage, so both names select the same image, and a switch
		/// over these values cannot list both as cases.
		/// </summary>
		public const int Database     = 1; // 1
		public const int Table        = 2;
		public const int View         = 3;
		public const int Column       = 4;
		public const int PrimaryKey   = 5;
		public const int ForeignKey   = 6;
		public const int UniqueKey    = 7;
		public const int Index        = 8;
		public const int Trigger      = 9;
		public const int StoredProcedure = 10;
		public const int Function     = 11;
		public const int InputParameter  = 12;
		public const int OutputParameter = 13;
		public const int ReturnValue = 14;
		public const int CheckConstraint = 15;
		public const int UserDefinedType = 16;
		public const int Synonym = 17;
		public const int Server  = 18;
		public const int Unknown = 19;
		/// <summary>
		/// Ids in this group rise by one from Folder at 0 through DbLink at 35, with 1 taken twice.
		/// </summary>
		public const int InvalidNode = 20;
		public const int Sequence    = 21;
		public const int Package     = 22;
		public const int TableSpace  = 23;
		public const int ObjectTable = 24;
		public const int XmlTable    = 25;
		public const int XmlSchema   = 26;
		public const int ClusteredColumn = 27;
		public const int MaterializedView = 28;
		public const int MaterializedViewLog = 29;
		public const int Partition = 30;
		public const int PackageBody = 31;
		public const int TypeBody    = 32;  
		/// <summary>
		/// A new general image takes 36, the next free value after DbLink; keeping the group below
		/// 100 keeps its ids dividing by 100 to 0, the ExplorerStrip value.
		/// </summary>
		public const int Job		 = 33;
		public const int Cluster	 = 34;
		public const int DbLink		 = 35;


		// Common images:

		public const int Open         =  100;
		public const int Save         =  101;
		public const int SaveAll      =  102;
		public const int Print        =  103;
		public const int Undo         =  104;
		public const int Redo         =  105;
		public const int Cut          =  106;
		public const int Copy         =  107;
		public const int Paste        =  108;
		public const int Explorer     =  109;
		public const int DataWindow   =  110;
		public const int LobViewer    =  111;
		public const int Output       =  112;
		public const int PropWindow   =  113;
		public const int ErrorList    =  114;
		public const int EmptyImage   =  115;
		public const int ClosedFolder =  116;
		public const int OpenFolder   =  117;
		public const int CurrentItem  =  118;
		public const int Options      =  119;
		public const int CloseAll     =  120;
		public const int Error        =  121;
		public const int Image        =  122;
		public const int DataSource   =  123;
		public const int Warning      =  124;
		public const int Information  =  125;
		public const int HorzGroup    =  126;
		public const int VertGroup    =  127;
		public const int NewFolder    =  128;
		public const int CodeTemplate =  129;
		public const int NewCodeTemplate = 130;
		public const int Project      =  131;
		public const int NewProject   =  132;
		public const int OpenProject  =  133;
		public const int File         =  134;
		public const int NewFile      =  135;
		public const int ProjectManager	= 136;
		public const int ObjectView	   = 137;
		public const int CodeTemplates = 138;
		public const int TextFile      = 139;
		public const int XmlFile       = 140;
		/// <summary>
		/// TableIconSmall at 141 is the only small object icon with its own number in this group.
		/// </summary>
		public const int TableIconSmall = 141;
		public const int SmallIcons		= 142;
		public const int LargeIcons		= 143;
		public const int OutputGeneral	= 144;
		public const int OutputSql		= 145;
		public const int OutputDatabase = 146;
		public const int OutputDebug    = 147;
		public const int NewProjectWizard = 148;
		public const int StartPage		  = 149;
		/// <summary>
		/// These nine names are defined as TableIconSmall and so all equal 141; they follow it if
		/// it changes. Giving one its own image means assigning a new number such as 150, the first
		/// free value after StartPage.
		/// </summary>
		public const int FunctionIconSmall = TableIconSmall;
		public const int MViewIconSmall    = TableIconSmall;
		public const int PackageIconSmall  = TableIconSmall;
		public const int PackageBodyIconSmall = TableIconSmall;
		public const int ProcedureIconSmall = TableIconSmall;
		public const int TriggerIconSmall   = TableIconSmall;
		public const int TypeIconSmall      = TableIconSmall;
		public const int TypeBodyIconSmall  = TableIconSmall;
		public const int ViewIconSmall      = TableIconSmall;

		// File menu:

		public const int NewSql			=  200;
		public const int NewQuery		=  201;
		public const int NewObject		=  202;
		public const int BeginTrans		=  203;
		public const int Commit			=  204;
		public const int Rollback		=  205;
		public const int AddConnection	=  206;
		public const int Refresh		=  207;
		public const int StopRefresh    =  208;
		public const int Delete         =  209;
		public const int Properties     =  210;
		public const int OpenConnection   = 211;
		public const int ClosedConnection = 212;
		public const int InvalidConnection = 213;
		/// <summary>
		/// StartOverlayIndex equals OverlayInvalid, the first of the three overlay ids 215 to 217,
		/// so an offset taken from it is 0 for OverlayInvalid and 2 for OverlayGreenLink.
		/// </summary>
		public const int StartOverlayIndex    = 215;
		public const int OverlayInvalid       = 215;
		public const int OverlayBlackLink     = 216;
		public const int OverlayGreenLink     = 217;
		public const int ShowAllObjects   = 218;
		/// <summary>
		/// This group continues at 300 with NewDatabase, so these ids divide by 100 to 3, the
		/// DatabaseStripStrip value, rather than to 2.
		/// </summary>
		public const int NewDatabase    = 300;
		public const int ImportUtility  = 301;
		public const int ExportUtility  = 302;
		public const int FindObject	    = 303;
		public const int FindObjectResults	= 304;
		public const int SecurityManager    = 305;
		public const int SchemaImport	= 306;
		public const int SchemaExport   = 307;

		// View menu images:

		public const int SortAscending  =  400;
		public const int SortDescending =  401;
		public const int ShowGrid       =  402;
		public const int Group          =  403;
		public const int Execute        =  404;
		public const int StopExecution  =  405;
		public const int LeftOuterJoin  =  408;
		public const int RightOuterJoin =  409;
		public const int NextSql        =  410;
		public const int PrevSql        =  411;
		public const int History        =  412;
		public const int Parameters     =  413;
		public const int AddColumn      =  414;
		public const int AddIndex       =  415;
		public const int DeleteColumn   =  416;
		public const int DeleteIndex    =  417;
		public const int NewCheckConstraint  = 418;
		public const int NewPrimaryKey  =  419;
		public const int NewForeignKey  =  420;
		public const int NewUniqueKey   =  421;
		public const int ExecutionPlan  =  422;
		public const int FirstStep		=  423;
		public const int NextStep       =  424;
		public const int PrevStep       =  425;
		public const int Description    =  426;
		public const int PlanOperation  =  427;
		public const int FreezeView     =  428;
		public const int InsertSnippet  =  429;
		public const int GotoDefinition =  430;
		public const int GotoDeclaration=  431;
		public const int Compile        =  432;
		public const int CompileDebug   =  433;
		public const int RunToCursor    =  434;
		public const int ClearAll       =  435;
		public const int StopFind		=  436;
		public const int EditObject		=  437;
		public const int OutputData		=  438;


		// Grid images: 

		public const int SelectCommand  =  500;
		public const int InsertCommand  =  501;
		public const int UpdateCommand  =  502;
		public const int DeleteCommand  =  503;
		public const int HistorySuccess =  504;
		public const int HistoryError   =  505;
		public const int AddExpression  =  506;
		public const int Filter		    =  507;
		public const int QueryDocument  =  508;
		public const int SqlDocument	=  509;
		public const int DataDocument   =  510;
		
		// Data diagram:

		public const int GroupBy        =  700;
		public const int GroupBySel     =  701;
		public const int SortAsc        =  702;
		public const int SortAscSel     =  703;
		public const int SortDesc       =  704;
		public const int SortDescSel    =  705;
		public const int Aggregate      =  706;
		public const int AggregateSel   =  707;

		// Help images:

		public const int HelpContents       = 800;
		public const int HelpIndex          = 801;
		public const int HelpSearch         = 802;
		public const int HelpSearchResults  = 803;
		public const int HelpIndexResults   = 804;
		/// <summary>
		/// HelpDynamicHelp jumps to 810, so 805 to 809 are not taken.
		/// </summary>
		public const int HelpDynamicHelp       = 810;

		// Web toolbar buttons:

		public const int WebBrowser    = 900;
		public const int NavigateBack    = 901;
		public const int NavigateForward    = 902;
		public const int StopBrowser    = 903;
		public const int RefreshBrowser    = 904;
		public const int Home    = 905;
		public const int WebSearch    = 906;
		public const int FontSize    = 907;
		/// <summary>
		/// SyncContents jumps to 912, so 908 to 911 are not taken.
		/// </summary>
		public const int SyncContents    = 912;
		public const int PreviousTopic    = 913;
		public const int NextTopic    = 914;
		public const int HelpDocument   = 915;
		public const int NewWindow    = 916;

		// Table view images:

		public const int ClearResults   = 1000;
		public const int ApplyChanges   = 1001;
		public const int CancelChanges  = 1002;
		public const int CachedUpdates  = 1003;
		public const int ExportData     = 1004;
		public const int PaginalMode    = 1005;
		public const int FirstPage      = 1006;
		public const int LastPage       = 1007;
		public const int NextPage       = 1008;
		public const int PrevPage       = 1009;
		
		/// <summary>
		/// Format and content-type ids continue straight on from the paging ids, beginning at 1010.
		/// </summary>
		public const int TextFormat     = 1010;
		public const int BinaryFormat   = 1011;
		public const int ImageFormat    = 1012;
		public const int Clob           = 1013;
		public const int Blob           = 1014;
		public const int RichText		= 1015;
		/// <summary>
		/// ObserverMode is 109, the same value as Explorer in the common group and not a number in
		/// the 1000s. Dividing it by 100 gives 1, the CommonStip value, and a switch over these
		/// values cannot hold both names.
		/// </summary>
		public const int ObserverMode   = 109;
		public const int GridView       = 1016;
		public const int CardView       = 1017;
		public const int AutoSearch     = 1018;
		public const int AddRow         = 1019;

		/// <summary>
		/// Xml closes the table-view run, so the next free value in this group is 1021.
		/// </summary>
		public const int Xml            = 1020;

		// Security Manager images

		public const int User           = 1100;
		public const int Privilege      = 1101;
		public const int Quota          = 1102;
		public const int Role           = 1103;
		public const int RolePrivilege  = 1104;
		public const int UserLocked     = 1105;
		public const int ObjectPrivilege= 1106;
		public const int Password       = 1107;
		public const int Profile        = 1108;

		public const int NewUser        = 1109;
		public const int NewRole        = 1110;
		public const int NewProfile     = 1111;
		public const int Cipher			= 1112;

		// Large arrows :

		public const int LeftArrow       = 1200;
		public const int RightArrow      = 1201;
		public const int DownArrow       = 1202;
		public const int UpArrow         = 1203;
		public const int DoubleLeftArrow = 1204;
		public const int DoubleRightArrow= 1205;
		public const int GoRightArrow    = 1206;

		//  View presentation:

		public const int TextView        = 1300;
		public const int SqlDesignView   = 1301;
		public const int DataView        = 1302;
		public const int PlanView        = 1303;
		public const int FormDesignView  = 1304;

		public const int TextViewSmall        = 1400;
		public const int SqlDesignViewSmall   = 1401;
		public const int DataViewSmall        = 1402;
		public const int PlanViewSmall        = 1403;
		public const int FormDesignViewSmall  = 1404;

		// Debugger images:

		public const int CallStack        	  = 1500;
		public const int Watch        	      = 1501;
		public const int Breakpoints          = 1502;
		public const int BreakAll             = 1503;
		public const int Restart              = 1504;
		public const int ShowNextStatement    = 1505;
		public const int StepInto             = 1506;
		public const int StepOver             = 1507;
		public const int StepOut              = 1508;
		public const int ExecutionPoint       = 1509;
		public const int CallStackPoint       = 1510;
		public const int Breakpoint           = 1511;
		public const int DisabledBreakpoint   = 1512;
		public const int UnboundBreakpoint    = 1513;
		public const int InvalidBreakpoint    = 1514;
		public const int DebugRun             = 1515;
		public const int DeleteAllBreakpoints = 1516;
		public const int EnableAllBreakpoints = 1517;
		public const int GotoSourceCode       = 1518;
		/// <summary>
		/// RestartDebug skips to 1520, so 1519 is the only value in the debugger range that no
		/// constant takes.
		/// </summary>
		public const int RestartDebug		  = 1520;
		public const int InsertBreakpoint     = 1521;

		// Outline images

		public const int OutlineDocument      = 1700;
		public const int OutlineObjectDoc     = 1701;
		public const int OutlineComment       = 1702;
		public const int OutlineSelect        = 1703;
		public const int OutlineInsert        = 1704;
		public const int OutlineUpdate        = 1705;
		public const int OutlineDelete        = 1706;
		public const int OutlineCreate        = 1707;
		public const int OutlineAlter	      = 1708;
		public const int OutlineDrop          = 1709;
		public const int OutlineSqlStatement  = 1710;
		public const int OutlineMethod        = 1711;
		public const int Variable             = 1712;
		public const int DocOutline           = 1713;
		public const int SqlFunction          = 1714;
		public const int BuiltInType          = 1715;
		public const int OutlineCode          = 1716;
		public const int OutlineNestedCode    = 1717;
		public const int Keyword   			  = 1718;
		public const int OutlineSqlPlusStatement = 1719;
		public const int Constant             = 1720;

		// Rterf images

		public const int SqlIcon            = 1800;
		public const int QueryIcon          = 1801;
		public const int TextFileIcon       = 1802;
		public const int XmlFileIcon        = 1803;
		public const int TableIcon          = 1804;
		/// <summary>
		/// FunctionIcon and the eight names after it repeat the 1804 of TableIcon as literal
		/// numbers. The small icons above refer to TableIconSmall by name, but these do not, so
		/// changing TableIcon leaves these values unchanged.
		/// </summary>
		public const int FunctionIcon       = 1804;
		public const int MViewIcon          = 1804;
		public const int PackageIcon        = 1804;
		public const int PackageBodyIcon    = 1804;
		public const int ProcedureIcon      = 1804;
		public const int TriggerIcon        = 1804;
		public const int TypeIcon           = 1804;
		public const int TypeBodyIcon		= 1804;
		public const int ViewIcon           = 1804;

		// Code editor images:

		public const int Find = 1900;
		public const int Replace = 1901;
		public const int FindInFiles = 1902;
		public const int ReplaceInFiles = 1903;
		public const int FindResults = 1904;
		public const int ToggleBookmark = 1905;
		public const int PrevBookmark = 1906;
		public const int NextBookmark = 1907;
		public const int ClearBookmarks = 1908;
		public const int MemberList = 1909;
		public const int ParameterInfo = 1910;
		public const int QuickInfo = 1911;
		public const int CompleteWord = 1912;
		public const int DecreaseIndent = 1913;
		public const int IncreaseIndent = 1914;
		public const int CommentSelection = 1915;
		public const int UncommentSelection = 1916;
		public const int FindReplace = 1917;
		public const int GotoCurrentResult = 1918;
		public const int GotoPrevResult = 1919;
		public const int GotoNextResult = 1920;
		public const int WordWrap = 1921;
		public const int ViewSpaces = 1922;

		// Session Monitor:

		public const int SessionManager     = 2000;
		public const int KillSession        = 2001;
		public const int DisconnectSession  = 2002;
		public const int CustomizeColumns   = 2003;
		public const int KillQuery          = 2004;
		public const int KillUser           = 2005;


		//  Folder types
		public const int TableFolder       = 2100;
		public const int ViewFolder        = 2101;
		public const int PackageFolder     = 2102;
		public const int ProcedureFolder   = 2103;
		public const int FunctionFolder    = 2104;
		public const int TriggerFolder     = 2105;
		public const int TypeFolder        = 2106;
		public const int SequenceFolder    = 2107;
		public const int MViewFolder       = 2108;
		public const int MViewLogFolder    = 2109;
		public const int SynonymFolder     = 2110;
		public const int ClusterFolder     = 2111;
		public const int DbLinkFolder	   = 2112;
		public const int XmlSchemaFolder   = 2113;
		public const int ColumnFolder      = 2114;
		public const int IndexFolder       = 2115;
		public const int ConstraintFolder  = 2116;
		public const int DependencyFolder  = 2117;
		/// <summary>
		/// JobFolder holds the highest id in the class, so a new folder type takes 2119.
		/// </summary>
		public const int JobFolder		   = 2118;		
	}
}
