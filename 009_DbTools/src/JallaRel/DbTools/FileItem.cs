/*
 * Represents one file as a leaf node in a file-system tree. It holds the file's path, name and
 * last write time, and reports a deleted status whenever the file is gone from disk. Rename and
 * delete act on the real file first and only then update the item or its parent.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	internal class FileItem : FileSystemItemBase, IFileSystemItem
	{
		/// <summary>
		/// Returned by GetStatus when the file is missing; HasValidStatus treats it as invalid.
		/// </summary>
		private const int DeletedStatus = 215;

		private DateTime fileChangeTime;
		private string path;
		private string myDataFormat;

		public FileItem(string path, int typeIndex) : base(null)
		{
			myDataFormat = DataFormatNames.FileItem;
			this.SetDragSourceData(this);

			this.typeIndex = typeIndex;
			this.path = path;
			Name = System.IO.Path.GetFileName(path);
			// If the file is absent at construction, the modification time keeps its default
			// value.
			if (Exists)
				this.fileChangeTime = File.GetLastWriteTime(path);
			type = "FileItem";
		}

		[Browsable(false)]
		public DateTime ModificationTime
		{
			get
			{
				return this.fileChangeTime;
			}
			set
			{
				this.fileChangeTime = value;
			}
		}

		public override bool Equals(object o)
		{
			// Equality needs the same runtime type, the same path and an identical stored write
			// time, so an item captured before the file changed differs from one captured after.
			return  this == o || o != null && GetType() == o.GetType() && Path == ((FileItem)o).Path && 
						DateTime.Compare(fileChangeTime, ((FileItem)o).fileChangeTime) == 0;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public virtual void CopyTo(FileItem target)
		{
			target.fileChangeTime = this.fileChangeTime;
			target.path = this.path;
			target.name = this.name;
			target.status = this.status;
			target.SetOwner(GetOwner());
			target.SetParent(GetParent());
		}

		public override string GetDisplayName()
		{
			return Name;
		}

		protected virtual void Rename(string newName)
		{
			string targetPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), newName);
			if(path == targetPath)
				return;

			// An item whose file is not on disk is renamed only in memory; a failed move is
			// rethrown as ApplicationException before path or name change.
			if(IsOnDisk())
			{
				try
				{
					File.Move(path, targetPath);
				}
				catch(Exception ex)
				{
					throw new ApplicationException(ex.Message, ex);
				}
			}
			path = targetPath;
			name = System.IO.Path.GetFileName(path);
			GetOwner().UpdateNodeStatus(this);
		}

		public override bool IsLeaf()
		{
			return true;
		}

		public override bool IsOnDisk()
		{
			return Exists;
		}

		public override bool HasValidStatus()
		{
			return GetStatus() != DeletedStatus;
		}

		public override string GetName()
		{
			return this.name;
		}

		public override void SetName(string newName)
		{
			// Trailing whitespace is removed, so "a.txt  " becomes "a.txt"; an empty result or the
			// current name does nothing.
			string trimmedName = newName.TrimEnd(new char[0]);
			if(trimmedName == string.Empty || this.name == trimmedName)
				return;

			Rename(trimmedName);
		}

		public override int GetStatus()
		{
			if(!Exists)
				return DeletedStatus;
			return status;
		}

		public override IDataObject CreateDataObject()
		{
			// Carries the item under its own format, plus the path as Unicode text for other drop
			// targets.
			IDataObject data = new DataObject(myDataFormat, this);
			data.SetData(DataFormats.UnicodeText, Path);
			return data;
		}

		public override void Delete()
		{
			try
			{
				// The read-only flag is cleared first because File.Delete refuses read-only files;
				// on failure the item stays in its parent.
				if(Exists && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
					File.SetAttributes(path, FileAttributes.Normal);
				File.Delete(path);
			}
			catch(Exception ex)
			{
				throw new ApplicationException(ex.Message, ex);
			}
			((FolderItem)GetParent()).RemoveChild(this);
		}

		public override object Duplicate()
		{
			return ItemFactory.Create(type, this, Name);
		}

		public virtual string Path
		{
			get { return path; }
			set { path = value; }
		}

		[Browsable(false)]
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		IFileSystemItem IFileSystemItem.Parent
		{
			get { return (IFileSystemItem)GetParent(); }
			set { SetParent((INode)value); }
		}

		[Browsable(false)]
		public virtual bool Exists
		{
			// Checks the disk on every call, so status and IsOnDisk track the file's current
			// state.
			get { return File.Exists(Path); }
		}
	}
}
