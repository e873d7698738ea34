using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;

using JallaRel.XUtils;
using JallaRel.XEditors;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Debugging;

namespace JallaRel.DbTools.Debugging
{
	//////////////////////////////////////////////////////////////////////////////
	// BreakpointEventArgs
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Summary description for BreakpointEventArgs.
	/// </summary>
	public class BreakpointEventArgs : EventArgs
	{
		//////////////////////////////////////////////////////////////////////////
		// Constructors

		#region Constructors

		/// <summary>
		/// Constructor for BreakpointEventArgs.
		/// </summary>
		/// <param name="breakpoint">The occuring breakpoint.</param>
		public BreakpointEventArgs(IBreakpoint breakpoint)
		{
			this.breakpoint = breakpoint;
		}

		#endregion

		//////////////////////////////////////////////////////////////////////////
		// Properties 

		#region Properties

		/// <summary>
		/// Gets the breakpoint that has occurred which has to be broken on.
		/// </summary>
		public IBreakpoint Breakpoint
		{
			get { return breakpoint; }
		}
		
		#endregion

		//////////////////////////////////////////////////////////////////////////
		// Variables

		
		#region Variables
		private IBreakpoint breakpoint;

		#endregion

	} 

	//////////////////////////////////////////////////////////////////////////////
	// BreakpointManager
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Summary description for BreakpointManager.
	/// </summary>
	public class BreakpointManager : CollectionBase, IBreakpointCollection
	{

		//////////////////////////////////////////////////////////////////////////
		// Constructors 

		#region Constructors

		/// <summary>
		/// Constructor for BreakpointManager.
		/// </summary>
		/// <param name="owner">The owner of this manager.</param>
		public BreakpointManager(IDebuggerService owner) {
			this.owner = owner;

			// Register Document event handlers
			ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(Documents_DocumentClosed);
			ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(Documents_DocumentActivated);
			ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(Documents_DocumentSaved);	
		
			// Register TextEditor already opened (reload from settings)
			if (ServiceManager.TextEditors.ActiveEditor != null && ServiceManager.TextEditors.ActiveEditor.Document is IDebugDocument) {
				RegisterTextEditor(ServiceManager.TextEditors.ActiveEditor,ServiceManager.TextEditors.ActiveEditor.Document);
			}
		}


		#endregion

		//////////////////////////////////////////////////////////////////////////
		// Implementation of IBreakpointCollection

		#region Implementation of IbreakpointCollection

		/// <summary>
		/// Gets a breakpoint at the specified index position.
		/// </summary>
		/// <param name="index"></param>
		public IBreakpoint this [int index] 
		{
			get { return (IBreakpoint)List[index]; }
		}

		/// <summary>
		/// Adds a breakpoint based on the specified request.
		/// </summary>
		/// <param name="request">The specific breakpoint request.</param>
		/// <param name="fromEditor">Wether request is caused by a textmarker or from a control.</param>
		/// <returns>The added breakpoint object.</returns>
		public IBreakpoint Add(BreakpointRequest request, bool fromEditor)
		{
			try 
			{
				// A request equal to an existing breakpoint returns that breakpoint, so a line
				// never gets two breakpoints for one request.
				IBreakpoint breakpoint = getBreakpoint(request);
				if (breakpoint != null)
					return breakpoint;

				// Create a breakpoint instance
				breakpoint = owner.GetDebugEngine(request.DebugEngineId).CreateBreakpoint(request);

				// check for an existing debug session
				if (ServiceManager.Debugger.HasDebugSession) {
					// Binding only while a session runs; without a session the breakpoint stays
					// unbound until the program binds it.
					breakpoint.Bind();
				}
				this.Add(breakpoint);

				// raise breakpoint added event
				OnBreakpointAdded(new BreakpointEventArgs(breakpoint));

				// only if the request is done by an control
				if (!fromEditor) 
				{
					ITextEditor ed = null;
					// A breakpoint added from a control (not an editor marker) still needs a
					// marker in every open text view of its document.
					foreach (IDocument d in ServiceManager.Documents) 
					{
						if (breakpoint.BreakpointRequest.Document == d.Moniker && d.Views[ConfigRes.Text] != null) 
						{
							ed = d.Views[ConfigRes.Text].Control != null ? d.Views[ConfigRes.Text].Control as ITextEditor : null;

							// check if Document is already loaded
							if (ed != null) 
							{
								CreateMarkers(ed,d);
							}
						}
					}
				}
				return breakpoint;
			}
			catch (Exception ex) 
			{
				// Any failure, including an unknown engine id, is traced and the caller gets null
				// rather than an exception.
				Tracer.WriteException(ex);
			}
			return null;
		}
		
