/*
 * Builds a tree of SQL completion contexts from an XML resource embedded in the assembly, then
 * walks that tree token by token to decide which keywords and database objects an IntelliSense
 * list offers. The static constructor does the loading. Keyword groups become named member lists,
 * shared "common" contexts become templates, and the main Context element is parsed into children
 * of a root context; the template tables are dropped once loading ends. While editing,
 * GetNextContext moves between contexts as tokens arrive, Start resets a context's per-statement
 * state, ProcessToken tracks required content and keyword matches, and GetCompletions fills a
 * member list. Static state (CompletionInfo, the compound-context stack and the enclosing block
 * level) is shared by every instance, so CompletionInfo must be set before tokens are processed.
 */
namespace JallaRel.DbTools.IntelliSense
{
	using System;
	using System.Reflection; 
	using System.Xml;
	using System.Collections;
	using System.Drawing;
	using System.Globalization;

	using JallaRel.DbTools.Data;
	using JallaRel.DbTools.DbObjects;

	/// <summary>
	/// Represents context of SQL language
	/// </summary>
	public class CompletionContext : ICloneable
	{
		/// <summary>
		/// Element name of a context definition, used for the top-level context, for entries inside
		/// CommonContexts and for child contexts found by _ParseDetails.
		/// </summary>
		private const string _ContextName = "Context";

        private const string _CommonContextsName = "CommonContexts";
        private const string _CrossLinkName = "CrossLink";

        /// <summary>
        /// A context with this name is treated by _Parse as an identifier sub-list: only its
        /// keywords and objects attributes are read, and _ParseSpecificList registers it in the
        /// parent's tokenDictionary.
        /// </summary>
        public const string IdentifierTag = "Identifier";

        private const string _KeywordsGroupName = "KeywordGroup";
        private const string _KeywordsGroupsName = "KeywordGroups";

        /// <summary>
        /// Group names that GetCodeCompletions resolves to the static lists built from SqlKeywords
        /// rather than to the completionRules table.
        /// </summary>
        public const string BuiltInTypesGroup = "BuiltInTypes";
        public const string ParentKeywords = "ParentKeywords";
        public const string ParentSignsGroup = "ParentSigns";
        public const string ProgramStatements = "ProgramStatements";
        public const string RoutineStatements = "RoutineStatements";

		private const string _ActivateAttribute = "activate";
		private const string _AnyAttribute = "any";
		private const string _CommonAttribute = "common";
		private const string _CompoundAttribute = "compound";
        private const string _EndAttribute = "end";
        private const string _EndsAttribute = "ends";
		private const string _ExcludeAttribute = "exclude";
        private const string _FirstAttribute = "first";
        private const string _FollowAttribute = "follow";
        private const string _IdenticalAttribute = "identical";
        private const string _KeepAttribute = "keep";
        private const string _KeywordsAttrName = "keywords";
        private const string _KeywordsName = "Keywords";
        private const string _LocalAttribute = "local";
        private const string _MergeAttribute = "merge";
        private const string _ModeAttribute = "mode";
        private const string _ModifyAttribute = "modify";
        private const string _NameAttribute = "name";
        private const string _NestedContextName = "Nested";
        private const string _ObjectsAttrName = "objects";
        private const string _ObjectsName = "Objects";
        private const string _OptionalAttribute = "optional";
        private const string _PrecedingAttribute = "preceding";
        /// <summary>
        /// A context parsed under this name is stored as the static Program context by
        /// _ParseContext.
        /// </summary>
        private const string _ProgramBodyAttribute = "ProgramBody";
        private const string _RequiredAttribute = "required";
        private const string _RequiredName = "Required";
        private const string _ReturnAttribute = "return";
        /// <summary>
        /// Name given to the root context by the private constructor, and the keyword group name
        /// whose list becomes the root's contextKeywords.
        /// </summary>
        private const string _RootAttribute = "Root";
        private const string _StartSignAttribute = "start";
        private const string _SeparatorAttribute = "separator";
		private const string _ListAttribute = "source";
		private const string _SubListAttribute = "sub";
        private const string _TokenAttribute = "token";
        private const string _UsingAttribute = "using";

        /// <summary>
        /// Bit masks compared with CodeCompletion.Type and with the allCompletionTypes slots using
        /// bitwise AND; AllCompletions is passed to syntax nodes to request every completion type.
        /// </summary>
        private const long KeywordCompletion = 64L;
        private const long DatabaseCompletion = 16L;
        private const long SynonymCompletion = 16384L;
        private const long DataTypeCompletion = 1048576L;
        private const long ObjectCompletions = 524160L;
        private const long ParameterInfoCompletions = 68608L;
        private const long AllCompletions = 281474976710655L;

        /// <summary>
        /// RootToken as a context's first start token marks a program-level context;
        /// BlockStartToken and BlockEndToken raise and lower enclosingLevel in GetNextContext.
        /// </summary>
        private const int RootToken = 1;
        private const int BlockStartToken = 100;
        private const int BlockEndToken = 101;
        /// <summary>
        /// Keyword tokens are tested against the flag constants with (token &amp; flags) == flags,
        /// so every bit must be present. RoutineKeywordFlags contains all bits of
        /// ProgramKeywordFlags, so every routine statement keyword also qualifies as a program
        /// statement keyword.
        /// </summary>
        private const int SuiteKeywordToken = 20971647;
        private const int ProgramKeywordFlags = 10485760;
        private const int RoutineKeywordFlags = ProgramKeywordFlags | 16777216;
        /// <summary>
        /// Node type tested while climbing identifier nodes in _GetParentCompletions.
        /// </summary>
        private const int IdentifierNodeType = 8;

        /// <summary>
        /// Token type codes that _CheckRequired compares with requiredTokens entries that are not
        /// literal token ids.
        /// </summary>
        private const int IdentifierTokenType = 1;
        private const int FunctionTokenType = 8;
        private const int DataTypeTokenType = 9;

        /// <summary>
        /// Context returned to when this one ends; for an OnParentEnd activator it is set by
        /// _AddActivator and _CreateInherited to the grandparent, so that activator replaces its
        /// parent.
        /// </summary>
        private CompletionContext parent;
        /// <summary>
        /// Holds the context name; Name returns it, Find(string[]) matches against it and
        /// contextRules uses it as the key.
        /// </summary>
        private string charCase;
        /// <summary>
        /// Child contexts in XML order; the token searches scan them in order, so the first child
        /// whose start sign matches wins.
        /// </summary>
        private ArrayList elements;

		/// <summary>
		/// Two slots indexed by (int)ActivateMode, holding the child started together with this
		/// context (OnParentStart) and the one started when this context ends (OnParentEnd).
		/// </summary>
		private CompletionContext[] activators;
		/// <summary>
		/// Maps the first token of each identifier sub-list's start signs to that sub-list context;
		/// _CheckKeywords uses it to choose currentList.
		/// </summary>
		private Hashtable tokenDictionary;
		/// <summary>
		/// Sub-context whose completions and list mode apply while required content is still
		/// pending (see ContentRequired).
		/// </summary>
		private CompletionContext required;
		/// <summary>
		/// Context built from stored XML; Start(token) with a real token hands over to it instead
		/// of this context.
		/// </summary>
		private CompletionContext nested;
		private DbListMemberCollection contextKeywords;
        /// <summary>
        /// Sorted token ids of keywords marked as preceding; _CheckRequired searches them with
        /// BinarySearch.
        /// </summary>
        private int[] precedingTokens;
        /// <summary>
        /// Sorted separator tokens on which the context restarts itself (IsStartSign).
        /// </summary>
        private int[] completionTokens;
        /// <summary>
        /// Sorted tokens from the keep attribute; CheckIfInherit does not let a single-token end
        /// sign that is also in this list end the context.
        /// </summary>
        private int[] blockEndTokens;
        /// <summary>
        /// Sorted mix of literal token ids and token type codes that count as the required content
        /// in _CheckRequired.
        /// </summary>
        private int[] requiredTokens;
        /// <summary>
        /// Start signs are the tokens that activate this context from its parent. Range signs are
        /// the end signs that make it hand control back.
        /// </summary>
        private ContextRangeSigns startSigns;
        private ContextRangeSigns rangeSigns;

        private bool _Compound;
        private bool _Identical;
        private bool keywordsDisabled;
        private bool optional;
        private bool _Required;
        private CompletionListMode listMode;

