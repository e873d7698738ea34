using System;

namespace JallaRel.DbTools
{
	/// <summary>What a text compare engine can be used for.</summary>
	[Flags]
	public enum TextEngineCaps
	{
		None = 0,
		/// <summary>It may be the default engine of the schema comparer.</summary>
		CanBeDefault = 1,
		/// <summary>It may be chosen and used by the user.</summary>
		CanBeTused = 2
	}

	/// <summary>A tool that compares two texts (a built-in one or an outside program).</summary>
	public interface ITextCompareEngine
	{
		string Id { get; }
		string Name { get; }
		TextEngineCaps Capabilities { get; }
	}

	/// <summary>The text compare engines known to the shell.</summary>
	[System.Runtime.InteropServices.Guid("C1D7F0A4-3E8B-4B2C-9A56-7E0F2D4B8C13")]
	public interface ITextCompareService
	{
		ITextCompareEngine[] Engines { get; }

		/// <summary>The engine of the id, or null.</summary>
		ITextCompareEngine GetEngine(string id);
	}

	/// <summary>A hierarchy made the data object of a node (a database object read for it).</summary>
	public class DataObjectCreatedArgs : EventArgs
	{
		private readonly INode node;
		private readonly object dataObject;

		public DataObjectCreatedArgs(INode node, object dataObject)
		{
			this.node = node;
			this.dataObject = dataObject;
		}

		public INode Node { get { return node; } }
		public object DataObject { get { return dataObject; } }
	}

	public delegate void DataObjectCreatedEventHandler(IHierarchy hierarchy, DataObjectCreatedArgs args);
}
