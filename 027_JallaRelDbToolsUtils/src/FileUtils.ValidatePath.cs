using System;
using System.IO;

namespace JallaRel.DbTools.Utils
{
	/// <summary>What FileUtils.ValidatePath may do or refuse (written from the export wizard, its caller).</summary>
	[Flags]
	public enum ValidatePathOptions
	{
		None = 0,
		/// <summary>Create the file's folder when it is not there.</summary>
		MakeDir = 1,
		/// <summary>Refuse a file that is already there.</summary>
		NoOverwrite = 2,
		/// <summary>Only tell what the path names: ExistFile, ExistDirectory, or Done for a path that is not there.</summary>
		AllowNonExisted = 4
	}

	public static partial class FileUtils
	{
		/// <summary>
		/// Checks the path of a file to be written: a bare or relative name is put under defaultFolder (path is
		/// given back full), the folder is made with MakeDir, and a file already there is refused with NoOverwrite.
		/// </summary>
		public static ValidatePathResult ValidatePath(ref string path, string defaultFolder, ValidatePathOptions options)
		{
			if ((options & ValidatePathOptions.AllowNonExisted) != 0 && !string.IsNullOrEmpty(path) && Directory.Exists(path))
			{
				path = Path.GetFullPath(path);
				return ValidatePathResult.ExistDirectory;
			}
			if (string.IsNullOrEmpty(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0
				|| Path.GetFileName(path).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || Path.GetFileName(path).Length == 0)
				return ValidatePathResult.InvalidFileName;
			path = Path.GetFullPath(Path.IsPathRooted(path) ? path : Path.Combine(defaultFolder ?? "", path));
			if ((options & ValidatePathOptions.AllowNonExisted) != 0)
				return File.Exists(path) ? ValidatePathResult.ExistFile : ValidatePathResult.Done;
			string folder = Path.GetDirectoryName(path);
			if (!Directory.Exists(folder))
			{
				if ((options & ValidatePathOptions.MakeDir) == 0)
					return ValidatePathResult.FolderNotExist;
				Directory.CreateDirectory(folder);
			}
			if (File.Exists(path) && (options & ValidatePathOptions.NoOverwrite) != 0)
				return ValidatePathResult.NoOverwrite;
			return ValidatePathResult.OK;
		}
	}
}
