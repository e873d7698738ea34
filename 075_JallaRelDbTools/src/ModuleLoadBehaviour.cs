namespace JallaRel.DbTools
{
	/// <summary>
	/// Values of ModuleInfo.LoadBehaviour.
	/// </summary>
	public sealed class ModuleLoadBehaviour
	{
		/// <summary>Loaded when first asked for.</summary>
		public const int OnDemand = 0;
		/// <summary>Loaded at startup, once the command targets are registered; the module manager
		/// runs SetupUI and PublishServices on loading it.</summary>
		public const int OnStartup = 1;
		public const int AfterCommandTargetRegistering = OnStartup;
		/// <summary>A database provider listed in the registry (009's provider list): loaded at startup.</summary>
		public const int Always = OnStartup;
		/// <summary>The debugger's (009's DebuggerUI; 028's copy of it gives 1).</summary>
		public const int Projects = OnStartup;
	}
}
