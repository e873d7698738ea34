/*
 * Assigns integer codes to SQL punctuation (1001–1009) and keywords (2001–2023), and builds two
 * static lookup tables that map their text to those codes. The static constructor fills both
 * tables once, before the class is first used, so callers can read them without any setup. Keyword
 * keys are stored in upper case, so a lookup must upper-case its text first, as the name
 * converter's keyword check does.
 */
using System.Collections;

namespace JallaRel.Common
{
	internal class SqlLexem
	{
		public const int Asterisk	 = 1001;
		public const int Equal		 = 1002;
		public const int Colon		 = 1003;
		public const int Comma		 = 1004;
		public const int Point		 = 1005;
		public const int Slash		 = 1006;
		public const int RightParenthesis	 = 1007;
		public const int LeftParenthesis	 = 1008;
		public const int Semicolon = 1009;
		
		public const int Select		 = 2001;
		public const int From		 = 2002;
		public const int Where		 = 2003;
		public const int Order		 = 2004;
		public const int By			 = 2005;
		public const int Group		 = 2006;
		public const int Union		 = 2007;
		public const int As			 = 2008;
		public const int All		 = 2009;
		public const int Distinct	 = 2010;
		public const int Unique		 = 2011;
		public const int On			 = 2012;
		
		public const int Inner		 = 2013;
		public const int Left		 = 2014;
		public const int Right		 = 2015;
		public const int Outer		 = 2016;
		public const int Join		 = 2017;

		public const int Null		 = 2018;
		public const int Or			 = 2019;
		public const int And		 = 2020;
		public const int Into		 = 2021;
		public const int Drop		 = 2022;
		public const int Column		 = 2023;

		/// <summary>
		/// Maps each single punctuation character, held as a string, to its code. Because
		/// Hashtable.Add throws on a key that is already present, each text can be added only once.
		/// </summary>
		public static Hashtable symbols;
		public static Hashtable keywords;

		static SqlLexem()
		{
			symbols = new Hashtable();
			keywords = new Hashtable();

			symbols.Add("*", Asterisk);
			symbols.Add("=", Equal);
			symbols.Add(":", Colon);
			symbols.Add(",", Comma);
			symbols.Add(".", Point);
			symbols.Add("/", Slash);
			symbols.Add("(", LeftParenthesis);
			symbols.Add(")", RightParenthesis);
			symbols.Add(";", Semicolon);

			// Keys are upper case: looking up "select" finds nothing unless the caller first turns
			// it into "SELECT", which then yields 2001.
			keywords.Add("SELECT", Select);
			keywords.Add("FROM", From);
			keywords.Add("WHERE", Where);
			keywords.Add("ORDER", Order);
			keywords.Add("BY", By);
			keywords.Add("GROUP", Group);
			keywords.Add("UNION", Union);
			keywords.Add("AS", As);
			keywords.Add("ALL", All);
			keywords.Add("DISTINCT", Distinct);
			keywords.Add("UNIQUE", Unique);
			keywords.Add("INNER", Inner);
			keywords.Add("LEFT", Left);
			keywords.Add("RIGHT", Right);
			keywords.Add("OUTER", Outer);
			keywords.Add("JOIN", Join);
			keywords.Add("NULL", Null);
			keywords.Add("OR", Or);
			keywords.Add("ON", On);
			keywords.Add("AND", And);
			keywords.Add("INTO", Into);
			keywords.Add("DROP", Drop);
			keywords.Add("COLUMN", Column);
		}
	}
}