		/// <summary>
		/// Create markers in the given editor if markers are not empty
		/// </summary>
		/// <param name="editor">ITextEditor</param>
		/// <param name="document">IDocument</param>
		public void CreateMarkers(ITextEditor editor, IDocument document)
		{
			// Init Markers
			if (!textMarkers.Contains(editor)) 
			{
				RegisterTextEditor(editor,document);
			}
			else 
			{
				LoadMarkers(editor,document);
			}
		}
		
		#endregion

		//////////////////////////////////////////////////////////////////////////
		// Methodes

		#region Protected overridable methods

		/// <summary>
		/// Adds a breakpoint to the collection.
		/// </summary>
		/// <param name="breakpoint">The breakpoint to add.</param>
		/// <returns>The index of the added breakpoint.</returns>
		public int Add(IBreakpoint breakpoint)
		{
			return List.Add(breakpoint);
		}

		/// <summary>
		/// Wird aufgerufen, wenn eine Collection gelöscht wird.
		/// </summary>
		protected override void OnClear() 
		{
			// Listeners hear about each deletion before the list is emptied, and markers for each
			// breakpoint are removed here.
			foreach (IBreakpoint breakpoint in List) 
			{
				OnBreakpointDeleted(this,new BreakpointEventArgs(breakpoint));
				if (breakpoint.Status == BreakpointStatus.Bound) 
				{
					breakpoint.Delete();
				}
			}
			base.OnClear();
		}

		/// <summary>
		/// Copies the entire collection to a compatible one-dimensional array
		/// </summary>
		/// <param name="array"></param>
		public void CopyTo(Array array) 
		{
			InnerList.CopyTo(array);
		}

		/// <summary>
		/// Gets the index of the specified value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int IndexOf(IBreakpoint value) 
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts the element at the specified index.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		public void Insert(int index, IBreakpoint value) 
		{
			// check that we're not trying to insert beyond the end of the collection
			if ((this.Count == 0) || (index > this.Count)) {
				// An index past the end appends instead of throwing, so callers may pass any
				// count-based position.
				List.Add(value);
			}
			else {
				List.Insert(index, value);
			}
		}

		/// <summary>
		/// Removes the specified element.
		/// </summary>
		/// <param name="value"></param>
		public void Remove(IBreakpoint value) 
		{
			if (value != null) 
			{
				// A bound breakpoint is only removed from the list; its Delete is left to the
				// session that bound it.
				if (value.Status != BreakpointStatus.Bound) 
				{
					value.Delete();
				}
				List.Remove(value);
			}
		}

		/// <summary>
		/// Sorts the elements of the collection in ascending order.
		/// </summary>
		public void Sort() 
		{
			InnerList.Sort();
		}

		#endregion

		#region Raising Event methodes
		/// <summary>
		/// Invokes this method when the status of a breakpoindt is changed.
		/// </summary>
		/// <param name="e">The event parameter.</param>
		public void OnBreakpointStatusChanged(object sender, BreakpointEventArgs e)
		{
			if (textMarkersToBreakpoints.Contains(e.Breakpoint))
			{
				// The marker style follows the breakpoint's new state: disabled, not bound, plain
				// or active.
				RegisterMarker((ITextMarker) textMarkersToBreakpoints[e.Breakpoint], e.Breakpoint);
			}

			if (breakpointStatusChanged != null)
				breakpointStatusChanged(sender, e);
		}
				
		/// <summary>
		/// Invokes this method when a breakpoint is added.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		public void OnBreakpointAdded(BreakpointEventArgs e)
		{
			if (breakpointAdded != null)
				breakpointAdded(this, e);
		}

		/// <summary>
		/// Invokes this method when a breakpoint is deleted.
		/// </summary>
		/// <param name="e">The event paramters.</param>
		public void OnBreakpointDeleted(object sender, BreakpointEventArgs e)
		{
			if (textMarkersToBreakpoints.Contains(e.Breakpoint))
			{
				// The table holds both directions, marker to breakpoint and breakpoint to marker,
				// so both entries must go before the marker is deleted.
				ITextMarker marker = (ITextMarker)textMarkersToBreakpoints[e.Breakpoint];
				textMarkersToBreakpoints.Remove(e.Breakpoint);
				textMarkersToBreakpoints.Remove(marker);
				marker.Delete();
			}

			if (breakpointDeleted != null)
				breakpointDeleted(sender, e);
		}

