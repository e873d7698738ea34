/*
 * Keeps token-id sequences (signs) sorted by first token and matches parsed tokens against them
 * one at a time. Add builds the signs and the keyword list from sign text and group names, then
 * re-sorts. CheckSign's binary search depends on that order.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools.IntelliSense
{
	internal class ContextRangeSigns : ArrayList
	{
		/// <summary>
		/// Its low 16 bits are zero, so SignComparer lets any token containing this bit match the
		/// single BuiltInTypes sign.
		/// </summary>
		private const int BuiltInTypeToken = 262144;
		private static IComparer signComparer = new SignComparer();

		private DbListMemberCollection keywords;
		private int firstToken;
		private bool useParentSigns;
		private bool useParentKeywords;
		private bool isStart;

		public static int GetTokenId(string token)
		{
			if(token == "Identifier")
				return 1;
			if(token.Length == 1 && SqlKeywords.Delimiters.Contains(token[0]))
				return (int)SqlKeywords.Delimiters[token[0]];
			return (int)SqlKeywords.Keywords[token];
		}

		public ContextRangeSigns(bool start)
		{
			this.isStart = start;
		}

		public int FirstToken
		{
			get{return firstToken;}
		}

		public DbListMemberCollection Keywords
		{
			get{return keywords;}
		}

		public bool UseParentKeywords
		{
			get{return useParentKeywords;}
		}

		public bool UseParentSigns
		{
			get{return useParentSigns;}
			set{useParentSigns = value;}
		}

		public void Add(string signs, string groups)
		{
			if(signs != null)
			{
				foreach(string sign in signs.Split('/'))
				{
					string[] tokens = this.SplitSign(sign);
					int[] tokenIds = new int[tokens.Length];
					// Start signs never add keywords; other signs add one only when every token is
					// a keyword.
					bool allKeywords = !this.isStart;
					for(int i = 0; i < tokenIds.Length; i++)
					{
						int tokenId = GetTokenId(tokens[i]);
						tokenIds[i] = tokenId;
						allKeywords = allKeywords && SqlKeywords.IsKeyword(tokenId);
					}
					this.Add(tokenIds);
					if(allKeywords)
					{
						if(this.keywords == null)
							this.keywords = new DbListMemberCollection(false, false);
						// The name keeps the whole sign. A non-start GROUP BY therefore yields
						// completion GROUP BY, though only GROUP became a token.
						this.keywords.Add(new CodeCompletion((string)null, sign.TrimStart('[').TrimEnd(']'), 64L, (SqlSyntaxNode)null));
					}
				}
			}
			if(groups != null)
			{
				foreach(string group in groups.Split(','))
				{
					DbListMemberCollection groupItems = null;
					if(group == "ParentSigns")
						this.useParentSigns = true;
					else if(group == "ParentKeywords")
						this.useParentKeywords = true;
					else
						groupItems = CompletionContext.GetGroupItems(group);
					if(groupItems != null)
					{
						if(this.keywords == null)
							this.keywords = new DbListMemberCollection(false, false);
						this.keywords.AddRange(groupItems);
						if(group == "BuiltInTypes")
						{
							this.Add(new int[] { BuiltInTypeToken });
						}
						else
						{
							// Each item becomes a one-token sign built from the first word of its
							// name.
							foreach(CodeCompletion item in groupItems)
								this.Add(new int[] { GetTokenId(item.Name.Split(' ')[0]) });
						}
					}
				}
			}
			// Re-sorting after every call keeps CheckSign's binary search valid; firstToken is
			// read from the lowest entry.
			this.Sort(signComparer);
			if(this.Count > 0)
				this.firstToken = (this[0] as int[])[0];
		}

		/// <summary>
		/// Starts a fresh match. It returns the sign whose first token matches, even if that sign
		/// has more tokens, or null when none matches.
		/// </summary>
		public int[] CheckSign(int token)
		{
			int sign = -1;
			int start = 0;
			this.CheckSign(token, ref sign, ref start);
			if(sign <= -1)
				return null;
			return this[sign] as int[];
		}

		/// <summary>
		/// Pass sign as -1 to begin. True means the whole sign matched. False with sign still 0 or
		/// more means a prefix matched, and start points at the next expected token. For sign {A,
		/// B}, A returns false with start 1, then B returns true.
		/// </summary>
		public bool CheckSign(int token, ref int sign, ref int start)
		{
			if(this.Count == 0)
				return false;
			if(sign < 0)
			{
				start = 0;
				sign = this.BinarySearch(token, signComparer);
				// firstToken 1 means entry 0 starts with Identifier, so an identifier token the
				// search missed falls back to that entry.
				if(sign < 0 && this.firstToken == 1 && SqlSyntaxScheme.IsIdentifier(token, true))
					sign = 0;
			}
			else if((this[sign] as int[])[start] != token)
			{
				// A mid-sign mismatch resets sign, so the next call searches afresh; this token is
				// not retried.
				sign = -1;
			}
			if(sign < 0)
				return false;
			if((this[sign] as int[]).Length == start + 1)
				return true;
			start = start + 1;
			return false;
		}

		public override object Clone()
		{
			ContextRangeSigns clone = new ContextRangeSigns(this.keywords == null);
			clone.firstToken = this.firstToken;
			clone.useParentSigns = this.useParentSigns;
			clone.useParentKeywords = this.useParentKeywords;
			clone.isStart = this.isStart;
			foreach(int[] sign in this)
				clone.Add(sign);
			if(this.keywords != null)
			{
				clone.keywords = new DbListMemberCollection(false, false);
				clone.keywords.AddRange(this.keywords);
			}
			return clone;
		}

		/// <summary>
		/// Non-start ORDER BY gives [ORDER]. Bracketed [ORDER BY], or ORDER BY in a start list,
		/// gives [ORDER, BY].
		/// </summary>
		private string[] SplitSign(string sign)
		{
			bool bracketed = sign.StartsWith("[") && sign.EndsWith("]");
			if(bracketed)
				sign = sign.TrimStart('[').TrimEnd(']');
			if(this.isStart || bracketed)
				return sign.Split(' ');
			return new string[] { sign.Split(" ".ToCharArray(), 2)[0] };
		}

		private class SignComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				int first = (x as int[])[0];
				// BinarySearch passes the searched token as a plain int, while Sort passes two
				// arrays.
				int second = y is int[] ? (y as int[])[0] : (int)y;
				// Identifier equals Identifier. A first value with zero low 16 bits acts as a
				// mask, so 262144 against 262144+5 returns 0; anything else orders by difference.
				if(first == 1 && second == 1 || (first & 65535) == 0 && (second & first) == first)
					return 0;
				return first - second;
			}
		}
	}
}
