/*
 * Hosts a document's views in a DesignTabbedControl and ties that control to a Visual Studio
 * window frame. The constructor links the document back to this window and resolves the hierarchy
 * and item. Unless useFrame is set, it also asks IVsUIShell to build the frame at once; otherwise
 * the frame arrives later through SetWindowFrame, which fills the tabs via RefreshViews. Members
 * that talk to the frame mostly check it for null first. OnDocumentStateChanged keeps the running
 * document table, caption and dirty marker in step with the document.
 */
using System;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;

using Microsoft.VisualStudio;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

/// <summary>Document window implementation.</summary>
internal sealed class DocumentWindow : IDocumentWindow
{
  /// <summary>
  /// Hierarchy property ids read in InitializeHierarchy: the first on the root item, for the
  /// IHierarchy, and the second on the given item, for the INode.
  /// </summary>
  private const int HierarchyPropertyId = -4011;
  private const int ItemPropertyId = -4012;

  private DbToolsPackage m_package;
  private IVsWindowFrame m_frame;
  private object m_selectedObject;

  private IDocument m_document;
  private DesignTabbedControl m_tabCtrl;
  private IHierarchy m_hierarchy;
  private INode m_item;
  /// <summary>For designer temporary channging filename.</summary>
  public bool IsRenameSuppressed = false;

  public DocumentWindow(DbToolsPackage package,
      IDocument document,
      IVsUIHierarchy hier,
      uint itemid,
      bool useFrame)
  {
    m_package = package;
    m_document = document;
    document.Window = this;


    m_tabCtrl = new DesignTabbedControl(document);
    m_tabCtrl.Dock = System.Windows.Forms.DockStyle.Fill;

    this.InitializeHierarchy(hier, itemid);
    if (!useFrame)
    {
      // The tab control goes to the shell as both view and document data. The IUnknown reference
      // taken here is released right after the call, whether or not it succeeds.
      IntPtr unk = Marshal.GetIUnknownForObject(m_tabCtrl);
      Guid guid = typeof(TextEditorFactory).GUID;
      Guid guid1 = VSConstants.GUID_TextEditorFactory;
      int[] o = new int[1];
      o[0] = 1;
      // Every frame can be built from memory. A document without a file name is also kept out of
      // the recent-files list, given a case-sensitive moniker and marked not to be saved.
      uint createDocFlags = (uint)_VSRDTFLAGS.RDT_CanBuildFromMemory;
      if (!DocumentService.HasFileName(document))
        createDocFlags |= (uint)_VSRDTFLAGS.RDT_DontAddToMRU
            | (uint)_VSRDTFLAGS.RDT_CaseSensitive
            | (uint)_VSRDTFLAGS.RDT_DontSave;
      string documentFullPath = DocumentService.GetMoniker(document);
      IVsUIShell uiShell = (IVsUIShell)m_package.GetVsService(
          typeof(SVsUIShell), typeof(IVsUIShell));
      int retVal = uiShell.CreateDocumentWindow(
                createDocFlags,
                documentFullPath,
                hier,
                itemid,
                unk,
                unk,
                ref guid,
                null,
                ref guid1,
                m_package.VsServiceProvider,
                document.Name,
                null,
                o,
                out m_frame);

      Marshal.Release(unk);
      // On failure, the document's back link and the tab control are cleared before throwing, so
      // the document does not point at this window and ActiveView returns null.
      if (retVal != VSConstants.S_OK)
      {
        o = null;
        document.Window = null;
        m_tabCtrl = null;
        throw new InvalidOperationException(
            "Couldn't create window frame. The same document probably allready exists.");
      }
    }
  }

