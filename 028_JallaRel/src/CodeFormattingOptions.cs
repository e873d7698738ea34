using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using res = JallaRel.DbTools.Utils.ConfigRes;

internal class CodeFormattingOptions : IOptionService, IOptionProvider, IService
{
  /// <summary>
  /// Element name to TextElement. It is filled with defaults in the constructor and overwritten
  /// from the registry in Load.
  /// </summary>
  public SortedList FontColorsOptions;
  ///<summary>By default, the <B>showing line numbers</B> no this option editor mode is turned off.</summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool ShowLineNumbers = false;
  ///<summary>By default, the <B>whitespacies</B> are invisible in this option editor mode.</summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool ShowWhiteSpaces = false;
  ///<summary>By default, the wordwrapping is turned off for this mode. </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool WordWrap = false;
  ///<summary>By default, the <B>automatically data showing</B> after successful execution of the SELECT SQL-command is turned off for this mode. </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool ShowDataView = false;
  ///<summary>By default, the <B>automatic searching mode</B> of the data viewer is turned off for the data view of this option editor mode. </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool DefaultAutoSearchMode = false;
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool ActivateDataWindow = false;
  ///<summary>By default, the data editor does not use the cached updates mode. </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool DefaultCachedUpdates = false;
  ///<summary>By default, the cartview of the records is turned off for the data view of this option editor mode. </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool DefaultCardViewMode = false;
  ///<summary>By default, the automatic columns width (to fit the width of the columns contents to the columns headers width) is invisible in data view of this option editor mode.</summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool BestFitColumns = false;
  ///<summary>Virtual Space Indicator<br>By default, this option is turned off (0). </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool VirtualWhitespace = false;
  ///<summary>Pressing TAB keep tabs indicator<br>By default, this option is turned off (0). </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool KeepTabs = false;
  ///<summary>When pressing SPACE can commit indicator<br>By default, this option is turned off (0). </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool CommittedBySpace = false;
  [PersistentAttribute]
  [DefaultValue(0)]
  public int FormatKeywordCase = 0;
  ///<summary>In the daytime the moment of the beginning of the SQL-team execution is shown (in between).<br>By default, this option is turned off (0). </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool ShowEventTime = false;
  ///<summary>In the mode of the textual data output the columns recipient lines are shortened in accordance with their names lengths<br>By default, this option is turned off (0). </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool ShowColumnDetails = false;
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool TextDataViewMode = false;
  ///<summary>By default, the <B>automatic searching mode</B> of the data viewer is turned off for this mode. </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool AutoSearchMode = false;
  ///<summary>By default, the <B>cached update mode</B> of the altered data writing from the client's memory into the database is invisible for this option mode.</summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool CachedUpdatesMode = false;
  ///<summary>By default, the <B>observer mode</B> of the data altering is turned off for this mode. </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool ObserverMode = false;
  ///<summary>By default, the <B>paginal division mode</B> of the data is turned off for the data view of this option editor mode. </summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool PaginalMode = false;
  ///<summary>By default, the option of the break-point after the error of script execution is washed out.</summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool StopOnError = false;
  ///<summary>By default, the viewer works in the <FONT color="#00ff00"><I><B><FONT color="#0000ff">DataTable </FONT><FONT color="#0000ff">mode</FONT></B></I></FONT> of the data output.</summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool CardViewMode = false;
  ///<summary>By default, the flag of printing only the selected cards is turned off, otherwise all cards print.</summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool PrintSelectedCards = false;
  [PersistentAttribute]
  [DefaultValue(0)]
  public int StartupAction = 0;
  ///<summary>By default, the function to continue without saving is turned off for a debugger.</summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool DebugContinueWithoutSaving = false;
  ///<summary>By default, the function to save and restart is turned off for a debugger.</summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool DebugSaveAndRestart = false;
  ///<summary>By default, the SQL log the executed commands text at the SQL-editor is turned off.</summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool SqlLogSqlDocument = false;
  ///<summary>By default, the SQL log of the internal operations of SQL-type is turned off.  The  internal operations for buffer records and cursor objects refreshing are referred to the internal SQL-operations.</summary>
  [PersistentAttribute]
  [DefaultValue(false)]
  public bool SqlLogInternalOperation = false;    
  private RegistryStorage reg;
  /// <summary>
  /// Page id to CommandRegistration.
  /// </summary>
  private Hashtable opts;
  /// <summary>
  /// Group id to either an IOptionGroup or a CommandKey placeholder that has not been created yet.
  /// </summary>
  private Hashtable optgrps;
  /// <summary>
  /// Backing delegate for OptionsChanged, swapped atomically by the accessors.
  /// </summary>
  private EventHandler OptionsChangedHandler;