		/// <summary>
		/// Invokes this method when the position of a breakpoint is changed.
		/// </summary>
		/// <param name="e">The event parameter.</param>
		public void OnBreakpointLocationChanged(object sender, BreakpointEventArgs e)
		{
			if (breakpointLocationChanged != null)
				breakpointLocationChanged(sender, e);
		}

		#endregion

		#region TextEditor functionality

		/// <summary>
		/// Registers a specific text editor to use the debug symbols.
		/// </summary>
		/// <param name="editor">The editor.</param>
		public void RegisterTextEditor(ITextEditor editor,IDocument document) 
		{
			// Only the text view of a debuggable document gets markers; other views and
			// non-debuggable documents are skipped.
			if (document is IDebugDocument && !((IDebugDocument)document).Debuggable || document.Window.ActiveView != document.Views[ConfigRes.Text]) 
			{
				return;
			}

			// Register eventhandlers
			if (editor != null && !textMarkers.Contains(editor)) 
			{
				textMarkers.Add(editor,document);
				editor.TextMarkerAdded += new TextMarkerEventHandler(Editor_TextMarkerAdded);
				editor.TextMarkerAdding += new TextMarkerEventHandler(Editor_TextMarkerAdding);
				editor.TextMarkerDeleted += new TextMarkerEventHandler(Editor_TextMarkerDeleted);
				editor.TextMarkerChanged += new TextMarkerEventHandler(Editor_TextMarkerChanged);

				// Load Markers in editor
				LoadMarkers(editor,document);
			}
		}
		#endregion

		#region Private

		/// <summary>
		/// Loads all markers and register them to the given Document
		/// </summary>
		/// <param name="document"></param>
		private void LoadMarkers(ITextEditor editor, IDocument document)
		{
			foreach (IBreakpoint breakpoint in List) 
			{
				if (!textMarkersToBreakpoints.Contains(breakpoint)) 
				{
					if (breakpoint.BreakpointRequest.Document.Equals(document.Moniker)) 
					{
						// While set, the marker events from this editor are treated as reloads of
						// existing breakpoints, so no new breakpoint is created and the position
						// check is skipped.
						editorTargeted = editor;
						LoadMarker(editor,breakpoint);
					}
					// Cleared after every breakpoint, matched or not, so later user clicks are
					// checked normally.
					editorTargeted = null;
				}
			}
		}

		/// <summary>
		/// Tries to find a specific Breakpoint based on the specified request.
		/// </summary>
		/// <param name="request">The breakpoint request.</param>
		/// <returns>The breakpoint or null.</returns>
		private IBreakpoint getBreakpoint(BreakpointRequest request) 
		{
			foreach (IBreakpoint breakpoint in List) 
			{
				if (breakpoint.BreakpointRequest.Equals(request))
					return breakpoint;
			}

			return null;
		}

		/// <summary>
		/// Tries to find a specific TextMarker.
		/// </summary>
		/// <param name="marker">The TextMarker to find.</param>
		/// <param name="document">The Document.</param>
		/// <returns>The TextMarker or null.</returns>
		private ITextMarker getMarker(ITextMarker marker, string document) 
		{
			foreach (object key in textMarkersToBreakpoints.Keys) 
			{
				ITextMarker currmarker = key as ITextMarker;
				// Two markers count as the same place when their spans match within one document.
				if (currmarker != null && currmarker.TextSpan == marker.TextSpan 
									   && ((IBreakpoint) textMarkersToBreakpoints[currmarker]).BreakpointRequest.Document == document)
					return currmarker;
			}
			return null;
		}

		/// <summary>
		/// Registers a breakpoint to a text marker.
		/// </summary>
		/// <param name="editor">The editor, that is monitored.</param>
		/// <param name="breakpoint"></param>
		private void LoadMarker(ITextEditor editor, IBreakpoint breakpoint)
		{
			ITextMarker marker = null;

			if (textMarkersToBreakpoints.Contains(breakpoint)) {
				marker = (ITextMarker)textMarkersToBreakpoints[breakpoint];
			} else {
				// The marker starts with zero size at the breakpoint's stored column and line.
				marker = editor.CreateTextMarker(TextMarkerType.Breakpoint, new Rectangle(breakpoint.Position.X, breakpoint.Position.Y,0,0));
				if (marker == null)
					return;

				// Stored both ways so lookups work from either a marker event or a breakpoint
				// event.
				textMarkersToBreakpoints.Add(marker, breakpoint);
				textMarkersToBreakpoints.Add(breakpoint, marker);
			}

			RegisterMarker(marker, breakpoint);
		}

