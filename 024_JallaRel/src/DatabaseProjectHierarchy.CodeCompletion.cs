/*
 * Builds code-completion data by parsing project .sql files in the background. Tasks go into a
 * queue shared by the UI thread and one worker thread, guarded by the queue's monitor. The worker
 * takes each task and asks the UI thread through CanUse whether it is still wanted. It then parses
 * the file with the shared childParser and posts the result back, where OnTaskCompleted adds it to
 * the completion repository. Starting a worker always stops the previous one first. EndRoleParse
 * restarts the worker if tasks arrived after it finished.
 */
using System;
using System.IO;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Vs;
using VelneNo.Syntax;

partial class DatabaseProjectHierarchy
{
	public class ParseTask
	{
		/// <summary>
		/// Returns null for a missing or non-.sql file. It also returns null for a file that
		/// already has a provider, unless forcedUpdate is set; a forced update reuses that
		/// provider, so the repository entry is refilled in place.
		/// </summary>
		public static ParseTask CreateParseTask(SqlSyntaxParser parser, FileItem fileItem, bool forcedUpdate)
		{
			if ( !File.Exists(fileItem.Path) || string.Compare( Path.GetExtension(fileItem.Path),".sql",true) != 0) return null;
			IDbCompletionProvider cp = (parser.CompletionRepository as CompletionRepository2).GetProviders()[fileItem.Path] as IDbCompletionProvider;
			if ( cp == null )
			{
				cp = parser.CreateCompletionProvider();
			}
			else if ( !forcedUpdate ) return null;

			return new ParseTask(cp, fileItem.Path, forcedUpdate);
		}

		private ParseTask(IDbCompletionProvider completionProvider, string moniker, bool forceReparse)
		{
			this.completionProvider = completionProvider;
			this.moniker = moniker;
			this.forceReparse = forceReparse;
		}

		public string Moniker { get { return moniker; } }
		public IDbCompletionProvider CompletionProvider { get { return completionProvider; } }
		public bool ForceReparse { get { return forceReparse;	} }

		private string 	moniker;
		private IDbCompletionProvider completionProvider;
		private bool	forceReparse;
	}

	private delegate bool ParseStepDelegate();
	private delegate void ParseDoneDelegate();

	/// <summary>
	/// Null until the first StartRoleParse, which fills it with a task for every file in the
	/// project tree.
	/// </summary>
	private Queue childParserTasks;
	private ParseTask currentTask;
	private Thread parserThread;
	private bool isParse;
	private ParseStepDelegate determineFunc;
	private ParseDoneDelegate endRoleParse;

	private void AddFileTask(FileItem fileItem, bool forcedUpdate)
	{
		ParseTask task = ParseTask.CreateParseTask(childParser, fileItem, forcedUpdate);
		if ( task == null ) return;

		// The worker holds this lock while it calls marshalControl.Invoke, which waits for the UI
		// thread. Polling in 10 ms steps and pumping messages lets that Invoke run instead of both
		// threads waiting on each other.
		while(!Monitor.TryEnter(childParserTasks, 10 ) )
			Application.DoEvents();
		try
		{
			childParserTasks.Enqueue(task);

		}
		finally
		{
			Monitor.Exit(childParserTasks);
		}
		// A running worker picks the new task up from the queue, so a worker is started only when
		// none runs.
		if ( !isParse ) StartRoleParse();
	}

	private void RemoveFileTask(FileItem fileItem)
	{
		if ( Fmap != null )
		{
			for ( int i = Fmap.Count - 1; i >= 0; i-- )
				if ( Fmap[i] == fileItem ) Fmap.RemoveAt(i);
		}

		completionRepository.GetProviders().Remove(fileItem.Path);

		while(!Monitor.TryEnter(childParserTasks, 10 ) )
			Application.DoEvents();
		try
		{
			// If the worker is on this file right now, restarting aborts it, so no result is
			// posted for the removed file.
			if ( currentTask != null && currentTask.Moniker == fileItem.Path)
				StartRoleParse();
		}
		finally
		{
			Monitor.Exit(childParserTasks);
		}
	}

