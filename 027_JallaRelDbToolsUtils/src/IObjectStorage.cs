namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Named values that ObjectSerializer saves an object's persistent members to and loads them from.
	/// </summary>
	public interface IObjectStorage
	{
		/// <summary>The stored value, or null when the name was never stored.</summary>
		object this[string name] { get; set; }

		bool Contains(string name);
	}
}
