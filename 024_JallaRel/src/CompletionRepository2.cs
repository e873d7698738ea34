/*
 * Gathers SQL code completion, parameter hints and snippets for the editor from a built-in
 * provider, a table of named providers and the active connection's provider. The editor overrides
 * (GetMemberType, FillMembers, GetMethodType, FillMember) read context from CompletionContext and
 * the syntax node. They then go through CollectCompletions and the node-local helpers, which merge
 * lists from each source and drop duplicates. Before a lookup, SetLocalDatabase pushes a node's
 * database into every provider, and a finally block clears it afterwards. Package owners are
 * resolved by a bounded recursion that shares the paramId and ownerStack fields, which callers
 * reset after each pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VelneNo.Editor;
using VelneNo.Syntax;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell.Interop;
using System.Drawing;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.Utils;


/// <summary>
/// Completion repository that layers named providers, the built-in provider and the current
/// connection's provider over the base repository. It listens for document saves and database
/// changes so that provider keys and databases stay in step.
/// </summary>
internal class CompletionRepository2 : CodeCompletionRepository, IDbCompletionRepository, IDisposable
{
    public event RepositoryUpdatedHandler RepositoryUpdated;

    /// <summary>
    /// Runs once before the first instance is made and sets the shared completion delay to zero.
    /// </summary>
    static CompletionRepository2()
    {
        VelneNo.Syntax.SyntaxConsts.DefaultCompletionDelay = 0;
    }

    /// <summary>
    /// When isVisualStudio is false, ActiveProvider never falls back to the current connection's
    /// provider, so only an explicitly assigned CodeCompletionProvider is used. The template
    /// manager may come back null; snippet lookup in FillMembers then gets skipped.
    /// </summary>
    public CompletionRepository2(bool isVisualStudio) : base(false, null)
    {
        enable = isVisualStudio;
        templateManager = ServiceManager.GetService(typeof(ICodeTemplateManager)) as ICodeTemplateManager;

        onCurrentDatabaseChangedHandler = new EventHandler(OnCurrentDatabaseChangedHandler);
        onDocumentSavedHandler = new DocumentSavedEventHandler(OnDocumentSavedHandler);
	    ServiceManager.Documents.DocumentSaved += onDocumentSavedHandler;
    }

    /// <summary>
    /// Detaches the DocumentSaved handler that the constructor attached, so the documents service
    /// no longer holds a reference to this instance.
    /// </summary>
    public void Dispose()
    {
        ServiceManager.Documents.DocumentSaved -= onDocumentSavedHandler;
    }

    public SqlSyntaxParser GetEditor()
    {
        return editor;
    }

    public void SetEditor(SqlSyntaxParser editor)
    {
        this.editor = editor;
    }

    #region IDbCodeCompletionProvider Members

    /// <summary>
    /// Maps a name to its IDbCompletionProvider. OnDocumentSavedHandler rekeys entries by document
    /// moniker, so keys are expected to be monikers. Enumeration order is that of the Hashtable, so
    /// every loop below visits providers in no defined order.
    /// </summary>
    private Hashtable completionProviders = new Hashtable();

    /// <summary>
    /// Guid.Empty means no snippet provider, and FillMembers then does no snippet lookup at all.
    /// </summary>
    private Guid codeSnippetsProvider = Guid.Empty;

    /// <summary>
    /// A single comparer instance that CollectCompletions reconfigures with SetCompareOptions
    /// before each comparison.
    /// </summary>
    private CompletionItemComparer comparer = new CompletionItemComparer();

    public Hashtable GetProviders()
    {
        return completionProviders;
    }

    public Guid ProviderId { get { return this.codeSnippetsProvider; } }

    public void SetProviderId(Guid providerId)
    {
        this.codeSnippetsProvider = providerId;
    }

    /// <summary>
    /// The language argument is ignored; each call builds a new snippets provider for the stored
    /// provider id.
    /// </summary>
    public override ICodeSnippetsProvider GetCodeSnippets(string language)
    {
        return new CodeSnippetsProvider(null, this.codeSnippetsProvider);
    }

    /// <summary>
    /// A provider added under an existing name replaces the old one. The new provider is given the
    /// current database of the assigned provider, or null when there is none, and listeners are
    /// notified.
    /// </summary>
    public void AddProvider(string name, IDbCompletionProvider provider)
    {
        completionProviders[name] = provider;
        provider.CurrentDatabase = (codeCompletionProvider == null) ? null : codeCompletionProvider.CurrentDatabase;
        NotifyRepositoryUpdated();
    }

    /// <summary>
    /// Does nothing when the old name is absent. An entry already stored under newName is
    /// overwritten, and no RepositoryUpdated event is raised.
    /// </summary>
    public void RenameProvider(string name, string newName)
    {
        if (completionProviders[name] == null)
            return;
        object p = completionProviders[name];
        completionProviders.Remove(name);
        completionProviders[newName] = p;
    }

    /// <summary>
    /// Returns a merged list for the type bit mask. Schema items from every provider are gathered
    /// first, but only for an empty name. The built-in provider, the named providers and finally
    /// the active provider are then asked for the remaining bits.
    /// </summary>
    public ICodeCompletionCollection CollectCompletions(string name, long type, bool onlyCurrent)
    {
        CompletionList completions = new CompletionList();
        // Keeps the caller's original flag for GetSchemas, because onlyCurrent itself may be
        // forced to true just below.
        bool schemasOnlyCurrent = onlyCurrent;

        // With no active provider, forcing onlyCurrent to true skips both blocks that call
        // ActiveProvider.
        if (ActiveProvider == null)
            onlyCurrent = true;

	    if ((type & SchemaCompletion) == SchemaCompletion && name == string.Empty)
        {
            foreach (IDbCompletionProvider provider in completionProviders.Values)
            {
                ICodeCompletionCollection coll = provider.GetSchemas(schemasOnlyCurrent);

                if (coll != null)
                    completions.Add(coll as CompletionList, SchemaCompletion);
            }
            if (!onlyCurrent)
            {
                ICodeCompletionCollection coll = ActiveProvider.GetSchemas(schemasOnlyCurrent);

                if (coll != null)
                    completions.Add(coll as CompletionList, SchemaCompletion);
            }
		    // Clears the schema bit so that a request for schemas alone (type equal to 16384) ends
		    // here with type 0 and skips the rest.
		    type &= ~SchemaCompletion;
        }

	    if (type != 0)
	    {
		    // adds mutual completions
            ICodeCompletionCollection coll2 = CompletionProviderReference.BuiltInProvider.GetCodeCompletions(name, type);
		    // Built-in items are added before any provider list, so the Count check below is
		    // already nonzero when the built-in provider returned items.
		    if (coll2 != null)
                completions.AddRange(coll2);

		    // determine if any provider can handle completion request
		    foreach (CompletionProvider provider in completionProviders.Values)
		    {
                ICodeCompletionCollection coll = GetProviderCompletions(provider, name, type, onlyCurrent);

			    if (coll != null)
			    {
				    // The list takes the sort comparer of the first provider list that contributes
				    // while the result is still empty.
				    if (completions.Count == 0)
					    completions.SetComparer(((CompletionList) coll).GetComparer());
				    completions.AddRange((ICodeCompletionCollection)(coll as CompletionList));
			    }
		    }

            // Resets the shared recursion state that GetProviderCompletions may have built up for
            // package owners during the loop above.
            this.paramId = 0;
            this.ownerStack = null;

		    if (!onlyCurrent)
		    {
                ICodeCompletionCollection coll = ActiveProvider.GetCodeCompletions(name, type);

			    if (coll != null)
			    {
				    if (completions.Count == 0)
					    completions.SetComparer(((CompletionList) coll).GetComparer());

				    // When the document is an object rather than a plain file, its moniker yields
				    // a completion type and a one- or two-part name. The item that describes that
				    // object is filtered out of the active provider's results.
				    string moniker = ((SqlSyntaxTree)editor.SyntaxTree).DocumentMoniker;
				    if (!DocumentHelper.IsPlainMoniker(moniker))
				    {
					    string[] texts = DocumentHelper.SplitMoniker(moniker, editor.IdentifierQuote);
					    string[] nLevels = CompletionProvider.NameConverter.Split(texts[1], false);
					    long fType = CompletionType.Parse(texts[0]);
					    // For a two-part name the first part becomes the item's first constructor
					    // argument and the second part its name; for a one-part name the first
					    // argument is null.
					    CompletionItem req = nLevels.Length > 1
						    ? new CompletionItem(nLevels[0], nLevels[1], fType, null)
						    : new CompletionItem(null, nLevels[0], fType, null);
					    for (int i = 0; i < coll.Count; i++)
					    {
						    // Items for which the comparer reports a match with req are dropped,
						    // and every other item is copied.
						    comparer.SetCompareOptions(req);
						    if (comparer.Compare(req, coll[i]) != 0)
							    completions.Add(coll[i]);
					    }
				    }
				    else
					    completions.AddRange(coll);
			    }
		    }
	    }
	    return completions;
    }
    
    /// <summary>
    /// Returns the first non-null match. Named providers are tried first, in Hashtable order, and
    /// the active provider only when none of them matched.
    /// </summary>
    public ICodeCompletion FindCompletion(string name, long type)
    {
        ICodeCompletion comp = null;
        foreach (IDbCompletionProvider provider in completionProviders.Values)
        {
            comp = provider.SearchCompletion(name, type);
            if (comp != null)
                break;
        }

        if (comp == null && ActiveProvider != null)
            comp = ActiveProvider.SearchCompletion(name, type);
        return comp;
    }

    /// <summary>
    /// Only the named providers are searched, not the active one, and every result set is added
    /// under the schema completion tag.
    /// </summary>
    public CompletionList SearchCompletions(string name, long type, bool whole, bool onlyCurrent)
    {
        if (name == null)
            name = string.Empty;
        // A dotted name is split on the member access separator. Each part is turned into a search
        // pattern, with whole passed through for each part.
        string[] names = name.Split(SqlSyntaxScheme.Instance.MemberAccess);
        for (int i = 0; i < names.Length; i++)
		    names[i] = MiscUtils.MakePattern(names[i], whole);

        CompletionList completions = new CompletionList();
        foreach (CompletionProvider provider in completionProviders.Values)
        {
            ICodeCompletionCollection coll = provider.Search(names, type, onlyCurrent);
            if (coll != null)
                completions.Add(coll as CompletionList, SchemaCompletion);
        }
        return completions;
    }

    /// <summary>
    /// Raises the RepositoryUpdated event
    /// </summary>
    public void NotifyRepositoryUpdated()
    {
        // Handlers are invoked with no arguments, as the RepositoryUpdatedHandler delegate takes
        // none.
        if (null != this.RepositoryUpdated)
            RepositoryUpdated();
    }

    #endregion

    #region Properties

    /// <summary>
    /// gets or sets code completion provider for current connection
    /// </summary>
    public IDbCompletionProvider CodeCompletionProvider
    {
        get
        {
            return codeCompletionProvider;
        }
        set
        {
            // Moves the CurrentDatabaseChanged subscription from the old provider to the new one,
            // so that only one provider drives database updates.
            if (codeCompletionProvider != null)
                codeCompletionProvider.CurrentDatabaseChanged -= onCurrentDatabaseChangedHandler;

            codeCompletionProvider = value;

            if (codeCompletionProvider != null)
                codeCompletionProvider.CurrentDatabaseChanged += onCurrentDatabaseChangedHandler;

            // Named providers are synced with the new provider's database at once, unless the new
            // value is a provider reference whose connection is closed.
            CompletionProviderReference p = codeCompletionProvider as CompletionProviderReference;
            if (p == null || p.ConnectionSupport.IsOpen)
                OnCurrentDatabaseChangedHandler(null, null);
        }
    }

    /// <summary>
    /// gets the completion provider in use: the assigned one or, if none, the current connection's one
    /// </summary>
    private IDbCompletionProvider ActiveProvider
    {
        get
        {
            // The connection fallback applies only when the instance was built with enable set to
            // true and no provider is assigned; otherwise the assigned field is returned, even
            // when it is null.
            if (enable && codeCompletionProvider == null)
            {
                IDataConnection connection = ServiceManager.Connections.CurrentConnection;
                if (connection != null)
                    return connection.ConnectionSupport.CompletionProvider;
                return null;
            }
            return codeCompletionProvider;
        }
    }

    #endregion

    #region ISyntaxCodeCompletionProvider Members

    /// <summary>
    /// <see cref="ISyntaxCodeCompletionProvider.GetMemberType"/> method override
    /// </summary>
    public override object GetMemberType(string text, ISyntaxNode node, ref string name, ref Point position, ref Point endPos, out StaticScope scope)
    {
        name = string.Empty;
        scope = StaticScope.None;

        // At the top-level node the name is empty, the end equals the start and the scope is
        // NoAuto, so no automatic list is offered there.
        if (node.NodeType == TopLevelNodeType)
        {
            scope = StaticScope.NoAuto;
            endPos = position;
            return string.Empty;
        }

        // Every other node reads its text, span and member from the static
        // CompletionContext.CompletionInfo, and yields null when that has not been set.
        CompletionDetails cinfo = CompletionContext.CompletionInfo;
        if (cinfo == null)
            return null;

        name = cinfo.GetText();
	    position = cinfo.GetStartPosition();
	    endPos = cinfo.GetEndPosition();
	    return cinfo.GetMember();
    }

    /// <summary>
    /// <see cref="ISyntaxCodeCompletionProvider.GetSpecialMemberType"/> method override
    /// </summary>
    public override object GetSpecialMemberType(string text, ISyntaxNode node, ref string name, ref Point position, ref Point endPos, out StaticScope scope)
    {
        object result = this.GetMemberType(text, node, ref name, ref position, ref endPos,
            out scope);
        // Uses the same lookup as GetMemberType but always reports NoAuto scope, whatever the
        // lookup set.
        scope = StaticScope.NoAuto;
        return result;
    }

    /// <summary>
    /// <see cref="ISyntaxCodeCompletionProvider.GetMethodType"/> method override
    /// </summary>
    public override object GetMethodType(string text, ISyntaxNode node, ref string name, ref Point position, ref Point endPos,
        out int paramIndex, out int paramCount, out StaticScope scope)
    {
        paramIndex = 0;
        paramCount = 0;
        scope = StaticScope.None;

        if (node.NodeType == TopLevelNodeType)
            return null;

        // Parameter info needs a CompletionContext on the node that allows it, and a current
        // CompletionInfo that has parameter infos.
        CompletionContext context = ((SqlSyntaxNode)node).CurrentContext as CompletionContext;
        if (context == null || !context.EnableParameterInfo || CompletionContext.CompletionInfo == null || CompletionContext.CompletionInfo.GetParamInfos() == null)
            return null;

        // Returns the first candidate call that has any signatures. paramCount is left at zero and
        // only the index and span are filled.
        ParamInfo param = GetParamInfo(CompletionContext.CompletionInfo.GetParamInfos(), (SqlSyntaxNode)node);

        if (param == null)
            return null;

        position = param.Start;
        endPos = param.End;
        paramIndex = param.ParamIndex;
        return param;
    }

    /// <summary>
    /// <see cref="ISyntaxCodeCompletionProvider.FillMembers"/> method override
    /// </summary>
    public override void FillMembers(ISyntaxNode node, Point position, IListMembers members, object member,
        string name, StaticScope scope, ref int selIndex)
    {
        // The top-level node uses the root context; any other node uses its own, and a null
        // context ends the call.
        CompletionContext context = CompletionContext.Root;
        if (node.NodeType != TopLevelNodeType)
            context = ((SqlSyntaxNode)node).CurrentContext as CompletionContext;
        
        if (context == null ||
            context.ListMode == CompletionListMode.Disabled ||
            (scope == StaticScope.NoAuto && context.ListMode == CompletionListMode.NoAuto))
            return;
	
	    // A node that names its own database has that database pushed into all providers for this
	    // call, and the finally block below resets it to null.
	    bool changeDatabase = (node.NodeType != TopLevelNodeType && ((SqlSyntaxNode)node).CurrentDatabase != null);

	    if (changeDatabase)
	        SetLocalDatabase(((SqlSyntaxNode)node).CurrentDatabase);

        ServiceManager.Wait.Start();
        try
        {
            name = member.ToString();

            long type = context.GetCompletions(members, node as SqlSyntaxNode, this, ref name);
            // In NoAuto scope a list the context marks as incomplete is cleared instead of being
            // shown partly filled.
            if (scope == StaticScope.NoAuto && context.IncompleteList)
            {
                members.Clear();
                return;
            }

            #region Snippets support

            // Each snippet item is given the template found by its name as shortcut. The
            // one-element shortcut list is reused for every lookup.
            if (this.templateManager != null && this.codeSnippetsProvider != Guid.Empty)
            {
                int rowCount = 0;
                ArrayList shortcut = new ArrayList(1);
                shortcut.Add(string.Empty);
                for (int i = 0; i < members.Count; i++)
                {
                    CompletionItem item = members[i] as CompletionItem;

	                if (item != null && item.Type == SnippetCompletion)
	                {
		                shortcut[0] = item.Name;
		                object codeSnippets = this.templateManager.FindTemplateByShortcut(
			                this.codeSnippetsProvider, shortcut, out rowCount);

		                item.SetCodeSnippets(codeSnippets);
	                }
                }
            }

            #endregion

		    // Repository items for the name and type bits come from the context, and user objects
		    // from the enclosing statement are appended after them.
		    ICodeCompletionCollection coll = CollectCompletions(name, type, false);

		    if (coll != null && coll.Count > 0)
                foreach (ICodeCompletion completion in coll)
                    members.Add(completion);
				
		    coll = GetUserServerCompletions(node as SqlSyntaxNode, type, name);
		    if (coll != null && coll.Count > 0)
			    foreach (ICodeCompletion completion in coll)
				    members.Add(completion);
		
		    // An empty list is returned unsorted and without images.
		    if (members.Count == 0)
			    return;

		    members.Sort();
		    members.Images = CompletionHelper.ImageList;
        }
        finally
        {
            if (changeDatabase)
		        SetLocalDatabase(null);

            ServiceManager.Wait.Stop();
        }
    }

    /// <summary>
    /// <see cref="ISyntaxCodeCompletionProvider.FillMember"/> method override
    /// </summary>
    public override void FillMember(IListMembers members, object member,
        string name, int paramIndex, StaticScope scope)
    {
        // Fills the signature popup from a ParamInfo built by GetMethodType; any other member, or
        // one without methods, leaves the list untouched.
        ParamInfo param = member as ParamInfo;

        if (param == null || param.Methods == null)
            return;

	    // Each signature is marked with the current argument index, so the hint can highlight that
	    // argument.
	    foreach (IListMember completion in param.Methods)
	    {
		    completion.CurrentParamIndex = paramIndex;
		    members.Add(completion);
	    }

	    ((SqlParameterInfo) members).DisplayPosition = param.Display;
	    // The members cast above has to be a SqlParameterInfo, or the cast throws
	    // InvalidCastException.
	    members.ShowHints = false;
    }

    #endregion

    /// <summary>
    /// Merges repository items for the node's full name with the node's own local items. Local
    /// items missing from the repository list are appended, so the result is the repository list
    /// plus the new local entries.
    /// </summary>
    private ICodeCompletionCollection GetUserCompletions(SqlSyntaxNode node, long type)
    {
        // gets list from dataprovider completion repository if one exists
        CompletionList coll = CollectCompletions(node.Completion.FullName, type, false) as CompletionList;
        CompletionList completions = new CompletionList();

	    // retrieves local completions
	    node.GetCodeCompletions(completions, type);

        // With no local items the repository list is returned unchanged, which may be null.
        if (completions.Count == 0)
            return coll;

        ICodeCompletionCollection other;

        if (coll != null && coll.Count > 0)
	    {
		    // presorts collections
		    coll.Sort();
		    completions.Sort();
	    }
	    else
		    return completions;

	    // Example: for local [a, t] and repository [s, t], the merge yields [a], and the result
	    // becomes [s, t, a].
	    other = MergedCompletions(completions, coll);

	    if (other != null)
		    coll.AddRange(other);

	    return coll;
    }

    /// <summary>
    /// Gives the column members of local containers whose name equals idName, ignoring case; a
    /// dotted multi-part idName yields null.
    /// </summary>
    ICodeCompletionCollection GetUserTableCompletions(SqlSyntaxNode node, string idName)
    {
        // used to parse identifier split dots
	    if (CompletionProvider.NameConverter != null && 
            CompletionProvider.NameConverter.Split(idName, false).Length > 1)
		    return null;
	
	    // Asks only for container bits (3072 is 1024 plus 2048), and any empty result becomes
	    // null.
	    ICodeCompletionCollection completions = GetUserCompletions(node, ContainerCompletions);
	
	    if (completions == null || completions.Count == 0)
		    return null;

	    CompletionList cols = new CompletionList();
        foreach (CompletionItem completion in completions)
        {
            if (string.Compare(completion.Name , idName, true) == 0)
            {
                // refer the member of container completion
                ICodeCompletionCollection mems = completion.GetMembers(ColumnCompletion);
                if (mems != null)
                    cols.AddRange(mems);
            }
        }
        return cols;
    }

    /// <summary>
    /// Works like GetUserCompletions but returns only the local items absent from the repository.
    /// It gives null when either side is empty.
    /// </summary>
    ICodeCompletionCollection GetLocalOnlyCompletions(SqlSyntaxNode node, long type)
    {
        CompletionList ns = new CompletionList();
	    node.GetCodeCompletions(ns, type);

        if (ns.Count == 0)
		    return null;

	    CompletionList coll = CollectCompletions(node.Completion.FullName, type, false) as CompletionList;

        if (coll != null && coll.Count > 0)
	    {
		    coll.Sort();
		    ns.Sort();
	    }
	    else
            return null;

        return MergedCompletions(ns, coll);
    }

    /// <summary>
    /// Tries each candidate call in order and gathers signatures from preloaded local containers,
    /// the enclosing statement, the built-in provider, the named providers and the active provider.
    /// </summary>
    ParamInfo GetParamInfo(ParamInfo[] param, SqlSyntaxNode node)
    {
        CompletionList methods = new CompletionList(false, false);
	    bool changeDatabase = (node.CurrentDatabase != null);

	    if (changeDatabase) 
		    SetLocalDatabase(node.CurrentDatabase);

	    // retrieves user completions for current context
        CompletionList context = new CompletionList(false, false);
	    // Preloaded containers from the node are matched by method name, ignoring case, and their
	    // members count as signatures.
	    node.GetCodeCompletions(context, ContainerCompletions);

	    if (context.Count == 0)
		    context = null;

        ServiceManager.Wait.Start();
        try
        {
            for (int i = 0; i < param.Length; i++)
            {
                ParamInfo item = param[i];
                if (context != null)
                {
                    foreach (CompletionItem preloaded in context)
                    {
                        // adds preloaded signatures
                        if (string.Compare(preloaded.Name, item.Method, true) == 0)
                            methods.AddRange(preloaded.Members);
                    }
                }

                // adds user defined signatures
                ICodeCompletionCollection coll = GetUserServerCompletions(node, ColumnCompletion, item.Method);
                if (coll != null)
                    methods.AddRange(coll);

                // adds built-in signatures
                coll = CompletionProviderReference.BuiltInProvider.GetParameterInfo(item.Method);
                if (coll != null)
                    methods.AddRange(coll);

                // adds custom signatures
                foreach (CompletionProvider provider in completionProviders.Values)
                {
                    coll = GetMethodInfo(provider, item.Method);
                    if (coll != null)
                        methods.AddRange(coll);
                }

                // adds current connection signatures
                if (ActiveProvider != null)
                {
                    coll = ActiveProvider.GetParameterInfo(item.Method);
                    if (coll != null)
                        methods.AddRange(coll);
                }

                // The first candidate with at least one signature is returned, its Methods set to
                // the collected list; if none has any, null follows the finally block.
                if (methods.Count > 0)
                {
                    item.Methods = methods;
                    return item;
                }
            }
        }
        finally
        {
            if (changeDatabase)
                SetLocalDatabase(null);

            ServiceManager.Wait.Stop();
        }
	    return null;
    }

    /// <summary>
    /// Climbs to the node just below the top level and works only when that node's completion
    /// carries a table or view bit (12582912 is 4194304 plus 8388608).
    /// </summary>
    ICodeCompletionCollection GetUserServerCompletions(SqlSyntaxNode node, long type, string name)
    {
        while (node.Parent != null && !SqlNodeType.Equals(node.Parent.NodeType, new int[] { TopLevelNodeType }))
            node = node.Parent as SqlSyntaxNode;

        // check for simple identifier type
        if (node.Completion == null || (node.Completion.Type & TableOrViewCompletions) == 0)
		    return null;

        // A column request returns the columns of local containers named by name.
        if (type == ColumnCompletion)
            return GetUserTableCompletions(node, name);

	    // An empty name merges local items into the repository list. Otherwise local-only items
	    // are returned when the name matches the statement's own object, and null when it does
	    // not.
	    return name == string.Empty 
            ? GetUserCompletions(node, type) 
            : (name == string.Empty || IsIdMatchCompletion(node.Completion as CompletionItem, name) 
                ? GetLocalOnlyCompletions(node, type) 
                : null);
    }

    /// <summary>
    /// Returns the items of completions that have no equal in others, comparing with the list's
    /// item comparer. Both lists are sorted first, and others must not be empty.
    /// </summary>
    ICodeCompletionCollection MergedCompletions(ICodeCompletionCollection completions, ICodeCompletionCollection others)
    {
        // dispatches collections
        (completions as CompletionList).Sort();
	    (others as CompletionList).Sort();

	    CompletionList local = new CompletionList();

        IComparer cmp = local.GetItemComparer();
        int j = 0;
        bool dispFlag = false;
	    for (int i = 0; i < completions.Count; i++)
	    {
		    ICodeCompletion completion = completions[i];
            // Once every item of others has been passed, dispFlag forces a negative result, so
            // each remaining item is kept.
            int comparison = dispFlag ? -1 : cmp.Compare(completion, others[j]);
		    if (comparison < 0)
			    local.Add(completion);
		    else
		    {
			    // Equal or greater steps j forward. Greater also retries the same item against the
			    // next one in others. Example: [a, b, d] against [b, c] keeps a, skips b, then
			    // moves past c and keeps d, giving [a, d].
			    dispFlag = ++j >= others.Count;
                if (comparison > 0)
				    i--;
            }
	    }
	    return local;
    }

    /// <summary>
    /// When the provider has no signatures for the method and its current owner is a package, the
    /// owner's completions are resolved first. The lookup is then retried once.
    /// </summary>
    ICodeCompletionCollection GetMethodInfo(CompletionProvider m_Provider, string method)
    {
        ICodeCompletionCollection ret = m_Provider.GetParameterInfo(method);
        if (ret != null)
            return ret;
        CompletionItem owner = m_Provider.CurrentOwner as CompletionItem;

        if (owner == null || owner.Type != PackageCompletion)
            return null;

        // Passes type 0 only to populate the owner, and the recursion counters are reset right
        // after.
        GetProviderCompletions(m_Provider, owner.FullName, 0, ActiveProvider == null);

        this.paramId = 0;
        this.ownerStack = null;
        return m_Provider.GetParameterInfo(method);
    }

    /// <summary>
    /// helper method.
    /// Performs completions for packages and another owners.
    /// </summary>
    private ICodeCompletionCollection GetProviderCompletions(CompletionProvider provider, string text, long type, bool onlyCurrent)
    {
        // Asks the provider directly. If that fails and its current owner is a package with a
        // reference name, the request is retried on that reference name across all named
        // providers.
        ICodeCompletionCollection completions = provider.GetCodeCompletions(text, type);

	    if (completions != null)
		    return completions;

	    CompletionItem owner = provider.CurrentOwner as CompletionItem;

	    if (owner == null || owner.Type != PackageCompletion || owner.GetReferenceName() == null)
            return null;

        // Counts nesting depth across recursive calls, and past ten levels the search stops with
        // null. Callers reset the counter to zero.
        paramId++;

        if (paramId > 10)
            return null;

        // text's missed, jst set it
        text = owner.GetReferenceName();

        // if we have undefined names, add them
        if (provider.UndefinedNames != null)
            text += "." + string.Join(".", provider.UndefinedNames);

        // Holds the owner that was resolved, which is copied into the package owner at the end.
        CompletionItem tmp = null;

        if (ownerStack == null)
		    ownerStack = new Stack(10);

        ownerStack.Push(owner);

        foreach (CompletionProvider it_provider in completionProviders.Values)
        {
            completions = GetProviderCompletions(it_provider, text, type, onlyCurrent);
            if (completions != null)
            {
                // A resolving provider whose own owner is not a package supplies it directly;
                // otherwise the most recently pushed owner is taken from the stack.
                if (it_provider.CurrentOwner != null && it_provider.CurrentOwner.Type != PackageCompletion)
                    tmp = it_provider.CurrentOwner as CompletionItem;
                else
                    tmp = ownerStack.Pop() as CompletionItem;

                break;
            }
        }

        // When no named provider resolved the name, the active provider is asked next, and the
        // owner is read from the provider that a reference wraps.
        if (completions == null && !onlyCurrent)
        {
           completions = ActiveProvider.GetCodeCompletions(text, type);
           IDbCompletionProvider tmpProvider = ActiveProvider is CompletionProviderReference ? ((CompletionProviderReference)ActiveProvider).Reference : null;
            if (tmpProvider != null)
                tmp = (tmpProvider as CompletionProvider).CurrentOwner as CompletionItem;
        }

	    // The package owner takes the resolved owner's parent link and members, so later lookups
	    // see the package contents.
	    if (tmp != null)
	    {
		    owner.SetOwner(tmp);
		    owner.Members = tmp.Members;
	    }

	    return completions;
    }

    /// <summary>
    /// Matches when the object part of name equals the item's name, ignoring case. An item with no
    /// parent, or the parent &lt;user&gt;, matches only an unqualified name; any other parent also
    /// accepts its own schema.
    /// </summary>
    bool IsIdMatchCompletion(CompletionItem comp, string name)
    {
        string objName = SqlSyntaxScheme.GetName(name);

        if (string.Compare(comp.Name, objName, true) != 0)
            return false;

        string schName = SqlSyntaxScheme.GetSchema(name);
        if (comp.Parent == null || comp.Parent == "<user>")
            return (schName == string.Empty);

        return (schName == string.Empty || string.Compare(schName, comp.Parent, true) == 0);
    }

    /// <summary>
    /// Passing null clears a per-node database; the active provider and every named provider get
    /// the same value.
    /// </summary>
    void SetLocalDatabase(string database)
    {
	    if (ActiveProvider != null)
		    ActiveProvider.LocalDatabase = database;

	    foreach(IDbCompletionProvider provider in completionProviders.Values)
            provider.LocalDatabase = database;
    }

    #region Event Handlers

    void OnDocumentSavedHandler(object sender, DocumentSavedEventArgs e)
    {
        RenameProvider(e.OldMoniker, e.NewMoniker);
    }

    /// <summary>
    /// Copies the assigned provider's current database, or null, into every named provider, then
    /// notifies listeners.
    /// </summary>
    void OnCurrentDatabaseChangedHandler(object sender, EventArgs e)
    {
	    foreach (IDbCompletionProvider provider in completionProviders.Values)
		    provider.CurrentDatabase = (codeCompletionProvider == null) ? null : codeCompletionProvider.CurrentDatabase;
        NotifyRepositoryUpdated();
    }

    #endregion

    #region Fields

    /// <summary>
    /// Node type of the top-level node, which marks the start of a statement in the checks above.
    /// </summary>
    private const int TopLevelNodeType = 1;

    private const long ColumnCompletion = 8L;
    private const long SnippetCompletion = 64L;
    /// <summary>
    /// Type bit masks; each constant used as a mask is tested with bitwise AND against the
    /// requested type.
    /// </summary>
    private const long ContainerCompletions = 3072L;
    private const long SchemaCompletion = 16384L;
    private const long PackageCompletion = 32768L;
    private const long TableOrViewCompletions = 12582912L;

    private IDbCompletionProvider codeCompletionProvider;

    private ICodeTemplateManager templateManager;

    SqlSyntaxParser editor;

    EventHandler onCurrentDatabaseChangedHandler;
    DocumentSavedEventHandler onDocumentSavedHandler;
    bool enable;
    /// <summary>
    /// Depth counter for the package owner recursion in GetProviderCompletions.
    /// </summary>
    int paramId;
    /// <summary>
    /// Created on demand with capacity ten; CollectCompletions and GetMethodInfo reset it to null.
    /// </summary>
    Stack ownerStack;
    #endregion
}
