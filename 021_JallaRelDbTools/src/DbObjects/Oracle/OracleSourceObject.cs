/*
 * Static helpers for Oracle source text. They normalise line breaks, read source from a dictionary
 * reader, and insert or remove the owner after the leading type keywords. GetSourceFromDB inserts
 * the owner into text loaded from the database, and RemoveOwnerFromSource strips it when no schema
 * prefix is wanted.
 */
namespace JallaRel.DbTools.DbObjects.Oracle;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;
using System;
using System.Data;
using System.Text;

public abstract class OracleSourceObject
{
	public static string[] GroupNames = new string[1] { ConfigRes.Text };

	/// <summary>
	/// Turns each LF into Environment.NewLine and drops CR and NUL, so "a\r\nb\0" becomes "a", a
	/// newline, then "b". Null is returned unchanged.
	/// </summary>
	public static string NormalizeSources(string sources)
	{
		if (sources == null)
		{
			return sources;
		}
		StringBuilder stringBuilder = new StringBuilder(sources.Length + 10);
		for (int i = 0; i < sources.Length; i++)
		{
			char c = sources[i];
			if (c == '\n')
			{
				stringBuilder.Append(Environment.NewLine);
				continue;
			}
			switch (c)
			{
				default:
					stringBuilder.Append(c);
					break;
				case '\r':
				case '\0':
					break;
			}
		}
		return stringBuilder.ToString();
	}

	public static string InsertOwnerToSource(string text, string owner, string[] lexems)
	{
		return LexemsManipulate(text, owner, lexems, insert: true);
	}

	public static string RemoveOwnerFromSource(string text, string[] lexems)
	{
		return LexemsManipulate(text, null, lexems, insert: false);
	}

	/// <summary>
	/// A complex reader is already positioned and owned by the caller, so it is neither read nor
	/// closed here. Otherwise one row is read and the reader is closed. An empty source gets no
	/// owner.
	/// </summary>
	public static string GetSourceFromDB(IDataReader reader, DbSourceObject sourceObject, string[] typeLexems, bool isReaderComplex)
	{
		string source = "";
		if (reader != null)
		{
			try
			{
				if (isReaderComplex || reader.Read())
				{
					source = OracleSchema.GetSources(reader, sourceObject.Name);
					if (source != "")
					{
						source = InsertOwnerToSource(source, sourceObject.Owner, typeLexems);
					}
				}
			}
			finally
			{
				if (!isReaderComplex && reader != null && !reader.IsClosed)
				{
					reader.Close();
				}
			}
		}
		return source;
	}

	/// <summary>
	/// Leading tokens that match lexems case-insensitively are copied with one space each. At the
	/// first other token, insert mode writes the validated owner, a dot and that token, so
	/// "procedure p(x)" becomes "procedure OWNER.p(x)". Remove mode drops that token and the one
	/// after it. The rest of the text is then appended from the last token's end position.
	/// </summary>
	private static string LexemsManipulate(string text, string owner, string[] lexems, bool insert)
	{
		string result = "";
		Lexer lexer = new Lexer(text, OracleLexem.symbols, OracleLexem.keywords, LexerBehavior.Strings | LexerBehavior.Comments | LexerBehavior.DbSymbols);
		Token nextToken = lexer.GetNextToken();
		while (nextToken.Type != TokenType.EOF)
		{
			bool isTypeKeyword = false;
			for (int i = 0; i < lexems.Length; i++)
			{
				if (string.Compare(nextToken.ToString(), lexems[i], ignoreCase: true) == 0)
				{
					isTypeKeyword = true;
					break;
				}
			}
			if (isTypeKeyword)
			{
				result = result + nextToken.ToString() + " ";
				nextToken = lexer.GetNextToken();
				continue;
			}
			if (insert)
			{
				result = result + OracleNameConverter.Instance.Validate(owner, ValidateOptions.Keyword | ValidateOptions.CheckAllCapitals | ValidateOptions.ConvertIfContainsBadChars) + "." + nextToken.Value.ToString();
				break;
			}
			nextToken = lexer.GetNextToken();
			break;
		}
		int endPosition = nextToken.EndPosition;
		int tailLength = text.Length - endPosition;
		result += text.Substring(endPosition, tailLength);
		return result;
	}
}
