/*
 * Maps integer image codes to bitmaps cut from embedded strip resources, and registers those
 * bitmaps in one shared 16 × 16 ImageList. ImageConsts groups the codes by hundreds.
 * Images.GetBitmap uses the hundreds part of a code to pick an embedded strip, which LoadImages
 * loads and caches on first use, and uses the remainder as the position within that strip.
 * GlobalImageList.Add puts an image into the shared list once and remembers its index, keyed by
 * the Image object. Because GetBitmap keeps returning the same cached instances, a given code maps
 * to a stable index on every later call. All state is static and lives for the whole process.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	#region Image Constants

	/// <summary>
	/// Image codes for Images.GetBitmap: the hundreds part of a value selects one embedded strip
	/// and the remainder selects the image inside it, so codes in the same hundred block share a
	/// strip.
	/// </summary>
	internal class ImageConsts
	{
		// 0..1: Generic images
		public const int Folder = 0;
		/// <summary>
		/// Storage and Database are both 1, so they resolve to the same image in the Nodes strip.
		/// </summary>
		public const int Storage = 1;
		public const int Database = 1;

		// 2..99: Database object images
		public const int Table = 2;
		public const int View = 3;
		public const int Column = 4;
		public const int PrimaryKey = 5;
		public const int ForeignKey = 6;
		public const int UniqueKey = 7;
		public const int Index = 8;
		public const int Trigger = 9;
		public const int StoredProcedure = 10;
		public const int Function = 11;
		public const int InputParameter = 12;
		public const int OutputParameter = 13;
		public const int ReturnValue = 14;
		public const int CheckConstraint = 15;
		public const int UserDefinedType = 16;
		public const int Synonym = 17;
		public const int Server = 18;
		public const int Unknown = 19;
		public const int InvalidNode = 20;
		public const int Sequence = 21;
		public const int Package = 22;
		public const int TableSpace = 23;
		public const int ObjectTable = 24;
		public const int XmlTable = 25;
		public const int XmlSchema = 26;
		public const int ClusteredColumn = 27;
		public const int MaterializedView = 28;
		public const int MaterializedViewLog = 29;
		public const int Partition = 30;
		public const int PackageBody = 31;
		public const int TypeBody = 32;
		public const int Job = 33;

		// 100..199: Document command images
		public const int Open = 100;
		public const int Save = 101;
		public const int SaveAll = 102;
		public const int Print = 103;
		public const int Undo = 104;
		public const int Redo = 105;
		public const int Cut = 106;
		public const int Copy = 107;
		public const int Paste = 108;
		public const int Explorer = 109;
		public const int DataWindow = 110;
		public const int LobViewer = 111;
		public const int Output = 112;
		public const int PropWindow = 113;
		public const int ErrorList = 114;
		public const int EmptyImage = 115;
		public const int ClosedFolder = 116;
		public const int OpenFolder = 117;
		public const int CurrentItem = 118;
		public const int Options = 119;
		public const int CloseAll = 120;
		public const int Error = 121;
		public const int Image = 122;
		public const int DataSource = 123;
		public const int Warning = 124;
		public const int Information = 125;
		public const int HorzGroup = 126;
		public const int VertGroup = 127;
		public const int NewFolder = 128;
		public const int CodeTemplate = 129;
		public const int NewCodeTemplate = 130;
		public const int Project = 131;
		public const int NewProject = 132;
		public const int OpenProject = 133;
		public const int File = 134;
		public const int NewFile = 135;
		public const int ProjectManager = 136;
		public const int ObjectView = 137;
		public const int CodeTemplates = 138;
		public const int TextFile = 139;
		public const int XmlFile = 140;
		public const int TableIconSmall = 141;
		public const int SmallIcons = 142;
		public const int LargeIcons = 143;
		public const int OutputGeneral = 144;
		public const int OutputSql = 145;
		public const int OutputDatabase = 146;
		public const int OutputDebug = 147;
		public const int NewProjectWizard = 148;
		public const int StartPage = 149;
		/// <summary>
		/// These names all equal 141, so they return the same image as TableIconSmall, position 41
		/// of Common.bmp.
		/// </summary>
		public const int FunctionIconSmall = 141;
		public const int MViewIconSmall = 141;
		public const int PackageIconSmall = 141;
		public const int PackageBodyIconSmall = 141;
		public const int ProcedureIconSmall = 141;
		public const int TriggerIconSmall = 141;
		public const int TypeIconSmall = 141;
		public const int TypeBodyIconSmall = 141;
		public const int ViewIconSmall = 141;

		// 200..299: Database explorer command images
		public const int NewSql = 200;
		public const int NewQuery = 201;
		public const int NewObject = 202;
		public const int BeginTrans = 203;
		public const int Commit = 204;
		public const int Rollback = 205;
		public const int AddConnection = 206;
		public const int Refresh = 207;
		public const int StopRefresh = 208;
		public const int Delete = 209;
		public const int Properties = 210;
		public const int OpenConnection = 211;
		public const int ClosedConnection = 212;
		public const int InvalidConnection = 213;
		/// <summary>
		/// StartOverlayIndex and OverlayInvalid are both 215, so the overlay images begin at
		/// position 15 of the Connection strip.
		/// </summary>
		public const int StartOverlayIndex = 215;
		public const int OverlayInvalid = 215;
		public const int OverlayBlackLink = 216;
		public const int OverlayGreenLink = 217;
		public const int ShowAllObjects = 218;

		// 300..399: Database command images
		public const int NewDatabase = 300;
		public const int DatabaseImport = 301;
		public const int DatabaseExport = 302;
		public const int FindObject = 303;
		public const int FindObjectResults = 304;
		public const int SecurityManager = 305;
		
		// 400..499: Sql command images
		public const int SortAscending = 400;
		public const int SortDescending = 401;
		public const int ShowGrid = 402;
		public const int Group = 403;
		public const int Execute = 404;
		public const int StopExecution = 405;
		public const int LeftOuterJoin = 408;
		public const int RightOuterJoin = 409;
		public const int NextSql = 410;
		public const int PrevSql = 411;
		public const int History = 412;
		public const int Parameters = 413;
		public const int AddColumn = 414;
		public const int AddIndex = 415;
		public const int DeleteColumn = 416;
		public const int DeleteIndex = 417;
		public const int NewCheckConstraint = 418;
		public const int NewPrimaryKey = 419;
		public const int NewForeignKey = 420;
		public const int NewUniqueKey = 421;
		public const int ExecutionPlan = 422;
		public const int FirstStep = 423;
		public const int NextStep = 424;
		public const int PrevStep = 425;
		public const int Description = 426;
		public const int PlanOperation = 427;
		public const int FreezeView = 428;
		
		public const int InsertSnippet = 429;

		public const int GotoDefinition = 430;
		public const int GotoDeclaration = 431;

		public const int Compile = 432;
		public const int CompileDebug = 433;
		public const int RunToCursor = 434;

		public const int ClearAll = 435;
		public const int StopFind = 436;

		public const int EditObject = 437;

		public const int OutputData = 438;
		
		// 500..599: Other command images
		public const int SelectCommand = 500;
		public const int InsertCommand = 501;
		public const int UpdateCommand = 502;
		public const int DeleteCommand = 503;
		public const int HistorySuccess = 504;
		public const int HistoryError = 505;
		public const int AddExpression = 506;
		public const int Filter = 507;
		public const int QueryDocument = 508;
		public const int SqlDocument = 509;
		public const int DataDocument = 510;

		// 600..699: Diagram command images
		public const int InnerJoin = 600;
		public const int InnerJoinSel = 601;
		public const int LeftJoin = 602;
		public const int LeftJoinSel = 603;
		public const int RightJoin = 604;
		public const int RightJoinSel = 605;
		public const int FullJoin = 606;
		public const int FullJoinSel = 607;
		/// <summary>
		/// GroupBy and the values after it lie in 700–799, so they resolve to DataDiagram.bmp
		/// rather than to the Joins strip.
		/// </summary>
		public const int GroupBy = 700;
		public const int GroupBySel = 701;
		public const int SortAsc = 702;
		public const int SortAscSel = 703;
		public const int SortDesc = 704;
		public const int SortDescSel = 705;
		public const int Aggregate = 706;
		public const int AggregateSel = 707;

		// 800..899: Help command images
		public const int HelpContents = 800;
		public const int HelpIndex = 801;
		public const int HelpSearch = 802;
		public const int HelpSearchResults = 803;
		public const int HelpIndexResults = 804;
		public const int HelpDynamicHelp = 810;

		// 900..999: Web browser command images
		public const int WebBrowser = 900;
		public const int NavigateBack = 901;
		public const int NavigateForward = 902;
		public const int StopBrowser = 903;
		public const int RefreshBrowser = 904;
		public const int Home = 905;
		public const int WebSearch = 906;
		public const int FontSize = 907;
		public const int SyncContents = 912;
		public const int PreviousTopic = 913;
		public const int NextTopic = 914;
		public const int HelpDocument = 915;
		public const int NewWindow = 916;
		
		// 1000..1099: Data window command images
		public const int ClearResults = 1000;
		public const int ApplyChanges = 1001;
		public const int CancelChanges = 1002;
		public const int CachedUpdates = 1003;
		public const int ExportData = 1004;
		public const int PaginalMode = 1005;
		public const int FirstPage = 1006;
		public const int LastPage = 1007;
		public const int NextPage = 1008;
		public const int PrevPage = 1009;
		public const int TextFormat = 1010;
		public const int BinaryFormat = 1011;
		public const int ImageFormat = 1012;
		public const int Clob = 1013;
		public const int Blob = 1014;
		public const int RichText = 1015;
		public const int ObserverMode = 109;
		public const int GridView = 1016;
		public const int CardView = 1017;
		public const int AutoSearch = 1018;
		public const int AddRow = 1019;

		// 1100..1199: Security manager images
		public const int User = 1100;
		public const int Privilege = 1101;
		public const int Quota = 1102;
		public const int Role = 1103;
		public const int RolePrivilege = 1104;
		public const int UserLocked = 1105;
		public const int ObjectPrivilege = 1106;
		public const int Password = 1107;
		public const int Profile = 1108;
		public const int NewUser = 1109;
		public const int NewRole = 1110;
		public const int NewProfile = 1111;
		public const int Cipher = 1112;
		
		// 1200..1299 : Context menu arrows;
		public const int LeftArrow = 1200;
		public const int RightArrow = 1201;
		public const int DownArrow = 1202;
		public const int UpArrow = 1203;
		public const int DoubleLeftArrow = 1204;
		public const int DoubleRightArrow = 1205;
		public const int GoRightArrow = 1206;

		// Document views
		public const int TextView = 1300;
		public const int SqlDesignView = 1301;
		public const int DataView = 1302;
		public const int PlanView = 1303;
		public const int FormDesignView = 1304;
		
		/// <summary>
		/// Values 1400–1499 resolve to ViewsSmall.bmp, which is cut into 14-pixel squares.
		/// </summary>
		public const int TextViewSmall = 1400;
		public const int SqlDesignViewSmall = 1401;
		public const int DataViewSmall = 1402;
		public const int PlanViewSmall = 1403;
		public const int FormDesignViewSmall = 1404;
		
		// Debugger
		public const int CallStack = 1500;
		public const int Watch = 1501;
		public const int Breakpoints = 1502;
		public const int BreakAll = 1503;
		public const int Restart = 1504;
		public const int ShowNextStatement = 1505;
		public const int StepInto = 1506;
		public const int StepOver = 1507;
		public const int StepOut = 1508;
		public const int ExecutionPoint = 1509;
		public const int CallStackPoint = 1510;
		public const int Breakpoint = 1511;
		public const int DisabledBreakpoint = 1512;
		public const int UnboundBreakpoint = 1513;
		public const int InvalidBreakpoint = 1514;
		public const int DebugRun = 1515;
		public const int DeleteAllBreakpoints = 1516;
		public const int EnableAllBreakpoints = 1517;
		public const int GotoSourceCode = 1518;
		public const int RestartDebug = 1520;
		public const int InsertBreakpoint = 1521;
		
		// Editor images
		public const int OutlineDocument = 1700;
		public const int OutlineObjectDoc = 1701;
		public const int OutlineComment = 1702;
		public const int OutlineSelect = 1703;
		public const int OutlineInsert = 1704;
		public const int OutlineUpdate = 1705;
		public const int OutlineDelete = 1706;
		public const int OutlineCreate = 1707;
		public const int OutlineAlter = 1708;
		public const int OutlineDrop = 1709;
		public const int OutlineSqlStatement = 1710;
		public const int OutlineMethod = 1711;
		public const int Variable = 1712;
		public const int DocOutline = 1713;
		public const int SqlFunction = 1714;
		public const int BuiltInDataType = 1715;
		public const int OutlineCode = 1716;
		public const int OutlineNestedCode = 1717;
		
		/// <summary>
		/// Values 1800–1899 resolve to LargeImages.bmp at 32 pixels; TableIcon and the names after
		/// it all equal 1804, so they share one image.
		/// </summary>
		public const int SqlIcon = 1800;
		public const int QueryIcon = 1801;
		public const int TextFileIcon = 1802;
		public const int XmlFileIcon = 1803;
		public const int TableIcon = 1804;
		public const int FunctionIcon = 1804;
		public const int MViewIcon = 1804;
		public const int PackageIcon = 1804;
		public const int PackageBodyIcon = 1804;
		public const int ProcedureIcon = 1804;
		public const int TriggerIcon = 1804;
		public const int TypeIcon = 1804;
		public const int TypeBodyIcon = 1804;
		public const int ViewIcon = 1804;
		
		/// <summary>
		/// Values 1900–1999 resolve to TextEditor.bmp.
		/// </summary>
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

		// 2000..2099: Backup&Recovery and Session manager command images
		public const int SessionManager = 2000;
		public const int KillSession = 2001;
		public const int DisconnectSession = 2002;
		public const int CustomizeColumns = 2003;
		public const int KillQuery = 2004;
		public const int KillUser = 2005;
	}
	#endregion

	/// <summary>
	/// Lazily loads and caches the embedded bitmap strips behind ImageConsts codes, keeping one
	/// array per strip that all callers share.
	/// </summary>
	internal class Images
	{
		/// <summary>
		/// Each array stays null until its strip is first requested, then holds that strip's images
		/// for the rest of the process, so repeated lookups return the same Image instances.
		/// </summary>
		private static Image[] nodeImages;
		private static Image[] commonImages;
		private static Image[] connectionImages;
		private static Image[] databaseImages;
		private static Image[] docCommandsImages;
		private static Image[] joinsImages;
		private static Image[] diagramImages;
		private static Image[] sqlDocImages;
		private static Image[] helpImages;
		private static Image[] webBrowserImages;
		private static Image[] dataViewImages;
		private static Image[] securityImages;
		private static Image[] arrowsImages;
		private static Image[] viewsImages;
		private static Image[] viewsImagesSmall;
		private static Image[] debuggerImages;
		private static Image[] extraEditorImages;
		private static Image[] outlineImages;
		private static Image[] largeImages;
		private static Image[] textEditorImages;
		private static Image[] adminToolsImages;

		/// <summary>
		/// The code's hundreds part must be 0–20, matching one of the cases below, and its
		/// remainder must fall within that strip's image count.
		/// </summary>
		public static Bitmap GetBitmap(int index)
		{
			// This is the position within the strip; for Refresh (207) it is 7, and the switch
			// value is 2.
			var id = index % 100;
			Image[] images = null;

			switch (index / 100)
			{
				// Each case checks its cache field first, so the resource is decoded only once and
				// later calls go straight to the stored array.
				case 0:
					if (nodeImages == null)
					{
						nodeImages = LoadImages("Nodes.bmp");
					}
				    images = nodeImages;
					break;
				case 1:
					if (commonImages == null)
					{
						commonImages = LoadImages("Common.bmp");
					}
				    images = commonImages;
					break;
				case 2:
					if (connectionImages == null)
					{
						connectionImages = LoadImages("Connection.bmp");
					}
				    images = connectionImages;
					break;
				case 3:
					if (databaseImages == null)
					{
						databaseImages = LoadImages("Database.bmp");
					}
				    images = databaseImages;
					break;
				case 4:
					if (docCommandsImages == null)
					{
						docCommandsImages = LoadImages("DocumentCommands.bmp");
					}
				    images = docCommandsImages;
					break;
				case 5:
					if (sqlDocImages == null)
					{
						sqlDocImages = LoadImages("SqlDocument.bmp");
					}
				    images = sqlDocImages;
					break;
				case 6:
					if (joinsImages == null)
					{
						// Joins.bmp is split into 19 × 19 frames; strips not given a size use 16.
						joinsImages = LoadImages("Joins.bmp", 19, Color.Fuchsia);
					}
				    images = joinsImages;
					break;
				case 7:
					if (diagramImages == null)
					{
						diagramImages = LoadImages("DataDiagram.bmp");
					}
				    images = diagramImages;
					break;
				case 8:
					if (helpImages == null)
					{
						// The Help and Web strips treat black as the transparent color instead of
						// the default fuchsia.
						helpImages = LoadImages("Help.bmp", 0, Color.Black);
					}
				    images = helpImages;
					break;
				case 9:
					if (webBrowserImages == null)
					{
						webBrowserImages = LoadImages("Web.bmp", 0, Color.Black);
					}
				    images = webBrowserImages;
					break;
				case 10:
					if (dataViewImages == null)
					{
						dataViewImages = LoadImages("DataView.bmp");
					}
				    images = dataViewImages;
					break;
				case 11:
					if (securityImages == null)
					{
						securityImages = LoadImages("Security.bmp");
					}
				    images = securityImages;
					break;
				case 12:
					if (arrowsImages == null)
					{
						arrowsImages = LoadImages("Arrows.bmp");
					}
				    images = arrowsImages;
					break;
				case 13:
					if (viewsImages == null)
					{
						viewsImages = LoadImages("Views.bmp");
					}
				    images = viewsImages;
					break;
				case 14:
					if (viewsImagesSmall == null)
					{
						// ViewsSmall.bmp is split into 14-pixel frames.
						viewsImagesSmall = LoadImages("ViewsSmall.bmp", 14, Color.Fuchsia);
					}
				    images = viewsImagesSmall;
					break;
				case 15:
					if (debuggerImages == null)
					{
						debuggerImages = LoadImages("Debugger.bmp");
					}
				    images = debuggerImages;
					break;
				case 16:
					if (extraEditorImages == null)
					{
						extraEditorImages = LoadImages("Editor.bmp");
					}
				    images = extraEditorImages;
					break;
				case 17:
					if (outlineImages == null)
					{
						outlineImages = LoadImages("Outline.bmp");
					}
				    images = outlineImages;
					break;
				case 18:
					if (largeImages == null)
					{
						// Large images use 32-pixel frames.
						largeImages = LoadImages("LargeImages.bmp", 32, Color.Fuchsia);
					}
				    images = largeImages;
					break;
				case 19:
					if (textEditorImages == null)
					{
						textEditorImages = LoadImages("TextEditor.bmp");
					}
				    images = textEditorImages;
					break;
				case 20:
					if (adminToolsImages == null)
					{
						adminToolsImages = LoadImages("AdminTools.bmp");
					}
				    images = adminToolsImages;
					break;
			}
			// Returns the cached instance itself, so every caller asking for the same code gets
			// the same object; GlobalImageList.Add(int) finds earlier registrations by this
			// instance.
			return (Bitmap) images[id];
		}

		/// <summary>
		/// Loads a single embedded bitmap named "Images." plus resName from this assembly; unlike
		/// the strip lookup, it decodes a new Bitmap on every call and caches nothing.
		/// </summary>
		public static Bitmap GetBitmap(string resName)
		{
			Type thisType = typeof(Images);
			System.IO.Stream s = thisType.Assembly.GetManifestResourceStream("Images." + resName);
			return (Bitmap) Image.FromStream(s);
		}

		/// <summary>
		/// Defaults to 16-pixel frames, since the overload promotes a size of 0, with fuchsia as
		/// the transparent color.
		/// </summary>
		protected static Image[] LoadImages(string resName)
		{
			return LoadImages(resName, 0, Color.Fuchsia);
		}

		/// <summary>
		/// Cuts the embedded strip into square frames through a temporary ImageList and returns
		/// them as an array in strip order; the ImageList is disposed when the method returns.
		/// </summary>
		protected static Image[] LoadImages(string resName, int size, Color transparentColor)
		{
			using (var imageList = new ImageList())
			{
				// Zero or negative sizes mean the default 16-pixel square.
				if (size <= 0)
				{
					size = 16;
				}

				imageList.ImageSize = new Size(size, size);
				imageList.ColorDepth = ColorDepth.Depth32Bit;
				// Pixels of this color become transparent in each frame cut from the strip.
				imageList.TransparentColor = transparentColor;

				Type thisType = typeof(Images);
				System.IO.Stream s = thisType.Assembly.GetManifestResourceStream("Images." + resName);
				Bitmap bmp = (Bitmap) Image.FromStream(s);

				// AddStrip slices the bitmap horizontally into frames of ImageSize; the strip's
				// height has to equal size and its width has to be a multiple of it, or AddStrip
				// throws.
				imageList.Images.AddStrip(bmp);
				
				// The frames are gathered into a plain array, which the caller keeps after the
				// using block disposes the list.
				Image[] images = new Image[imageList.Images.Count];
				for (int i = 0; i < images.Length; i++)
				{
					images[i] = imageList.Images[i];
				}
				return images;
			}
		}

	}

	/// <summary>
	/// A process-wide 16 × 16 image list that controls can share; each distinct Image object is
	/// added once and keeps its index.
	/// </summary>
	internal class GlobalImageList
	{
		/// <summary>
		/// Private, so the type is used only through its static members.
		/// </summary>
		private GlobalImageList()
		{
		}

		/// <summary>
		/// Maps each Image object already added to its boxed index in imageList; passing the same
		/// instance again finds the existing entry.
		/// </summary>
		private static Hashtable imageIndexes;
		private static ImageList imageList;

		/// <summary>
		/// Sets up the shared list with 16 × 16 frames, 32-bit color and fuchsia transparency
		/// before any member is used; 100 is only the table's starting capacity.
		/// </summary>
		static GlobalImageList()
		{
			imageIndexes = new Hashtable(100);
			
			imageList = new ImageList();
			imageList.ColorDepth = ColorDepth.Depth32Bit;
			imageList.ImageSize = new Size(16, 16);
			imageList.TransparentColor = Color.Fuchsia;
		}

		/// <summary>
		/// Returns the shared list, whose indexes are the ones Add returns.
		/// </summary>
		public static ImageList Images
		{
			get { return imageList; }
		}

		/// <summary>
		/// Registers an image with fuchsia as its transparent color.
		/// </summary>
		public static int Add(Image value)
		{
			return Add(value, Color.Fuchsia);
		}

		/// <summary>
		/// Returns the existing index if this Image instance was added before; otherwise it appends
		/// the image and records the new index. The transparent color matters only on the first
		/// add, because a repeated call returns early.
		/// </summary>
		public static int Add(Image value, Color transparentColor)
		{
			object index = imageIndexes[value];
			if (index == null)
			{
				// ImageCollection.Add returns the position of the appended image, which is then
				// boxed into the table.
				index = imageList.Images.Add(value, transparentColor);
				imageIndexes[value] = index;
			}
			return (int) index;
		}

		/// <summary>
		/// Uses the color of pixel (x, y) as the transparent color, so (0, 0) takes the top-left
		/// pixel; value must be a Bitmap and the point must lie inside it.
		/// </summary>
		public static int Add(Image value, int x, int y)
		{
			return Add(value, ((Bitmap) value).GetPixel(x, y));
		}

		/// <summary>
		/// Registers the image behind an ImageConsts code with fuchsia transparency.
		/// </summary>
		public static int Add(int imageConst)
		{
			return Add(imageConst, Color.Fuchsia);
		}

		/// <summary>
		/// Resolves the code through Images.GetBitmap and deduplicates on the returned instance.
		/// Because GetBitmap returns cached strip images, calling Add(ImageConsts.Refresh) twice
		/// yields the same index: the first call appends image 7 of the Connection strip, and the
		/// second finds it in imageIndexes.
		/// </summary>
		public static int Add(int imageConst, Color transparentColor)
		{
			Bitmap value = JallaRel.DbTools.Images.GetBitmap(imageConst);
			object index = imageIndexes[value];
			if (index == null)
			{
				index = imageList.Images.Add(value, transparentColor);
				imageIndexes[value] = index;
			}
			return (int) index;
		}
	}
}
