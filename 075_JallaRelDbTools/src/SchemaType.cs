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
		/// <summary>Read by the MySQL provider's New Database (023), which shows a new database in the explorer on any
		/// connection but a checker's; no connection of the shell is one.</summary>
		Checker,
		/// <summary>The MySQL provider's (023) name for it.</summary>
		ObjectBrowser = MultipleFolders,
		/// <summary>All objects of all schemas, side by side.</summary>
		MultipleLeaves = AllObjects,
		Default = CurrentUser,
		/// <summary>The MySQL wizards' names (023): every database, each as a folder; only the current database.</summary>
		LocalNames = MultipleFolders,
		CurrentDatabase = CurrentDB,
		/// <summary>The DDL, schema export and project wizards' names (023): the current database's objects (Current,
		/// Objects), every database (All, NonSystem, SystemSchema: the generator takes it as NormalSchema), objects named
		/// with their database (Database, Schema), the object decides from its own database (NormalSchema, Model).</summary>
		Current = CurrentDB,
		Objects = CurrentDB,
		All = MultipleFolders,
		NonSystem = MultipleFolders,
		SystemSchema = MultipleFolders,
		Database = ExtraSchema,
		Schema = ExtraSchema,
		NormalSchema = Unknown,
		Model = Unknown,
		/// <summary>The Delphi side's name (023's DbToolsService): only the connected database's (user's) objects.</summary>
		stUserSchema = CurrentUser,
	}
}