		/// <summary>
		/// Sets a markers textmarkertype dependending on the breakpoint state.
		/// </summary>
		/// <param name="marker">The marker.</param>
		/// <param name="breakpoint">The corresponding breakpoint.</param>
		private void RegisterMarker(ITextMarker marker, IBreakpoint breakpoint) {
			if (!breakpoint.Enabled) 
			{
				marker.MarkerType = TextMarkerType.BreakpointDisabled;
				return;
			} 
			else if (breakpoint.Status == BreakpointStatus.Invalid) 
			{
				marker.MarkerType = TextMarkerType.BreakpointInvalid;
				return;
			}			
			else if (breakpoint.Status == BreakpointStatus.Pending || 
					 (breakpoint.Status == BreakpointStatus.Bound && !ServiceManager.Debugger.HasDebugSession)) {
				marker.MarkerType = TextMarkerType.Breakpoint;
				return;
			}
			else {
				marker.MarkerType = TextMarkerType.Breakpoint;
				return;
			}
		}
		#endregion

		#region Event handling methodes
		
		#region Documentmanager

		/// <summary>
		/// Wird aufgerufen, wenn der Document-Manager ein Dokument schließt.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Documents_DocumentClosed(object sender, DocumentEventArgs e) 
		{
			IDebugDocument doc = e.Document as IDebugDocument;
			if (doc == null || doc.Views[ConfigRes.Text] == null) 
			{
				return;
			}
			
			// Abonnierung der Markers aufheben
			for (int i = Count-1 ; i >= 0 ; i--)
			{
				IBreakpoint currbreakpoint = this[i];
				// Walks backwards because breakpoints of unsaved new documents are removed from
				// the list in this loop.
				if (currbreakpoint.BreakpointRequest.Document.Equals(e.Document.Moniker))
				{
					if (textMarkersToBreakpoints.Contains(currbreakpoint)) 
					{
						textMarkersToBreakpoints.Remove(textMarkersToBreakpoints[currbreakpoint]);
						textMarkersToBreakpoints.Remove(currbreakpoint);
					}

					// A new, never saved document has no moniker to come back to, so its
					// breakpoints are dropped on close.
					if (doc.IsNew) 
					{
						this.Remove(currbreakpoint);
						OnBreakpointDeleted(this,new BreakpointEventArgs(currbreakpoint));
					}
				}
			}
			ITextEditor editor = e.Document.Views[ConfigRes.Text].Control != null ? e.Document.Views[ConfigRes.Text].Control as ITextEditor : null;
			if (editor != null && textMarkers.Contains(doc.Views[ConfigRes.Text].Control)) 
			{
				textMarkers.Remove(e.Document.Views[ConfigRes.Text].Control);

				// TextMarkerChanged is not unsubscribed here, so that handler stays attached to
				// the closed editor.
				editor.TextMarkerAdded -= new TextMarkerEventHandler(Editor_TextMarkerAdded);
				editor.TextMarkerAdding -= new TextMarkerEventHandler(Editor_TextMarkerAdding);
				editor.TextMarkerDeleted -= new TextMarkerEventHandler(Editor_TextMarkerDeleted);
			}
		}

		/// <summary>
		/// Wird aufgerufen, wenn der Document Manager das aktive Dokument wechselt.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Documents_DocumentActivated(object sender, DocumentEventArgs e) 
		{
			IDebugDocument doc = e.Document as IDebugDocument;
			if (doc == null) 
			{
				return;
			}
			if (doc.Views[ConfigRes.Text] != null && doc.Views[ConfigRes.Text].Control != null && doc.Views[ConfigRes.Text].Control is ITextEditor) 
			{
				RegisterTextEditor(doc.Views[ConfigRes.Text].Control as ITextEditor,doc);
			}
		}