        /// <summary>
        /// The text of the preceding context which should trigger this context
        /// </summary>
        private string relatedTokens;
        /// <summary>
        /// Qualified name under which FindContext produced this inherited copy.
        /// </summary>
        private string commonName;
        /// <summary>
        /// Identifier sub-list selected by _CheckKeywords; while set, its list mode, keywords and
        /// object types take precedence.
        /// </summary>
        private CompletionContext currentList;
        /// <summary>
        /// Child whose multi-token start sign is partly matched; ActivateOrInherit keeps feeding
        /// tokens to it until it matches or fails.
        /// </summary>
        private CompletionContext expectedContext;
        /// <summary>
        /// procedureCounter and procedureToken are match progress passed by ref to
        /// ContextRangeSigns.CheckSign; ResetExpected clears them.
        /// </summary>
        private int procedureCounter;
        /// <summary>
        /// Value of enclosingLevel when this context was started; compared with the current level
        /// to detect blocks opened or closed since.
        /// </summary>
        private int indentedFrom;
        /// <summary>
        /// Words count at the first token after Start; ContentRequired measures words typed since
        /// then against it.
        /// </summary>
        private int initialWordCount;
        private bool keywordSuiteMatched;
        private bool checkTokenKeywords;
        /// <summary>
        /// When set, keywords qualified as preceding are left out of the list by _ProcessSigns.
        /// </summary>
        private bool _ResolveAhead;
        private bool incompleteList;
        /// <summary>
        /// Set by Start(token) with a real token so that the very next GetNextContext and
        /// ProcessToken calls skip that already handled token; ProcessToken clears it.
        /// </summary>
        private bool jumpToken;
        /// <summary>
        /// Progress of the required-content check: Undefined when nothing is required, Waiting
        /// until a token arrives, then CheckIdentifier or Matched.
        /// </summary>
        private RequiredContentState keywordCheck;
        /// <summary>
        /// Outer XML kept for a nested or identical required context so it can be parsed later on
        /// top of an inherited copy.
        /// </summary>
        private string contextXml;

        /// <summary>
        /// Common context templates keyed by name; filled by _LoadCommonContexts and set to null at
        /// the end of _Load.
        /// </summary>
        private static SortedList contextRules;
        private static CodeCompletionInfo completionInfo;
        private static CompletionContext _Root;
        private static CompletionContext _Program;
        /// <summary>
        /// Keyword groups keyed by group name; like the three statement and type lists, it exists
        /// only while _Load runs.
        /// </summary>
        private static Hashtable completionRules;
        private static DbListMemberCollection builtInTypesList;
        private static DbListMemberCollection programStatementsList;
        private static DbListMemberCollection routineStatementsList;
        /// <summary>
        /// Stack of compound contexts entered; its top is compoundList, to which a statement
        /// delimiter returns.
        /// </summary>
        private static Stack contextStack;
        private static CompletionContext compoundList;
        /// <summary>
        /// Current block depth shared by all contexts; changed only by GetNextContext on block
        /// start and end tokens.
        /// </summary>
        private static int enclosingLevel;

        static CompletionContext()
        {
            // The root must exist before _Load, which parses the top Context element into it and
            // assigns the root keyword group to it.
            _Root = new CompletionContext();
            _Load();
        }

        // Static members

        /// <summary>
        /// The code completion information attached to the Sql document for 
        /// which context information is being processed
        /// </summary>
        internal static CodeCompletionInfo CompletionInfo
        {
            get { return completionInfo; }
            set { completionInfo = value; }
        }

        /// <summary>
        /// The top context of unknown common SQL program
        /// </summary>
        public static CompletionContext Program
        {
            get { return _Program; }
        }

        /// <summary>
        /// The root context in the inheritance tree
        /// </summary>
        public static CompletionContext Root 
        {
            get { return _Root; }
        }

        /// <summary>
        /// Sets new value to the CompletionList property of all activator contexts
        /// </summary>
        public static void UpdateCurrentList(CompletionContext context, bool next)
        {
            // A null context resets all compound tracking and the block depth.
            if (context == null)
            {
                compoundList = null;
                contextStack = null;
                enclosingLevel = 0;
                return;
            }
            // Only compound contexts take part; for others the call has no effect.
            if (!context._Compound)
                return;
            // Entering pushes the context and makes it the target of statement delimiters; leaving
            // pops it and falls back to the previous compound context, dropping the stack when
            // none remains.
            if (next)
            {
                compoundList = context;
                if (contextStack == null)
                    contextStack = new Stack();
                contextStack.Push(compoundList);
            }
            else
            {
                contextStack.Pop();
                compoundList = contextStack.Count > 0 ? contextStack.Peek() as CompletionContext : null;
                if (compoundList == null)
                    contextStack = null;
            }
        }

		/// <summary>
		/// Resolves completion list for the context specified by it's name. May be 
		/// called within any handler
		/// </summary>
		/// <param name="contextName">
		/// The name of the context identified by it's attribute Name
		/// </param>
		/// <returns>
		/// The list of code completion members for specified context
		/// </returns>
        internal static DbListMemberCollection GetCodeCompletions(string contextName)
		{
			// The fixed names are checked before the group table. Once _Load has finished, the
			// statement and type lists and the group table are set to null, so after loading only
			// the Root name yields a list.
			if (contextName == _RootAttribute)
                return _Root.contextKeywords;
            if (contextName == BuiltInTypesGroup)
                return builtInTypesList;
            if (contextName == ProgramStatements)
                return programStatementsList;
            if (contextName == RoutineStatements)
                return routineStatementsList;
            if (completionRules == null)
                return null;
            return completionRules[contextName] as DbListMemberCollection;
		}

		/// <summary>
		/// A single-part name is looked up among the common templates first; a dotted name, or a
		/// miss, walks the root tree by path. The found context is not returned itself: an
		/// inherited copy reparented under parentContext is, with commonName recording the
		/// qualified name. Example: "Select.Where" splits into two names, skips the template table
		/// and resolves to the Where child of the root's Select child.
		/// </summary>
		private static CompletionContext FindContext(CompletionContext parentContext,
			string qualifiedName)
		{
			CompletionContext result = null;
			string[] names = qualifiedName.Split('.');
			if (names.Length == 1)
				result = contextRules[qualifiedName] as CompletionContext;
			if (result == null)
				result = Root.Find(names) as CompletionContext;
			if (result == null)
				return result;
			result = result._CreateInherited(parentContext);
			result.commonName = qualifiedName;
			return result;
		}

