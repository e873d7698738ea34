using System;
using System.Collections;

// The errors an OracleException carries (one per compilation error of a stored object, as the SQL
// editor of 024 lists them); they stand nowhere in the tree.
namespace JallaRel.Oracle
{
	public sealed class OracleError
	{
		private readonly OracleObjectType type;
		private readonly string owner, name, text;
		private readonly int line, positionLine;

		internal OracleError(OracleObjectType type, string owner, string name, int line, int positionLine, string text)
		{
			this.type = type;
			this.owner = owner;
			this.name = name;
			this.line = line;
			this.positionLine = positionLine;
			this.text = text;
		}

		public OracleObjectType Type { get { return type; } }
		public string Owner { get { return owner; } }
		public string Name { get { return name; } }
		public int Line { get { return line; } }
		public int PositionLine { get { return positionLine; } }
		public string Text { get { return text; } }
	}

	public sealed class OracleErrorCollection : ReadOnlyCollectionBase
	{
		internal void Add(OracleError error)
		{
			InnerList.Add(error);
		}

		public OracleError this[int index]
		{
			get { return (OracleError)InnerList[index]; }
		}
	}
}
