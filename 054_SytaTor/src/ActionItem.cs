using System;

/// <summary>
/// Represents listbox item.
/// </summary>
internal class ActionItem
{
	private string text;
	private string action;
	private string toolTip;
	private int imageIndex;

	public ActionItem(string text, string action, int imageIndex)
	{
		this.text = text;
		this.action = action;
		this.toolTip = string.Empty;
		this.imageIndex = imageIndex;
	}

	public ActionItem(string text, string action, string toolTip, int imageIndex) : this(text, action, imageIndex)
	{
		this.toolTip = toolTip;
	}

	public string Text
	{
		get { return text; }
	}

	public string Key
	{
		get { return action; }
	}

	public string Tag
	{
		get { return toolTip; }
	}

	public int ImageIndex
	{
		get { return imageIndex; }
	}

	/// <summary>
	/// Returns a <see cref="System.String"/> that represents this instance.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/> that represents this instance.
	/// </returns>
	public override string ToString()
	{
		// The list box draws and measures this text, so changing it changes both layout and hit
		// testing.
		return text;
	}
}
