/*
 * Connects a design-time data-access package to an external database tools add-in and exposes the
 * add-in's commands as IDE menu actions. CreateDBToolsService checks the registry for an installed
 * add-in, locates its service type among loaded assemblies and keeps every service it creates in a
 * list. PrepareMenu records the current designer, component and design utilities, and the action
 * handlers depend on that state. ReplaceMemo swaps a property editor's memo for an add-in SQL
 * editor frame named after the memo, which HasDACSqlEditorFrame later finds by name. Versions are
 * packed as four 16-bit parts in one long.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Studio.ToolsAPI;
using Borland.Vcl;
using Borland.Vcl.Design;
using Borland.Vcl.Design.Units;
using Borland.Vcl.Units;

namespace JallaRel.Dac.Design
{
	[TUnitName("JallaRel.Dac.Design.CRDesignUtils")]
	public partial class TCRDesignUtilsAlias
	{
		[TMethod(4)]
		public static string GetDBToolsServiceVersionStr(TCRDesignUtilsAlias.h Self)
		{
			int i;
			long v;
			string result;
			v = Self.GetDBToolsServiceVersion();
			result = "";
			i = 0;
			do
			{
				result = SysUtils.IntToStr(v & 65535L) + result;
				if (i < 3)
				{
					result = "." + result;
					v >>= 16;
				}
				i++;
			}
			while (!(i == 4));
			return result;
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public __na21253d601aa31a4612b438b ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		[TMethod(4)]
		public static string ClassName(TCRDesignUtilsAlias.h Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4)]
		public static bool ClassNameIs(TCRDesignUtilsAlias.h Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4)]
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public static __na21253d601aa31a4612b438b ClassParent(TCRDesignUtilsAlias.h Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4)]
		public static Type ClassInfo(TCRDesignUtilsAlias.h Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4)]
		public static bool InheritsFrom(TCRDesignUtilsAlias.h Self, __na21253d601aa31a4612b438b AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4)]
		public static MemberInfo MethodAddress(TCRDesignUtilsAlias.h Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4)]
		public static string MethodName(TCRDesignUtilsAlias.h Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Makes sure the unit's class constructor has run before any static member of the alias is
		/// used.
		/// </summary>
		static TCRDesignUtilsAlias()
		{
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.CRDesignUtils).TypeHandle);
		}
	}

	[TUnitName("JallaRel.Dac.Design.DBToolsClient")]
	public partial class TDBTools : System.IDisposable
	{
		/// <summary>
		/// Taken from the IDE on the first CreateDBToolsService call and reused after that.
		/// </summary>
		internal IOTAService FIDEServices;
		internal IOTAModuleServices FModuleServices;
		/// <summary>
		/// Every service CreateDBToolsService has created, kept so that DesignerClosing can notify
		/// each one.
		/// </summary>
		internal TCustomDBToolsService[] FDBToolsServices;
		/// <summary>
		/// Created and registered once, by the first service that is created, and unregistered in
		/// Dispose.
		/// </summary>
		internal TDBToolsDesignNotification FDesignNotification;
		/// <summary>
		/// Set by PrepareMenu. Every menu action handler calls into this service.
		/// </summary>
		internal TCustomDBToolsService FCurrentDBToolsService;
		internal TActionManager FMenuManager;
		/// <summary>
		/// Cache for HasDACSqlEditorFrame and GetDACSqlEditorFrame: the last memo that was looked
		/// up and the frame found for it, which may be null.
		/// </summary>
		internal TCustomDACSqlEditorFrame FLastDACSqlEditorFrame;
		internal TWinControl FLastMemo;
		internal TCustomDACSqlEditorFrame[] FDACSqlEditorFrames;
		protected internal bool Disposed_;

		/// <summary>
		/// Reads FCurrentDADesignUtils, so PrepareMenu must have run first. When the tools are
		/// unavailable, it records download parameters and starts the tools check, and the caller's
		/// command is skipped.
		/// </summary>
		internal bool MenuItemsAvailable()
		{
			bool result = FCurrentDADesignUtils.DBToolsAvailable();
			bool incompatible = FCurrentDADesignUtils.NeedToCheckDbTools() == TNeedToCheckDbTools.ncIncompatible;
			if (!result)
			{
				FCurrentDADesignUtils.SetDBToolsDownloadParams(true, incompatible);
				JallaRel.Dac.Design.Units.Download.CheckForTools(incompatible);
			}
			return result;
		}

		internal void DebugSql(object Sender)
		{
			if (MenuItemsAvailable())
			{
				FCurrentDBToolsService.ExecuteSql(true);
			}
		}

		internal void EditDatabaseObject(object Sender)
		{
			if (MenuItemsAvailable())
			{
				FCurrentDBToolsService.EditDatabaseObject();
			}
		}

		internal void EditSql(object Sender)
		{
			if (MenuItemsAvailable())
			{
				FCurrentDBToolsService.EditSql(false);
			}
		}

		internal void ExecuteSql(object Sender)
		{
			if (MenuItemsAvailable())
			{
				FCurrentDBToolsService.ExecuteSql(false);
			}
		}

		internal void Compile(object Sender)
		{
			if (MenuItemsAvailable())
			{
				FCurrentDBToolsService.Compile(false);
			}
		}

		internal void CompileDebug(object Sender)
		{
			if (MenuItemsAvailable())
			{
				FCurrentDBToolsService.Compile(true);
			}
		}

		internal void FindInDatabaseExplorer(object Sender)
		{
			if (MenuItemsAvailable())
			{
				FCurrentDBToolsService.FindInDatabaseExplorer();
			}
		}

		internal void QueryBuilder(object Sender)
		{
			if (MenuItemsAvailable())
			{
				FCurrentDBToolsService.EditSql(true);
			}
		}

		internal void RetrieveData(object Sender)
		{
			if (MenuItemsAvailable())
			{
				FCurrentDBToolsService.RetrieveData(true);
			}
		}

		/// <summary>
		/// Builds one action for each verb from dbtEditSql through dbtCompileDebug and stores it at
		/// the verb's ordinal. FMenuActions has nine slots to match that range. Every action is
		/// owned by FMenuManager, so freeing the manager in Dispose releases them all.
		/// </summary>
		internal void CreateMenuActions()
		{
			FMenuManager = new TActionManager(null);
			TDBToolsVerb i = TDBToolsVerb.dbtEditSql;
			do
			{
				// FMenuActions comes from a field initializer. That initializer runs before the
				// constructor body, so the array already exists when the constructor calls this
				// method.
				FMenuActions[(byte)i] = new TAction(FMenuManager);
				TAction a = FMenuActions[(byte)i];
				switch (i)
				{
					case TDBToolsVerb.dbtEditSql:
					{
						a.Caption = "Edit SQL";
						a.OnExecute = EditSql;
						break;
					}
					case TDBToolsVerb.dbtQueryBuilder:
					{
						a.Caption = "Query Builder...";
						a.OnExecute = QueryBuilder;
						break;
					}
					case TDBToolsVerb.dbtFindInDatabaseExplorer:
					{
						a.Caption = "Find in Database Explorer";
						a.OnExecute = FindInDatabaseExplorer;
						break;
					}
					case TDBToolsVerb.dbtEditDatabaseObject:
					{
						a.Caption = "Edit object";
						a.OnExecute = EditDatabaseObject;
						break;
					}
					case TDBToolsVerb.dbtExecuteSql:
					{
						a.Caption = "Execute";
						a.OnExecute = ExecuteSql;
						break;
					}
					case TDBToolsVerb.dbtDebugSql:
					{
						a.Caption = "Step Into";
						a.OnExecute = DebugSql;
						break;
					}
					case TDBToolsVerb.dbtRetrieveData:
					{
						a.Caption = "Retreive data";
						a.OnExecute = RetrieveData;
						break;
					}
					case TDBToolsVerb.dbtCompile:
					{
						a.Caption = "Recompile";
						a.OnExecute = Compile;
						break;
					}
					case TDBToolsVerb.dbtCompileDebug:
					{
						a.Caption = "Recompile with debug info";
						a.OnExecute = CompileDebug;
						break;
					}
				}
				i = (TDBToolsVerb)((byte)i + 1);
			}
			while (!(i > TDBToolsVerb.dbtCompileDebug));
		}

		internal TAction GetMenuActions(TDBToolsVerb Index)
		{
			TAction result;
			result = FMenuActions[(byte)Index];
			return result;
		}

		internal TAction[] FMenuActions = new TAction[9];

		public TDBTools()
		{
			CreateMenuActions();
		}

		/// <summary>
		/// Guarded by Disposed_, so a second call does nothing.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				FMenuManager.Free();
				if (FDesignNotification != null)
				{
					DesignIntf.UnregisterDesignNotification(FDesignNotification);
				}
				Disposed_ = true;
			}
		}

		/// <summary>
		/// Returns null on every failure and reports the reason through NeedToCheck. The default is
		/// ncNoAddin, ncExpired means the service could not be obtained, and whatever CheckDevTools
		/// reported is passed through. Any exception also gives ncExpired.
		/// </summary>
		public object CreateDBToolsService([In] TCustomDBToolsService.m DBToolsServiceClass, [In] TDADesignUtilsAlias.k DADesignUtils, [In] Guid[] ClassIDs, [In] string ServiceShortName, [In] string DefaultConnectionStr, [In] string ProviderKey, out long ServiceVersion, out TNeedToCheckDbTools NeedToCheck)
		{
			object result;
			int i;
			TCustomDBToolsService DBToolsSevice;
			object Service = null;
			result = null;
			NeedToCheck = TNeedToCheckDbTools.ncNoAddin;
			ServiceVersion = 0;
			try
			{
				// Clears any earlier download request before checking again.
				DADesignUtils.SetDBToolsDownloadParams(false, false);
				if (FIDEServices == null)
				{
					FIDEServices = BorlandIDE.OTAService;
					FModuleServices = BorlandIDE.ModuleServices;
				}
				NeedToCheck = CheckDevTools(ClassIDs, ProviderKey, DADesignUtils, out ServiceVersion, DBToolsServiceClass.UseNewRegPath());
				if (NeedToCheck != TNeedToCheckDbTools.ncNone)
				{
					return result;
				}
				System.Type AClass;
				// The type name is built as namespace.Short.ShortDbToolsService. For example,
				// namespace "N" with short name "Ora" gives "N.Ora.OraDbToolsService", searched
				// only in assemblies whose name contains "Ora".
				if (FindType(DBToolsServiceClass.GetNamespace() + "." + ServiceShortName + "." + ServiceShortName + "DbToolsService", ServiceShortName, out AClass))
				{
					Service = BorlandIDE.GetService(AClass);
				}
				if (Service == null)
				{
					NeedToCheck = TNeedToCheckDbTools.ncExpired;
					return result;
				}
				if (FDesignNotification == null)
				{
					FDesignNotification = new TDBToolsDesignNotification();
					DesignIntf.RegisterDesignNotification(FDesignNotification);
				}
				// The service is created only after the shared notification exists. It is then
				// appended to FDBToolsServices by growing the array by one.
				DBToolsSevice = DBToolsServiceClass.__n44d8890f883820620ec58307(DADesignUtils, Service, DefaultConnectionStr) as TCustomDBToolsService;
				result = DBToolsSevice;
				i = FDBToolsServices == null ? 0 : FDBToolsServices.Length;
				Array.Resize(ref FDBToolsServices, i + 1);
				FDBToolsServices[i] = DBToolsSevice;
			}
			catch (System.Exception)
			{
				NeedToCheck = TNeedToCheckDbTools.ncExpired;
			}
			return result;
		}

		/// <summary>
		/// Returns ncNone only when a CLSID entry points to a file with a readable nonzero version.
		/// A key that is found but has no usable version gives ncIncompatible, and finding nothing
		/// gives ncNoAddin. Registry exceptions are swallowed, and the result reached so far is
		/// kept.
		/// </summary>
		public TNeedToCheckDbTools CheckDevTools([In] Guid[] ClassIDs, [In] string ProviderKey, [In] TDADesignUtilsAlias.k DADesignUtils, out long ServiceVersion, [Optional, DefaultParameterValue(false)] bool UseNewRegPath)
		{
			TNeedToCheckDbTools result = TNeedToCheckDbTools.ncNoAddin;
			ServiceVersion = 0;
			TRegistry Reg = new TRegistry();
			try
			{
				try
				{
					Reg.RootKey = unchecked((IntPtr)(int)2147483648u);
					int count = ClassIDs == null ? 0 : ClassIDs.Length;
					// Stops at the first class ID whose InprocServer32 key has a CodeBase value.
					// Later IDs are not checked.
					for (int i = 0; i < count; i++)
					{
						if (Reg.OpenKeyReadOnly("CLSID\\{" + SysUtils.GUIDToString(ClassIDs[i]) + "}\\InprocServer32") && Reg.ValueExists("CodeBase"))
						{
							result = TNeedToCheckDbTools.ncIncompatible;
							ServiceVersion = GetVersionFromFile(Reg.ReadString("CodeBase"));
							Reg.CloseKey();
							if (ServiceVersion != 0)
							{
								result = TNeedToCheckDbTools.ncNone;
							}
							break;
						}
					}
					// With UseNewRegPath, the provider's Module value has to be present first. If
					// the Assembly value then exists, the result becomes ncIncompatible and the
					// version is replaced, whatever the CLSID loop found.
					if (UseNewRegPath)
					{
						Reg.RootKey = unchecked((IntPtr)(int)2147483650u);
						string module = "";
						if (Reg.OpenKeyReadOnly("SOFTWARE\\Devart\\sytaTor Fusion\\Delphi 2007\\" + "DatabaseProviders\\" + ProviderKey) && Reg.ValueExists("Module"))
						{
							module = Reg.ReadString("Module");
							Reg.CloseKey();
						}
						if (!string.IsNullOrEmpty(module))
						{
							if (Reg.OpenKeyReadOnly("SOFTWARE\\Devart\\sytaTor Fusion\\Delphi 2007\\" + "Modules\\" + ProviderKey) && Reg.ValueExists("Assembly"))
							{
								result = TNeedToCheckDbTools.ncIncompatible;
								ServiceVersion = GetVersionFromFile(Reg.ReadString("Assembly"));
								Reg.CloseKey();
							}
						}
					}
					else
					{
						// The older provider key is read only when the CLSID loop found nothing.
						if (result == TNeedToCheckDbTools.ncNoAddin)
						{
							Reg.RootKey = unchecked((IntPtr)(int)2147483650u);
							if (Reg.OpenKeyReadOnly("SOFTWARE\\JallaRel\\Database Developer Tools\\DatabaseProviders\\" + ProviderKey) && Reg.ValueExists("Assembly"))
							{
								result = TNeedToCheckDbTools.ncIncompatible;
								ServiceVersion = GetVersionFromFile(Reg.ReadString("Assembly"));
								Reg.CloseKey();
							}
						}
					}
				}
				catch (System.Exception)
				{
				}
			}
			finally
			{
				// Runs even after an exception. Any result other than ncNone records download
				// parameters and starts the tools check, with the incompatible flag set only for
				// ncIncompatible.
				Reg.Free();
				if (result != TNeedToCheckDbTools.ncNone)
				{
					DADesignUtils.SetDBToolsDownloadParams(false, (result == TNeedToCheckDbTools.ncIncompatible));
					JallaRel.Dac.Design.Units.Download.CheckForTools((result == TNeedToCheckDbTools.ncIncompatible));
				}
			}
			return result;
		}

		/// <summary>
		/// Asks each SQL editor frame owned directly by Control to check whether it was modified.
		/// Other components are ignored.
		/// </summary>
		public void CheckDBToolsChanges(TWinControl Control)
		{
			int i;
			if (Control != null)
			{
				int count = TComponentHelper.get_ComponentCount(Control);
				for (i = 0; i < count; i++)
				{
					if (TComponentHelper.get_Components(Control, i) is TCustomDACSqlEditorFrame)
					{
						(TComponentHelper.get_Components(Control, i) as TCustomDACSqlEditorFrame).CheckModified();
					}
				}
			}
		}

		/// <summary>
		/// Does nothing when no service exists for these design utilities or when a "_dbt" frame
		/// already exists for the memo. Otherwise the new frame takes over the memo's layout,
		/// read-only state and change and exit handlers.
		/// </summary>
		public void ReplaceMemo(ref TMemo Memo, TDADesignUtilsAlias.k DADesignUtils, Component Component)
		{
			TCustomDACSqlEditorFrame Frame;
			Component Parent;
			TWinControl NewControl;
			TCustomDBToolsService DBToolsService = JallaRel.Dac.Design.Units.DBToolsClient.GetDBToolsService(DADesignUtils);
			if (DBToolsService == null || HasDACSqlEditorFrame(Memo))
			{
				return;
			}
			NewControl = DBToolsService.GetDACSqlEditorFrameClass().__n44d8890f883820620ec58307(TComponentHelper.get_Owner(Memo), Component, DBToolsService) as TCustomDACSqlEditorFrame;
			Frame = NewControl as TCustomDACSqlEditorFrame;
			Frame.Parent = Memo.Parent;
			Frame.Left = Memo.Left;
			Frame.Top = Memo.Top;
			Frame.Width = Memo.Width;
			Frame.Height = Memo.Height;
			Frame.Align = Memo.Align;
			Frame.TabOrder = Memo.TabOrder;
			Frame.Anchors = Memo.Anchors;
			Frame.HelpContext = Memo.HelpContext;
			Frame.ReadOnly = Memo.ReadOnly;
			Frame.set_OnChange(Memo.OnChange);
			Frame.set_OnExit(Memo.OnExit);
			Frame.StatementType = TStatementType.stUnknown;
			Frame.CheckConnectionChange();
			// Clears the memo's exit handler because the frame now carries it. Then it walks up
			// the owner chain to the first form and moves focus to the frame if the memo was that
			// form's active control.
			if (TComponentHelper.get_Owner(Memo) != null)
			{
				Memo.OnExit = null;
				Parent = TComponentHelper.get_Owner(NewControl);
				if (Parent != null)
				{
					do
					{
						if (Parent is TCustomForm)
						{
							if (object.Equals((Parent as TCustomForm).ActiveControl, Memo))
							{
								(Parent as TCustomForm).ActiveControl = NewControl;
								NewControl.SetFocus();
							}
							break;
						}
						Parent = TComponentHelper.get_Owner(Parent);
					}
					while (!(Parent == null));
				}
			}
			string Name_ = Memo.Name;
			Memo.Hide();
			// The "_dbt" suffix is the name HasDACSqlEditorFrame searches for, so these two have
			// to stay in sync.
			NewControl.Name = Name_ + "_dbt";
			FLastMemo = Memo;
			FLastDACSqlEditorFrame = Frame;
			(NewControl as TCustomDACSqlEditorFrame).EndInit();
		}

		/// <summary>
		/// Depends on FDesignNotification, which exists only after CreateDBToolsService has
		/// succeeded once. A file with no known designer is ignored.
		/// </summary>
		public void DesignerClosing([In] string FileName)
		{
			int i;
			IDesigner FormDesigner;
			FormDesigner = FDesignNotification.SqlSourceList.FindDesigner(FileName);
			if (FormDesigner != null)
			{
				string DesignerName = GetDesignerName(FormDesigner);
				int count = FDBToolsServices == null ? 0 : FDBToolsServices.Length;
				for (i = 0; i < count; i++)
				{
					FDBToolsServices[i].DesignerClosing(DesignerName);
				}
			}
		}

		/// <summary>
		/// Builds the name from the designer's IUnknown pointer as eight hex digits plus the
		/// notification's debug string, so the same designer object maps to the same name. Release
		/// balances the reference that GetIUnknownForObject adds.
		/// </summary>
		public string GetDesignerName(IDesigner Designer)
		{
			string result;
			IntPtr I = Marshal.GetIUnknownForObject(Designer);
			result = "Designer_" + SysUtils.IntToHex((int)I, 8) + FDesignNotification.FDebugStr;
			Marshal.Release(I);
			return result;
		}

		/// <summary>
		/// Stores the state that MenuItemsAvailable and the action handlers read, so it must be
		/// called before showing the menu. The designer and component are passed on only when a
		/// service exists.
		/// </summary>
		public void PrepareMenu(IDesigner Designer, Component Component, TDADesignUtilsAlias.k DADesignUtils)
		{
			FCurrentDADesignUtils = DADesignUtils;
			FCurrentDBToolsService = JallaRel.Dac.Design.Units.DBToolsClient.GetDBToolsService(DADesignUtils);
			if (FCurrentDBToolsService != null)
			{
				FCurrentDBToolsService.FCurrentDesigner = Designer;
				FCurrentDBToolsService.FCurrentComponent = Component;
			}
		}

		/// <summary>
		/// Searches among the components owned by the memo's owner. As a side effect it refreshes
		/// the FLastMemo/FLastDACSqlEditorFrame cache that GetDACSqlEditorFrame reuses.
		/// </summary>
		public bool HasDACSqlEditorFrame(TWinControl Memo)
		{
			FLastMemo = Memo;
			FLastDACSqlEditorFrame = TComponentHelper.FindComponent(TComponentHelper.get_Owner(Memo), Memo.Name + "_dbt") as TCustomDACSqlEditorFrame;
			return FLastDACSqlEditorFrame != null;
		}

		/// <summary>
		/// Searches again only when asked about a different memo than last time. Otherwise it
		/// returns the cached frame, which can be null.
		/// </summary>
		public TCustomDACSqlEditorFrame GetDACSqlEditorFrame(TWinControl Memo)
		{
			if (!object.Equals(Memo, FLastMemo))
			{
				HasDACSqlEditorFrame(Memo);
			}
			return FLastDACSqlEditorFrame;
		}

		public void CheckConnectionChanges()
		{
			int i;
			int count = FDACSqlEditorFrames == null ? 0 : FDACSqlEditorFrames.Length;
			for (i = 0; i < count; i++)
			{
				FDACSqlEditorFrames[i].CheckConnectionChange();
			}
		}

		/// <summary>
		/// Appends to the registered frames by growing the array by one, so that
		/// CheckConnectionChanges can reach each frame.
		/// </summary>
		public void AddFrame(TCustomDACSqlEditorFrame Value)
		{
			int count = FDACSqlEditorFrames == null ? 0 : FDACSqlEditorFrames.Length;
			Array.Resize(ref FDACSqlEditorFrames, count + 1);
			FDACSqlEditorFrames[count] = Value;
		}

		/// <summary>
		/// Removes only the first match by shifting later entries left and shrinking the array by
		/// one. For example, removing B from [A,B,C] copies C into index 1 and resizes to length 2,
		/// giving [A,C]. An absent value or an empty list leaves the array unchanged.
		/// </summary>
		public void RemoveFrame(TCustomDACSqlEditorFrame Value)
		{
			int i;
			int j;
			int l;
			l = (FDACSqlEditorFrames == null ? 0 : FDACSqlEditorFrames.Length) - 1;
			for (j = 0; j <= l; j++)
			{
				if (object.Equals(FDACSqlEditorFrames[j], Value))
				{
					for (i = j; i <= l - 1; i++)
					{
						FDACSqlEditorFrames[i] = FDACSqlEditorFrames[i + 1];
					}
					Array.Resize(ref FDACSqlEditorFrames, l);
					break;
				}
			}
		}

		[Browsable(false)]
		public TDBToolsDesignNotification DesignNotification
		{
			get { return FDesignNotification; }
		}

		[Browsable(false)]
		public IOTAService IDEServices
		{
			get { return FIDEServices; }
		}

		[Browsable(false)]
		public IOTAModuleServices ModuleServices
		{
			get { return FModuleServices; }
		}

		[IndexerName("MenuActions")]
		[Browsable(false)]
		public TAction this[TDBToolsVerb Index]
		{
			get
			{
				return GetMenuActions(Index);
			}
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public __na21253d601aa31a4612b438b ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		[TMethod(4)]
		public static string ClassName(TDBTools.i Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4)]
		public static bool ClassNameIs(TDBTools.i Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4)]
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public static __na21253d601aa31a4612b438b ClassParent(TDBTools.i Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4)]
		public static Type ClassInfo(TDBTools.i Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4)]
		public static bool InheritsFrom(TDBTools.i Self, __na21253d601aa31a4612b438b AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4)]
		public static MemberInfo MethodAddress(TDBTools.i Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4)]
		public static string MethodName(TDBTools.i Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Makes sure the client unit's class constructor has run before this type is used.
		/// </summary>
		static TDBTools()
		{
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DBToolsClient).TypeHandle);
		}

		/// <summary>
		/// Returns the first exported type whose full name matches exactly, using an ordinal
		/// comparison, from assemblies whose full name contains the filter, compared in lowercase.
		/// </summary>
		private static bool FindType([In] string TypeFullName, [In] string AssemblyNameFilter, out System.Type AType)
		{
			bool result = false;
			AType = null;
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			int assemblyCount = assemblies == null ? 0 : assemblies.Length;
			for (int k = 0; k < assemblyCount; k++)
			{
				if (assemblies[k].FullName.ToLower().IndexOf(AssemblyNameFilter.ToLower()) >= 0)
				{
					Type[] types = assemblies[k].GetExportedTypes();
					int typeCount = types == null ? 0 : types.Length;
					for (int i = 0; i < typeCount; i++)
					{
						if (string.CompareOrdinal(types[i].FullName, TypeFullName) == 0)
						{
							AType = types[i];
							return true;
						}
					}
				}
			}
			return result;
		}

		private static long GetVersionFromFile(string Filename)
		{
			FileVersionInfo VersionInfo;
			long result = 0;
			if (SysUtils.FileExists(Filename))
			{
				VersionInfo = FileVersionInfo.GetVersionInfo(Filename);
				result = VersionInfo.FileMajorPart * 281474976710656L + VersionInfo.FileMinorPart * 4294967296L + ((long)VersionInfo.FileBuildPart << 16) + VersionInfo.FilePrivatePart;
			}
			return result;
		}
	}
}
