/*
 * Builds the MyDac entries of the IDE's design-time menu and supplies the designer parts they work
 * with: an about form, a design notification that remembers newly inserted MyDac components, a
 * connection list, an add-in download check, a stored procedure call frame and a parameter editor
 * frame. TMyMenu's constructor creates one TMyBuilder that lives as long as the menu. After the
 * base class builds its submenu, AddItems checks that builder and DBMonitorClient to decide which
 * optional entries to add. Click handlers open web pages, start the monitor or show the about box.
 * The about form re-reads the helper versions each time it is shown.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi.Units;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.MyDac;
using JallaRel.MyDac.Units;
using JallaRel.MyDac.Design.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi;
using Borland.Vcl.Design;

namespace JallaRel.MyDac.Design
{
	[Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyMenu")]
	public partial class TMyMenu: TDAProductMenu
	{
		/// <summary>
		/// Created in the constructor and freed in Destroy. AddItems reads its Available flag to
		/// decide whether the builder entry and its separator are added, and that entry's click
		/// calls Show on it.
		/// </summary>
		internal TMyBuilder FMyBuilder;
		internal void HomePageItemClick(object Sender, EventArgs E)
		{
			HelpUtils.OpenUrl("http://www.vendor.example");
		}

		internal void MydacPageItemClick(object Sender, EventArgs E)
		{
			HelpUtils.OpenUrl("http://www.vendor.example/mydac");
		}

		internal void AboutItemClick(object Sender, EventArgs E)
		{
			MyAbout.ShowAbout();
		}

		internal void DBMonitorItemClick(object Sender, EventArgs E)
		{
			// Runs the path returned by WhereMonitor with the shell's open verb, no owner window
			// and empty parameter and directory strings, shown normally.
			ShellAPI.ShellExecute(IntPtr.Zero, "open", DBMonitorClient.WhereMonitor(), "", "", Windows.SW_SHOW);
		}

		internal void DBMonitorPageItemClick(object Sender, EventArgs E)
		{
			HelpUtils.OpenUrl("http://www.vendor.example/dbmonitor/dbmon.exe");
		}

		internal void MyBuilderItemClick(object Sender, EventArgs E)
		{
			FMyBuilder.Show();
		}

		internal void DeveloperToolsPageItemClick(object Sender, EventArgs E)
		{
			// The download parameters are set before DownloadTools runs, so that call sees them.
			// Both calls pass false.
			TMyDesignUtilsAlias.f.bo.SetDBToolsDownloadParams(false, false);
			Download.DownloadTools(false);
		}

		[TMethod(4u)]
		public static void DownloadMyBuilder(TMyMenu.b Self)
		{
			HelpUtils.OpenUrl("http://www.vendor.example/mybuilder/mybuilderadd.exe");
		}

		// ------ TMyMenu ------
		public TMyMenu() :
				base(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sCRMenuName"),
				     Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sAboutItemCaption"),
				     Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sAboutItemName"),
				     Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sMyDACMenu"),
				     "")
		{

			// Wires the about entry, which AddAbout appends at the end of AddItems, to the handler
			// that shows the about box.
			FAboutClickEvent = AboutItemClick;

			// No owner is passed here, so Destroy frees the builder itself.
			FMyBuilder = new TMyBuilder(null);
		}

		public void Destroy()
		{
			// Disposed_ keeps a second call from freeing the builder and the base object again.
			if (!Disposed_)
			{
				// The builder is released before the base object is freed.
				FMyBuilder.Free();

				base.Free();
				Disposed_ = true;
			}
		}

		public override bool AddItems(IntPtr Instance)
		{
			TDAMenu sm;
			// Entries are only added if the base class reports that it built the menu, and the
			// same flag goes back to the caller.
			bool Result = base.AddItems(Instance);
			if (Result)
			{
				// Entries appear in the order they are added: the optional builder entry and its
				// separator, the optional monitor entry, the wizards, help and FAQ, four web page
				// links, and last the base class's about entry.
				sm = base.SubMenu;
				if (FMyBuilder.Available)
				{
					sm.Add(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sMyBuilderItemCaption"),
					       Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sMyBuilderItemName"),
					       MyBuilderItemClick, -1);
					// This separator exists only when the builder entry does, so without the
					// builder the monitor entry follows the base items directly.
					sm.AddSeparator();
				}
				// The entry that starts the monitor is offered only when a monitor is found. The
				// monitor download link further down is added either way.
				if (DBMonitorClient.HasMonitor())
				{
					sm.Add(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sDBMonitorItemCaption"),
					       Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sDBMonitorItemName"),
					       DBMonitorItemClick, -1);
				}
				sm.AddWizards();
				sm.AddSeparator();
				// Help and FAQ are both keyed by the topic name "Mydac".
				sm.AddHelp(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sHelpItemCaption"),
				           Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sHelpItemName"), "Mydac");
				sm.AddFAQ(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sFAQCaption"),
				          Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sFAQName"), "Mydac");
				sm.AddSeparator();
				sm.Add(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sHomePageCaption"),
				       Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sHomePageName"),
				       HomePageItemClick, -1);
				sm.Add(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sMydacPageCaption"),
				       Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sMydacPageName"),
				       MydacPageItemClick, -1);
				sm.Add(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sDBMonitorPageCaption"),
				       Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sDBMonitorPageName"),
				       DBMonitorPageItemClick, -1);
				sm.Add(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sDeveloperToolsPageCaption"),
				       Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyMenu), "JallaRel.MyDac.Design.MyMenu:sDeveloperToolsPageName"),
				       DeveloperToolsPageItemClick, -1);
				sm.AddSeparator();
				// Appends the about entry last; its click goes to FAboutClickEvent, which the
				// constructor set.
				base.AddAbout();
			}
			return Result;
		}
	} // TMyMenu

	// ****************************************

	[Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyAbout")]
	public class TMydacAboutForm: TForm
	{
		/// <summary>
		/// Controls of the about box. FormShow fills the version labels, and the web, mail and
		/// forum labels act as links that change color on hover.
		/// </summary>
		public TButton OKBtn;
		public TImage Image1;
		public TLabel Label1;
		public TLabel Label2;
		public TLabel lbVersion;
		public TLabel Label3;
		public TLabel Label5;
		public TLabel Label6;
		public TLabel lbMail;
		public TLabel lbWeb;
		public TLabel Label4;
		public TBevel Bevel1;
		public TLabel Label8;
		public TLabel lblDBMonitorVer;
		public TLabel Label7;
		public TLabel lbMyBuilderVer;
		public TLabel lbForum;
		public TLabel Label10;
		public TLabel lbIDE;
		public TLabel lbEdition;
		public TBevel Bevel2;
		public TLabel lblDeveloperTools;
		public TLabel lblDeveloperToolsVer;
		/// <summary>
		/// Runs on every display, so the builder, monitor and developer tools versions are read
		/// again each time rather than cached.
		/// </summary>
		public void FormShow(object Sender)
		{
			string IDE;
			string Version;
			TMyBuilder MyBuilder;

			IDE = "Delphi 2007";

			Version = "5.20.0.12 " + "";
			lbVersion.Caption = Version;

			lbIDE.Caption = " for " + IDE;
			// Moves the IDE label to the right edge of the version label, so it follows the
			// version text whatever that text's width.
			lbIDE.Left = lbVersion.Left + lbVersion.Width;

			lbEdition.Caption = "Trial Edition";

			// A short-lived builder is created only to read its availability and version. The
			// finally block frees it even if reading them throws.
			MyBuilder = new TMyBuilder(null);
			try
			{
				if (!MyBuilder.Available)
				{
					lbMyBuilderVer.Caption = "not available";
				}
				else
				{
					lbMyBuilderVer.Caption = MyBuilder.Version;
				}
			}
			finally
			{
				MyBuilder.Free();
			}

			lblDBMonitorVer.Caption = DBMonitorClient.GetDBMonitorVersion();
			// A service version of 0 is treated as tools not installed. Any other value is
			// formatted by the base utilities.
			if (TMyDesignUtilsAlias.f.bo.GetDBToolsServiceVersion() != 0)
			{
				lblDeveloperToolsVer.Caption = TDADesignUtilsAlias.GetDBToolsServiceVersionStr(TMyDesignUtilsAlias.f.bo);
			}
			else
			{
				lblDeveloperToolsVer.Caption = "not available";
			}
		}

		public void lbWebClick(object Sender)
		{
			HelpUtils.OpenUrl("http://www.vendor.example/mydac");
			// After the link opens, the label returns from the hover color to plain blue.
			lbWeb.Font.Color = TColor.clBlue;
		}

		public void lbMailClick(object Sender)
		{
			HelpUtils.MailTo("mydac@vendor.example");
			lbMail.Font.Color = TColor.clBlue;
		}

		public void lbWebMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			// Hover color for the link. FormMouseMove sets all three link labels back to blue once
			// the pointer moves over the form itself.
			lbWeb.Font.Color = (TColor)0x004080FF;
		}

		public void lbMailMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			lbMail.Font.Color = (TColor)0x004080FF;
		}

		public void FormMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			lbWeb.Font.Color  = TColor.clBlue;
			lbMail.Font.Color = TColor.clBlue;
			lbForum.Font.Color = TColor.clBlue;
		}

		public void lbForumClick(object Sender)
		{
			HelpUtils.OpenUrl("http://vendor.example/forums/viewforum.php?f=7");
			lbForum.Font.Color = TColor.clBlue;
		}

		public void lbForumMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			lbForum.Font.Color = (TColor)0x004080FF;
		}

		public TMydacAboutForm(System.ComponentModel.Component AOwner):
			base(AOwner)
		{
		}

		[TIdentifier("CreateNew")]
		public TMydacAboutForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In] [DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateMode):
				base(AOwner, Dummy, CreateMode)
		{
		}
	} // TMydacAboutForm


	// ****************************************


    [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public class TMyDesignNotification: TDADesignNotification
	{
		/// <summary>
		/// Gives the shared designer logic a connection list whose GetConnectionType supplies the
		/// MyDac connection class.
		/// </summary>
		public override TDAConnectionList CreateConnectionList()
		{
			return new TMyConnectionList();
		}

		/// <summary>
		/// The property name this notification reports to its base class for the connection link.
		/// </summary>
		public override string GetConnectionPropertyName()
		{
			return "Connection";
		}

		// ------ TIDesignNotification ------

		public override void SelectionChanged([In] Borland.Vcl.Design.IDesigner ADesigner,
				[In] Borland.Vcl.Design.IDesignerSelections ASelection)
		{
		}

		/// <summary>
		/// Only a non-null item of one of the seven listed MyDac component types is stored in
		/// FItem. Any other inserted item leaves FItem as it was.
		/// </summary>
		public override void ItemInserted([In] Borland.Vcl.Design.IDesigner ADesigner, System.MarshalByRefObject AItem)
		{
			if (AItem != null)
			{
				if (AItem is TCustomMyDataSet || AItem is TMyCommand ||
					AItem is TMyScript || AItem is TMyLoader ||
					AItem is TMyDump || AItem is TMyBackup ||
					AItem is TMyDataSource)
				{
				  FItem = AItem;
				}
			}
		}

	} // TMyDesignNotification

	[Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public class TMyConnectionList: TDAConnectionList
	{

		[return: Borland.Delphi.TAliasType(typeof(TCustomDAConnection.__nca2a4b6048112cb43c0bcb91))]
		protected internal override TCustomDAConnection.TCustomDAConnectionClass GetConnectionType()
		{
			return TCustomMyConnection.cf.lh;
		}

	} // TMyConnectionList


	// ****************************************


	[Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesignUtils")]
	public partial class TMyDesignUtilsAlias: TDADesignUtilsAlias
	{
		[TMethod(4u)]
		public static void CheckForMyBuilder(TMyDesignUtilsAlias.f Self, bool VerbCheck)
		{
			// MyBuilderAvailable is called before NeedToCheckMyBuilder is read. NoCheck skips the
			// whole download check.
			MyBuilderClient.MyBuilderAvailable();
			if (MyBuilderClient.NeedToCheckMyBuilder !=
					TNeedToCheckMyBuilder.NoCheck)
			{
				string AskIncompatibleMessage;
				string AskAddInNotFoundMessage;
				string Atom;
				// With VerbCheck the two prompt texts and the atom are passed as empty strings.
				// Otherwise the localized prompts and a fixed atom name are passed.
				if (VerbCheck)
				{
					AskIncompatibleMessage = "";
					AskAddInNotFoundMessage = "";
					Atom = "";
				}
				else
				{
					AskIncompatibleMessage = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sAskIncompatible");
					AskAddInNotFoundMessage = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sAskNoAddin");
					Atom = "CheckForMyBuilder atom";
				}

				// The captions, registry key, value name, download location and installer name are
				// set together before CheckForTools, which follows at once.
				Download.SetToolsCheckingParams(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sMyBuilderDownloadCaption"),
					  Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sMyBuilderName"),
					  Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sMydacVersion"),
					  AskIncompatibleMessage,
					  AskAddInNotFoundMessage,
					  "Software\\JallaRel\\mydac",
					  "Mydac",
					  "UsingMyBuilderAddin",
					  "www.vendor.example/mybuilder",
					  "mybuilderadd.exe",
					  Atom,
					  "");
				// The check is forced only in the CheckForce state. Any other state that got past
				// NoCheck passes false.
				Download.CheckForTools(MyBuilderClient.NeedToCheckMyBuilder ==
						TNeedToCheckMyBuilder.CheckForce);
			}
		}

	} // TMyDesignUtilsAlias

	// ****************************************


	[Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MySPCallFrame")]
	public partial class TMySPCallFrame: TDASPCallFrame
	{
		// 004's stored procedure call frame declares no call generator to override (the frame is the DAC's own there).
		protected internal virtual string CreateProcCall(string SPName,
				TDAParams SPParams)
		{
			// Delegates to MyAccess.CreateProcCall with the frame's current connection cast to the
			// MyDac connection type. A connection of another type makes the cast throw. The
			// parameters come before the name, and the last argument is false.
			return JallaRel.MyDac.Units.MyAccess.CreateProcCall((TCustomMyConnection)UsedConnection(),
					SPParams, SPName, false);
		}

		public TMySPCallFrame(System.ComponentModel.Component AOwner): base (AOwner)
		{
		}

	} // TMySPCallFrame

	// ****************************************

	[Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyParamsFrame")]
	public partial class TMyParamsFrame: TDAParamsFrame
	{
		public TMyParamsFrame(System.ComponentModel.Component AOwner):
				base(AOwner)
		{
			// Registers each data type the editor offers, with its name, field type, three flags
			// and default value text. Numeric types default to "0", and the others use an empty
			// string.
			AddDataType("Unknown", TFieldType.ftUnknown, true, false, false, "");
			AddDataType("String", TFieldType.ftString, false, true, true, "");
			AddDataType("WideString", TFieldType.ftWideString, false, true, true, "");
			AddDataType("Smallint", TFieldType.ftSmallint, true, true, false, "0");
			AddDataType("Integer", TFieldType.ftInteger, true, true, false, "0");
			AddDataType("Word", TFieldType.ftWord, true, true, false, "0");
			AddDataType("LargeInt", TFieldType.ftLargeint, true, true, false, "0");
			AddDataType("Float", TFieldType.ftFloat, true, true, false, "0");
			AddDataType("BCD", TFieldType.ftBCD, true, true, false, "0");
			AddDataType("DateTime", TFieldType.ftDateTime, true, true, false, "");
			AddDataType("Date", TFieldType.ftDate, true, true, false, "");
			AddDataType("Time", TFieldType.ftTime, true, true, false, "");
			AddDataType("FixedChar", TFieldType.ftFixedChar, false, true, true, "");
			AddDataType("Memo", TFieldType.ftMemo, false, true, false, "");
			AddDataType("WideMemo", TFieldType.ftWideMemo, false, true, false, "");
			AddDataType("Blob", TFieldType.ftBlob, false, false, false, "");
			AddDataType("Boolean", TFieldType.ftBoolean, true, true, false, "");
			AddDataType("Bytes", TFieldType.ftBytes, false, false, true, "");
			AddDataType("VarBytes", TFieldType.ftVarBytes, false, false, true, "");
			// The four parameter directions the editor offers, registered after the data types.
			AddParamType("IN", TParamType.ptInput);
			AddParamType("OUT", TParamType.ptOutput);
			AddParamType("IN/OUT", TParamType.ptInputOutput);
			AddParamType("RESULT", TParamType.ptResult);

		}

	} // TMyParamsFrame

} // JallaRel.MyDac.Design
