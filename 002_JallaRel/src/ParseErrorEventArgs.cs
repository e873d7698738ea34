/*
 * Event data for a parse error: the exception, offending text, line, column, position and length,
 * all readonly, plus a handled flag that SetHandled changes and IsHandled reads.
 */
using System;

public sealed class ParseErrorEventArgs : EventArgs
{
	public Exception Exception()
	{
		return exception;
	}
	
	public bool IsHandled()
	{
		return handled;
	}
	
	public void SetHandled(bool value)
	{
		handled = value;
	}
	
	public string Text()
	{
		return text;
	}
	
	public int Line()
	{
		return line;
	}
	
	public int Column()
	{
		return column;
	}
	
	public int Position()
	{
		return position;
	}
	
	public int Length()
	{
		return length;
	}
	
	private readonly Exception exception;
	private readonly string text;
	private readonly int line;
	private readonly int column;
	private readonly int position;
	private readonly int length;
	private bool handled;
}
