/*
 * Represents one file on disk as a leaf node in a hierarchy tree. The node holds the file's path,
 * name and last-write time. It renames or deletes the file through System.IO.File, rethrowing
 * failures as ApplicationException, and can be packed into clipboard or drag-and-drop data. A
 * missing file is reported through a fixed image index, which also drives HasDataObject.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal partial class FileItem : HierarchyNode, IFileSystemObject
	{
		private const int MissingFileImageIndex = 215;

		public FileItem(string strFileName, int iIconIndex) : base(null)
		{
			_dataFormat = ConfigRes.FileSystemObjectFormat;

			SetUniqueName(this);

			_imageIndex = iIconIndex;

			// The path must be stored before Exists is read, because Exists checks Path; for a
			// missing file the modification time stays at its default value.
			_strPath = strFileName;

			_strName = System.IO.Path.GetFileName(strFileName);

			if (Exists)
				_modificationTime = File.GetLastWriteTime(strFileName);

			_outlineText = "FileItem";
		}


		[Browsable(false)]
		public DateTime ModificationTime
		{ 
			get 
			{ 
				return _modificationTime; 
			}
			set
			{
				_modificationTime = value;
			}
		}

		/// <summary>
		/// Two items are equal only when they have the same runtime type, the same Path and the
		/// same modification time.
		/// </summary>
		public override bool Equals(object obj)
		{
			return (this == obj) ||
				((obj != null) &&
				(this.GetType() == obj.GetType()) &&
				(this.Path == ((FileItem)obj).Path) &&
				(DateTime.Compare(_modificationTime, ((FileItem)obj)._modificationTime) == 0));
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public virtual void CopyTo(FileItem item)
		{
			item.ModificationTime = this.ModificationTime;
			item._strPath = this._strPath;
			item._strName = this._strName;
			item._iIconIndex = this._iIconIndex;
			item.Register(this.Tree);
			item.Parent = this.Parent;
		}

		public override string GetDisplayName()
		{
			return this.Name;
		}

		/// <summary>
		/// The new name is joined to the current file's directory. The file is moved only if it
		/// exists; for a missing file the node is still repointed to the new path, with no change
		/// on disk. Move failures are rethrown as ApplicationException.
		/// </summary>
		protected virtual void RenameFile(string newName)
		{
			string destinationFile = System.IO.Path.Combine(
				System.IO.Path.GetDirectoryName(_strPath), newName);

			if (_strPath == destinationFile)
				return;

			if (CanRename())
			{
				try
				{
					File.Move(_strPath, destinationFile);
				}
				catch (Exception e)
				{
					throw new ApplicationException(e.Message, e);
				}
			}

			_strPath = destinationFile;
			_strName = System.IO.Path.GetFileName(_strPath);

			Tree.UpdateNodeStatus(this);
		}

		public virtual string Path
		{ 
			get 
			{
				return _strPath; 
			}
			set
			{
				_strPath = value;
			}
		}

		[Browsable(false)]
		public string Name
		{ 
			get 
			{ 
				return _strName; 
			}
			set
			{
				_strName = value;
			}
		}

		[Browsable(false)]
		public virtual bool Exists
		{
			get { return File.Exists(Path); }
		}

		public override bool CanRename()
		{
			return Exists;
		}

		public override bool IsLeaf()
		{
			return true;
		}

		[Browsable(false)] 
		public override bool HasDataObject 
		{
			get
			{ 
				// This is false when the file is missing, since GetDropEffect then returns the
				// missing-file index.
				return	(GetDropEffect() != MissingFileImageIndex); 
			}
		}

		public override string GetFileName()
		{
			return _strName;
		}

		public override void AssignName(string value)
		{
			// Trailing whitespace is dropped, so "a.txt  " on an item named "a.txt" triggers no
			// rename.
			string newName = value.TrimEnd(); 
			if (newName == String.Empty ||
				_strName == newName)
				return;

			RenameFile(newName);
		}

		public override int GetDropEffect()
		{
			if (!Exists)
				return MissingFileImageIndex;
			else
				return _iIconIndex;
		}

		public override IDataObject ToDataObject()
		{
			IDataObject dataObject = new DataObject(_dataFormat, this);
			// Adding the path as Unicode text lets targets that only accept plain text receive the
			// file's path.
			dataObject.SetData(DataFormats.UnicodeText, Path);
			return dataObject;
		}

		public override void Delete()
		{
			try
			{
				// The read-only attribute is cleared first because File.Delete refuses read-only
				// files.
				if (Exists && (File.GetAttributes(_strPath) & FileAttributes.ReadOnly) != 0)
					File.SetAttributes(_strPath, FileAttributes.Normal);

				File.Delete(_strPath);
			}
			catch (Exception e)
			{
				throw new ApplicationException(e.Message, e);
			}

			((FolderItem) this.Parent).Remove(this);
		}

		/// <summary>
		/// Returns this same instance, not a copy.
		/// </summary>
		public override object Duplicate()
		{
			return this;
		}

		#region IFileSystemObject Members

		string IFileSystemObject.Path
		{
			get {return this.Path;}
			set {this.Path = value;}
		}

		string IFileSystemObject.Name
		{
			get {return this.Name;}
			set {this.Name = value;}
		}

		IFileSystemObject IFileSystemObject.Parent
		{
			get {return (IFileSystemObject)this.Parent;}
			set {base.Parent = (INode)value;}
		}

		bool IFileSystemObject.Exists
		{
			get {return this.Exists;}
		}

		#endregion
	}
}
