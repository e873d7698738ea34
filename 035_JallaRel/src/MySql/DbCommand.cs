/*
 * Holds the parameter row bound to a statement, the connection it belongs to and a Pending/Ready
 * state. It also decides how a statement is released. A forced close calls the subclass's Release
 * directly. Any other close locks on the connection and either releases at once or hands the
 * statement to the connection's ReleaseStatement.
 */
using JallaRel.Data.Common;

namespace JallaRel.MySql
{
	internal abstract class DbCommand
	{
		#region Fields

		protected ColumnMetadata[] Fields;
		protected byte[] RowData;
		protected int[] DataOffsets;
		protected int[] DataLengths;
		protected readonly s Connection;
		protected DbCommand.StatementState State;

		protected long StartPosition;
		protected long EndPosition;
		#endregion

		#region .ctor
		protected DbCommand(s connection)
		{
			this.Connection = connection;
		}
		#endregion

		#region Methods
		public virtual void SetRowData(ColumnMetadata[] fields, byte[] rowData, int[] dataOffsets, int[] dataLengths)
		{
			this.Fields = fields;
			this.RowData = rowData;
			this.DataOffsets = dataOffsets;
			this.DataLengths = dataLengths;
		}

		protected abstract void Release();

		public void CloseSafely(bool force)
		{
			if (force)
			{
				this.Release();
				return;
			}
			// Without force, the lock on Connection.ame keeps the state check and the chosen
			// release path together. When t() reports anything other than Unset, release is
			// deferred to ReleaseStatement instead of running now.
			lock (this.Connection.ame)
			{
				if (this.Connection.t() == ResultState.Unset)
				{
					this.Release();
				}
				else
				{
					this.Connection.ReleaseStatement(this);
				}
			}
		}

		public abstract ResultReader GetReader(bool fetchAll);
		public abstract void Seek2(long position);
		#endregion

		#region Properties

		public long GetStartPosition()
		{
			return this.StartPosition;
		}

		public abstract int GetFieldCount();

		public long GetEndPosition()
		{
			return this.EndPosition;
		}

		public abstract object GetOutputValue();
		#endregion

		#region Nested type: StatementState

		internal enum StatementState
		{
			Pending,
			Ready
		}
		#endregion
	}
}
