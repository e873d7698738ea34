using System.Resources;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using JallaRel.DbTools.Utils;
using JallaRel.Vs;

namespace JallaRel.DbTools
{
	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	[GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), 
	 DebuggerNonUserCode()]
	class ServicesRes
	{
		static private ResourceManager resourceMan;
		
		static private CultureInfo resourceCulture;
		
        static ServicesRes()
        {
            resourceCulture = ServiceManager.CultureInfo;
        }

		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager temp = new ResourceManager(typeof(ServicesRes));
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
		
		internal static string BreakpointsControl_colLanguageCaption
		{
			get
			{
				return ResourceManager.GetString("BreakpointsControl_colLanguageCaption", resourceCulture);
			}
		}
		
		internal static string BreakpointsControl_colLocationCaption
		{
			get
			{
				return ResourceManager.GetString("BreakpointsControl_colLocationCaption", resourceCulture);
			}
		}
		
		internal static string BreakpointsControl_miDeleteAllBreakpointsHint
		{
			get
			{
				return ResourceManager.GetString("BreakpointsControl_miDeleteAllBreakpointsHint", resourceCulture);
			}
		}
		
		internal static string BreakpointsControl_miDeleteBreakpointCaption
		{
			get
			{
				return ResourceManager.GetString("BreakpointsControl_miDeleteBreakpointCaption", resourceCulture);
			}
		}
		
		internal static string BreakpointsControl_miDeleteBreakpointHint
		{
			get
			{
				return ResourceManager.GetString("BreakpointsControl_miDeleteBreakpointHint", resourceCulture);
			}
		}
		
		internal static string BreakpointsControl_miGotoSourceCaption
		{
			get
			{
				return ResourceManager.GetString("BreakpointsControl_miGotoSourceCaption", resourceCulture);
			}
		}
		
		internal static string BreakpointsControl_miGotoSourceHint
		{
			get
			{
				return ResourceManager.GetString("BreakpointsControl_miGotoSourceHint", resourceCulture);
			}
		}
		
		internal static string CallStackControl_colLanguageCaption
		{
			get
			{
				return ResourceManager.GetString("CallStackControl_colLanguageCaption", resourceCulture);
			}
		}
		
		internal static string CallStackControl_colNameCaption
		{
			get
			{
				return ResourceManager.GetString("CallStackControl_colNameCaption", resourceCulture);
			}
		}
		
		internal static string CallStackControl_miCopyCaption
		{
			get
			{
				return ResourceManager.GetString("CallStackControl_miCopyCaption", resourceCulture);
			}
		}
		
		internal static string CallStackControl_miGotoSourceCaption
		{
			get
			{
				return ResourceManager.GetString("CallStackControl_miGotoSourceCaption", resourceCulture);
			}
		}
		
		internal static string CodeChangesForm_btCancelText
		{
			get
			{
				return ResourceManager.GetString("CodeChangesForm_btCancelText", resourceCulture);
			}
		}
		
		internal static string CodeChangesForm_btContinueText
		{
			get
			{
				return ResourceManager.GetString("CodeChangesForm_btContinueText", resourceCulture);
			}
		}
		
		internal static string CodeChangesForm_btHelpText
		{
			get
			{
				return ResourceManager.GetString("CodeChangesForm_btHelpText", resourceCulture);
			}
		}
		
		internal static string CodeChangesForm_btRestartText
		{
			get
			{
				return ResourceManager.GetString("CodeChangesForm_btRestartText", resourceCulture);
			}
		}
		
		internal static string CodeChangesForm_cbAlwaysContinueText
		{
			get
			{
				return ResourceManager.GetString("CodeChangesForm_cbAlwaysContinueText", resourceCulture);
			}
		}
		
		internal static string CodeChangesForm_cbAlwaysRestartText
		{
			get
			{
				return ResourceManager.GetString("CodeChangesForm_cbAlwaysRestartText", resourceCulture);
			}
		}
		
		internal static string CodeChangesForm_lbInfoText
		{
			get
			{
				return ResourceManager.GetString("CodeChangesForm_lbInfoText", resourceCulture);
			}
		}
		
		internal static string CodeChangesForm_Text
		{
			get
			{
				return ResourceManager.GetString("CodeChangesForm_Text", resourceCulture);
			}
		}
		
		internal static string DataViewControl_miCardViewDescription
		{
			get
			{
				return ResourceManager.GetString("DataViewControl_miCardViewDescription", resourceCulture);
			}
		}
		
		internal static string DataViewControl_miPrintDescription
		{
			get
			{
				return ResourceManager.GetString("DataViewControl_miPrintDescription", resourceCulture);
			}
		}
		
		internal static string DataViewControl_toolControlText
		{
			get
			{
				return ResourceManager.GetString("DataViewControl_toolControlText", resourceCulture);
			}
		}
		
		internal static string ErrorListControl_colCategoryColumnName
		{
			get
			{
				return ResourceManager.GetString("ErrorListControl_colCategoryColumnName", resourceCulture);
			}
		}
		
		internal static string ErrorListControl_colColumnColumnName
		{
			get
			{
				return ResourceManager.GetString("ErrorListControl_colColumnColumnName", resourceCulture);
			}
		}
		
		internal static string ErrorListControl_colDescriptionColumnName
		{
			get
			{
				return ResourceManager.GetString("ErrorListControl_colDescriptionColumnName", resourceCulture);
			}
		}
		
		internal static string ErrorListControl_colLineColumnName
		{
			get
			{
				return ResourceManager.GetString("ErrorListControl_colLineColumnName", resourceCulture);
			}
		}
		
		internal static string ErrorListControl_colLocationColumnName
		{
			get
			{
				return ResourceManager.GetString("ErrorListControl_colLocationColumnName", resourceCulture);
			}
		}
		
		internal static string ErrorListControl_miClearCaption
		{
			get
			{
				return ResourceManager.GetString("ErrorListControl_miClearCaption", resourceCulture);
			}
		}
		
		internal static string ErrorListControl_miCopyCaption
		{
			get
			{
				return ResourceManager.GetString("ErrorListControl_miCopyCaption", resourceCulture);
			}
		}
		
		internal static string ErrorListControl_miGotoErrorCaption
		{
			get
			{
				return ResourceManager.GetString("ErrorListControl_miGotoErrorCaption", resourceCulture);
			}
		}
		
		internal static string ErrorListControl_miWordWrapCaption
		{
			get
			{
				return ResourceManager.GetString("ErrorListControl_miWordWrapCaption", resourceCulture);
			}
		}
		
		internal static string ExplorerControl_btAddConnectionHint
		{
			get
			{
				return ResourceManager.GetString("ExplorerControl_btAddConnectionHint", resourceCulture);
			}
		}
		
		internal static string ExplorerControl_btBackCaption
		{
			get
			{
				return ResourceManager.GetString("ExplorerControl_btBackCaption", resourceCulture);
			}
		}
		
		internal static string ExplorerControl_btBackHint
		{
			get
			{
				return ResourceManager.GetString("ExplorerControl_btBackHint", resourceCulture);
			}
		}
		
		internal static string ExplorerControl_btCancelCaption
		{
			get
			{
				return ResourceManager.GetString("ExplorerControl_btCancelCaption", resourceCulture);
			}
		}
		
		internal static string ExplorerControl_btCancelHint
		{
			get
			{
				return ResourceManager.GetString("ExplorerControl_btCancelHint", resourceCulture);
			}
		}
		
		internal static string ExplorerControl_btFilterCaption
		{
			get
			{
				return ResourceManager.GetString("ExplorerControl_btFilterCaption", resourceCulture);
			}
		}
		
		internal static string ExplorerControl_btFilterHint
		{
			get
			{
				return ResourceManager.GetString("ExplorerControl_btFilterHint", resourceCulture);
			}
		}
		
		internal static string ExplorerControl_btForwardCaption
		{
			get
			{
				return ResourceManager.GetString("ExplorerControl_btForwardCaption", resourceCulture);
			}
		}
		
		internal static string ExplorerControl_btForwardHint
		{
			get
			{
				return ResourceManager.GetString("ExplorerControl_btForwardHint", resourceCulture);
			}
		}
		
		internal static string ExplorerControl_btRefreshCaption
		{
			get
			{
				return ResourceManager.GetString("ExplorerControl_btRefreshCaption", resourceCulture);
			}
		}
		
		internal static string ExplorerControl_btRefreshHint
		{
			get
			{
				return ResourceManager.GetString("ExplorerControl_btRefreshHint", resourceCulture);
			}
		}
		
		internal static string ExplorerControl_toolBarText
		{
			get
			{
				return ResourceManager.GetString("ExplorerControl_toolBarText", resourceCulture);
			}
		}
		
		internal static string LobEditorForm_btAcceptText
		{
			get
			{
				return ResourceManager.GetString("LobEditorForm_btAcceptText", resourceCulture);
			}
		}
		
		internal static string LobEditorForm_btCancelText
		{
			get
			{
				return ResourceManager.GetString("LobEditorForm_btCancelText", resourceCulture);
			}
		}
		
		internal static string LobEditorForm_btHelpText
		{
			get
			{
				return ResourceManager.GetString("LobEditorForm_btHelpText", resourceCulture);
			}
		}
		
		internal static string LobEditorForm_Text
		{
			get
			{
				return ResourceManager.GetString("LobEditorForm_Text", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btClearCaption
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btClearCaption", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btClearHint
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btClearHint", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btHexCaption
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btHexCaption", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btHexHint
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btHexHint", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btImageCaption
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btImageCaption", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btImageHint
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btImageHint", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btLoadCaption
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btLoadCaption", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btLoadHint
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btLoadHint", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btRtfCaption
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btRtfCaption", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btRtfHint
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btRtfHint", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btSaveCaption
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btSaveCaption", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btSaveHint
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btSaveHint", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btTextCaption
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btTextCaption", resourceCulture);
			}
		}
		
		internal static string LobViewControl_btTextHint
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_btTextHint", resourceCulture);
			}
		}
		
		internal static string LobViewControl_miCopyCaption
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_miCopyCaption", resourceCulture);
			}
		}
		
		internal static string LobViewControl_miCutCaption
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_miCutCaption", resourceCulture);
			}
		}
		
		internal static string LobViewControl_miPasteCaption
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_miPasteCaption", resourceCulture);
			}
		}
		
		internal static string LobViewControl_statusBarText
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_statusBarText", resourceCulture);
			}
		}
		
		internal static string LobViewControl_toolBarText
		{
			get
			{
				return ResourceManager.GetString("LobViewControl_toolBarText", resourceCulture);
			}
		}
		
		internal static string WatchesControl_colExprCaption
		{
			get
			{
				return ResourceManager.GetString("WatchesControl_colExprCaption", resourceCulture);
			}
		}
		
		internal static string WatchesControl_colValueCaption
		{
			get
			{
				return ResourceManager.GetString("WatchesControl_colValueCaption", resourceCulture);
			}
		}
		
		internal static string WatchesControl_miAddCaption
		{
			get
			{
				return ResourceManager.GetString("WatchesControl_miAddCaption", resourceCulture);
			}
		}
		
		internal static string WatchesControl_miClearCaption
		{
			get
			{
				return ResourceManager.GetString("WatchesControl_miClearCaption", resourceCulture);
			}
		}
		
		internal static string WatchesControl_miCopyCaption
		{
			get
			{
				return ResourceManager.GetString("WatchesControl_miCopyCaption", resourceCulture);
			}
		}
		
		internal static string WatchesControl_miDeleteCaption
		{
			get
			{
				return ResourceManager.GetString("WatchesControl_miDeleteCaption", resourceCulture);
			}
		}
		
		internal static string WatchesControl_miEditCaption
		{
			get
			{
				return ResourceManager.GetString("WatchesControl_miEditCaption", resourceCulture);
			}
		}
		
		internal static string WatchesControl_miPasteCaption
		{
			get
			{
				return ResourceManager.GetString("WatchesControl_miPasteCaption", resourceCulture);
			}
		}
		
		internal static string WatchesControl_miSelectAllCaption
		{
			get
			{
				return ResourceManager.GetString("WatchesControl_miSelectAllCaption", resourceCulture);
			}
		}
    }
}
