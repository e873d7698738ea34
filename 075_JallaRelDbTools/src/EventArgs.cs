#region Using Directives

using System;
using System.Collections;

#endregion

namespace JallaRel.DbTools
{
	#region NodeEventArgs

	/// <summary>
	/// Defines the details of an event in which a node is changed.
	/// </summary>
	public class NodeEventArgs : EventArgs
	{
		/// <summary>
		/// Fields are read-only after construction.
		/// </summary>
		private IHierarchy hierarchy;
		private INode node;

		/// <summary>
		/// Constructs a new instance of NodeEventArgs.
		/// </summary>
		/// <param name="hierarchy">Hierarchy in which happened the event.</param>
		/// <param name="node">Node which recieved the event.</param>
		public NodeEventArgs(IHierarchy hierarchy, INode node)
		{
			// Values are stored as given, with no null checks.
			this.hierarchy = hierarchy;
			this.node = node;
		}

		/// <summary>
		/// Gets hierarchy in which happened the event.
		/// </summary>
		public IHierarchy Hierarchy
		{
			get { return hierarchy; }
		}

		/// <summary>
		/// Gets node which recieved the event.
		/// </summary>
		public INode Node
		{
			get { return node; }
		}
	}
	#endregion

	#region NodeAddedEventArgs

	/// <summary>
	/// Defines the details of an event which determines addition of a node
	/// to the tree view hierarchy.
	/// </summary>
	public class NodeAddedEventArgs : EventArgs
	{
		private IHierarchy hierarchy;
		private INode parentNode;
		/// <summary>
		/// May be null, for instance when the new node is first among its siblings.
		/// </summary>
		private INode prevSiblingNode;
		private INode newNode;

		/// <summary>
		/// Constructs a new instance of NodeAddedEventArgs
		/// </summary>
		/// <param name="hierarchy">Hierarchy in which happened the event.</param>
		/// <param name="parentNode">Parent node of the node which recieved the event.</param>
		/// <param name="prevSiblingNode">Preceeding sibling node of the node which
		/// recieved the event.</param>
		/// <param name="newNode">Node which recieved the event.</param>
		public NodeAddedEventArgs(IHierarchy hierarchy, INode parentNode, 
			INode prevSiblingNode, INode newNode)
		{
			// Values are stored as given, with no null checks.
			this.hierarchy = hierarchy;
			this.parentNode = parentNode;
			this.prevSiblingNode = prevSiblingNode;
			this.newNode = newNode;
		}

		/// <summary>
		/// Gets hierarchy in which happened the event.
		/// </summary>
		public IHierarchy Hierarchy
		{
			get { return hierarchy; }
		}

		/// <summary>
		/// Gets parent node of the node which recieved the event.
		/// </summary>
		public INode ParentNode
		{
			get { return parentNode; }
		}

		/// <summary>
		/// Gets preceeding sibling node of the node which
		/// recieved the event.
		/// </summary>
		public INode PrevSiblingNode
		{
			get { return prevSiblingNode; }
		}

		/// <summary>
		/// Gets node which recieved the event.
		/// </summary>
		public INode NewNode
		{
			get { return newNode; }
		}
	}
	#endregion

	#region AsyncThreadExceptionEventArgs

	/// <summary>
	/// An System.EventArgs containing information that there was an exception
	/// on another thread.
	/// </summary>
	public class AsyncExceptionEventArgs : System.Threading.ThreadExceptionEventArgs
	{
		/// <summary>
		/// The base ThreadExceptionEventArgs carries the exception itself.
		/// </summary>
		private IAsyncOperation asyncOperation;

		/// <summary>
		/// Constructs the EventArgs with the exception and the asynchronous
		/// operation in which the exception occurred.
		/// </summary>
		/// <param name="exception">The exception.</param>
		/// <param name="asyncOperation">The asynchronous operation.</param>
		public AsyncExceptionEventArgs(IAsyncOperation asyncOperation, Exception exception) 
			: base(exception)
		{
			// Null is accepted here and is not checked.
			this.asyncOperation = asyncOperation;
		}

		/// <summary>
		/// The asynchronous operation in which the exception has occurred.
		/// </summary>
		public IAsyncOperation AsyncOperation
		{
			get { return asyncOperation; }
		}
	}
	#endregion

	#region StateChangeEventArgs

	/// <summary>
	/// Defines the event which occured when an item (in this case a node)
	/// was checked
	/// </summary>
	public class NodeStateChangeEventArgs
	{
		/// <summary>
		/// Unlike the other argument types, this one does not derive from EventArgs.
		/// </summary>
		private INode node;
		private bool isChecked;
		private IList checkedNodes;

