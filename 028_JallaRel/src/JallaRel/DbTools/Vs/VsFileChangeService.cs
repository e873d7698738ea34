/*
 * Tracks files through the shell's file change service and reports their changes as FileSystem
 * events. AddFile subscribes one file at a time, keyed by its lower-case path, so spellings that
 * differ only in letter case share one entry; RemoveFile and IgnoreFile find that entry and use
 * its cookie. When the shell calls FilesChanged, each change becomes a delete, rename or change
 * event, unless raising events is switched off.
 */
using System;
namespace JallaRel.DbTools.Vs
{
    using System.Collections;
    using System.IO;
    using Microsoft.VisualStudio.Shell.Interop;

    internal sealed class VsFileChangeService : IFileChangeService, IVsFileChangeEvents, IService
    {
        /// <summary>
        /// Obtained from the package in the constructor; every subscribe, unsubscribe and ignore
        /// call goes through it.
        /// </summary>
        private IVsFileChangeEx _changeEx;
        private FileSystemEventHandler _changedEvent;
        private FileSystemEventHandler _deletedEvent;
        private RenamedEventHandler _renamedEvent;
        /// <summary>
        /// Read by FilesChanged below; no events are raised while it is cleared.
        /// </summary>
        private bool _IsEnabled = true;
        /// <summary>
        /// Maps a lower-cased file name to its TrackFile; lower-casing makes lookups
        /// case-insensitive.
        /// </summary>
        private Hashtable _files = new Hashtable();

        /// <summary>
        /// Keeps the path as first given, which IgnoreFile passes back to the shell, and the cookie
        /// that identifies the subscription.
        /// </summary>
        private class TrackFile
        {
            public string FileName;
            public uint Cookie;

            public TrackFile(string fileName, uint cookie)
            {
                FileName = fileName;
                Cookie = cookie;
            }
        }

        public VsFileChangeService(DbToolsPackage package)
        {
            _changeEx = package.GetVsService(
                typeof(SVsFileChangeEx), typeof(IVsFileChangeEx)) as IVsFileChangeEx;
        }

        #region IFileChangeService Members

        public bool EnableRaisingEvents
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                _IsEnabled = value;
            }
        }

        public void AddFile(string fileName)
        {
            // A name already tracked, in any letter case, is not subscribed again.
            if (FindFile(fileName) != null)
                return;

            uint cookie = 0;
            // Requests notice of add, delete, attribute, time-stamp and size changes.
            int hr = _changeEx.AdviseFileChange(fileName, (uint)_VSFILECHANGEFLAGS.VSFILECHG_Add |
                (uint)_VSFILECHANGEFLAGS.VSFILECHG_Del | (uint)_VSFILECHANGEFLAGS.VSFILECHG_Attr |
                (uint)_VSFILECHANGEFLAGS.VSFILECHG_Time | (uint)_VSFILECHANGEFLAGS.VSFILECHG_Size,
                this, out cookie);

            // A failing HRESULT leaves the file untracked, and no error reaches the caller.
            if (hr != 0)
                return;

            _files.Add(fileName.ToLower(), new TrackFile(fileName, cookie));
        }

        public void RemoveFile(string fileName)
        {
            TrackFile file = FindFile(fileName);
            if (file != null)
            {
                // The subscription is cancelled with the stored cookie before the entry is
                // dropped.
                _changeEx.UnadviseFileChange(file.Cookie);
                _files.Remove(fileName.ToLower());
            }
        }

        public void IgnoreFile(string fileName, bool ignore)
        {
            TrackFile file = FindFile(fileName);
            if (file != null)
            {
                // The shell takes a nonzero flag to ignore the file and zero to resume
                // notifications.
                _changeEx.IgnoreFile(file.Cookie, file.FileName, ignore ? 1 : 0);
            }
        }

        public void Unload()
        {
        }

        private TrackFile FindFile(string fileName)
        {
            return (TrackFile)_files[fileName.ToLower()];
        }

        public event FileSystemEventHandler FileChanged
        {
            // Each event accessor here locks on the instance, so concurrent adds and removes of
            // handlers are serialized.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _changedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _changedEvent -= value;
            }
        }

        public event FileSystemEventHandler FileDeleted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _deletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _deletedEvent -= value;
            }
        }

        public event RenamedEventHandler FileRenamed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _renamedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _renamedEvent -= value;
            }
        }
        #endregion

        #region IVsFileChangeEvents Members
        public int DirectoryChanged(string pszDirectory)
        {
            // Directory notifications are ignored; 0 is S_OK for the shell.
            return 0;
        }

        public int FilesChanged(uint cChanges, string[] rgpszFile, uint[] rggrfChange)
        {
            if (!_IsEnabled)
                return 0;

            // The arrays are read in parallel: file i changed in the ways flagged in
            // rggrfChange[i].
            for (int i = 0; i < cChanges; i++)
            {
                string pszFile = rgpszFile[i];
                uint grfChange = rggrfChange[i];

                // Delete wins when several flags are set. Otherwise an Add is reported as a rename
                // whose old and new names are the same path, and any other flag combination, such
                // as time or size, is reported as a change.
                if ((grfChange & (uint)_VSFILECHANGEFLAGS.VSFILECHG_Del) != 0)
                {
                    // Each event is raised only if it has subscribers; the full path is passed as
                    // the name and its directory as the directory.
                    if (_deletedEvent != null)
                        _deletedEvent(this, new FileSystemEventArgs(
                            WatcherChangeTypes.Deleted, Path.GetDirectoryName(pszFile), pszFile));
                }
                else if ((grfChange & (uint)_VSFILECHANGEFLAGS.VSFILECHG_Add) != 0)
                {
                    if (_renamedEvent != null)
                        _renamedEvent(this, new RenamedEventArgs(
                            WatcherChangeTypes.Renamed, Path.GetDirectoryName(pszFile), pszFile, pszFile));
                }
                else
                {
                    if (_changedEvent != null)
                        _changedEvent(this, new FileSystemEventArgs(
                            WatcherChangeTypes.Changed, Path.GetDirectoryName(pszFile), pszFile));
                }
            }
            return 0;
        }
        #endregion
    }
}