  /// <summary>
  /// Reads the hierarchy from the root item and the node from itemid; when only the node is found,
  /// its ParentHierarchy stands in for the hierarchy. Either field stays null when the property is
  /// missing or has another type.
  /// </summary>
  internal void InitializeHierarchy(IVsUIHierarchy hier, uint itemid)
  {
    object tmp;
    hier.GetProperty(
        (uint)VSConstants.VSITEMID.Root,
        HierarchyPropertyId,
        out tmp);

    m_hierarchy = tmp as IHierarchy;
    hier.GetProperty(
        itemid,
        ItemPropertyId,
        out tmp);
    m_item = tmp as INode;

    if (m_item != null && m_hierarchy == null)
    {
      m_hierarchy = m_item.ParentHierarchy;
    }
  }

  #region IDocumentWindow Members

  /// <summary>
  /// Runs only once a frame, tab control, document and views collection exist. Each visible view
  /// that has a control is added to the tabs, and the one named by InitialView becomes active. Then
  /// the tab layout is updated, the control repainted, and the selected object shown again for the
  /// current frame.
  /// </summary>
  public void RefreshViews()
  {
    if (m_frame != null && m_tabCtrl != null && m_document != null
        && m_document.Views != null)
    {
      int i;
      for (i = 0; i < m_document.Views.Count; i++)
      {
        IDocumentView view = m_document.Views[i];
        if (view.Visible && view.Control != null)
        {
          ((IDocumentViewContainer)m_tabCtrl).AddView(view);
          if (m_document.InitialView == view.Name)
          {
            ActiveView = view;
          }
        }
      }
      m_tabCtrl.UpdateTabLayout();
      m_tabCtrl.Invalidate(true);
      PropertyBrowserService.ShowInPropertyBrowser(
          m_frame,
          m_selectedObject);
    }
  }

  public IVsWindowFrame GetWindowFrame()
  {
    return m_frame;
  }

  /// <summary>
  /// Refreshes only when a different frame is set, so setting the same frame again causes no
  /// refresh.
  /// </summary>
  public void SetWindowFrame(IVsWindowFrame value)
  {
    if (m_frame != value)
    {
      m_frame = value;
      RefreshViews();
    }
  }

  public IDocument Document
  {
    get { return m_document; }
  }

  public IDocumentView ActiveView
  {
    get
    {
      if (m_tabCtrl == null)
      {
        return null;
      }

      return m_tabCtrl.ActiveView;
    }
    // A hidden view is opened through the document first, so it is part of the tab control before
    // being activated. A null value is passed straight through to the tab control.
    set
    {
      if (m_tabCtrl.ActiveView != value)
      {
        if (value != null)
        {
          if (!value.Visible)
          {
            m_document.OpenView(value); // adds to control
          }
        }
        m_tabCtrl.ActiveView = value;
      }
    }
  }

  public bool Visible
  {
    get
    {
      // True only when a frame exists and IsVisible returns S_OK.
      if (m_frame == null || m_frame.IsVisible() != VSConstants.S_OK)
      {
        return false;
      }
      return true;
    }
    set
    {
      if (value)
      {
        if (m_frame != null)
        {
          m_frame.ShowNoActivate();
        }
      }
      else
      {
        if (m_frame != null)
        {
          m_frame.Hide();
        }
      }
    }
  }

  public object SelectedObject
  {
    get { return m_selectedObject; }
    set
    {
      if (value != m_selectedObject)
      {
        m_selectedObject = value;
        PropertyBrowserService.ShowInPropertyBrowser(
            m_frame,
            m_selectedObject);
      }
    }
  }
  /// <summary>
  /// Reads the frame caption, falls back to the document name when there is no frame, and to an
  /// empty string when there is neither. The setter writes the owner caption and does nothing
  /// without a frame.
  /// </summary>
  public string Caption
  {
    get
    {
      object o = string.Empty;
      if (m_frame != null)
      {
        m_frame.GetProperty((int)__VSFPROPID.VSFPROPID_Caption, out o);
      }
      else if (m_document != null)
      {
        o = m_document.Name;
      }
      return (string)o;
    }
    set
    {
      if (m_frame != null)
      {
        m_frame.SetProperty((int)__VSFPROPID.VSFPROPID_OwnerCaption, value);
      }
    }
  }

  internal DesignTabbedControl GetViewHost()
  {
    return m_tabCtrl;
  }

