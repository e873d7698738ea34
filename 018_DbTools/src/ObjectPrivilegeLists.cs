/// <summary>
/// Holds fixed lists of Oracle object privilege keywords, one public static array for each kind of
/// database object or privilege group, read directly by other code. Entries are plain SQL keyword
/// strings, some with spaces such as "ON COMMIT REFRESH". Several arrays have identical contents:
/// the procedure, function, package and type lists all hold EXECUTE and DEBUG.
/// </summary>
internal class ObjectPrivilegeLists
{
	public static readonly string[] AllObjectPrivileges = new string[]
	{
		"ALTER",
		"DELETE",
		"FLASHBACK",
		"INDEX",
		"INSERT",
		"REFERENCES",
		"SELECT",
		"UPDATE",
		"ON COMMIT REFRESH",
		"QUERY REWRITE",
		"DEBUG"
	};
	/// <summary>
	/// View list includes UNDER, which the general list lacks, and leaves out ALTER and INDEX.
	/// </summary>
	public static readonly string[] ViewPrivileges = new string[]
	{
		"DELETE",
		"FLASHBACK",
		"INSERT",
		"SELECT",
		"UPDATE",
		"REFERENCES",
		"DEBUG",
		"UNDER"
	};
	public static readonly string[] ProcedurePrivileges = new string[]
	{
		"EXECUTE",
		"DEBUG"
	};
	public static readonly string[] SequencePrivileges = new string[]
	{
		"ALTER",
		"SELECT"
	};
	public static readonly string[] IndexableTablePrivileges = new string[]
	{
		"ALTER",
		"DELETE",
		"INDEX",
		"INSERT",
		"REFERENCES",
		"SELECT",
		"UPDATE"
	};
	public static readonly string[] FlashbackPrivileges = new string[]
	{
		"SELECT",
		"FLASHBACK"
	};
	public static readonly string[] FunctionPrivileges = new string[]
	{
		"EXECUTE",
		"DEBUG"
	};
	public static readonly string[] PackagePrivileges = new string[]
	{
		"EXECUTE",
		"DEBUG"
	};
	public static readonly string[] TypePrivileges = new string[]
	{
		"EXECUTE",
		"DEBUG"
	};
	public static readonly string[] QueuePrivileges = new string[]
	{
		"ENQUEUE",
		"DEQUEUE"
	};
	public static readonly string[] ExecuteOnlyPrivileges = new string[]
	{
		"EXECUTE"
	};
	public static readonly string[] LibraryPrivileges = new string[]
	{
		"EXECUTE"
	};
	public static readonly string[] WritePrivileges = new string[]
	{
		"INSERT",
		"REFERENCES",
		"UPDATE"
	};
	public static readonly string[] InsertUpdatePrivileges = new string[]
	{
		"INSERT",
		"UPDATE"
	};
}
