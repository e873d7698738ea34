/*
 * Watches single files, one FileSystemWatcher per file keyed by its FileInfo, and passes their
 * change, delete and rename notifications to subscribers on the marshal control's thread. While
 * EnableRaisingEvents is false, notifications are instead queued by full path, keeping only the
 * newest one per path; switching it back to true replays and clears the queue. OnEvent drops a
 * notification whose path is already being dispatched, so one path is not delivered twice at once.
 * AddFile, RemoveFile and IgnoreFile all find entries by comparing full paths without regard to
 * case.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Implements IFileChangeService
	/// </summary>
	
	public class FileChangeService : IFileChangeService
	{
		#region Properties
		
		/// <summary>
		/// Setting the current value does nothing; only a change reaches Activate, so the queue is
		/// replayed only on a switch from false to true.
		/// </summary>
		public bool EnableRaisingEvents
		{
			get
			{
				return enableRaisingEvents;
			}

			set
			{
				if (value == enableRaisingEvents)
				{
					return;
				}

				Activate(value);
			}
		}

		#endregion

		#region Constructors
		
        /// <summary>
        /// The control serves as each watcher's SynchronizingObject and as the target of Invoke
        /// when events are dispatched.
        /// </summary>
        public FileChangeService(Control marshalControl)
		{
			this.marshalControl = marshalControl;
		}
		
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Null or empty names are ignored. The name is lowercased before it becomes the key.
		/// </summary>
		public void AddFile(string fileName)
		{
			// don't try to process invalid names
			if (fileName == null || fileName.Equals(string.Empty))
			{
				return;
			}
			
			// CreateFileInfo runs outside the try below, so an invalid name escapes as
			// ArgumentException, while failures inside the try are swallowed.
			FileInfo newObject = CreateFileInfo(fileName.ToLower());
			FileSystemWatcher watcher = null;
			
			lock (fileSystemWatchers.SyncRoot)
			{
				// Any exception inside this try, such as creating a watcher for a directory that
				// does not exist, is swallowed and the file stays unwatched.
				try
				{
					// don't add it if it is already there - we don't want to watch twice
					foreach (FileInfo existinfObject in fileSystemWatchers.Keys)
					{
						// Matching ignores case, so "A.txt" and "a.txt" in one folder count as one
						// file.
						if (IsTheSameFile(newObject, existinfObject)) return;
					}
					
					// add it
					watcher = CreateFileSystemWatcher(newObject.DirectoryName, newObject.Name);
					
					fileSystemWatchers.Add(newObject, watcher);
				}
				catch(Exception)
				{
				}
			}
		}
		
		public void RemoveFile(string fileName)
		{
			// don't try to process invalid names
			if (fileName == null || fileName.Equals(string.Empty))
			{
				return;
			}
			
			FileInfo searchedObject = CreateFileInfo(fileName);
			
			lock (fileSystemWatchers.SyncRoot)
			{
				try
				{
					// The scan restarts after each removal because a Hashtable cannot be changed
					// while it is being enumerated; the loop ends once a full pass finds no match.
					bool found = true;
					
					// get rid of all copies
					while (found)
					{
						FileInfo objectToRemove = null;
						found = false;
						
						// look for an existing entry - entry is removed when found
						foreach (FileInfo existingObject in fileSystemWatchers.Keys)
						{
							if (IsTheSameFile(searchedObject, existingObject))
							{
								objectToRemove = existingObject;
								found = true;
								
								break;
							}
						}
						
						// if found, remove ist
						if (objectToRemove != null)
						{
							FileSystemWatcher watcher = (FileSystemWatcher)fileSystemWatchers[objectToRemove];
							watcher.EnableRaisingEvents = false;
							watcher.Dispose();
							
							fileSystemWatchers.Remove(objectToRemove);
						}
					}
				}
				catch(Exception)
				{
				}
			}
		}
		
		/// <summary>
		/// Turns the matching watcher's own raising on or off. Unlike the service-wide flag, this
		/// does not queue an ignored file's changes for later, since its watcher reports nothing.
		/// </summary>
		public void IgnoreFile(string fileName, bool ignore)
		{
			// don't try to process invalid names
			if (fileName == null || fileName.Equals(string.Empty))
			{
				return;
			}
			
			FileInfo searchedObject = CreateFileInfo(fileName);
			
			try
			{
				foreach (FileInfo existingObject in fileSystemWatchers.Keys)
				{
					if (IsTheSameFile(searchedObject, existingObject))
					{
						FileSystemWatcher watcher = (FileSystemWatcher)fileSystemWatchers[existingObject];
						
						if (watcher != null)
						{
							watcher.EnableRaisingEvents = !ignore;
						}
					}
				}
			}
			catch(Exception)
			{
			}
		}
		
		/// <summary>
		/// The watcher filters on the exact file name inside its directory, uses notifyFilter, and
		/// raises its events on the marshal control's thread.
		/// </summary>
		private FileSystemWatcher CreateFileSystemWatcher(string pathName, string fileName)
		{
			FileSystemWatcher watcher = new FileSystemWatcher(pathName, fileName);

			watcher.SynchronizingObject = marshalControl;
			watcher.EnableRaisingEvents = true;
			watcher.Filter = fileName;
			watcher.Path = pathName;
			watcher.NotifyFilter = notifyFilter;
			watcher.IncludeSubdirectories = includeSubdirectories;

			watcher.Changed += new FileSystemEventHandler(OnChanged);
			watcher.Deleted += new FileSystemEventHandler(OnDeleted);
			watcher.Renamed += new RenamedEventHandler(OnRenamed);
			
			return watcher;
		}
		
		/// <summary>
		/// The flag changes under the watcher table lock; when it is turned on, queued events are
		/// replayed straight away.
		/// </summary>
		private void Activate(bool toActivate)
		{
			lock (fileSystemWatchers.SyncRoot)
			{
				try
				{
					enableRaisingEvents = toActivate;
				
					if (toActivate)
					{
						ProcessOutstandingEvents();
					}
				}
				catch(Exception)
				{
				}
			}
		}

		/// <summary>
		/// Any failure while constructing the FileInfo becomes an ArgumentException, with the
		/// original as inner exception.
		/// </summary>
		private FileInfo CreateFileInfo(string fileName)
		{
			try
			{
				return new FileInfo( fileName );
			}
			catch (Exception e)
			{
				throw new ArgumentException("Name of file is not valid.", e);
			}
		}
		
		/// <summary>
		/// A null on either side never matches; otherwise full paths are compared without regard to
		/// case.
		/// </summary>
		private bool IsTheSameFile(FileInfo firstObject, FileInfo secondObject)
		{
			// don't try to process invalid names
			if (firstObject == null || secondObject == null)
			{
				return false;
			}
			
			return string.Compare(firstObject.FullName, secondObject.FullName, true) == 0;
		}
		
		private bool IsTheSameEvent(EventArgs firstArgs, EventArgs secondArgs)
		{
			// don't try to process invalid names
			if (firstArgs == null || secondArgs == null)
			{
				return false;
			}
			
			// different types => different event
			if (!firstArgs.GetType().Equals(secondArgs.GetType()))
			{
				return false;
			}
			
			if (firstArgs is FileSystemEventArgs)
			{
				FileSystemEventArgs firstFileSystemArgs = (FileSystemEventArgs)firstArgs;
				FileSystemEventArgs secondFileSystemArgs = (FileSystemEventArgs)secondArgs;
				
				return firstFileSystemArgs.ChangeType.Equals(secondFileSystemArgs.ChangeType) &&
					firstFileSystemArgs.FullPath.Equals(secondFileSystemArgs.FullPath) &&
					firstFileSystemArgs.Name.Equals(secondFileSystemArgs.Name);
			}
			else if (firstArgs is RenamedEventArgs)
			{
				RenamedEventArgs firstRenamedArgs = (RenamedEventArgs)firstArgs;
				RenamedEventArgs secondRenamedArgs = (RenamedEventArgs)secondArgs;
				
				return firstRenamedArgs.ChangeType.Equals(secondRenamedArgs.ChangeType) &&
					firstRenamedArgs.FullPath.Equals(secondRenamedArgs.FullPath) &&
					firstRenamedArgs.Name.Equals(secondRenamedArgs.Name) &&
					firstRenamedArgs.OldFullPath.Equals(secondRenamedArgs.OldFullPath) &&
					firstRenamedArgs.OldName.Equals(secondRenamedArgs.OldName);
			}
			
			return false;
		}
		
		/// <summary>
		/// Replays in the SortedList's key order, which is by full path, not by arrival. Each
		/// replay passes this service as sender instead of the originating watcher. An exception
		/// stops the replay silently, and then the queue is not cleared.
		/// </summary>
		private void ProcessOutstandingEvents()
		{
			// get all events
			lock (processedEventsSync.SyncRoot)
			{
				try
				{
					for (int i = 0; i < processedEventsSync.Count; i++)
					{
						PendingEvent eventInfo = (PendingEvent)processedEventsSync.GetByIndex( i );
						
						if (eventInfo != null)
						{
							OnEvent(eventInfo.GetDelegate(), new object[] { this, eventInfo.GetEventArgs() } );
						}
					}
					
					// then clear
					processedEventsSync.Clear();
				}
				catch(Exception)
				{
				}
			}
		}
		
		/// <summary>
		/// Synchronized locks on this instance, as the event accessors also do, so saving an event
		/// does not overlap a subscribe or unsubscribe.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void SaveEvent(object sender, Delegate delegateToUse, EventArgs eventArgs)
		{
			if (sender == null)
			{
				return;
			}
			
			string fullPath = string.Empty;
			
			// RenamedEventArgs derives from FileSystemEventArgs, so every event handled here takes
			// this branch.
			if (eventArgs is FileSystemEventArgs)
			{
				fullPath = ((FileSystemEventArgs)eventArgs).FullPath;
			}
			else if (eventArgs is RenamedEventArgs)
			{
				fullPath = ((RenamedEventArgs)eventArgs).FullPath;
			}

			if (eventArgs.Equals(string.Empty))
			{
				return;
			}

			// protect saving
			lock (processedEventsSync.SyncRoot)
			{
				try
				{
					// events other than FileSystemEventArgs can occur more than once
					// throw away the old copy
					if (eventArgs is FileSystemEventArgs)
					{
						// An earlier pending event for the same path is replaced, so only the
						// newest survives: a change followed by a delete of one file replays only
						// the delete.
						processedEventsSync.Remove(fullPath);
					}

					processedEventsSync.Add(fullPath, new PendingEvent(sender, delegateToUse, eventArgs));
				}
				catch (Exception)
				{
					return;
				}
			}
		}
		
		/// <summary>
		/// The second argument must be the event args. A notification whose path is already being
		/// dispatched is dropped, not queued. Delivery through Invoke is synchronous and happens
		/// only if the control's handle exists; otherwise the event is lost.
		/// </summary>
		private void OnEvent(Delegate delegateToUse, params object[] args)
		{
			FileSystemEventArgs eventArgs = args[1] as FileSystemEventArgs;
			
			lock (currentlyProcessedEvents.SyncRoot)
			{
				foreach (FileSystemEventArgs test in currentlyProcessedEvents)
				{
					if (test.FullPath.Equals(eventArgs.FullPath))
					{
						return;
					}
				}
			}
			
			// remember it
			lock(currentlyProcessedEvents.SyncRoot)
			{
				currentlyProcessedEvents.Add(eventArgs);
			}
			
			try
			{
			// send it
			if (delegateToUse != null && marshalControl != null)
			{
				if (marshalControl.IsHandleCreated)
				{
					marshalControl.Invoke(delegateToUse, args);
				}
			}
			
			}
			finally
			{
			// forget it
			lock(currentlyProcessedEvents.SyncRoot)
			{
				// The finally removes the marker even when a subscriber throws, so later events
				// for the path are not blocked.
				currentlyProcessedEvents.Remove(eventArgs);
			}
			}
		}
		
		/// <summary>
		/// While raising is on, the event is sent at once; otherwise it is queued together with the
		/// current subscriber delegate.
		/// </summary>
		private void OnChanged(object sender, FileSystemEventArgs args)
		{
			if (enableRaisingEvents)
			{
				OnEvent(fileChanged, new object[] { sender, args });
			}
			else
			{
				// The delegate value is stored as it is now. Adding to an event builds a new
				// delegate, so subscribers added after this point are not part of the replayed
				// call.
				SaveEvent(sender, fileChanged, args);
			}
		}
		
		private void OnDeleted(object sender, FileSystemEventArgs args)
		{
			if (enableRaisingEvents)
			{
				OnEvent(fileDeleted, new object[] { sender, args });
			}
			else
			{
				SaveEvent(sender, fileDeleted, args);
			}
		}
		
		private void OnRenamed(object sender, RenamedEventArgs args)
		{
			if (enableRaisingEvents)
			{
				OnEvent(fileRenamed, new object[] { sender, args });
			}
			else
			{
				SaveEvent(sender, fileRenamed, args);
			}
		}
		
		#endregion
		
		#region Events
		
		/// <summary>
		/// The accessors lock on this instance, matching SaveEvent.
		/// </summary>
		public event FileSystemEventHandler FileChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				fileChanged += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				fileChanged -= value;
			}
		}

		public event FileSystemEventHandler FileDeleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				fileDeleted += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				fileDeleted -= value;
			}
		}

		public event RenamedEventHandler FileRenamed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				fileRenamed += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				fileRenamed -= value;
			}
		}
		
		#endregion
		
		#region Fields
		
		// the set of all received but unprocessed events
		// SortedList<fullFileName, PendingEvent>; FileName - full name, PendingEvent - collected data
		private SortedList processedEventsSync = new SortedList();

		// the events currently being dispatched
		// ArrayList<FileSystemEventArgs>
		private ArrayList currentlyProcessedEvents = new ArrayList();

		// the watchers - one for each entry in the collection
		// Hashtable<FileInfo, FileSystemWatcher>
		private Hashtable fileSystemWatchers = new Hashtable();
		
        /// <summary>
        /// Combined subscriber delegates behind the three events; while one is null, OnEvent
        /// invokes nothing for that kind of event.
        /// </summary>
        private FileSystemEventHandler fileChanged;
        private FileSystemEventHandler fileDeleted;
        private RenamedEventHandler fileRenamed;

        // condition for enabling raising events
		private bool enableRaisingEvents = true;
		
		/// <summary>
		/// Given to every watcher: file name, last write and creation time changes.
		/// </summary>
		private NotifyFilters notifyFilter = 
				NotifyFilters.FileName 
				| NotifyFilters.LastWrite
				| NotifyFilters.CreationTime;

        private string basePath = string.Empty;

        private bool includeSubdirectories = false;

        private Control marshalControl;
        
		#endregion
	}
}
