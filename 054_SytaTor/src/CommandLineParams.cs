using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

/// <summary>
/// Provides functionality to parse command line arguments
/// </summary>
internal sealed class CommandLineParser
{
	private string _commandLineString;
	private string _executablePath;
	private List<Argument> _arguments = new List<Argument>();
	private char _prefix = '/';

	/// <summary>
	/// Creates instance of class using characted as argument delimiter
	/// </summary>
	/// <param name="prefix">Charachted that delimiter arguments</param>
	public CommandLineParser(char prefix)
	{
		_prefix = prefix;
	}

	/// <summary>
	/// Creates instance of class using current command line
	/// </summary>
	public CommandLineParser()
	{
		Parse(Environment.CommandLine);
	}

	/// <summary>
	/// Parses specified command line
	/// </summary>
	/// <param name="commandLine">Command line to parse</param>
	public void Parse(string commandLine)
	{
		// Slot 0 is an unnamed argument that collects values appearing before the first prefixed
		// option; it is dropped again at the end if it stayed empty.
		_arguments.Clear();
		_arguments.Add(new Argument(string.Empty));

		_commandLineString = commandLine;

		// Finds the end of the executable part: the closing quote when the line starts with a
		// quote, else the first space. For "\"C:\\a b\\x.exe\" /f" the closing quote is at 12, so
		// pos becomes 13 and the path is C:\a b\x.exe.
		int pos = (commandLine.StartsWith("\"", StringComparison.OrdinalIgnoreCase)
			? commandLine.IndexOf('\"', 1) : commandLine.IndexOf(' ')) + 1;
		// IndexOf gave -1 (no closing quote or no space), so pos is 0 and the whole line is taken
		// as the executable path.
		if (pos <= 0)
			pos = commandLine.Length;
		
		_executablePath = commandLine.Substring(0, pos).Trim('"').TrimEnd(' ');
		
		if (pos >= 0)
		{
			while (pos < commandLine.Length)
			{
				while (pos < commandLine.Length && commandLine[pos] == ' ')
					pos++;

				if (pos >= commandLine.Length)
					break;

				// A quoted token runs to the next quote, so spaces inside quotes stay in one
				// value; an unterminated quote runs to the end of the line.
				int endPos = commandLine[pos] == '"'
					   ? commandLine.IndexOf('\"', pos + 1)
					   : commandLine.IndexOf(' ', pos);

				if (endPos < 0)
					endPos = commandLine.Length;

				string trimmed = commandLine.Substring(pos, endPos - pos).Trim('\"');
				// A token starting with the prefix opens a new argument; any other token is a
				// value of the most recent argument. With "/a 1 2 /b" the argument a gets values 1
				// and 2, and b gets none.
				if (trimmed.Length > 0 && trimmed[0] == _prefix)
					_arguments.Add(new Argument(trimmed.TrimStart(_prefix)));
				else
					_arguments[_arguments.Count - 1].AddValue(trimmed);

				// Skips the closing quote or space that ended the token.
				pos = endPos + 1;
			}
		}

		if (_arguments[0].ValueCount == 0)
			_arguments.RemoveAt(0);
	}

	/// <summary>
	/// Gets original string for parsed command line
	/// </summary>
	public string CommandLine	{	get { return _commandLineString; } }
	/// <summary>
	/// Gets executable path
	/// </summary>
	public string ProgramName { get { return _executablePath; } }

	/// <summary>
	/// Gets converted command line to string using canonical format for command line arguments
	/// </summary>
	public string FormatArguments
	{
		get
		{
			StringBuilder result = new StringBuilder();

			foreach (Argument arg in _arguments)
			{
				// The unnamed leading argument writes only its values, so values that came before
				// any option stay at the front.
				if (arg.Name.Length > 0 && _prefix != '\0')
				{
					result.Append(_prefix);
					result.Append(arg.Name);
					result.Append(' ');
				}
				for (int i = 0; i < arg.ValueCount; i++)
				{
					result.Append(arg.Values[i]);
					result.Append(' ');
				}
			}

			return result.ToString();
		}
	}

	/// <summary>
	/// Gets command arguments in the form of <see cref="Argument"/>
	/// </summary>
	public IList<Argument> Arguments { get { return _arguments; } }
	/// <summary>
	/// Checks whether commang line is has specified argument
	/// </summary>
	/// <param name="argument">Argument to check</param>
	/// <returns>true if argument specified; false otherwise</returns>
	public bool HasOption(string argument)
	{
		foreach (Argument arg in _arguments)
			if (string.Compare(arg.Name, argument, StringComparison.OrdinalIgnoreCase) == 0)
				return true;

		return false;
	}

	/// <summary>
	/// Gets argument value
	/// </summary>
	/// <param name="argument">Argument to get value</param>
	/// <returns>Argument value</returns>
	public IList<string> GetValues(string argument)
	{
		// Returns null both when the option is absent and when it was given without values,
		// because Values is only created by the first AddValue.
		foreach (Argument arg in _arguments)
			if (string.Compare(arg.Name, argument, StringComparison.OrdinalIgnoreCase) == 0)
				return arg.Values;

		return null;
	}

}

/// <summary>
/// Implements argument for command line
/// </summary>
internal sealed class Argument
{
	public string Name;
	/// <summary>
	/// Stays null until the first value is added; read ValueCount rather than Values.Count.
	/// </summary>
	public List<string> Values;

	/// <summary>
	/// Creates instance of <see cref="Argument"/> with specified name
	/// </summary>
	/// <param name="name">Argument name</param>
	public Argument(string name)
	{
		Name = name;
	}

	/// <summary>
	/// Gets count of arguments
	/// </summary>
	public int ValueCount	{	get { return Values == null ? 0 : Values.Count; } }

	/// <summary>
	/// Adds argument to argument list
	/// </summary>
	/// <param name="arg">Argument value</param>
	public void AddValue(string arg)
	{
		if (Values == null)
			Values = new List<string>();

		Values.Add(arg);
	}
}
