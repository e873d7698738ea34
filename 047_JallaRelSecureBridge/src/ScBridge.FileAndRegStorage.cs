/*
 * Two interchangeable stores for keys, users and certificates: one keeps each object as a file in
 * a directory, the other as a value under registry subkeys. Both derive a location from the
 * object's type and name, encrypt through SaveToEncData and decrypt through LoadFromEncData using
 * the shared Algorithm and Password settings. Changing Path, KeyPath or the stored objects calls
 * Invalidate. ChangePassword re-encrypts every stored key and user in turn through the Load, Save,
 * Delete and Rename overrides. A nested factory class per store creates instances and serves as
 * the class reference that AssignTo checks against.
 */
using Borland.Delphi;
using JallaRel.SecureBridge.Units;
using Borland.Vcl.Units;
using Math = System.Math;
using System;
using Borland.Vcl;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Text;
using Borland.Delphi.Units;

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScBridge")]
	public partial class TScFileStorage : TScStorage
	{
		/// <summary>
		/// The comparison uses the raw value but the trimmed value is stored, so a value that
		/// differs only by surrounding spaces still calls Invalidate.
		/// </summary>
		internal void SetPath([In] string Value)
		{
			string S = null;

			S = Value;
			if (!string.Equals(S, FPath))
			{
				FPath = SysUtils.Trim(S);
				Invalidate();
			}
		}
		/// <summary>
		/// Only a path whose first character is '.' gets the project output directory put in front,
		/// and only when that directory is set. For example, "." with output directory C:\out gives
		/// C:\out\. while absolute paths come back unchanged.
		/// </summary>
		internal string GetFullPath()
		{
			string Result = null;

			Result = FPath;
			if (!string.IsNullOrEmpty(Result))
			{
				if (Result[0] == '.')
				{
					if (!string.IsNullOrEmpty(ScBridge.CurrentProjectOutputDir))
					{
						Result = SysUtils.IncludeTrailingBackslash(ScBridge.CurrentProjectOutputDir) + Result;
					}
				}
			}
			return Result;
		}
		/// <summary>
		/// Maps a key, user or certificate to its bare file name and its type extension. For any
		/// other type the assert fires and both ref values keep what the caller passed in.
		/// </summary>
		protected internal void GetObjFileName(object Obj, ref string FileName, ref string Ext)
		{
			if (ScUtils.IsClass(Obj, TScKey.KeyMetaclass.Default2))
			{
				FileName = ((TScKey)(Obj)).KeyName;
				Ext = TScKey.GetType(TScKey.KeyMetaclass.Default2);
			}
			else if (ScUtils.IsClass(Obj, TScUser.SecureUserClass.Prototype))
			{
				FileName = ((TScUser)(Obj)).UserName;
				Ext = TScUser.GetType(TScUser.SecureUserClass.Prototype);
			}
			else if (ScUtils.IsClass(Obj, TScCertificate.CertificateClass.CertificateClassRef))
			{
				FileName = ((TScCertificate)(Obj)).CertName;
				Ext = TScCertificate.GetType(TScCertificate.CertificateClass.CertificateClassRef);
			}
			else
			{
				System.Diagnostics.Debug.Assert(false, "Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\ScBridge.pas", 4354);
			}
		}
		/// <summary>
		/// Builds Dir\Name.Ext, for example C:\st plus "srv" and extension "ext" gives
		/// C:\st\srv.ext. A missing name raises SNullName before any directory is created.
		/// </summary>
		protected internal string GetFileName(object Obj, [DefaultParameterValue(false)] bool CreateDir)
		{
			string Result = null;
			string FileName = null;
			string Ext = null;
			string Dir = null;

			GetObjFileName(Obj, ref FileName, ref Ext);
			if (string.IsNullOrEmpty(FileName))
			{
				throw new EScError(RTTI.GetResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNullName"));
			}
			Dir = GetFullPath();
			if (CreateDir)
			{
				// ForceDirectories creates every missing level, and Win32Check turns a false
				// result into an exception.
				SysUtils.Win32Check(SysUtils.ForceDirectories(Dir));
			}
			if (string.IsNullOrEmpty(Ext))
			{
				System.Diagnostics.Debug.Assert(false, "Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\ScBridge.pas", 4369);
			}
			Result = SysUtils.IncludeTrailingBackslash(Dir) + FileName + "." + Ext;
			return Result;
		}
		/// <summary>
		/// Adds the extension-less names of the plain files in Path that match Ext, skipping names
		/// already in List. List is not cleared here; GetNames does that first.
		/// </summary>
		protected internal void GetFileList(Borland.Vcl.TStrings List, [In] string Path, [In] string Ext)
		{
			TSearchRec SearchRec = new TSearchRec();
			string Mask = null;
			string FileExt = null;
			bool WildCard = false;

			// A file found twice, or two files whose names differ only in extension under a
			// wildcard mask, still gives one entry.
			void AddFileName()
			{
				string S = null;

				S = SysUtils.ChangeFileExt(SearchRec.Name, "");
				if (List.IndexOf(S) < 0)
				{
					List.Add(S);
				}
			}
			// An empty Path is searched as well; the search then runs relative to the current
			// directory.
			if (string.IsNullOrEmpty(Path) || SysUtils.DirectoryExists(Path))
			{
				if (string.IsNullOrEmpty(Ext))
				{
					Mask = "*.*";
				}
				else
				{
					Mask = "*." + Ext;
				}
				// Ext "Key" gives the mask "*.Key" and FileExt ".key". An empty Ext gives "*.*",
				// whose extension ".*" contains '*' and so turns off the extension comparison.
				FileExt = SysUtils.LowerCase(SysUtils.ExtractFileExt(Mask));
				WildCard = Borland.Delphi.Units.System.Pos("*", FileExt) != 0;
				try
				{
					if (SysUtils.FindFirst(SysUtils.ExpandFileName(SysUtils.IncludeTrailingBackslash(Path)) + Mask, SysUtils.faAnyFile, out SearchRec) == 0)
					{
						do
						{
							if (!string.Equals(SearchRec.Name, "."))
							{
								// Volume labels and directories are skipped, so only regular files
								// are listed.
								if ((SearchRec.Attr & SysUtils.faVolumeID) != SysUtils.faVolumeID)
								{
									if ((SearchRec.Attr & SysUtils.faDirectory) != SysUtils.faDirectory)
									{
										if (WildCard)
										{
											AddFileName();
										}
										else if (string.Equals(SysUtils.LowerCase(SysUtils.ExtractFileExt(SearchRec.Name)), FileExt))
										{
											AddFileName();
										}
									}
								}
							}
						}
						while (SysUtils.FindNext(ref SearchRec) == 0);
					}
				}
				finally
				{
					// Runs even when FindFirst found nothing, releasing the search handle in every
					// case.
					SysUtils.FindClose(ref SearchRec);
				}
			}
		}
		/// <summary>
		/// Copies the settings to another file storage. Path goes through its setter, so the target
		/// trims it and invalidates itself.
		/// </summary>
		protected internal override void AssignTo(System.MarshalByRefObject Dest)
		{
			if (ScUtils.IsClass(Dest, TScFileStorage.FileStorageFactory.FileStorageInstance))
			{
				((TScFileStorage)(Dest)).FReadOnly = FReadOnly;
				((TScFileStorage)(Dest)).FAlgorithm = FAlgorithm;
				((TScFileStorage)(Dest)).FPassword = FPassword;
				((TScFileStorage)(Dest)).Path = Path;
			}
			else
			{
				base.AssignTo(Dest);
			}
		}
		protected internal override void DefineProperties(Borland.Vcl.TFiler Filer)
		{
			base.DefineProperties(Filer);

			// Path is streamed only when it differs from the "." that the constructor sets.
			Filer.DefineProperty("Path", ReadPath, WritePath, !string.Equals(FPath, "."));
		}
		protected internal void ReadPath(Borland.Vcl.TReader Reader)
		{
			FPath = Reader.ReadString();
		}
		protected internal void WritePath(Borland.Vcl.TWriter Writer)
		{
			Writer.WriteString(FPath);
		}
		/// <summary>
		/// Reads the whole file into memory, closes it, and only then decrypts with the current
		/// Algorithm and Password.
		/// </summary>
		protected internal override void Load(object Obj)
		{
			TFileStream fs = null;
			string FileName = null;
			byte[] Data = null;

			FileName = GetFileName(Obj, false);
			fs = null;
			try
			{
				try
				{
					fs = new Borland.Vcl.TFileStream(FileName, (ushort)SysUtils.fmOpenRead);
				}
				catch (Borland.Vcl.EFOpenError)
				{
					throw new EScError(RTTI.GetResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SObjNotFound"));
				}
				Array.Resize(ref Data, (int)(fs.Size));
				fs.Read(ref Data, (int)(fs.Size));
			}
			finally
			{
				fs.Free();
			}
			LoadFromEncData(Obj, Data, Algorithm, Password);
		}
		/// <summary>
		/// Refuses read-only storages, creates the directory if needed, and encrypts before the
		/// file is opened. An encryption failure therefore leaves an existing file intact, while
		/// fmCreate truncates it once reached.
		/// </summary>
		protected internal override void Save(object Obj)
		{
			byte[] Data = null;
			string FileName = null;
			TFileStream fs = null;

			CheckReadOnly();
			FileName = GetFileName(Obj, true);
			Data = SaveToEncData(Obj, Algorithm, Password);
			fs = new Borland.Vcl.TFileStream(FileName, (ushort)Classes.fmCreate);
			try
			{
				// Certificate data is written as raw bytes. Keys and users are treated as ASCII
				// text and written as a PEM-style block with 64-character lines.
				if (ScUtils.IsClass(Obj, TScCertificate.CertificateClass.CertificateClassRef))
				{
					fs.WriteBuffer(Data, Data != null ? Data.Length : 0);
				}
				else
				{
					ScBridge.WriteBlockInPEMStyle(fs, Encoding.ASCII.GetString(Data), 64, false);
				}
			}
			finally
			{
				fs.Free();
			}
		}
		/// <summary>
		/// Deleting an object whose file does not exist does nothing; a failed delete raises
		/// through Win32Check.
		/// </summary>
		protected internal override void Delete(object Obj)
		{
			string FileName = null;

			CheckReadOnly();
			FileName = GetFileName(Obj, false);
			if (SysUtils.FileExists(FileName))
			{
				SysUtils.Win32Check(SysUtils.DeleteFile(FileName));
			}
		}
		/// <summary>
		/// Builds both names the same way GetFileName does. It fails if the source file is missing
		/// or a file with the new name already exists, so an existing object is never overwritten.
		/// </summary>
		protected internal override void Rename(object Obj, [In] string NewName)
		{
			string Path = null;
			string FileName = null;
			string Ext = null;
			string OldFileName = null;
			string NewFileName = null;

			CheckReadOnly();
			GetObjFileName(Obj, ref FileName, ref Ext);
			if (string.IsNullOrEmpty(FileName) || string.IsNullOrEmpty(NewName))
			{
				throw new EScError(RTTI.GetResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNullName"));
			}
			if (string.IsNullOrEmpty(Ext))
			{
				System.Diagnostics.Debug.Assert(false, "Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\ScBridge.pas", 4588);
			}
			Path = SysUtils.IncludeTrailingBackslash(GetFullPath());
			OldFileName = Path + FileName + "." + Ext;
			if (!SysUtils.FileExists(OldFileName))
			{
				throw new EScError(RTTI.GetResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SObjNotFound"));
			}
			NewFileName = Path + NewName + "." + Ext;
			if (SysUtils.FileExists(NewFileName))
			{
				throw EScError.CreateFmt(EScError.EScErrorFactory.General, RTTI.GetResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SObjExists"), new object[] { NewName });
			}
			SysUtils.Win32Check(SysUtils.RenameFile(OldFileName, NewFileName));
		}
		/// <summary>
		/// Brackets the refill with BeginUpdate and EndUpdate so the list is cleared and filled as
		/// one change.
		/// </summary>
		protected internal override void GetNames([In] string ObjType, Borland.Vcl.TStrings List)
		{
			List.BeginUpdate();
			try
			{
				List.Clear();
				GetFileList(List, GetFullPath(), ObjType);
			}
			finally
			{
				List.EndUpdate();
			}
		}
		/// <summary>
		/// Default location is "." (resolved by GetFullPath) and the default cipher is Triple DES.
		/// </summary>
		public TScFileStorage(System.ComponentModel.Component AOwner) : base(AOwner)
		{
			FPath = ".";
			FAlgorithm = TScSymmetricAlgorithm.saTripleDES;
		}
		/// <summary>
		/// Re-encrypts every stored key and then every user. Each one is loaded with the old
		/// password, saved under a free temporary name with the new password, the original entry is
		/// deleted, and the temporary entry is renamed back. On any exception the old password is
		/// restored before rethrowing; Password keeps the new value only after all entries succeed.
		/// </summary>
		public void ChangePassword([In] string NewPassword)
		{
			CheckReadOnly();
			TScKey exKey = null;
			TScUser exUser = null;
			Borland.Vcl.TStringList keyList = null;
			int I = 0;
			string tmp = null;
			string OldPassword = null;

			// An unchanged password does no work at all.
			if (!string.Equals(Password, NewPassword))
			{
				exKey = null;
				exUser = null;
				keyList = new Borland.Vcl.TStringList();
				try
				{
					OldPassword = Password;
					try
					{
						exKey = new TScKey(null);
						GetNames(TScKey.GetType(TScKey.KeyMetaclass.Default2), keyList);
						exKey.KeyName = "_tmp";
						// Finds a temporary name not used by any stored key: with "_tmp" and
						// "__tmp" present, the result is "___tmp".
						for (; keyList.IndexOf(exKey.KeyName) >= 0;)
						{
							exKey.KeyName = "_" + exKey.KeyName;
						}
						tmp = exKey.KeyName;
						for (I = 0; I < keyList.Count; I++)
						{
							// Password is swapped on each pass because Load and Save both read the
							// current Password property.
							Password = OldPassword;
							exKey.KeyName = keyList.get_Strings(I);
							Load(exKey);
							Password = NewPassword;
							exKey.KeyName = tmp;
							exKey.FReady = true;
							Save(exKey);
							exKey.KeyName = keyList.get_Strings(I);
							Delete(exKey);
							exKey.KeyName = tmp;
							Rename(exKey, keyList.get_Strings(I));
						}
						exUser = new TScUser(null);
						// keyList is reused here; GetNames clears it before filling it with user
						// names.
						GetNames(TScUser.GetType(TScUser.SecureUserClass.Prototype), keyList);
						exUser.UserName = "_tmp";
						for (; keyList.IndexOf(exUser.UserName) >= 0;)
						{
							exUser.UserName = "_" + exUser.UserName;
						}
						tmp = exUser.UserName;
						for (I = 0; I < keyList.Count; I++)
						{
							Password = OldPassword;
							exUser.UserName = keyList.get_Strings(I);
							Load(exUser);
							Password = NewPassword;
							exUser.UserName = tmp;
							Save(exUser);
							exUser.UserName = keyList.get_Strings(I);
							Delete(exUser);
							exUser.UserName = tmp;
							Rename(exUser, keyList.get_Strings(I));
						}
					}
					catch (Exception)
					{
						Password = OldPassword;
						throw;
					}
					Password = NewPassword;
				}
				finally
				{
					keyList.Free();
					exKey.Free();
					exUser.Free();
				}
			}
		}
		/// <summary>
		/// Empties the in-memory key, user and certificate collections before removing the
		/// directory.
		/// </summary>
		public override void DeleteStorage()
		{
			CheckReadOnly();
			Keys.Clear();
			Users.Clear();
			Certificates.Clear();
			SysUtils.RemoveDir(GetFullPath(), false);
		}
		[DefaultValue((short)0)]
		[Browsable(true)]
		public TScSymmetricAlgorithm Algorithm
		{
			get
			{
				TScSymmetricAlgorithm Result = 0;

				Result = FAlgorithm;
				return Result;
			}
			set
			{
				FAlgorithm = value;
			}
		}
		[Browsable(true)]
		public string Password
		{
			get
			{
				string Result = null;

				Result = FPassword;
				return Result;
			}
			set
			{
				FPassword = value;
			}
		}
		/// <summary>
		/// Setting Path trims the value and invalidates the storage when it changes.
		/// </summary>
		public string Path
		{
			get
			{
				string Result = null;

				Result = FPath;
				return Result;
			}
			set
			{
				SetPath(value);
			}
		}
		public bool stored_Path()
		{
			bool Result = false;

			Result = false;
			return Result;
		}
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class FileStorageFactory : TScStorage.StorageClass
		{
			/// <summary>
			/// Ties this factory to TScFileStorage instances.
			/// </summary>
			public FileStorageFactory()
			{
				FInstanceTypeHandle = typeof(TScFileStorage).TypeHandle;
				FClassParent = TScStorage.StorageClass.rz;
			}
			static FileStorageFactory()
			{
				// The single shared instance is the class reference that AssignTo tests the target
				// against.
				FileStorageInstance = new TScFileStorage.FileStorageFactory();
			}
			public override object CreateOwnedInstance(System.ComponentModel.Component AOwner)
			{
				object Result = null;

				Result = new TScFileStorage(AOwner);
				return Result;
			}
		}
	}
	[TUnitName("JallaRel.SecureBridge.ScBridge")]
	public partial class TScRegStorage : TScStorage
	{
		/// <summary>
		/// The comparison uses the raw value but the trimmed value is stored, the same way SetPath
		/// does.
		/// </summary>
		internal void SetKeyPath([In] string Value)
		{
			string S = null;

			S = Value;
			if (!string.Equals(S, FKeyPath))
			{
				FKeyPath = SysUtils.Trim(S);
				Invalidate();
			}
		}
		/// <summary>
		/// Returns the registry root handle reinterpreted as an unsigned 32-bit value.
		/// </summary>
		internal uint GetRootKey()
		{
			uint Result = 0;

			Result = (uint)FRegistry.RootKey.ToInt32();
			return Result;
		}
		/// <summary>
		/// Copies the settings, including root key and key path, to another registry storage.
		/// KeyPath goes through its setter so the target trims it and invalidates itself.
		/// </summary>
		protected internal override void AssignTo(System.MarshalByRefObject Dest)
		{
			if (ScUtils.IsClass(Dest, TScRegStorage.RegStorageFactory.RegStorageInstance))
			{
				((TScRegStorage)(Dest)).FReadOnly = FReadOnly;
				((TScRegStorage)(Dest)).FAlgorithm = FAlgorithm;
				((TScRegStorage)(Dest)).FPassword = FPassword;
				((TScRegStorage)(Dest)).RootKey = RootKey;
				((TScRegStorage)(Dest)).KeyPath = KeyPath;
			}
			else
			{
				base.AssignTo(Dest);
			}
		}
		protected internal override void DefineProperties(Borland.Vcl.TFiler Filer)
		{
			base.DefineProperties(Filer);

			// KeyPath is streamed only when it differs from the default the constructor sets.
			Filer.DefineProperty("KeyPath", ReadKeyPath, WriteKeyPath, !string.Equals(FKeyPath, "\\SOFTWARE\\JallaRel\\SecureBridge\\"));
		}
		protected internal void ReadKeyPath(Borland.Vcl.TReader Reader)
		{
			FKeyPath = Reader.ReadString();
		}
		protected internal void WriteKeyPath(Borland.Vcl.TWriter Writer)
		{
			Writer.WriteString(FKeyPath);
		}
		/// <summary>
		/// Maps a key, user or certificate to its value name and a per-type subkey under KeyPath.
		/// Other types hit the assert and leave both ref values unchanged.
		/// </summary>
		protected internal void GetObjKeyPath(object Obj, ref string CurKeyPath, ref string KeyName)
		{
			if (ScUtils.IsClass(Obj, TScKey.KeyMetaclass.Default2))
			{
				KeyName = ((TScKey)(Obj)).KeyName;
				CurKeyPath = FKeyPath + "\\Keys";
			}
			else if (ScUtils.IsClass(Obj, TScUser.SecureUserClass.Prototype))
			{
				KeyName = ((TScUser)(Obj)).UserName;
				CurKeyPath = FKeyPath + "\\Users";
			}
			else if (ScUtils.IsClass(Obj, TScCertificate.CertificateClass.CertificateClassRef))
			{
				KeyName = ((TScCertificate)(Obj)).CertName;
				CurKeyPath = FKeyPath + "\\Certificates";
			}
			else
			{
				System.Diagnostics.Debug.Assert(false, "Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\ScBridge.pas", 4677);
			}
		}
		/// <summary>
		/// Opens the type's subkey read-only, reads the value named after the object, closes the
		/// key, then decrypts with the current Algorithm and Password.
		/// </summary>
		protected internal override void Load(object Obj)
		{
			string CurKeyPath = null;
			string KeyName = null;
			byte[] Data = null;

			GetObjKeyPath(Obj, ref CurKeyPath, ref KeyName);
			if (!FRegistry.OpenKeyReadOnly(CurKeyPath))
			{
				throw new EScError(RTTI.GetResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SKeyPathNotFound"));
			}
			try
			{
				if (FRegistry.ValueExists(KeyName))
				{
					// String values are converted to ASCII bytes; anything else is read as binary
					// data.
					if (FRegistry.GetDataType(KeyName) == TRegDataType.rdString)
					{
						Data = Encoding.ASCII.GetBytes(FRegistry.ReadString(KeyName));
					}
					else
					{
						// Math.Max turns a negative reported size into an empty buffer instead of
						// an invalid array length.
						Array.Resize(ref Data, Math.Max(FRegistry.GetDataSize(KeyName), 0));
						FRegistry.ReadBinaryData(KeyName, Data, Data != null ? Data.Length : 0);
					}
				}
				else
				{
					throw new EScError(RTTI.GetResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SObjNotFound"));
				}
			}
			finally
			{
				FRegistry.CloseKey();
			}
			LoadFromEncData(Obj, Data, Algorithm, Password);
		}
		/// <summary>
		/// Encrypts first, then opens the subkey with full access, creating it if absent. The data
		/// is always written as a binary value.
		/// </summary>
		protected internal override void Save(object Obj)
		{
			string CurKeyPath = null;
			string KeyName = null;
			byte[] Data = null;

			CheckReadOnly();
			GetObjKeyPath(Obj, ref CurKeyPath, ref KeyName);
			Data = SaveToEncData(Obj, Algorithm, Password);
			// Access is a setting on the shared registry object, so it also applies to later
			// OpenKey calls on this storage.
			FRegistry.Access = Borland.Vcl.Units.Windows.KEY_ALL_ACCESS;
			SysUtils.Win32Check(FRegistry.OpenKey(CurKeyPath, true));
			try
			{
				FRegistry.WriteBinaryData(KeyName, Data, Data != null ? Data.Length : 0);
			}
			finally
			{
				FRegistry.CloseKey();
			}
		}
		/// <summary>
		/// A missing subkey makes the delete a silent no-op.
		/// </summary>
		protected internal override void Delete(object Obj)
		{
			string CurKeyPath = null;
			string KeyName = null;

			CheckReadOnly();
			GetObjKeyPath(Obj, ref CurKeyPath, ref KeyName);
			FRegistry.Access = Borland.Vcl.Units.Windows.KEY_ALL_ACCESS;
			if (FRegistry.OpenKey(CurKeyPath, false))
			{
				FRegistry.DeleteValue(KeyName);
				FRegistry.CloseKey();
			}
		}
		/// <summary>
		/// Requires both names, an existing subkey, an existing source value and a free target
		/// name. Any failure raises an exception after the key is closed.
		/// </summary>
		protected internal override void Rename(object Obj, [In] string NewName)
		{
			string CurKeyPath = null;
			string KeyName = null;
			string NewKeyName = null;

			CheckReadOnly();
			GetObjKeyPath(Obj, ref CurKeyPath, ref KeyName);
			if (string.IsNullOrEmpty(KeyName) || string.IsNullOrEmpty(NewName))
			{
				throw new EScError(RTTI.GetResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNullName"));
			}
			NewKeyName = NewName;
			FRegistry.Access = Borland.Vcl.Units.Windows.KEY_ALL_ACCESS;
			if (!FRegistry.OpenKey(CurKeyPath, false))
			{
				throw new EScError(RTTI.GetResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SKeyPathNotFound"));
			}
			try
			{
				if (!FRegistry.ValueExists(KeyName))
				{
					throw new EScError(RTTI.GetResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SObjNotFound"));
				}
				if (FRegistry.ValueExists(NewName))
				{
					throw EScError.CreateFmt(EScError.EScErrorFactory.General, RTTI.GetResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SObjExists"), new object[] { NewName });
				}
				FRegistry.RenameValue(KeyName, NewKeyName);
			}
			finally
			{
				FRegistry.CloseKey();
			}
		}
		/// <summary>
		/// Chooses the subkey from the type string and fills List with its value names. A missing
		/// subkey leaves the list empty.
		/// </summary>
		protected internal override void GetNames([In] string ObjType, Borland.Vcl.TStrings List)
		{
			string CurKeyPath = null;

			if (string.Equals(ObjType, TScKey.GetType(TScKey.KeyMetaclass.Default2)))
			{
				CurKeyPath = FKeyPath + "\\Keys";
			}
			else if (string.Equals(ObjType, TScUser.GetType(TScUser.SecureUserClass.Prototype)))
			{
				CurKeyPath = FKeyPath + "\\Users";
			}
			else if (string.Equals(ObjType, TScCertificate.GetType(TScCertificate.CertificateClass.CertificateClassRef)))
			{
				CurKeyPath = FKeyPath + "\\Certificates";
			}
			else
			{
				System.Diagnostics.Debug.Assert(false, "Assertion failure", @"D:\Projects\Delphi\SecureBridge\Source\ScBridge.pas", 4854);
			}
			List.BeginUpdate();
			try
			{
				if (FRegistry.OpenKeyReadOnly(CurKeyPath))
				{
					FRegistry.GetValueNames(List);
				}
				else
				{
					List.Clear();
				}
			}
			finally
			{
				// CloseKey runs even when the open failed, before the batched list update ends.
				FRegistry.CloseKey();
				List.EndUpdate();
			}
		}
		/// <summary>
		/// The registry object created here belongs to this storage and is freed in Dispose.
		/// </summary>
		public TScRegStorage(System.ComponentModel.Component AOwner) : base(AOwner)
		{
			FKeyPath = "\\SOFTWARE\\JallaRel\\SecureBridge\\";
			FAlgorithm = TScSymmetricAlgorithm.saTripleDES;
			FRegistry = new Borland.Vcl.TRegistry();
		}
		/// <summary>
		/// The Disposed_ flag makes a second Dispose call do nothing, so the registry object is
		/// freed only once.
		/// </summary>
		public override void Dispose()
		{
			if (!Disposed_)
			{
				FRegistry.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}
		/// <summary>
		/// Same re-encryption scheme as the file storage: each key and each user is loaded with the
		/// old password, saved under a free temporary value name with the new one, the original is
		/// deleted and the temporary renamed back. The old password is restored if any step throws.
		/// </summary>
		public void ChangePassword([In] string NewPassword)
		{
			CheckReadOnly();
			TScKey exKey = null;
			TScUser exUser = null;
			Borland.Vcl.TStringList keyList = null;
			int I = 0;
			string tmp = null;
			string OldPassword = null;

			if (!string.Equals(Password, NewPassword))
			{
				exKey = null;
				exUser = null;
				keyList = new Borland.Vcl.TStringList();
				try
				{
					OldPassword = Password;
					try
					{
						exKey = new TScKey(null);
						GetNames(TScKey.GetType(TScKey.KeyMetaclass.Default2), keyList);
						exKey.KeyName = "_tmp";
						for (; keyList.IndexOf(exKey.KeyName) >= 0;)
						{
							exKey.KeyName = "_" + exKey.KeyName;
						}
						tmp = exKey.KeyName;
						for (I = 0; I < keyList.Count; I++)
						{
							Password = OldPassword;
							exKey.KeyName = keyList.get_Strings(I);
							Load(exKey);
							Password = NewPassword;
							exKey.KeyName = tmp;
							exKey.FReady = true;
							Save(exKey);
							exKey.KeyName = keyList.get_Strings(I);
							Delete(exKey);
							exKey.KeyName = tmp;
							Rename(exKey, keyList.get_Strings(I));
						}
						exUser = new TScUser(null);
						GetNames(TScUser.GetType(TScUser.SecureUserClass.Prototype), keyList);
						exUser.UserName = "_tmp";
						for (; keyList.IndexOf(exUser.UserName) >= 0;)
						{
							exUser.UserName = "_" + exUser.UserName;
						}
						tmp = exUser.UserName;
						for (I = 0; I < keyList.Count; I++)
						{
							Password = OldPassword;
							exUser.UserName = keyList.get_Strings(I);
							Load(exUser);
							Password = NewPassword;
							exUser.UserName = tmp;
							Save(exUser);
							exUser.UserName = keyList.get_Strings(I);
							Delete(exUser);
							exUser.UserName = tmp;
							Rename(exUser, keyList.get_Strings(I));
						}
					}
					catch (Exception)
					{
						Password = OldPassword;
						throw;
					}
					Password = NewPassword;
				}
				finally
				{
					keyList.Free();
					exKey.Free();
					exUser.Free();
				}
			}
		}
		/// <summary>
		/// Removes the keys, users and certificates subkeys and then invalidates the storage.
		/// </summary>
		public override void DeleteStorage()
		{
			CheckReadOnly();
			FRegistry.DeleteKey(FKeyPath + "\\Keys");
			FRegistry.DeleteKey(FKeyPath + "\\Users");
			FRegistry.DeleteKey(FKeyPath + "\\Certificates");
			Invalidate();
		}
		[DefaultValue((short)0)]
		[Browsable(true)]
		public TScSymmetricAlgorithm Algorithm
		{
			get
			{
				TScSymmetricAlgorithm Result = 0;

				Result = FAlgorithm;
				return Result;
			}
			set
			{
				FAlgorithm = value;
			}
		}
		[Browsable(true)]
		public string Password
		{
			get
			{
				string Result = null;

				Result = FPassword;
				return Result;
			}
			set
			{
				FPassword = value;
			}
		}
		public string KeyPath
		{
			get
			{
				string Result = null;

				Result = FKeyPath;
				return Result;
			}
			set
			{
				SetKeyPath(value);
			}
		}
		public bool stored_KeyPath()
		{
			bool Result = false;

			Result = false;
			return Result;
		}
		[DefaultValue(unchecked((int)2147483649))]
		[Browsable(true)]
		public uint RootKey
		{
			get
			{
				uint Result = 0;

				Result = GetRootKey();
				return Result;
			}
			[param: In]
			set
			{
				// Changing RootKey is delegated to SetRootKey.
				SetRootKey(value);
			}
		}
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class RegStorageFactory : TScStorage.StorageClass
		{
			/// <summary>
			/// Ties this factory to TScRegStorage instances.
			/// </summary>
			public RegStorageFactory()
			{
				FInstanceTypeHandle = typeof(TScRegStorage).TypeHandle;
				FClassParent = TScStorage.StorageClass.rz;
			}
			static RegStorageFactory()
			{
				// The single shared instance is the class reference that AssignTo checks the
				// target against.
				RegStorageInstance = new TScRegStorage.RegStorageFactory();
			}
			public override object CreateOwnedInstance(System.ComponentModel.Component AOwner)
			{
				object Result = null;

				Result = new TScRegStorage(AOwner);
				return Result;
			}
		}
	}
}
