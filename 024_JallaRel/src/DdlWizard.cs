/*
 * Runs a wizard that generates DDL scripts for selected database objects and writes the script
 * into a SQL editor document. Initialize must be called first: it opens the connection, picks the
 * schema type and creates the DDL generator that Execute and Abort later use. Pages (object
 * selection, options, progress) are created lazily as the user moves forward, cached in _pages,
 * and addressed by _pageIndex, which GetNextPage and GetPrevPage move in step with the UI. Execute
 * groups the collected nodes by object type and owner, hands each group to the generator, and
 * appends the script to the active SQL document or a new one. Generator progress callbacks are
 * relayed to listeners through the Progress event.
 */
using System;
using System.Data;
using System.Collections;
using System.Drawing;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.Ddl;
using JallaRel.DbTools.DbObjects;

internal class DdlWizard : IWizard
{
    public event WizardProgressEventHandler Progress;

    public DdlWizard(string wizardName)
        : this(wizardName, false)
    {
    }

    /// <summary>
    /// Defaults to a resource string; nothing in this class reassigns it, so Name and the first
    /// part of Caption always show this value.
    /// </summary>
    private string _name = ResourceStrings2.zv();
    /// <summary>
    /// Pages in the order they were shown; GetNextPage appends new ones and GetPrevPage can insert
    /// the object page at the front.
    /// </summary>
    private ArrayList _pages = new ArrayList(3);
    /// <summary>
    /// Starts at -1 so the first GetNextPage call increments it to 0, which equals the empty list's
    /// count and triggers creation of the first page.
    /// </summary>
    private int _pageIndex = -1;
    /// <summary>
    /// Set by Abort and checked after GenerateDDL, so a cancelled run writes nothing to any
    /// document.
    /// </summary>
    private bool _cancel;
    protected bool Finished;

    private IDataConnectionSupport _connectionSupport;
    private bool _onHold;
    private bool _autoResetPageIndex;
    private SchemaType _schemaType = SchemaType.Owner;
    private ArrayList _nodeList = new ArrayList();
    private bool _uniqueNodeObject = true;

    private string _wizardName;
    private IOptionGroup _options;
    private IDdlBuilder _ddlGenerator;
    private bool _hideDdlOptions;

    public DdlWizard(string wizardName, bool hideDdlOptions)
    {
        _wizardName = wizardName;
        _hideDdlOptions = hideDdlOptions;
    }

    public void Dispose()
    {
        foreach (IWizardPage page in _pages)
            ((System.Windows.Forms.UserControl)page).Dispose();
        _pages.Clear();
    }

    public string Caption
    {
        get
        {
            // Reads the connection name through _connectionSupport, so this needs Initialize to
            // have run.
            return _name + " - [" + _connectionSupport.DataConnection.Name + "]";
        }
    }

    public bool IsTruncating()
    {
        return _autoResetPageIndex;
    }

    public void SetTruncating(bool value)
    {
        _autoResetPageIndex = value;
    }

    public IDataConnectionSupport GetConnectionSupport()
    {
        return _connectionSupport;
    }

    public void Initialize(IDataConnectionSupport value)
    {
        _connectionSupport = value;
        // A Server schema type is mapped to RegisteredDatabase; every other type is kept as
        // reported by the connection.
        _schemaType = _connectionSupport.SchemaType;
        if (_schemaType == SchemaType.Server)
            _schemaType = SchemaType.RegisteredDatabase;
        // The connection is opened before the generator is created and bound to it, and
        // ObjectProcessed is wired to WriteLog so generation progress reaches the Progress event.
        _connectionSupport.Open();

        _ddlGenerator = (IDdlBuilder)_connectionSupport.Factory.CreateObject("DdlGenerator");
        _ddlGenerator.ConnectionSupport = _connectionSupport;
        _ddlGenerator.AnalyseDependencies = true;
        _ddlGenerator.ObjectProcessed += new ObjectPositionHandler(WriteLog);
    }

    public string Name
    {
        get
        {
            return _name;
        }
    }

    public ArrayList GetNodes()
    {
        return _nodeList;
    }

    public bool IsOnHold()
    {
        return _onHold;
    }

    public void SetOnHold(bool value)
    {
        _onHold = value;
    }

    public bool IsFinished()
    {
        return Finished;
    }

    public void SetFinished(bool value)
    {
        Finished = value;
    }

    public SchemaType GetSchemaType()
    {
        return _schemaType;
    }

    public void SetSchemaType(SchemaType value)
    {
        _schemaType = value;
    }

    public string GetOptionGroupName()
    {
        return _wizardName;
    }

    public IOptionGroup GetOptions()
    {
        if (_options == null) {
            // Loaded once on first use from the option group named by _wizardName; a group set
            // through SetOptions is returned as is.
            _options = ServiceManager.Options.GetOptionGroup(GetOptionGroupName());
        }
        return _options;
    }

    public void SetOptions(IOptionGroup value)
    {
        _options = value;
    }

    public bool NeedShowWizard
    {
        get
        {
            // The wizard is shown unless exactly one DbObjectNode is selected; in that case the
            // global ShowDdlOptions setting decides.
            return !IsDdlForStoredProcedure || (bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "ShowDdlOptions");
        }
    }

