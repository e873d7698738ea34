using System;
using System.Collections;

namespace JallaRel.DbTools.Utils
{
	public enum SchemaObjectNameFormat
	{
		Raw = 0, 
		Quoted = 1,
		Validated = 2
	}

	/// <summary>
	/// None is 1 rather than 0, so tests against None alone are always nonzero; flags are checked
	/// with "&gt; 0". Several names stand for one flag (they come from callers of different
	/// ages). The flags from RemoveQuotes on are read by the providers' converters; the base
	/// Validate quotes every part that needs it whatever they say.
	/// </summary>
	[Flags]
	public enum ValidateOptions
	{		
		None					= 1, 
		IgnoreCase				= 2, // 00000010
		NoSplit					= 4, // 00000100
		ConvertToDefaultCase	= 8, // 00001000
		ConvertToDefaultCaseByDefault	= 16, // 00010000
		/// <summary>
		/// SimpleName combines NoSplit and ConvertToDefaultCaseByDefault, 4 + 16 = 20.
		/// </summary>
		SimpleName				= 4 + 16, // 00010100
		SingleElement			= NoSplit,
		AddDelimiterAlways		= ConvertToDefaultCase,
		AddDelimiterIfNotValid	= ConvertToDefaultCaseByDefault,
		QuoteIfNeeded			= None,
		ValidateKeywords		= None,
		KeepCase				= None,
		RemoveQuotes			= 32,
		ApplyBrackets			= 64,
		StringValue				= 128,
		SchemeName				= 256,
		BeginNonAlpha			= 512,
		QuoteNonML				= 1024,
		// Read by the MySQL converter (020): quote every part, lower its case.
		ForceQuote				= 2048,
		LowerCase				= 4096,
		ToUpperCase				= ConvertToDefaultCase,
		Quote					= ForceQuote,
		QuoteAll				= ForceQuote,
		QuoteString				= ForceQuote,
		SpaceQuote				= None,
		ValidateSpaces			= None,
		// One name that is not split at its dots (an owner, a global name).
		LeaveSeparatorAsIs		= NoSplit,
		Owner					= NoSplit,
		NoOwner					= NoSplit,
		NoParent				= NoSplit,
		// Names 016's editors give; the base Validate quotes where needed whatever they say.
		CheckEmpty				= None,
		CheckReserved			= None,
		CheckSpaces				= None,
		CheckBlanks				= None,
		NonBlank				= None,
		ValidName				= None,
		ValidIdent				= None,
		Editing					= None,
		PreventKeywords			= None,
		PreventSpaces			= None,
		PreventSpecialCharacters	= None,
		QuotesOff				= RemoveQuotes,
		// Names the DDL generator (023) gives for a script's comments: the bare name, unquoted.
		NoQuotes				= RemoveQuotes,
		NoPrefix				= NoSplit,
		// Names 023's new-object forms give (a new object's name, a database name): quoted where needed.
		ReturnIfDoublePart		= None,
		GetMaxLenEachPart		= None,
		ReturnIfUpperCase		= None,
		Unicode					= None,
		Internals				= None,
		// Names 017's MySQL editors give: one name, quoted where needed.
		SeparateBySpace			= NoSplit,
		QuoteIfNeed				= None,
		AutoQuote				= None,
		// Names the Oracle model (021) gives: one name (not split at its dots), or a name quoted where needed.
		NameWithoutSchema		= NoSplit,
		// Names the MySQL connection support (023) gives for one part of a parsed name: quoted where needed.
		ParseTableName			= NoSplit,
		// Names the MySQL completion (023) gives: a name bare of quotes, one name (not a parent's), as written.
		MustNotBeDelimited		= RemoveQuotes,
		MustNotBeParent			= NoSplit,
		MustBeReal				= None,
		IncludeAny				= None,
		// Names the explorer nodes (023) give: a name quoted where needed; the database of a connection as one name.
		Quoted					= None,
		NotNull					= None,
		Strictly				= None,
		CaseSensitive			= None,
		Prefix					= NoSplit,
		Copy					= NoSplit,
		ValidateLength			= None,
		QuoteType				= None,
		NameOnly				= NoSplit,
		PreserveComplexIdentifiers	= None,
		AlwaysSafe				= None,
		AddQuotes				= None,
		OnlyIfNeeded			= None,
		OnlyCase				= None,
		ExceptionIfEmpty		= None,
		// Names the schema dump (023) gives: one name (a table's, a routine's, a column's), quoted where needed.
		Snake					= NoSplit,
		Named					= None,
		AllowSystemIdentifiers	= None,
		AllowNonuppercasedIdentifiers	= None,
		NormalizeInvalidChars	= None,
		ConvertIfContainsBadChars	= None,
		RemoveReservedWordInvalidChars	= None,
		CheckAllCapitals		= None,
		CheckKeywords			= None,
		Keyword					= None,
		FullName				= None,
		Trim					= None,
		Default					= None,
		// Names the Oracle editors (018) give.
		ConvertCase				= ConvertToDefaultCase,
		AllowPropertySet		= None,
		AddDefaultSchema		= None,
		TrimQuotes				= None,
		QuoteAlways				= None
	}

