/*
 * Defines integer token categories 0 through 17 as constants and converts between names and these
 * codes. Parse compares a name against each constant's name while ignoring case. IsDefined checks
 * a code against a fixed range.
 */
using System;

namespace JallaRel.DbTools
{
	public class TokenInfo
	{
		public const int Text=0;
		public const int Identifier=1;
		public const int Number=2;
		public const int String=3;
		public const int Comment=4;
		public const int Whitespace=5;
		public const int ProgramLabel=6;	
		public const int Keyword=7;
		public const int Function=8;
		public const int DataType=9;
		public const int Region=10;
		public const int Delimiter=11;
		public const int Wrapped=12;
		public const int RegionEnd=13;
		public const int ProgramDelimiter=14;			
		public const int Parameter=15;			
		public const int LabelBegin=16;
		public const int LabelEnd=17;			
		
		/// <summary>
		/// Accepts only Text (0) through Parameter (15). For example, 15 gives true, while 16
		/// (LabelBegin) and -1 give false.
		/// </summary>
		public static bool IsDefined(int value)
		{
			return value >= Text && value <= Parameter;
		}
		
		/// <summary>
		/// Matching ignores case, so "keyword" and "KEYWORD" both return 7. The names are all
		/// distinct, so the order of the checks does not change the result.
		/// </summary>
		public static int Parse(string token)
		{
			if (string.Compare(token,"Text",true) == 0)
				return Text;
			if (string.Compare(token,"Identifier",true) == 0)
				return Identifier;
			if (string.Compare(token,"Number",true) == 0)
				return Number;
			if (string.Compare(token,"String",true) == 0)
				return String;
			if (string.Compare(token,"Comment",true) == 0)
				return Comment;
			if (string.Compare(token,"Whitespace",true) == 0)
				return Whitespace;
			if (string.Compare(token,"ProgramLabel",true) == 0)
				return ProgramLabel;
			if (string.Compare(token,"LabelBegin",true) == 0)
				return LabelBegin;
			if (string.Compare(token,"LabelEnd",true) == 0)
				return LabelEnd;
			if (string.Compare(token,"Keyword",true) == 0)
				return Keyword;
			if (string.Compare(token,"Function",true) == 0)
				return Function;
			if (string.Compare(token,"DataType",true) == 0)
				return DataType;
			if (string.Compare(token,"Region",true) == 0)
				return Region;
			if (string.Compare(token,"Delimiter",true) == 0)
				return Delimiter;
			if (string.Compare(token,"Wrapped",true) == 0)
				return Wrapped;
			if (string.Compare(token,"RegionEnd",true) == 0)
				return RegionEnd;
			if (string.Compare(token,"ProgramDelimiter",true) == 0)
				return ProgramDelimiter;
			if (string.Compare(token,"Parameter",true) == 0)
				return Parameter;

			// A null or unmatched name reaches this point, and its result of -1 is outside the
			// range IsDefined accepts.
			return -1;
			
		}
	}
}