		/// <summary>
		/// Constructs a new instance of NodeStateChangeEventArgs
		/// </summary>
		/// <param name="node">Node which recieved the event.</param>
		/// <param name="isChecked">New state of the node.</param>
		/// <param name="checkedNodes">The list of all checked nodes.</param>
		public NodeStateChangeEventArgs(INode node, bool isChecked, IList checkedNodes)
		{
			this.node = node;
			this.isChecked = isChecked;
			// The list is kept by reference, so later changes to it are visible through
			// CheckedNode.
			this.checkedNodes = checkedNodes;
		}

		/// <summary>
		/// Gets the node which recieved the event.
		/// </summary>
		public INode Node
		{
			get { return node; }
		}

		/// <summary>
		/// Gets the current checked state of the node.
		/// </summary>
		public bool Checked
		{
			get { return isChecked; }
		}

		/// <summary>
		/// Gets the list of checked nodes.
		/// </summary>
		public IList CheckedNode
		{
			get { return checkedNodes; }
		}
	}
	#endregion

	#region TextEditorEventArgs

	/// <summary>
	/// Defines the details of an event which recieves the either caret change
	/// or mouse click in source code editor.  
	/// </summary>
	public class TextMarkerEventArgs : EventArgs
	{
		private ITextMarker textMarker;
		/// <summary>
		/// Defaults to false; handlers set it to stop the default action.
		/// </summary>
		private bool cancel;

		/// <summary>
		/// Constructs a new instance of TextMarkerEventArgs
		/// </summary>
		/// <param name="textMarker">A marker (breakpoint usually) on which the 
		/// mouse is positioned.</param>
		public TextMarkerEventArgs(ITextMarker textMarker)
		{
			// Null is accepted, meaning no marker is under the mouse.
			this.textMarker = textMarker;
		}

		/// <summary>
		/// Gets highlighted marker in the editor, for example breakpoint. This
		/// parameter could be null.
		/// </summary>
		public ITextMarker TextMarker
		{
			get 
			{
				return textMarker; 
			}
		}

		/// <summary>
		/// Gets or sets the ability to cancel the event. For example: using a
		/// DblClick to set/remove breakpoints, you might want to cancel while
		/// in Design Mode.
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}

	/// <summary>
	/// Defines the details of an event in which the caret position has changed.
	/// </summary>
	public class TextCaretEventArgs : EventArgs
	{
		/// <summary>
		/// The number is passed through unchanged; the constructor does not define whether it
		/// counts from zero or one.
		/// </summary>
		private int line;

		/// <summary>
		/// Constructs a new instance of TextCaretEventArgs.
		/// </summary>
		/// <param name="line">Line on which the caret has changed.</param>
		public TextCaretEventArgs(int line)
		{
			this.line = line;
		}

		/// <summary>
		/// Gets a number of the line on which the caret has changed.
		/// </summary>
		public int Line
		{
			get { return line; }
		}
	}

	/// <summary>
	/// Defines the details of an event in which the mouse was clicked 
	/// on a text editor control.  
	/// </summary>
	public class TextMouseEventArgs : EventArgs
	{
		private System.Windows.Forms.MouseButtons button;
		private bool down;
		private bool doubleClick;
		/// <summary>
		/// Not a constructor parameter; it starts false and handlers set it.
		/// </summary>
		private bool handled;
		/// <summary>
		/// Editor coordinates as passed by the caller.
		/// </summary>
		private int cursorX;
		private int cursorY;
		
		/// <summary>
		/// Constructs a new instance of TextMouseEventArgs.
		/// </summary>
		/// <param name="button">Button which was clicked.</param>
		/// <param name="down">Boolean telling if the button was pressed or released.</param>
		/// <param name="doubleClick">Doubleclick or a single mouse click.</param>
		/// <param name="x">X-coordinate of the the mouse position.</param>
		/// <param name="y">Y-coordinate of the the mouse position.</param>
		public TextMouseEventArgs(System.Windows.Forms.MouseButtons button, bool down, 
			bool doubleClick, int x, int y)
		{
			this.button = button;
			this.down = down;
			this.doubleClick = doubleClick;
			this.cursorX = x;
			this.cursorY = y;
		}
		
		/// <summary>
		/// Gets the mouse button whos state changed.
		/// </summary>
		public System.Windows.Forms.MouseButtons Button
		{
			get { return button; }
		}
		
		/// <summary>
		/// Gets whether or not the mouse button was pressed.
		/// </summary>
		public bool MouseDown
		{
			get { return down; }
		}
		
		/// <summary>
		/// Gets whether the state change was because of a double-click action.
		/// </summary>
		public bool DoubleClick
		{
			get { return doubleClick; }
		}

		/// <summary>
		/// Gets the x coordinate of the position where the event has occured.
		/// </summary>
		public int X
		{
			get { return cursorX; }
		}

