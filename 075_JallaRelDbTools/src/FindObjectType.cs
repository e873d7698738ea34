using System;

namespace JallaRel.DbTools
{
	#region FindOptions Structure

	/// <summary>
	/// Specifies various options to be used for searching database object(s).
	/// Can be combined for MATCH ANY functionality
	/// </summary>
	[Flags]
	public enum FindObjectType
	{
		/// <summary>
		/// Each member is a single bit, so they can be OR-combined; a match on any set bit applies.
		/// </summary>
		Table				= 0x01,
		View				= 0x02,
		Synonym				= 0x04,
		Sequence			= 0x08,
		Package				= 0x10,
		Procedure			= 0x20,
		Function			= 0x40,
		Trigger				= 0x80,
		ArrayType			= 0x100,
		ObjectType			= 0x200,
		TableType			= 0x400,
		MaterializedView	= 0x800, 
		MaterializedViewLog	= 0x1000, 
		Column				= 0x2000, 
		Index				= 0x4000, 
		Constraint			= 0x8000, 
		ObjectTypeBody		= 0x10000, 
		PackageBody			= 0x20000, 
		Udf					= 0x40000, 
		Event				= 0x80000,
		/// <summary>
		/// Sets the low 20 bits, the same as OR-ing every member above, so a new member beyond
		/// 0x80000 is not covered.
		/// </summary>
		AllTypes			= 0xfffff
	}
	#endregion
}
