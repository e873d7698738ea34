/*
 * Holds a document's views, its owning hierarchy and node, its name, file name and read-only flag,
 * and forwards state changes to an attached document window. Name, ReadOnly, the window-update
 * lock and SetModified notify the window unless updates are locked. Loading, saving, undo and
 * outline are left to subclasses; the base reports Modified only for new documents inside a
 * project. Disposing frees every view control and then the window. CanOpenText asks the user
 * before text with very long lines is opened into a document that has no window yet.
 */
using System;
using System.Windows.Forms;
using System.IO;
using JallaRel.DbTools;

namespace Devart.SytaTor
{
	public class Document : IDocument, IDisposable
	{
		private IDocumentWindow window;

        /// <summary>
        /// Set to true by every constructor; Modified, OnClosing and ToString all depend on it.
        /// </summary>
        protected bool isNew;
        private bool readOnly;

        /// <summary>
        /// While true, Name, ReadOnly, SetModified and the lock itself skip window notifications;
        /// clearing the lock sends one notification.
        /// </summary>
        private bool lockWindowUpdate;

        private IHierarchy hierarchy;
        private INode item;

        /// <summary>
        /// Only the first constructor fills this; the view-array constructor passes an empty
        /// string.
        /// </summary>
        protected string initialView;

        protected string name = string.Empty;
        protected string fileName = string.Empty;

		protected DocumentViewCollection views = new DocumentViewCollection();

		private int imageId = -1;

		public Document(IHierarchy hierarchy, INode item, string initialView)
		{
			this.hierarchy = hierarchy;
			this.item = item;
            this.initialView = initialView;

            isNew = true;
        }

		/// <summary>
		/// Chains to the first constructor so isNew is true, then adds the views in order; passing
		/// no views leaves the collection empty.
		/// </summary>
		public Document(IHierarchy hierarchy, INode item, params DocumentView[] documentViews) : this(hierarchy, item, "")
        {
            for (int i = 0; i < documentViews.Length; i++)
                views.Add(documentViews[i]);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A non-null Control is cast to IDisposable, so a control that does not implement
				// it makes this cast throw.
				for (int i = 0; i < views.Count; i++)
                {
                    if (views[i].Control != null)
                        ((IDisposable)views[i].Control).Dispose();
				}
                // Clearing after disposal keeps a second Dispose call from disposing the same
                // controls again.
                views.Clear();

				if (window != null)
				{
					((IDisposable)window).Dispose();
					window = null;
				}
			}
		}

		#region IDocument Members

		public virtual string Name
		{
			get { return name; }
			set
			{
				if (name != value)
				{
					// A null name is stored as an empty string, so Name never returns null.
					if (value == null)
						name = "";
                    else
                        name = value;

                    if (!LockWindowUpdate && window != null)
						window.OnDocumentStateChanged();
				}
			}
		}

		public string FileName
		{
			get { return fileName; }
			set	 { fileName = value; }
		}
        
		public virtual string Moniker
		{ 
			get { return fileName; }
		}

		public virtual int ImageId
		{
			get { return imageId; }
			set { imageId = value; }
		}
                		
		public INode Item
		{
			get { return this.item; }
			set 
			{
				this.item = value;
				// A non-null item moves the document to the item's parent hierarchy; a null item
				// leaves Hierarchy as it was.
				if (this.item != null && this.hierarchy != this.item.ParentHierarchy)
					this.hierarchy = this.item.ParentHierarchy;
			}
		}

		public IHierarchy Hierarchy
		{
			get { return this.hierarchy; }
			set { this.hierarchy = value; }
		}

		public IDocumentViewCollection Views
		{
			get { return views; }
		}

		public string InitialView
		{
			get { return initialView; }
		}

		public virtual IDocumentWindow Window
		{
			get { return window; }
			set { window = value; }
		}
        							
		public bool IsNew
		{
			get { return isNew; }
			set { isNew = value; }
		}

		public bool ReadOnly
		{
			// The setter changes only the local flag, so setting false still reads true while the
			// project is locked.
			get { return readOnly || (Hierarchy is IProject && ((IProject)Hierarchy).IsLocked); }
			set
			{
				if (readOnly != value)
				{
					readOnly = value;
					if (!LockWindowUpdate && window != null)
						window.OnDocumentStateChanged();
				}
			}
		}

		public virtual bool Modified
		{
			// True only for a new document in a project, and CanUndo follows this value.
			get { return IsNew && Hierarchy is IProject; }
		}