	/// <summary>
	/// Splits, quotes and joins separator-delimited object names. Subclasses decide which
	/// characters are valid and what the default case is.
	/// </summary>
	public abstract class SchemaObjectNameConverter:ISchemaObjectNameConverter
	{
		#region fields

		protected const string stringQuote="\'";
		protected const string stringQuoteDouble="\'\'";

		protected char identQuote='\"';
        protected char identQuoteBegin='\"';
		protected char identQuoteEnd='\"';
		protected char separator='.';
		protected TextCase textCase;
		protected Hashtable keywords=SqlLexem.Keywords;
		protected bool convertToDefaultCase=true;
		#endregion

		#region Properties

		public char IdentQuote
		{get{return identQuote;}}

		#endregion
		public virtual string Build(params string[] nameParts) 
		{
			return Build(nameParts,SchemaObjectNameFormat.Validated);
		}
		/// <summary>
		/// Joins the parts with the separator and ignores format. Example: {"dbo","T"} gives dbo.T.
		/// An empty array throws ArgumentOutOfRangeException, because Substring gets length -1.
		/// </summary>
		public virtual string Build(string[] nameParts,SchemaObjectNameFormat format)
		{
			string name=String.Empty;
			foreach (string namePart in nameParts)
				name+=namePart+separator;
			name=name.Substring(0,name.Length-1);
			return name;
		}
		public virtual string DoubleStringQuote(string name)
		{
			// Doubles single quotes for a SQL string literal, so it's becomes it''s.
			if (name==null || name==String.Empty)
				return name;
			return name.Replace(stringQuote,stringQuoteDouble);
		}
		/// <summary>
		/// Takes the quotes off a SQL string literal, so 'it''s' becomes it's; text not in single
		/// quotes stays as it is.
		/// </summary>
		public string ClearStringQuotes(string text)
		{
			if (text==null || text.Length<2 || !text.StartsWith(stringQuote) || !text.EndsWith(stringQuote))
				return text;
			return text.Substring(1,text.Length-2).Replace(stringQuoteDouble,stringQuote);
		}
		public virtual string Validate(string name)
		{
			return Validate(name,false);
		}
		public string Validate(string name,bool ignoreCase)
		{
			ValidateOptions options=ValidateOptions.None;
			// ConvertToDefaultCase is added whenever convertToDefaultCase is set, whatever the
			// caller passes.
			if (convertToDefaultCase)
				options|=ValidateOptions.ConvertToDefaultCase;
			if (ignoreCase)
				options|=ValidateOptions.IgnoreCase;
			return Validate(name,options);
		}
		public virtual string Validate(string name,ValidateOptions options)
		{
			if (name==null || name=="")
				return name;
			
			string[] nameParts;
			if ((options & ValidateOptions.SingleElement)>0) {
				string[] oneElement={name};
				nameParts=oneElement;
			}
			else
				nameParts=Split(name,false);
			for (int i=0;i<nameParts.Length;i++) {
				
				string namePart=nameParts[i];

				if ((namePart.Length > 1)
						&&    (((namePart[0] == identQuote) && (namePart[namePart.Length-1] == identQuote))
					||((namePart[0] == identQuoteBegin) && (namePart[namePart.Length-1] == identQuoteEnd))))
						continue;

					// A part that needs quotes is wrapped. Otherwise, under AddDelimiterAlways, or
					// AddDelimiterIfNotValid with convertToDefaultCase, it is converted to the
					// default case instead. Example: a part order is wrapped because ORDER is a
					// keyword.
					if (NeedQuote(namePart,((options & ValidateOptions.IgnoreCase)>0))) {
							nameParts[i]=BuildPartName(namePart);
					}
					else if (((options & ValidateOptions.AddDelimiterAlways)>0)
						|| (((options & ValidateOptions.AddDelimiterIfNotValid)>0)
						&& this.convertToDefaultCase))
						nameParts[i]=ToDefaultCase(namePart);
			}

			// Rejoins through the virtual Build, so a subclass's joining rules apply here as well.
			return Build(nameParts);
		}
		public virtual string[] Split(string name)
		{
			return Split(name,true);
		}
		/// <summary>
		/// Any quote character toggles the quoted state, so a separator inside quotes does not
		/// split. Example: a."b.c" gives a and b.c with removeQuotes, or a and "b.c" without.
		/// </summary>
		public string[] Split(string name,bool removeQuotes)
		{
			if (name==null)
				return null;
			bool identOpen=false;
			int indexStart=0;
			int length=name.Length;
			ArrayList list=new  ArrayList();
			for (int i=0;i<length;i++) {
				if (name[i]==identQuote || name[i]==identQuoteBegin || name[i]== identQuoteEnd)
					identOpen=!identOpen;
				else if (!identOpen && name[i]==separator && i-indexStart>0) {
						string part=name.Substring(indexStart,i-indexStart);
						if (removeQuotes) 
							part=ClearQuotes(part);
						list.Add(part);
						indexStart=i+1;
				}
			}
			// A trailing separator adds no empty last part.
			if (indexStart<length) {
				string part=name.Substring(indexStart,length-indexStart);
				if (removeQuotes) 
					part=ClearQuotes(part);
				list.Add(part);
			}
			string[] nameParts=new string[list.Count];
			list.CopyTo(nameParts);
			return nameParts;
		}
		public bool IsQuoted(string text)
		{
			if (text==null || text=="" ||(text.Length<2))
				return false;
			return ((text[0]==identQuote) &&(text[text.Length-1]==identQuote))
				|| ((text[0]==identQuoteBegin) &&(text[text.Length-1]==identQuoteEnd));

		}
		public virtual bool IsEqual(string name1,string name2)
		{
			// Both names go through the same quoting and case rules before being compared without
			// regard to case.
			return (string.Compare(Validate(name1),Validate(name2),true)==0);
		}
		public string ClearQuotes(string text)
		{
			ClearQuotes(ref text);
			return text;
		}
		public string ChangeCase(string text)
		{
			if ((text==null) || (text==""))
				return text;
			// A quote character at either end leaves the text unchanged.
			bool hasIdentQuotes=((text[0]==identQuote)||(text[text.Length-1]==identQuote)
									||(text[0]==identQuoteBegin)||(text[text.Length-1]==identQuoteEnd));
			if (!hasIdentQuotes) {			
				switch (this.textCase) {
					case 	TextCase.UpperCase:
						return text.ToUpper();
					case TextCase.LowerCase:
						return text.ToLower();
				}
			}
			return text;
		}
	
		
		
