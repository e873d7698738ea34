namespace JallaRel.DbTools
{
	/// <summary>
	/// CurrentUser is zero and is the default when nothing is set.
	/// </summary>
	public enum SchemaType
	{
		CurrentUser,
		AllObjects,
		CustomUser,
		/// <summary>Not set by the connection: the object decides from its own owner.</summary>
		Unknown,
		/// <summary>The object lies outside the connection's database.</summary>
		ExtraSchema,
		CurrentDB,
		Logical,
		Catalog,
		None,
		FullNotValidated,
		/// <summary>Names are given as the server writes them, with their owner (schema.name).</summary>
		Native,
		/// <summary>All schemas, each as a folder of its objects (the shell's explorer).</summary>
		MultipleFolders,
		// Read by the MySQL explorer nodes (023): a server instance, a cluster, a connection without a schema.
		Instance,
		Cluster,
		NoSchema,
		/// <summary>The MySQL provider's (023) name for it.</summary>
		ObjectBrowser = MultipleFolders,
		/// <summary>All objects of all schemas, side by side.</summary>
		MultipleLeaves = AllObjects,
		Default = CurrentUser,
	}
}