		public virtual bool CanUndo
		{
			get { return Modified; }
		}

		public virtual bool CanRedo
		{
			get { return false; }
		}

        public virtual bool Virtual
        {
            get { return false; }
            set { }
        }

        public virtual object UndoManager
        {
            get { return null; }
        }

        protected bool LockWindowUpdate
		{ 
			get { return lockWindowUpdate; }
			set  
			{
				if (lockWindowUpdate != value)
				{
					lockWindowUpdate = value; 
					if (!LockWindowUpdate && window != null)
						window.OnDocumentStateChanged();
				}
			} 
		}

		/// <summary>
		/// Static, so it is shared by all documents in the process.
		/// </summary>
		static protected bool firstActivate = true;

		public virtual void OnClose()
		{
		}
		public virtual void OnClosing(ref SaveOptions saveOptions)
		{
			// A document that is neither new nor modified closes without saving, whatever option
			// the caller passed.
			if (!IsNew && !Modified)
				saveOptions = SaveOptions.NoSave;
		}
		public virtual void OnActivate()
		{
			// Only the first activation of any document calls the product info check; later
			// activations skip it.
			if (firstActivate)
			{
				firstActivate = false;
				IProductInfo pi = ServiceManager.Shell.ProductInfo;
				if (pi != null)
					pi.CheckTrial(10);
			}
		}
		public virtual void OnActiveViewChanging(IDocumentView view, ref bool cancel)
		{
		}
		public virtual void OnActiveViewChanged(IDocumentView view)
        {
            UpdateWindowHelpContext();
		}

        private void UpdateWindowHelpContext()
        {
            // Expects a window with an active view; the help context is cleared when the control
            // provides none.
            IHelpContextProvider cp = window.ActiveView.Control as IHelpContextProvider;
            if (cp != null)
                ((IWindow)window).HelpContext = cp.HelpContext;
            else
                ((IWindow)window).HelpContext = null;
        }

		public virtual void OpenView(IDocumentView view)
		{
			view.Visible = true;
			if (window != null)
				window.OnViewOpen(view);
		}

		public virtual void Load(string moniker)
		{
			throw new NotSupportedException(SR.Document_LoadNotSupported);
		}
		public virtual void Save()
		{
		}

		/// <summary>
		/// Saves to the file in the format of the given index of GetFormatList; file documents
		/// override it (IPersistFileFormat).
		/// </summary>
		public virtual void Save(string fileName, int formatIndex, bool saveCopy)
		{
		}

		public virtual void GetFormatList(System.Collections.IList formatList, ref int currentFormatIndex)
		{
		}

		public virtual void Undo()
		{
		}
		public virtual void Redo()
		{
		}

		public virtual System.Windows.Forms.Control GetOutline()
		{
			return null;
		}

		#endregion

		public override string ToString()
		{
			// Example: a new document with FileName "C:\q\Query1.sql" and Name "Query1.sql"
			// compares "Query1" with "Query1.sql", finds them different and returns Name.
			if (FileName == "" || (IsNew && Path.GetFileNameWithoutExtension(FileName) != Path.GetFileName(Name)))
				return Name;
			else
				return FileName;
		}

		public virtual void SetModified(bool modified)
		{
            // The window is notified for both true and false; only true also reports the change to
            // the documents service.
            if (!LockWindowUpdate && window != null)
                window.OnDocumentStateChanged();

            if (modified)
                ServiceManager.Documents.NotifyDocumentChanged(this, false);
        }

        protected bool CanOpenText(string text)
        {
            // Only text opened before a window exists is checked; otherwise it is always accepted.
            if (Window == null)
            {
                int pos = 0;
                bool longStringsFound = false;
                while (pos < text.Length)
                {
                    int nlPos = text.IndexOf("\n", pos);
                    if (nlPos == -1)
                        nlPos = text.Length;
                    // A line of 10000 or more characters, such as one 12000-character line with no
                    // newline, stops the scan and asks the user.
                    if (nlPos - pos >= 10000)
                    {
                        longStringsFound = true;
                        break;
                    }
                    // Skips past the newline; when no newline remains, nlPos equals the length and
                    // the loop ends.
                    pos = nlPos + 1;
                }

                // Returns true when no long line was found, otherwise the user's answer.
                return !longStringsFound || ServiceManager.Messages.AskQuestion(ServiceManager.MainWindow, SR.SqlDocument_AskLoadLongStrings);
            }
            else
                return true;
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
