/*
 * Supplies tree nodes for the database browser: TypeNode stands for a group of objects keyed by a
 * type code, and DbObjectNode2 for one object, with leaf status chosen from its type code.
 */
using System;
using JallaRel.DbTools;

class TypeNode : Node
{
	TypeEntry entry;

	public TypeNode(TypeEntry entry) : base(entry)
	{
		this.entry = entry;
		IsAlwaysLeaf = false;
	}

	public override string Text
	{
		get 
		{
			// Code 983040 gets a fixed label; any other code is shown as the pluralized form
			// produced by CompletionItem.Pluralize.
			if (entry.Code == 983040L)
				return GlossaryRes.UserTypes;
			else
				return CompletionItem.Pluralize(entry.Code);
		}
	}

	public override int IconIndex
	{
		get { return 0; }
	}
}

class TypeEntry
{
	public long Code;

	public CompletionItem Descriptor;

	public TypeEntry(long code, CompletionItem descriptor)
	{
		Code = code;
		Descriptor = descriptor;
	}

	/// <summary>
	/// Equality and hash use Code alone, so two entries with the same code but different
	/// descriptors count as the same key.
	/// </summary>
	public override bool Equals(object obj)
	{
		return obj is TypeEntry && Code == (obj as TypeEntry).Code;
	}

	public override int GetHashCode()
	{
		return Code.GetHashCode();
	}
}

class DbObjectNode2 : ObjectNodeBase
{
	public static bool IsAlwaysLeafType(CompletionItem item)
	{
		switch (item.Type)
		{
			// Only these codes return false, leaving the node expandable; every other type is
			// treated as a leaf.
			case 128L:
			case 256L:
			case 512L:
			case 4096L:
			case 16384L:
			case 65536L:
			case 4194304L:
			case 8388608L:
			case 17592186044416L:
				return false;
			default:
				return true;
		}
	}

	public DbObjectNode2 (CompletionItem rObject) : base(rObject)
	{
		if (GetDbObject() != null)
			IsAlwaysLeaf = IsAlwaysLeafType(rObject);
	}

	public override string ToolTip
	{
		get
		{
			CompletionItem curObject = GetDbObject();
			if (curObject.IsOneOf(new long[] { 1024L, 2048L }))
			{
				return string.Format("{0} {1}{2}", CompletionItem.Describe(GetDbObject().Type),
					GetDbObject().FullName, GetDbObject().ParamText);
			}
			else
				return string.Format("{0} {1}", CompletionItem.Describe(GetDbObject().Type),
					GetDbObject().FullName);
		}
	}

	public override string Text
	{
		get
		{
			if (GetDbObject().Type == 2048L ||
				GetDbObject().Type == 1024L)
				return GetDbObject().Name + GetDbObject().ParamText;
			else
				return GetDbObject().Name;
		}
	}
}
