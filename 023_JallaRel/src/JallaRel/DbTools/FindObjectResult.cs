/*
 * Holds one hit of an object search and acts on it: dropping it, locating it in the explorer tree,
 * or opening it for editing. Each action first re-resolves the object from the database through
 * GetDbObject, using the qualified name that FullName builds from the owner, the optional owning
 * object and the name. Edit follows the results window's search mode. Data hits open a data query
 * filtered by a WHERE clause built from all sibling hits on the same table. Source hits open the
 * object's text and select the match, and other hits open the object itself.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
  /// <summary>
  /// Single result of an object search.
  /// </summary>
  public class FindObjectResult : IFindObjectResult
  {
    /// <summary>
    /// Quotes the name as needed but treats it as one identifier, so dots inside it are not read as
    /// separators.
    /// </summary>
    private const ValidateOptions NameOptions = ValidateOptions.Quote | ValidateOptions.NoSplit;

    private IDataConnectionSupport connectionSupport;
    private string name;
    private string owner;
    private string ownerObject;
    private string objectType;
    /// <summary>
    /// For source hits Edit uses this as a one-based line (the editor row is location - 1); for
    /// data hits it is passed to data retrieval and navigation.
    /// </summary>
    private int location;
    private string matchData;
    private int imageIndex;
    /// <summary>
    /// SQL condition for this column in the data WHERE clause; when empty, the results window's
    /// converted data mask is used instead.
    /// </summary>
    private string sqlPattern;

    public FindObjectResult(IDataConnectionSupport connectionSupport, string owner, string ownerObject, string name,
                            string objectType, int location, string sqlPattern, string matchData)
    {
      this.connectionSupport = connectionSupport;
      this.owner = owner;
      this.ownerObject = ownerObject;
      this.name = name;
      this.objectType = objectType;
      this.location = location;
      this.sqlPattern = sqlPattern;
      this.matchData = matchData;
      // Requires the connection support to be a DataConnectionSupport; the icon is fixed at
      // construction.
      imageIndex = (connectionSupport as DataConnectionSupport).DbObjectNodeFactory.GetNodeImageIndex(objectType);
    }

    #region Properties
    public string Name
    {
      get { return name; }
    }

    public string Owner
    {
      get { return owner; }
    }

    public string OwnerObject
    {
      get { return ownerObject; }
    }

    public string ObjectType
    {
      get { return objectType; }
    }

    public int Location
    {
      get { return location; }
    }

    public string SqlPattern
    {
      get { return sqlPattern; }
      set { sqlPattern = value; }
    }

    public string MatchData
    {
      get { return matchData; }
    }

    public int ImageIndex
    {
      get { return imageIndex; }
    }

    /// <summary>
    /// Owner, then the owning object if set, then the name, each validated and joined by the
    /// converter; an empty validated owner leaves the name alone.
    /// </summary>
    private string FullName
    {
      get
      {
        SchemaObjectNameConverter converter =
          (SchemaObjectNameConverter)connectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
        string prefix = converter.Validate(owner);
        if (ownerObject != null && ownerObject != "")
          prefix = converter.Build(new string[] { prefix, converter.Validate(ownerObject) });

        if (prefix == string.Empty)
          return converter.Validate(name, NameOptions);

        return converter.Build(new string[] { prefix, converter.Validate(name, NameOptions) });
      }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Returns false both when the object can no longer be resolved and when the hierarchy refuses
    /// the delete.
    /// </summary>
    public bool Drop()
    {
      DbObject dbObject = GetDbObject();
      if (dbObject == null)
        return false;

      IHierarchy hierarchy = dbObject.ConnectionSupport.Hierarchy;
      return hierarchy.DeleteObject(dbObject);
    }

    public void Navigate()
    {
      DbObject dbObject = GetDbObject();
      if (dbObject == null)
      {
        ServiceManager.Messages.ShowWarning(null, string.Format(SR.FindObjectForm_CannotFindObject, FullName));
        return;
      }

      INode node = null;
      ServiceManager.Wait.Start();
      try
      {
        IHierarchy hierarchy = dbObject.ConnectionSupport.Hierarchy;
        // Expands the explorer tree down to the object's path. A null node means the tree could
        // not reach it, and it gets the same warning as a missing object.
        node = hierarchy.ExpandPath(dbObject.GetPath(), false, true);
        if (node != null)
        {
          node.ParentHierarchy.HierarchyWindow.SelectNode(node, true);
          ServiceManager.Explorer.Window.Activate();
        }
        else
          ServiceManager.Messages.ShowWarning(null, string.Format(SR.FindObjectForm_CannotFindObject, FullName));
      }
      finally
      {
        // The wait indicator stops even if expanding or selecting throws.
        ServiceManager.Wait.Stop();
      }
    }

    public void Edit()
    {
      IDbObject dbObject = GetDbObject();
      if (dbObject == null)
      {
        ServiceManager.Messages.ShowWarning(null, string.Format(ErrorsRes.ObjectNotExists, FullName));
        return;
      }

      IFindObjectResultsControl resultsControl =
        ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectResultsWindowId).HostedControl as IFindObjectResultsControl;

      // The search mode is compared with localized resource strings, so it must hold exactly those
      // values.
      if (resultsControl.SearchMode == SR.FindObjectForm_ObjectType_Data)
      {
        // Opens rows of the owning table filtered by one condition per matching column, then moves
        // the data view to this column at the stored location.
        ISqlDocument sqlDocument = DocumentUtils.RetrieveData(dbObject.OwnerObject, null,
          BuildWhereClause(resultsControl, owner, matchData), location, false);
        if (sqlDocument != null)
        {
          (((IDocument)sqlDocument).Views[ConfigRes.Data].Control as IDataView).NavigateTo(name, location);
          ((IDocument)sqlDocument).Window.ActiveView = ((IDocument)sqlDocument).Views[ConfigRes.Data];
        }
        return;
      }

      if (resultsControl.SearchMode == SR.FindObjectForm_ObjectType_Source)
      {
        // An object with no moniker cannot be opened as text, and the call ends without a message.
        string moniker = DocumentUtils.GenerateObjectMoniker(dbObject);
        if (moniker == string.Empty)
          return;

        IDocument document = ServiceManager.Documents.CreateDocument(moniker, dbObject.ConnectionSupport.Provider,
          ConfigRes.Text, false, null, null);
        if (document == null)
          return;

        // A document created without a window gets one here, because the view switch and
        // activation below go through document.Window.
        if (document.Window == null)
          ServiceManager.Windows.CreateDocumentWindow(document);

        IDocumentView textView = document.Views[ConfigRes.Text];
        if (textView == null)
          return;

        if (document.Window.ActiveView != textView)
          document.Window.ActiveView = textView;

        ((IWindow)document.Window).Activate();

        ITextEditor editor = (ITextEditor)textView.Control;
        IDbObjectFindProvider findProvider =
          (IDbObjectFindProvider)ServiceManager.Providers[connectionSupport.Provider].CreateObject("ObjectFindProvider");

        // Rebuilds the search regex from the results window's data mask with the provider's
        // current find options, which may differ from those used when the search ran.
        RegexOptions options = RegexOptions.None;
        if (!findProvider.FindOptions.MatchCase)
          options |= RegexOptions.IgnoreCase;

        bool useWildCards = findProvider.FindOptions.UseWildCards;
        Match match = Regex.Match(matchData,
          MiscUtils.GetRegexpPattern(resultsControl.DataMask, useWildCards, findProvider.FindOptions.MatchWholeWord, false),
          options);
        // The rectangle is column, row, width and height: match.Index is the column, location - 1
        // the zero-based row, and a height of zero keeps the selection on one line. With no match,
        // nothing is selected.
        if (match.Success)
          editor.Selection = new Rectangle(match.Index, location - 1, match.Length, 0);
      }
      else
      {
        // Members such as columns are opened through their owning object.
        if (dbObject.OwnerObject != null)
        {
          DocumentUtils.ShowDbObject(null, dbObject.OwnerObject);
          return;
        }
        DocumentUtils.ShowDbObject(null, dbObject);
      }
    }

    private DbObject GetDbObject()
    {
      DbObject dbObject;
      try
      {
        DataConnectionSupport dataConnectionSupport = connectionSupport as DataConnectionSupport;
        // Unique keys are resolved as type Index.
        string type = objectType == "UniqueKey" ? "Index" : objectType;
        // Any failure while resolving ends in null, which the callers treat as a missing object;
        // this includes a connection support that is not a DataConnectionSupport.
        dbObject = dataConnectionSupport.CreateObjectByType(FullName, false, true, new string[] { type }) as DbObject;
      }
      catch
      {
        dbObject = null;
      }
      return dbObject;
    }

    /// <summary>
    /// Collects one condition per distinct column among all results that share this hit's owner and
    /// owning object. The conditions are joined with OR after a leading newline and WHERE, so for
    /// columns A and B the shape is newline, WHERE condA, newline, OR condB. Returns an empty
    /// string when no result qualifies, so no bare WHERE is produced.
    /// </summary>
    private string BuildWhereClause(IFindObjectResultsControl resultsControl, string resultOwner, string data)
    {
      StringBuilder builder = new StringBuilder();
      builder.Append(Environment.NewLine);
      builder.Append("WHERE ");

      StringDictionary columns = null;
      SchemaObjectNameConverter converter =
        connectionSupport.Factory.CreateObject("SchemaObjectNameConverter") as SchemaObjectNameConverter;

      for (int i = 0; i < resultsControl.ResultCount; i++)
      {
        IFindObjectResult result = resultsControl[i];
        // The owner comes from the argument but the owning object from this instance, so only
        // columns of the same table are gathered.
        if (result == null || result.Owner != resultOwner || result.OwnerObject != ownerObject)
          continue;

        string columnName = result.Name;
        if (columns != null)
        {
          // StringDictionary keys are case-insensitive, so column names that differ only in case
          // count as one.
          if (columns[columnName] != null)
            continue;

          builder.Append(Environment.NewLine);
          builder.Append("OR ");
        }
        else
          columns = new StringDictionary();

        columns.Add(columnName, columnName);

        // The cast assumes every result in the window is a FindObjectResult.
        if (((FindObjectResult)result).SqlPattern == string.Empty)
          builder.Append(string.Format(resultsControl.DataMaskConverted, converter.Validate(columnName, NameOptions)));
        else
          builder.Append(((FindObjectResult)result).SqlPattern);
      }

      if (columns != null)
        return builder.ToString();

      return "";
    }
    #endregion
  }
}