		protected abstract bool IsCharValid(char c,int position,bool ignoreCase);
		
		protected virtual string BuildPartName(string namePart) 
		{
			    
					return identQuoteBegin.ToString()+namePart+identQuoteEnd.ToString();
		}
		protected abstract string ToDefaultCase(string text);
		
		
		protected virtual bool NeedQuote(string text,bool ignoreCase) 
		{
			if ((text.Length > 1) &&
				(((text[0] == identQuote) &&(text[text.Length-1] == identQuote))
				||((text[0] == identQuoteBegin) && (text[text.Length-1] == identQuoteEnd))))
				return false;

			// A part needs quotes if it starts with a digit, contains a character the subclass
			// rejects, or is a keyword.
			if (Char.IsDigit(text[0]))
				return true;
			for (int i=0;i<text.Length;i++) {
				if (!IsCharValid(text[i],i,ignoreCase))
					return true;
			}
			return IsKeyword(text);
			
		}
		/// <summary>
		/// Strips at most one quote from each end, each end checked on its own. The return value
		/// reflects only the last character.
		/// </summary>
		protected virtual bool ClearQuotes(ref string text) 
		{
			if (text==null || text=="" || text.Length<2)
				return false;
			int start=0;
			int end=text.Length;

			bool quoted=(text[0]==identQuote) || (text[0]==identQuoteBegin);
			if (quoted)
				start++;
			quoted=(text[end-1]==identQuote) || (text[end-1]==identQuoteEnd);
			if (quoted)
				end--;
			text=text.Substring(start,end-start);
			return quoted;
		}
		protected void OnOptionsChanged(object sender, EventArgs e)
		{
			// Refreshes the case that ChangeCase applies, taken from the FormatIdentifierCase
			// option.
			this.textCase=(TextCase)ServiceManager.Options.GetValue("FormatIdentifierCase");
		}
		private bool IsKeyword(string text) 
		{
			// Keywords are stored in upper case, so the lookup ignores the case of the text.
			return keywords.ContainsKey(text.ToUpper());
		}
	}
	/// <summary>
	/// Token codes: symbols start at 1001 and keywords at 2001. Symbols and Keywords map token text
	/// to these codes.
	/// </summary>
	public class SqlLexem
	{
		public const int Asterisk=1001;
		public const int Equal=1002;
		public const int Colon=1003;
		public const int Comma=1004;
		public const int Point=1005;
		public const int Slash=1006;
		public const int RightParenthesis=1007;
		public const int LeftParenthesis=1008;
		public const int Semicolon=1009;

