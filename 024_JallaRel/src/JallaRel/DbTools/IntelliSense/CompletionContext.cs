/*
 * Builds a tree of completion contexts from an XML resource embedded in the assembly, then walks
 * that tree token by token to decide which keywords and object kinds a completion list should
 * offer. The static constructor runs LoadContexts once. It reads keyword groups, then reusable
 * common contexts, then the root contexts; each Context element becomes a node with start and end
 * token sets, keyword lists, optional Required, Nested and Identifier sub-contexts, and
 * object-type masks. At edit time a caller calls Start on a context and passes each token to
 * GetNextContext, which enters a child on its start tokens and climbs back to an ancestor on end
 * tokens. It then calls GetCompletions to fill the member list. The walk shares static state
 * (nestingLevel, the compound stack and CompletionInfo), so CompletionInfo must be set first, and
 * UpdateCurrentList(null, ...) resets that state between walks.
 */
namespace JallaRel.DbTools.IntelliSense
{
	public class CompletionContext : System.ICloneable
	{
		/// <summary>
		/// Group names that GetTypeList resolves to the prebuilt keyword lists; the same names are
		/// matched by LoadKeywordGroup to decide where a group's items go.
		/// </summary>
		public const string BuiltInTypesGroup = "BuiltInTypes";
		public const string IdentifierTag = "Identifier";
		public const string ParentSignsGroup = "ParentSigns";
		public const string ParentKeywords = "ParentKeywords";
		public const string ProgramStatements = "ProgramStatements";
		public const string RoutineStatements = "RoutineStatements";
		/// <summary>
		/// XML element and attribute names recognised while loading the context tree; some places
		/// in the loader use the same strings as literals instead of these constants.
		/// </summary>
		private const string ActivateAttribute = "activate";
		private const string AnyAttribute = "any";
		private const string CommonAttribute = "common";
		private const string CommonContextsElement = "CommonContexts";
		private const string CompoundAttribute = "compound";
		private const string ContextElement = "Context";
		private const string CrossLinkElement = "CrossLink";
		private const string EndAttribute = "end";
		private const string EndsAttribute = "ends";
		private const string ExcludeAttribute = "exclude";
		private const string FirstAttribute = "first";
		private const string FollowAttribute = "follow";
		private const string IdenticalAttribute = "identical";
		private const string KeepAttribute = "keep";
		private const string KeywordsAttribute = "keywords";
		private const string KeywordsElement = "Keywords";
		private const string KeywordGroupElement = "KeywordGroup";
		private const string KeywordGroupsElement = "KeywordGroups";
		private const string LocalAttribute = "local";
		private const string MergeAttribute = "merge";
		private const string ModeAttribute = "mode";
		private const string ModifyAttribute = "modify";
		private const string NameAttribute = "name";
		private const string NestedElement = "Nested";
		private const string ObjectsAttribute = "objects";
		private const string ObjectsElement = "Objects";
		private const string OptionalAttribute = "optional";
		private const string PrecedingAttribute = "preceding";
		/// <summary>
		/// A child context loaded under this name is also stored in the static program field, and
		/// FindChild falls back to its children for compound contexts that have none.
		/// </summary>
		private const string ProgramBodyName = "ProgramBody";
		private const string RequiredAttribute = "required";
		private const string RequiredElement = "Required";
		private const string ReturnAttribute = "return";
		/// <summary>
		/// Name given to the root built by the parameterless constructor; also the keyword group
		/// name whose list becomes root.keywords.
		/// </summary>
		private const string RootName = "Root";
		private const string StartAttribute = "start";
		private const string SeparatorAttribute = "separator";
		private const string SourceAttribute = "source";
		private const string SubAttribute = "sub";
		private const string TokenAttribute = "token";
		private const string UsingAttribute = "using";
		private CompletionContext parent;
		private string contextName;
		/// <summary>
		/// Three object-type bitmasks: index 0 is filled from the objects attribute and the Objects
		/// element text, index 1 from its local attribute, index 2 from its sub attribute;
		/// GetNodeCompletions and AddObjectCompletions combine them.
		/// </summary>
		private long[] completionTypes = new long[3];
		private System.Collections.ArrayList children;
		/// <summary>
		/// Holds at most one context per activation level, indexed by the level cast to int;
		/// AddActivated only receives non-High contexts and GetActivatedContext returns null for
		/// High.
		/// </summary>
		private CompletionContext[] activatedContexts;
		/// <summary>
		/// Maps the first token of each start sequence of an Identifier child to that child;
		/// ProcessIdentifierToken uses it to pick identifierContext.
		/// </summary>
		private System.Collections.Hashtable identifierContexts;
		/// <summary>
		/// Built from a Required element; while content is required, its list mode, masks and
		/// completions replace this context's own.
		/// </summary>
		private CompletionContext requiredContext;
		/// <summary>
		/// Built from a Nested element and kept as raw XML so each copy can rebuild it against
		/// itself; Start with a token greater than -1 hands control to it.
		/// </summary>
		private CompletionContext nestedContext;
		private global::CompletionList keywords;
		/// <summary>
		/// Each of these token arrays is sorted when loaded, so the Array.BinarySearch lookups on
		/// them are valid.
		/// </summary>
		private int[] precedingTokens;
		private int[] separatorTokens;
		private int[] keepTokens;
		private int[] requiredTokens;
		private global::TokenSet startTokens;
		private global::TokenSet endTokens;
		private bool isCompound;
		private bool isIdentical;
		private bool noKeywords;
		private bool isOptional;
		private bool isRequired;
		/// <summary>
		/// High means the context is entered only through its own start tokens; Low and Medium
		/// contexts are also registered with their parent through AddActivated.
		/// </summary>
		private global::PriorityLevel activation = global::PriorityLevel.High;
		/// <summary>
		/// Number of parent links GetEndContext climbs when an end token closes this context; Load
		/// never lets it drop below 1.
		/// </summary>
		private int returnLevels = 1;
		private CompletionListMode listMode;
		/// <summary>
		/// Empty when the element has a first attribute, otherwise the follow attribute value;
		/// FindChild compares it with the parent's lastChildName.
		/// </summary>
		private string followedName;
		private string commonName;
		/// <summary>
		/// Identifier context chosen at the caret by ProcessIdentifierToken; when set, it overrides
		/// ListMode and may supply the keywords and object types.
		/// </summary>
		private CompletionContext identifierContext;
		/// <summary>
		/// Partial-match state for multi-token start sequences: the child being matched and the
		/// match cursor passed by reference to TokenSet.Match; ResetMatch clears all three.
		/// </summary>
		private CompletionContext pendingContext;
		private int matchIndex = -1;
		private int matchPosition;
		/// <summary>
		/// -1 until the first token after Start has been processed; ProcessToken uses this to
		/// record tokenStart and to swallow a leading separator.
		/// </summary>
		private int lastToken = -1;
		private int identifierToken = -1;
		/// <summary>
		/// Value of nestingLevel when the context was started; ContentEnclosed and IsEndToken
		/// compare it with the current nesting.
		/// </summary>
		private int level;
		/// <summary>
		/// Token index where this context's content begins; preceding tokens push it forward, and
		/// ContentRequired counts tokens from it.
		/// </summary>
		private int tokenStart;
		private bool qualifierPending;
		private bool hasIdentifierContexts;
		private bool skipPreceding;
		private bool incompleteList;
		private bool skipNextToken;
		private global::ToggleMode contentMode;
		private string lastChildName = string.Empty;
		private string sourceXml;
		/// <summary>
		/// Static tables used only while loading; LoadContexts clears and nulls most of them once
		/// the resource has been read.
		/// </summary>
		private static System.Collections.SortedList commonContexts;
		private static global::CompletionDetails completionInfo;
		private static CompletionContext root = new CompletionContext();
		private static CompletionContext program;
		private static System.Collections.Hashtable keywordGroups;
		private static global::CompletionList builtInTypes;
		private static global::CompletionList programStatements;
		private static global::CompletionList routineStatements;
		/// <summary>
		/// Stack of the compound contexts entered so far; currentCompound mirrors its top, and a
		/// statement delimiter jumps back to it.
		/// </summary>
		private static System.Collections.Stack compoundStack;
		private static CompletionContext currentCompound;
		private static int nestingLevel;
		public bool IncompleteList
		{
			get
			{
				return incompleteList;
			}
		}
		public bool IsDefault
		{
			get
			{
				// A context counts as default when its first start token is 1, or when it is
				// started with its parent (Low activation) and that parent is default.
				return (this.FirstToken == 1 || (activation == global::PriorityLevel.Low && parent != null && parent.IsDefault));
			}
		}
		public bool EnableParameterInfo
		{
			get
			{
				// True when any of the three type masks shares a bit with this fixed mask.
				long mask = 68608L;
				foreach(long types in completionTypes)
				{
					if((types & mask) != 0L)
					{
						return true;
					}
				}
				return false;
			}
		}
		private bool ContentEnclosed
		{
			get
			{
				// True when the walk is inside a deeper nesting than the one this context started
				// at. A context whose start token is 101 is started before GetNextContext raises
				// nestingLevel, so its own opening is not counted: with level 0 and nestingLevel 1
				// this gives false, and with nestingLevel 2 it gives true.
				return level < nestingLevel && (FirstToken != 101 || nestingLevel - level > 1);
			}
		}
		private bool ContentRequired
		{
			get
			{
				// In Auto mode, content counts as required when no tokens have passed since
				// tokenStart, or exactly the prefix token count has; e.g. tokenStart 5 and current
				// index 5 gives count 0, so true.
				if(contentMode == global::ToggleMode.Auto)
				{
					int count = completionInfo.GetTokenIndex() - tokenStart;
					return count == 0 || count == completionInfo.GetPrefixTokenCount();
				}
				return contentMode == global::ToggleMode.On;
			}
		}
		public CompletionListMode ListMode
		{
			get
			{
				// Priority: the Identifier context's mode first, then Enabled or the Required
				// context's mode while content is required, and otherwise this context's own mode.
				if(identifierContext != null)
				{
					return identifierContext.listMode;
				}
				if(ContentRequired)
				{
					if(requiredContext == null)
					{
						return CompletionListMode.Enabled;
					}
					return requiredContext.listMode;
				}
				return listMode;
			}
		}
		public int FirstToken
		{
			get
			{
				// -1 when the context has no start tokens, as with nested contexts rebuilt by
				// CreateFromXml.
				if(startTokens != null)
				{
					return startTokens.GetFirstToken();
				}
				return -1;
			}
		}
		public string Name
		{
			get
			{
				return contextName;
			}
		}
		public bool NeedDetails
		{
			get
			{
				// Details are needed only when the local or sub-object mask is non-zero; the
				// direct mask at index 0 does not count.
				long[] types = ContentRequired && requiredContext != null ? requiredContext.completionTypes : completionTypes;
				return types[1] != 0L || types[2] != 0L;
			}
		}
		/// <summary>
		/// Must be assigned before any token is processed: ProcessToken, ContentRequired,
		/// IsEndToken and CanStart all dereference it.
		/// </summary>
		internal static global::CompletionDetails CompletionInfo
		{
			get
			{
				return completionInfo;
			}
			set
			{
				completionInfo = value;
			}
		}
		public static CompletionContext Program
		{
			get
			{
				return program;
			}
		}
		public static CompletionContext Root
		{
			get
			{
				return root;
			}
		}
		private CompletionContext()
		{
			contextName = CompletionContext.RootName;
		}
		/// <summary>
		/// Copies the configuration but leaves parent null and skips nestedContext; CopyFor sets
		/// the parent and rebuilds the nested context. Children are copied recursively with the
		/// copy as their owner. Keywords go into a new list, so removing keywords from the copy
		/// leaves the source list unchanged. The identifier table is a shallow Hashtable copy, so
		/// both contexts share the same Identifier contexts.
		/// </summary>
		public object Clone()
		{
			CompletionContext copy = new CompletionContext(null);
			copy.activation = activation;
			copy.isCompound = isCompound;
			copy.commonName = commonName;
			copy.followedName = followedName;
			copy.isIdentical = isIdentical;
			copy.listMode = listMode;
			copy.contextName = contextName;
			copy.noKeywords = noKeywords;
			copy.isOptional = isOptional;
			copy.isRequired = isRequired;
			copy.returnLevels = returnLevels;
			copy.CopyChildren(this);
			if(completionTypes != null)
			{
				copy.completionTypes = completionTypes.Clone() as long[];
			}
			if(endTokens != null)
			{
				copy.endTokens = endTokens.Clone() as global::TokenSet;
			}
			if(identifierContexts != null)
			{
				copy.identifierContexts = identifierContexts.Clone() as System.Collections.Hashtable;
			}
			if(keepTokens != null)
			{
				copy.keepTokens = keepTokens.Clone() as int[];
			}
			if(precedingTokens != null)
			{
				copy.precedingTokens = precedingTokens.Clone() as int[];
			}
			if(requiredTokens != null)
			{
				copy.requiredTokens = requiredTokens.Clone() as int[];
			}
			if(separatorTokens != null)
			{
				copy.separatorTokens = separatorTokens.Clone() as int[];
			}
			if(startTokens != null)
			{
				copy.startTokens = startTokens.Clone() as global::TokenSet;
			}
			if(keywords != null)
			{
				copy.keywords = new global::CompletionList(false, false);
				copy.keywords.AddRange(keywords);
			}
			return copy;
		}
		/// <summary>
		/// Follows the path one child name per segment and adds each matched context to results. It
		/// returns the index of the last match within its parent's children, or clears results and
		/// returns -1 when a segment is missing. For {"A","B"} results ends as [A, A.B] and the
		/// index is B's position among A's children.
		/// </summary>
		public int Find(string[] names, System.Collections.ArrayList results)
		{
			int index = -1;
			if(names == null || names.Length == 0)
			{
				return index;
			}
			CompletionContext current = this;
			foreach(string childName in names)
			{
				index = -1;
				System.Collections.ArrayList list = current.children;
				current = null;
				foreach(CompletionContext child in list)
				{
					index++;
					if(child.contextName == childName)
					{
						current = child;
						break;
					}
				}
				if(current == null)
				{
					results.Clear();
					return -1;
				}
				results.Add(current);
			}
			return index;
		}
		/// <summary>
		/// Returns the context at the end of the path, or null when any segment is missing.
		/// </summary>
		public CompletionContext Find(string[] names)
		{
			System.Collections.ArrayList results = new System.Collections.ArrayList();
			int index = Find(names, results);
			return index > -1 ? results[results.Count - 1] as CompletionContext : null;
		}
		/// <summary>
		/// Tests only the direct children for a full start match, without the follow rule; match
		/// state is reset before and after so no partial match leaks into the walk.
		/// </summary>
		public bool Find(int token, ref CompletionContext result)
		{
			result = this;
			ResetMatch();
			FindChild(children, token, false, false, ref result);
			ResetMatch();
			return result != this;
		}
		/// <summary>
		/// Moves the walk one token forward and returns the context that should receive the
		/// following tokens.
		/// </summary>
		public CompletionContext GetNextContext(int token)
		{
			// After Start(token) the token that started this context must not be evaluated again;
			// the flag stays set until the next ProcessToken clears it.
			if(skipNextToken)
			{
				return this;
			}
			// Token 102 lowers nestingLevel before the end checks, so IsEndToken and the loop
			// below compare against the new level.
			if(token == 102)
			{
				nestingLevel--;
			}
			int count = 0;
			CompletionContext current = this;
			CompletionContext next = this;
			// Climbs while end tokens close contexts, and pops each closed compound context off
			// the compound stack. For any token other than 102 the loop condition is always true,
			// so only GetEndContext returning the same context stops it. For 102 it stops once at
			// least one closed context was at or below the nesting level and the new current one
			// is exactly at it.
			do
			{
				next = current.GetEndContext(token);
				if(next == current)
				{
					break;
				}
				if(current.level <= nestingLevel)
				{
					count++;
				}
				UpdateCurrentList(current, false);
				current = next;
			}while(token != 102 || (count <= 0 || current.level != nestingLevel));
			// A separator restarts the current context but keeps its nesting level, and hides
			// keywords qualified as preceding in it and its Required context.
			if(current.IsSeparator(token))
			{
				count = current.level;
				current = current.Start();
				current.level = count;
				current.skipPreceding = true;
				if(current.requiredContext != null)
				{
					current.requiredContext.skipPreceding = true;
				}
				return current;
			}
			next = current.GetChildContext(token);
			if(next != current)
			{
				UpdateCurrentList(next, true);
			}
			// Raised after the child is started, so the child keeps the outer level and its own
			// opening token does not count as enclosed content.
			if(token == 101)
			{
				nestingLevel++;
			}
			return next;
		}
		/// <summary>
		/// Adds keyword items to members and returns the object-type mask the caller should query.
		/// name is a qualifier on input and may be replaced by a fully qualified name through
		/// AddObjectCompletions.
		/// </summary>
		public long GetCompletions(VelneNo.Syntax.IListMembers members, SqlSyntaxNode node, VelneNo.Syntax.ICodeCompletionRepository repository, ref string name)
		{
			bool includeEnds = true;
			// While content is required, the Required context answers instead of this one; without
			// such a context, end signs are left out.
			if(ContentRequired)
			{
				if(requiredContext == null)
				{
					includeEnds = false;
				}
				else
				{
					long result = requiredContext.GetCompletions(members, node, repository, ref name);
					incompleteList = requiredContext.incompleteList;
					return result;
				}
			}
			else if(isRequired)
			{
				// Outside required content an isRequired context adds only its end signs and
				// inherited parent completions (includeKeywords is false) and asks for no object
				// types.
				AddKeywords(members, false, true);
				return 0;
			}
			// Keywords are offered only without a qualifier. An Identifier context with its own
			// keywords replaces this context's keywords, and one marked noKeywords suppresses
			// them.
			if(name == string.Empty)
			{
				if(identifierContext != null)
				{
					if(identifierContext.keywords != null)
					{
						identifierContext.AddKeywords(members, true, includeEnds);
					}
					else if(!identifierContext.noKeywords)
					{
						AddKeywords(members, true, includeEnds);
					}
				}
				else
				{
					AddKeywords(members, true, includeEnds);
				}
			}
			// A non-zero direct mask on the Identifier context is returned as is, without
			// consulting the syntax node.
			if(identifierContext != null && identifierContext.completionTypes[0] != 0L)
			{
				return identifierContext.completionTypes[0];
			}
			long types = 0L;
			global::CompletionList list = GetNodeCompletions(node, ref types);
			if(list == null || list.Count == 0)
			{
				return types;
			}
			AddObjectCompletions(members, list, repository as global::CompletionRepository2, ref name, types);
			return types;
		}
		/// <summary>
		/// Records a token for this context. The first token after Start sets tokenStart, later
		/// tokens with the caret after them update the content mode, and a leading separator is
		/// only remembered, not passed to identifier tracking.
		/// </summary>
		public void ProcessToken(int token, CaretPlace caretPlace)
		{
			if(skipNextToken)
			{
				skipNextToken = false;
				return;
			}
			completionInfo.AdvanceToken();
			if(lastToken < 0)
			{
				tokenStart = completionInfo.GetTokenIndex();
			}
			else if(caretPlace == CaretPlace.AfterToken)
			{
				UpdateContentMode(token);
			}
			if(lastToken < 0 && IsSeparator(token))
			{
				lastToken = token;
				return;
			}
			if(hasIdentifierContexts)
			{
				ProcessIdentifierToken(token, caretPlace);
			}
			lastToken = token;
		}
		public CompletionContext Start()
		{
			return Start(-1);
		}
		/// <summary>
		/// Resets all per-walk state so a context, including a reused copy, starts clean. Content
		/// mode starts On when a Required context or the required flag exists. The context's name
		/// is written into the parent's lastChildName for the follow rule. A start token hands over
		/// to the nested context, and a Low-activated child is started straight away and returned
		/// instead.
		/// </summary>
		public CompletionContext Start(int token)
		{
			this.lastToken = token;
			this.skipNextToken = token > -1;
			this.level = nestingLevel;
			this.tokenStart = 0;
			this.identifierToken = -1;
			this.qualifierPending = false;
			this.skipPreceding = false;
			if(requiredContext != null)
			{
				requiredContext.skipPreceding = false;
			}
			this.hasIdentifierContexts = identifierContexts != null;
			contentMode = requiredContext != null || isRequired ? global::ToggleMode.On : global::ToggleMode.Off;
			identifierContext = null;
			this.lastChildName = string.Empty;
			if(this.parent != null)
			{
				this.parent.lastChildName = contextName;
			}
			ResetMatch();
			if(token > -1 && nestedContext != null)
			{
				return nestedContext.Start(token);
			}
			CompletionContext activated = this.GetActivatedContext(global::PriorityLevel.Low);
			if(activated != null)
			{
				activated = activated.Start(token);
				return activated;
			}
			return this;
		}
		/// <summary>
		/// Copies this context for a new owner, including a fresh nested context.
		/// </summary>
		private CompletionContext CopyFor(CompletionContext newParent)
		{
			return CopyFor(newParent, true);
		}
		private CompletionContext CopyFor(CompletionContext newParent, bool withNested)
		{
			CompletionContext copy = Clone() as CompletionContext;
			copy.parent = newParent;
			// Clone runs CopyChildren while the copy's parent is still null, so AddActivated gave
			// an end-activated child a null parent; it is set here to newParent, the owner's
			// parent, as AddActivated does during loading.
			CompletionContext ending = copy.GetActivatedContext(global::PriorityLevel.Medium);
			if(ending != null)
			{
				ending.parent = newParent;
			}
			if(withNested && nestedContext != null)
			{
				// The nested context is rebuilt from its XML against the copy, so it inherits the
				// copy's settings rather than the source's.
				copy.nestedContext = copy.CreateFromXml(nestedContext.sourceXml);
			}
			return copy;
		}
		/// <summary>
		/// Assigns the source's mask array and keyword list by reference, so anything the Required
		/// context later loads also changes the owner's completions.
		/// </summary>
		private void ShareCompletions(CompletionContext source)
		{
			completionTypes = source.completionTypes;
			keywords = source.keywords;
		}
		private void CopyChildren(CompletionContext source)
		{
			if(source.children != null)
			{
				children = new System.Collections.ArrayList(source.children.Count);
				foreach(CompletionContext child in source.children)
				{
					CompletionContext copy = child.CopyFor(this);
					children.Add(copy);
					// Non-High children must also be entered in the copy's activated slots,
					// because Start and GetEndContext look them up there.
					if(copy.activation != global::PriorityLevel.High)
					{
						AddActivated(copy);
					}
				}
			}
			if(source.requiredContext != null)
			{
				requiredContext = source.requiredContext.CopyFor(this);
			}
		}
		/// <summary>
		/// Builds a nested context: a copy of this one without start tokens, so it is reached only
		/// through Start(token). Its end tokens stop inheriting parent signs, and it is forced to
		/// High activation. The XML is then loaded on top of the copied settings.
		/// </summary>
		private CompletionContext CreateFromXml(string xml)
		{
			CompletionContext context = CopyFor(this, false);
			context.startTokens = null;
			if(context.endTokens != null)
			{
				context.endTokens.SetInheritsParentSigns(false);
			}
			context.activation = global::PriorityLevel.High;
			context.sourceXml = xml;
			context.LoadXml(xml);
			return context;
		}
		private CompletionContext(CompletionContext parent)
		{
			this.parent = parent;
		}
		/// <summary>
		/// Case-insensitive; any value other than the three known events throws
		/// NotSupportedException.
		/// </summary>
		private global::PriorityLevel ParseActivation(string value)
		{
			string key;
			if((key = value.Trim().ToLower()) != null)
			{
				switch(key)
				{
				case "onparentstart":
					return global::PriorityLevel.Low;
				case "onparentend":
					return global::PriorityLevel.Medium;
				case "bystartsigns":
					return global::PriorityLevel.High;
				}
			}
			throw new System.NotSupportedException(string.Format("Activate event \"{0}\" is not supported", value));
		}
		/// <summary>
		/// Comma-separated type names combined by OR; an empty part is passed to
		/// CompletionType.Parse unchanged.
		/// </summary>
		private long ParseCompletionTypes(string value)
		{
			long types = 0L;
			string[] parts;
			parts = value.Split(',');
			foreach(string part in parts)
			{
				types |= CompletionType.Parse(part);
			}
			return types;
		}
		/// <summary>
		/// Any value other than disabled or noauto, compared case-insensitively, yields Enabled.
		/// </summary>
		private CompletionListMode ParseListMode(string value)
		{
			string key;
			if((key = value.ToLower()) != null)
			{
				switch(key)
				{
				case "disabled":
					return CompletionListMode.Disabled;
				case "noauto":
					return CompletionListMode.NoAuto;
				}
			}
			return CompletionListMode.Enabled;
		}
		/// <summary>
		/// Applies the attributes of the current element to this context, then loads its child
		/// elements. The context name falls back to the element name only when no name is set yet,
		/// so common or modified copies keep their copied name.
		/// </summary>
		private void Load(System.Xml.XmlTextReader reader)
		{
			string value = reader.GetAttribute(CompletionContext.NameAttribute);
			if(contextName == null && value == null)
			{
				contextName = reader.Name;
			}
			else if(value != null)
			{
				contextName = value;
			}
			LoadTokens(reader);
			value = reader.GetAttribute("first");
			if(value != null)
			{
				followedName = string.Empty;
			}
			else
			{
				value = reader.GetAttribute("follow");
				if(value != null)
				{
					followedName = value;
				}
			}
			bool isIdentifier = contextName == IdentifierTag;
			// The default list mode is applied only to fresh contexts; common and modify copies
			// keep the mode they were copied with. Identifier contexts default to NoAuto.
			if(reader.GetAttribute("common") == null && reader.GetAttribute(CompletionContext.ModifyAttribute) == null)
			{
				listMode = isIdentifier ? CompletionListMode.NoAuto : CompletionListMode.Enabled;
			}
			value = reader.GetAttribute("mode");
			if(value != null)
			{
				listMode = ParseListMode(value);
			}
			if(isIdentifier)
			{
				contextName = IdentifierTag;
				value = reader.GetAttribute(CompletionContext.KeywordsAttribute);
				if(value != null)
				{
					// An empty keywords attribute means the Identifier offers no keywords at all,
					// which GetCompletions checks through noKeywords.
					noKeywords = (value == string.Empty);
					if(!noKeywords)
					{
						keywords = CreateKeywordList(value.Split(','), null);
					}
				}
				value = reader.GetAttribute(CompletionContext.ObjectsAttribute);
				if(value != null)
				{
					completionTypes[0] = ParseCompletionTypes(value);
				}
			}
			else
			{
				if(contextName == CompletionContext.RequiredElement)
				{
					LoadRequiredTokens(reader);
					isIdentical = (isIdentical || reader.GetAttribute(CompletionContext.IdenticalAttribute) != null);
				}
				value = reader.GetAttribute(CompletionContext.ActivateAttribute);
				if(value != null)
				{
					activation = ParseActivation(value);
				}
				if(activation != global::PriorityLevel.High)
				{
					parent.AddActivated(this);
				}
				value = reader.GetAttribute("return");
				if(value != null)
				{
					// Parsed as an integer and clamped so a context always climbs at least one
					// level when it ends.
					returnLevels = System.Math.Max(1, int.Parse(value, System.Globalization.NumberStyles.Integer));
				}
				value = reader.GetAttribute("separator");
				if(value != null)
				{
					ParseSeparators(value);
				}
				isCompound = (isCompound || reader.GetAttribute(CompletionContext.CompoundAttribute) != null);
				isOptional = (isOptional || reader.GetAttribute(CompletionContext.OptionalAttribute) != null);
				isRequired = (isRequired || reader.GetAttribute(CompletionContext.RequiredAttribute) != null);
				value = reader.GetAttribute(CompletionContext.ExcludeAttribute);
				// Excluded names are read now but applied after the child elements load, so
				// keywords added by Keywords children and by inheriting children are removed too.
				string[] excluded = value != null ? value.Split(',') : null;
				LoadChildren(reader);
				// An identical Required context shares this context's masks and keyword list, then
				// loads its saved XML into those shared instances; its sourceXml is cleared
				// afterwards so it is not loaded a second time.
				if(requiredContext != null && requiredContext.isIdentical)
				{
					requiredContext.ShareCompletions(this);
					if(requiredContext.sourceXml != null)
					{
						requiredContext.LoadXml(requiredContext.sourceXml);
					}
					requiredContext.sourceXml = null;
				}
				// The nested context is rebuilt now that this context is fully loaded, so the copy
				// carries the final settings.
				if(nestedContext != null)
				{
					nestedContext = CreateFromXml(nestedContext.sourceXml);
				}
				if(excluded != null)
				{
					ExcludeKeywords(excluded, true);
				}
			}
		}
		/// <summary>
		/// The local and sub attributes OR into masks 1 and 2, and the element's text, read as the
		/// next node, ORs into mask 0.
		/// </summary>
		private void LoadObjects(System.Xml.XmlTextReader reader)
		{
			string value = reader.GetAttribute(CompletionContext.LocalAttribute);
			if(value != null)
			{
				completionTypes[1] |= ParseCompletionTypes(value);
			}
			value = reader.GetAttribute(CompletionContext.SubAttribute);
			if(value != null)
			{
				completionTypes[2] |= ParseCompletionTypes(value);
			}
			reader.Read();
			if(reader.Value != string.Empty)
			{
				completionTypes[0] |= ParseCompletionTypes(reader.Value);
			}
		}
		/// <summary>
		/// Reads child elements until a non-element node with this element's name, normally its end
		/// tag.
		/// </summary>
		private void LoadChildren(System.Xml.XmlTextReader reader)
		{
			string elementName = reader.Name;
			bool positioned = false;
			while(positioned || reader.Read())
			{
				positioned = false;
				if(reader.NodeType != System.Xml.XmlNodeType.Element)
				{
					if(reader.Name == elementName)
					{
						return;
					}
				}
				else if(reader.Name == CompletionContext.ContextElement)
				{
					LoadContext(reader);
				}
				else if(reader.Name == IdentifierTag)
				{
					LoadIdentifier(reader);
				}
				else if(reader.Name == CompletionContext.KeywordsElement)
				{
					LoadKeywords(reader);
				}
				else if(reader.Name == CompletionContext.NestedElement)
				{
					LoadContext(reader);
					// ReadOuterXml has already moved the reader past the Nested element, so the
					// next iteration must not call Read again.
					positioned = true;
				}
				else if(reader.Name == CompletionContext.ObjectsElement)
				{
					LoadObjects(reader);
				}
				else if(reader.Name == CompletionContext.RequiredElement)
				{
					LoadContext(reader);
					// Only an identical Required element is captured with ReadOuterXml; other
					// Required elements are loaded in place and still need Read.
					positioned = requiredContext.isIdentical;
				}
			}
		}
		/// <summary>
		/// Picks the context the element describes: a copy of a common context, a copy of an
		/// existing context named by a modify path, the existing Required context, or a new child.
		/// It then loads the element or keeps its XML, and stores the result as Required, Nested,
		/// or a child.
		/// </summary>
		private void LoadContext(System.Xml.XmlTextReader reader)
		{
			string elementName = reader.Name;
			bool isRequiredElement = (elementName == CompletionContext.RequiredElement);
			bool isNested = (elementName == CompletionContext.NestedElement);
			bool keepXml = false;
			string common = reader.GetAttribute(CompletionContext.CommonAttribute);
			string modify = reader.GetAttribute(CompletionContext.ModifyAttribute);
			System.Collections.ArrayList found = null;
			CompletionContext owner = null;
			int index = -1;
			CompletionContext context = null;
			if(common != null)
			{
				context = CreateFromCommon(this, common);
			}
			else if(modify != null)
			{
				found = new System.Collections.ArrayList();
				index = Find(modify.Split('.'), found);
				// For a dotted modify path the owner is the second-to-last match; a single name
				// refers to a direct child of this context.
				owner = found.Count > 1 ? found[found.Count - 2] as CompletionContext : this;
				context = (found[found.Count - 1] as CompletionContext).CopyFor(owner);
			}
			else if(isRequiredElement && this.requiredContext != null)
			{
				context = this.requiredContext;
				// An identical Required element is kept as XML and loaded later by Load, once the
				// owner's keywords and masks exist to be shared.
				keepXml = (context.isIdentical || reader.GetAttribute(IdenticalAttribute) != null);
			}
			else
			{
				context = new CompletionContext(this);
			}
			if(isNested || keepXml)
			{
				context.sourceXml = reader.ReadOuterXml();
			}
			else
			{
				context.Load(reader);
			}
			if(isRequiredElement)
			{
				this.requiredContext = context;
			}
			else if(isNested)
			{
				nestedContext = context;
			}
			else
			{
				if(children == null)
				{
					children = new System.Collections.ArrayList();
				}
				if(index > -1)
				{
					// A modified context replaces the original at the same position in its owner's
					// child list, so the search order of FindChild is preserved.
					owner.children[index] = context;
				}
				else
				{
					children.Add(context);
				}
				if(context.contextName == ProgramBodyName)
				{
					program = context;
				}
			}
		}
		/// <summary>
		/// Loads an Identifier child and registers it under the first token of each of its start
		/// sequences; a later Identifier with the same first token replaces an earlier one.
		/// </summary>
		private void LoadIdentifier(System.Xml.XmlTextReader reader)
		{
			CompletionContext context = new CompletionContext(this);
			context.Load(reader);
			if(identifierContexts == null)
			{
				identifierContexts = new System.Collections.Hashtable();
			}
			foreach(int[] sequence in context.startTokens)
			{
				identifierContexts[sequence[0]] = context;
			}
		}
		/// <summary>
		/// The first Keywords element creates the keyword list and later ones append to it. With
		/// the preceding attribute the items are tagged so AddKeywords can hide them after a
		/// separator, and their tokens are added to a sorted precedingTokens array. using appends
		/// named groups, and exclude removes names from this context only.
		/// </summary>
		private void LoadKeywords(System.Xml.XmlTextReader reader)
		{
			bool preceding = (reader.GetAttribute(CompletionContext.PrecedingAttribute) != null);
			string usingGroups = reader.GetAttribute(CompletionContext.UsingAttribute);
			string excluded = reader.GetAttribute(CompletionContext.ExcludeAttribute);
			global::CompletionList added = null;
			if(keywords == null)
			{
				keywords = ReadKeywordList(reader, preceding ? CompletionContext.PrecedingAttribute : null);
			}
			else
			{
				added = ReadKeywordList(reader, preceding ? CompletionContext.PrecedingAttribute : null);
			}
			if(preceding)
			{
				if(added != null)
				{
					int[] previous = precedingTokens;
					// The array is grown by the count of the new items and the old tokens are
					// copied first; e.g. 3 old plus 2 added gives 5 tokens, re-sorted below.
					precedingTokens = new int[(previous != null ? previous.Length : 0) + added.Count];
					if(previous != null)
					{
						System.Array.Copy(previous, precedingTokens, previous.Length);
					}
					int source = 0;
					int target = previous == null ? 0 : previous.Length;
					while(source < added.Count)
					{
						precedingTokens[target++] = global::TokenSet.ParseToken((added[source++] as VelneNo.Syntax.IListMember).Name);
					}
				}
				else
				{
					precedingTokens = new int[keywords.Count];
					for(int i = 0; i < keywords.Count; i++)
					{
						precedingTokens[i] = global::TokenSet.ParseToken((keywords[i] as VelneNo.Syntax.IListMember).Name);
					}
				}
				System.Array.Sort<int>(precedingTokens);
			}
			if(added != null)
			{
				keywords.AddRange(added);
			}
			if(usingGroups != null)
			{
				string[] groups = usingGroups.Split(',');
				foreach(string group in groups)
				{
					global::CompletionList list = GetTypeList(group.Trim());
					if(list != null)
					{
						keywords.AddRange(list);
					}
				}
			}
			if(excluded != null)
			{
				ExcludeKeywords(excluded.Split(','), false);
			}
		}
		/// <summary>
		/// Start tokens go into a TokenSet created with true, and end and ends attributes into one
		/// created with false. keep tokens are slash-separated and sorted for binary search.
		/// </summary>
		private void LoadTokens(System.Xml.XmlTextReader reader)
		{
			string value = reader.GetAttribute(CompletionContext.StartAttribute);
			if(value != null)
			{
				if(startTokens == null)
				{
					startTokens = new global::TokenSet(true);
				}
				startTokens.AddTokens(value, null);
			}
			value = reader.GetAttribute(CompletionContext.EndAttribute);
			string ends = reader.GetAttribute(CompletionContext.EndsAttribute);
			if(value != null || ends != null)
			{
				if(endTokens == null)
				{
					endTokens = new global::TokenSet(false);
				}
				endTokens.AddTokens(value, ends);
			}
			value = reader.GetAttribute(CompletionContext.KeepAttribute);
			if(value != null)
			{
				string[] parts = value.Split('/');
				keepTokens = new int[parts.Length];
				int index = 0;
				foreach(string part in parts)
				{
					keepTokens[index++] = global::TokenSet.ParseToken(part);
				}
				System.Array.Sort<int>(keepTokens);
			}
		}
		/// <summary>
		/// Merges the comma-separated any entries, parsed by TokenInfo, and the space-separated
		/// token entries into one sorted array; the array stays null when neither attribute is
		/// present.
		/// </summary>
		private void LoadRequiredTokens(System.Xml.XmlTextReader reader)
		{
			System.Collections.ArrayList tokens = new System.Collections.ArrayList();
			string value = reader.GetAttribute(CompletionContext.AnyAttribute);
			string[] parts;
			if(value != null)
			{
				parts = value.Split(',');
				foreach(string part in parts)
				{
					tokens.Add(TokenInfo.Parse(part.Trim()));
				}
			}
			value = reader.GetAttribute(CompletionContext.TokenAttribute);
			if(value != null)
			{
				parts = value.Split(' ');
				foreach(string part in parts)
				{
					tokens.Add(global::TokenSet.ParseToken(part.Trim()));
				}
			}
			if(tokens.Count > 0)
			{
				tokens.Sort();
				requiredTokens = tokens.ToArray(typeof(int)) as int[];
			}
		}
		/// <summary>
		/// Slash-separated tokens that end the current part and restart the context; sorted so
		/// IsSeparator can use binary search.
		/// </summary>
		private void ParseSeparators(string value)
		{
			string[] parts = value.Split('/');
			separatorTokens = new int[parts.Length];
			int index = 0;
			foreach(string part in parts)
			{
				separatorTokens[index++] = global::TokenSet.ParseToken(part);
			}
			System.Array.Sort<int>(separatorTokens);
		}
		/// <summary>
		/// Removes the named keywords from this context. When recursive, it also removes them from
		/// children whose end tokens inherit parent signs, since those children show the parent's
		/// completions.
		/// </summary>
		private void ExcludeKeywords(string[] names, bool recursive)
		{
			if(keywords != null && keywords.Count > 0)
			{
				RemoveKeywords(keywords, names);
			}
			if(!recursive || children == null)
			{
				return;
			}
			foreach(CompletionContext child in children)
			{
				if(child.endTokens != null && child.endTokens.InheritsParentSigns())
				{
					child.ExcludeKeywords(names, true);
				}
			}
		}
		/// <summary>
		/// Returns the context that follows when token ends this one, or this context when it does
		/// not.
		/// </summary>
		private CompletionContext GetEndContext(int token)
		{
			// Inside a compound context the statement delimiter always returns to the innermost
			// compound, whatever the end tokens say.
			if(currentCompound != null && token == SqlSyntaxScheme.Instance.StatementDelimiter)
			{
				return currentCompound;
			}
			if(!IsEndToken(token))
			{
				return this;
			}
			// An end-activated context takes over: the owner's parent first records the token,
			// then the activated context is started.
			CompletionContext context = this.GetActivatedContext(global::PriorityLevel.Medium);
			if(context != null)
			{
				if(context.parent != null)
				{
					context.parent.ProcessToken(token, CaretPlace.AfterToken);
				}
				return context.Start();
			}
			context = this;
			int count = 0;
			// Climbs returnLevels parents; e.g. returnLevels 2 returns the grandparent.
			while(count++ < returnLevels)
			{
				context = context.parent;
			}
			return context;
		}
		/// <summary>
		/// Decides whether token ends this context. Dropping below the start level always ends it.
		/// While content is enclosed, its own end sequences are ignored. Without a match, keep
		/// tokens and a missing parent block inheritance; otherwise the parent's end tokens or
		/// keywords can end it when the inherit flags allow. keep only blocks single-token ends.
		/// </summary>
		private bool IsEndToken(int token)
		{
			if(endTokens == null)
			{
				return false;
			}
			bool keep = (keepTokens != null && System.Array.BinarySearch<int>(keepTokens, token) > -1);
			int[] sequence = null;
			if(nestingLevel < level)
			{
				return true;
			}
			if(!ContentEnclosed)
			{
				sequence = endTokens.FindSequence(token);
			}
			if(sequence == null)
			{
				if(keep || parent == null)
				{
					return false;
				}
				if(endTokens.InheritsParentSigns() && parent.IsEndToken(token))
				{
					return true;
				}
				if(endTokens.InheritsParentKeywords() && parent.IsKeyword(token))
				{
					return true;
				}
				return false;
			}
			if(sequence.Length == 1)
			{
				return !keep;
			}
			// A multi-token end sequence is checked by reading ahead, and the parser state is
			// always restored; e.g. for [a, b] with a current, the next token must be b.
			completionInfo.GetParser().SaveState();
			try
			{
				for(int i = 1; i < sequence.Length; i++)
				{
					if((completionInfo.GetParser()).NextToken() != sequence[i])
					{
						return false;
					}
				}
				return true;
			}
			finally
			{
				(completionInfo.GetParser()).RestoreState();
			}
		}
		/// <summary>
		/// When the previous token was an Identifier trigger and the caret is not after the current
		/// token, that trigger's Identifier context becomes active; the current token is then
		/// remembered if it is a trigger itself.
		/// </summary>
		private void ProcessIdentifierToken(int token, CaretPlace caretPlace)
		{
			if(this.identifierToken > -1)
			{
				qualifierPending = (this.identifierToken == 25165971);
				if(this.identifierToken == this.lastToken && caretPlace != CaretPlace.AfterToken)
				{
					identifierContext = identifierContexts[this.identifierToken] as CompletionContext;
				}
				this.identifierToken = -1;
			}
			if(identifierContexts != null && identifierContexts.Contains(token))
			{
				this.identifierToken = token;
			}
		}
		/// <summary>
		/// Linear scan of this context's keyword items for one whose token equals the given token.
		/// </summary>
		private bool IsKeyword(int token)
		{
			if(keywords == null)
			{
				return false;
			}
			foreach(global::CompletionItem item in keywords)
			{
				if(item.GetToken() == token)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Updates the content mode after each token. Off stays Off. A preceding token moves
		/// tokenStart forward. Without required tokens the mode becomes Auto, so ContentRequired
		/// counts tokens. A listed token turns the mode Off.
		/// </summary>
		private void UpdateContentMode(int token)
		{
			if(contentMode == global::ToggleMode.Off)
			{
				return;
			}
			CompletionContext context = requiredContext != null ? requiredContext : this;
			if(context.precedingTokens != null && System.Array.BinarySearch<int>(context.precedingTokens, token) > -1)
			{
				tokenStart++;
			}
			if(context.requiredTokens == null)
			{
				contentMode = global::ToggleMode.Auto;
				return;
			}
			if(System.Array.BinarySearch<int>(context.requiredTokens, token) > -1)
			{
				contentMode = global::ToggleMode.Off;
				return;
			}
			// Otherwise each required entry is checked as a TokenInfo code: 9 matches data types,
			// 8 matches functions, and 1 switches to Auto. The first entry TokenInfo does not
			// define ends the scan and leaves the mode as it is.
			bool matched = false;
			foreach(int required in context.requiredTokens)
			{
				if(!TokenInfo.IsDefined(required))
				{
					return;
				}
				switch(required)
				{
				case 9:
					matched = SqlKeywords.IsDataType(token);
					break;
				case 8:
					matched = SqlKeywords.IsFunction(token);
					break;
				case 1:
					contentMode = global::ToggleMode.Auto;
					break;
				}
				if(matched)
				{
					contentMode = global::ToggleMode.Off;
					break;
				}
			}
			return;
		}
		/// <summary>
		/// Non-default contexts can always start. A default one starts only if skipping to the next
		/// token leaves the parser position unchanged, checked by a look-ahead that is undone
		/// afterwards.
		/// </summary>
		private bool CanStart()
		{
			if(!IsDefault)
			{
				return true;
			}
			bool result = false;
			completionInfo.GetParser().SaveState();
			try
			{
				System.Drawing.Point position = (completionInfo.GetParser()).TokenPosition;
				completionInfo.GetParser().SkipToNextToken();
				result = position == (completionInfo.GetParser()).TokenPosition;
			}
			finally
			{
				(completionInfo.GetParser()).RestoreState();
			}
			return result;
		}
		/// <summary>
		/// Finds the child started by token. Without a pending partial match, it searches the
		/// children with the follow rule; a compound context falls back to root children that start
		/// a program, and an optional one defers to its parent. With a pending match, it continues
		/// that match, and a failed match with no cursor left restarts the search from scratch.
		/// </summary>
		private CompletionContext GetChildContext(int token)
		{
			CompletionContext context = this;
			if(pendingContext == null)
			{
				if(!this.FindChild(this.children, token, false, true, ref context) && isCompound)
				{
					FindChild(Root.children, token, true, true, ref context);
				}
				if(context == this && isOptional && parent != null)
				{
					context = parent.GetChildContext(token);
				}
			}
			else if(pendingContext.startTokens.Match(token, ref matchIndex, ref matchPosition))
			{
				context = pendingContext;
			}
			else if(this.matchIndex < 0)
			{
				ResetMatch();
				return GetChildContext(token);
			}
			// The token is recorded in this context before the child starts, and the child is
			// refused when CanStart says no; a match still in progress returns this context.
			if(context != this)
			{
				if(context.CanStart())
				{
					ResetMatch();
					ProcessToken(token, CaretPlace.AfterToken);
					return context.Start();
				}
				context = this;
			}
			return context;
		}
		/// <summary>
		/// Separators count only while content is not enclosed in deeper nesting.
		/// </summary>
		private bool IsSeparator(int token)
		{
			return token > -1 && !ContentEnclosed && separatorTokens != null && System.Array.BinarySearch<int>(separatorTokens, token) > -1;
		}
		/// <summary>
		/// Without a qualifier, it adds each item whose type bits lie entirely within the local
		/// mask, plus that item's sub-objects. For example, local mask 0b110 admits an item of type
		/// 0b010 but not one of type 0b001. With a qualifier, it adds items whose parent matches
		/// the name, ignoring case.
		/// </summary>
		private void AddObjectCompletions(VelneNo.Syntax.IListMembers members, global::CompletionList list, global::CompletionRepository2 repository, ref string name, long types)
		{
			long localTypes = completionTypes[1];
			long subTypes = completionTypes[2];
			global::CompletionList subItems;
			if(name == string.Empty)
			{
				foreach(global::CompletionItem item in list)
				{
					if((localTypes & item.Type) == item.Type)
					{
						members.Add(item);
					}
					subItems = repository.CollectCompletions(item.FullName, subTypes, false) as global::CompletionList;
					if(subItems != null && subItems.Count > 0)
					{
						foreach(ICodeCompletion subItem in subItems)
						{
							members.Add(subItem);
						}
					}
				}
			}
			else
			{
				string database = repository.CodeCompletionProvider == null ? null : repository.CodeCompletionProvider.CurrentDatabase;
				foreach(global::CompletionItem item in list)
				{
					// The item's type must be outside the direct types, inside the local mask,
					// within the fixed mask and not 16384. Its parent is compared with name first;
					// an item named like name under another parent, other than the current
					// database, rewrites name to its full name.
					if((types & item.Type) == 0L && (localTypes & item.Type) != 0L && (item.Type & 524160L) != 0L && item.Type != 16384L)
					{
						if(string.Compare(item.Parent, name, true) == 0)
						{
							members.Add(item);
						}
						else if(item.Parent != null && string.Compare(item.Name, name, true) == 0 && (database == null || string.Compare(database, item.Parent, true) != 0))
						{
							name = item.FullName;
						}
					}
					else if(item.Type == 16L && string.Compare(item.Name, name, true) == 0)
					{
						subItems = repository.CollectCompletions(item.Parent, subTypes, false) as global::CompletionList;
						if(subItems != null && subItems.Count > 0)
						{
							foreach(ICodeCompletion subItem in subItems)
							{
								members.Add(subItem);
							}
						}
					}
				}
			}
		}
		private CompletionContext GetActivatedContext(global::PriorityLevel priority)
		{
			if(activatedContexts != null && priority != global::PriorityLevel.High)
			{
				return activatedContexts[(int)priority];
			}
			return null;
		}
		/// <summary>
		/// Adds the keywords, hiding items qualified as preceding after a separator, and the
		/// end-sign completions. It then recurses into the parent for keywords or signs as the end
		/// tokens' inherit flags allow.
		/// </summary>
		private void AddKeywords(VelneNo.Syntax.IListMembers members, bool includeKeywords, bool includeEnds)
		{
			if(includeKeywords && keywords != null)
			{
				foreach(global::CompletionItem item in keywords)
				{
					if(!skipPreceding || item.Qualifier != CompletionContext.PrecedingAttribute)
					{
						members.Add(item);
					}
				}
			}
			if(includeEnds && endTokens != null)
			{
				if(endTokens.GetSignCompletions() != null)
				{
					foreach(global::CompletionItem sign in endTokens.GetSignCompletions())
					{
						members.Add(sign);
					}
				}
				if(parent != null)
				{
					if(endTokens.InheritsParentSigns() || endTokens.InheritsParentKeywords())
					{
						parent.AddKeywords(members, endTokens.InheritsParentKeywords(), endTokens.InheritsParentSigns());
					}
				}
			}
		}
		/// <summary>
		/// Collects the node's completions and works out which types still need a repository query.
		/// </summary>
		private global::CompletionList GetNodeCompletions(SqlSyntaxNode node, ref long types)
		{
			global::CompletionList list = null;
			if(node != null)
			{
				list = new global::CompletionList(false, false);
				node.GetCodeCompletions(list, 281474976710655L);
			}
			types = completionTypes[1];
			// Without node completions all three masks are returned, and the list is marked
			// incomplete when sub-objects are wanted.
			if(list == null || list.Count == 0)
			{
				types = types | (completionTypes[0] | completionTypes[2]);
				incompleteList = completionTypes[2] != 0L;
				return null;
			}
			// With node completions the local mask is limited to the fixed mask. The node and its
			// parents of type 8 are searched for a LocalCompletions key lying entirely within that
			// mask. A zero mask counts as found immediately.
			types = types & 524160L;
			bool found = types == 0L;
			while(node != null && !found)
			{
				if(node.LocalCompletions != null && node.LocalCompletions.Count > 0)
				{
					foreach(long key in node.LocalCompletions.Keys)
					{
						if((found = (key & types) == key))
						{
							break;
						}
					}
				}
				int nodeType = node.NodeType;
				if(!SqlNodeType.Equals(nodeType, new int[] { 8 }))
				{
					break;
				}
				node = node.Parent as SqlSyntaxNode;
			}
			// If a key was found, only direct and sub types are returned; otherwise the local
			// types are added as well, and the list is incomplete when sub types exist.
			incompleteList = !found && completionTypes[2] != 0L;
			types = found ? completionTypes[0] : completionTypes[0] | types;
			types = types | completionTypes[2];
			return list;
		}
		private void ResetMatch()
		{
			pendingContext = null;
			matchIndex = -1;
			matchPosition = 0;
		}
		/// <summary>
		/// A context starts a program when its first start token is the default token 1 or a
		/// program keyword.
		/// </summary>
		private bool IsProgramStart()
		{
			int token = FirstToken;
			return token == 1 || SqlKeywords.IsProgram(token);
		}
		/// <summary>
		/// Searches the contexts in order for the child started by token. A full match returns that
		/// child, and a partial multi-token match records pendingContext and returns true with
		/// result unchanged. A default child, whose first token is 1, is tried only after all
		/// others, and not when token is one of this context's own keywords. A contexts list of
		/// null in a compound context means the program body's children.
		/// </summary>
		private bool FindChild(System.Collections.ArrayList contexts, int token, bool programOnly, bool checkFollow, ref CompletionContext result)
		{
			if(contexts == null && isCompound)
			{
				contexts = program.children;
			}
			if(contexts == null)
			{
				return false;
			}
			CompletionContext defaultContext = null;
			foreach(CompletionContext child in contexts)
			{
				if(child.startTokens != null)
				{
					if(!programOnly || child.IsProgramStart())
					{
						// The follow rule: a child with followedName is allowed only when the last
						// started sibling is the one it follows or is the child itself. With the
						// empty value from first, that means no sibling has started yet.
						if(!checkFollow || child.followedName == null || !(child.followedName != this.lastChildName) || !(this.lastChildName != child.contextName))
						{
							if(child.FirstToken == 1)
							{
								defaultContext = child;
							}
							else if(child.startTokens.Match(token, ref matchIndex, ref matchPosition))
							{
								result = child;
								return true;
							}
							else if(this.matchIndex > -1)
							{
								pendingContext = child;
								return true;
							}
						}
					}
				}
			}
			if(defaultContext != null)
			{
				if(keywords != null)
				{
					foreach(global::CompletionItem item in keywords)
					{
						if(token == item.GetToken())
						{
							return false;
						}
					}
				}
				if(defaultContext.startTokens.Match(token, ref matchIndex, ref matchPosition))
				{
					result = defaultContext;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Each activation level keeps one context, so a later one replaces an earlier one. An
		/// end-activated child is reparented to the owner's parent, so ending the owner returns the
		/// walk to that level.
		/// </summary>
		private void AddActivated(CompletionContext context)
		{
			if(activatedContexts == null)
			{
				activatedContexts = new CompletionContext[2];
			}
			activatedContexts[(int)context.activation] = context;
			if(context.activation == global::PriorityLevel.Medium)
			{
				context.parent = parent;
			}
		}
		/// <summary>
		/// Parses the stored fragment as an element and loads it into this context.
		/// </summary>
		private void LoadXml(string xml)
		{
			System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(xml, System.Xml.XmlNodeType.Element, null);
			reader.MoveToContent();
			Load(reader);
		}
		/// <summary>
		/// Resolves a keyword group name. The built-in lists and named groups exist only while
		/// LoadContexts runs.
		/// </summary>
		internal static global::CompletionList GetTypeList(string name)
		{
			if(name == CompletionContext.RootName)
			{
				return root.keywords;
			}
			if(name == CompletionContext.BuiltInTypesGroup)
			{
				return builtInTypes;
			}
			if(name == CompletionContext.ProgramStatements)
			{
				return programStatements;
			}
			if(name == CompletionContext.RoutineStatements)
			{
				return routineStatements;
			}
			return keywordGroups[name] as global::CompletionList;
		}
		static CompletionContext()
		{
			LoadContexts();
		}
		/// <summary>
		/// A null context resets the whole walk state. Otherwise only compound contexts matter:
		/// entering one pushes it, leaving one pops it, and currentCompound follows the new top.
		/// </summary>
		public static void UpdateCurrentList(CompletionContext context, bool next)
		{
			if(context == null)
			{
				currentCompound = null;
				compoundStack = null;
				nestingLevel = 0;
				return;
			}
			if(!context.isCompound)
			{
				return;
			}
			if(next)
			{
				currentCompound = context;
				if(compoundStack == null)
				{
					compoundStack = new System.Collections.Stack();
				}
				compoundStack.Push(currentCompound);
				return;
			}
			compoundStack.Pop();
			currentCompound = compoundStack.Count > 0 ? compoundStack.Peek() as CompletionContext : null;
			if(currentCompound == null)
			{
				compoundStack = null;
			}
		}
		/// <summary>
		/// A single name looks in the common contexts first, then any path is resolved from Root.
		/// The found context is copied for owner and remembers the path in commonName; null is
		/// returned when nothing matches.
		/// </summary>
		private static CompletionContext CreateFromCommon(CompletionContext owner, string path)
		{
			CompletionContext context = null;
			string[] names = path.Split('.');
			if(names.Length == 1)
			{
				context = commonContexts[path] as CompletionContext;
			}
			if(context == null)
			{
				context = Root.Find(names);
			}
			if(context == null)
			{
				return null;
			}
			context = context.CopyFor(owner);
			context.commonName = path;
			return context;
		}
		/// <summary>
		/// Removes the listed names from the list, one item per listed name. The names are sorted
		/// for binary search; a found name is dropped from the search list and the index steps back
		/// over the removed item. The scan stops early once no names are left.
		/// </summary>
		private static void RemoveKeywords(global::CompletionList list, string[] names)
		{
			System.Collections.ArrayList sorted = new System.Collections.ArrayList(names.Length);
			foreach(string name in names)
			{
				sorted.Add(name.Trim());
			}
			sorted.Sort();
			for(int index = 0; index < list.Count && sorted.Count > 0;)
			{
				global::CompletionItem item = list[index++] as global::CompletionItem;
				int found = sorted.BinarySearch(item.Name);
				if(found > -1)
				{
					list.RemoveAt(index = index - 1);
					sorted.RemoveAt(found);
				}
			}
		}
		/// <summary>
		/// Reads the embedded resource with external resolution disabled and whitespace skipped.
		/// Keyword groups and common contexts must come before the contexts that use them, since
		/// the tables are cleared and nulled once reading ends.
		/// </summary>
		private static void LoadContexts()
		{
			System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(typeof(CompletionContext).Assembly.GetManifestResourceStream("Documents.IntelliSense.Contexts.xml"));
			reader.XmlResolver = null;
			reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
			reader.MoveToContent();
			while(reader.Read())
			{
				if(reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					if(reader.Name == CompletionContext.KeywordGroupsElement)
					{
						LoadKeywordGroups(reader);
					}
					else if(reader.Name == CompletionContext.CommonContextsElement)
					{
						LoadCommonContexts(reader);
					}
					else if(reader.Name == CompletionContext.ContextElement)
					{
						root.LoadContext(reader);
					}
				}
			}
			commonContexts.Clear();
			commonContexts = null;
			keywordGroups.Clear();
			keywordGroups = null;
			builtInTypes.Clear();
			builtInTypes = null;
			programStatements.Clear();
			programStatements = null;
			routineStatements.Clear();
			routineStatements = null;
		}
		/// <summary>
		/// Loads each common context by name; one with a common attribute starts as a clone of an
		/// earlier common context, which must already be loaded, and its own element is applied on
		/// top.
		/// </summary>
		private static void LoadCommonContexts(System.Xml.XmlTextReader reader)
		{
			commonContexts = new System.Collections.SortedList();
			while(reader.Read())
			{
				if(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == CompletionContext.CommonContextsElement)
				{
					return;
				}
				if(reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					if(reader.Name == CompletionContext.ContextElement)
					{
						CompletionContext context = null;
						string common = reader.GetAttribute(CompletionContext.CommonAttribute);
						if(common == null)
						{
							context = new CompletionContext(null);
						}
						else
						{
							context = (commonContexts[common] as CompletionContext).Clone() as CompletionContext;
						}
						context.Load(reader);
						commonContexts[context.contextName] = context;
					}
					else if(reader.Name == CompletionContext.CrossLinkElement)
					{
						SkipCrossLinks(reader);
					}
				}
			}
		}
		/// <summary>
		/// Reads past the run of Context elements directly inside a CrossLink element without
		/// loading them.
		/// </summary>
		private static void SkipCrossLinks(System.Xml.XmlTextReader reader)
		{
			reader.Read();
			while(reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == CompletionContext.ContextElement)
			{
				reader.ReadInnerXml();
			}
		}
		/// <summary>
		/// Groups named ProgramStatements or RoutineStatements edit the prebuilt lists: excluded
		/// names are removed, then the read and merged items are appended and sorted. A group named
		/// Root becomes root.keywords, and any other group is stored by name for later using and
		/// merge references.
		/// </summary>
		private static void LoadKeywordGroup(System.Xml.XmlTextReader reader)
		{
			global::CompletionList target = null;
			global::CompletionList merged = null;
			global::CompletionList list = null;
			string name = reader.GetAttribute(CompletionContext.NameAttribute);
			if(name == ProgramStatements)
			{
				target = programStatements;
			}
			else if(name == RoutineStatements)
			{
				target = routineStatements;
			}
			string value = null;
			if(target != null)
			{
				value = reader.GetAttribute(CompletionContext.ExcludeAttribute);
				if(value != null)
				{
					RemoveKeywords(target, value.Split(','));
				}
			}
			value = reader.GetAttribute(CompletionContext.MergeAttribute);
			if(value != null)
			{
				merged = MergeKeywordLists(value);
			}
			list = ReadKeywordList(reader, null);
			if(merged != null)
			{
				list.AddRange(merged);
				list.Sort();
			}
			if(target != null)
			{
				target.AddRange(list);
				target.Sort();
			}
			if(name == CompletionContext.RootName)
			{
				root.keywords = list;
			}
			else if(target == null)
			{
				if(keywordGroups == null)
				{
					keywordGroups = new System.Collections.Hashtable();
				}
				keywordGroups[name] = list;
			}
		}
		/// <summary>
		/// Prebuilds the built-in type, program statement and routine statement lists from the
		/// keyword table, then reads each KeywordGroup element. routineMask contains every bit of
		/// programMask plus one more, so every routine statement is also a program statement.
		/// </summary>
		private static void LoadKeywordGroups(System.Xml.XmlTextReader reader)
		{
			int programMask = 37748736;
			int routineMask = programMask | 16777216;
			builtInTypes = new global::CompletionList(false, false);
			programStatements = new global::CompletionList(false, false);
			routineStatements = new global::CompletionList(false, false);
			foreach(System.Collections.DictionaryEntry entry in SqlKeywords.Keywords)
			{
				int token = (int)entry.Value;
				if(SqlKeywords.IsDataType(token))
				{
					builtInTypes.Add(new global::CompletionItem(null, entry.Key.ToString(), 1048576L, null));
				}
				if((token & programMask) == programMask)
				{
					programStatements.Add(new global::CompletionItem(null, entry.Key.ToString(), 64L, null));
				}
				if((token & routineMask) == routineMask)
				{
					routineStatements.Add(new global::CompletionItem(null, entry.Key.ToString(), 64L, null));
				}
			}
			builtInTypes.Sort();
			programStatements.Sort();
			routineStatements.Sort();
			while(reader.Read())
			{
				if(reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == CompletionContext.KeywordGroupElement)
				{
					LoadKeywordGroup(reader);
				}
				else if(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == CompletionContext.KeywordGroupsElement)
				{
					return;
				}
			}
		}
		/// <summary>
		/// Creates sorted keyword items of type 64 carrying the given qualifier; null names give an
		/// empty list.
		/// </summary>
		private static global::CompletionList CreateKeywordList(string[] names, string qualifier)
		{
			global::CompletionList list = new global::CompletionList(false, false);
			if(names != null)
			{
				foreach(string name in names)
				{
					global::CompletionItem item = new global::CompletionItem(null, name, 64L, null);
					item.Qualifier = qualifier;
					list.Add(item);
				}
			}
			list.Sort();
			return list;
		}
		private static global::CompletionList ReadKeywordList(System.Xml.XmlTextReader reader, string qualifier)
		{
			string[] names = ReadValues(reader, ',');
			return CreateKeywordList(names, qualifier);
		}
		/// <summary>
		/// Combines the named groups. While the result is still empty a group is added whole; later
		/// groups add only items whose name is not already present, found by linear search.
		/// </summary>
		private static global::CompletionList MergeKeywordLists(string groups)
		{
			global::CompletionList result = new global::CompletionList(false, false);
			string[] names = groups.Split(',');
			foreach(string name in names)
			{
				global::CompletionList list = GetTypeList(name.Trim());
				if(result.Count == 0)
				{
					result.AddRange(list);
				}
				else
				{
					foreach(global::CompletionItem item in list)
					{
						bool exists = false;
						foreach(global::CompletionItem existing in result)
						{
							if((exists = item.Name == existing.Name))
							{
								break;
							}
						}
						if(!exists)
						{
							result.Add(item);
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Reads the element's text node and splits it into trimmed values, returning null when the
		/// text is empty.
		/// </summary>
		private static string[] ReadValues(System.Xml.XmlTextReader reader, char separator)
		{
			reader.Read();
			if(reader.Value == string.Empty)
			{
				return null;
			}
			string text = reader.Value.Trim();
			string[] values = text.Split(separator);
			for(int i = 0; i < values.Length; i++)
			{
				values[i] = values[i].Trim();
			}
			return values;
		}
	}
}
