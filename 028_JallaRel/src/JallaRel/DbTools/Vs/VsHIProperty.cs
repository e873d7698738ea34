/*
 * Gives numeric ids to the properties of items in a project hierarchy, and names the kinds of
 * change notice about those items. Most ids are negative, running from -1000 (Parent) down to
 * -2092. Several names share one value.
 */
namespace JallaRel.DbTools.Vs
{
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
    /// <summary>
    /// HandlesOwnReload and ReloadableProjectFile share -2031. ProjectType and TypeName share
    /// -2030, and Name and ProjectName share -2012. A switch can list only one name of each pair,
    /// and ToString on such a value may return either name.
    /// </summary>
    HandlesOwnReload = -2031,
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
    /// These ids, -2092 through -2065, lie below the block that opens the enum at -2064.
    /// Declaration order is therefore not numeric order, and code must not assume that members
    /// listed later have larger or smaller values.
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
    // The add-in's own property, outside the shell's (negative) range: the IDocument open on a project item.
    Document = 1
  }

  /// <summary>
  /// Kinds of change notice about hierarchy items, numbered 0 to 5. PropChanged shares 4 with
  /// PropertyChanged, so a switch can handle only one of those two names.
  /// </summary>
  public enum VsHierNotify
  {
    ItemAdded = 0,
    ItemRemoved = 1,
    ItemsAppended = 2,
    InvalidateItems = 3,
    PropertyChanged = 4,
    ItemRenamed = 5,
    // The name the MySQL package's project (023) uses.
    PropChanged = PropertyChanged
  }
}
