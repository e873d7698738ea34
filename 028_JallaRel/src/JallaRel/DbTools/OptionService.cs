/*
 * Keeps the application's options as public fields and loads and writes them under a per-user
 * registry key, named from the ProductKey global plus "Options". It reads and writes a named
 * option either on those fields, found by reflection, or on a registered option group. The
 * constructor fills the text-element style table with defaults, stores the DDL global group, runs
 * Load so stored values override the defaults, and then registers two option pages. _groupsInfo
 * holds either live IOptionGroup objects or OptionGroupInfo placeholders, and GetOptionGroup turns
 * a placeholder into a loaded group on first use through the owning module's IOptionProvider. Save
 * deletes and rebuilds the whole key, while Unload writes a few session values over it and saves
 * the live groups.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Microsoft.Win32;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
namespace JallaRel.DbTools
{
#pragma warning disable 0618
  	/// <summary>
  	/// Serves as the option store and also as an IOptionProvider for its own pages; its
  	/// CreateOptionGroup rejects every id, so the DDL global group it holds is stored directly by
  	/// the constructor.
  	/// </summary>
  	internal class OptionService : IOptionService, IOptionProvider, IService
	{    
        /// <summary>
        /// Text-element styles keyed by string. Each key is also the registry value name under the
        /// FontColorsOptions subkey, so renaming a key drops the stored value for that entry.
        /// SortedList keeps the keys sorted, and that sorted order is the order in which Load
        /// indexes and Save enumerates them.
        /// </summary>
        public SortedList FontColorsOptions;
        
        /// <summary>
        /// Each public field's name is the option name that GetValue and SetValue look up by
        /// reflection, compared without regard to case, so renaming a field changes the string
        /// callers must pass.
        /// </summary>
        [PersistentAttribute, DefaultValue(true)]
        public bool ShowIndicatorMargin = true;
        [PersistentAttribute, DefaultValue(false)]
        public bool ShowLineNumbers = false;
        [PersistentAttribute, DefaultValue(true)]
        public bool ShowVScroll = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool ShowHScroll = true;
        [PersistentAttribute, DefaultValue(false)]
        public bool ShowWhiteSpaces = false;
        [PersistentAttribute, DefaultValue(false)]
        public bool WordWrap = false;
        [PersistentAttribute, DefaultValue(false)]
        public bool ShowDataView = false;
        [PersistentAttribute, DefaultValue(true)]
        public bool ShowTableDataView = true;
        /// <summary>
        /// These Default-prefixed fields are separate from the unprefixed AutoSearchMode,
        /// CachedUpdatesMode, PageLength, PaginalMode and CardViewMode fields declared further
        /// down.
        /// </summary>
        [PersistentAttribute, DefaultValue(false)]
        public bool DefaultAutoSearchMode = false;
        [PersistentAttribute, DefaultValue(true)]
        public bool RedirectToDataWindow = true;
        [PersistentAttribute, DefaultValue(false)]
        public bool ActivateDataWindow = false;
        [PersistentAttribute, DefaultValue(false)]
        public bool DefaultPaginalMode = false;
        [PersistentAttribute, DefaultValue(false)]
        public bool DefaultCachedUpdates = false;
        [PersistentAttribute, DefaultValue(false)]
        public bool DefaultCardViewMode = false;
        [PersistentAttribute, DefaultValue(100)]
        public int DefaultPageLength = 100;
        [PersistentAttribute, DefaultValue(true)]
        public bool DynamicHelpEnabled = true;
        [PersistentAttribute, DefaultValue(false)]
        public bool BestFitColumns = false;
        /// <summary>
        /// Colour options carry the ColorDataConvertor type converter and give their DefaultValue
        /// as a colour name string, not as a Color value.
        /// </summary>
        [PersistentAttribute, TypeConverter(typeof(ColorDataConvertor)), DefaultValue("LightYellow")]
        public Color OddRowBackColor = Color.LightYellow;
        [PersistentAttribute, TypeConverter(typeof(ColorDataConvertor)), DefaultValue("ControlText")]
        public Color OddRowForeColor = SystemColors.ControlText;
        [PersistentAttribute, TypeConverter(typeof(ColorDataConvertor)), DefaultValue("Window")]
        public Color EvenRowBackColor = SystemColors.Window;
        [PersistentAttribute, TypeConverter(typeof(ColorDataConvertor)), DefaultValue("ControlText")]
        public Color EvenRowForeColor = SystemColors.ControlText;
        [PersistentAttribute, TypeConverter(typeof(ColorDataConvertor)), DefaultValue("Transparent")]
        public Color FocusedRowBackColor = Color.Transparent;
        [PersistentAttribute, TypeConverter(typeof(ColorDataConvertor)), DefaultValue("Transparent")]
        public Color FocusedRowForeColor = Color.Transparent;
        [PersistentAttribute, TypeConverter(typeof(ColorDataConvertor)), DefaultValue("Highlight")]
        public Color FocusedCellBackColor = SystemColors.Highlight;
        [PersistentAttribute, TypeConverter(typeof(ColorDataConvertor)), DefaultValue("HighlightText")]
        public Color FocusedCellForeColor = SystemColors.HighlightText;
        [PersistentAttribute, TypeConverter(typeof(ColorDataConvertor)), DefaultValue("Highlight")]
        public Color SelectedRowBackColor = SystemColors.Highlight;
        [PersistentAttribute, TypeConverter(typeof(ColorDataConvertor)), DefaultValue("HighlightText")]
        public Color SelectedRowForeColor = SystemColors.HighlightText;
        [PersistentAttribute, TypeConverter(typeof(ColorDataConvertor)), DefaultValue("InactiveCaption")]
        public Color InactiveRowBackColor = SystemColors.InactiveCaption;
        [PersistentAttribute, TypeConverter(typeof(ColorDataConvertor)), DefaultValue("InactiveCaptionText")]
        public Color InactiveRowForeColor = SystemColors.InactiveCaptionText;

        [PersistentAttribute, DefaultValue(IndentStyle.Block)]
        public IndentStyle IndentStyle = IndentStyle.Block;
        [PersistentAttribute, DefaultValue(2)]
		public int TabSize = 2;
        [PersistentAttribute, DefaultValue(true)]
        public bool BracketMatching = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool AutoListMembers = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool ShowAfterFirstCharTyped = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool ShowParameterInfo = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool ShowQuickInfo = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool LoadDbCompletions = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool SortColumns = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool BreakAfterCommit = true;
        /// <summary>
        /// Kept as plain ints, so SetValue accepts any int here and nothing in this class checks
        /// the range.
        /// </summary>
        [PersistentAttribute, DefaultValue(3)]
        public int FormatIdentifierCase = 3;
        [PersistentAttribute, DefaultValue(true)]
        public bool SmartKeywordCase = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool SmartIdentifierCase = true;
        [PersistentAttribute, DefaultValue(false)]
        public bool VirtualWhitespace = false;
        [PersistentAttribute, DefaultValue(false)]
        public bool KeepTabs = false;
        [PersistentAttribute, DefaultValue(false)]
        public bool CommittedBySpace = false;
        [PersistentAttribute, DefaultValue(0)]
        public int FormatKeywordCase = 0;
        [PersistentAttribute, DefaultValue(true)]
        public bool CollapseRegions = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool OutliningOnFileOpen = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool PinDocumentByDefault = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool PinDocumentDbSourceObject = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool ShowStatusBar = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool ShowSplash = true;
        
        [PersistentAttribute, DefaultValue(4)]
        public int MruItemsCount = 4;
        [PersistentAttribute, DefaultValue(10)]
        public int WindowMenuItemsCount = 10;
        
        [PersistentAttribute, DefaultValue(false)]
        public bool ShowEventTime = false;
        [PersistentAttribute, DefaultValue(false)]
        public bool ShowColumnDetails = false;
        [PersistentAttribute, DefaultValue(true)]
        public bool HighlightSelects = true;

        [PersistentAttribute, DefaultValue("OpenObjectEditor")]
        public string TableViewDefaultAction = "OpenObjectEditor";
        [PersistentAttribute, DefaultValue("OpenObjectEditor")]
        public string ProcedureFunctionDefaultAction = "OpenObjectEditor";
        
        /// <summary>
        /// TextDataViewMode, AutoSearchMode, CachedUpdatesMode, ObserverMode, PageLength,
        /// PaginalMode and CardViewMode are among the ten values Unload writes straight to the
        /// registry key. The other three are ShowWhiteSpaces, WordWrap and ShowTemplatePreview.
        /// </summary>
        [PersistentAttribute, DefaultValue(false)]
        public bool TextDataViewMode = false;

        [PersistentAttribute, DefaultValue(false)]
        public bool AutoSearchMode = false;
        [PersistentAttribute, DefaultValue(false)]
        public bool CachedUpdatesMode = false;

        [PersistentAttribute, DefaultValue(false)]
        public bool ObserverMode = false;

        [PersistentAttribute, DefaultValue(100)]
        public int PageLength = 100;
        [PersistentAttribute, DefaultValue(false)]
        public bool PaginalMode = false;
        [PersistentAttribute, DefaultValue(false)]
        public bool StopOnError = false;
        
        [PersistentAttribute, DefaultValue(false)]
        public bool CardViewMode = false;

        [PersistentAttribute, DefaultValue(true)]
        public bool PrintVerticalLines = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool PrintHorizontalLines = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool PrintCardCaptions = true;
        [PersistentAttribute, DefaultValue(true)]
        public bool PrintEmptyFields = true;
        [PersistentAttribute, DefaultValue(false)]
        public bool PrintSelectedCards = false;

        [PersistentAttribute, DefaultValue(true)]
        public bool AutoWidth = true;

        [PersistentAttribute, DefaultValue(0)]
        public int StartupAction = 0;

        [PersistentAttribute]
        public string HomePage = "";
        [PersistentAttribute, DefaultValue(true)]
        public bool UseDefaultHomePage = true;
        [PersistentAttribute]
        public string SearchPage = "http://www.google.com/";
        [PersistentAttribute, DefaultValue(true)]
        public bool UseDefaultSearchPage = true;
        [PersistentAttribute, DefaultValue("")]
        public string ActiveShortcutScheme = "";
  
        [PersistentAttribute, DefaultValue(-1)]
        public int ShowTemplatePreview = -1;
        [PersistentAttribute, DefaultValue("G")]
        public string DateEditFormat = "";

        [PersistentAttribute, DefaultValue(false)]
        public bool DebugContinueWithoutSaving = false;

        [PersistentAttribute, DefaultValue(false)]
        public bool DebugSaveAndRestart = false;

        [PersistentAttribute, DefaultValue(true)]
        public bool SqlLogSchemaObjectEditor = true;
        [PersistentAttribute, DefaultValue(false)]
        public bool SqlLogSqlDocument = false;
        [PersistentAttribute, DefaultValue(false)]
        public bool SqlLogInternalOperation = false;

        RegistryStorage _storage;               
        /// <summary>
        /// Stays null until the first RegisterOptionPage call, so PagesInfo returns null before
        /// that.
        /// </summary>
        Hashtable _pagesInfo;
        /// <summary>
        /// Maps a group id to either a live IOptionGroup or an OptionGroupInfo placeholder;
        /// GetOptionGroup replaces a placeholder with the group it creates.
        /// </summary>
        Hashtable _groupsInfo;
        EventHandler _optionsChanged;
        /// <summary>
        /// Add and remove are synchronized on this instance, so concurrent subscriptions do not
        /// lose handlers. Only OnOptionsChanged raises the event; SetValue does not.
        /// </summary>
        public event EventHandler OptionsChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _optionsChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _optionsChanged -= value; }
        }
        

	//Constructor
		public OptionService() : base()
		{    
			_storage = new RegistryStorage();
            // The defaults must be in place before Load runs, because Load only overwrites entries
            // whose keys already exist in this list.
            FontColorsOptions = new SortedList(25);
            FillFontColorsByDefault(FontColorsOptions);

            _groupsInfo = new Hashtable(10);
			// Stored as a live IOptionGroup, so GetOptionGroup returns it directly without asking
			// any module, and Save and Unload include it when saving groups.
			_groupsInfo[ConfigRes.OptionGroupDdlGlobal] = new DdlGlobalOptionGroup(Guid.Empty, 
				ConfigRes.OptionGroupDdlGlobal, SR.OptionsForm_General);

            int tracerHandle = Tracer.Begin("Loading options");
			Load();
            Tracer.End(tracerHandle);
            // Pages are registered after Load. These two ids are the only ones CreateOptionPage
            // builds.
            RegisterOptionPage(Guid.Empty, ConfigRes.OptionId_DataEditorFolder,
                ConfigRes.OptionPageDataEditorFormat, SR.OptionsForm_Formatting,
                CommonHelpKeywords.OptionsDataEditorFormat, -1);
			RegisterOptionPage(Guid.Empty, ConfigRes.OptionId_EnvironmentFolder,
				ConfigRes.OptionPageOutput, SR.OutputCaption,
				CommonHelpKeywords.OptionsEnvironmentOutput, 2);
		}

		internal Hashtable PagesInfo
		{
			get { return _pagesInfo; }
		}

		/// <summary>
		/// Writes ten session values directly into the options key and then saves the groups that
		/// are already live. Unlike Save, it does not delete the key, rewrite FontColorsOptions or
		/// run ObjectSerializer.
		/// </summary>
		public void Unload()
		{
			// CreateSubKey opens the key if it exists and creates it otherwise, so a first run
			// still gets the values written.
			RegistryKey myKey = Registry.CurrentUser.CreateSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + "Options");
			if (myKey != null)
			{
				myKey.SetValue("CachedUpdatesMode", CachedUpdatesMode);
				myKey.SetValue("ObserverMode", ObserverMode);
				myKey.SetValue("PaginalMode", PaginalMode);
				myKey.SetValue("AutoSearchMode", AutoSearchMode);
				myKey.SetValue("TextDataViewMode", TextDataViewMode);
				myKey.SetValue("PageLength", PageLength);
				myKey.SetValue("ShowWhiteSpaces", ShowWhiteSpaces);
				myKey.SetValue("WordWrap", WordWrap);
				myKey.SetValue("CardViewMode", CardViewMode);
                myKey.SetValue("ShowTemplatePreview", ShowTemplatePreview);

				myKey.Close();

                // Entries still held as OptionGroupInfo were never created or loaded, so they are
                // skipped.
                foreach (object item in _groupsInfo.Values)
				{
                    if (item is IOptionGroup)
                        ((IOptionGroup)item).Save();
				}
			}			
		}
		
		public void EditOptions()
		{
		}

        /// <summary>
        /// Page ids must be unique; registering ConfigRes.OptionPageOutput a second time throws
        /// InvalidOperationException. The duplicate check sits in the else branch because the first
        /// call only has to create the table.
        /// </summary>
        public void RegisterOptionPage(Guid moduleId, string parentId, string id,
            string displayName, string helpKeyword, int position)
		{
			if (_pagesInfo == null)
			{
				_pagesInfo = new Hashtable(10);
			}
			else
			{
				if (_pagesInfo.ContainsKey(id))
					throw new InvalidOperationException(
						string.Format("Option page \"{0}\" already registered.", id));
			}
            _pagesInfo[id] = new OptionPageInfo(moduleId, parentId, id, displayName, helpKeyword, position);
		}

        /// <summary>
        /// Stores only a placeholder, and GetOptionGroup creates the group on first request. Any id
        /// already present throws, including the DDL global id stored by the constructor.
        /// </summary>
        public void RegisterOptionGroup(Guid moduleId, string id)
        {
            if (_groupsInfo.ContainsKey(id))
                throw new InvalidOperationException(
                    string.Format("Option group \"{0}\" already registered.", id));
            _groupsInfo[id] = new OptionGroupInfo(moduleId, id);
        }
         
        /// <summary>
        /// A null groupId addresses this object's own fields. Otherwise the group is resolved, and
        /// created on first use; if it cannot be resolved, InvalidOperationException is thrown.
        /// </summary>
        public object GetValue(string groupId, string optionName)
        {
            if (groupId == null)
                return GetValue(optionName);            
            
            IOptionGroup group = GetOptionGroup(groupId);
            if (group == null)
                throw new InvalidOperationException(
                    string.Format("Unknown option group \"{0}\".", groupId));
            return group.GetValue(optionName);
        }

        /// <summary>
        /// Routes the same way as GetValue. Neither branch raises OptionsChanged, so listeners hear
        /// nothing until OnOptionsChanged is called.
        /// </summary>
        public void SetValue(string groupId, string optionName, object value)
        {
            if (groupId == null)
            {
                SetValue(optionName, value);
                return;
            }            
            IOptionGroup group = GetOptionGroup(groupId);
            if (group == null)
                throw new InvalidOperationException(
                    string.Format("Unknown option group \"{0}\".", groupId));
            group.SetValue(optionName, value);
        }

        /// <summary>
        /// Returns the field value boxed as object; for example, WordWrap comes back as a boxed
        /// bool.
        /// </summary>
        public object GetValue(string optionName)
        {
            FieldInfo fld = GetOptionFieldInfo(optionName);
            return fld.GetValue(this);
        }

        /// <summary>
        /// No conversion happens here. FieldInfo.SetValue throws ArgumentException when the value
        /// is not assignable to the field type, for example the string "100" passed for PageLength.
        /// </summary>
        public void SetValue(string optionName, object value)
        {
            FieldInfo fld = GetOptionFieldInfo(optionName);            
            fld.SetValue(this, value);            
        }

        /// <summary>
        /// Creates placeholder groups on demand. For an OptionGroupInfo it asks the module
        /// registered under its ModuleId to create the group, caches the result in place of the
        /// placeholder and loads the group once. If that module is not an IOptionProvider, the
        /// placeholder stays and null is returned. If the provider returns null, the null replaces
        /// the placeholder, and later calls return null at the first check without asking again.
        /// </summary>
        public IOptionGroup GetOptionGroup(string groupId)
        {
            object item = _groupsInfo[groupId];
            if (item == null)
                return null;
            IOptionGroup retVal = item as IOptionGroup;
            if (retVal == null)
            {
                OptionGroupInfo info = item as OptionGroupInfo;
                IOptionProvider provider = ServiceManager.Modules[info.ModuleId] as IOptionProvider;
                if (provider != null)
                {
                    retVal = provider.CreateOptionGroup(groupId);
                    // Replacing the entry lets Save and Unload see this group and keeps Load from
                    // running on it again.
                    _groupsInfo[groupId] = retVal;
                    if (retVal != null)
                        retVal.Load();
                }
            }
            return retVal;
        }         

        /// <summary>
        /// Invokes each subscribed handler with this service as the sender; with no subscribers it
        /// does nothing.
        /// </summary>
        public void OnOptionsChanged(EventArgs e)
        {
            if (_optionsChanged != null)
                _optionsChanged(this, e);
        }

        /// <summary>
        /// Walks the public fields and compares names case-insensitively, so "pagelength" finds
        /// PageLength. FontColorsOptions is a public field as well and is reachable this way. An
        /// unknown name throws ArgumentException instead of returning null.
        /// </summary>
        FieldInfo GetOptionFieldInfo(string option)
        {
            FieldInfo[] flds = this.GetType().GetFields();
            foreach (FieldInfo fld in flds)
            {
                if (fld.IsPublic && string.Compare(fld.Name, option, true) == 0)
                   return fld;
            }
            throw new ArgumentException("Invalid option name: " + option);
        }

        /// <summary>
        /// If the key is missing or cannot be opened, every field and style keeps its default; an
        /// error while opening is only traced.
        /// </summary>
        public void Load()
        {
            RegistryKey userKey = null;
            try
            {
                userKey = Registry.CurrentUser.OpenSubKey(
                        (string)ServiceManager.Globals[ConfigRes.ProductKey] + "Options");
            }
            catch(Exception ex)
            {
               Tracer.WriteException(ex);  
            }
            if (userKey != null)
            {  
                RegistryKey textEditorOptionsKey = userKey.OpenSubKey("FontColorsOptions");
                if (textEditorOptionsKey != null)
                {
                    // Walks the existing keys by index and reads the registry value of the same
                    // name. When a value is present, it feeds the string to the element's
                    // SerializationString; when absent, the default stays. Reassigning under an
                    // existing key does not change the list's order, so the indices stay valid
                    // during the loop.
                    for(int itemsCount=0; itemsCount < FontColorsOptions.Count; itemsCount ++)
                    {
                        string str= (string)textEditorOptionsKey.GetValue((string)FontColorsOptions.GetKey(itemsCount));
                        if(str != null)
                        {
                            TextElement element  = (TextElement)FontColorsOptions.GetByIndex(itemsCount);
                            element.SerializationString = str;
                            FontColorsOptions[FontColorsOptions.GetKey(itemsCount)] = element;
                        }
 
                    }
                }
                

		        // The remaining options are read from the same key through ObjectSerializer, which
		        // receives this object itself.
		        ObjectSerializer.LoadObject( new RegistryStorage(userKey), this);
		        userKey.Close();
            }
        }

        /// <summary>
        /// Deletes the whole options key and rebuilds it, so any value that is not written again
        /// below is gone after a save.
        /// </summary>
        public void Save()
        {
            RegistryKey userParent = (RegistryKey)Registry.CurrentUser.OpenSubKey(
                        (string)ServiceManager.Globals[ConfigRes.ProductKey] + "Options");
            if (userParent != null)
            {
                // The existence check avoids calling DeleteSubKeyTree on a missing key, which it
                // rejects with ArgumentException. The handle is closed before the delete.
                userParent.Close();
                Registry.CurrentUser.DeleteSubKeyTree((string)ServiceManager.Globals[ConfigRes.ProductKey] + "Options");
            }

            RegistryKey userKey = Registry.CurrentUser.CreateSubKey( (string)ServiceManager.Globals[ConfigRes.ProductKey] + "Options");
            if (userKey != null)
            {
                RegistryKey textEditorOptionsKey = userKey.CreateSubKey("FontColorsOptions");
                // Every element is written in sorted key order, defaults included, so the next
                // Load finds a value for each key.
                foreach(DictionaryEntry item in FontColorsOptions)
                {
                    textEditorOptionsKey.SetValue((string)item.Key,((TextElement)item.Value).SerializationString);
                }

                ObjectSerializer.SaveObject( new RegistryStorage(userKey), this);
                userKey.Close();

                // Only groups that are already live are saved; groups still held as placeholders
                // are skipped.
                foreach (object item in _groupsInfo.Values)
                {
                    if (item is IOptionGroup)
                        ((IOptionGroup)item).Save();
                }
            }
        }

        /// <summary>
        /// Fills whatever list it is given, so it can build a separate default table without
        /// touching FontColorsOptions. Entries are assigned through the indexer, so a repeated key
        /// would replace the earlier entry without error.
        /// </summary>
        public void FillFontColorsByDefault(SortedList listToFill)
        {
            TextElement create = new TextElement(FontStyle.Regular,Color.White,Color.DarkRed, SR.TextEditorOption_Breakpoint, true, false);
            listToFill["Breakpoint"] = create;
            create = new TextElement(FontStyle.Regular,Color.White,Color.DarkRed, SR.TextEditorOption_BreakpointDisabled, true, true);
            listToFill["BreakpointDisabled"] = create;
            create = new TextElement(FontStyle.Regular,Color.Yellow,Color.Maroon, SR.TextEditorOption_BreakpointError, true, false);
            listToFill["BreakpointInvalid"] = create;
            create = new TextElement(FontStyle.Regular,Color.Blue,Color.White, SR.TextEditorOption_BuiltinDataType);
            listToFill["DataType"] = create;
            create = new TextElement(FontStyle.Regular,Color.Maroon,Color.White, SR.TextEditorOption_BuiltinFunction);
            listToFill["Function"] = create;
            create = new TextElement(FontStyle.Regular,Color.Black,Color.LightGreen, SR.TextEditorOption_CallReturn, true, false);
            listToFill["CallReturn"] = create;
            create = new TextElement(FontStyle.Regular,Color.DarkGray,Color.Transparent, SR.TextEditorOption_Comment);
            listToFill["Comment"]=create;
            create = new TextElement(FontStyle.Regular,Color.Black,Color.Yellow, SR.TextEditorOption_CurrentStatement, true, false);
            listToFill["CurrentStatement"] = create;
            create = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent, SR.TextEditorOption_Identifier);
            listToFill["Identifier"] = create;
            create = new TextElement(FontStyle.Regular,Color.Blue,Color.Transparent, SR.TextEditorOption_Keyword);
            listToFill["Keyword"] = create;
            create = new TextElement(FontStyle.Regular,Color.Green,Color.Transparent, SR.TextEditorOption_Number);
            listToFill["Number"]= create;
            create = new TextElement(FontStyle.Regular,Color.Red,Color.Transparent, SR.TextEditorOption_ProgramBlockLabel);
            listToFill["ProgramLabel"] = create;
            create = new TextElement(FontStyle.Regular,Color.Yellow,Color.Navy, SR.TextEditorOption_SelectedLine, true, false);
            listToFill["SelectedLine"] = create;
            create = new TextElement(FontStyle.Regular,Color.DarkGreen,Color.Transparent, SR.TextEditorOption_Region);
            listToFill["Region"] = create;
            // Select Marker and Whitespace limit EnabledControls to Foreground, while entries that
            // do not set it keep TextElement's own default.
            create = new TextElement(FontStyle.Regular,Color.Lavender,Color.Transparent, SR.TextEditorOption_SelectMarker,true,true);
            create.EnabledControls = TextElementControls.Foreground;
            listToFill["Select Marker"] = create;
            create = new TextElement(FontStyle.Regular, Color.Teal, Color.Transparent, SR.TextEditorOption_String);
            listToFill["String"] = create;
            create = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent, SR.TextEditorOption_Separator);
            listToFill["Text"] = create;
            create = new TextElement(FontStyle.Regular, Color.Teal, Color.Transparent, SR.TextEditorOption_Whitespace);
            create.EnabledControls = TextElementControls.Foreground;
            listToFill["Whitespace"] = create;


            // Plain Text and the lowercase entries below all set foreground, background and
            // attributes explicitly.
            create = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.White, SR.TextEditorOption_PlainText);
            create.EnabledControls = TextElementControls.Foreground |
                                     TextElementControls.Background |
                                     TextElementControls.Attributes;
            listToFill["Plain Text"] = create;

            create = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent, SR.TextEditorOption_XmlIdents);
            create.EnabledControls = TextElementControls.Foreground |
                                     TextElementControls.Background |
                                     TextElementControls.Attributes;
            listToFill["idents"] = create;
            create = new TextElement(FontStyle.Regular, Color.Green, Color.Transparent, SR.TextEditorOption_XmlNumbers);
            create.EnabledControls = TextElementControls.Foreground |
                                     TextElementControls.Background |
                                     TextElementControls.Attributes;
            listToFill["numbers"] = create;
            create = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent, SR.TextEditorOption_XmlReswords);
            create.EnabledControls = TextElementControls.Foreground |
                                     TextElementControls.Background |
                                     TextElementControls.Attributes;
            listToFill["reswords"] = create;
            create = new TextElement(FontStyle.Italic, Color.Silver, Color.Transparent, SR.TextEditorOption_XmlComments);
            create.EnabledControls = TextElementControls.Foreground |
                                     TextElementControls.Background |
                                     TextElementControls.Attributes;
            listToFill["comments"] = create;
            create = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent, SR.TextEditorOption_XmlStrings);
            create.EnabledControls = TextElementControls.Foreground |
                                     TextElementControls.Background |
                                     TextElementControls.Attributes;
            listToFill["strings"] = create;
            create = new TextElement(FontStyle.Bold, Color.Magenta, Color.Transparent, SR.TextEditorOption_XmlSpecialReswords);
            create.EnabledControls = TextElementControls.Foreground |
                                     TextElementControls.Background |
                                     TextElementControls.Attributes;
            listToFill["specialreswords"] = create;
            create = new TextElement(FontStyle.Regular, Color.Red, Color.Transparent, SR.TextEditorOption_XmlTagnames);
            create.EnabledControls = TextElementControls.Foreground |
                                     TextElementControls.Background |
                                     TextElementControls.Attributes;
            listToFill["tagnames"] = create;

        }

		/// <summary>
		/// Ids are compared with ==, an ordinal string match. Any id other than the two the
		/// constructor registers throws NotImplementedException.
		/// </summary>
		public IOptionPage CreateOptionPage(string id)
		{
			if (id == ConfigRes.OptionPageDataEditorFormat)
				return new DataEditorFormatOptions();
			if (id == ConfigRes.OptionPageOutput)
				return new EnvOutputOptions();
			throw new NotImplementedException(
				string.Format("Unknown option page \"{0}\".", id));
		}

        /// <summary>
        /// Every id throws here, since the only group this service holds is stored as an object by
        /// the constructor and never reaches this method.
        /// </summary>
        public IOptionGroup CreateOptionGroup(string id)
        {
            throw new NotImplementedException(
                string.Format("Unknown option group \"{0}\".", id));
        }

	}
}
