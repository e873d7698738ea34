/*
 * Runs a caller-supplied search delegate as an asynchronous UI operation while a database
 * connection is locked onto its command. ConnectionSupport must be set before the operation
 * starts, because its setter creates the command that OnStart later binds to a locked connection.
 * DoWork runs the delegate and then releases the connection on the Target's thread, whether the
 * search succeeded or threw. DoCancel can interrupt a running command. The delegate can report
 * progress through StatusBarText, which keeps a running match count.
 */
#region Using

using System;
using System.Data;

#endregion

namespace JallaRel.DbTools
{
	internal class FindObjectOperation : JallaRel.DbTools.Utils.AsyncUIOperation
	{
		private IDbCommandWrapper command;
		readonly private FindObjectDelegate fFindObject;
		private string fSearchMode;
		private IDataConnectionSupport fConnectionSupport = null;
		private int fMatchCount;
		private UnlockIDbConnectionHandler fUnlockIDbConnectionHandler;

		public FindObjectOperation(FindObjectDelegate findObject, string searchMode)
		{
			this.name = JallaRel.DbTools.Utils.ConfigRes.FindObjectOperationName;
			fSearchMode = searchMode;
			fFindObject = findObject;
			fUnlockIDbConnectionHandler = new UnlockIDbConnectionHandler(UnlockIDbConnection);
		}

		public IDbCommandWrapper Command
		{
			get { return command; }
			set { command = value; }
		}

		public int MatchCount
		{
			get { return fMatchCount; }
		}

		public IDataConnectionSupport ConnectionSupport
		{
			get { return fConnectionSupport; }
			set
			{
				if (fConnectionSupport != value)
				{
					fConnectionSupport = value;
					// Assigning a different support replaces any command set earlier through
					// Command; assigning the same instance keeps the current command.
					command = fConnectionSupport.CreateCommand(string.Empty);
				}
			}
		}

		public string SearchMode
		{
			get { return fSearchMode; }
			set { fSearchMode = value; }
		}

		/// <summary>
		/// The match count only grows and is never reset here, so it accumulates over repeated runs
		/// of one instance. In Data mode, a match in schema S, object T appends ": S.T" to the
		/// formatted count.
		/// </summary>
		public void StatusBarText(string schema, string name, bool isFound)
		{
			if (isFound)
				fMatchCount++;
			if (fSearchMode == SR.FindObjectForm_ObjectType_Name)
			{
				StatusText = String.Format(SR.FindObjectForm_SearchStatusName, fMatchCount);
			}
			else if (fSearchMode == SR.FindObjectForm_ObjectType_Source)
			{
				StatusText = String.Format(SR.FindObjectForm_SearchStatusSource, fMatchCount);
			}
			else if (fSearchMode == SR.FindObjectForm_ObjectType_Data)
			{
				StatusText = String.Format(SR.FindObjectForm_SearchStatusData, fMatchCount) + ": " + schema + "." + name;
			}
		}

		#region IBeginInvoke members

		override protected bool OnStart()
		{
			try
			{
				fConnectionSupport.Open();
				command.Connection = fConnectionSupport.LockIDbConnection();
				return true;
			}
			catch (Exception Ex)
			{
				// Releases whatever connection was attached before the failure, passing whether
				// the support treats the error as fatal, then rethrows so the start fails.
				UnlockIDbConnection(fConnectionSupport.IsFatalError(Ex));
				throw;
			}
		}

		override protected void DoWork()
		{
			bool fatalError = false;
			try
			{
				fFindObject();
			}
			catch (Exception Ex)
			{
				fatalError = fConnectionSupport.IsFatalError(Ex);
				throw;
			}
			finally
			{
				// The unlock is marshalled through Target.Invoke so it runs on the target's
				// thread. fatalError is true only when the delegate threw an error the support
				// classes as fatal.
				Target.Invoke(fUnlockIDbConnectionHandler, new object[] { fatalError });
			}
		}

		override protected void DoCancel()
		{
			// The command is cancelled only while a connection is attached and open.
			if (Command != null && command.Connection != null && command.Connection.State == ConnectionState.Open)
				Command.Cancel();
			base.DoCancel();
		}

		private void UnlockIDbConnection(bool fatalError)
		{
			// Clearing Connection after unlocking makes a second call do nothing, so the error
			// path and the finally path cannot release twice.
			if (Command.Connection != null)
			{
				fConnectionSupport.UnlockIDbConnection(Command.Connection, fatalError);
				command.Connection = null;
			}
		}
		#endregion
	}
}
