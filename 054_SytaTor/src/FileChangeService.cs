using System;
using System.Collections;
using System.IO;

using Devart.SytaTor;

/// <summary>
/// Watches the files the shell has open: one watcher per file; changes to an ignored file, or
/// while EnableRaisingEvents is off, are not passed on. Events come on the watcher's thread and
/// are passed to the main window's thread.
/// </summary>
internal sealed class FileChangeService : IFileChangeService
{
	private readonly Hashtable watchers = new Hashtable(StringComparer.OrdinalIgnoreCase);
	private readonly Hashtable ignored = new Hashtable(StringComparer.OrdinalIgnoreCase);
	private bool enableRaisingEvents = true;

	public event FileSystemEventHandler FileChanged;
	public event FileSystemEventHandler FileDeleted;
	public event RenamedEventHandler FileRenamed;

	public bool EnableRaisingEvents
	{
		get { return enableRaisingEvents; }
		set { enableRaisingEvents = value; }
	}

	public void AddFile(string fileName)
	{
		string path = Path.GetFullPath(fileName);
		if (watchers.ContainsKey(path) || !Directory.Exists(Path.GetDirectoryName(path)))
			return;
		FileSystemWatcher watcher = new FileSystemWatcher(Path.GetDirectoryName(path), Path.GetFileName(path));
		watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size;
		watcher.Changed += delegate(object sender, FileSystemEventArgs e) { Raise(FileChanged, e); };
		watcher.Deleted += delegate(object sender, FileSystemEventArgs e) { Raise(FileDeleted, e); };
		watcher.Renamed += delegate(object sender, RenamedEventArgs e)
		{
			if (Passes(e.OldFullPath) && FileRenamed != null)
				Invoke(delegate { FileRenamed(this, e); });
		};
		watcher.EnableRaisingEvents = true;
		watchers[path] = watcher;
	}

	public void RemoveFile(string fileName)
	{
		string path = Path.GetFullPath(fileName);
		FileSystemWatcher watcher = (FileSystemWatcher)watchers[path];
		if (watcher != null)
		{
			watcher.Dispose();
			watchers.Remove(path);
		}
		ignored.Remove(path);
	}

	public void IgnoreFile(string fileName, bool ignore)
	{
		string path = Path.GetFullPath(fileName);
		if (ignore)
			ignored[path] = true;
		else
			ignored.Remove(path);
	}

	private bool Passes(string path)
	{
		return enableRaisingEvents && !ignored.ContainsKey(path);
	}

	private void Raise(FileSystemEventHandler handler, FileSystemEventArgs e)
	{
		if (handler != null && Passes(e.FullPath))
			Invoke(delegate { handler(this, e); });
	}

	private static void Invoke(System.Windows.Forms.MethodInvoker call)
	{
		System.ComponentModel.ISynchronizeInvoke target = ServiceManager.MarshalingControl as System.ComponentModel.ISynchronizeInvoke;
		if (target != null && target.InvokeRequired)
			target.BeginInvoke(call, null);
		else
			call();
	}
}
