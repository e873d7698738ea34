/*
 * Splits dotted schema object names into parts and joins them back, quoting the parts that cannot
 * stand bare. Split walks the text once, flipping an in-quote flag at every quote character and
 * cutting at separators that fall outside quotes. Validate splits the name, leaves quoted parts
 * alone, quotes the parts NeedQuote flags, optionally converts the rest to the default case, and
 * rejoins them with Build. Subclasses supply the character-validity and default-case rules, and
 * the protected fields hold the quote and separator characters.
 */
using System;
using System.Data;
using System.Collections;
using JallaRel.Common;

namespace JallaRel.DbTools
{
	public enum SchemaObjectNameFormat
	{
		Raw = 0, 
		Quoted = 1,
		Validated = 2
	}

	[Flags]
	public enum ValidateOptions
	{		
		None					= 1, 
		IgnoreCase				= 2, // 00000010
		NoSplit					= 4, // 00000100
		ConvertToDefaultCase	= 8, // 00001000
		ConvertToDefaultCaseByDefault	= 16, // 00010000
		/// <summary>
		/// Combines NoSplit with ConvertToDefaultCaseByDefault: the name is kept as a single part,
		/// and its case changes only while the convertToDefaultCase field is true.
		/// </summary>
		SimpleName				= 4 + 16, // 00010100
	}

	public abstract class SchemaObjectNameConverter
	{
		protected char identQuote = '"';
		protected char identQuoteBegin = '"';
		protected char identQuoteEnd = '"';
		protected char separator = '.';

		protected Hashtable keywords = SqlLexem.keywords;
		protected abstract bool IsCharValid(char c, int position, bool ignoreCase);
		protected bool convertToDefaultCase = true;
		protected TextCase textCase;
		
		public char IdentQuote
		{
			get { return identQuote; }
		}

		
		public virtual string Build(params string[] nameParts)
		{
			return Build(nameParts, SchemaObjectNameFormat.Validated);
		}

		public virtual string Build(string[] nameParts, SchemaObjectNameFormat format)
		{
			string result = string.Empty;

			foreach (string part in nameParts)
			{
				result += part + separator;
			}

			// Drops the trailing separator, so {"dbo", "T"} gives "dbo.T". An empty array leaves
			// result empty, and Substring(0, -1) then throws ArgumentOutOfRangeException.
			result = result.Substring(0, result.Length - 1);

			return result;
		}


		public virtual string Validate(string name) 
		{ 
			return Validate(name, false); 
		}

		// For backwards compatibility
		public string Validate(string name, bool ignoreCase)
		{
			ValidateOptions options = ValidateOptions.None;
			if (convertToDefaultCase)	
				options |= ValidateOptions.ConvertToDefaultCase;
			if (ignoreCase)	
				options |= ValidateOptions.IgnoreCase;
			return Validate(name, options);
		}

		public virtual string Validate(string name, ValidateOptions options)
		{
			if (name == null || name == "") 
				return name;

			string[] parts;
			string text;

			if ((options & ValidateOptions.NoSplit) > 0)
			{
				parts = new string[] { name };			
			}
			else
			{
				parts = Split(name, false);			
			}

			for (int i=0; i<parts.Length; i++) 
			{
				text = parts[i];
				if (text.Length > 1 && ((text[0] == identQuote && text[text.Length - 1] == identQuote) || (text[0] == identQuoteBegin && text[text.Length - 1] == identQuoteEnd)))
				{
					continue;
				}
				// For example, with the default quotes, dbo.1abc splits into dbo and 1abc. 1abc
				// starts with a digit and becomes "1abc", while dbo goes to ToDefaultCase if a
				// case option applies.
				if (NeedQuote(text, ((options & ValidateOptions.IgnoreCase) > 0))) 
				{
					parts[i] = BuildPartName(text);
				}
				else
					if ((options & ValidateOptions.ConvertToDefaultCase) > 0 ||
						((options & ValidateOptions.ConvertToDefaultCaseByDefault) > 0 && convertToDefaultCase))
				{
					parts[i] = ToDefaultCase(text);
				}
			}

			return Build(parts);
		}