    private bool IsDdlForStoredProcedure
    {
        get
        {
            return _nodeList.Count == 1 && _nodeList[0] is DbObjectNode;
        }
    }

    public void AddNode(INode node)
    {
        // Only the first non-null node is stored; later nodes still go through the schema-type
        // check below.
        if (node != null && _nodeList.Count == 0) {
            _nodeList.Add(node);
        }

        // An object whose owner differs from the connection's database switches the schema from
        // Owner to RegisteredDatabase, and it stays switched.
        if (_schemaType == SchemaType.Owner) {
            if (node is DbObjectNode) {
                IDbObject dbObject = (IDbObject)node.NodeObject;
                if (GetConnectionSupport().Database != dbObject.Owner) {
                    _schemaType = SchemaType.RegisteredDatabase;
                }
            }
        }
    }

    public IWizardPage GetNextPage(IWizardPage currentPage)
    {
        if (currentPage != null) {
            currentPage.SaveState(this);
            // OnValidating always returns true, so this early return is never taken.
            if (!OnValidating(currentPage))
                return null;
            RechangeCurrentPageIndex(currentPage);
        }

        IWizardPage nextPage = null;
        // Reaching the end of the cached list means a new page must be built; for example, the
        // first call passes null, _pageIndex goes from -1 to 0 and equals Count 0, so the first
        // page is created here.
        if (++_pageIndex == _pages.Count) {
            if (currentPage == null) {
                // A single DbObjectNode starts on the options page unless options are hidden;
                // anything else starts on object selection.
                if (IsDdlForStoredProcedure && !_hideDdlOptions)
                    nextPage = new DdlOptionsPage();
                else
                    nextPage = new DdlObjectPage();
            } else if (currentPage is DdlObjectPage) {
                if ((bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "ShowDdlOptions") && !_hideDdlOptions) {
                    nextPage = new DdlOptionsPage();
                } else
                    nextPage = new DdlProgressPage();
            } else if (currentPage is DdlOptionsPage) {
                nextPage = new DdlProgressPage();
            }

            if (nextPage != null)
                _pages.Add(nextPage);
            else
                _pageIndex--;
        } else if (_pageIndex < _pages.Count) {
            nextPage = (IWizardPage)_pages[_pageIndex];
        } else {
            throw new System.IndexOutOfRangeException();
        }

        if (nextPage != null)
            nextPage.LoadState(this);
        return nextPage;
    }

    public IWizardPage GetPrevPage(IWizardPage currentPage)
    {
        if (currentPage != null) {
            currentPage.SaveState(this);
            RechangeCurrentPageIndex(currentPage);
        }

        IWizardPage prevPage = null;
        // From index 0 there is no cached predecessor, so prevPage stays null; any index outside
        // the list other than 0 is treated as corrupt.
        if (_pageIndex > 0 && _pageIndex < _pages.Count)
            prevPage = (IWizardPage)(_pages[--_pageIndex]);
        else if (_pageIndex != 0)
            throw new System.IndexOutOfRangeException();

        // When the options page was shown first, going back builds the object page and inserts it
        // at index 0, so _pageIndex (still 0) now refers to it.
        if (prevPage == null && currentPage is DdlOptionsPage) {
            prevPage = new DdlObjectPage();
            _pages.Insert(_pageIndex, prevPage);
        }

        if (prevPage != null)
            prevPage.LoadState(this);
        return prevPage;
    }

    public UISequenceState GetUISequenceState(IWizardPage currentPage)
    {
        UISequenceStep step = UISequenceStep.Interior;
        string buttonText = ResourceStrings2.zu();
        if (currentPage is DdlObjectPage) {
            step = UISequenceStep.First;
            if (_uniqueNodeObject) {
                if (_nodeList.Count > 0 && _nodeList[0] is DbObjectNode
                    && !(currentPage is DdlObjectPage))
                    step |= UISequenceStep.Skip;
                _uniqueNodeObject = false;
            }

            // When options will not be shown, the object page is the last step before execution,
            // so the Next button gets the execute text.
            if (!(bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "ShowDdlOptions") || _hideDdlOptions) {
                step |= UISequenceStep.BeforeExecute;
                buttonText = ResourceStrings2.zr();
            }
        } else if (currentPage is DdlOptionsPage) {
            step = UISequenceStep.Interior | UISequenceStep.BeforeExecute;
            // A single node whose object type is "Database" makes the options page the first step;
            // an empty node list marks the page as needing input.
            if (_nodeList.Count == 1 && _nodeList[0] is DbObjectNode && ((DbObject)((INode)_nodeList[0]).NodeObject).ObjectType == "Database") {
                step |= UISequenceStep.First;
            } else if (_nodeList.Count == 0) {
                step |= UISequenceStep.RequiredInput;
            }
            buttonText = ResourceStrings2.zr();
        } else if (currentPage is DdlProgressPage) {
            step = UISequenceStep.Progress | UISequenceStep.CanAbort | UISequenceStep.Finish;
        }
        if (_onHold)
            step |= UISequenceStep.Hold;
        UISequenceState state;
        state.Step = step;
        state.NextButtonText = buttonText;
        return state;
    }

