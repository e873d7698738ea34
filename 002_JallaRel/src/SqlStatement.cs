using System;
using System.Data;

/// <summary>
/// A statement taken from a DbScript. It stays usable only while scriptVersion equals the script's
/// ahg. Every public member checks this first and throws InvalidOperationException otherwise.
/// </summary>
public partial class SqlStatement
{
    private readonly DbScript script;

    private readonly int startIndex;

    private readonly int endIndex;

    private readonly int startLine;

    private readonly int endLine;

    private readonly uint scriptVersion;

    private readonly string text;

    public IDataReader ExecuteReader()
    {
        // Checking first means a stale statement throws before any command is created.
        CheckValid();
        using (IDbCommand cmd = script.ᜀ().CreateCommand())
        {
            cmd.CommandText = CommandText;
            return cmd.ExecuteReader();
        }
    }

    private void CheckValid()
    {
        // ensure the statement still matches the current version of its DbScript
        if (script == null || scriptVersion != script.ahg)
            throw new InvalidOperationException("The SqlStatement object is no longer valid due to modification of DbScript.ScriptText property.");
    }

    /// <summary>
    /// The body of the statement.
    /// </summary>
    public string CommandText
    {
        get
        {
            CheckValid();
            // When text is null, the body is fetched from the script through ᜁ(this) on every
            // read.
            if (text != null)
                return text;
            return script.ᜁ(this);
        }
    }

    /// <summary>
    /// The position in the parent script of where this statement started.
    /// </summary>
    public int StartIndex
    {
        get
        {
            CheckValid();
            return startIndex;
        }
    }

    /// <summary>
    /// The position in the parent script of where this statement ended.
    /// </summary>
    public int EndIndex
    {
        get
        {
            CheckValid();
            return endIndex;
        }
    }

    /// <summary>
    /// The line of the script where this statement starts.
    /// </summary>
    public int StartLine
    {
        get
        {
            CheckValid();
            return startLine;
        }
    }

    /// <summary>
    /// The line of the script where this statement ends.
    /// </summary>
    public int EndLine
    {
        get
        {
            CheckValid();
            return endLine;
        }
    }
}
