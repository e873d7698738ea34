/*
 * Builds text spans for the entries of a column list: for a column that passes the ᜈ() test,
 * ComputeSpan picks bounds from the column itself and its nearest neighbour that also passes, then
 * appends the result to Spans. Spans grow in call order and are not indexed by column position.
 */
using System.Collections;

internal sealed class ListContext
{
    private readonly string sourceName;

    private readonly IList columns;

    private readonly ArrayList spans;

    private readonly TextSpan baseColumn;

    public IList Columns
    {
        get
        {
            return columns;
        }
    }

    public TextSpan BaseColumn
    {
        get
        {
            return baseColumn;
        }
    }

    public IList Spans
    {
        get
        {
            return spans;
        }
    }

    public string SourceName
    {
        get
        {
            return sourceName;
        }
    }

    public void ComputeSpan(int index)
    {
        // A column that fails ᜈ() adds nothing to Spans.
        if (!((TextSpan)columns[index]).ᜈ())
        {
            return;
        }
        TextSpan span = new TextSpan();
        int next = -1;
        int previous = -1;
        for (int i = index + 1; i < columns.Count; i++)
        {
            if (((TextSpan)columns[i]).ᜈ())
            {
                next = i;
                break;
            }
        }
        for (int j = index - 1; j > -1; j--)
        {
            if (((TextSpan)columns[j]).ᜈ())
            {
                previous = j;
                break;
            }
        }
        // When a later column passes, the span runs from this column's adb up to that column's
        // adb; for example adb 10 here and adb 17 on the next column gives 10 to 17.
        if (next != -1)
        {
            span.adb = ((TextSpan)columns[index]).adb;
            span.adc = ((TextSpan)columns[next]).adb;
        }
        else if (previous != -1)
        {
            span.adb = ((TextSpan)columns[previous]).adc + 1;
            span.adc = ((TextSpan)columns[index]).adc + 1;
        }
        else
        {
            span.adb = ((TextSpan)columns[index]).adb;
            span.adc = ((TextSpan)columns[index]).adc + 1;
        }
        spans.Add(span);
    }
}
