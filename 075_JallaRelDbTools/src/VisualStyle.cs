namespace JallaRel.DbTools
{
	/// <summary>
	/// OfficeXP is zero and the default, ahead of the older Office2000.
	/// </summary>
	public enum VisualStyle
	{
		OfficeXP,
		Office2000,
		Office2003,
		Default2005,
		Office2007,
		IDE,
		VisualStudio,
		// Later styles of the shell; Default is the one a window has when none is chosen.
		Office2007Blue,
		MaterialFlat,
		// The styles the MySQL server tools (health and service manager windows) lay themselves out for.
		Office,
		Pure,
		Flat,
		Windows,
		// The connection editor's name for the plain Windows look.
		System = Windows,
		Default = Default2005,
	}
}
