/*
 * Read-only event data for a span of text: the text, its start and end, and an index and size.
 */
using System;

public sealed class TokenEventArgs : EventArgs
{
	public string Text()
	{
		return text;
	}
	
	public int Start()
	{
		return start;
	}
	
	public int End()
	{
		return end;
	}
	
	public int Index()
	{
		return index;
	}
	
	public int Size()
	{
		return size;
	}
	
	private readonly string text;
	private readonly int start;
	private readonly int end;
	private readonly int index;
	private readonly int size;
}
