/*
 * Declares Windows shell and Visual Studio shell constants and one Win32 structure in managed
 * form. The Microsoft.VisualStudio.Package part covers drag-and-drop: the kind of data dropped,
 * OLE display aspects and the DROPFILES header. The JallaRel.DbTools.Vs part holds
 * project-creation flags, hierarchy property ids, hierarchy notification kinds and
 * running-document-table flags. None of it runs code; the values travel as raw integers to and
 * from native calls.
 */
using System

.Diagnostics;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Base;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Microsoft.VisualStudio.Package
{
	internal enum DropDataType
	{
		None = 0,
		Shell = 1,
		VsStg = 2,
		VsRef = 3,
	}

	internal enum tagDVASPECT
	{
		DVASPECT_CONTENT = 1,
		DVASPECT_THUMBNAIL = 2,
		DVASPECT_ICON = 4,
		DVASPECT_DOCPRINT = 8,
	}

	/// <summary>
	/// Structs are laid out sequentially by default, giving a 20-byte header: pFiles (4), pt as two
	/// ints (8), fNC (4) and fWide (4); pFiles is the byte offset from the header to the file-name
	/// list, so a list placed right after the header gives 20.
	/// </summary>
	internal struct _DROPFILES
	{
		public uint pFiles;
		public POINT pt;
		public int fNC;
		/// <summary>
		/// A nonzero fWide means the file names are wide (UTF-16) characters; zero means ANSI.
		/// </summary>
		public int fWide;
	}
}

namespace JallaRel.DbTools.Vs
{
	[Flags]
	public enum VsCreateProjFlags
	{
		/// <summary>
		/// Flags combine bitwise, for example OpenFile | Silent is 0x000A.
		/// </summary>
		CloneFile = 0x0001,
		OpenFile = 0x0002,
		OpenDirectory = 0x0004,
		Silent = 0x0008,
		Overwrite = 0x0010,
		NotInSlnExplr = 0x0020,
		NonLocalStore = 0x0040,
		DeferreSsave = 0x0080,
		OpenAsynchronously = 0x0100,
		OpenStandalone = 0x0200,
	}

