namespace JallaRel.DbTools
{
	// Indices into the shell's image repository that the explorer nodes name. The values are the ones the tree
	// and the menus use for the same objects and commands elsewhere in the module (DbObjectNodeFactory's table,
	// the security manager's 305, compile 432/433, step into 1506, new object 202, the invalid overlay 215).

	/// <summary>Menu images by group.</summary>
	internal static class ImageRes
	{
		internal enum Db { Add = 202, Security = 305 }
		internal enum Content { CompileIcon = 432, DebugBug = 433 }
		internal enum Debug { DebugStepInto = 1506 }
		internal enum Keys { Arrow_UnlockKey = 305 }
		internal enum DbObject { PrimaryKey = 5, ForeignKey = 6, Trigger = 9 }
	}

	/// <summary>Tree icons and overlays of database objects.</summary>
	internal enum ObjectIcon { View = 3, Grant = 305, Invalid = 215 }

	/// <summary>The database explorer's tree icons.</summary>
	internal static class DbExplorerControl
	{
		internal enum DbIconIndex { Procedure = 10, ProcedureBlue = 11, ParameterIn = 12, ParameterOut = 13, ParameterReturn = 14, Security = 305 }
	}
}
