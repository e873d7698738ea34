using System.IO;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods that the IOsUDB screipting environment exposes to
	/// track changes to the files being monitored inside it.
	/// </summary>
	[System.Runtime.InteropServices.Guid("BF76653C-E7A2-422E-896C-BDC00382C1EB")]
	public interface IFileChangeService
	{
		/// <summary>Gets or sets a boolean value indicating whether this service instance is raising or monitoring change events.</summary>
		bool EnableRaisingEvents { get; set; }

		/// <summary>Adds a file to the list of file monitored for changes.</summary>
		/// <param name="fileName">Full path to the file to be monitored.</param>
		void AddFile(string fileName);

		/// <summary>Removes a file from the service's changes watch list.</summary>
		/// <param name="fileName">Full path to the file to be monitored.</param>
		void RemoveFile(string fileName);

		/// <summary>
		/// If called, the registered instance of the the IFileChangeService
		/// begins to monitor a file from which the integrated script window
		/// has been created:
		/// </summary>
		/// <param name="fileName">Full path to the file to begin/stop ignoring changes on.</param>
		void IgnoreFile(string fileName, bool ignore);

		/// <summary>
		/// Defines the event mapping to FileChanged events
		/// with the IFileChangeService.
		/// </summary>
		event FileSystemEventHandler FileChanged;

		/// <summary>
		/// Defines the event mapping to FileDeleted events
		/// with the IFileChangeService.
		/// </summary>
		event FileSystemEventHandler FileDeleted;

		/// <summary>
		/// Defines the event mapping to FileRenamed events
		/// with the IFileChangeService.
		/// </summary>
		event RenamedEventHandler FileRenamed;
	}
}
