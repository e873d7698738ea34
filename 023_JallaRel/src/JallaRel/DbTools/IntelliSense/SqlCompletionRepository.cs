namespace JallaRel.DbTools.IntelliSense {
	using System;
	using System.Collections;
	using VelneNo.Text;
	using VelneNo.Syntax;
	using System.Drawing;
	using System.Windows.Forms;
	using JallaRel.DbTools;
	using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.Vs;

	/// <summary>
	/// Completion repository for the SQL editor; merges items from the built-in keyword provider,
	/// one local provider per open document (keyed by moniker) and the connected database provider.
	/// </summary>
	internal class SqlCompletionRepository : CodeCompletionRepository, IDbCompletionRepository, IDisposable {
		/// <summary>
		/// Runs once per type load and sets the delay for every completion popup, not only this
		/// repository's.
		/// </summary>
		static SqlCompletionRepository() {
			SyntaxConsts.DefaultCompletionDelay = 0;
		}

		private Hashtable m_localProviders = new Hashtable();
		private IDbCompletionProvider m_codeCompletionProvider;
		private Guid m_providerId = Guid.Empty;
		private ICodeTemplateManager m_templateManager;
		private SqlSyntaxParser m_activeParser;
		private EventHandler m_databaseChanged;
		private DocumentSavedEventHandler m_documentSaved;
		private bool m_common;
		private int num_undefinedResolves = 0;
		private Stack m_undefinedMembers = null;
		private DbListMemberComparer m_comparer = new DbListMemberComparer();

		// Metodos
		public SqlCompletionRepository(bool common)
			: base(false, null) {
			m_common = common;
			m_templateManager = ServiceManager.GetService(typeof(ICodeTemplateManager)) as ICodeTemplateManager;
			m_databaseChanged = new EventHandler(ActiveProviderDatabaseChanged);
			m_documentSaved = new DocumentSavedEventHandler(Documents_DocumentSaved);
			IDocumentService manager = ServiceManager.Documents;
			// The handler is kept in a field so Dispose can unsubscribe the same delegate; without
			// Dispose the document manager keeps this repository alive.
			manager.DocumentSaved += m_documentSaved;
		}

		public void Dispose() {
			IDocumentService manager = ServiceManager.Documents;
			manager.DocumentSaved -= m_documentSaved;
		}

		// Propriedades
		public SqlSyntaxParser ActiveParser {
			get {
				return m_activeParser;
			}
			set {
				m_activeParser = value;
			}
		}

		public Hashtable LocalProviders {
			get {
				return m_localProviders;
			}
		}

		public Guid ProviderId {
			get {
				return m_providerId;
			}
			set {
				m_providerId = value;
			}
		}


		// Methods
#if PROVIDER_PARTS
		public override ICodeSnippetsProvider GetCodeSnippets(string language) {
			return new SnippetsProvider(null, ProviderId);
		}
#endif

		public void AddProvider(string moniker, IDbCompletionProvider provider) {
			m_localProviders[moniker] = provider;
			// A new local provider starts on the connected provider's current database, or on none
			// when no provider is assigned.
			provider.CurrentDatabase = (m_codeCompletionProvider == null) ? null : m_codeCompletionProvider.CurrentDatabase;
			OnRepositoryUpdated();
		}

		/// <summary>
		/// Moves a provider to a new moniker after a save-as; an unknown old moniker is ignored. An
		/// existing entry under the new moniker is overwritten.
		/// </summary>
		public void UpdateLocalProvider(string oldMoniker, string newMoniker) {
			object provider = m_localProviders[oldMoniker];
			if (provider == null) {
				return;
			}
			m_localProviders.Remove(oldMoniker);
			m_localProviders[newMoniker] = provider;
		}

		public ICodeCompletionCollection GetCodeCompletions(string fullName, long allowedTypes, bool localOnly) {
			DbListMemberCollection members = new DbListMemberCollection();
			ICodeCompletionCollection collections;
			// The caller's localOnly is kept for GetSchemas, while the local copy is forced on
			// when there is no connection, so ConnectedProvider is never dereferenced while null.
			bool callerLocalOnly = localOnly;
			if (ConnectedProvider == null) {
				localOnly = true;
			}
			// Schema lists (0x4000) are only gathered for an empty name; the bit is then cleared
			// so the later passes do not list schemas again.
			if (((allowedTypes & CompletionType.Schema) == CompletionType.Schema) && (fullName == string.Empty)) {
				foreach (IDbCompletionProvider provider in m_localProviders.Values) {
					collections = provider.GetSchemas(callerLocalOnly);
					if (collections != null) {
						members.Merge(collections as DbListMemberCollection, CompletionType.Schema);
					}
				}
				if (!localOnly) {
					collections = ConnectedProvider.GetSchemas(callerLocalOnly);
					if (collections != null) {
						members.Merge(collections as DbListMemberCollection, CompletionType.Schema);
					}
				}
				allowedTypes &= ~CompletionType.Schema;
			}
			// Order matters: built-in keywords first, then document-local items, then connection
			// items; Sortable is taken from the first source that yields anything.
			if (allowedTypes != 0L) {
				collections = CompletionProviderReference.BuiltInProvider.GetCodeCompletions(fullName, allowedTypes);
				if (collections != null) {
					members.AddRange(collections);
				}
				foreach (CompletionProvider provider2 in m_localProviders.Values) {
					collections = DoGetCodeCompletions(provider2, fullName, allowedTypes, localOnly);
					if (collections != null) {
						if (members.Count == 0) {
							members.Sortable = (collections as DbListMemberCollection).Sortable;
						}
						members.AddRange(collections as DbListMemberCollection);
					}
				}
				// Reset after the local pass so the next request gets a fresh limit of 10 alias
				// resolutions.
				num_undefinedResolves = 0;
				m_undefinedMembers = null;
				if (!localOnly) {
					collections = ConnectedProvider.GetCodeCompletions(fullName, allowedTypes);
					if (collections != null) {
						if (members.Count == 0) {
							members.Sortable = (collections as DbListMemberCollection).Sortable;
						}
						// For a document opened from a database object rather than a file, the
						// object itself is left out of the list, so an edited procedure does not
						// suggest itself. The moniker encodes the type in part 0 and the possibly
						// schema-qualified name in part 1.
						string moniker = ((SqlSyntaxTree)m_activeParser.SyntaxTree).DocumentMoniker;
						if (!DocumentUtils.IsDocumentFileBased(moniker)) {
							string[] names = DocumentUtils.SplitMoniker(moniker, m_activeParser.IdentifierQuote);
							string[] nms = CompletionProvider.NameConverter.Split(names[1], false);
							long type = CompletionType.Parse(names[0]);
							CodeCompletion completion = (nms.Length > 1) ? new CodeCompletion(nms[0], nms[1], type, null) : new CodeCompletion(null, nms[0], type, null);
							for (int i = 0; i < collections.Count; i++) {
								m_comparer.SetCompareOptions(completion);
								if (m_comparer.Compare(completion, collections[i]) != 0) {
									members.Add(collections[i]);
								}
							}
						} else {
							members.AddRange(collections);
						}
					}
				}
			}
			return members;
		}

		/// <summary>
		/// The first local provider with a match wins; the connection is asked only when no local
		/// provider finds one.
		/// </summary>
		public ICodeCompletion SearchCompletion(string name, long allowedTypes) {
			ICodeCompletion local = null;
			foreach (IDbCompletionProvider provider in m_localProviders.Values) {
				local = provider.SearchCompletion(name, allowedTypes);
				if (local != null) {
					break;
				}
			}
			if ((local == null) && (ConnectedProvider != null)) {
				local = ConnectedProvider.SearchCompletion(name, allowedTypes);
			}
			return local;
		}

		public DbListMemberCollection Search(string pattern, long allowedTypes, bool wrapPattern, bool fullSearch) {
			if (pattern == null) {
				pattern = string.Empty;
			}
			// Each dotted part becomes its own pattern, so "dbo.Ord" searches schema and object
			// separately. A null pattern becomes one empty part.
			String[] patterns = pattern.Split(SqlSyntaxScheme.Instance.MemberAccess);
			for (int i = 0; i < patterns.Length; i++) {
				patterns[i] = JallaRel.DbTools.Utils.MiscUtils.MakePattern(patterns[i], wrapPattern);
			}
			DbListMemberCollection ret = new DbListMemberCollection();
			foreach (CompletionProvider provider in m_localProviders.Values) {
				ICodeCompletionCollection coll = provider.Search(patterns, allowedTypes, fullSearch);
				if (coll != null) {
					ret.Merge(coll as DbListMemberCollection, CompletionType.Schema);
				}
			}
			return ret;
		}

		public void OnRepositoryUpdated() {
			if (RepositoryUpdated != null) {
				RepositoryUpdated(this, EventArgs.Empty);
			}
		}

		// Properties
		public IDbCompletionProvider CodeCompletionProvider {
			get {
				return m_codeCompletionProvider;
			}
			// Moves the database-changed subscription from the old provider to the new one. Local
			// providers are resynchronised immediately unless the new value is a reference whose
			// connection is closed.
			set {
				if (m_codeCompletionProvider != null) {
					m_codeCompletionProvider.CurrentDatabaseChanged -= m_databaseChanged;
				}
				m_codeCompletionProvider = value;
				if (m_codeCompletionProvider != null) {
					m_codeCompletionProvider.CurrentDatabaseChanged += m_databaseChanged;
				}
				CompletionProviderReference reference = m_codeCompletionProvider as CompletionProviderReference;
				if ((reference == null) || reference.ConnectionSupport.IsOpen) {
					ActiveProviderDatabaseChanged(null, null);
				}
			}
		}


		public event EventHandler RepositoryUpdated;
		// Methods
		public override object GetMemberType(string text, ISyntaxNode node, ref string name, ref Point position, ref Point endPos, out StaticScope scope) {
			name = string.Empty;
			scope = StaticScope.NotSet;
			// Node type 1 is the root: completion then starts at the caret with an empty filter
			// and local scope.
			if (node.NodeType == 1) {
				scope = StaticScope.Local;
				endPos = position;
				return string.Empty;
			}
			CodeCompletionInfo info = CompletionContext.CompletionInfo;
			if (info == null) {
				return null;
			}
			name = info.Filter;
			position = info.Start;
			endPos = info.End;
			return info.CurrentName;
		}

		public override object GetSpecialMemberType(string text, ISyntaxNode node, ref string name, ref Point position, ref Point endPos, out StaticScope scope) {
			object member = GetMemberType(text, node, ref name, ref position, ref endPos, out scope);
			// Special member lookups always report local scope, whatever GetMemberType decided.
			scope = StaticScope.Local;
			return member;
		}

		public override object GetMethodType(string text, ISyntaxNode node, ref string name, ref Point position, ref Point endPos, out int paramIndex, out int paramCount, out StaticScope scope) {
			paramIndex = 0;
			paramCount = 0;
			scope = StaticScope.NotSet;
			if (node.NodeType == 1) {
				return null;
			}
			CompletionContext context = (node as SqlSyntaxNode).CurrentContext as CompletionContext;
			if (((context == null) || !context.EnableParameterInfo) || ((CompletionContext.CompletionInfo == null) || (CompletionContext.CompletionInfo.Methods == null))) {
				return null;
			}
			ParamInfo info = DoGetMethodMembers(CompletionContext.CompletionInfo.Methods, node as SqlSyntaxNode);
			if (info == null) {
				return null;
			}
			position = info.Start;
			endPos = info.End;
			paramIndex = info.ParamIndex;
			return info;
		}

		public override void FillMembers(ISyntaxNode node, Point position, IListMembers members, object member, string name, StaticScope scope, ref int selIndex) {
			CompletionContext context = CompletionContext.Root;
			if (node.NodeType != 1) {
				context = (node as SqlSyntaxNode).CurrentContext as CompletionContext;
			}
			// Nothing is listed when the context disables lists. It is also skipped when the popup
			// was auto-triggered (local scope) and the context asks for explicit invocation only.
			if ((context == null) || (context.ListMode == CompletionListMode.Disabled) || ((scope == StaticScope.Local) && (context.ListMode == CompletionListMode.NoAuto))) {
				return;
			}
			// The node's database is pushed to every provider just for this fill; the finally
			// block clears it again even if a provider throws.
			bool setsLocalDatabase = (node.NodeType != 1) && (node as SqlSyntaxNode).CurrentDatabase != null;
			if (setsLocalDatabase) {
				LocalDatabase = (node as SqlSyntaxNode).CurrentDatabase;
			}
			ServiceManager.Wait.Start();
			try {
				name = member.ToString();
				long flags = context.GetCompletions(members, node as SqlSyntaxNode, this, ref name);
				// An auto-triggered list that the context marks incomplete is dropped rather than
				// shown partially.
				if ((scope == StaticScope.Local) && context.IncompleteList) {
					members.Clear();
					return;
				}
				// Keyword items (type 0x40) get a code template whose shortcut equals the keyword;
				// this only runs when a template manager and a provider id exist.
				if ((m_templateManager != null) && (m_providerId != Guid.Empty)) {
					int index = 0;
					ArrayList names = new ArrayList(1);
					names.Add("");
					for (int i = 0; i < members.Count; ++i) {
						CodeCompletion completion = members[i] as CodeCompletion;
						if ((completion != null) && (completion.Type == CompletionType.Keyword)) {
							names[0] = completion.Name;
							object templ = m_templateManager.FindTemplateByShortcut(m_providerId, names, out index);
							completion.AssignTemplate(templ);
						}
					}
				}
				// The context may rewrite name through the ref call above, so this lookup uses the
				// adjusted name and the flags the context returned.
				ICodeCompletionCollection completions = GetCodeCompletions(name, flags, false);
				if ((completions != null) && (completions.Count > 0)) {
					foreach (ICodeCompletion completion in completions) {
						members.Add(completion);
					}
				}
				completions = DoGetProcedureCompletions(node as SqlSyntaxNode, flags, name);
				if ((completions != null) && (completions.Count > 0)) {
					foreach (ICodeCompletion completion in completions) {
						members.Add(completion);
					}
				}
				// Sort and images are only applied to a non-empty list.
				if (members.Count == 0) {
					return;
				}
				(members as ICodeCompletionProvider).Sort();
				(members as ICodeCompletionProvider).Images = CompletionHelper.ImageList;
			}
			finally {
				if (setsLocalDatabase) {
					LocalDatabase = null;
				}
				ServiceManager.Wait.Stop();
			}
		}

		public override void FillMember(IListMembers members, object member, string name, int paramIndex, StaticScope scope) {
			ParamInfo info = member as ParamInfo;
			if ((info != null) && (info.Methods != null)) {
				foreach (IListMember member2 in info.Methods) {
					member2.CurrentParamIndex = paramIndex;
					members.Add(member2);
				}
				(members as SqlParameterInfo).DisplayPosition = info.Display;
				members.ShowHints = false;
			}
		}

		/// <summary>
		/// A shared repository with no assigned provider follows whatever connection is current;
		/// otherwise it uses only the assigned provider, which may be null.
		/// </summary>
		private IDbCompletionProvider ConnectedProvider {
			get {
				if (m_common && (m_codeCompletionProvider == null)) {
					IDataConnection connection = ServiceManager.Connections.CurrentConnection;
					if (connection != null) {
						return connection.ConnectionSupport.CompletionProvider;
					}
					return null;
				}
				return m_codeCompletionProvider;
			}
		}

		private ICodeCompletionCollection DoGetAdditionalCompletions(SqlSyntaxNode node, long allowedTypes) {
			DbListMemberCollection members = (GetCodeCompletions(node.Completion.FullName, allowedTypes, false) as DbListMemberCollection);
			DbListMemberCollection members2 = new DbListMemberCollection();
			node.GetCodeCompletions(members2, allowedTypes);
			// Items defined inside the statement (node level) are appended after the repository
			// items, minus those already present there.
			if (members2.Count == 0) {
				return members;
			}
			if ((members != null) && (members.Count > 0)) {
				members.Sort();
				members2.Sort();
			}
			else {
				return members2;
			}
			ICodeCompletionCollection additional = CreateAdditionalCollection(members2, members);
			if (additional != null) {
				members.AddRange(additional);
			}
			return members;
		}

		private ICodeCompletionCollection DoGetColumnCompletions(SqlSyntaxNode node, string name) {
			// Column lookup works only on an unqualified name; "a.b" returns null.
			if ((CompletionProvider.NameConverter != null) && (CompletionProvider.NameConverter.Split(name, false).Length > 1)) {
				return null;
			}
			ICodeCompletionCollection completions = DoGetAdditionalCompletions(node, CompletionType.ParameterOwners);
			if ((completions == null) || (completions.Count == 0)) {
				return null;
			}
			DbListMemberCollection result = new DbListMemberCollection();
			foreach (CodeCompletion completion in completions) {
				if (string.Compare(completion.Name, name, true) == 0) {
					DbListMemberCollection cols = completion.GetMembers(CompletionType.Parameter) as DbListMemberCollection;
					if (cols != null) {
						result.AddRange(cols);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns only the statement-level items that the repository does not already know, or
		/// null when either side is empty.
		/// </summary>
		private ICodeCompletionCollection DoGetLocalCompletions(SqlSyntaxNode obj, long types) {
			DbListMemberCollection completions = new DbListMemberCollection();
			obj.GetCodeCompletions(completions, types);
			if (completions.Count == 0) {
				return null;
			}
			DbListMemberCollection connCompletions = (GetCodeCompletions(obj.Completion.FullName, types, false) as DbListMemberCollection);
			if ((connCompletions != null) && (connCompletions.Count > 0)) {
				connCompletions.Sort();
				completions.Sort();
			}
			else {
				return null;
			}
			return CreateAdditionalCollection(completions, connCompletions);
		}

		/// <summary>
		/// Parameter info is taken from the first method candidate that yields any members. Sources
		/// are searched in order: statement columns, the enclosing procedure, built-ins, local
		/// documents, then the connection.
		/// </summary>
		private ParamInfo DoGetMethodMembers(ParamInfo[] methods, SqlSyntaxNode node) {
			DbListMemberCollection members = new DbListMemberCollection(false, false);
			bool setsLocalDatabase = node.CurrentDatabase != null;
			if (setsLocalDatabase) {
				LocalDatabase = node.CurrentDatabase;
			}
			DbListMemberCollection columns = new DbListMemberCollection(false, false);
			node.GetCodeCompletions(columns, CompletionType.ParameterOwners);
			if (columns.Count == 0) {
				columns = null;
			}
			ServiceManager.Wait.Start();
			try {
				foreach (ParamInfo info in methods) {
					if (columns != null) {
						foreach (CodeCompletion completion in columns) {
							if (string.Compare(completion.Name, info.Method, true) == 0) {
								members.AddRange(completion.Members);
							}
						}
					}
					ICodeCompletionCollection coll = DoGetProcedureCompletions(node, CompletionType.Parameter, info.Method);
					if (coll != null) {
						members.AddRange(coll);
					}
					coll = CompletionProviderReference.BuiltInProvider.GetParameterInfo(info.Method);
					if (coll != null) {
						members.AddRange(coll);
					}
					foreach (CompletionProvider provider in m_localProviders.Values) {
						coll = GetMethodMembers(provider, info.Method);
						if (coll != null) {
							members.AddRange(coll);
						}
					}
					if (ConnectedProvider != null) {
						coll = ConnectedProvider.GetParameterInfo(info.Method);
						if (coll != null) {
							members.AddRange(coll);
						}
					}
					if (members.Count > 0) {
						info.Methods = members;
						return info;
					}
				}
			}
			finally {
				if (setsLocalDatabase) {
					LocalDatabase = null;
				}
				ServiceManager.Wait.Stop();
			}
			return null;
		}

		private ICodeCompletionCollection DoGetProcedureCompletions(SqlSyntaxNode node, long flags, string name) {
			// Climbs to the top-level statement, the child of the root, whose completion describes
			// the procedure being edited; 0xC00000 marks a procedure-like object.
			while ((node.Parent != null) && !SqlNodeType.Equals(node.Parent.NodeType, new int[] { 1 }))
				node = node.Parent as SqlSyntaxNode;
			if ((node.Completion == null) || ((node.Completion.Type & CompletionType.Bodies) == 0)) {
				return null;
			}
			if (flags == CompletionType.Parameter) {
				return DoGetColumnCompletions(node, name);
			}
			if (name == string.Empty) {
				return DoGetAdditionalCompletions(node, flags);
			}
			if ((name != string.Empty) && IsUserCompletion(node.Completion as CodeCompletion, name)) {
				return DoGetLocalCompletions(node, flags);
			}
			return null;
		}

		/// <summary>
		/// Set difference of two sorted lists: local items absent from connList. For example, local
		/// {a,b,d} and conn {b,c} give {a,d}. When the comparer says local is greater, i is
		/// decremented so the same local item is compared with the next conn item; once conn is
		/// exhausted every remaining local item is kept. An empty connList would index out of
		/// range.
		/// </summary>
		private ICodeCompletionCollection CreateAdditionalCollection(ICodeCompletionCollection localList, ICodeCompletionCollection connList) {
			(localList as DbListMemberCollection).Sort();
			(connList as DbListMemberCollection).Sort();
			DbListMemberCollection result = new DbListMemberCollection();
			IComparer comparer = result.Comparer;
			int j = 0;
			bool done = false;
			for (int i = 0; i < localList.Count; i++) {
				ICodeCompletion completion = localList[i];
				int r = done ? -1 : comparer.Compare(completion, connList[j]);
				if (r < 0) {
					result.Add(completion);
				}
				else {
					done = (++j) >= connList.Count;
					if (r > 0) {
						--i;
					}
				}
			}
			return result;
		}

		private ICodeCompletionCollection GetMethodMembers(CompletionProvider prov, string name) {
			ICodeCompletionCollection result = prov.GetParameterInfo(name);
			if (result != null) {
				return result;
			}
			CodeCompletion owner = prov.CurrentOwner as CodeCompletion;
			// An owner of type 0x8000 is an alias not yet resolved; it is resolved first, then the
			// parameter lookup is retried.
			if ((owner == null) || (owner.Type != CompletionType.Synonym)) {
				return null;
			}
			DoGetCodeCompletions(prov, owner.FullName, 0L, this.ConnectedProvider == null);
			this.num_undefinedResolves = 0;
			this.m_undefinedMembers = null;
			return prov.GetParameterInfo(name);
		}


		private ICodeCompletionCollection DoGetCodeCompletions(CompletionProvider prov, string name, long allowedTypes, bool localOnly) {
			ICodeCompletionCollection members = prov.GetCodeCompletions(name, allowedTypes);
			if (members != null) {
				return members;
			}
			CodeCompletion comp = prov.CurrentOwner as CodeCompletion;
			if (((comp != null) && (comp.Type == CompletionType.Synonym)) && (comp.RealCompletionName != null)) {
				// The lookup is recursive through aliases, and the counter caps it at 10
				// resolutions per request to stop cycles between aliases. Callers reset it.
				if (num_undefinedResolves++ < 10) {
					name = comp.RealCompletionName;
					if (prov.UndefinedNames != null) {
						// Unresolved trailing name parts are appended to the alias target and
						// passed on in the next lookup.
						name = (name + "." + string.Join(".", prov.UndefinedNames));
					}
					CodeCompletion lastOwner = null;
					if (m_undefinedMembers == null) {
						m_undefinedMembers = new Stack(10);
					}
					m_undefinedMembers.Push(comp);
					foreach (CompletionProvider prov2 in m_localProviders.Values) {
						if ((members = DoGetCodeCompletions(prov2, name, allowedTypes, localOnly)) != null) {
							// If the resolving provider's owner is itself still an alias, the
							// pushed owner is used instead.
							if ((prov2.CurrentOwner != null) && (prov2.CurrentOwner.Type != CompletionType.Synonym)) {
								lastOwner = prov2.CurrentOwner as CodeCompletion;
							}
							else {
								lastOwner = m_undefinedMembers.Pop() as CodeCompletion;
							}
							break;
						}
					}

					if ((members == null) && !localOnly) {
						members = ConnectedProvider.GetCodeCompletions(name, allowedTypes);
						IDbCompletionProvider brov = (ConnectedProvider as CompletionProviderReference).Reference;
						if (brov != null) {
							lastOwner = (brov as CompletionProvider).CurrentOwner as CodeCompletion;
						}
					}
					// The alias caches what it resolved to, so later lookups use the real object's
					// members directly.
					if (lastOwner != null) {
						comp.RealCompletion = lastOwner;
						comp.Members = lastOwner.Members;
					}
					return members;
				}
			}
			return null;
		}

		/// <summary>
		/// True when name refers to this completion: the object name must match ignoring case. A
		/// completion with no parent or "&lt;user&gt;" as parent accepts only an unqualified name;
		/// otherwise the schema may be omitted or must match.
		/// </summary>
		private bool IsUserCompletion(CodeCompletion completion, string name) {
			string databaseName = SqlSyntaxScheme.GetName(name);
			if (string.Compare(completion.Name, databaseName, true) != 0) {
				return false;
			}
			string ownerName = SqlSyntaxScheme.GetSchema(name);
			if (completion.Parent == null || completion.Parent == "<user>") {
				return ((ownerName == string.Empty));
			}
			return (ownerName == string.Empty || string.Compare(ownerName, completion.Parent, true) == 0);
		}

		private void Documents_DocumentSaved(object sender, DocumentSavedEventArgs args) {
			UpdateLocalProvider(args.OldMoniker, args.NewMoniker);
		}

		private void ActiveProviderDatabaseChanged(object sender, EventArgs e) {
			foreach (IDbCompletionProvider prov in m_localProviders.Values) {
				prov.CurrentDatabase = (m_codeCompletionProvider == null) ? null : m_codeCompletionProvider.CurrentDatabase;
			}
			OnRepositoryUpdated();
		}

		/// <summary>
		/// Write-only: sets the database override on the connection and on every local provider at
		/// once; null clears it.
		/// </summary>
		private string LocalDatabase {
			set {
				if (ConnectedProvider != null) {
					ConnectedProvider.LocalDatabase = value;
				}
				foreach (IDbCompletionProvider prov in m_localProviders.Values) {
					prov.LocalDatabase = value;
				}
			}
		}
	}
}