		private void Documents_DocumentSaved(object sender, DocumentSavedEventArgs e) 
		{
			// Check for SaveAs only
			if (!e.OldMoniker.Equals(e.NewMoniker)) 
			{
				// Change file reference for breakpoints
				foreach (IBreakpoint breakpoint in this) 
				{
					// Refering to old SaveAs file
					if (breakpoint.BreakpointRequest.Document == e.OldMoniker) 
					{
						// Breakpoints follow the renamed document so they still match when the
						// file is reopened under its new name.
						breakpoint.BreakpointRequest.Document = e.NewMoniker;
						OnBreakpointLocationChanged(this,new BreakpointEventArgs(breakpoint));
					}
				}
			}
		}
		#endregion

		#region Editor events

		/// <summary>
		/// A TextMarker has been added to the editor, may be cancelled.
		/// </summary>
		private void Editor_TextMarkerAdding(object sender, TextMarkerEventArgs e) 
		{
			// Check if the TextMarker is a maker for a breakpoint
			if (e.TextMarker.MarkerType == TextMarkerType.Breakpoint) 
			{
				Rectangle range;

				// Check for enable markers
				if (textMarkers.Contains(sender) && !textMarkersToBreakpoints.Contains(e.TextMarker)) 
				{
					// Check if we have a valid position
					IDebugDocument doc = (IDebugDocument)textMarkers[sender];
					// Breakpoints can only be placed while the text view is active.
					if (doc.Window.ActiveView.Name != ConfigRes.Text) 
					{
						e.Cancel = true;
					}
					else
					{
						// dont check markers that are added from file/editor opens
						if (sender == editorTargeted) 
						{
							e.Cancel = false;
							return;
						}

						// Check if the line is empty
						range = e.TextMarker.TextSpan;
						string line = ((ITextEditor) sender).GetLine(range.Top);
											
						// Blank lines, only spaces and tabs, never take a breakpoint.
						if (line.Trim(' ', '\t') == string.Empty) 
						{
							e.Cancel = true;
						} 
						else
						{
							ITextEditor textEditor = sender as ITextEditor;
							ICodeSyntaxParser parser = textEditor.Parser;
							// Kept in a field so the Added handler that follows can build the
							// request for the same engine.
							dbengine = parser.GetLanguageId(range.Location);

							// Check if marker should be cancelled
							if (dbengine == Guid.Empty || !parser.IsBreakpointValid(range.Location,dbengine,ref range)) 
							{
								e.Cancel = true;						
							}
							else if (range.X >= 0 && range.Y >= 0)
							{
								// Move breakpoint to valid position
								if (range.Location != e.TextMarker.TextSpan.Location) 
								{
									// After moving, the column is set to -1 so a marker spans the
									// whole line; a second marker on that line cancels this one.
									range.X = -1;
									e.TextMarker.TextSpan = range;

									// Check if there is an other
									if (getMarker(e.TextMarker,doc.Moniker) != null) 
									{
										e.Cancel = true;
										return;
									}
								}
							}
						}
					}
				} 
				else 
				{
					e.Cancel = true;
				}
			}

			// Add new Breakpoint commands
			if (e.Cancel)
			{
				// Set invalid marker status
				ServiceManager.StatusBar.SetText(ErrorsRes.InvalidBreakpoint,SystemColors.HighlightText,SystemColors.Highlight);
			}
			else
			{
				// no error, just normal status bar message
				ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
			}
		}
		
		/// <summary>
		/// A TextMarker has been added to the editor.
		/// </summary>
		private void Editor_TextMarkerAdded(object sender, TextMarkerEventArgs e)
		{
			// markers loaded from existing breakpoints don't create new breakpoints
			if (sender == editorTargeted)
			{
				return;
			}

			// Check if the TextMarker is a maker for a breakpoint
			if (e.TextMarker.MarkerType == TextMarkerType.Breakpoint || e.TextMarker.MarkerType == TextMarkerType.Breakpoint) 
			{
				// Address TextMarker
				IDebugDocument doc = (IDebugDocument)textMarkers[sender];
				
				// Marked as coming from the editor so Add does not create a second marker for this
				// one.
				IBreakpoint breakpoint = Add(new BreakpointRequest(dbengine,doc.Moniker,doc.Provider,e.TextMarker.TextSpan.Location),true);
				if (breakpoint != null) 
				{
					textMarkersToBreakpoints.Add(e.TextMarker,breakpoint);
					textMarkersToBreakpoints.Add(breakpoint, e.TextMarker);
					OnBreakpointStatusChanged(this,new BreakpointEventArgs(breakpoint));

					// Mark new Breakpoint
					ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
				}
			}
		}
		
