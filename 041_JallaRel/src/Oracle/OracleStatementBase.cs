/*
 * Abstract base for a statement tied to one ConnectionContext. Subclasses supply binding,
 * fetching, row reading, error handling and Close. The base class keeps the connection, the
 * command text, a streaming flag, and the completion state and status text that subclasses set.
 * Dispose calls Close unless SuppressDispose was called first. Suppression skips exactly one
 * Dispose.
 */
using System;
using JallaRel.Common;

namespace JallaRel.Oracle
{
	abstract class OracleStatementBase : IDisposable
	{
       /// <summary>
       /// This is set only in the constructor, so a statement never moves to another connection.
       /// </summary>
       readonly ConnectionContext connection; 

       public abstract void Close();

       public abstract void Reset();

       public abstract void BindValues(BindParameter[] parameters, byte[] buffer);

       public abstract void FetchValues(BindParameter[] parameters, byte[] buffer);

       public abstract BindParameter[] ReadRow();

       public abstract void SetParameter(int index, CommandFlags flags);

       public abstract  bool TryFetch(int count);

       public abstract void HandleError(OracleException exception);

        [System.Runtime.CompilerServices.SpecialName]
       public abstract  bool HasRows();

        [System.Runtime.CompilerServices.SpecialName]
       public abstract int ColumnCount();

        [System.Runtime.CompilerServices.SpecialName]
       public abstract int FetchedRowCount();

        [System.Runtime.CompilerServices.SpecialName]
       public abstract void SetPrefetchSize(int size);

        [System.Runtime.CompilerServices.SpecialName]
		public abstract ParameterCollection Parameters();

        [System.Runtime.CompilerServices.SpecialName]
		public abstract CommandInfo Command();

        [System.Runtime.CompilerServices.SpecialName]
		public abstract ResultDescription DataSource();

        [System.Runtime.CompilerServices.SpecialName]
		public abstract int Position();

        [System.Runtime.CompilerServices.SpecialName]
       public abstract string Name();

        [System.Runtime.CompilerServices.SpecialName]
		public abstract int Size();

        [System.Runtime.CompilerServices.SpecialName]
       public abstract void SetMode(int mode);

       /// <summary>
       /// This flag is set by SuppressDispose and cleared by the next Dispose.
       /// </summary>
       bool disposeSuppressed;
       string commandText;
        bool streamingEnabled;

       /// <summary>
       /// The constructor clears these two fields. Subclasses update them, and callers read them
       /// through GetIsComplete and GetStatusText.
       /// </summary>
       protected bool isComplete;
        protected string statusText;

		[System.Runtime.CompilerServices.SpecialName]
		protected bool IsStreamingEnabled()
		{
			return streamingEnabled;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public ConnectionContext GetConnection()
		{
			return connection;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public ServerSession GetSession()
		{
			// This delegates to the connection's k method, so it requires a non-null connection.
			return connection.k();
		}

       protected OracleStatementBase(ConnectionContext connection, bool streamingEnabled)
       {
           this.connection = connection;
           this.streamingEnabled = streamingEnabled;
           isComplete = false;
           statusText = null;
       }

		[System.Runtime.CompilerServices.SpecialName]
		public string GetCommandText()
		{
			// This is null until SetCommandText is called.
			return commandText;
		}

       /// <summary>
       /// Call this just before a Dispose that must leave the statement open. It covers only that
       /// one call.
       /// </summary>
       public void SuppressDispose() 
       {
           disposeSuppressed = true;
       }

        [System.Runtime.CompilerServices.SpecialName]
		internal bool GetIsComplete()
        {
            return isComplete;
        }

        [System.Runtime.CompilerServices.SpecialName]
		internal string GetStatusText()
        {
            return statusText;
        }

        public void Dispose()
       {
           // For example, SuppressDispose followed by two Dispose calls: the first only clears the
           // flag, and the second calls Close.
           if (disposeSuppressed)
           {
               disposeSuppressed = false;
           }
           else
           {
               this.Close();
           }
       }

       /// <summary>
       /// This is virtual so subclasses can react to new text. The base class only stores it.
       /// </summary>
       public virtual void SetCommandText(string text)
       {
           commandText = text;
       }
	}
}