  public void Activate()
  {
    if (m_frame != null)
    {
      m_frame.Show();
    }
  }

  public void ShowNoActivate()
  {
    if (m_frame != null)
    {
      m_frame.ShowNoActivate();
    }
  }

  /// <summary>
  /// Throws OperationAbortedException when the document service reports that the document was not
  /// closed.
  /// </summary>
  public void Close()
  {
    if (!ServiceManager.Documents.CloseDocument(m_document,
        m_document.Modified ? SaveChanges.Abort : SaveChanges.Save))
    {
      throw new OperationAbortedException();
    }
  }

  public IHierarchy Hierarchy
  {
    get { return m_hierarchy; }
  }
  public void SetHierarchy(IHierarchy hier)
  {
    m_hierarchy = hier;
  }

  public INode Item
  {
    get { return m_item; }
  }
  public void SetItem(INode node)
  {
    m_item = node;
  }
  #endregion

  #region IDocumentEventListener Members

  public void OnViewOpen(IDocumentView view)
  {
    if (m_tabCtrl != null)
    {
      ((IDocumentViewContainer)m_tabCtrl).AddView(view);
    }
  }

  public void CloseView(IDocumentView view)
  {
    if (m_tabCtrl != null)
    {
      m_tabCtrl.RemoveView(view);
    }
  }

  #endregion

  /// <summary>
  /// Renames the running-document entry when the frame's moniker differs from the document's
  /// current one, updates the caption, and reports dirty state through the tab control's doc
  /// cookie. It then asks the shell to refresh the command UI.
  /// </summary>
  public void OnDocumentStateChanged()
  {
    IVsUIShell uiShell = (IVsUIShell)m_package.GetVsService(
        typeof(SVsUIShell), typeof(IVsUIShell));

    IVsRunningDocumentTable rdt = (IVsRunningDocumentTable)
     m_package.GetVsService(
        typeof(SVsRunningDocumentTable),
        typeof(IVsRunningDocumentTable));
    string currentDocInRdt = string.Empty;
    string docActualPath = DocumentService.GetMoniker(m_document);

    object prop;
    if (m_frame != null)
    {
      m_frame.GetProperty((int)__VSFPROPID.VSFPROPID_pszMkDocument, out prop);
      currentDocInRdt = (string)prop;
    }

    // A rename is skipped when there is no frame, because the moniker then stays empty, and while
    // IsRenameSuppressed is set.
    if (currentDocInRdt != string.Empty && currentDocInRdt != docActualPath
        && !IsRenameSuppressed)
    {
      IntPtr docData = new IntPtr(-1);
      rdt.RenameDocument(currentDocInRdt, docActualPath, docData, 0xFFFFFFFF);

    }

    if (this.Caption != m_document.Name)
    {
      this.Caption = m_document.Name;
    }

    // NotifyDocChanged
    {
      // A modified document is flagged dirty and any other as not dirty, both in the running
      // document table and in the shell's dirty marker.
      uint flags = (uint)
        ((Document.Modified)
           ? __VSRDTATTRIB.RDTA_DocDataIsDirty
           : __VSRDTATTRIB.RDTA_DocDataIsNotDirty);
      rdt.NotifyDocumentChanged(m_tabCtrl.GetDocCookie(), flags);

      uiShell.UpdateDocDataIsDirtyFeedback(m_tabCtrl.GetDocCookie(), Document.Modified ? 1 : 0);

    }

    // Refreshing the command UI lets the query-status handlers pick up the new state.
    uiShell.UpdateCommandUI(0);
  }

  #region IDocumentEventListener Members

  public void OnDocumentClosed()
  {
  }

  #endregion

  #region IDisposable Members

  /// <summary>
  /// Closes the frame if there is one and drops the reference, so the frame-guarded members do
  /// nothing afterwards.
  /// </summary>
  public void Dispose()
  {
    if (m_frame != null)
    {
      m_frame.CloseFrame(0x10200u);
    }

    m_frame = null;
  }

  #endregion
}