  /// <summary>
  /// Lock-free add and remove. Each pass combines or removes against a snapshot and swaps it in
  /// only if the field still holds that snapshot. If another thread changed the handler in between,
  /// CompareExchange returns the newer value and the loop retries with it.
  /// </summary>
  public event EventHandler OptionsChanged
  {
    add 
    {
      EventHandler eventHandler;
      EventHandler comparand;

      eventHandler = OptionsChangedHandler;
      do
      {
        comparand = eventHandler;
        eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref OptionsChangedHandler, (EventHandler)Delegate.Combine(comparand, value), comparand);
      }
      while (eventHandler != comparand);
    }
    remove 
    {
      EventHandler eventHandler;
      EventHandler comparand;

      eventHandler = OptionsChangedHandler;
      do
      {
        comparand = eventHandler;
        eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref OptionsChangedHandler, (EventHandler)Delegate.Remove(comparand, value), comparand);
      }
      while (eventHandler != comparand);
    }
  }

  ///<summary>By default, this option is turned on (true). </summary>
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool ShowIndicatorMargin = true;
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool ShowVScroll = true;
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool ShowHScroll = true;

  /// <summary>Data view<br>By default, this option is turned on (1). </summary>
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool ShowTableDataView = true;
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool RedirectToDataWindow = true;

  [PersistentAttribute]
  [DefaultValue(1000)]
  public int DefaultPageLength = 1000;
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool DefaultPaginalMode = true;

  [PersistentAttribute]
  [DefaultValue(true)]
  public bool DynamicHelpEnabled = true;

  /// <summary>The default back color of odd rows  in the grid. </summary>
  [PersistentAttribute]
  [TypeConverter(typeof(ColorDataConvertor))]
  [DefaultValue("LightYellow")]
  public Color OddRowBackColor = System.Drawing.Color.LightYellow;

  /// <summary>The default fore color of odd rows cells in the grid. </summary>
  [PersistentAttribute]
  [TypeConverter(typeof(ColorDataConvertor))]
  [DefaultValue("ControlText")]
  public Color OddRowForeColor = SystemColors.ControlText;

  /// <summary>The default color of even rows cells in the grid. </summary>
  [PersistentAttribute]
  [TypeConverter(typeof(ColorDataConvertor))]
  [DefaultValue("Window")]
  public Color EvenRowBackColor = SystemColors.Window;
  
  /// <summary>The default fore color of even rows cells in the grid. </summary>
  [PersistentAttribute]
  [TypeConverter(typeof(ColorDataConvertor))]
  [DefaultValue("ControlText")]
  public Color EvenRowForeColor = SystemColors.ControlText;

  /// <summary>The default back color of focused rows cell in the grid. </summary>
  [PersistentAttribute]
  [TypeConverter(typeof(ColorDataConvertor))]
  [DefaultValue("Transparent")]
  public Color FocusedRowBackColor = Color.Transparent;

  /// <summary>The default fore color of focused row cell in the grid. </summary>
  [PersistentAttribute]
  [TypeConverter(typeof(ColorDataConvertor))]
  [DefaultValue("Transparent")]
  public Color FocusedRowForeColor = Color.Transparent;

  /// <summary>The default back color of focused cell in the grid. </summary>
  [PersistentAttribute]
  [TypeConverter(typeof(ColorDataConvertor))]
  [DefaultValue("Highlight")]
  public Color FocusedCellBackColor = SystemColors.Highlight;

  /// <summary>The default fore color of focused cell in the grid. </summary>
  [PersistentAttribute]
  [TypeConverter(typeof(ColorDataConvertor))]
  [DefaultValue("HighlightText")]
  public Color FocusedCellForeColor = SystemColors.HighlightText;

  /// <summary>The default background color of selected rows cell of the grid. </summary>
  [PersistentAttribute]
  [TypeConverter(typeof(ColorDataConvertor))]
  [DefaultValue("Highlight")]
  public Color SelectedRowBackColor = SystemColors.Highlight;
  
  /// <summary>The default fore color of selected rows cell in the grid. </summary>
  [PersistentAttribute]
  [TypeConverter(typeof(ColorDataConvertor))]
  [DefaultValue("HighlightText")]
  public Color SelectedRowForeColor = SystemColors.HighlightText;

  /// <summary>The default background color of inactive rows cell of the grid. </summary>
  [PersistentAttribute]
  [TypeConverter(typeof(ColorDataConvertor))]
  [DefaultValue("InactiveCaption")]
  public Color InactiveRowBackColor = SystemColors.InactiveCaption;

  /// <summary>The default fore color of inactive rows cell in the grid. </summary>
  [PersistentAttribute]
  [TypeConverter(typeof(ColorDataConvertor))]
  [DefaultValue("InactiveCaptionText")]
  public Color InactiveRowForeColor = SystemColors.InactiveCaptionText;

  /// <summary>The default value of indentation</summary>
  [PersistentAttribute]
  [DefaultValue(Level.Medium)]
  public Level IndentStyle = Level.Medium;

  /// <summary>The default value of tab size</summary>
  [PersistentAttribute]
  [DefaultValue(2)]
  public int TabSize = 2;

  [PersistentAttribute]
  [DefaultValue(true)]
  public bool BracketMatching = true;
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool AutoListMembers = true;
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool ShowAfterFirstCharTyped = true;
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool ShowParameterInfo = true;
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool ShowQuickInfo = true;

  ///<summary>By default, the loading of tables columns data of autocompletion is turned on.</summary>
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool LoadDbCompletions = true;

  ///<summary>By default, this option is turned on (1). </summary>
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool SortColumns = true;

  /// <summary>By default, this option is turned on (1). </summary>
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool BreakAfterCommit = true;

  [PersistentAttribute]
  [DefaultValue(3)]
  public int FormatIdentifierCase = 3;

  /// <summary>By default, this option is turned on (1). </summary>
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool SmartKeywordCase = true;

  /// <summary>By default, this option is turned on (1). </summary>
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool SmartIdentifierCase = true;
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool CollapseRegions = true;

  [PersistentAttribute]
  [DefaultValue(true)]
  public bool OutliningOnFileOpen = true;
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool PinDocumentByDefault = true;

  ///<summary>By default, pin document of database object sources is enabled.</summary>
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool PinDocumentDbSourceObject = true;
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool ShowStatusBar = true;
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool ShowSplash = true;

  [PersistentAttribute]
  [DefaultValue(4)]
  public int MruItemsCount = 4;

  [PersistentAttribute]
  [DefaultValue(10)]
  public int WindowMenuItemsCount = 10;

  ///<summary>By default, highlight is turned on. </summary>
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool HighlightSelects = true;

  [PersistentAttribute]
  [DefaultValue("OpenObjectEditor")]
  public string TableViewDefaultAction = "OpenObjectEditor";

  [PersistentAttribute]
  [DefaultValue("OpenObjectEditor")]
  public string ProcedureFunctionDefaultAction = "OpenObjectEditor";


  [PersistentAttribute]
  [DefaultValue(100)]
  public int PageLength = 100;

  [PersistentAttribute]
  [DefaultValue(true)]
  public bool PrintVerticalLines = true;

  [PersistentAttribute]
  [DefaultValue(true)]
  public bool PrintHorizontalLines = true;

  [PersistentAttribute]
  [DefaultValue(true)]
  public bool PrintCardCaptions = true;

  [PersistentAttribute]
  [DefaultValue(true)]
  public bool PrintEmptyFields = true;

  [PersistentAttribute]
  [DefaultValue(true)]
  public bool AutoWidth = true;

  [PersistentAttribute]
  public string HomePage = "";

  ///<summary>By default, the value is one.</summary>
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool UseDefaultHomePage = true;

  [PersistentAttribute]
  public string SearchPage = "http://www.google.com/";

  ///<summary>By default, the value is one.</summary>
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool UseDefaultSearchPage = true;

  [PersistentAttribute]
  [DefaultValue("")]
  public string ActiveShortcutScheme = "";

  [PersistentAttribute]
  [DefaultValue(-1)]
  public int ShowTemplatePreview = -1;

  [PersistentAttribute]
  [DefaultValue("G")]
  public string DateEditFormat = "";
  
  [PersistentAttribute]
  [DefaultValue(true)]
  public bool SqlLogSchemaObjectEditor = true;

  /// <summary>
  /// Font colour defaults must be in place before Load, because Load only reads values whose names
  /// already exist as keys in FontColorsOptions. Registry values under any other name are ignored.
  /// </summary>
  public CodeFormattingOptions()
  {
    reg = new RegistryStorage();

    // With the 26 elements added by InitFontColorsOptions, the initial capacity of 25 is exceeded
    // once. SortedList keeps entries in key order, not insertion order, so index i in Load follows
    // that order.
    FontColorsOptions = new SortedList(25);
    InitFontColorsOptions(FontColorsOptions);

    optgrps = new Hashtable(10);
    // This group is stored as an instance, not as a CommandKey placeholder. If it implements
    // IOptionGroup, GetOptionGroup returns it directly and Save and Unload save it.
    optgrps[res.OptionGroupDdlGlobal] = new DdlGlobalOptionGroup(Guid.Empty, res.OptionGroupDdlGlobal, ButtonCaptions.Text256());

    int tok = Tracer.Begin("Loading options");
    Load();
    Tracer.End(tok);

    // These page ids must match those handled by CreateOptionPage, or creating the page throws.
    RegisterOptionPage(Guid.Empty, res.OptionId_DataEditorFolder, res.OptionPageDataEditorFormat, ButtonCaptions.Text1008(), CommonHelpKeywords.OptionsDataEditorFormat, -1);
    RegisterOptionPage(Guid.Empty, res.OptionId_EnvironmentFolder, res.OptionPageOutput, ButtonCaptions.Text53(), CommonHelpKeywords.OptionsEnvironmentOutput, 2);
  }
  
  /// <summary>
  /// Returns the page registrations keyed by page id, not font colours. It is null until the first
  /// RegisterOptionPage call.
  /// </summary>
  internal Hashtable FontColorsPages
  {
    get {return opts;}
  }
  /// <summary>
  /// Writes only these ten fields, directly and without clearing the key, then saves groups already
  /// created. CreateSubKey makes the key exist afterwards. RegistryKey.SetValue stores the int
  /// fields as DWORD and the bool fields as their string form.
  /// </summary>
  public void Unload()
  {
    RegistryKey regOptions = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(((string)ServiceManager.Globals[res.ProductKey]) + "Options");
    if (regOptions != null)
    {        
      regOptions.SetValue("CachedUpdatesMode",  CachedUpdatesMode);
      regOptions.SetValue("ObserverMode",  ObserverMode);
      regOptions.SetValue("PaginalMode",  PaginalMode);
      regOptions.SetValue("AutoSearchMode",  AutoSearchMode);
      regOptions.SetValue("TextDataViewMode",  TextDataViewMode);
      regOptions.SetValue("PageLength",  PageLength);
      regOptions.SetValue("ShowWhiteSpaces",  ShowWhiteSpaces);
      regOptions.SetValue("WordWrap",  WordWrap);
      regOptions.SetValue("CardViewMode",  CardViewMode);
      regOptions.SetValue("ShowTemplatePreview",  ShowTemplatePreview); 
      regOptions.Close();

      foreach (object optgrp in optgrps.Values)
        if (optgrp is IOptionGroup)
          ((IOptionGroup)optgrp).Save();
    }
  }

  public void EditOptions()
  {
  }

  /// <summary>
  /// The page table is created on the first registration. A second registration with the same id
  /// throws, so each page id may be registered once.
  /// </summary>
  public void RegisterOptionPage(Guid moduleId, string parentId, string id, string displayName, string helpKeyword, int position)
  {
    if (opts == null)
      opts = new Hashtable(10);
    else if (opts.ContainsKey(id))
      throw new InvalidOperationException(string.Format("Option page \"{0}\" already registered.", id));

    opts[id] = new CommandRegistration(moduleId, parentId, id, displayName, helpKeyword, position);  
  }
  
  /// <summary>
  /// Only a placeholder holding the module id is stored. The group itself is built on first use by
  /// GetOptionGroup. Duplicate ids throw, including an id already present from the constructor.
  /// </summary>
  public void RegisterOptionGroup(Guid moduleId, string id)
  {
    if (optgrps.ContainsKey(id))
      throw new InvalidOperationException(string.Format("Option group \"{0}\" already registered.", id));
    
    optgrps[id] = new CommandKey(moduleId, id);
  }

  /// <summary>
  /// A null group id reads a field of this object. An unknown group id throws
  /// InvalidOperationException rather than returning null.
  /// </summary>
  public object GetValue(string groupId, string optionName)
  {
    if (groupId == null)
      return GetValue(optionName);
    
    IOptionGroup ls = GetOptionGroup(groupId);
    if (ls == null)
       throw new InvalidOperationException(string.Format("Unknown option group \"{0}\".", groupId));
    return ls.GetValue(optionName);
  }

  /// <summary>
  /// Same routing as GetValue: a null group id sets a field here, and an unknown group throws.
  /// </summary>
  public void SetValue(string groupId,  string optionName, object value)
  {
    if (groupId == null)
      SetValue(optionName, value);
    else
    {
      IOptionGroup ls = GetOptionGroup(groupId);
      if (ls == null)
        throw new InvalidOperationException(string.Format("Unknown option group \"{0}\".", groupId));
      ls.SetValue(optionName, value);
    }
  }

  public object GetValue(string optionName)
  {
    FieldInfo fieldInfo = FindField(optionName);    
    return fieldInfo.GetValue(this);
  }

  /// <summary>
  /// No conversion is done. The value must already be of the field's type, for example an int for
  /// TabSize, or reflection throws; the string "5" would fail. OptionsChanged is not raised here,
  /// so callers that need it call OnOptionsChanged.
  /// </summary>
  public void SetValue(string optionName, object value)
  {
    FieldInfo fieldInfo = FindField(optionName);
    fieldInfo.SetValue(this, value);
  }

  /// <summary>
  /// Groups are created lazily. A registered group starts as a CommandKey placeholder and is
  /// replaced by whatever the owning module's CreateOptionGroup returns, then loaded. A null result
  /// is stored too, so later calls return null without asking the module again. If no module with
  /// that id implements IOptionProvider, the placeholder stays and the next call tries again.
  /// </summary>
  public IOptionGroup GetOptionGroup(string groupId)
  {
    object gp = optgrps[groupId];
    if (gp == null)
      return null;
    IOptionGroup group = gp as IOptionGroup;
    if (group == null)
    {
      CommandKey igr = gp as CommandKey;  
      IOptionProvider owner = ServiceManager.Modules[igr.Id] as IOptionProvider;
      if (owner != null)
      {
        group = owner.CreateOptionGroup(groupId);          
        optgrps[groupId] = group; 
        if (group != null)
          group.Load();
      }
    }
    return group;
  }

  /// <summary>
  /// Invokes every subscriber with this object as the sender.
  /// </summary>
  public void OnOptionsChanged(EventArgs e)
  {
    if (OptionsChangedHandler != null)
      OptionsChangedHandler(this, e);
  }
  
  /// <summary>
  /// Matching ignores case and covers every public field, including FontColorsOptions, which
  /// carries no PersistentAttribute. A null or unknown name throws ArgumentException.
  /// </summary>
  FieldInfo FindField(string optionName)
  {
    foreach ( FieldInfo fieldInfo in GetType().GetFields() )
      if (fieldInfo.IsPublic && String.Compare(fieldInfo.Name, optionName, true) == 0)
        return fieldInfo;
    throw new ArgumentException("Invalid option name: " + optionName);
  }

  /// <summary>
  /// If OpenSubKey throws, the exception is traced and handled like a missing key, leaving the
  /// defaults in place. If the product key global is unset, the cast gives null and the path is
  /// just "Options".
  /// </summary>
  public void Load()
  {
    RegistryKey regOptions = null;
    try
    {
      regOptions = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(((string)ServiceManager.Globals[res.ProductKey]) + "Options");
    }
    catch (System.Exception e)
    {        
      Tracer.WriteException(e);
    }

    if (regOptions != null)
    {
      RegistryKey regCodeEditor = regOptions.OpenSubKey("FontColorsOptions");
      if (regCodeEditor != null)
      {
        string SerializationString;
        for (int i = 0; i < FontColorsOptions.Count; i++) 
        {
          // Only entries that have a stored value are overwritten. The rest keep their defaults.
          SerializationString = (string)regCodeEditor.GetValue((string)FontColorsOptions.GetKey(i));
          if (SerializationString != null) 
          {
            TextElement te = (TextElement)FontColorsOptions.GetByIndex(i);
            te.SerializationString = SerializationString;
            FontColorsOptions[FontColorsOptions.GetKey(i)] = te;
          }
        }
      }
      // The remaining fields are read from the same Options key. Field initializers give the
      // values in effect before this runs.
      ObjectSerializer.LoadObject(new RegistryStorage(regOptions), this);
      regOptions.Close();
    }
  }
  
  /// <summary>
  /// Deletes the whole Options key tree before writing, so any value or subkey under it that is not
  /// rewritten below is lost. The existence check only needs the handle, so it is closed before the
  /// delete.
  /// </summary>
  public void Save()
  {           
    RegistryKey regOptions = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(((string)ServiceManager.Globals[res.ProductKey]) + "Options");
    if (regOptions != null)
    {
      regOptions.Close();
      Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(((string)ServiceManager.Globals[res.ProductKey]) + "Options");
    }

    regOptions = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(((string)ServiceManager.Globals[res.ProductKey]) + "Options");
    if (regOptions != null)
    {
      RegistryKey regCodeEditor = regOptions.CreateSubKey("FontColorsOptions");
      // Every element is written, defaults included, because the tree was deleted above.
      foreach (DictionaryEntry fontColorsOption in FontColorsOptions) 
        regCodeEditor.SetValue((string)fontColorsOption.Key, ((TextElement)fontColorsOption.Value).SerializationString);
      // Fields are written to the same key the font colours subkey lives under.
      ObjectSerializer.SaveObject(new RegistryStorage(regOptions), this);
      regOptions.Close();

      // Only groups that have been created are saved. Entries still holding a CommandKey are
      // skipped.
      foreach (object optgrp in optgrps.Values)
        if (optgrp is IOptionGroup)
          ((IOptionGroup)optgrp).Save();
    }
  }
  #region InitFontColorsOptions
  /// <summary>
  /// Each key is also the registry value name under FontColorsOptions, so renaming a key leaves the
  /// stored value unread. Registry value names are case-insensitive, so no two keys may differ only
  /// in case. The indexer adds or replaces, so calling this again resets every element to its
  /// default instead of throwing.
  /// </summary>
  public void InitFontColorsOptions(SortedList A_0)
  {
    TextElement te;
    te = new TextElement(FontStyle.Regular, Color.White, Color.DarkRed, ButtonCaptions.Text33(), true, false);
    A_0["Breakpoint"] = te;
    te = new TextElement(FontStyle.Regular, Color.White, Color.DarkRed, ButtonCaptions.Text32(), true, true);
    A_0["BreakpointDisabled"] = te;
    te = new TextElement(FontStyle.Regular, Color.Yellow, Color.Maroon, ButtonCaptions.Text31(), true, false);
    A_0["BreakpointInvalid"] = te;
    te = new TextElement(FontStyle.Regular, Color.Blue, Color.White, ButtonCaptions.Text30());
    A_0["DataType"] = te;
    te = new TextElement(FontStyle.Regular, Color.Maroon, Color.White, ButtonCaptions.Text29());
    A_0["Function"] = te;
    te = new TextElement(FontStyle.Regular, Color.Black, Color.LightGreen, ButtonCaptions.Text28(), true, false);
    A_0["CallReturn"] = te;
    te = new TextElement(FontStyle.Regular, Color.DarkGray, Color.Transparent, ButtonCaptions.Text27());
    A_0["Comment"] = te;
    te = new TextElement(FontStyle.Regular, Color.Black, Color.Yellow, ButtonCaptions.Text26(), true, false);
    A_0["CurrentStatement"] = te;
    te = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent, ButtonCaptions.Text25());
    A_0["Identifier"] = te;
    te = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent, ButtonCaptions.Text24());
    A_0["Keyword"] = te;
    te = new TextElement(FontStyle.Regular, Color.Green, Color.Transparent, ButtonCaptions.Text23());
    A_0["Number"] = te;
    te = new TextElement(FontStyle.Regular, Color.Red, Color.Transparent, ButtonCaptions.Text22());
    A_0["ProgramLabel"] = te;
    te = new TextElement(FontStyle.Regular, Color.Yellow, Color.Navy, ButtonCaptions.Text21(), true, false);
    A_0["SelectedLine"] = te;
    te = new TextElement(FontStyle.Regular, Color.DarkGreen, Color.Transparent, ButtonCaptions.Text20());
    A_0["Region"] = te;
    te = new TextElement(FontStyle.Regular, Color.Lavender, Color.Transparent, ButtonCaptions.Text19(), true, true);
    te.EnabledControls = TextElementControls.Bold;
    A_0["Select Marker"] = te;
    te = new TextElement(FontStyle.Regular, Color.Teal, Color.Transparent, ButtonCaptions.Text18());
    A_0["String"] = te;
    te = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent, ButtonCaptions.Text17());
    A_0["Text"] = te;
    te = new TextElement(FontStyle.Regular, Color.Teal, Color.Transparent, ButtonCaptions.Text16());
    te.EnabledControls = TextElementControls.Bold;
    A_0["Whitespace"] = te;
    te = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.White, ButtonCaptions.Text15());
    te.EnabledControls = TextElementControls.BoldItalicUnderlined;
    A_0["Plain Text"] = te;
    te = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent, ButtonCaptions.Text14());
    te.EnabledControls = TextElementControls.BoldItalicUnderlined;
    A_0["idents"] = te;
    te = new TextElement(FontStyle.Regular, Color.Green, Color.Transparent, ButtonCaptions.Text13());
    te.EnabledControls = TextElementControls.BoldItalicUnderlined;
    A_0["numbers"] = te;
    te = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent, ButtonCaptions.Text12());
    te.EnabledControls = TextElementControls.BoldItalicUnderlined;
    A_0["reswords"] = te;
    te = new TextElement(FontStyle.Italic, Color.Silver, Color.Transparent, ButtonCaptions.Text11());
    te.EnabledControls = TextElementControls.BoldItalicUnderlined;
    A_0["comments"] = te;
    te = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent, ButtonCaptions.Text10());
    te.EnabledControls = TextElementControls.BoldItalicUnderlined;
    A_0["strings"] = te;
    te = new TextElement(FontStyle.Bold, Color.Magenta, Color.Transparent, ButtonCaptions.Text9());
    te.EnabledControls = TextElementControls.BoldItalicUnderlined;
    A_0["specialreswords"] = te;
    te = new TextElement(FontStyle.Regular, Color.Red, Color.Transparent, ButtonCaptions.Text8());
    te.EnabledControls = TextElementControls.BoldItalicUnderlined;
    A_0["tagnames"] = te;
  }
  #endregion
  #region CreateOptionPage
  /// <summary>
  /// Ids are compared with ==, which is case-sensitive, unlike FindField. Any id other than the two
  /// registered in the constructor throws NotImplementedException.
  /// </summary>
  public IOptionPage CreateOptionPage(string id) 
  {
    if (id == res.OptionPageDataEditorFormat)
      return new DateFormatOptionsControl();
    else if (id == res.OptionPageOutput)
      return new EnvOutputOptions();
    else
      throw new NotImplementedException(string.Format("Unknown option page \"{0}\".", id));
  }
  #endregion
  #region CreateOptionGroup
  /// <summary>
  /// Always throws, whatever the id.
  /// </summary>
  public IOptionGroup CreateOptionGroup(string id) 
  {
    throw new NotImplementedException(string.Format("Unknown option group \"{0}\".", id));
  }
 
  #endregion
}
