namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the behavior and properties for a generic physical file.
	/// </summary>
	public interface IFileSystemObject
	{
	    /// <summary>Gets or sets a string containing directory secondary key for a given object.</summary>
	    string Path { get; set;}

	    /// <summary>Gets a string containing the name of the current configuration object.</summary>
	    string Name { get; set;}

	    /// <summary>Gets or sets a by-reference property that returns the object referenced as the owner of the current object.</summary>
	    IFileSystemObject Parent { get; set;}

	    /// <summary>Gets a boolean value telling whether the file where the object stands really exists or not.</summary>
	    bool Exists { get; }
	}
}