		/// <summary>
		/// Removes members whose Name matches a trimmed exclude name, found by BinarySearch over
		/// the sorted exclude list. Each exclude name removes at most one member because it is
		/// dropped after a hit, and the scan stops early once no names remain.
		/// </summary>
		private static void ExcludeMembers(DbListMemberCollection members, string[] excludeArray)
		{
			ArrayList excludeList = new ArrayList(excludeArray.Length);
			foreach(string name in excludeArray)
				excludeList.Add(name.Trim());
			excludeList.Sort();
			int index = 0;
			while(index < members.Count && excludeList.Count > 0)
			{
				CodeCompletion item = members[index++] as CodeCompletion;
				int i = excludeList.BinarySearch(item.Name);
				if(i > -1)
				{
					// Stepping the index back makes the loop examine the member that moved into
					// the removed slot. Example: members A, B, C and exclude B: A misses, B hits
					// and is removed at 1, the index returns to 1, the exclude list is empty and
					// the loop ends.
					members.RemoveAt(--index);
					excludeList.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Reads the embedded resource in document order: KeywordGroups builds the named lists,
		/// CommonContexts builds the templates and Context fills the root. A list or template named
		/// in an attribute resolves only if its definition has already been read.
		/// </summary>
		private static void _Load()
		{
            XmlTextReader reader = new XmlTextReader(
                typeof(CompletionContext).Assembly.GetManifestResourceStream("Documents.IntelliSense.Contexts.xml"));
			reader.WhitespaceHandling = WhitespaceHandling.None;
			// Positions the reader on the document element so the loop's Read moves into its
			// children.
			reader.MoveToContent();
			while(reader.Read())
			{
				if(reader.NodeType == XmlNodeType.Element)
				{
                    if (reader.Name == _KeywordsGroupsName)
                    {
                        _ParseCompletionLists(reader);
                    }
                    else
                    if (reader.Name == _CommonContextsName)
                    {
                        _LoadCommonContexts(reader);
                    }
                    else
                    if (reader.Name == _ContextName)
                    {
                        _Root._ParseContext(reader);
                    }
                }
			}

			// The templates and groups are needed only while parsing; contexts that used them hold
			// their own copies or lists.
			contextRules.Clear();
			contextRules = null;
			completionRules.Clear();
			completionRules = null;

            builtInTypesList.Clear();
            builtInTypesList = null;
            programStatementsList.Clear();
            programStatementsList = null;
            routineStatementsList.Clear();
            routineStatementsList = null;
		}

        /// <summary>
        /// Each Context here is either new or a clone of a previously stored template named by its
        /// common attribute, then parsed on top of that and stored under its own name. A template
        /// can therefore only build on one defined earlier in the file. Reading stops at the
        /// closing CommonContexts element.
        /// </summary>
        private static void _LoadCommonContexts(XmlTextReader reader)
        {
            contextRules = new SortedList();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement &&
                    reader.Name == _CommonContextsName)
                    return;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == _ContextName)
                    {
                        CompletionContext context = null;
                        string contextName = reader.GetAttribute(_CommonAttribute);
                        if (contextName == null)
                            context = new CompletionContext(null);
                        else
                            context = (contextRules[contextName] as CompletionContext).Clone() as CompletionContext;
                        context._Parse(reader);
                        contextRules[context.charCase] = context;
                    }
                    else
                    if (reader.Name == _CrossLinkName)
                    {
                        _LoadCrossLink(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Moves past consecutive Context elements inside a CrossLink element; the XML they contain
        /// is read but not kept.
        /// </summary>
        private static void _LoadCrossLink(XmlTextReader reader)
        {
            reader.Read();
            while(reader.NodeType == XmlNodeType.Element && reader.Name == _ContextName)
                reader.ReadInnerXml();
        }

		/// <summary>
		/// Handles one KeywordGroup. For the ProgramStatements and RoutineStatements groups, the
		/// list prebuilt from SqlKeywords first loses the excluded names and then gains the group's
		/// text members. The merge attribute names other groups whose members join the text list.
		/// The Root group becomes the root's keywords; any other group is stored by name for later
		/// lookups.
		/// </summary>
		private static void _ParseCompletionList(XmlTextReader reader)
		{
            DbListMemberCollection rootList = null;
            DbListMemberCollection objectStatements = null;
            DbListMemberCollection memberList = null;

			string listName = reader.GetAttribute(_NameAttribute);
            if (listName == ProgramStatements)
                rootList = programStatementsList;
            else
            if (listName == RoutineStatements)
                rootList = routineStatementsList;

            string excl = null;
            if (rootList != null)
            {
                excl = reader.GetAttribute(_ExcludeAttribute);
                if (excl != null)
                    ExcludeMembers(rootList, excl.Split(','));
            }

            excl = reader.GetAttribute(_MergeAttribute);
            if (excl != null)
                objectStatements = ConvertToList(excl);
            
            // The element's text content is a comma-separated keyword list.
            memberList = _GetListMembers(reader, null);

            if (objectStatements != null)
            {
                memberList.AddRange(objectStatements);
                // Sorted again because merged members were appended after the already sorted text
                // members.
                memberList.Sort();
            }

            if (rootList != null)
            {
                rootList.AddRange(memberList);
                rootList.Sort();
            }

            if (listName == _RootAttribute)
            {
                _Root.contextKeywords = memberList;
                return;
            }

            if (rootList == null)
            {
                if (completionRules == null)
                    completionRules = new Hashtable();
                completionRules[listName] = memberList;
            }
		}

		/// <summary>
		/// Seeds the data type, program statement and routine statement lists from the SqlKeywords
		/// table by testing each token, sorts them, then parses each KeywordGroup until the closing
		/// KeywordGroups element.
		/// </summary>
		private static void _ParseCompletionLists(XmlTextReader reader)
		{
            builtInTypesList = new DbListMemberCollection(false, false);
            programStatementsList = new DbListMemberCollection(false, false);
            routineStatementsList = new DbListMemberCollection(false, false);
            foreach (DictionaryEntry entry in SqlKeywords.Keywords)
            {
                int token = (int)entry.Value;
                if (SqlKeywords.IsDataType(token))
                    builtInTypesList.Add(new CodeCompletion(null, entry.Key.ToString(),
                        DataTypeCompletion, (SqlSyntaxNode)null));
                // A token holding all ProgramKeywordFlags bits but not the extra routine bit joins
                // only the program list; one holding both joins both.
                if ((token & ProgramKeywordFlags) == ProgramKeywordFlags)
                    programStatementsList.Add(new CodeCompletion(null, entry.Key.ToString(),
                        KeywordCompletion, (SqlSyntaxNode)null));
                if ((token & RoutineKeywordFlags) == RoutineKeywordFlags)
                    routineStatementsList.Add(new CodeCompletion(null, entry.Key.ToString(),
                        KeywordCompletion, (SqlSyntaxNode)null));
            }
            builtInTypesList.Sort();
            programStatementsList.Sort();
            routineStatementsList.Sort();
            
            while (reader.Read())
			{
				if(reader.NodeType == XmlNodeType.Element && 
					reader.Name == _KeywordsGroupName)
					_ParseCompletionList(reader);
				else
                if (reader.NodeType == XmlNodeType.EndElement &&
                    reader.Name == _KeywordsGroupsName)
						return;
			}
		}

        /// <summary>
        /// Wraps each keyword as a keyword completion whose Qualifier is attrValue; _ProcessSigns
        /// uses a "preceding" qualifier to hide such keywords. A null keyword array yields an empty
        /// list.
        /// </summary>
        private static DbListMemberCollection ConvertToList(string[] keywords, string attrValue)
        {
            DbListMemberCollection list = new DbListMemberCollection(false, false);
            if (keywords != null)
                foreach (string key in keywords)
                {
                    CodeCompletion ci = new CodeCompletion(null, key, KeywordCompletion, (SqlSyntaxNode)null);
                    ci.Qualifier = attrValue;
                    list.Add(ci);
                }
            list.Sort();
            return list;
        }

		private static DbListMemberCollection _GetListMembers(
            XmlTextReader reader, string attrValue)
		{
			// ParseList advances the reader onto the element's text node.
			string[] keywords = ParseList(reader, ',');
            return ConvertToList(keywords, attrValue);
        }

        /// <summary>
        /// Builds the union of named groups: the first group is added whole and later groups add
        /// only names not already present, compared exactly by a linear scan. Example: groups {x,
        /// y} and {y, z} give {x, y, z}. The result is not sorted here.
        /// </summary>
        private static DbListMemberCollection ConvertToList(string listAttrValue)
        {
            DbListMemberCollection result = new DbListMemberCollection(false, false);
            string[] keywords = listAttrValue.Split(',');
            foreach (string key in keywords)
            {
                DbListMemberCollection list = GetCodeCompletions(key.Trim());
                if (result.Count == 0)
                    result.AddRange(list);
                else
                    foreach (CodeCompletion ci1 in list)
                    {
                        bool duplicated = false;
                        foreach (CodeCompletion ci2 in result)
                        if (duplicated = ci1.Name == ci2.Name)
                            break;
                        if (!duplicated)
                            result.Add(ci1);
                    }
            }
            return result;
        }

		/// <summary>
		/// Reads one node forward; an empty value means the element has no text and yields null.
		/// Otherwise the text is split on the separator and every part trimmed, so " a , b" becomes
		/// "a" and "b".
		/// </summary>
		private static string[] ParseList(XmlTextReader reader, char separator)
		{
			reader.Read();
			if(reader.Value == string.Empty)
				return null;
			string[] list = reader.Value.Trim().Split(separator);
			for(int i = 0; i < list.Length; i++)
				list[i] = list[i].Trim();
			return list;
		}

		#region Public Default Item

		/// <summary>
        /// Indicates that IntelliSense should provide information for this context
        /// using ParameterInfo object
		/// </summary>
        /// <value><B>True</B> if any of the completion types of this context refers to
        /// objects that have parameters; otherwise, <B>false</B>.</value>
        public bool EnableParameterInfo
        {
            get
            {
                // All three type slots are checked, so a parameter-bearing type in the main, local
                // or sub-list slot enables parameter info.
                long addTypes = ParameterInfoCompletions;
                foreach (long types in allCompletionTypes)
                    if ((types & addTypes) != 0)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Gets the first token of the start signs of this context
        /// </summary>
        public int FirstToken
        {
            get
            {
                // -1 when the context has no start signs.
                if (startSigns != null)
                    return startSigns.FirstToken;
                return -1;
            }
        }

        /// <summary>
        /// Gets the value indicating that number of words in the first member
		/// of the completion list is less than complexity of the name
		/// </summary>
		/// <value>
		/// <B>True</B> if more words are neccessary for the completion list to be resolved; 
		/// otherwise <B>false</B>.
		/// </value>
        public bool IncompleteList
        {
            get { return incompleteList; }
        }

        public bool IsDefault
		{
			get 
            {
                // A context started on the root token is a default one, and so is an OnParentEnd
                // activator whose parent is default, checked recursively up the parent chain.
                if (FirstToken == RootToken)
                    return true;
                return activateMode == ActivateMode.OnParentEnd && 
                    parent != null && parent.IsDefault;
			}
		}
		
        /// <summary>
		/// Defines a keyword list activation mode
		/// </summary>
		public CompletionListMode ListMode
		{
			get
			{
                // Precedence: a selected identifier sub-list, then, while required content is
                // pending, the required sub-context (Enabled if there is none), then this
                // context's own mode.
                if (currentList != null)
                    return currentList.listMode;
                if (ContentRequired)
                    return required == null ?
                        CompletionListMode.Enabled : required.listMode;
				return listMode;
			}
		}
	
		/// <summary>
		/// The unique name of this context
		/// </summary>
		public string Name 
		{
            get { return charCase; }
		}

        public bool NeedDetails
		{
			get 
			{
                // While required content is pending the required sub-context's types decide;
                // details are needed when the local or sub-list slot is non-zero.
                long[] addTypes = ContentRequired && required != null ?
                    required.allCompletionTypes : allCompletionTypes;
                return addTypes[1] != 0 || addTypes[2] != 0;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the child context by the hierarchial names
		/// </summary>
		/// <param name="names">
		/// An array containing component names of the hierarchial name of the context
		/// </param>
		/// <param name="results">
		/// An array of CompletionContext derived classes within which the search has been performed
		/// </param>
		/// <returns>The position within results array of the last context found; -1 if
		/// the context is not found. The container is cleared when search fails</returns>
		public int Find(string[] names, ArrayList results)
		{
			// Walks one level per name with a linear search by name, adding each context on the
			// path to results. The return value is the index of the last match within its parent's
			// elements, which _ParseContext uses to replace that child in place. Example: ["A",
			// "B"] with B third among A's children gives results [A, B] and returns 2.
			int result = -1;
			if(names == null || names.Length == 0)
				return result;
			CompletionContext search = this;
			foreach(string name in names)
			{
				result = -1;
				ArrayList elements = search.elements;
                search = null;
                foreach (CompletionContext context in elements)
                {
                    result++;
                    if (context.charCase == name)
                    {
                        search = context;
                        break;
                    }
				}
				if(search == null)
				{
					results.Clear();
					return -1;
				}
				results.Add(search);
			}
			return result;
		}

		/// <summary>
		/// Gets the child context by the hierarchial names
		/// </summary>
		/// <param name="names">
		/// An array containing component names of the hierarchial name of the context
		/// </param>
		/// <returns>The CompletionContext derived class found</returns>
		public CompletionContext Find(string[] names)
		{
			// Returns the last context on the path, or null when any name is missing.
			ArrayList results = new ArrayList();
			int counter = Find(names, results);
			if(counter < 0)
				return null;
			return results[results.Count - 1] as CompletionContext;
		}

        public bool Find(int token, ref CompletionContext result)
        {
            // Probes only the direct children's start signs. Resetting the expected-context state
            // before and after keeps a partial multi-token match from outliving the probe, and
            // true is returned only when a different context was chosen.
            result = this;
            ResetExpected();
            Find(elements, token, false, false, ref result);
            ResetExpected();
            return result != this;
        }

		/// <summary>
        /// Retrieves the next context object associated with this context and specified token
		/// </summary>
        /// <param name="token">The id of the token of interest</param>
        /// <returns>The context which should process the following tokens</returns>
        public CompletionContext GetNextContext(int token)
		{
            // The token that started this context in Start(token) has already been handled, so it
            // is skipped once.
            if (jumpToken)
                return this;
            // Lowered before walking so that the comparisons below use the depth after the block
            // closes.
            if (token == BlockEndToken)
                enclosingLevel--;
            int counter = 0;
			CompletionContext current = this, result = this;
			// Climbs out of contexts for as long as each one ends on the token. For any token
			// other than a block end, the loop stops only when a context stays. For a block end it
			// also stops once at least one context at or below the new depth has been left and the
			// reached context started at exactly that depth.
			do
			{
                result = current.Jump(token);
                if (result == current)
                    break;
				if (current.indentedFrom <= enclosingLevel)
					counter++;
                // Leaving a compound context pops it from the compound stack.
                UpdateCurrentList(current, false);
                current = result;
			}
			while (token != BlockEndToken || 
                counter <= 0 || current.indentedFrom != enclosingLevel);

            // A separator token restarts the reached context for the next item, keeping its block
            // depth and hiding preceding keywords through _ResolveAhead.
            if (current.IsStartSign(token))
            {
                counter = current.indentedFrom;
                current = current.Start();
                current.indentedFrom = counter;
                current._ResolveAhead = true;
                if (current.required != null)
                    current.required._ResolveAhead = true;
                return current;
            }
            // Otherwise a child (or, for optional contexts, a parent's child) may be activated; a
            // newly entered compound context is pushed.
            result = current.ActivateOrInherit(token);
            if (result != current)
                UpdateCurrentList(result, true);
            // Raised after activation, so a context started by the block start token records the
            // depth outside its own block.
            if (token == BlockStartToken)
                enclosingLevel++;
            return result;
		}

        /// <summary>
		/// Determines whether a specified keyword list should be completed for the context
		/// </summary>
        /// <param name="members">Collection of list members to be add to the resulting list</param>
        /// <param name="node">The parse tree built before the SQL text position</param>
        /// <param name="repository">The repository providing database objects</param>
        /// <param name="name">The last identifier entered within the context</param>
		/// <returns>A combination of flags specifying which parts of the completion list
        /// should be resolved (including table columns)</returns>
        public long GetCompletions(VelneNo.Syntax.IListMembers members, SqlSyntaxNode node,
            VelneNo.Syntax.ICodeCompletionRepository repository, ref string name)
        {
            // While required content is pending, the required sub-context produces the list and
            // its incompleteList is copied. With no required sub-context, the parent signs are
            // left out instead.
            bool parentSign = true;
            long addTypes;
            if (ContentRequired)
            {
                if (required == null)
                    parentSign = false;
                else
                {
                    addTypes = required.GetCompletions(members, node, repository, ref name);
                    incompleteList = required.incompleteList;
                    return addTypes;
                }
            }
            else
                if (_Required)
                {
                    this._ProcessSigns(members, false, true);
                    return 0;
                }
			// Keywords and signs are listed only when no partial identifier has been typed. A
			// selected sub-list with its own keywords lists those. If it has none, the context's
			// keywords apply unless the sub-list disabled them with an empty keywords attribute.
			if (name == string.Empty)
			{
                if (currentList != null)
                {
                    if (currentList.contextKeywords != null)
                        currentList._ProcessSigns(members, true, parentSign);
                    else
                        if (!currentList.keywordsDisabled)
                            this._ProcessSigns(members, true, parentSign);
                }
				else 
					this._ProcessSigns(members, true, parentSign);
			}
            // Object types of a selected sub-list take precedence and skip the syntax node lookup.
            if (currentList != null && currentList.allCompletionTypes[0] != 0)
                return currentList.allCompletionTypes[0];
            addTypes = 0;
            // If the node offers nothing, the computed types are returned for the caller to
            // resolve.
            DbListMemberCollection completions = _GetParentCompletions(node, ref addTypes);
            if (completions == null || 
                completions.Count == 0)
                return addTypes;

            _SetCompletions(members, completions, repository as SqlCompletionRepository, ref name, addTypes);
			return addTypes;
		}

        /// <summary>
		/// Performs default or context related token processing for entered identifier
		/// </summary>
        /// <param name="token">The token id to be processed</param>
        public void ProcessToken(int token, CaretPlace caretPlace)
        {
            // The token already consumed by Start(token) is skipped once.
            if (jumpToken)
            {
                jumpToken = false;
                return;
            }
            // CompletionInfo is updated before its word count is read.
            completionInfo.ProcessToken();
            // The first token after Start records the word-count baseline; later tokens update the
            // required-content state only when the caret is past them.
            if (previousToken < 0)
                initialWordCount = completionInfo.WordsCount;
            else
            {
                if (caretPlace == CaretPlace.AfterToken)
                    _CheckRequired(token);
            }
            // A separator arriving as the first token is only recorded, with no keyword or
            // required checks.
            if (previousToken < 0 && IsStartSign(token))
            {
                previousToken = token;
                return;
            }

            if (checkTokenKeywords)
                _CheckKeywords(token, caretPlace);

            previousToken = token;
        }

		/// <summary>
		/// Prepares processing of a completion list for this context
		/// </summary>
        /// <returns>This context</returns>
        public CompletionContext Start()
        {
            // Without a token, jumpToken stays false, so the next token is processed normally.
            return Start(-1);
        }

        /// <summary>
        /// Prepares processing of a completion list for this context
        /// </summary>
        /// <param name="token">The start token of the statement</param>
        /// <returns>This context</returns>
        public CompletionContext Start(int token)
        {
            // Resets all per-statement state; a token greater than -1 marks the start token as
            // already consumed.
            previousToken = token;
            jumpToken = token > -1;

            indentedFrom = enclosingLevel;
            initialWordCount = 0;
            matchedToken = -1;

            keywordSuiteMatched = false;
            _ResolveAhead = false;
            if (required != null)
                required._ResolveAhead = false;

            // keywordCheck starts as Waiting only when this context has a required sub-context or
            // is itself of the required kind.
            checkTokenKeywords = tokenDictionary != null;
            if (required == null && !_Required)
                keywordCheck = RequiredContentState.Undefined;
            else
                keywordCheck = RequiredContentState.Waiting; 
            currentList = null;
            // The parent's relatedContext becomes this context's name. Find uses it to admit
            // children whose first or follow attribute refers to the last started sibling.
            relatedContext = string.Empty;
            if (parent != null)
                parent.relatedContext = charCase;

            ResetExpected();

            // With a real start token, a nested context takes over and is started in its place.
            if (token > -1 && nested != null)
                return nested.Start(token);

            // An OnParentStart activator is started together with this context and returned in its
            // place.
            CompletionContext result = _Activator(ActivateMode.OnParentStart);
            if (result != null)
            {
                result = result.Start(token);
                return result;
            }

            return this;
        }
        #endregion


        /// <summary>
        /// Three type slots: [0] from the Objects text or the identifier objects attribute, [1]
        /// from the local attribute, [2] from the sub attribute. _ShareCompletions makes an
        /// identical required context use the same array.
        /// </summary>
        private long[] allCompletionTypes = new long[3];
        private ActivateMode activateMode = ActivateMode.ByStartSigns;
        /// <summary>
        /// Number of parent levels Jump climbs when the context ends; _Parse keeps it at least 1.
        /// </summary>
        private int returnCount = 1;
        private int procedureToken = -1;
        private int previousToken = -1;
        private int matchedToken = -1;
		private string relatedContext = string.Empty;

		/// <summary>
		/// Used by the static constructor to create the root context.
		/// </summary>
		private CompletionContext()
		{
            charCase = _RootAttribute;
		}

		/// <summary>
		/// Creates a copy of the current instance 
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
		    // Copies settings and arrays; Array and Hashtable Clone are shallow, so the token
		    // table still refers to the same sub-list contexts. _Assign recreates the children and
		    // required sub-context as copies belonging to the result. parent, nested, stored XML
		    // and runtime state are not copied.
		    CompletionContext result = new CompletionContext(null);
		    result.activateMode = this.activateMode;
		    result._Compound = this._Compound;
		    result.commonName = commonName;
		    result.relatedTokens = this.relatedTokens;
		    result._Identical = _Identical;
		    result.listMode = this.listMode;
		    result.charCase = this.charCase;
		    result.keywordsDisabled = keywordsDisabled;
		    result.optional = optional;
		    result._Required = _Required;
		    result.returnCount = returnCount;

            result._Assign(this);
			if (allCompletionTypes != null)
                result.allCompletionTypes = allCompletionTypes.Clone() as long[];

			if (rangeSigns != null)
                result.rangeSigns = rangeSigns.Clone() as ContextRangeSigns;
			if (tokenDictionary != null)
                result.tokenDictionary = tokenDictionary.Clone() as Hashtable;
			if (blockEndTokens != null)
				result.blockEndTokens = blockEndTokens.Clone() as int[];
			if (precedingTokens != null)
                result.precedingTokens = precedingTokens.Clone() as int[];
			if (requiredTokens != null)
                result.requiredTokens = requiredTokens.Clone() as int[];
			if (completionTokens != null)
                result.completionTokens = completionTokens.Clone() as int[];
			if (startSigns != null)
                result.startSigns = startSigns.Clone() as ContextRangeSigns;
			if (contextKeywords != null)
			{
                result.contextKeywords = new DbListMemberCollection(false, false);
                result.contextKeywords.AddRange(contextKeywords);
			}
			return result;
		}

        /// <summary>
        /// Inherits including the nested context.
        /// </summary>
        private CompletionContext _CreateInherited(CompletionContext parentContext)
        {
            return _CreateInherited(parentContext, true);
        }

        private CompletionContext _CreateInherited(
            CompletionContext parentContext, bool inheritElements)
        {
            // During Clone the copy's parent is still null, so an OnParentEnd activator registered
            // by _Assign got a null parent; it is reparented here to parentContext.
            CompletionContext result = Clone() as CompletionContext;
            result.parent = parentContext;
            CompletionContext parentAssigned = 
                result._Activator(ActivateMode.OnParentEnd);
            if (parentAssigned != null)
                parentAssigned.parent = parentContext;
            // The nested context is rebuilt from its XML so it belongs to the copy; when
            // _CreateNested calls this with false, the copy does not itself build another nested
            // context.
            if (inheritElements && nested != null)
                result.nested = result._CreateNested(nested.contextXml);
            return result;
        }

        private void _ShareCompletions(CompletionContext source)
        {
            // The same array and list objects are used, so later changes on either side appear on
            // both.
            allCompletionTypes = source.allCompletionTypes;
            contextKeywords = source.contextKeywords;
        }

		private void _Assign(CompletionContext item)
		{
            // Each child is inherited under this context; children activated on parent start or
            // end are registered as activators again.
            if (item.elements != null)
            {
                elements = new ArrayList(item.elements.Count);
                foreach (CompletionContext context in item.elements)
                {
                    CompletionContext contextCopied = context._CreateInherited(this);
                    elements.Add(contextCopied);
                    if (contextCopied.activateMode != ActivateMode.ByStartSigns)
                        this._AddActivator(contextCopied);
                }
            }
            if (item.required != null)
                required = item.required._CreateInherited(this);
		}

        private CompletionContext _CreateNested(string xml)
        {
            // The nested copy drops its start signs, stops using parent signs and is activated
            // only by start signs before its stored XML is parsed on top.
            CompletionContext result = _CreateInherited(this, false);
            result.startSigns = null;
            if (result.rangeSigns != null)
                result.rangeSigns.UseParentSigns = false;
            result.activateMode = ActivateMode.ByStartSigns;
            result.contextXml = xml;
            result._Parse(xml);
            return result;
        }

        private CompletionContext(CompletionContext parent)
		{
            this.parent = parent;
		}

        private ActivateMode _TextToActivateMode(string text)
        {
            // Matching ignores case and surrounding spaces; any other text throws
            // NotSupportedException.
            switch (text.Trim().ToLower())
            {
                case "onparentstart": return ActivateMode.OnParentStart;
                case "onparentend": return ActivateMode.OnParentEnd;
                case "bystartsigns": return ActivateMode.ByStartSigns;
            }
            throw new NotSupportedException(
                string.Format("Activate event \"{0}\" is not supported", text));
        }

        private long _ParseCompletionTypes(string text)
        {
            // ORs the value CompletionType.Parse returns for each comma-separated name.
            long types = 0;
            string[] values = text.Split(',');
            foreach (string value in values)
                types |= CompletionType.Parse(value);
            return types;
        }

        private CompletionListMode _ParseListMode(string text)
        {
            // Any unrecognised mode text falls back to Enabled.
            switch (text.ToLower())
            {
                case "disabled": return CompletionListMode.Disabled;
                case "noauto": return CompletionListMode.NoAuto;
                default: return CompletionListMode.Enabled;
            }
        }

        private void _Parse(XmlTextReader reader)
        {
            // The name attribute wins; without it, a context that has no name takes the element
            // name, and an inherited one keeps its name.
            string tmp = reader.GetAttribute(_NameAttribute);
            if (this.charCase == null && tmp == null)
                this.charCase = reader.Name;
            else
                if (tmp != null)
                    this.charCase = tmp;
            _ParseEvent(reader);
            
            // A first attribute sets relatedTokens to empty, which Find matches while the parent
            // has no started child; otherwise follow names the sibling that must precede.
            tmp = reader.GetAttribute(_FirstAttribute);
            if (tmp != null)
                this.relatedTokens = string.Empty;
            else
            {
                tmp = reader.GetAttribute(_FollowAttribute);
                if (tmp != null)
                    this.relatedTokens = tmp;
            }

            bool recognized = this.charCase == IdentifierTag;
            // The default list mode is set only on fresh contexts, so contexts built from a
            // template or a modified copy keep their inherited mode.
            if (reader.GetAttribute(_CommonAttribute) == null &&
                reader.GetAttribute(_ModifyAttribute) == null)
                listMode = recognized ? 
                    CompletionListMode.NoAuto : CompletionListMode.Enabled;
            tmp = reader.GetAttribute(_ModeAttribute);
            if (tmp != null)
                this.listMode = _ParseListMode(tmp);
            if (recognized)
            {
                this.charCase = IdentifierTag;
                tmp = reader.GetAttribute(_KeywordsAttrName);
                if (tmp != null)
                {
                    // An empty keywords attribute disables keywords rather than supplying an empty
                    // list.
                    keywordsDisabled = tmp == string.Empty;
                    if (!keywordsDisabled)
                        this.contextKeywords = ConvertToList(tmp.Split(','), null);
                }
                tmp = reader.GetAttribute(_ObjectsAttrName);
                if (tmp != null)
                    allCompletionTypes[0] = _ParseCompletionTypes(tmp);
                // Identifier sub-lists read only these attributes; _ParseDetails is not called for
                // them.
                return;
            }

            if (this.charCase == _RequiredName)
            {
                _ParseMatch(reader);
                _Identical = 
                    _Identical || reader.GetAttribute(_IdenticalAttribute) != null;
            }

            tmp = reader.GetAttribute(_ActivateAttribute);
            if (tmp != null)
                this.activateMode = _TextToActivateMode(tmp);
            // A context activated on parent start or end registers itself with its parent, which
            // must be non-null here.
            if (activateMode != ActivateMode.ByStartSigns)
                parent._AddActivator(this);
            tmp = reader.GetAttribute(_ReturnAttribute);
            if (tmp != null)
                this.returnCount = Math.Max(1, 
                    int.Parse(tmp, NumberStyles.Integer));
            tmp = reader.GetAttribute(_SeparatorAttribute);
            if (tmp != null)
                _ParseSeparator(tmp);

            // Flags are ORed, so a value set by a template or modified original is kept even if
            // the attribute is absent.
            this._Compound = _Compound || reader.GetAttribute(_CompoundAttribute) != null;
            this.optional = this.optional || reader.GetAttribute(_OptionalAttribute) != null;
            this._Required = this._Required || reader.GetAttribute(_RequiredAttribute) != null;
            tmp = reader.GetAttribute(_ExcludeAttribute);
            string[] excludeArray = tmp == null ? null : tmp.Split(',');
            _ParseDetails(reader);
            // An identical required context takes this context's types and keywords by reference
            // and only then parses its stored XML on top.
            if (required != null && required._Identical)
            {
                required._ShareCompletions(this);
                if (required.contextXml != null)
                    required._Parse(required.contextXml);
                required.contextXml = null;
            }
            // Rebuilt after the children are parsed so the nested copy is based on the finished
            // context.
            if (nested != null)
                nested = _CreateNested(nested.contextXml);
            // Exclusions are applied last, after all keywords are loaded, and recursively to
            // children using parent signs.
            if (excludeArray != null)
                _ExcludeParentSigns(excludeArray, true);
        }

        private void _ParseObjects(XmlTextReader reader)
        {
            // The local attribute feeds slot 1, sub feeds slot 2 and the element text feeds slot
            // 0; each slot accumulates with OR.
            string attrValue = reader.GetAttribute(_LocalAttribute);
            if (attrValue != null)
                allCompletionTypes[1] |= _ParseCompletionTypes(attrValue);
            attrValue = reader.GetAttribute(_SubListAttribute);
            if (attrValue != null)
                allCompletionTypes[2] |= _ParseCompletionTypes(attrValue);
            reader.Read();
            if (reader.Value != string.Empty)
                allCompletionTypes[0] |= _ParseCompletionTypes(reader.Value);
        }

        private void _ParseDetails(XmlTextReader reader)
        {
            // Reads children until a non-element node with the starting element's name, its end
            // tag.
            string name = reader.Name;
            bool hasNode = false;
            // When a child was read with ReadOuterXml the reader already stands on the next node,
            // and hasNode keeps the loop from reading past it.
            while (hasNode || reader.Read())
            {
                hasNode = false;
                if (reader.NodeType != XmlNodeType.Element)
                {
                    if (reader.Name == name)
                        return;
                }
                else
                    if (reader.Name == _ContextName)
                        _ParseContext(reader);
                    else
                        if (reader.Name == IdentifierTag)
                            _ParseSpecificList(reader);
                        else
                            if (reader.Name == _KeywordsName)
                                _ParseKeywords(reader);
                            else
                                if (reader.Name == _NestedContextName)
                                {
                                    _ParseContext(reader);
                                    hasNode = true;
                                }
                                else
                                    if (reader.Name == _ObjectsName)
                                        _ParseObjects(reader);
                                    else
                                        if (reader.Name == _RequiredName)
                                        {
                                            _ParseContext(reader);
                                            // An identical required context is read with
                                            // ReadOuterXml, so the reader has already moved on.
                                            hasNode = required._Identical;
                                        }
            }
        }

		private void _ParseContext(XmlTextReader reader)
		{
            // The context object comes from one of four sources: an inherited template or tree
            // path (common), an inherited copy of an existing child that replaces it in place
            // (modify), the existing required sub-context, or a new child.
            string parseName = reader.Name;
            bool isRequired = parseName == _RequiredName;
            bool isNested = parseName == _NestedContextName;

			bool identicalText = false;

            string commonName = reader.GetAttribute(_CommonAttribute);
            string modifyName = reader.GetAttribute(_ModifyAttribute);
            ArrayList nestAsList = null;
            CompletionContext assignee = null;
            int itemIndex = -1;
            CompletionContext context = null;
            if (commonName != null)
            {
                context = FindContext(this, commonName);
            }
            else
            if (modifyName != null)
            {
                nestAsList = new ArrayList();
                itemIndex = Find(modifyName.Split('.'), nestAsList);
                // The holder of the modified child is the second-to-last context on the path, or
                // this context for a single name. Example: modify="Select.Where" gives holder
                // Select and the index of Where among Select's children.
                assignee = nestAsList.Count > 1 ? nestAsList[nestAsList.Count - 2] as CompletionContext : this;
                context = (nestAsList[nestAsList.Count - 1] as CompletionContext)._CreateInherited(assignee);
            }
            else 
                if (isRequired && required != null)
                {
                    context = required;
                    identicalText = context._Identical || reader.GetAttribute(_IdenticalAttribute) != null;
                }
                else
                    context = new CompletionContext(this);

            // Nested and identical required contexts are stored as text and parsed later onto an
            // inherited copy; ReadOuterXml moves the reader past the element.
            if (isNested || identicalText)
            {
                context.contextXml = reader.ReadOuterXml();
            }
            else
                context._Parse(reader);

            if (isRequired)
            {
                required = context;
                return;
            }
			if (isNested)
			{
				this.nested = context;
				return;
			}
            if (elements == null)
                elements = new ArrayList();
            if (itemIndex > -1)
                assignee.elements[itemIndex] = context;
            else
                elements.Add(context);
			// The context named ProgramBody becomes the static Program used for compound contexts
			// with no children.
			if (context.charCase == _ProgramBodyAttribute)
				_Program = context;
		}

        private void _ParseSpecificList(XmlTextReader reader)
        {
            // The sub-list context is registered under the first token of each of its start signs;
            // a later sub-list with the same first token replaces an earlier one.
            CompletionContext result = new CompletionContext(this);
            result._Parse(reader);
            if (tokenDictionary == null)
                tokenDictionary = new Hashtable();
            foreach (int[] atoken in result.startSigns)
                tokenDictionary[atoken[0]] = result;
        }

        private void _ParseKeywords(XmlTextReader reader)
		{
            // The first Keywords element becomes the context's keyword list and later ones are
            // appended. A preceding attribute qualifies the members and records their token ids.
            bool precedingKeywords = reader.GetAttribute(_PrecedingAttribute) != null;
            string attrValue = reader.GetAttribute(_UsingAttribute);
            string excludeAttr = reader.GetAttribute(_ExcludeAttribute);

            DbListMemberCollection list = null;
			if (this.contextKeywords == null)
                this.contextKeywords = _GetListMembers(reader, precedingKeywords ? _PrecedingAttribute : null);
			else
                list = _GetListMembers(reader, precedingKeywords ? _PrecedingAttribute : null);

            if (precedingKeywords)
            {
                if (list != null)
                {
                    // The token array grows by copying. Example: one existing token and two new
                    // keywords give an array of three, filled from index 1.
                    int[] tmpTokens = this.precedingTokens;
                    this.precedingTokens = new int[(tmpTokens == null ? 0 : tmpTokens.Length) + list.Count];
                    if (tmpTokens != null)
                        Array.Copy(tmpTokens, this.precedingTokens, tmpTokens.Length);
                    int index = 0;
                    int count = tmpTokens == null ? 0 : tmpTokens.Length;
                    while (index < list.Count)
                        this.precedingTokens[count++] = 
                            ContextRangeSigns.GetTokenId(((list[index++] as VelneNo.Syntax.IListMember).Name));
                }
                else
                {
                    // For the first Keywords element, every keyword of the list becomes a
                    // preceding token.
                    this.precedingTokens = new int[this.contextKeywords.Count];
                    for (int i = 0; i < this.contextKeywords.Count; i++)
                        this.precedingTokens[i] = ContextRangeSigns.GetTokenId(((this.contextKeywords[i] as VelneNo.Syntax.IListMember).Name));
                }
                // Sorted because _CheckRequired searches it with BinarySearch.
                Array.Sort(this.precedingTokens);
            }
            if (list != null)
                this.contextKeywords.AddRange(list);  
            // The using attribute appends named keyword groups; names that resolve to no list are
            // skipped.
            if (attrValue != null)
            {
                string[] includeList = attrValue.Split(',');
                foreach (string listName in includeList)
                {
                    list = GetCodeCompletions(listName.Trim());
                    if (list != null)
                        this.contextKeywords.AddRange(list);
                }
            }
            // Exclusions here apply to this context only, not to its children.
            if (excludeAttr != null)
                _ExcludeParentSigns(excludeAttr.Split(','), false);
		}

        private void _ParseEvent(XmlTextReader reader)
        {
            // Start signs from a start attribute are appended, so an inherited context can gain
            // more; end and ends attributes extend the end signs likewise.
            string attrValue = reader.GetAttribute(_StartSignAttribute);
			if (attrValue != null)
			{
                if (this.startSigns == null)
                    this.startSigns = new ContextRangeSigns(true);
                this.startSigns.Add(attrValue, null);
			}
            attrValue = reader.GetAttribute(_EndAttribute);
            string attrValue1 = reader.GetAttribute(_EndsAttribute);
            if (attrValue != null || attrValue1 != null)
            {
                if (this.rangeSigns == null)
                    this.rangeSigns = new ContextRangeSigns(false);
                this.rangeSigns.Add(attrValue, attrValue1);
            }
            
            attrValue = reader.GetAttribute(_KeepAttribute);
			if (attrValue != null)
			{
				// Keep tokens are separated by slashes and sorted for BinarySearch.
				string[] separators = attrValue.Split('/');
				this.blockEndTokens = new int[separators.Length];
				int index = 0;
				foreach (string separator in separators)
					this.blockEndTokens[index++] = ContextRangeSigns.GetTokenId(separator);
				Array.Sort(this.blockEndTokens);
			}
        }

        private void _ParseMatch(XmlTextReader reader)
        {
            ArrayList match = new ArrayList();
            // The any attribute holds comma-separated token types parsed by TokenInfo.Parse; token
            // holds space-separated token names. Both are merged and sorted for BinarySearch.
            string matchString = reader.GetAttribute(_AnyAttribute);
            if (matchString != null)
                foreach (string token in matchString.Split(','))
                    match.Add(TokenInfo.Parse((token.Trim())));
            matchString = reader.GetAttribute(_TokenAttribute);
            if (matchString != null)
                foreach (string token in matchString.Split(' '))
                    match.Add(ContextRangeSigns.GetTokenId(token.Trim()));
            if (match.Count > 0)
            {
                match.Sort();
                requiredTokens = match.ToArray(typeof(int)) as int[];
            }
        }

        private void _ParseSeparator(string attrValue)
        {
            // Separator tokens are slash-separated and sorted for BinarySearch in IsStartSign.
            string[] strTokens = attrValue.Split('/');
            this.completionTokens = new int[strTokens.Length];
            int index = 0;
            foreach (string strToken in strTokens)
                this.completionTokens[index++] = ContextRangeSigns.GetTokenId(strToken);
            Array.Sort(this.completionTokens);
        }

        /// <summary>
        /// Excludes the specified members from the keywords of this context and,
        /// optionally, of the child contexts that use its signs
        /// </summary>
		private void _ExcludeParentSigns(string[] ExcludeArray, bool recursively)
		{
			// Only children that use their parent's signs are visited in the recursive case.
			if (contextKeywords != null && 
                contextKeywords.Count > 0)
				ExcludeMembers(this.contextKeywords, ExcludeArray);
			if (!recursively || elements == null)
				return;
            foreach (CompletionContext context in elements)
                if (context.rangeSigns != null && context.rangeSigns.UseParentSigns)
					context._ExcludeParentSigns(ExcludeArray, true);
		}

        private bool ContentEnclosed 
        {
            // True once a block has been opened since this context started. A context whose first
            // start token is the block start itself does not count its own block: with
            // indentedFrom 0 it is enclosed only at level 2.
            get { return indentedFrom < enclosingLevel && (FirstToken != BlockStartToken || 
                (enclosingLevel - indentedFrom > 1)); }
        }

        private bool ContentRequired
        {
            get 
            {
                // In the identifier state content is required while no word, or exactly Complexity
                // words, have been typed since the baseline. Example: baseline 3 and WordsCount 3
                // gives 0, so it is required. Waiting also counts as required; Matched and
                // Undefined do not.
                if (keywordCheck == RequiredContentState.CheckIdentifier)
                {
                    int identifierCount = completionInfo.WordsCount - initialWordCount;
                    return identifierCount == 0 || identifierCount == completionInfo.Complexity;
                }
                return keywordCheck == RequiredContentState.Waiting;
            }
        }

        private CompletionContext Jump(int token)
        {
            // Inside a compound context a statement delimiter returns straight to it.
            if (compoundList != null && token == SqlSyntaxScheme.Instance.StatementDelimiter)
                return compoundList;
            if (!CheckIfInherit(token))
                return this;
            // An OnParentEnd activator replaces this context: its parent processes the token
            // first, then the activator is started.
            CompletionContext result = _Activator(ActivateMode.OnParentEnd);
            if (result != null)
            {
                if (result.parent != null)
                    result.parent.ProcessToken(token, CaretPlace.AfterToken);
                return result.Start();
            }
            result = this;
            int index = 0;
            // Otherwise the context climbs returnCount parents; with returnCount 2 the grandparent
            // is returned.
            while (index++ < returnCount)
                result = result.parent;
            return result;
		}

        private bool CheckIfInherit(int token)
        {
            // A context without end signs never ends on a token.
            if (this.rangeSigns == null)
                return false;
            bool stopSign = blockEndTokens != null && 
                Array.BinarySearch(blockEndTokens, token) > -1;
            int[] consumed = null;

            // Leaving the block in which the context started ends it before keep tokens are
            // considered.
            if (enclosingLevel < indentedFrom)
                return true;

            // Inside a block opened after the start, the context's own end signs are not checked.
            if (!ContentEnclosed)
                consumed = rangeSigns.CheckSign(token);

            // Without a match of its own, a keep token or a missing parent keeps the context.
            // Otherwise it may end through the parent's end signs or parent keywords, when the
            // range signs allow that.
            if (consumed == null)
            {
                if (stopSign || parent == null)
                    return false;
                if (rangeSigns.UseParentSigns && parent.CheckIfInherit(token))
                    return true;
                if (rangeSigns.UseParentKeywords && parent.CheckIfKeywordsPreset(token))
                    return true;
                return false;
            }

            // A single-token end sign ends the context unless the token is also a keep token.
            if (consumed.Length == 1)
                return !stopSign;

            // A multi-token end sign is confirmed by reading ahead; the parser state is restored
            // in finally, so the lookahead does not move the parser.
            VelneNo.Syntax.Parser parser = completionInfo.Parser;
            parser.SaveState();
            try
            {
                for (int i = 1; i < consumed.Length; i++)
                    if (parser.NextToken() != consumed[i])
                        return false;
                return true;
            }
            finally
            {
                parser.RestoreState();
            }
        }

        private void _CheckKeywords(int token, CaretPlace caretPlace)
        {
            // Works in two steps: a dictionary token remembered on one call selects its sub-list
            // on the next call, provided the caret is not after that next token.
            if (matchedToken > -1)
            {
                keywordSuiteMatched = matchedToken == SuiteKeywordToken;

                if (matchedToken == previousToken &&
                    caretPlace != CaretPlace.AfterToken)
                    currentList = tokenDictionary[matchedToken] as CompletionContext;

                matchedToken = -1;
            }

            // Remembers the current token when it starts an identifier sub-list.
            if (tokenDictionary != null &&
                tokenDictionary.Contains(token))
                matchedToken = token;
        }

        private bool CheckIfKeywordsPreset(int token)
        {
            // Linear scan comparing each keyword's Token with the token.
            if (contextKeywords == null)
                return false;
            foreach (CodeCompletion keyword in contextKeywords)
                if (keyword.Token == token)
                    return true;
            return false;
        }

        private void _CheckRequired(int token)
        {
            if (keywordCheck == RequiredContentState.Undefined)
                return;
            // The required sub-context's token lists are used when it exists, otherwise this
            // context's own.
            CompletionContext ctx = required != null ? required : this; 
            // A preceding keyword raises the word baseline so it is not counted as identifier
            // words.
            if (ctx.precedingTokens != null && Array.BinarySearch(ctx.precedingTokens, token) > -1)
                initialWordCount++;
            // With no required tokens, any identifier satisfies the requirement.
            if (ctx.requiredTokens == null)
            {
                keywordCheck = RequiredContentState.CheckIdentifier;
                return;
            }
            // A literal token id match satisfies the requirement at once.
            if (Array.BinarySearch(ctx.requiredTokens, token) > -1)
            {
                keywordCheck = RequiredContentState.Matched;
                return;
            }
            bool matched = false;
            // Otherwise entries are treated as type codes. Checking stops at the first entry
            // TokenInfo does not define, leaving the state as it is. A data type or function token
            // matches, and an identifier type switches to the identifier check while the scan
            // continues.
            foreach (int tokenType in ctx.requiredTokens)
            {
                if (!TokenInfo.IsDefined(tokenType))
                    return;
                switch (tokenType)
                {
                    case DataTypeTokenType: 
                        matched = SqlKeywords.IsDataType(token); 
                        break;
                    case FunctionTokenType: 
                        matched = SqlKeywords.IsFunction(token); 
                        break;
                    case IdentifierTokenType:
                        keywordCheck = RequiredContentState.CheckIdentifier; 
                        break;
                }
                if (matched)
                {
                    keywordCheck = RequiredContentState.Matched;
                    break;
                }
            }
        }

        private bool _DelimiterMatched()
        {
            // Only default contexts need this check; others accept the activation.
            if (!IsDefault)
                return true;
            // Calls the parser's m on a saved state and accepts only if the token position is
            // unchanged afterwards; the state is restored in finally.
            bool  delimiterChecked = false;
            VelneNo.Syntax.Parser parser = completionInfo.Parser;
            parser.SaveState();
            try
            {
                Point referer = parser.TokenPosition;
                completionInfo.Parser.m();
                delimiterChecked = referer == parser.TokenPosition;
            }
            finally
            {
                parser.RestoreState();
            }
            return delimiterChecked;
        }

        /// <summary>
        /// Returns desired context for the token specified
        /// </summary>
        /// <param name="token">The token id</param>
        /// <returns>The context object</returns>
        private CompletionContext ActivateOrInherit(int token)
        {
            // With no partial match pending, the children are searched, filtered by the last
            // started sibling. A compound context then tries the root's program-level children,
            // and an optional context defers to its parent.
            CompletionContext result = this;

            if (expectedContext == null)
            {
                if (!Find(elements, token, false, true, ref result) &&
                    _Compound)
                    Find(Root.elements, token, true, true, ref result);
                if (result == this && 
                    optional && parent != null)
                    result = parent.ActivateOrInherit(token);
            }
            else
                if (expectedContext.startSigns.CheckSign(token, ref this.procedureToken, ref this.procedureCounter))
                    result = expectedContext;
                else
                    if (procedureToken < 0)
                    {
                        ResetExpected();
                        return ActivateOrInherit(token);
                    }

            // A chosen context is entered only if the delimiter check passes: this context
            // processes the token, then the chosen one is started and returned.
            if (result != this)
            {
                if (result._DelimiterMatched())
                {
                    ResetExpected();
                    ProcessToken(token, CaretPlace.AfterToken);
                    return result.Start();
                }
                result = this;
            }
            return result;
        }

        private bool IsStartSign(int token)
        {
            // A token restarts the context only when it is a separator and no block has been
            // opened inside the context since it started.
            return token > -1 &&
                !ContentEnclosed && completionTokens != null && 
                Array.BinarySearch(completionTokens, token) > -1;
        }

        private void _SetCompletions(VelneNo.Syntax.IListMembers members, DbListMemberCollection completions,
            SqlCompletionRepository repository, ref string parameter, long addTypes)
        {
            // With nothing typed, each node completion whose type bits all lie within the local
            // types is listed. The sub-list members the repository returns under the item's full
            // name are listed too.
            long childTypes = allCompletionTypes[1];
            long subListTypes = allCompletionTypes[2];
            if (parameter == string.Empty)
            {
                foreach (CodeCompletion item in completions)
                {
                    if ((childTypes & item.Type) == item.Type)
                        ((IList)members).Add(item);
                    DbListMemberCollection list = repository.GetCodeCompletions(item.FullName, subListTypes, false) as DbListMemberCollection;

                    if (list != null && list.Count > 0)
                        foreach (ICodeCompletion member in list)
                            ((IList)members).Add(member);
                }
            }
            else
            {
                // With a typed word, the current database name is used to tell qualified names
                // from database-prefixed ones.
                string database = 
                    repository.CodeCompletionProvider == null ? 
                    null : repository.CodeCompletionProvider.CurrentDatabase;
                foreach (CodeCompletion item in completions)
                {
                    // Object items outside the requested types but within the local types,
                    // excluding synonyms, are listed when their Parent equals the typed word,
                    // ignoring case.
                    if ((addTypes & item.Type) == 0 &&			// The first word of multiword list
                        (childTypes & item.Type) != 0 &&		// types contained in child list
                        (item.Type & ObjectCompletions) != 0 &&
                        item.Type != SynonymCompletion)
                    {
                        if (string.Compare(item.Parent, parameter, true) == 0)
                            ((IList)members).Add(item);
                        else
                            if (item.Parent != null && 
                                string.Compare(item.Name, parameter, true) == 0 &&
                                (database == null || string.Compare(database, item.Parent, true) != 0))
                                parameter = item.FullName;
                    }
                    else
                        if (item.Type == DatabaseCompletion &&
                            string.Compare(item.Name, parameter, true) == 0)
                        {
                            DbListMemberCollection list = repository.GetCodeCompletions(item.Parent, subListTypes, false) as DbListMemberCollection;
                            if (list != null && list.Count > 0)
                                foreach (ICodeCompletion member in list)
                                    ((IList)members).Add(member);
                        }
                }
            }
        }

		/// <summary>
		/// Gets the context activated in the specified mode
		/// </summary>
		/// <param name="mode">define the reason why this context is requested</param>
        private CompletionContext _Activator(ActivateMode mode)
		{
			// ByStartSigns contexts are never looked up here, and a context with no activators
			// yields null.
			if (this.activators != null && mode != ActivateMode.ByStartSigns)
                return this.activators[(int)mode];
			return null;
		}

        private void _ProcessSigns(VelneNo.Syntax.IListMembers members, bool keywordsToo, bool signsToo)
		{
			// Lists own keywords, hiding preceding ones while _ResolveAhead is set, then end-sign
			// keywords. It then recurses into the parent for its keywords, signs or both as the
			// range signs allow; duplicates are not removed.
			if (keywordsToo && this.contextKeywords != null)
				foreach (CodeCompletion ci in this.contextKeywords)
                    if (!_ResolveAhead || ci.Qualifier != _PrecedingAttribute)
					    ((IList)members).Add(ci);
			if (signsToo && rangeSigns != null)
			{
                if (rangeSigns.Keywords != null)
                    foreach (CodeCompletion ci in this.rangeSigns.Keywords)
                        ((IList)members).Add(ci);
				if (this.parent != null)
                    if (this.rangeSigns.UseParentSigns || this.rangeSigns.UseParentKeywords)
                        this.parent._ProcessSigns(members, 
                            this.rangeSigns.UseParentKeywords, 
                            this.rangeSigns.UseParentSigns);
			}
        }

        private DbListMemberCollection _GetParentCompletions(SqlSyntaxNode node, ref long addTypes)
        {
            DbListMemberCollection completions = null;
            // Asks the syntax node for every completion type in one list.
            if (node != null)
            {
                completions = new DbListMemberCollection(false, false);
                node.GetCodeCompletions(
                    completions,
                    AllCompletions);
            }
            // Starts from the local types. When the node offers nothing, all three slots are
            // requested, the list counts as incomplete if sub-list types exist, and null is
            // returned.
            addTypes = this.allCompletionTypes[1];
            if (completions == null || completions.Count == 0)
            {
                addTypes |= allCompletionTypes[0] | allCompletionTypes[2];
                incompleteList = allCompletionTypes[2] != 0;
                return null;
            }

            // Local types are limited to object types; if none remain they count as already
            // present.
            addTypes &= ObjectCompletions;
            bool containsAddTypes = addTypes == 0;
            // Climbs identifier nodes looking for a LocalCompletions key whose bits all lie within
            // the local object types.
            while (node != null && !containsAddTypes)
            {
                if (node.LocalCompletions != null && node.LocalCompletions.Count > 0)
                    foreach (long key in node.LocalCompletions.Keys)
                        if (containsAddTypes = (key & addTypes) == key)
                            break;
                if (!SqlNodeType.Equals(node.NodeType, new int[] { IdentifierNodeType }))
                    break;
                node = node.Parent as SqlSyntaxNode;
            }
            // If found, only slot 0 is returned, otherwise slot 0 plus the local object types;
            // slot 2 is always added. Example: no local object types gives slot 0 with slot 2 and
            // a complete list.
            incompleteList = !containsAddTypes && allCompletionTypes[2] != 0;
            addTypes = containsAddTypes ? allCompletionTypes[0] : allCompletionTypes[0] | addTypes;
            addTypes |= allCompletionTypes[2];
            return completions;
        }

        private void ResetExpected()
        {
            // Clears any partly matched multi-token start sign.
            expectedContext = null;
            procedureToken = -1;
            procedureCounter = 0;
        }

        private bool _IsProgram()
        {
            int token = FirstToken;
            // Program-level contexts are those started by the root token or by a program keyword.
            return token == RootToken || SqlKeywords.IsProgram(token);
        }

        private bool Find(ArrayList elements, int token, bool recursively, bool findProgram, ref CompletionContext result)
        {
            // A compound context without children searches the Program context's children.
            if (elements == null && _Compound)
                elements = _Program.elements;
            if (elements == null)
                return false;
            CompletionContext program = null;
            foreach (CompletionContext context in elements)
            {
                if (context.startSigns == null)
                    continue;
                // In the recursive search only program-level children are considered.
                if (recursively && !context._IsProgram())
                    continue;
                // Children bound to a preceding sibling are skipped unless the last started
                // sibling is that one or the child itself.
                if (findProgram && context.relatedTokens != null &&
                    context.relatedTokens != relatedContext && relatedContext != context.charCase)
                    continue;
                // A root-start child is kept as a fallback and tried after all others.
                if (context.FirstToken == RootToken)
                {
                    program = context;
                    continue;
                }

                // The first matching child wins. A partial match sets expectedContext and returns
                // true with result unchanged, leaving the rest to ActivateOrInherit.
                if (context.startSigns.CheckSign(token, ref procedureToken, ref procedureCounter))
                    result = context;
                else
                {
                    if (procedureToken <= -1)
                        continue;
                    expectedContext = context;
                }
                return true;
            }
            if (program != null)
            {
                // The fallback program child is not used for a token that is one of this context's
                // own keywords.
                if (this.contextKeywords != null)
                    foreach (CodeCompletion keyword in this.contextKeywords)
                        if (token == keyword.Token)
                            return false;

                if (program.startSigns.CheckSign(token, ref procedureToken, ref procedureCounter))
                {
                    result = program;
                    return true;
                }
            }
            return false;
        }

        private void _AddActivator(CompletionContext context)
        {
            // Two slots, one per activation mode; a later activator of the same mode replaces the
            // earlier.
            if (activators == null)
                activators = new CompletionContext[2];
            activators[(int)context.activateMode] = context;
            // An OnParentEnd activator takes this context's parent, so when activated it stands in
            // place of this context.
            if (context.activateMode == ActivateMode.OnParentEnd)
                context.parent = parent;
        }

		private void _Parse(string context)
		{
			// Parses an XML fragment as an element; MoveToContent positions the reader on it so
			// its attributes can be read.
			XmlTextReader reader = new XmlTextReader(context, XmlNodeType.Element, null);
			reader.MoveToContent();
			_Parse(reader);
		}
    }
}
