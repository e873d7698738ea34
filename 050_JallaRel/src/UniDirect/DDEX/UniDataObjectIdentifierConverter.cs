/*
 * Converts identifiers for this provider between a dotted string and its separate parts, using
 * double quotes to protect dots and special names. SplitIntoParts takes the expected part count
 * from UniDataObjectIdentifierResolver, splits on unquoted dots and moves the parts to the end of
 * the array. UnformatPart removes the quotes from one part. FormatPart adds quotes when MustQuote
 * finds a name that is not a plain identifier or that matches a keyword in UniSqlLexem.
 */
using System;
using System.Data.Common;
using System.Data.OleDb;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;

namespace JallaRel.UniDirect.DDEX
{
  internal class UniDataObjectIdentifierConverter : AdoDotNetObjectIdentifierConverter
  {

    DataConnection _connection;
    public UniDataObjectIdentifierConverter(DataConnection connection)
      : base(connection)
    {
      _connection = connection;
    }

    protected override string[] SplitIntoParts(string typeName, string identifier)
    {
      if (typeName == null)
        throw new ArgumentNullException("typeName");

      string[] parts = null;

      // A length of -1 means the type has no identifier layout, and the call raises
      // NotSupportedException.
      int length = UniDataObjectIdentifierResolver.GetIdentifierLength(typeName);

      if (length == -1)
        throw new NotSupportedException();

      parts = new string[length];

      if (identifier != null)
      {
        int index = 0;
        int startIndex = 0;
        int i = 0;
        char quoteChar = '\0';
        // A doubled quote inside a quoted part is an escaped quote and does not end the quoting. A
        // dot inside quotes is therefore part of the name.
        for (; i < identifier.Length; i++)
        {
          if (identifier[i] == '"' && quoteChar == '\0')
            quoteChar = '"';
          else if (identifier[i] == '"' && quoteChar == '"')
          {
            if (i < identifier.Length - 1 && identifier[i + 1] == '"')
            {
              i++;
            }
            else
            {
              quoteChar = '\0';
            }
          }
          else if (identifier[i] == '.' && quoteChar == '\0')
          {
            if (index == parts.Length)
              throw new FormatException();
            parts[index] = identifier.Substring(startIndex, i - startIndex);
            index++;
            startIndex = i + 1;
          }
        }

        if (identifier.Length > 0)
        {
          if (index == parts.Length)
            throw new FormatException();

          parts[index] = identifier.Substring(startIndex);
        }
      }

      // Parts are right-aligned: with three slots, "dbo.T" first fills {"dbo","T",null} and is
      // shifted to {null,"dbo","T"}. An identifier with more parts than slots raises
      // FormatException.
      int nullStartCount = 0;
      int j = parts.Length - 1;
      for (; j >= 0; j--)
      {
        if (parts[j] == null)
        {
          nullStartCount++;
        }
        else
        {
          break;
        }
      }

      string[] oldParts = parts;
      parts = new string[oldParts.Length];
      Array.Copy(oldParts, 0, parts, nullStartCount, parts.Length - nullStartCount);


      return parts;
    }

    protected override object UnformatPart(string typeName, string identifierPart)
    {
      if (identifierPart == null)
        return null;

      string s = identifierPart.Trim();

      if (s.StartsWith("\""))
      {
        if (!s.EndsWith("\""))
          throw new FormatException();

        // For example, "\"a\"\"b\"" unformats to a"b. A part that opens a quote but does not close
        // it raises FormatException.
        return s.Substring(1, s.Length - 2).Replace("\"\"", "\"");
      }
      else
      {
        return s;
      }
    }

    protected override string FormatPart(string typeName, object identifierPart, bool withQuotes)
    {
      if (identifierPart == null)
        return String.Empty;

      if (withQuotes && MustQuote(identifierPart.ToString()))
        return "\"" + identifierPart.ToString().Replace("\"", "\"\"") + "\"";
      else
        return identifierPart.ToString();
    }

    private bool MustQuote(string s)
    {
      if (s.Length == 0)
        return false;

      // A name needs quotes when its first character is not a letter. Later characters may only be
      // letters, digits, @, $, # or _. For example, "2col" and "my col" are both quoted.
      if (!Char.IsLetter(s[0]) || s[0] == '_' || s[0] == '@' || s[0] == '#')
        return true;

      for (int i = 1; i < s.Length; i++)
      {
        if (!Char.IsLetterOrDigit(s[i]) && s[i] != '@' && s[i] != '$' && s[i] != '#' && s[i] != '_')
          return true;
      }



      foreach (string k in UniSqlLexem.keywords.Keys)
      {
        if (s.Equals(k, StringComparison.InvariantCultureIgnoreCase))
          return true;
      }
      return false;
    }

  }

}
