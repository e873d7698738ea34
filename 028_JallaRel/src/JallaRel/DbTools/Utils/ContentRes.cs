/*
 * Message templates for failure and lookup errors, each with exactly one {0} placeholder for the
 * name of a variable, context, provider, module, command group, tool window, option page or group,
 * or property. In the verbatim strings a doubled quote is one literal quote.
 */
namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Being internal, these constants are visible only inside this assembly, and const values are
	/// copied into each caller when it is compiled.
	/// </summary>
	internal class ContentRes
	{
		public const string GlobalsService_VariableNotExist = @"Variable {0} does not exist.";
		public const string CommandService_ContextAlreadyExists = @"Context {0} already exists.";
		public const string DatabaseProvider_LoadFailed = @"Failed to load database provider for {0}.";
		public const string ModuleManager_ModuleLoadFailed = @"Failed to load module {0}.";
		/// <summary>
		/// With "Sql" in place of {0} this reads: Module "Sql" is already registered.
		/// </summary>
		public const string ModuleManager_ModuleAlreadyRegistred = @"Module ""{0}"" is already registered.";
		public const string ModuleManager_UnknownModule = @"Unknown module ""{0}"".";
		public const string CommandService_GroupAlreadyRegistered = @"Command group {0} already registered.";
		public const string CommandService_ModuleHasCommandGroup = @"Module ""{0}"" has command group registered already.";
		public const string WindowService_ToolWindowControlFailed = @"Failed to initialize tool window ""{0}"".";
		public const string OptionService_OptionPageAlreadyRegistered = @"Option page ""{0}"" already registered.";
		public const string OptionService_OptionGroupAlreadyRegistered = @"Option group ""{0}"" already registered.";
		public const string OptionProvider_UnknownOptionPage = @"Unknown option page ""{0}"".";
		public const string OptionProvider_UnknownOptionGroup = @"Unknown option group ""{0}"".";
		public const string PropertyProvider_UnknownProperty = @"Unknown property name ""{0}"".";
	}
}
