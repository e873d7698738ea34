using System;
using System.IO;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The checks of a project folder's name (FolderItem): the longest path it may have and the
	/// characters it may not hold. Written from FolderItem's calls.
	/// </summary>
	internal static class FileSystemHelper
	{
		/// <summary>The longest full path of a file (the Windows limit).</summary>
		public const int ExtFilePathMaxLength = 260;

		/// <summary>Throws when name is empty or holds a character a file name may not hold.</summary>
		public static void CheckFileNameForInvalidChars(string name, bool throwError, string what)
		{
			if (name.Trim().Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.IndexOf('\\') >= 0)
				if (throwError)
					throw new ApplicationException(String.Format(UiStrings.InvalidName(), what, name));
		}
	}

	/// <summary>The texts of the project folders' messages and menu (their resources are not in the tree).</summary>
	internal static class UiStrings
	{
		public static string ItemAlreadyExists() { return "An item named '{0}' already exists."; }
		public static string ItemAlreadyExists_InDir() { return "An item named '{0}' already exists in '{1}'."; }
		public static string ErrMsgPathToLong() { return "The path is too long."; }
		public static string FolderName() { return "folder name"; }
		public static string InvalidName() { return "The {0} '{1}' is not valid."; }
		public static string ConfirmDelete() { return "Delete '{0}'?"; }
		public static string CreateFolder() { return "New Folder"; }
	}
}
