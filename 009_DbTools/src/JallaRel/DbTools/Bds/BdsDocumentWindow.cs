/*
 * Hosts a tool document inside the IDE's code-editor area. The constructor fills a
 * DocumentHostControl with the document's visible views and creates an IDE text module for the
 * document. It then opens a native document window in the current docking frame, puts the host
 * control in it, and registers this object for window events and as module and editor notifier.
 * After that, IDE callbacks drive the document: AfterSave leads to OnSave, which saves through
 * DocumentService, and SetSaveFileName queues a save-as name. Teardown can start from either side:
 * OnDocumentClosed closes the IDE module, and Destroyed unregisters the notifiers and closes the
 * document unless inCloseDocument shows the close began on the document side.
 */
using System;
using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.Common;
using Borland.Studio.ToolsAPI;
using Borland.Studio.ToolsAPI.Design;
using System.Runtime.InteropServices;

namespace JallaRel.DbTools.Bds
{
	internal class BdsDocumentWindow : IDocumentWindow, IBdsWindowEvents,
    IOTANotifier, IOTAModuleNotifier, IOTANotifier120, IOTAModuleNotifier110, IOTAModuleNotifier90
	{
    private DocumentHostControl documentHostControl;
    private IDocument document;
    /// <summary>
    /// Native editor window holding documentHostControl. It is null after ReleaseNativeWindow, and
    /// Visible and ModuleRenamed dereference it without a check.
    /// </summary>
    protected IBdsDocumentWindow nativeWindow;
    protected object propertyObject;
    /// <summary>
    /// IDE module created for the document. Destroyed sets it to null, and Activate and
    /// RemoveModified need it non-null.
    /// </summary>
    private IOTAModule module;
		/// <summary>
		/// Save-as target set by SetSaveFileName. The next OnSave uses it once and resets it to
		/// empty, even when that save throws.
		/// </summary>
		private string newFileName = string.Empty;
    /// <summary>
    /// True only while OnDocumentClosed runs, so a Destroyed call made during CloseModule does not
    /// close the document a second time.
    /// </summary>
    private bool inCloseDocument;
    /// <summary>
    /// Set by Destroyed and exposed as IsClosed; the window service ignores focus inside a closed
    /// window.
    /// </summary>
    private bool destroyed;
    /// <summary>
    /// Flipped by every AfterSave call, so only every other call reaches OnSave.
    /// </summary>
    private bool reentrant;
    /// <summary>
    /// Set once ViewNotification reports operation 1. From then on, ViewActivated no longer
    /// activates the native window.
    /// </summary>
    private bool reentrant2;
    /// <summary>
    /// Notifier registration indices. -1 means not registered, and Destroyed resets each to -1
    /// after removing it.
    /// </summary>
    int editorNotifierIndex = -1;
    int notifierIndex = -1;

    public BdsDocumentWindow(IBdsWindowsService bdsWindowsService, IDocument document)
    {
      this.document = document;
      // The document points back to this window before any view is opened, so the window service's
      // focus walk, which reads Document.Window, can find it.
      document.Window = this;

      documentHostControl = new DocumentHostControl(document);

      // populate the host control with already open views from collection
      for (int i = 0; i < document.Views.Count; i++)
      {
        IDocumentView view = document.Views[i];

        if (view.Visible && view.Control != null)
        {
          documentHostControl.OpenView(view);

          // View 0 is never made active here. The first visible view at index 1 or later becomes
          // active if the host control still reports no active view.
          if (i > 0 && documentHostControl.ActiveView == null) // activate second view from collection
            documentHostControl.ActiveView = view;
        }
      }

      // The module is named with the validated form of the file path or document name from
      // GetName(true).
      TextModuleCreator creator = new TextModuleCreator(document, GetName(true));
      int frame;

      // The docking frame is read before the module is created and read again below if it was
      // negative. DocumentFrameNormal undoes it on both success and failure.
      frame = bdsWindowsService.DocumentFrameOnTop();

      try
      {
        module = BorlandIDE.ModuleServices.CreateModule(creator);

        //
        // ensure we frame the editor window
        //
        if (frame < 0)
        {
          // we may not have the right docking stack yet
          frame = bdsWindowsService.DocumentFrameOnTop();
        }

        // create editor window
        nativeWindow = bdsWindowsService.CreateDocumentWindow(module.FileName,
        IOTANativeWindowConstants.wfDisableHorzPageScroll |
        IOTANativeWindowConstants.wfDisableVertPageScroll,
        frame);

        // After this call, the native window delivers IBdsWindowEvents calls such as OnClose and
        // OnActivate to this object.
        nativeWindow.RegisterEvents(this);
        bdsWindowsService.DocumentFrameNormal(frame);
        nativeWindow.HostControl(documentHostControl);
        // code editor object
        IOTAEditor editor = null;
        module.GetCurrentEditor(out editor);
        // register notifiers
        editorNotifierIndex = editor.AddNotifier(this);
        // Only the notifier index is kept. Destroyed asks the module for the editor again to
        // remove it.
        UnsafeNativeMethods.ReleaseComObject(editor);
        notifierIndex = module.AddNotifier(this);

        // ensure all is painted correctly
        UnsafeNativeMethods.SendMessage(documentHostControl.Handle, UnsafeNativeMethods.WM_SIZE, 0, 0);
        UnsafeNativeMethods.SendMessage(documentHostControl.Handle, UnsafeNativeMethods.WM_NCPAINT, 0, 0);
        UnsafeNativeMethods.SendMessage(documentHostControl.Handle, UnsafeNativeMethods.WM_SIZE, 0, 0);
      }
      catch
      {
        // Puts the docking frame back before the exception leaves the constructor, so a failed
        // creation does not stay in the DocumentFrameOnTop state.
        bdsWindowsService.DocumentFrameNormal(frame);
        throw;
      }

      // Pushes the name and modified flag to the IDE; a modified document also marks the module
      // modified.
      OnDocumentStateChanged();

      // For an unmodified document, RemoveModified runs module.Save(false, true) right after
      // creation, and its result is ignored here.
      if (!document.Modified)
        RemoveModified();
    }

    /// <summary>
    /// Releases the native window first, then unlinks from the document so Document.Window no
    /// longer points here. The module reference is left as it is.
    /// </summary>
    public void Dispose()
    {
      ReleaseNativeWindow();

      if (document != null)
      {
        document.Window = null;
        document = null;
      }

      documentHostControl = null;
      GC.SuppressFinalize(this);
    }

    private void ReleaseNativeWindow()
    {
      if (nativeWindow != null)
      {
        // Events are unregistered before Close, and the field is nulled last, so a second call
        // does nothing.
        nativeWindow.RegisterEvents(null);
        nativeWindow.Close();
        UnsafeNativeMethods.ReleaseComObject(nativeWindow);
        nativeWindow = null;
      }
    }

    internal bool IsClosed
    {
      get { return destroyed; }
    }

    /// <summary>
    /// Returns what module.Save(false, true) returns. An SEHException with error code 0x80004005
    /// becomes false; any other SEHException is rethrown.
    /// </summary>
    internal bool RemoveModified()
    {
			try
			{
				return module.Save(false, true);
			}
			catch(System.Runtime.InteropServices.SEHException e)
			{
					if (e.ErrorCode == unchecked((int)0x80004005))
						return false;

					throw;
			}
    }

    /// <summary>
    /// A non-virtual, file-based document gives its FileName, and any other document gives its
    /// Name. With validate set, the result passes through FileUtils.ValidateDocumentName. Returns
    /// null when no document is attached.
    /// </summary>
    private string GetName(bool validate)
    {
      string result = null;

      if (document != null)
      {
        if (!document.Virtual &&
            DocumentUtils.IsDocumentFileBased(document.Moniker))
            result = document.FileName;
        else
          result = document.Name;

        if (validate)
          result = FileUtils.ValidateDocumentName(result);
      }

      return result;
    }

		public IDocument Document
    {
      get { return document; }
    }

    public IDocumentView ActiveView
    {
      get
      {
        // The host control is read only while a document is attached.
        if (document != null)
          return documentHostControl.ActiveView;
      
        return null;
      }
      set
      {
        // No-op when no document is attached or the view is already active. Otherwise value must
        // be non-null, since its Visible is read, and a hidden view is first opened through the
        // document.
        if (document != null && documentHostControl.ActiveView != value)
        {
          if (!value.Visible)
            document.OpenView(value);

          documentHostControl.ActiveView = value;
        }
      }
    }

    /// <summary>
    /// The getter always returns null. The setter ignores the assigned value and copies
    /// GetName(false) into module.FileName only when they differ, so OnDocumentStateChanged passing
    /// document.Name still leaves a file-based document's module named by its FileName.
    /// </summary>
    public string Caption
    {
      get
      {
        return null;
      }
      set
      {
        string name = GetName(false);

        if (module != null && module.FileName != name)
        {
          module.FileName = name;
        }
      }
    }

    public IHierarchy Hierarchy
    {
      get 
      { 
        if (document == null)
          return null;

        return document.Hierarchy;
      }
    }

    public INode Item
    {
      get 
      {
        if (document == null)
          return null;

        return document.Item; 
      }
    }

    public string HelpContext { get; set; }

    /// <summary>The control of the document's views, placed in the editor frame.</summary>
    public Control HostedControl
    {
      get { return documentHostControl; }
    }

    public object SelectedObject
    {
      get
      {
        return propertyObject;
      }
      set
      {
        // The property browser is told to refresh after each assignment, even when the value is
        // unchanged.
        propertyObject = value;
        ServiceManager.PropertyBrowser.UpdateSelectedObject();
      }
    }

    public bool Visible
    {
      get
      {
        return nativeWindow.Visible;
      }
      set
      { 
        nativeWindow.Visible = value;
      }
    }

    /// <summary>
    /// Shows the module and moves keyboard focus into the active view's control when there is one,
    /// then calls the empty OnActivate hook.
    /// </summary>
    public void Activate()
    {
      Tracer.WriteLine("DocumentWindow.Activate");
      module.Show();

      if (ActiveView != null && ActiveView.Control != null)
        ActiveView.Control.Focus();

      OnActivate();
    }

    public void ShowNoActivate()
    {	
      // The focused handle is saved and restored around Activate, so the window is shown while
      // keyboard focus returns to the previously focused control.
      IntPtr oldFocus = UnsafeNativeMethods.GetFocus();
      Activate();
		
      UnsafeNativeMethods.SetFocus(oldFocus);
    }

    public void Close()
    {
      // Closes through the document service without saving, not through the native window.
      ServiceManager.Documents.CloseDocuments(new IDocument[] { document },
        SaveChanges.No);
    }

    public void CloseView(IDocumentView view)
    {
      documentHostControl.CloseView(view);
    }

    #region IWindowEvents

    /// <summary>
    /// Called when the document side closes. Unless the IDE has already destroyed the module, the
    /// module is shown and closed. This window then leaves the window service, and it is cleared
    /// from the active and active-document slots it held. The flag spans the whole method, so
    /// Destroyed calls made meanwhile skip closing the document.
    /// </summary>
    public void OnDocumentClosed()
    {
      inCloseDocument = true;

      if (!destroyed && module != null)
      {
        module.Show();
        module.CloseModule(true);
      }

      // Assumes ServiceManager.Windows is a BdsWindowService; another implementation throws
      // InvalidCastException here.
      BdsWindowService bdsWindowService = (BdsWindowService)ServiceManager.Windows;
      bdsWindowService.Remove(this);

      if (bdsWindowService.ActiveWindow == this)
        bdsWindowService.ActiveWindow = null;
      
      // Clearing through SetActiveWindow(null) also clears the active document and shows the IDE's
      // EditMenu and SearchMenu items.
      if (bdsWindowService.ActiveDocumentWindow == this)
        bdsWindowService.SetActiveWindow(null);

      inCloseDocument = false;
    }

    public void OnDocumentStateChanged()
    {
      // Does nothing before the native window exists or after the document is detached, which is
      // why the constructor calls it only after creating the window.
      if (document != null && nativeWindow != null)
      {
        Caption = document.Name;
        nativeWindow.Modified = document.Modified;

        // Only ever sets the module modified; clearing is left to RemoveModified.
        if (document.Modified)
          module.MarkModified();
      }
    }

    public void OnViewOpen(IDocumentView view)
    {
      documentHostControl.OpenView(view);
    }

    /// <summary>
    /// Returns whether the save went through. Exceptions are passed to
    /// ServiceManager.HandleException and give false.
    /// </summary>
    public bool OnSave()
    {
      bool result = true;

      try
      {
        // A modified database-object document asks the user first, in a SavePromptForm with Cancel
        // enabled.
        if (document is IDbObjectDocument && document.Modified)
        {
          SavePromptForm saveForm = new SavePromptForm();
          saveForm.btCancel.Enabled = true;
          saveForm.lbxDocuments.Items.Add(document.Name);
          // Yes counts only if SaveDocument also succeeds, No counts as success without saving,
          // and any other result gives false. For example, Yes with a failing save gives false,
          // while No gives true.
          DialogResult saveResult = saveForm.ShowDialog();

          // yes
          result = (saveResult == DialogResult.Yes && 
            ((DocumentService)ServiceManager.Documents).SaveDocument(document, false, string.Empty)) ||
          // no
          saveResult == DialogResult.No;
        }
        else
        {
          // Any other document saves to the name queued by SetSaveFileName, if there is one, and
          // otherwise through SaveDocument.
          if (!MiscUtils.IsEmpty(newFileName))
          {
            try
            {
              result = ((DocumentService)ServiceManager.Documents).SaveDocumentAs(document, false, newFileName);
            }
            finally
            {
              // Cleared in finally so a failed save-as does not reuse the name on the next save.
              this.newFileName = string.Empty;
            }
          }
          else
            result = ((DocumentService)ServiceManager.Documents).SaveDocument(document, false, string.Empty);
        }
      }
      catch(Exception e)
      {
        result = false;
        ServiceManager.HandleException(this, e);
      }

      return result;
    }

    public void OnClose()
    {
    }

    public void OnActivate()
    {
    }

    #endregion

    #region IOTAModuleNotifier

    /// <summary>
    /// Every other call runs OnSave. The first call turns the flag on and saves, the second turns
    /// it off and returns true at once, and the third saves again.
    /// </summary>
    public bool AfterSave()
    {
      reentrant = !reentrant;

      if (!reentrant)
        return true;

      return OnSave();
    }

    public bool BeforeSave()
    {
      return true;
    }

    /// <summary>
    /// Marks the window closed, removes the editor and module notifiers registered by the
    /// constructor, and dismisses the editor. It then closes the document unless OnDocumentClosed
    /// is running, restores the menus and drops the module, so a later call skips the notifier
    /// part.
    /// </summary>
    public void Destroyed()
    {
      destroyed = true;

      if (module != null)
      {
        if (editorNotifierIndex != -1)
        {
          IOTAEditor editor = null;
          // The editor is fetched again because the constructor released its reference after
          // registering.
          module.GetCurrentEditor(out editor);
          editor.RemoveNotifier(editorNotifierIndex);
          editor.Dismiss();
          editorNotifierIndex = -1;
        }

        if (notifierIndex != -1)
        {
          module.RemoveNotifier(notifierIndex);
          notifierIndex = -1;
        }
      }

      // The save was asked for (OnSave) before the IDE destroys the window; a discarded change
      // is not written now.
      if (!inCloseDocument)
        ServiceManager.Documents.CloseDocument(document, SaveChanges.No);

      // Shows the EditMenu and SearchMenu items and hides the two edit command bars, as when no
      // document window is active.
      BdsWindowService.EditorMenusVisible(true);
      module = null;
    }

    public void Modified()
    {
    }

    #endregion

    #region IOTANotifier120

    public void ViewActivated(IOTAEditView View)
    {
      // Ignored once ViewNotification has started teardown or after the native window is released.
      if (!reentrant2 && nativeWindow != null) 
      {
        nativeWindow.Activate();
        OnActivate();
      }
    }

    public void ViewNotification(IOTAEditView View, int Operation)
    {
      // Only operation 1 is handled. It blocks ViewActivated and runs the same teardown as the
      // module's Destroyed callback.
      if (Operation == 1)
      {
        reentrant2 = true;
        Destroyed();
      }
    }
    #endregion

    #region IOTAModuleNotifier110

    public bool CheckOverwrite()
    {
      return true;
    }

    /// <summary>
    /// The native window is resized after a rename, so it must still exist.
    /// </summary>
    public void ModuleRenamed(string NewName)
    {
      nativeWindow.DoResize();
    }

    public bool AllowSave
    {
      get	{ return true; }
    }

    public int OverwriteFileNameCount
    {
      get { return 0; }
    }

    public string GetOverwriteFileName(int Index)
    {
      return null;
    }

    public void SetSaveFileName(string newName)
    {
			// Virtual and database-object documents are left unchanged. Otherwise the name is
			// queued for OnSave, and the document takes the path as FileName and its last segment
			// as Name, so a path ending in "query.sql" gives the Name "query.sql".
			if (document != null)
			{
				if (!document.Virtual && !(document is IDbObjectDocument))
				{
					newFileName = newName;

					document.FileName = newName;
					document.Name = Path.GetFileName(newName);

					// The IDE uses virtuals internally to name a file that
					// does not yet exist on disk. So set it virtual and then false.
					document.Virtual = true;
					document.Virtual = false;
				}
			}
    }

		public void BeforeRename(string OldFileName, string NewFileName)
		{
		}

		public void AfterRename(string OldFileName, string NewFileName)
		{
		}

		#endregion
  }
}
