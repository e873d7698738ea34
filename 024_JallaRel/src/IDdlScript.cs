/// <summary>
/// Contract for a set of DDL entries identified by owner, object type and name, read by index or by
/// key.
/// </summary>
internal interface IDdlScript
{
	string this[int index] { get; }

	int Count { get; }
	string Script { get; }

	void GetObjectInfo(int index, out string owner, out string objectType, out string name);
	string GetObjectDdl(string owner, string objectType, string name);
	void AddObject(string owner, string objectType, string name, string ddl);
}
