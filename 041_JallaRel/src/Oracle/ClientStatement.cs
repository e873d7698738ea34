/*
 * Abstract statement wrapper that holds its session, command text, a keep-open flag and warning
 * state, while subclasses implement binding, defining, execution and fetching. Dispose normally
 * closes the statement, but KeepOpen lets the owner skip exactly one Dispose, for example when a
 * using block ends while the statement must stay alive.
 */
using System;

namespace JallaRel.Oracle
{
	internal abstract partial class ClientStatement : IDisposable
	{
		private readonly ClientSession session;
		
		private bool keepOpen;
		
		private string commandText;
		
		private bool cancelled;
		
		protected bool hasWarning;
		
		protected string warningMessage;
		
		public abstract void Close();
		
		public void KeepOpen()
		{
			keepOpen = true;
		}
		
		/// <summary>
		/// After KeepOpen the flag is cleared and nothing is closed, so only a second Dispose
		/// reaches Close.
		/// </summary>
		public void Dispose()
		{
			if (keepOpen)
			{
				keepOpen = false;
				return;
			}
			Close();
		}
		
		public abstract void Bind(BindInfo[] binds, byte[] buffer);
		
		public abstract void Define(BindInfo[] columns, byte[] buffer);
		
		public abstract BindInfo[] GetBindInfo();
		
		public virtual void SetCommandText(string text)
		{
			commandText = text;
		}
		
		public abstract void Execute(int iterations, ExecuteMode mode);
		
		public abstract bool Fetch(int count);
		
		public abstract void SetError(OracleException exception);
		
		public abstract bool IsPrepared();
		
		public abstract int GetRowsAffected();
		
		public abstract int GetFetchSize();
		
		public abstract void SetFetchSize(int value);
		
		public abstract CursorInfo GetCursorInfo();
		
		public abstract RowIdInfo GetRowIdInfo();
		
		public abstract int GetStatementType();
		
		public abstract string GetNormalizedText();
		
		public abstract int GetPrefetchRows();
		
		public abstract void SetPrefetchRows(int value);
		
		protected bool IsCancelled()
		{
			return cancelled;
		}
		
		public ClientSession GetSession()
		{
			return session;
		}
		
		public ClientProvider GetProvider()
		{
			// The provider is not stored here; it is read from the owning session on each call.
			return session.GetProvider();
		}
		
		public string GetCommandText()
		{
			return commandText;
		}
		
		internal bool HasWarning()
		{
			return hasWarning;
		}
		
		internal string GetWarningMessage()
		{
			return warningMessage;
		}
	}
}
