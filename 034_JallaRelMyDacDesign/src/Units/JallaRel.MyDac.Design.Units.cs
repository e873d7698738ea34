/*
 * Sets up the MyDAC design-time units through static constructors that each call their class's
 * DoInitialization. MyDesignUtils and MyMenu also pass their Finalization method to a runtime
 * routine before initializing. MyDesignUtils builds two class IDs and passes them to
 * DBTools.CheckDevTools, which writes back a version number, and its Finalization frees the shared
 * MySqlService object. MyMenu creates one TMyMenu in a static field that its Finalization frees.
 * MyAbout shows a modal about form on request, and the remaining classes only run an empty
 * initializer.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.MyDac;

namespace JallaRel.MyDac.Design.Units
{
	public sealed partial class MyDesignUtils
	{
		public const string MydacVersion = "5.20.0.12";

		/// <summary>
		/// Class IDs passed to CheckDevTools. They are filled in by the static constructor before
		/// DoInitialization reads them.
		/// </summary>
		internal static readonly Guid[] MySqlServiceCLSIDs;
		
		/// <summary>
		/// Each TResourceKeyString constant below holds a key made of the namespace-qualified class
		/// name, a colon and an identifier, not the displayed text itself.
		/// </summary>
		[TResourceKeyString]
		public const string sMydacVersion = "JallaRel.MyDac.Design.MyDesignUtils:sMydacVersion";
		[TResourceKeyString]
		public const string sMyBuilderDownloadCaption = "JallaRel.MyDac.Design.MyDesignUtils:sMyBuilderDownloadCaption";
		[TResourceKeyString]
		public const string sMyBuilderName = "JallaRel.MyDac.Design.MyDesignUtils:sMyBuilderName";
		[TResourceKeyString]
		public const string sAskIncompatible = "JallaRel.MyDac.Design.MyDesignUtils:sAskIncompatible";
		[TResourceKeyString]
		public const string sAskNoAddin = "JallaRel.MyDac.Design.MyDesignUtils:sAskNoAddin";
		[TResourceKeyString]
		public const string sDevToolsDownloadCaption = "JallaRel.MyDac.Design.MyDesignUtils:sDevToolsDownloadCaption";
		[TResourceKeyString]
		public const string sDevToolsName = "JallaRel.MyDac.Design.MyDesignUtils:sDevToolsName";
		[TResourceKeyString]
		public const string sDevAskIncompatible = "JallaRel.MyDac.Design.MyDesignUtils:sDevAskIncompatible";
		[TResourceKeyString]
		public const string sDevAskNoAddin = "JallaRel.MyDac.Design.MyDesignUtils:sDevAskNoAddin";
		[TResourceKeyString]
		public const string sProductAskIncompatible = "JallaRel.MyDac.Design.MyDesignUtils:sProductAskIncompatible";

	internal static Object MySqlService;
	internal static bool MySqlServiceFault;
	internal static JallaRel.Dac.Design.TNeedToCheckDbTools MySqlServiceNeedToCheck;
	/// <summary>
	/// Receives the version that CheckDevTools reports through its out parameter during
	/// DoInitialization.
	/// </summary>
	internal static long MySqlServiceVersion;
		static MyDesignUtils()
		{
			// This must run before DoInitialization, because CheckDevTools reads this array and it
			// would still be null if the call came first.
			MySqlServiceCLSIDs = new Guid[]{new System.Guid("{DD06A3A9-B493-4a68-AB0E-038B90BBD110}"), new System.Guid("{DD06A3A9-B493-4a68-AB0E-038B90BBD111}")};
			Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(new _FinalizeHandler(Finalization));
			DoInitialization();
		}
		public static void Finalization()
		{
			// FreeAndNil takes the field by ref, so the field is cleared as well as freed.
			Borland.Vcl.Units.SysUtils.FreeAndNil(ref MySqlService);
		}
		public static void DoInitialization()
		{
			// Passes the class IDs, a fixed path string, and the design-utils class reference cast
			// to the type CheckDevTools expects. The result lands in MySqlServiceVersion.
			JallaRel.Dac.Design.Units.DBToolsClient.DBTools.CheckDevTools(MySqlServiceCLSIDs, "Bds5\\{59F90733-4D68-4fdf-82A7-F0FCBF5460AA}", (JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f)TMyDesignUtilsAlias.Instance.ClassRef, out MySqlServiceVersion);
		}
	}

	public sealed class MyAbout
	{
	
		static MyAbout()
		{
			DoInitialization();
		}
		/// <summary>
		/// Creates the form with the application as owner, shows it modally, and frees it in the
		/// finally block so it is released even when ShowModal throws.
		/// </summary>
		public static void ShowAbout()
		{
			TMydacAboutForm AboutForm = new TMydacAboutForm(Borland.Vcl.Units.Forms.Application);
			try
			{
				AboutForm.ShowModal();
			}
			finally
			{
				AboutForm.Free();
			}
		}
		/// <summary>
		/// Empty, but the static constructor still calls it, the same as in the classes that have
		/// work to do.
		/// </summary>
		public static void DoInitialization()
		{
		}
	}

	public sealed class MyMenu
	{
		/// <summary>
		/// The only menu instance. DoInitialization creates it and Finalization frees it.
		/// </summary>
		public static TMyMenu Menu;

		// MyDAC menu

		[TResourceKeyString]
		public const string sCRMenuName = "JallaRel.MyDac.Design.MyMenu:sCRMenuName";
		[TResourceKeyString]
		public const string sMyDACMenu = "JallaRel.MyDac.Design.MyMenu:sMyDACMenu";
		[TResourceKeyString]
		public const string sHelpItemCaption = "JallaRel.MyDac.Design.MyMenu:sHelpItemCaption";
		[TResourceKeyString]
		public const string sHelpItemName = "JallaRel.MyDac.Design.MyMenu:sHelpItemName";
		[TResourceKeyString]
		public const string sHomePageCaption = "JallaRel.MyDac.Design.MyMenu:sHomePageCaption";
		[TResourceKeyString]
		public const string sHomePageName = "JallaRel.MyDac.Design.MyMenu:sHomePageName";
		[TResourceKeyString]
		public const string sFAQCaption = "JallaRel.MyDac.Design.MyMenu:sFAQCaption";
		[TResourceKeyString]
		public const string sFAQName = "JallaRel.MyDac.Design.MyMenu:sFAQName";
		[TResourceKeyString]
		public const string sMydacPageCaption = "JallaRel.MyDac.Design.MyMenu:sMydacPageCaption";
		[TResourceKeyString]
		public const string sMydacPageName = "JallaRel.MyDac.Design.MyMenu:sMydacPageName";
		[TResourceKeyString]
		public const string sAboutItemCaption = "JallaRel.MyDac.Design.MyMenu:sAboutItemCaption";
		[TResourceKeyString]
		public const string sAboutItemName = "JallaRel.MyDac.Design.MyMenu:sAboutItemName";
		[TResourceKeyString]
		public const string sDBMonitorItemCaption = "JallaRel.MyDac.Design.MyMenu:sDBMonitorItemCaption";
		[TResourceKeyString]
		public const string sDBMonitorItemName = "JallaRel.MyDac.Design.MyMenu:sDBMonitorItemName";
		[TResourceKeyString]
		public const string sDBMonitorPageCaption = "JallaRel.MyDac.Design.MyMenu:sDBMonitorPageCaption";
		[TResourceKeyString]
		public const string sDBMonitorPageName = "JallaRel.MyDac.Design.MyMenu:sDBMonitorPageName";
		[TResourceKeyString]
		public const string sMyBuilderItemCaption = "JallaRel.MyDac.Design.MyMenu:sMyBuilderItemCaption";
		[TResourceKeyString]
		public const string sMyBuilderItemName = "JallaRel.MyDac.Design.MyMenu:sMyBuilderItemName";
		[TResourceKeyString]
		public const string sDeveloperToolsPageCaption = "JallaRel.MyDac.Design.MyMenu:sDeveloperToolsPageCaption";
		[TResourceKeyString]
		public const string sDeveloperToolsPageName = "JallaRel.MyDac.Design.MyMenu:sDeveloperToolsPageName";
		static MyMenu()
		{
			Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(new _FinalizeHandler(Finalization));
			DoInitialization();
		}
		
		public static void Finalization()
		{
			Menu.Free();
		}
		public static void DoInitialization()
		{
				Menu = new TMyMenu();
		}
	}

	/// <summary>
	/// Like MyConnectionEditor, MySPCallFrame and MyParamsFrame below, this class holds no state
	/// and only runs an empty DoInitialization from its static constructor.
	/// </summary>
	public sealed class MyEmbConParamsEditor
	{
	
		static MyEmbConParamsEditor()
		{
			DoInitialization();
		}
		public static void DoInitialization()
		{
		}
	}

	public sealed class MyConnectionEditor
	{
	
		static MyConnectionEditor()
		{
			DoInitialization();
		}
		public static void DoInitialization()
		{
		}
	}

	public sealed class MySPCallFrame
	{
		static MySPCallFrame()
		{
			DoInitialization();
		}
	
		public static void DoInitialization()
		{
		}
	}

	public sealed class MyParamsFrame
	{
		static MyParamsFrame()
		{
			DoInitialization();
		}
	
		public static void DoInitialization()
		{
		}
	}

}
