/*
 * Runs an object search as an asynchronous UI operation over a locked database connection.
 * ConnectionSupport must be set before the operation starts, because setting it creates the
 * command that OnStart binds to the locked connection. DoWork calls the search delegate, which
 * reports each checked object through StatusBarText. Afterwards DoWork hands the connection back
 * through UnlockConnection, invoked on the operation's target. DoCancel cancels the command while
 * it runs.
 */
using JallaRel.DbTools.Utils;
using System;

namespace JallaRel.DbTools
{
	internal class FindObjectOperation : AsyncUIOperation
	{
		private IDbCommandWrapper _command;

		private readonly FindObjectDelegate _findObject;

		private string _searchMode;

		private IDataConnectionSupport _connectionSupport;

		private int _matchCount;

		private UnlockIDbConnectionHandler _unlockConnectionHandler;

		public IDbCommandWrapper Command
		{
			get
			{
				return this._command;
			}
			set
			{
				this._command = value;
			}
		}

		public int MatchCount
		{
			get
			{
				return this._matchCount;
			}
		}

		public IDataConnectionSupport ConnectionSupport
		{
			get
			{
				return this._connectionSupport;
			}
			set
			{
				if (this._connectionSupport != value)
				{
					this._connectionSupport = value;
					// A new command with empty text replaces the old one only when the support
					// object actually changes, so assigning the same instance again keeps the
					// current command.
					this._command = this._connectionSupport.CreateCommand(string.Empty);
				}
			}
		}

		public string SearchMode
		{
			get
			{
				return this._searchMode;
			}
			set
			{
				this._searchMode = value;
			}
		}

		public FindObjectOperation(FindObjectDelegate findObject, string searchMode)
		{
			base.name = ConfigRes.FindObjectOperationName;
			this._searchMode = searchMode;
			this._findObject = findObject;
			this._unlockConnectionHandler = new UnlockIDbConnectionHandler(this.UnlockConnection);
		}

		/// <summary>
		/// Counts matches across calls and rewrites the status text for the current search mode.
		/// For data searches the text also ends with ": schema.name" of the object just checked. A
		/// mode that matches none of the three names leaves the text unchanged.
		/// </summary>
		public void StatusBarText(string schema, string name, bool isFound)
		{
			if (isFound)
			{
				this._matchCount++;
			}
			if (this._searchMode == SR.FindObjectForm_ObjectType_Name)
			{
				base.StatusText = string.Format(SR.FindObjectForm_SearchStatusName, this._matchCount);
				return;
			}
			if (this._searchMode == SR.FindObjectForm_ObjectType_Source)
			{
				base.StatusText = string.Format(SR.FindObjectForm_SearchStatusSource, this._matchCount);
				return;
			}
			if (this._searchMode == SR.FindObjectForm_ObjectType_Data)
			{
				base.StatusText = string.Concat(new string[]
				{
					string.Format(SR.FindObjectForm_SearchStatusData, this._matchCount),
					": ",
					schema,
					".",
					name
				});
			}
		}

		protected override bool OnStart()
		{
			bool result;
			try
			{
				this._connectionSupport.Open();
				this._command.Connection = this._connectionSupport.LockIDbConnection();
				result = true;
			}
			catch (Exception e)
			{
				// The connection is released before the rethrow, and it is flagged as broken only
				// when the support object rates the error fatal.
				this.UnlockConnection(this._connectionSupport.IsFatalError(e));
				throw;
			}
			return result;
		}

		protected override void DoWork()
		{
			bool hasError = false;
			try
			{
				try
				{
					this._findObject();
				}
				catch (Exception e)
				{
					hasError = this._connectionSupport.IsFatalError(e);
					throw;
				}
			}
			finally
			{
				// Runs whether or not the search failed. The unlock goes through Target.Invoke
				// with the fatal-error flag, which stays false after success or after a non-fatal
				// failure.
				base.Target.Invoke(this._unlockConnectionHandler, new object[]
				{
					hasError
				});
			}
		}

		protected override void DoCancel()
		{
			// A command can be cancelled only while its connection is open; otherwise cancellation
			// is left to the base class.
			if (this.Command != null && this._command.Connection != null && this._command.Connection.State == System.Data.ConnectionState.Open)
			{
				this.Command.Cancel();
			}
			base.DoCancel();
		}

		private void UnlockConnection(bool hasError)
		{
			// A null connection means it was already released, so a second call does nothing.
			if (this._command.Connection != null)
			{
				this._connectionSupport.UnlockIDbConnection(this._command.Connection, hasError);
				this._command.Connection = null;
			}
		}
	}
}
