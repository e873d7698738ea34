using System;
using System.Collections.Generic;

/// <summary>
/// One step that can be undone and redone, with its description for the undo and redo lists.
/// Results follow the undo managers of the hosting IDEs: 0 is success, 1 is "nothing".
/// </summary>
internal class UndoUnit
{
	private readonly string description;
	private readonly Action undo;
	private readonly Action redo;

	public UndoUnit(string description, Action undo, Action redo)
	{
		this.description = description;
		this.undo = undo;
		this.redo = redo;
	}

	public int GetDescription(out string text)
	{
		text = description;
		return 0;
	}

	internal void Undo()
	{
		undo();
	}

	internal void Redo()
	{
		redo();
	}
}

/// <summary>Gives the units of an undo or redo stack, the latest first.</summary>
internal sealed class UndoUnitEnumerator
{
	private readonly UndoUnit[] units;
	private int position;

	internal UndoUnitEnumerator(IEnumerable<UndoUnit> units)
	{
		this.units = new List<UndoUnit>(units).ToArray();
	}

	/// <summary>Fills units with up to count units; 0 when all count were fetched, else 1.</summary>
	public int Next(int count, UndoUnit[] result, out int fetched)
	{
		fetched = 0;
		while (fetched < count && position < units.Length)
			result[fetched++] = units[position++];
		return fetched == count ? 0 : 1;
	}
}

/// <summary>
/// The undo and redo stacks of a document. Add puts a done step on the undo stack and empties the
/// redo stack; UndoTo and RedoTo move steps between the stacks.
/// </summary>
internal sealed class UndoManager
{
	private readonly Stack<UndoUnit> undoStack = new Stack<UndoUnit>();
	private readonly Stack<UndoUnit> redoStack = new Stack<UndoUnit>();

	public void Add(UndoUnit unit)
	{
		undoStack.Push(unit);
		redoStack.Clear();
	}

	public int EnumUndoable(out UndoUnitEnumerator enumerator)
	{
		enumerator = new UndoUnitEnumerator(undoStack);
		return 0;
	}

	public int EnumRedoable(out UndoUnitEnumerator enumerator)
	{
		enumerator = new UndoUnitEnumerator(redoStack);
		return 0;
	}

	public int GetLastUndoDescription(out string description)
	{
		return GetLastDescription(undoStack, out description);
	}

	public int GetLastRedoDescription(out string description)
	{
		return GetLastDescription(redoStack, out description);
	}

	/// <summary>Undoes the steps down to and including unit (null: the last step).</summary>
	public void UndoTo(UndoUnit unit)
	{
		Move(undoStack, redoStack, unit, true);
	}

	/// <summary>Redoes the steps down to and including unit (null: the last undone step).</summary>
	public void RedoTo(UndoUnit unit)
	{
		Move(redoStack, undoStack, unit, false);
	}

	private static void Move(Stack<UndoUnit> from, Stack<UndoUnit> to, UndoUnit last, bool undo)
	{
		if (last != null && !from.Contains(last))
			throw new ArgumentException("The unit is not on the stack.", "unit");
		while (from.Count > 0)
		{
			UndoUnit unit = from.Pop();
			if (undo)
				unit.Undo();
			else
				unit.Redo();
			to.Push(unit);
			if (last == null || unit == last)
				break;
		}
	}

	private static int GetLastDescription(Stack<UndoUnit> stack, out string description)
	{
		description = null;
		return stack.Count == 0 ? 1 : stack.Peek().GetDescription(out description);
	}
}
