/*
 * Holds the application's options as public fields on one object, reads them from a per-user
 * registry key when constructed, and writes them back in Save and Unload; GetValue and SetValue
 * reach any public field by a case-insensitive name through reflection. It also keeps two lookup
 * tables: option pages, which the options dialog shows, and option groups. A group entry is either
 * a live IOptionGroup or an OptionGroupInfo placeholder that is turned into a group by its
 * module's IOptionProvider the first time it is asked for. Pages that edit a group work on a
 * cached clone, which FinishEditGroup either drops or installs, saves and announces through
 * OptionsChanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using System.Xml.Serialization;
using JallaRel.DbTools.Utils;
using Microsoft.Win32;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	#region OptionService

	internal class OptionService : IOptionService, IOptionProvider, IService
	{
		/// <summary>
		/// Every option is a public field so that GetOption's reflection lookup can find it by
		/// name; GetValue and SetValue work on any public field, whether or not it carries
		/// PersistentAttribute.
		/// </summary>
		[PersistentAttribute]
		[DefaultValue(true)]
		public bool ShowIndicatorMargin = true;

		/// <summary>
		/// Maps a style name such as "Keyword" to its TextElement. The constructor fills it with
		/// defaults before Load runs, and Load then overwrites only the entries whose name has a
		/// stored string under the FontColorsOptions subkey. Save writes every entry back under its
		/// key, so names containing spaces, such as "Plain Text", become registry value names as
		/// they are.
		/// </summary>
		public SortedList FontColorsOptions;

#region General Settings

		[DefaultValue(true)]
		[PersistentAttribute]
		public bool ShowVScroll = true;
		[DefaultValue(true)]
		[PersistentAttribute]
		public bool ShowHScroll = true;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool ShowLineNumbers;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool ShowWhiteSpaces;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool WordWrap;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool ShowDataView;
		[PersistentAttribute]
		[DefaultValue(true)]
		public bool ShowTableDataView = true;
		[DefaultValue(false)]
		[PersistentAttribute]
		public bool DefaultAutoSearchMode;
		[DefaultValue(false)]
		[PersistentAttribute]
		public bool ActivateDataWindow;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool DefaultPaginalMode;
		[PersistentAttribute]
		[DefaultValue(100)]
		public int DefaultPageLength = 100;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool DefaultCachedUpdates;
		[DefaultValue(false)]
		[PersistentAttribute]
		public bool DefaultCardViewMode;
		[DefaultValue(true)]
		[PersistentAttribute]
		public bool RedirectToDataWindow = true;
		[DefaultValue(false)]
		[PersistentAttribute]
		public bool BestFitColumns;
		[DefaultValue(true)]
		[PersistentAttribute]
		public bool DynamicHelpEnabled = true;

		/// <summary>
		/// For the colour fields the DefaultValue is a colour name string rather than a Color, and
		/// ColorDataConvertor is named as the field's converter between the two forms.
		/// </summary>
		[PersistentAttribute]
		[DefaultValue("LightYellow")]
		[TypeConverter(typeof(ColorDataConvertor))]
		public Color OddRowBackColor = Color.LightYellow;
		[PersistentAttribute]
		[DefaultValue("ControlText")]
		[TypeConverter(typeof(ColorDataConvertor))]
		public Color OddRowForeColor = SystemColors.ControlText;
	    [PersistentAttribute]
		[DefaultValue("Window")]
		[TypeConverter(typeof(ColorDataConvertor))]
		public Color EvenRowBackColor = SystemColors.Window;
		[PersistentAttribute]
		[DefaultValue("ControlText")]
		[TypeConverter(typeof(ColorDataConvertor))]
		public Color EvenRowForeColor = SystemColors.ControlText;
		[PersistentAttribute]
		[DefaultValue("Transparent")]
		[TypeConverter(typeof(ColorDataConvertor))]
		public Color FocusedRowBackColor = Color.Transparent;
		[PersistentAttribute]
		[DefaultValue("Transparent")]
		[TypeConverter(typeof(ColorDataConvertor))]
		public Color FocusedRowForeColor = Color.Transparent;
		[PersistentAttribute]
		[DefaultValue("Highlight")]
		[TypeConverter(typeof(ColorDataConvertor))]
		public Color FocusedCellBackColor = SystemColors.Highlight;
		[PersistentAttribute]
		[DefaultValue("HighlightText")]
		[TypeConverter(typeof(ColorDataConvertor))]
		public Color FocusedCellForeColor = SystemColors.HighlightText;
		[PersistentAttribute]
		[DefaultValue("Highlight")]
		[TypeConverter(typeof(ColorDataConvertor))]
		public Color SelectedRowBackColor = SystemColors.Highlight;
		[PersistentAttribute]
		[DefaultValue("HighlightText")]
		[TypeConverter(typeof(ColorDataConvertor))]
		public Color SelectedRowForeColor = SystemColors.HighlightText;
		[PersistentAttribute]
		[DefaultValue("InactiveCaption")]
		[TypeConverter(typeof(ColorDataConvertor))]
		public Color InactiveRowBackColor = SystemColors.InactiveCaption;
		[PersistentAttribute]
		[DefaultValue("InactiveCaptionText")]
		[TypeConverter(typeof(ColorDataConvertor))]
		public Color InactiveRowForeColor = SystemColors.InactiveCaptionText;

#endregion

#region Editor Settings

		[PersistentAttribute]
		[DefaultValue(IndentStyle.Block)]
		public IndentStyle IndentStyle = IndentStyle.Block;
		[PersistentAttribute]
		[DefaultValue(2)]
		public int TabSize = 2;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool VirtualWhitespace;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool KeepTabs;
		[PersistentAttribute]
		[DefaultValue(true)]
		public bool BracketMatching = true;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool CommittedBySpace;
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
		[PersistentAttribute]
		[DefaultValue(true)]
		public bool LoadDbCompletions = true;
		[PersistentAttribute]
		[DefaultValue(true)]
		public bool SortColumns = true;
		[PersistentAttribute]
		[DefaultValue(true)]
		public bool BreakAfterCommit = true;

		[DefaultValue(0)]
		[PersistentAttribute]
		public int FormatKeywordCase;
		[PersistentAttribute]
		[DefaultValue(3)]
		public int FormatIdentifierCase = 3;

		[PersistentAttribute]
		[DefaultValue(true)]
		public bool SmartKeywordCase = true;
		[DefaultValue(true)]
		[PersistentAttribute]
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
		[PersistentAttribute]
		[DefaultValue(true)]
		public bool PinDocumentDbSourceObject = true;
#endregion

		[DefaultValue(true)]
		[PersistentAttribute]
		public bool ShowStatusBar = true;
		[PersistentAttribute]
		[DefaultValue(true)]
		public bool ShowSplash = true;

		[DefaultValue(4)]
		[PersistentAttribute]
		public int MruItemsCount = 4;

		[PersistentAttribute]
		[DefaultValue(10)]
		public int WindowMenuItemsCount = 10;

#region DataView Predefined Properties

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

#endregion

#region Print&Export Options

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
#endregion

		[PersistentAttribute]
		public string HomePage = "";
		[PersistentAttribute]
		[DefaultValue(true)]
		public bool UseDefaultHomePage = true;
		[PersistentAttribute]
		public string SearchPage = "http://www.google.com/";
		[PersistentAttribute]
		[DefaultValue(true)]
		public bool UseDefaultSearchPage = true;
		[PersistentAttribute]
		[DefaultValue("")]
		public string ActiveShortcutScheme = "";

		[PersistentAttribute]
		[DefaultValue(0)]
		public int StartupAction;
		[PersistentAttribute]
		[DefaultValue(-1)]
		public int ShowTemplatePreview = -1;

		[PersistentAttribute]
		[DefaultValue(false)]
		public bool DebugContinueWithoutSaving;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool DebugSaveAndRestart;

		[PersistentAttribute]
		[DefaultValue(true)]
		public bool AutoWidth = true;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool TextDataViewMode;
		[PersistentAttribute]
		[DefaultValue("G")]
		public string DateEditFormat = "";
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool AutoSearchMode;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool CachedUpdatesMode;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool ShowEventTime;
		[DefaultValue(false)]
		[PersistentAttribute]
		public bool ShowColumnDetails;

		[PersistentAttribute]
		[DefaultValue(false)]
		public bool ObserverMode;

		[PersistentAttribute]
		[DefaultValue(false)]
		public bool PaginalMode;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool StopOnError;

		[PersistentAttribute]
		[DefaultValue(false)]
		public bool CardViewMode;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool PrintSelectedCards;

		[PersistentAttribute]
		[DefaultValue(false)]
		public bool SqlLogSqlDocument;
		[PersistentAttribute]
		[DefaultValue(false)]
		public bool SqlLogInternalOperation;
		[PersistentAttribute]
		[DefaultValue(true)]
		public bool SqlLogSchemaObjectEditor = true;

		/// <summary>
		/// Raised by OnOptionsChanged after FinishEditGroup commits a group, and on the
		/// ServiceManager.Options instance after EditOptions closes with OK.
		/// </summary>
		public event EventHandler OptionsChanged;

		/// <summary>
		/// Type of dialog that EditOptions creates with Activator.CreateInstance. It needs a public
		/// parameterless constructor, and it must be an OptionsForm or a subclass, or the cast
		/// fails. The default is OptionsForm, and the second constructor replaces it.
		/// </summary>
		private Type formType;
		private RegistryStorage storage;
		/// <summary>
		/// Maps a page id to its OptionPageInfo. It is created on the first RegisterOptionPage call
		/// and exposed through PagesInfo.
		/// </summary>
		private Hashtable		groupIdToOptionPageInfo;
		/// <summary>
		/// Values are either a resolved IOptionGroup or an OptionGroupInfo placeholder.
		/// GetOptionGroup replaces a placeholder with the group its module creates.
		/// </summary>
		private Hashtable		idToOptionGroup;

		/// <summary>
		/// The order matters: the default font styles must exist before Load, because Load only
		/// overlays stored strings on entries that are already in the list. Page registration comes
		/// last, and any id registered twice throws.
		/// </summary>
		public OptionService()
		{
			formType = typeof(OptionsForm);

			storage = new RegistryStorage();

			FontColorsOptions = new SortedList(25);
			FillFontColorsByDefault(FontColorsOptions);

			idToOptionGroup = new Hashtable(10);
			// The DDL global group is stored as a live group instance rather than a placeholder,
			// so GetOptionGroup returns it directly without a module lookup.
			idToOptionGroup.Add(ConfigRes.OptionGroupDdlGlobal,
				new DdlGlobalOptionGroup(Guid.Empty, ConfigRes.OptionGroupDdlGlobal, SR.OptionsForm_General));

			int threadId = Tracer.Begin("Loading options");
			Load();
			Tracer.End(threadId);

			RegisterOptionPage(Guid.Empty, ConfigRes.OptionId_DataEditorFolder, ConfigRes.OptionPageDataEditorFormat,
				SR.OptionsForm_Formatting, CommonHelpKeywords.OptionsDataEditorFormat, -1);

			RegisterOptionPage(Guid.Empty, ConfigRes.OptionId_EnvironmentFolder, ConfigRes.OptionPageOutput,
				SR.OutputCaption, CommonHelpKeywords.OptionsEnvironmentOutput, 2);

			// The other pages of the options dialog (created below), as the VS package lists them.
			RegisterOptionPage(Guid.Empty, ConfigRes.OptionId_EnvironmentFolder, "EnvGeneral", SR.OptionsForm_General,
				CommonHelpKeywords.OptionsEnvironment, 1);
			RegisterOptionPage(Guid.Empty, ConfigRes.OptionId_DataEditorFolder, "DataEditorGeneral", SR.OptionsForm_General,
				CommonHelpKeywords.OptionsDataEditorGeneral, 1);
			RegisterOptionPage(Guid.Empty, ConfigRes.OptionId_DataEditorFolder, "DataEditorColors", OptionTexts.Get("Colors"),
				CommonHelpKeywords.OptionsDataEditorColors, 2);
			RegisterOptionPage(Guid.Empty, ConfigRes.OptionId_DataEditorFolder, "DataEditorPrint", OptionTexts.Get("Printing"),
				CommonHelpKeywords.OptionsDataEditorPrint, 3);
			RegisterOptionPage(Guid.Empty, ConfigRes.OptionId_DbExplorerFolder, "DbExplorerGeneral", SR.OptionsForm_General,
				CommonHelpKeywords.OptionsDbExplorerGeneral, 1);
			RegisterOptionPage(Guid.Empty, "CodeFormatting", "CodeFormattingGeneral", SR.OptionsForm_General,
				CommonHelpKeywords.OptionsTextEditorFormatting, 1);
			RegisterOptionPage(Guid.Empty, ConfigRes.OptionId_DdlFolder, ConfigRes.OptionPageDdlGlobal, SR.OptionsForm_General,
				null, 1);
		}

		/// <summary>
		/// Chains to the parameterless constructor, so loading and page registration are finished
		/// before the dialog type is replaced.
		/// </summary>
		public OptionService(Type formType) : this()
		{
			this.formType = formType;
		}

		#region properties

		internal Hashtable PagesInfo
		{
			get { return groupIdToOptionPageInfo; }
		}

		#endregion

		#region methods

		private Hashtable editedGroups = new Hashtable();

		/// <summary>Pages that edit the same group share one copy.</summary>
		public IOptionGroup StartEditGroup(string groupId)
		{
			IOptionGroup copy = (IOptionGroup)editedGroups[groupId];
			if (copy == null)
				editedGroups[groupId] = copy = (IOptionGroup)GetOptionGroup(groupId).Clone();
			return copy;
		}

		/// <summary>
		/// The cached copy is removed whether or not the edit is committed. Only on commit does the
		/// copy replace the live group, save itself and trigger OptionsChanged. A second call for
		/// the same id finds no copy and returns without doing anything.
		/// </summary>
		public void FinishEditGroup(string groupId, bool commit)
		{
			IOptionGroup copy = (IOptionGroup)editedGroups[groupId];
			editedGroups.Remove(groupId);
			if (copy == null || !commit)
				return;
			idToOptionGroup[groupId] = copy;
			copy.Save();
			OnOptionsChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Writes a fixed set of view-mode fields straight into the Options key. CreateSubKey
		/// creates the key if it is missing, and unlike Save the existing key is not deleted first.
		/// RegistryKey.SetValue stores the ints as DWORD values and the bools as strings such as
		/// "True". Only groups that are already resolved are saved; OptionGroupInfo placeholders
		/// are skipped.
		/// </summary>
		public void Unload()
		{
			RegistryKey subKey = Registry.CurrentUser.CreateSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + @"Options");
			if (subKey != null)
			{
				subKey.SetValue("CachedUpdatesMode", CachedUpdatesMode);
				subKey.SetValue("ObserverMode", ObserverMode);
				subKey.SetValue("PaginalMode", PaginalMode);
				subKey.SetValue("AutoSearchMode", AutoSearchMode);
				subKey.SetValue("TextDataViewMode", TextDataViewMode);
				subKey.SetValue("PageLength", PageLength);
				subKey.SetValue("ShowWhiteSpaces", ShowWhiteSpaces);
				subKey.SetValue("WordWrap", WordWrap);
				subKey.SetValue("CardViewMode", CardViewMode);
				subKey.SetValue("ShowTemplatePreview", ShowTemplatePreview);
				subKey.Close();

				foreach (object option in idToOptionGroup.Values)
					if (option is IOptionGroup)
						((IOptionGroup)option).Save();
			}
		}

		/// <summary>
		/// The dialog is modal and owned by the main window. On OK the active document window is
		/// reactivated, Save rewrites the whole Options key, and listeners of the shared options
		/// service are told. On any other result nothing is saved or raised.
		/// </summary>
		public void EditOptions()
		{
			OptionsForm frm = (OptionsForm)Activator.CreateInstance(formType);

			if (frm.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
			{
				if (ServiceManager.Windows.ActiveWindow != null)
					ServiceManager.Windows.ActiveWindow.Activate();

				Save();

				ServiceManager.Options.OnOptionsChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// The table is created on the first call, so PagesInfo is null until a page has been
		/// registered. Registering the same id again throws InvalidOperationException instead of
		/// replacing the entry.
		/// </summary>
		public void RegisterOptionPage(Guid moduleId, string parentId, string id, string displayName, string helpKeyword,
			int position)
		{
			if (groupIdToOptionPageInfo == null)
				groupIdToOptionPageInfo = new Hashtable(10);
			else if (groupIdToOptionPageInfo.ContainsKey(id))
				throw new InvalidOperationException(string.Format("Option page \"{0}\" already registered.", id));

			groupIdToOptionPageInfo[id] = new OptionPageInfo(moduleId, parentId, id, displayName, helpKeyword, position);
		}

		/// <summary>
		/// Only a placeholder holding the module id is stored here. The group itself is created the
		/// first time GetOptionGroup is asked for this id.
		/// </summary>
		public void RegisterOptionGroup(Guid moduleId, string id)
		{
			if (idToOptionGroup.ContainsKey(id))
				throw new InvalidOperationException(string.Format("Option group \"{0}\" already registered.", id));

			idToOptionGroup[id] = new OptionGroupInfo(moduleId, id);
		}

		/// <summary>
		/// A null groupId means one of this object's own fields. Any other id must resolve to a
		/// group, or InvalidOperationException is thrown.
		/// </summary>
		public object GetValue(string groupId, string optionName)
		{
			if (groupId == null)
				return GetValue(optionName);

			IOptionGroup group = GetOptionGroup(groupId);
			if (group == null)
				throw new InvalidOperationException(string.Format("Unknown option group \"{0}\".", groupId));
			return group.GetValue(optionName);
		}

		/// <summary>
		/// Follows the same routing as GetValue: a null groupId sets one of this object's own
		/// fields, and an unknown group throws.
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
				throw new InvalidOperationException(string.Format("Unknown option group \"{0}\".", groupId));
			group.SetValue(optionName, value);
		}

		public object GetValue(string optionName)
		{
			return GetOption(optionName).GetValue(this);
		}

		/// <summary>
		/// FieldInfo.SetValue does not convert the value, so it must already be of the field's
		/// type. For example, passing the string "100" for PageLength throws ArgumentException.
		/// </summary>
		public void SetValue(string optionName, object value)
		{
			GetOption(optionName).SetValue(this, value);
		}

		/// <summary>
		/// Resolves placeholders lazily. For an OptionGroupInfo the method looks up the owning
		/// module; if that module is an IOptionProvider, the group it creates is cached in place of
		/// the placeholder and loaded. If the provider returns null, null is cached, so later calls
		/// return null straight away. If the module is not a provider, the placeholder stays and
		/// the method returns null.
		/// </summary>
		public IOptionGroup GetOptionGroup(string groupId)
		{
			object group = idToOptionGroup[groupId];
			if (group == null)
				return null;

			IOptionGroup optionGroup = group as IOptionGroup;
			if (optionGroup == null)
			{
				OptionGroupInfo groupInfo = group as OptionGroupInfo;
				IOptionProvider provider = ServiceManager.Modules[ groupInfo.ModuleId ] as IOptionProvider;
				if (provider != null)
				{
					optionGroup = provider.CreateOptionGroup(groupId);
					idToOptionGroup[groupId] = optionGroup;
					if (optionGroup != null)
						optionGroup.Load();
				}
			}
			return optionGroup;
		}

		public void OnOptionsChanged(EventArgs e)
		{
			if (OptionsChanged != null)
				OptionsChanged(this, e);
		}

#endregion

#region privates

		/// <summary>
		/// Type.GetFields() with no binding flags returns only public fields, and the comparison
		/// ignores case, so "showvscroll" finds ShowVScroll. A name that matches no field throws
		/// ArgumentException.
		/// </summary>
		private FieldInfo GetOption(string optionName)
		{
			FieldInfo[] fields = this.GetType().GetFields();

			foreach (FieldInfo field in fields)
			{
				if (field.IsPublic &&
					String.Compare(field.Name, optionName, true) == 0 )
				{
					return field;
				}
			}
			throw new ArgumentException("Invalid option name: " + optionName);
		}

		/// <summary>
		/// An exception while opening the key is traced and swallowed, and a missing key is
		/// skipped, so in both cases the field initializers and default font styles stay in effect.
		/// </summary>
		public void Load()
		{
			RegistryKey subKey = null;
			try
			{
				subKey = Registry.CurrentUser.OpenSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + @"Options");
			}
			catch(Exception ex)
			{
				Tracer.WriteException(ex);
			}
			if (subKey != null)
			{
				RegistryKey keyColors = subKey.OpenSubKey("FontColorsOptions");
				if (keyColors != null)
				{
					// Only style names already in the list are looked up, so stored values with
					// any other name are ignored. The stored string is applied to the existing
					// TextElement in place.
					for (int i = 0; i < FontColorsOptions.Count; i++)
					{
						string serStr = (string)keyColors.GetValue((string)FontColorsOptions.GetKey(i));
						if (serStr != null)
						{
							TextElement te = (TextElement)FontColorsOptions.GetByIndex(i);
							te.SerializationString = serStr;
							FontColorsOptions[FontColorsOptions.GetKey(i)] = te;
						}
					}
				}
				// The field values are read after the font styles, from the same Options key, by
				// wrapping it in a RegistryStorage.
				ObjectSerializer.LoadObject(new RegistryStorage(subKey), this);
				subKey.Close();
			}
		}

		/// <summary>
		/// Save rebuilds the Options key from scratch: it deletes the key, recreates it, writes the
		/// font styles and fields, and then saves each resolved group.
		/// </summary>
		public void Save()
		{
			// do first time to avoid some extra settings
			RegistryKey subKey = Registry.CurrentUser.OpenSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + @"Options");
			if (subKey != null)
			{
				// This handle was opened only to check that the key exists, and it is closed
				// before the whole tree is deleted.
				subKey.Close();
				Registry.CurrentUser.DeleteSubKeyTree((string)ServiceManager.Globals[ConfigRes.ProductKey] + @"Options");
			}

			subKey = Registry.CurrentUser.CreateSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + @"Options");
			if (subKey != null)
			{
				RegistryKey keyColors = subKey.CreateSubKey("FontColorsOptions");
				foreach (DictionaryEntry de in FontColorsOptions)
					keyColors.SetValue((string)de.Key, ((TextElement)de.Value).SerializationString);

				ObjectSerializer.SaveObject(new RegistryStorage(subKey), this);
				subKey.Close();

				// Saves only the groups that are already resolved; groups still held as
				// OptionGroupInfo placeholders are skipped, the same as in Unload.
				foreach (object option in idToOptionGroup.Values)
					if (option is IOptionGroup)
						((IOptionGroup)option).Save();
			}
		}

		/// <summary>
		/// Writes the default TextElement for each style name into the given list, overwriting any
		/// entry with the same key. It is public, so it can also reset a list other than
		/// FontColorsOptions. Several entries also set EnabledControls.
		/// </summary>
		public void FillFontColorsByDefault(SortedList listToFill)
		{
			TextElement elem = new TextElement(FontStyle.Regular, Color.White, Color.DarkRed,
				SR.TextEditorOption_Breakpoint, true, false);
			listToFill["Breakpoint"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.White, Color.DarkRed,
				SR.TextEditorOption_BreakpointDisabled, true, true);
			listToFill["BreakpointDisabled"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Yellow, Color.Maroon,
				SR.TextEditorOption_BreakpointError, true, false);
			listToFill["BreakpointInvalid"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Blue, Color.White,
				SR.TextEditorOption_BuiltinDataType);
			listToFill["DataType"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Maroon, Color.White,
				SR.TextEditorOption_BuiltinFunction);
			listToFill["Function"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Black, Color.LightGreen,
				SR.TextEditorOption_CallReturn, true, false);
			listToFill["CallReturn"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.DarkGray, Color.Transparent,
				SR.TextEditorOption_Comment);
			listToFill["Comment"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Black, Color.Yellow,
				SR.TextEditorOption_CurrentStatement, true, false);
			listToFill["CurrentStatement"] = elem;

			elem = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent,
				SR.TextEditorOption_Identifier);
			listToFill["Identifier"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent,
				SR.TextEditorOption_Keyword);
			listToFill["Keyword"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Green, Color.Transparent,
				SR.TextEditorOption_Number);
			listToFill["Number"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Red, Color.Transparent,
				SR.TextEditorOption_ProgramBlockLabel);
			listToFill["ProgramLabel"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Yellow, Color.Navy, SR.TextEditorOption_SelectedLine, true,
				false);
			listToFill["SelectedLine"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.DarkGreen, Color.Transparent,
				SR.TextEditorOption_Region);
			listToFill["Region"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Lavender, Color.Transparent,
				SR.TextEditorOption_SelectMarker, true, true);
			elem.EnabledControls = TextElementControls.ForegroundCheckBox;
			listToFill["Select Marker"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Teal, Color.Transparent,
				SR.TextEditorOption_String);
			listToFill["String"] = elem;

			elem = new TextElement(FontStyle.Regular, SystemColors.ControlText,
				Color.Transparent, SR.TextEditorOption_Separator);
			listToFill["Text"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Teal, Color.Transparent,
				SR.TextEditorOption_Whitespace);
			elem.EnabledControls = TextElementControls.ForegroundCheckBox;
			listToFill["Whitespace"] = elem;

			elem = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.White,
				SR.TextEditorOption_PlainText);
			elem.EnabledControls = TextElementControls.ForegroundCheckBox |
								   TextElementControls.BackgroundCheckBox |
								   TextElementControls.BaseOnVsOption;
			listToFill["Plain Text"] = elem;

			elem = new TextElement(FontStyle.Regular, SystemColors.ControlText, Color.Transparent,
				SR.TextEditorOption_XmlIdents);
			elem.EnabledControls = TextElementControls.ForegroundCheckBox |
								   TextElementControls.BackgroundCheckBox |
								   TextElementControls.BaseOnVsOption;
			listToFill["idents"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Green, Color.Transparent,
				SR.TextEditorOption_XmlNumbers);
			elem.EnabledControls = TextElementControls.ForegroundCheckBox |
								   TextElementControls.BackgroundCheckBox |
								   TextElementControls.BaseOnVsOption;
			listToFill["numbers"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent,
				SR.TextEditorOption_XmlReswords);
			elem.EnabledControls = TextElementControls.ForegroundCheckBox |
								   TextElementControls.BackgroundCheckBox |
								   TextElementControls.BaseOnVsOption;
			listToFill["reswords"] = elem;

			elem = new TextElement(FontStyle.Italic, Color.Silver, Color.Transparent,
				SR.TextEditorOption_XmlComments);
			elem.EnabledControls = TextElementControls.ForegroundCheckBox |
								   TextElementControls.BackgroundCheckBox |
								   TextElementControls.BaseOnVsOption;
			listToFill["comments"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Blue, Color.Transparent,
				SR.TextEditorOption_XmlStrings);
			elem.EnabledControls = TextElementControls.ForegroundCheckBox |
								   TextElementControls.BackgroundCheckBox |
								   TextElementControls.BaseOnVsOption;
			listToFill["strings"] = elem;

			elem = new TextElement(FontStyle.Bold, Color.Magenta, Color.Transparent,
				SR.TextEditorOption_XmlSpecialReswords);
			elem.EnabledControls = TextElementControls.ForegroundCheckBox |
								   TextElementControls.BackgroundCheckBox |
								   TextElementControls.BaseOnVsOption;
			listToFill["specialreswords"] = elem;

			elem = new TextElement(FontStyle.Regular, Color.Red, Color.Transparent,
				SR.TextEditorOption_XmlTagnames);
			elem.EnabledControls = TextElementControls.ForegroundCheckBox |
								   TextElementControls.BackgroundCheckBox |
								   TextElementControls.BaseOnVsOption;
			listToFill["tagnames"] = elem;
		}

#endregion

#region IOptionPageFactory Members

		/// <summary>
		/// Only the pages registered in the constructor are built here; any other id throws.
		/// </summary>
		public IOptionPage CreateOptionPage(string id)
		{
			// The two ConfigRes page ids are compared with if statements before the switch,
			// because a switch case needs a constant and these are ConfigRes members rather than
			// literals.
			if (id == ConfigRes.OptionPageDataEditorFormat)
				return new DateFormatOptionsControl();

			if (id == ConfigRes.OptionPageOutput)
				return new EnvOutputOptions();

			switch (id)
			{
				case "EnvGeneral": return new EnvGeneralOptions();
				case "DataEditorGeneral": return new DataEditorGeneralOptions();
				case "DataEditorColors": return new DataEditorColorsOptions();
				case "DataEditorPrint": return new DataEditorPrintOptions();
				case "DbExplorerGeneral": return new DbExplorerGeneralOptions();
				case "CodeFormattingGeneral": return new CodeFormattingGeneralOptions();
				case "DdlGlobal": return new GenerateDdlGeneralOptions();
			}

			throw new NotImplementedException(string.Format("Unknown option page \"{0}\".", id));
		}

		/// <summary>
		/// This service creates no groups of its own; every id throws NotImplementedException.
		/// </summary>
		public IOptionGroup CreateOptionGroup(string id)
		{
			throw new NotImplementedException(string.Format("Unknown option group \"{0}\".", id));
		}

#endregion
	}

	#endregion
}
