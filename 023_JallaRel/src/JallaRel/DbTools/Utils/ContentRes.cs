/*
 * Holds the composite format strings for the error messages of the globals, commands, database
 * provider, modules, windows, options and properties code. Each has one {0} slot for the name
 * involved, so String.Format must get at least one argument or it throws FormatException.
 */
namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Summary description for ContentRes.
	/// </summary>
	internal class ContentRes
	{
		#region Globals

		/// <summary>
		/// {0} takes the variable name and is printed without quotes.
		/// </summary>
		public const string GlobalsService_VariableNotExist = "Variable {0} does not exist.";

		#endregion

		#region Commands

		public const string CommandService_ContextAlreadyExists = "Context {0} already exists.";

        #endregion

        #region Database

        /// <summary>
        /// The two source lines form a single constant string.
        /// </summary>
        public const string DatabaseProvider_LoadFailed =
            "Failed to load database provider for {0}.";

        #endregion

        #region Modules

		public const string ModuleManager_ModuleLoadFailed = "Failed to load module {0}.";
		/// <summary>
		/// The escaped quotes make the module name appear in double quotes, unlike the unquoted
		/// names in the command group messages.
		/// </summary>
		public const string ModuleManager_ModuleAlreadyRegistred = "Module \"{0}\" is already registered.";
		public const string ModuleManager_UnknownModule = "Unknown module \"{0}\".";

        #endregion

		#region Command Service

		public const string CommandService_GroupAlreadyRegistered = "Command group {0} already registered.";
		public const string CommandService_ModuleHasCommandGroup = "Module \"{0}\" has command group registered already.";

        #endregion

        #region Windows

		public const string WindowService_ToolWindowControlFailed = "Failed to initialize tool window \"{0}\".";

        #endregion

        #region Options

		/// <summary>
		/// The option page and option group messages pair up: the "already registered" strings are
		/// the OptionService ones and the "Unknown" strings are the OptionProvider ones.
		/// </summary>
		public const string OptionService_OptionPageAlreadyRegistered = "Option page \"{0}\" already registered.";
		public const string OptionService_OptionGroupAlreadyRegistered = "Option group \"{0}\" already registered.";
		public const string OptionProvider_UnknownOptionPage = "Unknown option page \"{0}\".";
		public const string OptionProvider_UnknownOptionGroup = "Unknown option group \"{0}\".";

		#endregion

        #region Properties

        public const string PropertyProvider_UnknownProperty = "Unknown property name \"{0}\".";

        #endregion
    }
}