		public virtual string[] Split(string name)
		{
			return Split(name, true);
		}

		public string[] Split(string name, bool removeQuotes)
		{
			if (name == null) 
				return null;

			bool quote = false; 
			int start = 0;
			int size = name.Length;

			ArrayList list = new ArrayList();
			string part;

			for (int i=0; i<size; i++) 
			{
				if (name[i] == identQuote || name[i] == identQuoteBegin || name[i] == identQuoteEnd)
				{
					// Begin and end quotes toggle the same flag. With "a.b".c the inner dot is
					// therefore ignored, and the parts are "a.b" (with its quotes unless
					// removeQuotes is set) and c.
					quote = !quote;
				}
				else if (!quote && name[i] == separator && i-start > 0)
				{
					part = name.Substring(start, i-start);
					if (removeQuotes) part = ClearQuotes(part);
					list.Add(part);
					start = i+1;
				}
			}
		
			if (start < size) 
			{
				part = name.Substring(start, size-start);
				if (removeQuotes) part = ClearQuotes(part);
				list.Add(part);
			}			
	
			string[] result = new string[list.Count];
			list.CopyTo(result);

			return result;
		}

		public bool IsQuoted(string text)
		{
			if (text == null || text == "" || text.Length < 2) return false;
			return  (text[0] == identQuote && text[text.Length - 1] == identQuote)
				|| (text[0] == identQuoteBegin && text[text.Length - 1] == identQuoteEnd); 
		}

		public virtual bool IsEqual(string name1, string name2)
		{
			return string.Compare(Validate(name1), Validate(name2), true) == 0;
		}

		public string ClearQuotes(string text)
		{
			ClearQuotes(ref text);
			return text;
		}

		public string ChangeCase(string text)
		{
			if (text != null && text != "")
			{
				// Text counts as quoted if either end holds a quote character, which is looser
				// than IsQuoted's test of both ends. Any textCase other than Upper or Lower
				// returns the text unchanged.
				bool quoted = text[0] == identQuote || text[text.Length - 1] == identQuote || text[0] == identQuoteBegin || text[text.Length - 1] == identQuoteEnd;
				if (!quoted)
				{
					switch (textCase) 
					{ 
						case TextCase.Upper: return text.ToUpper(); 
						case TextCase.Lower: return text.ToLower(); 
					}
				}
			}
			return text;
		}
			
		protected virtual string BuildPartName(string namePart)
		{
			return identQuoteBegin + namePart + identQuoteEnd;
		}

		protected virtual bool NeedQuote(string text, bool ignoreCase)
		{
			if (text.Length > 1)
			{
				if ((text[0] == identQuote && text[text.Length - 1] == identQuote) ||
					(text[0] == identQuoteBegin && text[text.Length - 1] == identQuoteEnd))
				{
					return false;
				}
			}

			// The checks run in order: a leading digit, then each character by position through
			// IsCharValid, then a keyword match; the first one that fails asks for quotes.
			if (char.IsDigit(text[0])) return true;
			for (int i=0; i<text.Length; i++)
			{
				if (!IsCharValid(text[i], i, ignoreCase)) return true;
			}
			return IsKeyword(text);
		}

		protected virtual bool ClearQuotes(ref string text)
		{
			if (text == null || text == "" || text.Length < 2) return false;

			int begin = 0;
			int end = text.Length;

			bool quoted = text[0] == identQuote || text[0] == identQuoteBegin;	
			if (quoted) begin++;

			// Each end is trimmed on its own, and the result reports only the last character. For
			// example, "abc gives abc and false, while abc" gives abc and true.
			quoted = text[end - 1] == identQuote || text[end - 1] == identQuoteEnd;
			if (quoted) end--;

			text = text.Substring(begin, end - begin);
			return quoted;
		}

		private bool IsKeyword(string text) 
		{ 
			return keywords.ContainsKey(text.ToUpper()); 
		}

		protected void OnOptionsChanged(object sender, EventArgs e)
		{
			textCase = (TextCase)ServiceManager.Options.GetValue("IdentifierCase");
		}

		protected abstract string ToDefaultCase(string text);
	}
}