	private void AddFolderTasks(FolderItem folder)
	{
		foreach (IFileSystemObject fso in folder)
		{
			if ( fso is FileItem )
			{
				ParseTask task = ParseTask.CreateParseTask(childParser, fso as FileItem, false);
				if ( task != null) childParserTasks.Enqueue(task);
			}
			else if ( fso is FolderItem )
				AddFolderTasks(fso as FolderItem);
		}
	}


	private void StartRoleParse()
	{
		if ( childParserTasks == null )
		{
			childParserTasks = new Queue();
			AddFolderTasks(root);
		}

		StopParsing();

		parserThread = new Thread(new ThreadStart(RoleParse));
		parserThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
		parserThread.Name = "ProjectParser";
		parserThread.Start();
		isParse = true;
	}

	private void StopParsing()
	{
		isParse = false;
		if (parserThread != null)
		{
			if ( parserThread.IsAlive)
			{
				parserThread.Abort();
				while(parserThread.IsAlive)
					Thread.Sleep(5);
			}
			parserThread = null;
		}
		currentTask = null;
	}

	/// <summary>
	/// Runs on the UI thread for each dequeued task. The task goes ahead only if its file is still
	/// in the tree (full path match), exists, and is either forced or has no provider yet. It also
	/// copies the current database into the task's provider, even when it rejects the task.
	/// </summary>
	private bool CanUse()
	{
		if ( currentTask == null ) return true;
		if ( disposed) return true;
		FileItem fileItem = FindFileInFolder(root, currentTask.Moniker, false);
		bool result = fileItem != null &&
			fileItem.Exists &&
			( currentTask.ForceReparse  || !completionRepository.GetProviders().Contains(currentTask.Moniker));
		currentTask.CompletionProvider.CurrentDatabase = CurrentDatabase;
		return result;
	}

	private void OnTaskCompleted(object sender, ParseTaskCompleteArgs e)
	{
		// While the flag is false, OnRepositoryUpdated starts no tree refresh, so single results
		// do not each refresh the tree; OnPkgRepaired turns it back on.
		fIsWritingError = false;
		completionRepository.AddProvider(e.Moniker, e.CompletionProvider);
	}

	private void EndRoleParse()
	{
		isParse = false;
		if ( disposed ) return;
		if ( Reparsed != null ) Reparsed(this, EventArgs.Empty);
		if ( childParserTasks.Count > 0 ) StartRoleParse();
	}

	/// <summary>
	/// Posts the previous result, then dequeues until CanUse accepts a task. With the queue [a, b]
	/// where a left the project, a is dropped, b becomes currentTask, and true is returned.
	/// </summary>
	private bool ProduceChildParser(bool sendResult)
	{
		bool result = false;
		lock (childParserTasks)
		{
			if ( sendResult )
				marshalControl.BeginInvoke(ParseTaskComplete, new object[] {this, new ParseTaskCompleteArgs(currentTask.CompletionProvider, currentTask.Moniker)});
			currentTask = null;
			while (childParserTasks.Count > 0)
			{
				currentTask  = childParserTasks.Dequeue() as ParseTask;
				if ( (bool)marshalControl.Invoke(determineFunc) ) break;
				currentTask = null;
			}
			result = currentTask != null;
		}
		return result;
	}

	private void RoleParse()
	{
		bool sendResult = false;
		// sendResult carries the previous file's success into the next call, so the last parsed
		// file is posted by the call that finds the queue empty.
		while ( ProduceChildParser(sendResult) )
		{
			StreamReader reader = null;
			try
			{
				reader = new StreamReader(currentTask.Moniker, FileUtils.GetFileEncoding(currentTask.Moniker) );
				childParser.AttachCompletionProvider( currentTask.CompletionProvider, currentTask.Moniker);
				childParser.Strings = new StringList(reader);
				reader.Close();
				childParser.ReparseText();
				sendResult = true;
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
				// Logs the failure and moves on to the next file without posting a result for
				// this one.
				sendResult = false;
			}
			finally
			{
				if (reader != null) reader.Close();
			}
			if (disposed) return;
		}

		marshalControl.BeginInvoke(endRoleParse);
	}
}
