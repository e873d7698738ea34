using System;
using System.IO;
using System.Text;
using System.Xml;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Checks of the element tags met while a settings or project file is read.
	/// </summary>
	public static class XmlHelper
	{
		/// <summary>
		/// Throws unless the reader stands on the element (endTag false) or its end tag (endTag true)
		/// named tagName.
		/// </summary>
		public static void CheckTag(XmlReader reader, string tagName, bool endTag)
		{
			XmlNodeType type = endTag ? XmlNodeType.EndElement : XmlNodeType.Element;
			if (reader.NodeType != type || reader.Name != tagName)
				throw new XmlException(string.Format("Expected {0}<{1}> but found <{2}>.", endTag ? "/" : "", tagName, reader.Name));
		}

		public static void ThrowUnexpectedTagException(XmlReader reader)
		{
			throw new XmlException(string.Format("Unexpected tag <{0}>.", reader.Name));
		}
	}

	/// <summary>
	/// File and path helpers of the shell.
	/// </summary>
	public static partial class FileUtils
	{
		private const int DefaultShortPathLength = 60;

		/// <summary>Makes a file writable; a file that is not there yet has nothing to clear.</summary>
		public static void ClearReadOnlyAttribute(string path)
		{
			if (File.Exists(path))
				File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
		}

		/// <summary>The path relative to the folder root, or the path itself on another drive.</summary>
		public static string EvaluateRelativePath(string root, string path)
		{
			Uri rootUri = new Uri(Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
			Uri pathUri = new Uri(Path.GetFullPath(path));
			if (rootUri.Scheme != pathUri.Scheme)
				return path;
			return Uri.UnescapeDataString(rootUri.MakeRelativeUri(pathUri).ToString()).Replace('/', Path.DirectorySeparatorChar);
		}

		/// <summary>A path relative to the folder root made absolute; an absolute path stays.</summary>
		public static string EvaluateAbsolutePath(string root, string path)
		{
			return Path.GetFullPath(Path.Combine(root, path));
		}

		public static string GetShortPath(string path)
		{
			return GetShortPath(path, DefaultShortPathLength);
		}

		/// <summary>
		/// A path of at most maxLength characters: the first folder, "...", and as much of the end
		/// as fits (C:\Projects\...\Sub\File.sql).
		/// </summary>
		public static string GetShortPath(string path, int maxLength)
		{
			if (path == null || path.Length <= maxLength)
				return path;
			string fileName = Path.GetFileName(path);
			string root = path.Substring(0, path.IndexOf(Path.DirectorySeparatorChar) + 1);
			string rest = path.Substring(root.Length);
			while (rest.Length > 0 && root.Length + 4 + rest.Length > maxLength && rest.IndexOf(Path.DirectorySeparatorChar) >= 0)
				rest = rest.Substring(rest.IndexOf(Path.DirectorySeparatorChar) + 1);
			if (root.Length + 4 + rest.Length > maxLength)
				rest = fileName;
			return root + "..." + Path.DirectorySeparatorChar + rest;
		}

		/// <summary>Doubles each '&amp;' so that a menu shows it instead of taking it as a mnemonic.</summary>
		public static string DuplicateMnemonicChar(string text)
		{
			return text == null ? null : text.Replace("&", "&&");
		}

		/// <summary>
		/// Whether name may be a folder name: not empty, no invalid characters; allowPath lets it
		/// hold separators; a name equal to forbidden (case-insensitive) is refused.
		/// </summary>
		public static bool IsDirectoryNameValid(string name, bool allowPath, string forbidden)
		{
			if (string.IsNullOrEmpty(name) || name.Trim().Length == 0)
				return false;
			if (name.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
				return false;
			foreach (char c in Path.GetInvalidFileNameChars())
				if (name.IndexOf(c) >= 0 && !(allowPath && (c == Path.DirectorySeparatorChar || c == Path.AltDirectorySeparatorChar || c == Path.VolumeSeparatorChar)))
					return false;
			return string.IsNullOrEmpty(forbidden) || string.Compare(name, forbidden, true) != 0;
		}

		/// <summary>The extension of the file, without its dot, as the document factories are keyed ("" when none, and for
		/// a database object's moniker "type:name(connection)", whose documents the providers make under the empty extension).</summary>
		public static string GetExtension(string path)
		{
			if (path != null && path.EndsWith(")") && path.IndexOf(':') > 1 && path.IndexOf(':') < path.IndexOf('('))
				return string.Empty;
			return (Path.GetExtension(path) ?? string.Empty).TrimStart('.');
		}

		public static int GetFileLength(string path)
		{
			return (int)new FileInfo(path).Length;
		}

		/// <summary>The temporary folder; create makes a folder of the program's own in it.</summary>
		public static string GetTempFolderPath(bool create)
		{
			string path = Path.GetTempPath();
			if (create)
				path = Directory.CreateDirectory(Path.Combine(path, System.Windows.Forms.Application.ProductName)).FullName;
			return path;
		}

		/// <summary>The name with each character that a file name may not hold replaced by '_'.</summary>
		public static string ValidateDocumentName(string name)
		{
			if (name == null)
				return null;
			StringBuilder result = new StringBuilder(name);
			foreach (char c in Path.GetInvalidFileNameChars())
				result.Replace(c, '_');
			return result.ToString();
		}

		public static void DecomposePath(string path, out string directory, out string fileName)
		{
			directory = string.IsNullOrEmpty(path) ? string.Empty : Path.GetDirectoryName(path);
			fileName = string.IsNullOrEmpty(path) ? string.Empty : Path.GetFileName(path);
		}
	}
}

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Helpers for document monikers: a file path, or an object moniker that ends with
	/// "(connection)". (The older DocumentUtils of 023/028, not built, is internal to those parts.)
	/// </summary>
	public static class DocumentUtils
	{
		public static bool IsDocumentFileBased(string moniker)
		{
			return moniker == null || !moniker.EndsWith(")");
		}

		/// <summary>The file name of a new SQL document: the name made valid (GlossaryRes.Sql when empty) with ".sql".</summary>
		public static string GenerateSqlMoniker(string documentName, string view)
		{
			return (string.IsNullOrEmpty(documentName) ? GlossaryRes.Sql : FileUtils.ValidateDocumentName(documentName)) + ".sql";
		}

		/// <summary>
		/// Opens the editor of a database object; its moniker is "full name (connection)". A new
		/// object (not on the server yet) is opened the same way.
		/// </summary>
		public static IDocumentWindow EditObject(INode node, IDbObject dbObject, bool newObject)
		{
			IDataConnection connection = dbObject.ConnectionSupport.DataConnection;
			string moniker = dbObject.FullName + " (" + connection.Name + ")";
			return ServiceManager.UIShell.OpenEditor(moniker, null, dbObject.ConnectionSupport.Provider, node == null ? null : node.ParentHierarchy, node);
		}
	}
}

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Reads and writes values of a cache stream (little-endian, strings as UTF-8 with a length,
	/// images as PNG with a length; a null string or image has length -1).
	/// </summary>
	public static class StreamHelper
	{
		public static void WriteInt(Stream stream, int value)
		{
			stream.Write(BitConverter.GetBytes(value), 0, 4);
		}

		public static int ReadInt(Stream stream)
		{
			return BitConverter.ToInt32(ReadBytes(stream, 4), 0);
		}

		public static void WriteBool(Stream stream, bool value)
		{
			stream.WriteByte(value ? (byte)1 : (byte)0);
		}

		public static bool ReadBool(Stream stream)
		{
			return ReadBytes(stream, 1)[0] != 0;
		}

		public static void WriteString(Stream stream, string value)
		{
			WriteData(stream, value == null ? null : Encoding.UTF8.GetBytes(value));
		}

		public static string ReadString(Stream stream)
		{
			byte[] data = ReadData(stream);
			return data == null ? null : Encoding.UTF8.GetString(data);
		}

		public static void WriteImage(Stream stream, System.Drawing.Image image)
		{
			byte[] data = null;
			if (image != null)
				using (MemoryStream buffer = new MemoryStream())
				{
					image.Save(buffer, System.Drawing.Imaging.ImageFormat.Png);
					data = buffer.ToArray();
				}
			WriteData(stream, data);
		}

		public static System.Drawing.Image ReadImage(Stream stream)
		{
			byte[] data = ReadData(stream);
			return data == null ? null : System.Drawing.Image.FromStream(new MemoryStream(data));
		}

		private static void WriteData(Stream stream, byte[] data)
		{
			WriteInt(stream, data == null ? -1 : data.Length);
			if (data != null)
				stream.Write(data, 0, data.Length);
		}

		private static byte[] ReadData(Stream stream)
		{
			int length = ReadInt(stream);
			return length < 0 ? null : ReadBytes(stream, length);
		}

		/// <summary>Throws EndOfStreamException when the stream ends first.</summary>
		private static byte[] ReadBytes(Stream stream, int count)
		{
			byte[] data = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(data, read, count - read);
				if (n <= 0)
					throw new EndOfStreamException();
				read += n;
			}
			return data;
		}
	}
}
