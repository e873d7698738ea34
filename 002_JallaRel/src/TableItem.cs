/// <summary>
/// Represents a table reference in a parsed statement: an optional schema, a name, an optional
/// alias and a flag marking it as derived, with the text positions adb and adc inherited from
/// TextSpan. The shorter constructors chain to the full one, which stores -1 for both positions
/// when none are given. Equality and hashing look only at schema, name and alias.
/// </summary>
internal sealed class TableItem : TextSpan
{
    private string schema;

    private string name;

    private string alias;

    private bool isDerived;

    /// <summary>
    /// Schema and alias default to empty strings, so ToString prints only the name.
    /// </summary>
    public TableItem(string name)
        : this(string.Empty, name, string.Empty)
    {
    }

    /// <summary>
    /// The item is marked as not derived, and -1 for both positions records that it has no place in
    /// the text.
    /// </summary>
    public TableItem(string schema, string name, string alias)
        : this(schema, name, alias, false, -1, -1)
    {
    }

    internal TableItem(string schema, string name, string alias, bool isDerived, int start, int end)
    {
        this.schema = schema;
        this.name = name;
        this.alias = alias;
        this.isDerived = isDerived;
        adb = start;
        adc = end;
    }

    public string Schema
    {
        get
        {
            return schema;
        }
        set
        {
            schema = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public string Alias
    {
        get
        {
            return alias;
        }
        set
        {
            alias = value;
        }
    }

    public bool IsDerived
    {
        get
        {
            return isDerived;
        }
        set
        {
            isDerived = value;
        }
    }

    public override string ToString()
    {
        string text = string.Empty;
        // Example: schema "dbo", name "T" and alias "x" give "dbo.T as x"; with an empty schema
        // the result is "T as x".
        if (alias != null && alias.Length != 0)
        {
            text = " as " + alias;
        }
        if (schema == null || schema.Length == 0)
        {
            return name + text;
        }
        return schema + "." + name + text;
    }

    public override bool Equals(object obj)
    {
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }
        TableItem other = (TableItem)obj;
        // String == compares ordinally and is case-sensitive; isDerived and the text positions
        // play no part in equality.
        return other.alias == alias && other.name == name && other.schema == schema;
    }

    public override int GetHashCode()
    {
        // Schema, name and alias must all be non-null here, since GetHashCode is called on each;
        // XOR of the same three fields that Equals compares keeps equal items at equal hashes.
        return schema.GetHashCode() ^ name.GetHashCode() ^ alias.GetHashCode();
    }
}
