namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that must be implemented
	/// by a code template object.
	/// </summary>
	public interface ICodeTemplate
	{
		/// <summary>
		/// Gets a string containing the name of the template's author.
		/// </summary>
		string Author { get; }

		/// <summary>
		/// Gets a brief description of the template.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Gets a boolean value indicating if the current
		/// template has been properly loaded and parsed.
		/// Call the Load() method with the HeaderOnly
		/// flag first to initialize the object.
		/// </summary>
		bool IsValid { get; }

		/// <summary>
		/// Gets the image index of an icon 32x32 used to display the code
		/// completion item.
		/// </summary>
		int LargeIconIndex { get; }

		/// <summary>
		/// Gets a string containing the shortcut that can be
		/// used to expand the code template in source.
		/// </summary>
		string Shortcut { get; }

		/// <summary>
		/// Gets the image index of an icon 16x16 used to display the code
		/// completion item.
		/// </summary>
		int SmallIconIndex { get; }

		/// <summary>
		/// Gets a string containing the title of the template.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Loads the current template and parses it.
		/// </summary>
		/// <param name="headerOnly">Indicates if only the metadata header of the template must be loaded, or the entire file.</param>
		void Load(bool headerOnly);
	}
}
