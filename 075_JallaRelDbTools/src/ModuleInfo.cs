/*
 * Plain data record for a module: Guid, strings for names, assembly and class, and integer load
 * behaviour.
 */
namespace JallaRel.DbTools
{
	using System;

	public struct ModuleInfo
	{
		public Guid Id;
		public string Name;
		public string Description;
		public string CommandGroup;
		public string AssemblyFile;
		public string ClassName;
		public int LoadBehaviour;
	}
}