		/// <summary>
		/// A TextMarker has been deleted from the editor.
		/// </summary>
		private void Editor_TextMarkerDeleted(object sender, TextMarkerEventArgs e) {
			if (textMarkersToBreakpoints.Contains(e.TextMarker)) {
				IBreakpoint breakpoint = (IBreakpoint)textMarkersToBreakpoints[e.TextMarker];

				IDbObjectDocument doc = (sender as ITextEditor).Document as IDbObjectDocument;

				// Dont remove breakpoints if we're editting&saving a store procedure
				if (doc == null || (doc != null && !doc.IsReloading)) {
					this.Remove(breakpoint);
				}
				textMarkersToBreakpoints.Remove(breakpoint);
				textMarkersToBreakpoints.Remove(e.TextMarker);

				// Dont remove breakpoints if we're editting&saving a store procedure
				// notify deletion of breakpoint
				if (doc == null || (doc != null && !doc.IsReloading)) {
					OnBreakpointDeleted(this,new BreakpointEventArgs(breakpoint));
				}
			}
		}

		/// <summary>
		/// A TextMarker has been changed in the editor.
		/// </summary>
		private void Editor_TextMarkerChanged(object sender, TextMarkerEventArgs e) {
			if ((e.TextMarker.MarkerType != TextMarkerType.Breakpoint && e.TextMarker.MarkerType != TextMarkerType.BreakpointDisabled
				&& e.TextMarker.MarkerType != TextMarkerType.BreakpointInvalid)
				|| !textMarkersToBreakpoints.Contains(e.TextMarker)) {
				return;
			}

			// update the breakpoint position
			IBreakpoint breakpoint = (IBreakpoint)textMarkersToBreakpoints[e.TextMarker];
			// Moving text moves the marker, so the stored request position follows it.
			breakpoint.BreakpointRequest.Position = e.TextMarker.TextSpan.Location;

			OnBreakpointLocationChanged(this,new BreakpointEventArgs(breakpoint));
		}

		#endregion

		#endregion

		#region Events
		private BreakpointEventHandler breakpointLocationChanged;
		private BreakpointEventHandler breakpointStatusChanged;
		private BreakpointEventHandler breakpointAdded;
		private BreakpointEventHandler breakpointDeleted;

		#region Public Events

		/// <summary>
		/// Is raised when the location of a breakpoint has changed.
		/// </summary>
		public event BreakpointEventHandler BreakpointLocationChanged 
		{
			add 
			{
				breakpointLocationChanged += value;
			}
			remove 
			{
				breakpointLocationChanged -= value;
			}
		}

		/// <summary>
		/// Is raised when the status of a breakpoint has changed.
		/// </summary>
		public event BreakpointEventHandler BreakpointStatusChanged 
		{
			add 
			{
				breakpointStatusChanged += value;
			}
			remove 
			{
				breakpointStatusChanged -= value;
			}
		}
		/// <summary>
		/// Is raised when a breakpoint has been added.
		/// </summary>
		public event BreakpointEventHandler BreakpointAdded 
		{
			add 
			{
				breakpointAdded += value;
			}
			remove 
			{
				breakpointAdded -= value;
			}
		}

		/// <summary>
		/// Is raised when a breakpoint has been deleted.
		/// </summary>
		public event BreakpointEventHandler BreakpointDeleted 
		{
			add 
			{
				breakpointDeleted += value;
			}
			remove 
			{
				breakpointDeleted -= value;
			}
		}
		#endregion
		#endregion

		#region Variables
		private IDebuggerService owner;
		
		/// <summary>
		/// Non-null only during LoadMarkers; marks the editor whose marker events come from loading
		/// breakpoints.
		/// </summary>
		private ITextEditor editorTargeted;

		// mapping between Editors and Documents
		private Hashtable textMarkers = new Hashtable();
		/// <summary>
		/// Holds both marker-to-breakpoint and breakpoint-to-marker entries in one table.
		/// </summary>
		private Hashtable textMarkersToBreakpoints = new Hashtable();

		/// <summary>
		/// Set by the Adding handler and read by the Added handler, so the two must run in that
		/// order for each marker.
		/// </summary>
		private Guid dbengine = Guid.Empty;
		#endregion
	}
}