	public enum VsHIProperty
	{
		DefaultEnableDeployProjectCfg = -2064,
		DefaultEnableBuildProjectCfg = -2063,
		HasEnumerationSideEffects = -2062,
		DesignerFunctionVisibility = -2061,
		DesignerVariableNaming = -2060,
		ProjectIDGuid = -2059,
		ShowOnlyItemCaption = -2058,
		IsNewUnsavedItem = -2057,
		AllowEditInRunMode = -2056,
		ShowProjInSolutionPage = -2055,
		PreferredLanguageSID = -2054,
		CanBuildFromMemory = -2053,
		IsFindInFilesForegroundOnly = -2052,
		IsNonSearchable = -2051,
		DefaultNamespace = -2049,
		OverlayIconIndex = -2048,
		ItemSubType = -2047,
		StorageType = -2046,
		IsNonLocalStorage = -2045,
		IsNonMemberItem = -2044,
		IsHiddenItem = -2043,
		NextVisibleSibling = -2042,
		FirstVisibleChild = -2041,
		StartupServices = -2040,
		OwnerKey = -2038,
		ImplantHierarchy = -2037,
		ConfigurationProvider = -2036,
		Expanded = -2035,
		ItemDocCookie = -2034,
		ParentHierarchyItemid = -2033,
		ParentHierarchy = -2032,
		HandlesOwnReload = -2031,
		/// <summary>
		/// Several names share a value (-2031, -2030 and -2012); Enum.ToString for such a value
		/// returns one of the names, and which one is not fixed.
		/// </summary>
		ReloadableProjectFile = -2031,
		ProjectType = -2030,
		TypeName = -2030,
		StateIconIndex = -2029,
		ExtSelectedItem = -2028,
		ExtObject = -2027,
		EditLabel = -2026,
		UserContext = -2023,
		SortPriority = -2022,
		ProjectDir = -2021,
		AltItemid = -2020,
		AltHierarchy = -2019,
		BrowseObject = -2018,
		SelContainer = -2017,
		CmdUIGuid = -2016,
		OpenFolderIconIndex = -2015,
		OpenFolderIconHandle = -2014,
		IconHandle = -2013,
		Name = -2012,
		ProjectName = -2012,
		ExpandByDefault = -2011,
		Expandable = -2006,
		IconIndex = -2005,
		IconImgList = -2004,
		Caption = -2003,
		SaveName = -2002,
		TypeGuid = -1004,
		Root = -1003,
		NextSibling = -1002,
		FirstChild = -1001,
		Parent = -1000,
		/// <summary>
		/// The ids from -2092 to -2065 come after Parent in declaration order only; each keeps its
		/// explicit value.
		/// </summary>
		SupportedMyApplicationTypes = -2092,
		ExcludeFromExportItemTemplate = -2091,
		NoDefaultNestedHierSorting = -2090,
		PriorityPropertyPagesCLSIDList = -2089,
		ProjectDesignerEditor = -2088,
		DisableApplicationSettings = -2087,
		CategoryGuid = -2086,
		DebuggerSourcePaths = -2085,
		AppTitleBarTopHierarchyName = -2084,
		EnableDataSourceWindow = -2083,
		UseInnerHierarchyIconList = -2082,
		Container = -2081,
		SuppressOutOfDateMessageOnBuild = -2080,
		DesignerHiddenCodeGeneration = -2079,
		IsUpgradeRequired = -2078,
		IntellisenseUnknown = -2077,
		SupportsProjectDesigner = -2076,
		KeepAliveDocument = -2075,
		IsLinkFile = -2074,
		DebuggeeProcessId = -2073,
		StatusBarClientText = -2072,
		ChildrenEnumerated = -2071,
		AddItemTemplatesGuid = -2070,
		CfgBrowseObjectCATID = -2069,
		BrowseObjectCATID = -2068,
		ExtObjectCATID = -2067,
		CfgPropertyPagesCLSIDList = -2066,
		PropertyPagesCLSIDList = -2065,
	}

	public enum VsHierNotify
	{
		ItemAdded = 0,
		ItemRemoved = 1,
		ItemsAppended = 2,
		InvalidateItems = 3,
		PropertyChanged = 4,
		ItemRenamed = 5,
	}

	[Flags]
	public enum VsRDTFlags
	{
		NoLock = 0x00000,
		ReadLock = 0x00001,
		EditLock = 0x00002,
		RequestUnlock = 0x00004,
		DontSaveAs = 0x00008,
		NonCreatable = 0x00010,
		DontSave = 0x00020,
		/// <summary>
		/// CantSave is 0x28, DontSaveAs | DontSave.
		/// </summary>
		CantSave = DontSaveAs | DontSave,
		DontAutoOpen = 0x00040,
		CaseSensitive = 0x00080,
		Unlock_NoSave = 0x00100,
		Unlock_SaveIfDirty = 0x00200,
		Unlock_PromptSave = 0x00400,
		Lock_WeakEditLock = 0x00800,
		VirtualDocument = 0x01000,
		ProjSlnDocument = 0x02000,
		PlaceHolderDoc = 0x04000,
		CanBuildFromMemory = 0x08000,
		DontAddToMRU = 0x10000,
		/// <summary>
		/// LOCKMASK (0x7) selects ReadLock, EditLock and RequestUnlock; SAVEMASK (0xF00) selects
		/// the three Unlock_ bits and Lock_WeakEditLock, and LOCKUNLOCKMASK has the same value.
		/// </summary>
		LOCKMASK = 0x00007,
		SAVEMASK = 0x00F00,
		/// <summary>
		/// DOCMASK is every bit outside 0xF07; for EditLock | DontSave (0x22), AND with LOCKMASK
		/// gives 0x2 and AND with DOCMASK gives 0x20.
		/// </summary>
		DOCMASK = ~(LOCKMASK | SAVEMASK),
		LOCKUNLOCKMASK = 0x00F00,
	}
}
