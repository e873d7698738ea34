namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods that must be implemented in order to enable
	/// lazy loading of objects.
	/// </summary>
	public interface IContainerObject
	{
		/// <summary>Gets the name of the container object (typically, "Tables", "Packages", etc).</summary>
		string Name { get; }

		/// <summary>Pre-loads children associated to this container object.</summary>
		/// <param name="force">Forces revalidation of cached objects instead of using default behavior.</param>
		void CreateChildren(System.Collections.IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation);

		/// <summary>Purges all children belonging to this container object.</summary>
		void ClearChildren();
	}
}
