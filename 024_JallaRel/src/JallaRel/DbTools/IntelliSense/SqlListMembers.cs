using System;
using System.Collections;
using VelneNo.Syntax;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// Represents a completion info list that provides members completion.
	/// </summary>
	public class SqlListMembers : ListMembers, ICodeCompletionList
	{
		const long MaxTypeValue = 0xFFFFFFFFFFFFL;

		bool m_maxMatch;
		bool m_convertFormat;
		DbListMemberCollection m_cmpList;
		int m_matchIndex = -1;
		string m_charCase = string.Empty;

		/// <summary>
		/// Creates a SqlListMembers instance.
		/// </summary>
		public SqlListMembers()
		{
			m_cmpList = new DbListMemberCollection();
			UseIndent = false;
			UseHtmlFormatting = false;
		}

		bool m_sortable = true;
		/// <summary>
		/// Indicates whether members should be sorted in the list or not.
		/// </summary>
		public bool Sortable
		{
			get { return m_sortable; }
			set { m_sortable = value; }
		}

		/// <summary>
		/// Indicates whether the last exact switching position was for a total match or for 
		/// a partial match.
		/// </summary>
		public bool MaxMatch
		{
			get { return m_maxMatch; }
		}

		/// <inheritdoc cref="VelneNo.Syntax.ListMembers.Strings"/>
		public override string[] Strings
		{
			get
			{
				// The flag makes GetText return the unformatted base text while the base Strings
				// property is running, so case conversion is applied only to single-item lookups.
				m_convertFormat = true;
				string[] result = base.Strings;
				m_convertFormat = false;
				return result;
			}
		}

		internal DbListMemberCollection FromListItems
		{
			get { return m_cmpList; }
		}

		/// <inheritdoc cref="ICodeCompletionList.GetFullMatch"/>
		public bool GetFullMatch(int index)
		{
			return m_matchIndex > -1 && m_matchIndex == index;
		}

		/// <inheritdoc cref="VelneNo.Syntax.ListMembers.Add"/>
		public override int Add(object value)
		{
			CodeCompletion info = value as CodeCompletion;
			int index = m_cmpList.IndexOf(info.Name, info.Parent, 128L);
			// A member with the same name and parent as one already in m_cmpList is rejected, and
			// -1 is returned in place of an index.
			if (index >= 0) return -1;
			return base.Add(value);
		}

		/// <inheritdoc cref="VelneNo.Syntax.ListMembers.GetText"/>
		public override string GetText(int index)
		{
			if (m_convertFormat)
				return base.GetText(index);

			try
			{
				TextCase charCase = TextCase.NoChange;
				CodeCompletion info = GetListMember(index) as CodeCompletion;
				if (info.Name == string.Empty) return string.Empty;
				// Quoted identifiers are returned exactly as written, because changing their case
				// would change their meaning.
				if (info.Name[0] == SqlSyntaxScheme.Instance.IdentifierQuote) return info.Name;
				if (info.Type == 64L)
				{
					charCase = (TextCase) ServiceManager.Options.GetValue("FormatKeywordCase");
					bool smartCase = (bool) ServiceManager.Options.GetValue("SmartKeywordCase");
					if (m_charCase != string.Empty)
					{
						if (smartCase)
							charCase = GetCaseType(m_charCase);
					}
				}
				else
				{
					charCase = (TextCase) ServiceManager.Options.GetValue("FormatIdentifierCase");
					bool smartCase = (bool) ServiceManager.Options.GetValue("SmartIdentifierCase");
					if (m_charCase != string.Empty)
					{
						if (smartCase)
							charCase = GetCaseType(m_charCase);
					}
				}
				switch (charCase)
				{
					case TextCase.ToLower:
						return info.Name.ToLower();

					case TextCase.ToUpper:
						return info.Name.ToUpper();

					case TextCase.Mixed:
						if (IsPascalCase(info.Name))
							return info.Name;
						return MakeMixedCase(info.Name);

					default:
						return info.Name;
				}
			}
			finally
			{
				// The typed text is cleared after each call, so smart case affects only the first
				// GetText that follows a FindMember.
				m_charCase = string.Empty;
			}
		}

		/// <inheritdoc cref="VelneNo.Syntax.ListMembers.Sort"/>
		public override void Sort()
		{
			if (!Sortable || Count == 0)
				return;

			IComparer comparer = new DbListMemberComparer();

			// Work out the nearly sorted chunks of the members and merge them.
			// If there are too many chunks, the whole list is sorted instead,
			// since the merge would not be efficient at that point.

			ArrayList chunks = new ArrayList();
			int index, max = Count;
			int firstChunk = 0;
			object lastItem;
			object item = this[0];
			for (index = 1; index < max; index++)
			{
				lastItem = item;
				item = this[index];
				if (comparer.Compare(item, lastItem) <= 0)
				{
					// Limits the list to 19 ascending runs; for example, a list that breaks order
					// 19 times stops scanning here and falls back to a full sort.
					if (chunks.Count >= 18)
						break;
					chunks.Add(new ChunkListPosition(firstChunk, index));
					firstChunk = index;
				}
			}

			// Closes the last run; if the scan stopped early, this run ends at the break point and
			// the count reaches 19.
			chunks.Add(new ChunkListPosition(firstChunk, index));

			if (chunks.Count >= 19)
			{
				// too many chunks in the array list, so sort it instead of merging
				chunks.Clear();
				Sort(comparer);
				return;
			}

			max = chunks.Count;
			if (max > 1)
			{
				// The merge writes back into this list, so it reads from a snapshot; without the
				// copy, items not yet merged would be overwritten.
				ArrayList newMembers = new ArrayList(this);
				int[] chunksPointers = new int[max];

				int currentIndex = 0;
				while (true)
				{
					object lastMember = null;
					int picked = -1;
					for (index = 0; index < max; index++)
					{
						int pointer = chunksPointers[index];
						if (pointer >= 0)
						{
							ChunkListPosition chunk = (ChunkListPosition)chunks[index];
							// A pointer of -1 marks a run as used up; otherwise the pointer is the
							// offset of the next item to take within that run.
							object currentMember = newMembers[chunk.firstItem + pointer];
							if (picked < 0)
							{
								picked = index;
								lastMember = currentMember;
							}
							else if (comparer.Compare(currentMember, lastMember) < 0)
							{
								lastMember = currentMember;
								picked = index;
							}
						}
					}

					if (picked < 0)
						break; // For should exit here, when we have removed everything already
					// increment the pointer for next iteration
					if (++chunksPointers[picked] >= ((ChunkListPosition) chunks[picked]).Length) 
						chunksPointers[picked] = -1;

					// the last member should be returned now,
					// so we put it in our collection instance
					this[currentIndex] = (IListMember)lastMember;
					// should increment the itemIndex to move the list ahead
					currentIndex++;
				}

				newMembers.Clear();
			}
			chunks.Clear();
		}

		/// <summary>
		/// Finds a list member by the given name.
		/// </summary>
		/// <param name="name">The name of the member to return.</param>
		/// <param name="singular">Whether more that one member match has been found or not.</param>
		/// <returns>The index of the member matching the given name, -1 if no match were found.</returns>
		public int FindMember(string name, out bool singular)
		{
			singular = false;
			m_matchIndex = -1;

			SqlListMembers sargs = this;
			// Quotes are trimmed so a quoted prefix is matched by name; an empty or null name
			// finds nothing.
			sargs.m_charCase = (name == null ? string.Empty : name.Trim(SqlSyntaxScheme.Instance.IdentifierQuote));
			if (m_charCase == string.Empty)
				return -1;

			CompletionSearchComparer cmpr = new CompletionSearchComparer();
			if (Sortable)
				return DichotomicSearch(m_charCase, cmpr, out singular);

			singular = true;

			int result = -1;
			int index = -1;
			long minType = MaxTypeValue;

			foreach (CodeCompletion item in this)
			{
				index++;
				int compareResult = cmpr.Compare(item, m_charCase);
				// A prefix match is taken over an exact match when its item has a lower Type
				// value.
				if (compareResult == 0 || (cmpr.IsNextMatch && minType > item.Type))
				{
					// it seemed ok to just check for 'compareResult == 0'
					// but there's a trick for this case:
					// select a.v from v$version a where a.ba.ba ||

					result = index;
					minType = item.Type;

					m_matchIndex = cmpr.FullMatch ? index : -1;
					m_maxMatch = cmpr.MaxMatch;

					singular &= !(compareResult == 0);
				}
			}
			return result;
		}

		int DichotomicSearch(string name, CompletionSearchComparer cmpr, out bool singular)
		{
			singular = false;
			if (Count == 0)
				return -1;
			int min = 0;
			int max = Count - 1;
			int middle = Count / 2;
			int lastMiddle = -1;
			int zeroMin = min;
			int zeroMax = max;
			int result = -1;

			// A binary search that continues after a hit toward lower indexes, to find the first
			// matching entry. If only weak matches are found, it narrows again over the range
			// saved at the first weak hit.
			while (lastMiddle != middle)
			{
				if (lastMiddle > -1)
					middle = lastMiddle;

				int cmp = cmpr.Compare(this[middle], name);
				if (cmp == 0)
				{
					result = middle;

					if (!cmpr.StrongMatch)
					{
						if (cmpr.FullMatch || cmpr.MaxMatch) 
							cmpr.StrongMatch = true;
						else
						{
							// restore the values so we can try again a bit behind 
							zeroMin = min;
							zeroMax = max;
						}
						lastMiddle = -1;
					}

					if (cmpr.StrongMatch)
					{
						max = middle;
						lastMiddle = CalculateMiddle(0, middle, ref min, ref max);
					}
				}
				else
				{
					lastMiddle = CalculateMiddle(cmp, middle, ref min, ref max);
					if (lastMiddle == middle)
					{
						if (cmpr.StrongMatch || cmpr.MatchCount <= 0)
							break;

						// We should try with the zero-minimal matches
						cmpr.StrongMatch = true;
						min = zeroMin;
						max = zeroMax;
						lastMiddle = CalculateMiddle(0, middle, ref min, ref max);
					}
				}
			}

			singular = result > -1;
			if (singular)
			{
				middle = result;

				m_matchIndex = -1;
				long type = MaxTypeValue;
				// Walks forward through the run of equal matches, keeping the lowest Type;
				// singular stays true only for a single full or maximal match.
				while (middle < Count)
				{
					CodeCompletion member = this[middle] as CodeCompletion;
					if (cmpr.Compare(member, name) != 0)
						break;
					if (m_matchIndex > -1 && !cmpr.FullMatch)
					{
						singular = false;
						break;
					}

					m_maxMatch = cmpr.MaxMatch;
					m_matchIndex = cmpr.FullMatch ? middle : -1;

					singular = type == MaxTypeValue && m_maxMatch;
					if (type > member.Type) 
					{
						type = member.Type;
						result = middle;
					}
					middle++;
				}
			}
			return result;
		}

		int CalculateMiddle(int cmp, int middle, ref int min, ref int max)
		{
			if (cmp < 0)
				min = middle;
			else if (cmp > 0)
				max = middle;

			// Rounds upward; for example, min=2, max=5 gives 4. If the middle has not moved, it is
			// nudged by one so the loop can end.
			int lastMiddle = min + (max + 1 - min) / 2;
			if (lastMiddle == middle)
			{
				if (lastMiddle == min && lastMiddle < max)
					min = ++lastMiddle;
				else if (lastMiddle == max && lastMiddle > min)
					max = --lastMiddle;
			}
			return lastMiddle;
		}

		/// <summary>
		/// Gets whether the specified string denotes a pascal case name.
		/// </summary>
		/// <param name="name">The potential pascal case name.</param>
		/// <returns>Whether the specified string denotes a pascal case name.</returns>
		internal static bool IsPascalCase(string name)
		{
			return GetCaseType(name) == TextCase.Mixed;
		}

		internal static string MakePascalCase(string name)
		{
			if (MiscUtils.IsEmpty(name))
				return name;
			return string.Format("{0}{1}",
				name.Substring(0, 1).ToUpper(), 
				name.Substring(1, name.Length - 1).ToLower());
		}

		internal static string MakeMixedCase(string name)		
		{
			if (name == string.Empty)
				return string.Empty;

			char[] separator = { ' ', '_' };
			ArrayList words = new ArrayList();
			ArrayList separators = new ArrayList();

			int pos = name.IndexOfAny(separator);
			while (pos != -1)
			{
				words.Add(name.Substring(0, pos));
				separators.Add(name.Substring(pos, 1));
				// Splitting on space and underscore keeps each separator, so "ORDER_ID" becomes
				// "Order_Id".
				name = name.Substring(pos + 1, name.Length - (pos + 1));
				pos = name.IndexOfAny(separator);
			}
			words.Add(name);

			if (separators.Count == 0)
				return MakePascalCase(words[0].ToString());

			System.Text.StringBuilder buffer = new System.Text.StringBuilder(64);
			for (int i = 0; i < words.Count - 1; i++)
				buffer.AppendFormat("{0}{1}", 
					MakePascalCase(words[i].ToString()),
					separators[i].ToString());

			buffer.Append(MakePascalCase(words[words.Count - 1].ToString()));
			return buffer.ToString();
		}

		internal static TextCase GetCaseType(string name)
		{
			bool hasUpperCase = false;
			bool hasLowerCase = false;
			for (int i = 0; i < name.Length; i++)
			{
				if (Char.IsLower(name[i]))
					hasLowerCase = true;
				if (Char.IsUpper(name[i]))
					hasUpperCase = true;
			}

			// Any character that is neither lower nor upper case, such as a digit, has no effect;
			// a name without letters gives NoChange.
			if (hasLowerCase && hasUpperCase)
				return TextCase.Mixed;
			if (hasLowerCase)
				return TextCase.ToLower;
			if (hasUpperCase)
				return TextCase.ToUpper;

			return TextCase.NoChange;
		}

		struct ChunkListPosition
		{
			public readonly int firstItem;
			public readonly int lastItem;

			public ChunkListPosition(int firstItem, int lastItem)
			{
				this.firstItem = firstItem;
				this.lastItem = lastItem;
			}

			public int Length
			{
				// lastItem is exclusive, so Length counts the items in the run.
				get { return lastItem - firstItem; }
			}
		}
	}
}
