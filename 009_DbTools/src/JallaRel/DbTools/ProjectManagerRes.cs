/*
 * Gives strongly typed access to the localized strings of several project dialogs. Each static
 * property looks up the resource whose key equals the property name. One ResourceManager, created
 * on first use, serves every lookup. All lookups pass the culture held in resourceCulture, which
 * starts as ServiceManager.CultureInfo and can be changed through Culture.
 */
namespace JallaRel.DbTools
{
	using System.Resources;
	
	
	/// <summary>
	/// Marked as generated and non-user code, so the debugger steps over its members.
	/// </summary>
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class ProjectManagerRes   {
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		static ProjectManagerRes() {
			// Runs before the first member is used, so even the first lookup uses the culture from
			// ServiceManager. If that culture is null, ResourceManager uses the current UI
			// culture.
			ProjectManagerRes.resourceCulture = JallaRel.DbTools.ServiceManager.CultureInfo;
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				// The manager is built once and cached in the static field, and later calls reuse
				// it.
				if (object.ReferenceEquals(resourceMan, null)) {
					// The manager is keyed by this type, so the .resources file must share the
					// class's full name, JallaRel.DbTools.ProjectManagerRes.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(ProjectManagerRes));
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				// Changing Culture affects every later lookup through this class, but not strings
				// already read.
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static string AddNewFileForm_btCancelText {
			get {
				// Lookups fall back through parent cultures to the neutral resources. A key found
				// in none of them yields null rather than an exception.
				return ResourceManager.GetString("AddNewFileForm_btCancelText", resourceCulture);
			}
		}
		
		internal static string AddNewFileForm_btHelpText {
			get {
				return ResourceManager.GetString("AddNewFileForm_btHelpText", resourceCulture);
			}
		}
		
		internal static string AddNewFileForm_lbNameText {
			get {
				return ResourceManager.GetString("AddNewFileForm_lbNameText", resourceCulture);
			}
		}
		
		internal static string AddNewFileForm_lbTemplatesText {
			get {
				return ResourceManager.GetString("AddNewFileForm_lbTemplatesText", resourceCulture);
			}
		}
		
		/// <summary>
		/// Each DeployOrderForm string is looked up again on every access, so a change to Culture
		/// shows up in the next read.
		/// </summary>
		internal static string DeployOrderForm_btCancelText {
			get {
				return ResourceManager.GetString("DeployOrderForm_btCancelText", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_btDefaultOrderText {
			get {
				return ResourceManager.GetString("DeployOrderForm_btDefaultOrderText", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_btDeselectAllText {
			get {
				return ResourceManager.GetString("DeployOrderForm_btDeselectAllText", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_btDuplicateText {
			get {
				return ResourceManager.GetString("DeployOrderForm_btDuplicateText", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_btHelpText {
			get {
				return ResourceManager.GetString("DeployOrderForm_btHelpText", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_btMoveDownText {
			get {
				return ResourceManager.GetString("DeployOrderForm_btMoveDownText", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_btMoveUpText {
			get {
				return ResourceManager.GetString("DeployOrderForm_btMoveUpText", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_btOkText {
			get {
				return ResourceManager.GetString("DeployOrderForm_btOkText", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_btSelectAllText {
			get {
				return ResourceManager.GetString("DeployOrderForm_btSelectAllText", resourceCulture);
			}
		}
		
		/// <summary>
		/// The column header keys follow the same form and control naming as the button keys above.
		/// </summary>
		internal static string DeployOrderForm_colFileNameText {
			get {
				return ResourceManager.GetString("DeployOrderForm_colFileNameText", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_colFolderText {
			get {
				return ResourceManager.GetString("DeployOrderForm_colFolderText", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_colPathText {
			get {
				return ResourceManager.GetString("DeployOrderForm_colPathText", resourceCulture);
			}
		}
		
		/// <summary>
		/// Menu caption keys end in Caption instead of Text. Keys must still match exactly,
		/// including case, since the manager is not set to ignore case.
		/// </summary>
		internal static string DeployOrderForm_miCancelCaption {
			get {
				return ResourceManager.GetString("DeployOrderForm_miCancelCaption", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_miCopyCaption {
			get {
				return ResourceManager.GetString("DeployOrderForm_miCopyCaption", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_miCopyHereCaption {
			get {
				return ResourceManager.GetString("DeployOrderForm_miCopyHereCaption", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_miCutCaption {
			get {
				return ResourceManager.GetString("DeployOrderForm_miCutCaption", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_miDeleteCaption {
			get {
				return ResourceManager.GetString("DeployOrderForm_miDeleteCaption", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_miMoveHereCaption {
			get {
				return ResourceManager.GetString("DeployOrderForm_miMoveHereCaption", resourceCulture);
			}
		}
		
		internal static string DeployOrderForm_miPasteCaption {
			get {
				return ResourceManager.GetString("DeployOrderForm_miPasteCaption", resourceCulture);
			}
		}
		
		/// <summary>
		/// A key with no control part, read the same way as the control keys.
		/// </summary>
		internal static string DeployOrderForm_Text {
			get {
				return ResourceManager.GetString("DeployOrderForm_Text", resourceCulture);
			}
		}
		
		/// <summary>
		/// The DeployOrderHierarchy strings are read through the same shared manager and culture as
		/// the DeployOrderForm strings.
		/// </summary>
		internal static string DeployOrderHierarchy_btCancelText {
			get {
				return ResourceManager.GetString("DeployOrderHierarchy_btCancelText", resourceCulture);
			}
		}
		
		internal static string DeployOrderHierarchy_btOkText {
			get {
				return ResourceManager.GetString("DeployOrderHierarchy_btOkText", resourceCulture);
			}
		}
		
		internal static string DeployOrderHierarchy_Text {
			get {
				return ResourceManager.GetString("DeployOrderHierarchy_Text", resourceCulture);
			}
		}
		
		/// <summary>
		/// The ProjectConnectionForm strings are read the same way, one key per property.
		/// </summary>
		internal static string ProjectConnectionForm_btCancelText {
			get {
				return ResourceManager.GetString("ProjectConnectionForm_btCancelText", resourceCulture);
			}
		}
		
		internal static string ProjectConnectionForm_btOkText {
			get {
				return ResourceManager.GetString("ProjectConnectionForm_btOkText", resourceCulture);
			}
		}
		
		internal static string ProjectConnectionForm_lbChooseText {
			get {
				return ResourceManager.GetString("ProjectConnectionForm_lbChooseText", resourceCulture);
			}
		}
		
		internal static string ProjectConnectionForm_Text {
			get {
				return ResourceManager.GetString("ProjectConnectionForm_Text", resourceCulture);
			}
		}
		
		/// <summary>
		/// The SaveNewProjectControl keys name a control class rather than a form, and they are
		/// looked up the same way.
		/// </summary>
		internal static string SaveNewProjectControl_chkCreateDirectoryText {
			get {
				return ResourceManager.GetString("SaveNewProjectControl_chkCreateDirectoryText", resourceCulture);
			}
		}
		
		internal static string SaveNewProjectControl_lLocationText {
			get {
				return ResourceManager.GetString("SaveNewProjectControl_lLocationText", resourceCulture);
			}
		}
		
		internal static string SaveNewProjectControl_lNameText {
			get {
				return ResourceManager.GetString("SaveNewProjectControl_lNameText", resourceCulture);
			}
		}
		
		internal static string SaveNewProjectForm_btCancelText {
			get {
				return ResourceManager.GetString("SaveNewProjectForm_btCancelText", resourceCulture);
			}
		}
		
		internal static string SaveNewProjectForm_btHelpText {
			get {
				return ResourceManager.GetString("SaveNewProjectForm_btHelpText", resourceCulture);
			}
		}
		
		/// <summary>
		/// This key spells OK in capitals, unlike the btOkText keys elsewhere, and the lookup uses
		/// it exactly as written.
		/// </summary>
		internal static string SaveNewProjectForm_btOKText {
			get {
				return ResourceManager.GetString("SaveNewProjectForm_btOKText", resourceCulture);
			}
		}
		
		internal static string SaveNewProjectForm_Text {
			get {
				return ResourceManager.GetString("SaveNewProjectForm_Text", resourceCulture);
			}
		}
	}
}
