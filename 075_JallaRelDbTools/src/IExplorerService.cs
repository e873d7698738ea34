namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that must be implemented by an explorer
	/// service object that allows the IDbTools engine to navigate database objects.
	/// </summary>
	[System.Runtime.InteropServices.Guid("66396480-0B58-419F-A4C1-ED4D6322D506")]
	public interface IExplorerService
	{
	    /// <summary>Gets a reference to the IWindow object that will be displayed when activating the explorer.</summary>
	    IWindow Window { get; }

	    /// <summary>Gets a reference to the IHierarchyWindow in which the IExplorerService object will be hosted.</summary>
	    IHierarchyWindow HierarchyWindow { get; }
	}
}