		/// <summary>
		/// Gets the y coordinate of the position where the event has occured.
		/// </summary>
		public int Y
		{
			get { return cursorY; }
		}

		/// <summary>
		/// Gets or sets whether the event is handled by some other action or not
		/// </summary>
		public bool Handled
		{
			get { return handled; }
			set {handled = value;}
		}
	}
	#endregion

	#region OperationAbortedException

	/// <summary>
	/// Defines a situation when operation is aborted because
	/// of the occured error.
	/// </summary>
	public class OperationAbortedException : ApplicationException
	{
		/// <summary>
		/// Carries no message or inner exception, so the cause of the abort must come from
		/// elsewhere.
		/// </summary>
		public OperationAbortedException() : base()
		{
		}
	}
	#endregion

	#region DocumentEventArgs

	/// <summary>
	/// Defines the details of an event which recieves an IDocument parameter.
	/// </summary>
	public class DocumentEventArgs : EventArgs
	{
		private IDocument document;

		/// <summary>
		/// Constructs a new instance of DocumentEventArgs.
		/// </summary>
		/// <param name="document">Document on which worked on.</param>
		public DocumentEventArgs(IDocument document)
		{
			this.document = document;
		}

		/// <summary>
		/// Gets document on which some change is required.
		/// </summary>
		public IDocument Document
		{
			get { return document; } 
		}
	}

	/// <summary>
	/// Defines the details of an event which can be cancelled.
	/// </summary>
	public class CancelDocumentEventArgs : DocumentEventArgs
	{
		/// <summary>
		/// Starts false; any handler can set it, and the raiser decides what a set value means.
		/// </summary>
		private bool cancel = false;

		/// <summary>
		/// Constructs a new instance of CancelDocumentEventArgs.
		/// </summary>
		/// <param name="document">Document on which worked on.</param>
		public CancelDocumentEventArgs(IDocument document) : base (document)
		{
		}

		/// <summary>
		/// Gets or sets whether the event will be canceled or not.
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}

	/// <summary>
	/// Defines the event which occurs when a document was saved as a different document.
	/// </summary>
	public class DocumentSavedEventArgs : DocumentEventArgs
	{
		private string oldMoniker;
		private string newMoniker;

		/// <summary>
		/// Constructs a new instance of DocumentSavedEventArgs.
		/// </summary>
		/// <param name="document">Document on which worked on.</param>
		/// <param name="oldMoniker">Old document's name</param>
		/// <param name="newMoniker">New document's name</param>
		public DocumentSavedEventArgs(IDocument document, string oldMoniker, string newMoniker) : base (document)
		{
			// Both names are kept as given, so they may be equal or null.
			this.oldMoniker = oldMoniker;
			this.newMoniker = newMoniker;
		}

		/// <summary>
		/// Gets the name of the old document.
		/// </summary>
		public string OldMoniker
		{
			get { return oldMoniker; }
		}

		/// <summary>
		/// Gets the name of the new document.
		/// </summary>
		public string NewMoniker
		{
			get { return newMoniker; }
		}
	}
	#endregion

	#region DocumentLocator

	/// <summary>
	/// Describes the document
	/// </summary>
	public class DocumentLocator
	{
		private string moniker;
		private Guid guid;
		private string extension;

		/// <summary>
		/// Constructs a new instance of DocumentLocator.
		/// </summary>
		/// <param name="moniker">Document name to work with</param>
		public DocumentLocator(string moniker, Guid guid, string extension)
		{
			// The guid and extension have no setters; only Document can change.
			this.moniker = moniker;
			this.guid = guid;
			this.extension = extension;
		}

		/// <summary>
		/// Gets or sets document name to work with.
		/// </summary>
		public string Document
		{
			get { return moniker; }
			set { moniker = value; }
		}

		public Guid Guid
		{
			get { return guid; }
		}

		public string Extension
		{
			get { return extension; }
		}
	}
	#endregion

	#region AsyncOperationEventArgs

	/// <summary>
	/// Includes the details of an event which happens
	/// in some asynchronous operation.
	/// </summary>
	public class AsyncOperationEventArgs : EventArgs
	{
		private IAsyncOperation asyncOperation;

		/// <summary>
		/// Constructs a new instance of AsyncOperationEventArgs.
		/// </summary>
		/// <param name="asyncOperation">Asynchronous operation which 
		/// raised the event.</param>
		public AsyncOperationEventArgs(IAsyncOperation asyncOperation)
		{
			// Null is accepted here and is not checked.
			this.asyncOperation = asyncOperation;
		}

		/// <summary>
		/// Gets the asynchronous operation which raised the event.
		/// </summary>
		public IAsyncOperation AsyncOperation
		{
			get { return asyncOperation; }
		}
	}
	#endregion
}
