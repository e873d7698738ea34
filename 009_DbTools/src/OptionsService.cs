/*
 * Keeps the application's options as public fields marked Persistent and stores them under a
 * registry key in the current user's hive. That key's name is the ProductKey global followed by
 * "Options". The constructor fills default font and colour elements, then Load overlays whatever
 * the registry holds. EditOptions shows the dialog and, on OK, calls Save, which deletes and
 * rewrites the whole key, and then raises OptionsChanged. Module option groups are registered as
 * placeholders and are only built and loaded when GetOptionGroup first asks for them. Any public
 * field can be read or written by name, in any letter case, through reflection.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections;
using System.Drawing.Printing;
using System.Reflection;
using Microsoft.Win32;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;

#region IOptionService

/// <summary>
/// Serves as the option service and also as the provider for the two option pages it registers for
/// itself in its constructor.
/// </summary>
internal class OptionsService : IOptionService, IOptionProvider, IService
{

	#region Variables

	/// <summary>
	/// Maps an element name to its TextElement. The keys double as registry value names under the
	/// FontColorsOptions subkey, so Load only reads names already present here.
	/// </summary>
	public SortedList FontColorsOptions;

	#region Show non text
	/// <summary>
	/// Fields marked Persistent are read and written by ObjectSerializer in Load and Save. Because
	/// GetFieldInfo matches any public field, each of them is also reachable through GetValue and
	/// SetValue by name.
	/// </summary>
	[DefaultValue(false), Persistent]
	public bool ShowLineNumbers = false;
	[Persistent, DefaultValue(false)]
	public bool ShowWhiteSpaces = false;
	[Persistent, DefaultValue(false)]
	public bool WordWrap = false;
	[DefaultValue(true), Persistent]
	public bool ShowIndicatorMargin = true;
	[Persistent, DefaultValue(true)]
	public bool ShowVScroll = true;
	[DefaultValue(true), Persistent]
	public bool ShowHScroll = true;
	#endregion

	#region Editor defaults
	[DefaultValue(false), Persistent]
	public bool ShowDataView = false;
	[DefaultValue(false), Persistent]
	public bool DefaultAutoSearchMode = false;
	[Persistent, DefaultValue(false)]
	public bool ActivateDataWindow = false;
	[Persistent, DefaultValue(false)]
	public bool DefaultCachedUpdates = false;
	[DefaultValue(false), Persistent]
	public bool DefaultCardViewMode = false;
	[DefaultValue(false), Persistent]
	public bool BestFitColumns = false;
	[Persistent, DefaultValue(true)]
	public bool ShowTableDataView = true;
	[DefaultValue(true), Persistent]
	public bool RedirectToDataWindow = true;
	/// <summary>
	/// This default is kept apart from PageLength in the print options, whose default is 100.
	/// </summary>
	[DefaultValue(1000), Persistent]
	public int DefaultPageLength = 1000;
	[DefaultValue(true), Persistent]
	public bool DefaultPaginalMode = true;
	#endregion

	#region Format options
	[Persistent, DefaultValue(false)]
	public bool VirtualWhitespace = false;
	[DefaultValue(false), Persistent]
	public bool KeepTabs = false;
	[Persistent, DefaultValue(false)]
	public bool CommittedBySpace = false;
	[Persistent, DefaultValue(0)]
	public int FormatKeywordCase = 0;
	#endregion

	#region Editor options
	[DefaultValue(IndentMode.Smart), Persistent]
	public IndentMode IndentStyle = IndentMode.Smart;
	[DefaultValue(2), Persistent]
	public int TabSize = 2;
	[DefaultValue(true), Persistent]
	public bool BracketMatching = true;
	#endregion

	#region DataView options
	[DefaultValue(false), Persistent]
	public bool ShowEventTime = false;
	[DefaultValue(false), Persistent]
	public bool ShowColumnDetails = false;
	[DefaultValue(false), Persistent]
	public bool TextDataViewMode = false;
	#endregion

	#region Runtime options
	/// <summary>
	/// Unload writes several of these runtime flags straight to the options key, without the
	/// delete-and-rewrite that Save performs.
	/// </summary>
	[DefaultValue(false), Persistent]
	public bool AutoSearchMode = false;
	[Persistent, DefaultValue(false)]
	public bool CachedUpdatesMode = false;
	[DefaultValue(false), Persistent]
	public bool ObserverMode = false;
	[Persistent, DefaultValue(false)]
	public bool PaginalMode = false;
	[DefaultValue(false), Persistent]
	public bool StopOnError = false;
	[DefaultValue(false), Persistent]
	public bool CardViewMode = false;
	[Persistent, DefaultValue(false)]
	public bool PrintSelectedCards = false;
	[Persistent, DefaultValue(0)]
	public int StartupAction = 0;
	
	#endregion

	#region Environment breakpoint options
	[Persistent, DefaultValue(false)]
	public bool DebugContinueWithoutSaving = false;
	[DefaultValue(false), Persistent]
	public bool DebugSaveAndRestart = false;
	#endregion
	#region Environment Sql Log options
	[DefaultValue(false), Persistent]
	public bool SqlLogSqlDocument = false;
	[DefaultValue(false), Persistent]
	public bool SqlLogInternalOperation = false;
	[Persistent, DefaultValue(true)]
	public bool SqlLogSchemaObjectEditor = true;
	#endregion

	#region Intellisense 
	[DefaultValue(true), Persistent]
	public bool AutoListMembers = true;
	[DefaultValue(true), Persistent]
	public bool ShowAfterFirstCharTyped = true;
	[DefaultValue(true), Persistent]
	public bool ShowParameterInfo = true;
	[DefaultValue(true), Persistent]
	public bool ShowQuickInfo = true;
	[Persistent, DefaultValue(true)]
	public bool LoadDbCompletions = true;
	[DefaultValue(true), Persistent]
	public bool SortColumns = true;
	#endregion

	#region Dynamic help page options
	[DefaultValue(true), Persistent]
	public bool DynamicHelpEnabled = true;
	#endregion

	#region Colorize results options
	/// <summary>
	/// Each colour takes a TypeConverter for storage, and its DefaultValue names the same colour as
	/// its initializer, either a Color or a SystemColors member.
	/// </summary>
	[Persistent, TypeConverter(typeof(ColorDataConvertor)),
	  DefaultValue("LightYellow")]
	public Color OddRowBackColor = Color.LightYellow;
	[Persistent, TypeConverter(typeof(ColorDataConvertor)),
	  DefaultValue("ControlText")]
	public Color OddRowForeColor = SystemColors.ControlText;
	[Persistent, TypeConverter(typeof(ColorDataConvertor)),
	  DefaultValue("Window")]
	public Color EvenRowBackColor = SystemColors.Window;
	[Persistent, TypeConverter(typeof(ColorDataConvertor)),
	  DefaultValue("ControlText")]
	public Color EvenRowForeColor = SystemColors.ControlText;
	[Persistent, TypeConverter(typeof(ColorDataConvertor)),
	  DefaultValue("Transparent")]
	public Color FocusedRowBackColor = Color.Transparent;
	[Persistent, TypeConverter(typeof(ColorDataConvertor)),
	  DefaultValue("Transparent")]
	public Color FocusedRowForeColor = Color.Transparent;
	[Persistent, TypeConverter(typeof(ColorDataConvertor)),
	  DefaultValue("Highlight")]
	public Color FocusedCellBackColor = SystemColors.Highlight;
	[Persistent, TypeConverter(typeof(ColorDataConvertor)),
	  DefaultValue("HighlightText")]
	public Color FocusedCellForeColor = SystemColors.HighlightText;
	[Persistent, TypeConverter(typeof(ColorDataConvertor)),
	  DefaultValue("Highlight")]
	public Color SelectedRowBackColor = SystemColors.Highlight;
	[Persistent, TypeConverter(typeof(ColorDataConvertor)),
	  DefaultValue("HighlightText")]
	public Color SelectedRowForeColor = SystemColors.HighlightText;
	[Persistent, TypeConverter(typeof(ColorDataConvertor)),
	  DefaultValue("InactiveCaption")]
	public Color InactiveRowBackColor = SystemColors.InactiveCaption;
	[Persistent, TypeConverter(typeof(ColorDataConvertor)),
	  DefaultValue("InactiveCaptionText")]
	public Color InactiveRowForeColor = SystemColors.InactiveCaptionText;
	#endregion

	#region Quick Sql Execution options
	[Persistent, DefaultValue(true)]
	public bool BreakAfterCommit = true;
	#endregion

	#region Capitalization option
	[DefaultValue(3), Persistent]
	public int FormatIdentifierCase = 3;
	[DefaultValue(true), Persistent]
	public bool SmartKeywordCase = true;
	[DefaultValue(true), Persistent]
	public bool SmartIdentifierCase = true;
	#endregion

	#region Outlining options
	[Persistent, DefaultValue(true)]
	public bool CollapseRegions = true;
	[DefaultValue(true), Persistent]
	public bool OutliningOnFileOpen = true;
	#endregion

	#region Environment options
	[Persistent, DefaultValue(true)]
	public bool PinDocumentByDefault = true;
	[Persistent, DefaultValue(true)]
	public bool PinDocumentDbSourceObject = true;
	[DefaultValue(true), Persistent]
	public bool ShowStatusBar = true;
	[DefaultValue(true), Persistent]
	public bool ShowSplash = true;
	[DefaultValue(4), Persistent]
	public int MruItemsCount = 4;
	[DefaultValue(10), Persistent]
	public int WindowMenuItemsCount = 10;
	#endregion

	#region Highlight options
	[Persistent, DefaultValue(true)]
	public bool HighlightSelects = true;
	#endregion

	#region In-Grid options
	/// <summary>
	/// These action names are stored as plain strings, and both start as "OpenObjectEditor".
	/// </summary>
	[Persistent, DefaultValue("OpenObjectEditor")]
	public string TableViewDefaultAction = "OpenObjectEditor";
	[Persistent, DefaultValue("OpenObjectEditor")]
	public string ProcedureFunctionDefaultAction = "OpenObjectEditor";
	#endregion

	#region Print options
	[Persistent, DefaultValue(100)]
	public int PageLength = 100;
	[Persistent, DefaultValue(true)]
	public bool PrintVerticalLines = true;
	[DefaultValue(true), Persistent]
	public bool PrintHorizontalLines = true;
	[Persistent, DefaultValue(true)]
	public bool PrintCardCaptions = true;
	[DefaultValue(true), Persistent]
	public bool PrintEmptyFields = true;
	[Persistent, DefaultValue(true)]
	public bool AutoWidth= true;
	#endregion

	#region WebBrowser options
	/// <summary>
	/// Unlike most options here, this field has no DefaultValue attribute, only its empty
	/// initializer.
	/// </summary>
	[Persistent]
	public string HomePage = "";
	[DefaultValue(true), Persistent]
	public bool UseDefaultHomePage = true;
	[Persistent]
	public string SearchPage = "http://www.google.com/";
	[Persistent, DefaultValue(true)]
	public bool UseDefaultSearchPage = true;
	#endregion

	#region Templates options 
	[Persistent, DefaultValue("")]
	public string ActiveShortcutScheme = "";
	/// <summary>
	/// Unload writes this value to the registry along with the runtime flags.
	/// </summary>
	[Persistent, DefaultValue(-1)]
	public int ShowTemplatePreview = -1;
	#endregion

	#region DataEditor options
	[Persistent, DefaultValue("G")]
	public string DateEditFormat = "";
	#endregion
	#endregion

	#region Properties
	/// <summary>
	/// Stays null until the first RegisterOptionPage call. Because the constructor registers two
	/// pages, it is never null once construction has finished.
	/// </summary>
	Hashtable __optionPages;
	/// <summary>
	/// Each value is either a built IOptionGroup or a ModuleOptionGroup placeholder that
	/// GetOptionGroup later swaps for the group its module creates.
	/// </summary>
	Hashtable __optionGroups;

	/// <summary>
	/// Backing delegate for the OptionsChanged event accessors, invoked by OnOptionsChanged.
	/// </summary>
	EventHandler __optionsChanged;
	public event EventHandler OptionsChanged
	{
		add { __optionsChanged += value; }
		remove { __optionsChanged -= value; }
	}

	/// <summary>
	/// EditOptions builds this type with Activator.CreateInstance and casts the result to
	/// OptionsDialog. It must therefore be OptionsDialog or a subclass with a public parameterless
	/// constructor.
	/// </summary>
	System.Type __optionEditorType;
	RegistryStorage __registryStorage;
	#endregion

	#region Constructors
	public OptionsService()
	{
		__optionEditorType = typeof(OptionsDialog);
		__registryStorage = new RegistryStorage();


		// The defaults are filled before Load runs so that values saved in the registry overwrite
		// them by key. InitializeFontColors adds 26 entries, so the list grows past its initial
		// capacity of 25.
		FontColorsOptions = new SortedList(25);
		InitializeFontColors(FontColorsOptions);

		__optionGroups = new Hashtable(10);
		// The DDL global group is stored already built, so GetOptionGroup returns it without going
		// through a module provider.
		__optionGroups[ConfigRes.OptionGroupDdlGlobal] = new DdlGlobalOptionGroup(Guid.Empty, ConfigRes.OptionGroupDdlGlobal, ResourceStrings.DdlGlobalTitle);

		int traceId = Tracer.Begin("Loading options");
		Load();
		Tracer.End(traceId);

		// Both pages use Guid.Empty as their module id and are served by this class's own
		// CreateOptionPage. They are registered after Load, so a second constructor call on the
		// same instance would not occur, but registering either id again would throw.
		RegisterOptionPage(Guid.Empty, ConfigRes.OptionId_DataEditorFolder, ConfigRes.OptionPageDataEditorFormat, ResourceStrings.OptionPage_DateEditFormat, CommonHelpKeywords.OptionsDataEditorFormat, -1);
		RegisterOptionPage(Guid.Empty, ConfigRes.OptionId_EnvironmentFolder, ConfigRes.OptionPageOutput, ResourceStrings.OptionPage_EnvOutput, CommonHelpKeywords.OptionsEnvironmentOutput, 2);
		
	}

	/// <summary>
	/// Runs the default constructor first, so options are loaded and pages registered before the
	/// dialog type is replaced.
	/// </summary>
	public OptionsService(System.Type type) : this()
	{
		__optionEditorType = type;
	}
	#endregion

	#region Methods
	

	internal Hashtable GetOptionPages()
	{
		return __optionPages;
	}

	/// <summary>
	/// Writes only this subset of view and runtime fields into the existing key, opening it or
	/// creating it, and leaves other values in place. Afterwards it saves every group that has been
	/// built. Placeholders that were never requested are skipped because they are not IOptionGroup.
	/// </summary>
	public void Unload()
	{
		RegistryKey currentUser = Registry.CurrentUser;
		RegistryKey optionsRegKey = currentUser.CreateSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + "Options");
		if (optionsRegKey != null)
		{
			optionsRegKey.SetValue("CachedUpdatesMode", CachedUpdatesMode);
			optionsRegKey.SetValue("ObserverMode", ObserverMode);
			optionsRegKey.SetValue("PaginalMode", PaginalMode);
			optionsRegKey.SetValue("AutoSearchMode", AutoSearchMode);
			optionsRegKey.SetValue("TextDataViewMode", TextDataViewMode);
			optionsRegKey.SetValue("PageLength", PageLength);
			optionsRegKey.SetValue("ShowWhiteSpaces", ShowWhiteSpaces);
			optionsRegKey.SetValue("WordWrap", WordWrap);
			optionsRegKey.SetValue("CardViewMode", CardViewMode);
			optionsRegKey.SetValue("ShowTemplatePreview", ShowTemplatePreview);
			optionsRegKey.Close();

			foreach (object option in __optionGroups.Values)
			{
				if (option is IOptionGroup)
					((IOptionGroup)option).Save();
			}
		}
	}

	/// <summary>
	/// On any result other than OK nothing is saved and no event is raised. On OK the active window
	/// is reactivated before Save rewrites the key, and listeners are then notified through
	/// ServiceManager.Options.
	/// </summary>
	public void EditOptions()
	{
		OptionsDialog form = (OptionsDialog)Activator.CreateInstance(__optionEditorType);
		DialogResult result = form.ShowDialog(ServiceManager.MainWindow);
		if (result == DialogResult.OK)
		{
			if (ServiceManager.Windows.ActiveWindow != null)
				ServiceManager.Windows.ActiveWindow.Activate();
			Save();
			ServiceManager.Options.OnOptionsChanged(EventArgs.Empty);
		}

	}

	/// <summary>
	/// Creates the table on first use, so the duplicate check is only needed once it exists. A
	/// second registration of the same id throws InvalidOperationException.
	/// </summary>
	public void RegisterOptionPage(Guid moduleId, string parentId, string id, string displayName, string helpKeyword, int position)
	{ 
		if (__optionPages == null)
			__optionPages  = new Hashtable(10);
		else
		{
			if (__optionPages.ContainsKey(id))
				throw new InvalidOperationException(string.Format("Option page \"{0}\" already registered.", id));
		} 
		__optionPages[id] = new OptionPage(moduleId, parentId, id, displayName, helpKeyword, position);
	}

	/// <summary>
	/// Only records the module id. The module's provider is not asked for the group until
	/// GetOptionGroup needs it.
	/// </summary>
	public void RegisterOptionGroup(Guid moduleId, string id)
	{
		if (__optionGroups.ContainsKey(id))
			throw new InvalidOperationException(string.Format("Option group \"{0}\" already registered.", id));
		__optionGroups[id] = new ModuleOptionGroup(moduleId, id); 
	}

	/// <summary>
	/// A null groupId reads one of this service's own fields. An unknown group, or one whose module
	/// supplies no group, throws InvalidOperationException.
	/// </summary>
	public object GetValue(string groupId, string optionName)
	{
		if (groupId == null)
			return GetValue(optionName);
		else
		{
			IOptionGroup grp = GetOptionGroup(groupId);
			if (grp == null)
				throw new InvalidOperationException(string.Format("Unknown option group \"{0}\".", groupId));
			return grp.GetValue(optionName);
		}
	}


	/// <summary>
	/// Sets an option value
	/// </summary>
	public void SetValue(string groupId, string optionName, object value)
	{
		// Same routing as GetValue. A null groupId sets a field on this service, otherwise the
		// value is delegated to the named group.
		if (groupId == null)
			SetValue(optionName, value);
		else
		{
			IOptionGroup grp = GetOptionGroup(groupId);
			if (grp == null)
				throw new InvalidOperationException(string.Format("Unknown option group \"{0}\".", groupId));
			grp.SetValue(optionName, value);
		}
	}

	/// <summary>
	/// For example, GetValue("tabsize") finds the TabSize field regardless of case and returns 2
	/// boxed as int, unless Load replaced it.
	/// </summary>
	public object GetValue(string optionName)
	{
		return GetFieldInfo(optionName).GetValue(this);
	}

	/// <summary>
	/// Sets the field directly, without saving or raising OptionsChanged. A value of the wrong type
	/// makes FieldInfo.SetValue throw ArgumentException.
	/// </summary>
	public void SetValue(string optionName, object value)
	{
		GetFieldInfo(optionName).SetValue(this, value);
	}

	/// <summary>
	/// Returns null for an id that was never registered. An entry already built is returned as is.
	/// </summary>
	public IOptionGroup GetOptionGroup(string groupId)
	{
		object val = __optionGroups[groupId];
		if (val == null)
			return null;
		IOptionGroup grp = val as IOptionGroup;
		if (grp == null)
		{
			// Create it
			ModuleOptionGroup info = val as ModuleOptionGroup;
			// If the module is not an IOptionProvider, the placeholder is kept and null is
			// returned, so the next call tries again.
			IOptionProvider provider = ServiceManager.Modules[info.ModuleId] as IOptionProvider;
			if (provider != null)
			{
				grp = provider.CreateOptionGroup(groupId);
				// The result replaces the placeholder even when it is null. Later lookups then
				// read null from the table and return null at once.
				__optionGroups[groupId] = grp;
				if (grp != null)
					grp.Load();
			}
		}
		return grp;
	}

	/// <summary>
	/// Takes a snapshot of the delegate first, so the null check and the invocation use the same
	/// value.
	/// </summary>
	public void OnOptionsChanged(EventArgs e)
	{
		if (__optionsChanged != null)
			__optionsChanged(this, e);
	}

	/// <summary>
	/// Type.GetFields() with no flags returns only public fields, static or instance, and the match
	/// ignores case. The scan is linear on every GetValue or SetValue call. An unknown name throws
	/// ArgumentException.
	/// </summary>
	FieldInfo GetFieldInfo(string name)
	{
		FieldInfo[] fields = this.GetType().GetFields();
		foreach (FieldInfo i in fields)
		{
			if (i.IsPublic && string.Compare(i.Name, name, true) == 0)
				return i;
		}
		throw new ArgumentException("Invalid option name: " + name);
	}

	
	public void Load()
	{
		#region Opens the options registry key
		RegistryKey optionsRegKey = null;
		// A failure to open the key is traced and swallowed, which leaves every option at its
		// default. A missing key also returns null, and Load then does nothing.
		try 
		{
			optionsRegKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + "Options");
		} 
		catch (Exception e) 
		{
			Tracer.WriteException(e);
		}
		#endregion
		#region FontColorsOptions
		if (optionsRegKey != null)
		{
			RegistryKey fontColorsOptionsRegKey = optionsRegKey.OpenSubKey("FontColorsOptions");
			if (fontColorsOptionsRegKey != null)
			{
				// Walks the default entries by index and looks up a registry value under each key.
				// Values in the registry with no matching default are ignored.
				for (int i = 0; i < FontColorsOptions.Count; i++)
				{
					string value = (string)fontColorsOptionsRegKey.GetValue((string)FontColorsOptions.GetKey(i));
					if (value != null)
					{
						TextElement element = (TextElement)FontColorsOptions.GetByIndex(i);
            
						// The element is updated in place from its stored string, and the
						// assignment below then puts the same object back under the same key.
						element.SerializationString = value;

						FontColorsOptions[FontColorsOptions.GetKey(i)] = element;
					}		
				}
			}
			#endregion
			#region Loading own OptionsService class properties value from registry

			// The serializer reads this object's fields from the already-open options key. The key
			// is closed only after this call.
			ObjectSerializer.LoadObject(new RegistryStorage(optionsRegKey), this);
		

			optionsRegKey.Close();
			#endregion
		}
	}

	/// <summary>
	/// Deleting the whole key tree first means that names and subkeys no longer produced do not
	/// survive in the registry. This also removes the values Unload wrote, and the serializer then
	/// rewrites those fields because they are Persistent.
	/// </summary>
	public void Save()
	{
		#region Deleting entire options key from registry
		RegistryKey optionsRegKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + "Options");
		if (optionsRegKey != null)
		{
			optionsRegKey.Close();

			Registry.CurrentUser.DeleteSubKeyTree(ServiceManager.Globals[ConfigRes.ProductKey] + "Options");
		}
		#endregion
		#region Saving OptionsService class properties value to registry
		optionsRegKey = Registry.CurrentUser.CreateSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + "Options");
		if (optionsRegKey != null)
		{
			RegistryKey fontColorsOptionsRegKey = optionsRegKey.CreateSubKey("FontColorsOptions");
          
			// Enumerates the list in its sorted key order and writes each element's serialization
			// string under its key name.
			foreach (DictionaryEntry option in FontColorsOptions)
				fontColorsOptionsRegKey.SetValue((string)option.Key, ((TextElement)option.Value).SerializationString);

			ObjectSerializer.SaveObject(new RegistryStorage(optionsRegKey), this);

			optionsRegKey.Close();
	
			// Groups are saved after the options key is closed. Placeholders that were never built
			// are skipped.
			foreach (object option in __optionGroups.Values)
			{
				if (option is IOptionGroup)
					((IOptionGroup)option).Save();
			}
		}
		#endregion
	}

	/// <summary>
	/// Fills the supplied list with default elements, using the key as the name the registry
	/// stores. Renaming a key would leave a value saved under the old name unread. The two colour
	/// arguments differ per element, and some elements pass two extra flags.
	/// </summary>
	public void InitializeFontColors(SortedList fontColorsOptions)
	{
		TextElement systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.White,
			System.Drawing.Color.DarkRed, ResourceStrings.FontColorsEditor_Breakpoint, true, false);
		fontColorsOptions["Breakpoint"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.White,
			System.Drawing.Color.DarkRed, ResourceStrings.FontColorsEditor_BreakpointDisabled, true, true);
		fontColorsOptions["BreakpointDisabled"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Yellow,
			System.Drawing.Color.Maroon, ResourceStrings.FontColorsEditor_BreakpointInvalid, true, false);
		fontColorsOptions["BreakpointInvalid"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Blue,
			System.Drawing.Color.White, ResourceStrings.FontColorsEditor_DataType);
		fontColorsOptions["DataType"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Maroon,
			System.Drawing.Color.White, ResourceStrings.FontColorsEditor_Function);
		fontColorsOptions["Function"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Black,
			System.Drawing.Color.LightGreen, ResourceStrings.FontColorsEditor_CallReturn, true, false);
		fontColorsOptions["CallReturn"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.DarkGray,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_Comment);
		fontColorsOptions["Comment"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Black,
			System.Drawing.Color.Yellow, ResourceStrings.FontColorsEditor_CurrentStatement, true, false);
		fontColorsOptions["CurrentStatement"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.SystemColors.ControlText,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_Identifier);
		fontColorsOptions["Identifier"] = systemElement;
    
		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Blue,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_Keyword);
		fontColorsOptions["Keyword"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Green,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_Number);
		fontColorsOptions["Number"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Red,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_ProgramLabel);
		fontColorsOptions["ProgramLabel"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Yellow,
			System.Drawing.Color.Navy, ResourceStrings.FontColorsEditor_CurrentBlock, true, false);
		// Stored under the key "SelectedLine", although its display string is the CurrentBlock
		// resource. The key, not the display string, is what Load and Save use.
		fontColorsOptions["SelectedLine"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.DarkGreen,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_Region);
		fontColorsOptions["Region"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Lavender,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_SelectMarker, true, true);
		// This element and "Whitespace" set EnabledControls to Plane. The lower-case entries from
		// "Plain Text" onward use SyntaxTypes instead.
		systemElement.EnabledControls  = TextElementControls.Plane;
		fontColorsOptions["Select Marker"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Teal,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_String);
		fontColorsOptions["String"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.SystemColors.ControlText,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_Text);
		fontColorsOptions["Text"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Teal,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_Whitespace);
		systemElement.EnabledControls  = TextElementControls.Plane;
		fontColorsOptions["Whitespace"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.SystemColors.ControlText,
			System.Drawing.Color.White, ResourceStrings.FontColorsEditor_PlainText);
		systemElement.EnabledControls  = TextElementControls.SyntaxTypes;
		fontColorsOptions["Plain Text"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.SystemColors.ControlText,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_Idents);
		systemElement.EnabledControls  = TextElementControls.SyntaxTypes;
		fontColorsOptions["idents"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Green,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_Numbers);
		systemElement.EnabledControls  = TextElementControls.SyntaxTypes;
		fontColorsOptions["numbers"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Blue,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_ResWords);
		systemElement.EnabledControls  = TextElementControls.SyntaxTypes;
		fontColorsOptions["reswords"] = systemElement;

		// Unlike the other defaults, this entry uses an italic style, and "specialreswords" below
		// uses bold.
		systemElement = 
			new TextElement(System.Drawing.FontStyle.Italic,
			System.Drawing.Color.Silver,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_Comments);
		systemElement.EnabledControls  = TextElementControls.SyntaxTypes;
		fontColorsOptions["comments"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Blue,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_Strings);
		systemElement.EnabledControls  = TextElementControls.SyntaxTypes;
		fontColorsOptions["strings"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Bold,
			System.Drawing.Color.Magenta,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_SpecialKeyword);
		systemElement.EnabledControls  = TextElementControls.SyntaxTypes;
		fontColorsOptions["specialreswords"] = systemElement;

		systemElement = 
			new TextElement(System.Drawing.FontStyle.Regular,
			System.Drawing.Color.Red,
			System.Drawing.Color.Transparent, ResourceStrings.FontColorsEditor_Tag);
		systemElement.EnabledControls  = TextElementControls.SyntaxTypes;
		fontColorsOptions["tagnames"] = systemElement;
	}
	#endregion

	#region IOptionProvider Members
	/// <summary>
	/// Answers only the two page ids registered in the constructor. Ids are compared by string
	/// value, and any other id throws NotImplementedException.
	/// </summary>
	public IOptionPage CreateOptionPage(string id)
	{
		if (id == ConfigRes.OptionPageDataEditorFormat)
			return new DataEditorFormatOptionsControl();
		else if (id == ConfigRes.OptionPageOutput)
			return new EnvOutputOptions();
		else 
			throw new NotImplementedException(string.Format("Unknown option page \"{0}\".", id));
	}

	/// <summary>
	/// Throws for every id. This class supplies no groups through the provider path, since its DDL
	/// global group is built directly in the constructor.
	/// </summary>
	public IOptionGroup CreateOptionGroup(string id)
	{
		throw new NotImplementedException(string.Format("Unknown option group \"{0}\".", id));
	}

	#endregion
}

#endregion
