namespace JallaRel.PostgreSql
{
	public delegate void PgSqlInfoMessageEventHandler(object sender, PgSqlInfoMessageEventArgs e);

	public delegate void PgSqlNotificationEventHandler(object sender, PgSqlNotificationEventArgs e);

	public delegate void PgSqlErrorEventHandler(object sender, PgSqlErrorEventArgs e);

	/// <summary>The message the unused PgSqlStream writes: each message writes itself.</summary>
	internal abstract class PgSqlClientMsg
	{
		public abstract void WriteToStream(PgSqlStream stream);
	}
}