		public const int Select=2001;
		public const int From=2002;
		public const int Where=2003;
		public const int Order=2004;
		public const int By=2005;
		public const int Group=2006;
		public const int Union=2007;
		public const int As=2008;
		public const int All=2009;
		public const int Distinct=2010;
		public const int Unique=2011;
		public const int On=2012;
		public const int Inner=2013;
		public const int Left=2014;
		public const int Right=2015;
		public const int Outer=2016;
		public const int Join=2017;
		public const int Null=2018;
		public const int Or=2019;
		public const int And=2020;
		public const int Into=2021;
		public const int Drop=2022;
		public const int Column=2023;
		public static Hashtable Symbols=new Hashtable();
		public static Hashtable Keywords=new Hashtable();
		static SqlLexem()
		{
			Symbols.Add("*",Asterisk);
			Symbols.Add("=",Equal);
			Symbols.Add(":",Colon);
			Symbols.Add(",",Comma);
			Symbols.Add(".",Point);
			Symbols.Add("/",Slash);
			Symbols.Add("(",LeftParenthesis);
			Symbols.Add(")",RightParenthesis);
			Symbols.Add(";",Semicolon);
			
			Keywords.Add("SELECT",Select);
			Keywords.Add("FROM",From);
			Keywords.Add("WHERE",Where);
			Keywords.Add("ORDER",Order);
			Keywords.Add("BY",By);
			Keywords.Add("GROUP",Group);
			Keywords.Add("UNION",Union);
			Keywords.Add("AS",As);
			Keywords.Add("ALL",All);
			Keywords.Add("DISTINCT",Distinct);
			Keywords.Add("UNIQUE",Unique);
			Keywords.Add("INNER",Inner);
			Keywords.Add("LEFT",Left);
			Keywords.Add("RIGHT",Right);
			Keywords.Add("OUTER",Outer);
			Keywords.Add("JOIN",Join);
			Keywords.Add("NULL",Null);
			Keywords.Add("OR",Or);
			Keywords.Add("ON",On);
			Keywords.Add("AND",And);
			Keywords.Add("INTO",Into);
			Keywords.Add("DROP",Drop);
			Keywords.Add("COLUMN",Column);
		}

	}
}
