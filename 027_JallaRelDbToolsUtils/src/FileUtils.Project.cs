using System.IO;

namespace JallaRel.DbTools.Utils
{
	/// <summary>The file helpers the database projects (023) call: the project file's path limit, reading and writing scripts.</summary>
	public static partial class FileUtils
	{
		/// <summary>The longest path of a project file (the Windows limit of a folder's path).</summary>
		public const int MaxFolderLength = 248;

		/// <summary>A text file's content, read with the system code page (as the project's scripts are).</summary>
		public static string ReadFile(string path)
		{
			return File.ReadAllText(path, System.Text.Encoding.Default);
		}

		public static void WriteFile(string text, string path)
		{
			File.WriteAllText(path, text, System.Text.Encoding.Default);
		}
	}
}
