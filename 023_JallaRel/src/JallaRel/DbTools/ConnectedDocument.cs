using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The base of the documents that work on a connection (SQL and object documents), written from what they call:
	/// the views (the text editor and the data view are made when first needed), the state and window of a document,
	/// its connection, the executor that runs its SQL (the data it returns is shown in the data view) and the errors
	/// it reports to the error list.
	/// </summary>
	internal class ConnectedDocument : IConnectedDocument, IConnectable, IErrorProvider, IDisposable, IPersistFileFormat, IDebugDocument
	{
		protected IDatabaseProviderObjectFactory factory;
		protected DocumentViewCollection views = new DocumentViewCollection();
		protected string fileName = string.Empty;
		protected string name = string.Empty;
		protected string initialView;
		protected bool isNew = true;
		protected ITextEditor textEditor;
		protected bool loading;
		protected bool textModifiedByUser;
		protected bool firstTextViewOpen = true;
		protected bool textMode;
		protected SqlExecutor sqlExecutor;
		/// <summary>Set once the editor shows the saved text: errors then also mark their place in it.</summary>
		protected bool createErrorMarkers;
		private string text = string.Empty;
		private IDataConnectionSupport connectionSupport;
		private IHierarchy hierarchy;
		private INode item;
		private IDocumentWindow window;
		private bool readOnly, modified, isVirtual, connectOnActivate, lockWindowUpdate;
		private int imageId = -1;

		public ConnectedDocument(IDatabaseProviderObjectFactory factory, IHierarchy hierarchy, INode item, string initialView)
		{
			this.factory = factory;
			this.hierarchy = hierarchy;
			this.item = item;
			this.initialView = initialView;
		}

		public string Name { get { return name; } set { name = value; } }
		public string FileName { get { return fileName; } set { fileName = value; } }
		public virtual int ImageId { get { return imageId; } set { imageId = value; } }
		public INode Item { get { return item; } set { item = value; } }
		public IHierarchy Hierarchy { get { return hierarchy; } set { hierarchy = value; } }
		public IDocumentViewCollection Views { get { return views; } }
		public string InitialView { get { return initialView; } }
		public IDocumentWindow Window { get { return window; } set { window = value; } }
		public bool IsNew { get { return isNew; } set { isNew = value; } }
		public virtual string Moniker { get { return fileName; } }
		public Guid Provider { get { return factory.Guid; } }
		public bool ConnectOnActivate { get { return connectOnActivate; } set { connectOnActivate = value; } }
		public virtual bool AllowChangeConnection { get { return false; } }
		public virtual bool Debuggable { get { return false; } }
		public virtual bool CanLaunchDebug { get { return Debuggable && ConnectionSupport != null; } }
		public virtual bool CanUndo { get { return textEditor != null && textEditor.CanUndo; } }
		public bool CanRedo { get { return textEditor != null && textEditor.CanRedo; } }
		public object UndoManager { get { return textEditor != null ? textEditor.UndoManager : null; } }

		public bool ReadOnly
		{
			get { return readOnly; }
			set
			{
				readOnly = value;
				if (textEditor != null)
					textEditor.ReadOnly = value;
			}
		}

		/// <summary>A change of the flag is shown by the window (its caption marks a modified document).</summary>
		public virtual bool Modified
		{
			get { return modified; }
			set
			{
				bool changed = modified != value;
				modified = value;
				if (changed && window != null && !lockWindowUpdate)
					window.OnDocumentStateChanged();
			}
		}

		public virtual bool Virtual { get { return isVirtual; } set { isVirtual = value; } }

		/// <summary>While held, state changes don't reach the window; releasing it raises one for them all.</summary>
		protected bool LockWindowUpdate
		{
			get { return lockWindowUpdate; }
			set
			{
				if (lockWindowUpdate == value)
					return;
				lockWindowUpdate = value;
				if (!value && window != null)
					window.OnDocumentStateChanged();
			}
		}

		public virtual IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set { connectionSupport = value; }
		}

		/// <summary>The editor's text; before the text view is made, the text waits here for it.</summary>
		protected string Text
		{
			get { return textEditor != null ? textEditor.Text : text; }
			set
			{
				if (textEditor != null)
					textEditor.Text = value;
				else
					text = value;
			}
		}

		/// <summary>Made once, by the provider; the data it returns goes to the data view.</summary>
		public virtual SqlExecutor SqlExecutor
		{
			get
			{
				if (sqlExecutor == null)
				{
					sqlExecutor = (SqlExecutor)factory.CreateObject("SqlExecutor");
					sqlExecutor.ConnectionSupport = ConnectionSupport;
					sqlExecutor.ErrorProvider = this;
					sqlExecutor.ShowData += new ShowDataEventHandler(ShowResults);
				}
				return sqlExecutor;
			}
		}

		/// <summary>Shows a result in the data view (made if needed) and brings that view up.</summary>
		protected virtual void ShowResults(DataSet dataSet)
		{
			IDocumentView view = views[ConfigRes.Data];
			if (view == null)
				return;
			bool made = view.Control == null;
			CreateViewControl(view);
			((IDataView)view.Control).ViewData(dataSet);
			if (window != null)
			{
				if (made)
					window.OnViewOpen(view);
				window.ActiveView = view;
			}
		}

		/// <summary>The text view gets the SQL editor, the data view the shell's data view on this connection.</summary>
		protected virtual void CreateViewControl(IDocumentView view)
		{
			if (view.Control != null)
				return;
			if (view.Name == ConfigRes.Text)
			{
				textEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("SqlEditor");
				textEditor.Document = this;
				textEditor.Text = text;
				textEditor.ReadOnly = readOnly;
				textEditor.TextChanged += new EventHandler(TextEditorChanged);
				((DocumentView)view).Control = (Control)textEditor;
			}
			else if (view.Name == ConfigRes.Data)
			{
				IDataView dataView = ServiceManager.DataView.CreateDataView();
				dataView.ConnectionSupport = ConnectionSupport;
				((DocumentView)view).Control = (Control)dataView;
			}
		}

		private void TextEditorChanged(object sender, EventArgs e)
		{
			if (loading)
				return;
			textModifiedByUser = true;
			Modified = true;
			OnUserTextChange();
		}

		/// <summary>The executor fetches a page at a time when the data view is in paginal mode.</summary>
		protected void GetPaginalOptions()
		{
			IDocumentView view = views[ConfigRes.Data];
			IDataView dataView = view != null ? view.Control as IDataView : null;
			SqlExecutor.PageLength = dataView != null && dataView.PaginalMode ? dataView.PageLength : 0;
			SqlExecutor.PageOffset = 0;
		}

		protected virtual void OnUserTextChange()
		{
		}

		protected virtual bool CanShowData()
		{
			return true;
		}

		/// <summary>Asks before opening a text with a line of 10000 characters or more (while no window shows it yet).</summary>
		protected bool CanOpenText(string text)
		{
			if (window != null)
				return true;
			foreach (string line in text.Split('\n'))
				if (line.Length >= 10000)
					return ServiceManager.Messages.AskQuestion(ServiceManager.MainWindow, SR.SqlDocument_AskLoadLongStrings);
			return true;
		}

		public virtual bool CanExecute()
		{
			return ConnectionSupport != null && SqlExecutor.IsDone;
		}

		public virtual void StartExecution()
		{
			SqlExecutor.Start();
		}

		public virtual bool Load(string fileName)
		{
			return false;
		}

		void IDocument.Load(string fileName)
		{
			Load(fileName);
		}

		public virtual void OnSave(string fileName)
		{
		}

		/// <summary>The shell saves a document through here: the document writes its file or applies its changes.</summary>
		void IPersistFileFormat.Save(string fileName, int formatIndex, bool saveCopy)
		{
			OnSave(fileName);
		}

		public virtual void GetFormatList(System.Collections.IList formatList, ref int currentFormatIndex)
		{
		}

		public virtual void OpenView(IDocumentView view)
		{
			CreateViewControl(view);
			view.Visible = true;
		}

		public virtual void OnActivate()
		{
		}

		public virtual void OnActiveViewChanging(IDocumentView view, ref bool cancel)
		{
		}

		public virtual void OnActiveViewChanged(IDocumentView view)
		{
		}

		public virtual void OnClosing(ref SaveOptions saveOptions)
		{
		}

		/// <summary>A query still running is stopped with its document.</summary>
		public virtual void OnClose()
		{
			if (sqlExecutor != null && !sqlExecutor.IsDone)
				sqlExecutor.Cancel();
		}

		void IConnectable.OnClosing()
		{
		}

		/// <summary>A connection being deleted is dropped by the document.</summary>
		public virtual void OnConnectionChanging(bool deleting)
		{
			if (deleting)
				ConnectionSupport = null;
		}

		public virtual void Undo()
		{
			if (textEditor != null)
				textEditor.Undo();
		}

		public void Redo()
		{
			if (textEditor != null)
				textEditor.Redo();
		}

		public virtual Control GetOutline()
		{
			return null;
		}

		/// <summary>A document without a compiler compiles nothing.</summary>
		public virtual void Compile(bool debug, bool showMessage)
		{
			throw new NotSupportedException();
		}

		/// <summary>Frees the views' controls.</summary>
		public virtual void Dispose()
		{
			foreach (IDocumentView view in views)
				if (view.Control != null)
					view.Control.Dispose();
			views.Clear();
		}

		/// <summary>An error of this document goes to the shell's error list.</summary>
		public IError AddError(ErrorCategory category, string description, string moniker, int line, int column, int character)
		{
			IError error = new Error(this, category, description, moniker, line, column, character);
			ServiceManager.ErrorList.Add(error);
			if (createErrorMarkers)
				CreateErrorMarker(error);
			return error;
		}

		/// <summary>Marks the place of an error in the text (lines and columns count from 1).</summary>
		public void CreateErrorMarker(IError error)
		{
			if (textEditor != null && error.Line > 0)
				textEditor.CreateTextMarker(TextMarkerType.Error, new Rectangle(Math.Max(error.Column - 1, 0), error.Line - 1, 0, 0)).ToolTip = error.Description;
		}

		/// <summary>Shows the text view with the caret at the error (lines and columns count from 1).</summary>
		public void NavigateToError(IError error)
		{
			if (window != null)
			{
				((IWindow)window).Activate();
				window.ActiveView = views[ConfigRes.Text];
			}
			if (textEditor != null)
				textEditor.CaretPosition = new Point(Math.Max(error.Column - 1, 0), Math.Max(error.Line - 1, 0));
		}

		public void OnRemoveError(IError error)
		{
		}
	}
}