    public void Abort()
    {
        _cancel = true;
        _ddlGenerator.Abort();
    }

    public void Execute()
    {
        ServiceManager.Wait.Start();
        try {
            ArrayList objectList = new ArrayList();
            string objectType, owner;
            bool checkObjectType;

            // Each pass takes the type and owner of the first remaining node and moves every node
            // with the same pair into one group; for nodes [Table/A, View/A, Table/A] the first
            // pass sends both tables and the second sends the view, which empties _nodeList.
            while (_nodeList.Count > 0) {
                objectType = string.Empty;
                owner = string.Empty;
                checkObjectType = true;

                for (int i = 0; i < _nodeList.Count; i++) {
                    IDbObject dbObject = ((INode)_nodeList[i]).NodeObject as IDbObject;
                    if (dbObject is DbDependency)
                        dbObject = ((DbDependency)dbObject).DbObject;

                    if (checkObjectType) {
                        objectType = dbObject.ObjectType;
                        owner = dbObject.Owner;
                        checkObjectType = false;
                    }

                    if ((dbObject.ObjectType == objectType)
                        && (dbObject.Owner == owner)) {
                        objectList.Add(dbObject);
                        // The index is decremented after RemoveAt so the element that shifts into
                        // position i is not skipped.
                        _nodeList.RemoveAt(i--);
                    }
                }

                IDbObject[] sysObjects = new IDbObject[objectList.Count];
                objectList.CopyTo(sysObjects);
                _ddlGenerator.AddObjectInfo(owner, objectType, sysObjects);
                objectList.Clear();
            }

            // Schema type and options are assigned only after every group is added and right
            // before generation.
            _ddlGenerator.SchemaType = _schemaType;
            _ddlGenerator.Options = GetOptions();
            IDdlScript ddlText = _ddlGenerator.GenerateDDL();
            if (ddlText == null || _cancel)
                return;

            IDocument document = null;
            string text = ddlText.Script;

            if ((bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "AppendDdlToActiveDocument")) {
                document = ServiceManager.Documents.ActiveDocument as SqlDocument;
            }

            if (document != null) {
                document.Window.ActiveView = document.Views[ConfigRes.Text];

                // When the target editor already has text, a separator line holding "/" with blank
                // lines around it is prepended so the new script starts as a separate block.
                if (!((ITextEditor)document.Window.ActiveView.Control).IsEmpty && text.Length > 0)
                    text = Environment.NewLine + "/" + Environment.NewLine + Environment.NewLine + text;
            } else {
                document = this.CreateDocument();
            }

            this.WriteToDocument(document, text);
        } finally {
            // The wait indicator is stopped even when generation throws or the run returns early
            // after an abort.
            ServiceManager.Wait.Stop();
        }
    }

    public void LoadTemplate(string fileName)
    {
    }

    public void SaveTemplate(string fileName)
    {
    }

    private void RechangeCurrentPageIndex(IWizardPage currentPage)
    {
        // Truncation is a one-shot request: pages after the current one are dropped so forward
        // navigation rebuilds them, then the flag is cleared; if the page is not in the list,
        // IndexOf gives -1 and the whole list is removed.
        if (_autoResetPageIndex) {
            int newIndex = _pages.IndexOf(currentPage);
            _pages.RemoveRange(newIndex + 1, _pages.Count - newIndex - 1);
            _autoResetPageIndex = false;
        }
    }

    private bool OnValidating(IWizardPage currentPage)
    {
        return true;
    }

    private IDocument CreateDocument()
    {
        IDocument document = ServiceManager.Documents.CreateDocument(
            DocumentHelper.BuildDocumentName(string.Empty, ConfigRes.Text),
                ServiceManager.Providers[GetConnectionSupport().Provider].Guid, ConfigRes.Text, true, null, null);
        ServiceManager.Windows.CreateDocumentWindow(document);
        return document;
    }

    private void WriteToDocument(IDocument document, string text)
    {
        ITextEditor editor = document.Window.ActiveView.Control as ITextEditor;
        // The line count is read before appending so the caret can be put at the start of the
        // appended text rather than at the end.
        int lineCount = editor.GetProperty(TextEditorProperty.LineCount);
        editor.Append(text);
        // A one-line document is counted as 0, so the caret goes to column 0 of row 0 instead of
        // row 1.
        if (lineCount == 1)
            lineCount--;
        editor.CaretPosition = new System.Drawing.Point(0, lineCount);
        ((IWindow)document.Window).Activate();
        document.Modified = true;
    }

    private void WriteLog(string owner, string objectName, string entryName,
        string ddlText, int index, int count, int objectIndex)
    {
        if (Progress != null) {
            // The event gets "owner.objectName" when an owner is given and an empty name
            // otherwise; only index is passed on from the generator's counters.
            string objectNameForEvent = owner == string.Empty ? string.Empty : owner + "." + objectName;
            Progress(this, new WizardProgressEventArgs(index, objectNameForEvent));
        }
    }
}
