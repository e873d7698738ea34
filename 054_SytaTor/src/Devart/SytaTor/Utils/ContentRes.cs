/*
 * Collects composite format strings for error messages, meant for String.Format; each has one
 * placeholder for a name, except InvalidArgument, which takes two.
 */
namespace Devart.SytaTor.Utils
{
    internal class ContentRes
    {
        public const string GlobalsService_VariableNotExist = "Variable {0} does not exist.";
        public const string CommandService_ContextAlreadyExists = "Context {0} already exists.";
        public const string DatabaseProvider_LoadFailed = "Failed to load database provider for {0}.";
        public const string ModuleManager_ModuleLoadFailed = "Failed to load module {0}.";
        public const string ModuleManager_UnknownModule = "Unknown module \"{0}\".";
        public const string CommandService_GroupAlreadyRegistered = "Command group {0} already registered.";
        public const string WindowService_ToolWindowControlFailed = "Failed to initialize tool window \"{0}\".";
        public const string OptionService_OptionGroupAlreadyRegistered = "Option group \"{0}\" already registered.";
        public const string OptionService_OptionGroupNotExists = "Option group \"{0}\" not exists.";
        public const string OptionProvider_UnknownOptionPage = "Unknown option page \"{0}\".";
        public const string OptionProvider_UnknownOptionGroup = "Unknown option group \"{0}\".";
        public const string PropertyProvider_UnknownProperty = "Unknown property name \"{0}\".";
        public const string CommandBarService_DuplicatePopupProvider = "Popup provider for \"{0}\" already registered.";
        /// <summary>
        /// Example: ListCommand formats it with "value" and "set_HighlightItem", giving: Invalid
        /// argument "value" in method "set_HighlightItem".
        /// </summary>
        public const string InvalidArgument = "Invalid argument \"{0}\" in method \"{1}\".";

        /// <summary>
        /// The private constructor keeps the class from being instantiated, so its constants are
        /// only read through the type name.
        /// </summary>
        private ContentRes()
        {
        }
    }
}
