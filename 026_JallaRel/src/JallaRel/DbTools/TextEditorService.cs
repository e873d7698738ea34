/*
 * Creates text, XML, SQL and hex editor controls from a type name and tracks a single active
 * editor, raising ActiveEditorChanged each time the active editor changes. The ActiveEditor setter
 * moves a Disposed subscription from the old control to the new one, so a disposed editor clears
 * itself. Focus notifications from the focus monitor also clear the active editor once its control
 * can no longer take focus. Unload shuts down completion hooks, disposes the monitor and clears
 * the active editor.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools
{
	[Guid("AA296E15-3DF0-454a-B6D0-15A68DEBDCF0")]
	public class TextEditorService : ITextEditorService, ITextSearchProvider
	{
		private FocusMessageHook afocusMonitor;
		/// <summary>
		/// Kept as one delegate instance so the setter can detach exactly the handler it attached
		/// earlier.
		/// </summary>
		private EventHandler aActiveControlDisposed;

		public TextEditorService()
		{
			afocusMonitor = new FocusMessageHook();
			afocusMonitor.AddFocusHandler(new EventHandler(OnFocusChangedInternal));

			aActiveControlDisposed = new EventHandler(OnActiveControlDisposed);
		}

		private ITextEditor aactiveEditor;
		public ITextEditor ActiveEditor
		{
			get
			{
				return aactiveEditor;
			}
			set
			{
				// Assigning the same editor again does nothing, so the handler is not attached
				// twice and no change event is raised.
				if (aactiveEditor != value)
				{
					// Detach from the old control first; otherwise its later disposal would clear
					// whichever editor is active then.
					Control ctrl = aactiveEditor as Control;
					if (ctrl != null)
						ctrl.Disposed -= aActiveControlDisposed;
					aactiveEditor = value;
					ctrl = aactiveEditor as Control;					
					if (ctrl != null)
						ctrl.Disposed += aActiveControlDisposed;
					OnActiveEditorChanged();
				}
			}
		}

		public virtual object CreateEditor(string editorType)
		{
			ITextEditor ret;
			// A null or unknown name matches no case and ends in NotSupportedException. The
			// Inplace variants pass true to the constructor, and the SQL editors use the
			// PopupSqlEditor menu instead of PopupTextEditor.
			switch(editorType)
			{
				case "TextEditor":
					ret = new TextEditorControl();
					ret.HelpKeyword = CommonHelpKeywords.TextEditor;
					ret.PopupMenu = ServiceManager.CommandBars["PopupTextEditor"];
					return ret;
				case "XmlEditor":
					ret = new XmlSchemeEditor();
					ret.HelpKeyword = CommonHelpKeywords.XmlEditor;
					ret.PopupMenu = ServiceManager.CommandBars["PopupTextEditor"];
					return ret;
				case "SqlEditor":
					ret = new NavigationBarHost();
					ret.HelpKeyword = CommonHelpKeywords.SqlEditor;
					ret.PopupMenu = ServiceManager.CommandBars["PopupSqlEditor"];
					return ret;
				case "InplaceTextEditor":
					ret = new TextEditorControl(true);
					ret.HelpKeyword = CommonHelpKeywords.TextEditor;
					ret.PopupMenu = ServiceManager.CommandBars["PopupTextEditor"];
					return ret;
				case "InplaceXmlEditor":
					ret = new XmlSchemeEditor(true);
					ret.HelpKeyword = CommonHelpKeywords.XmlEditor;
					ret.PopupMenu = ServiceManager.CommandBars["PopupTextEditor"];
					return ret;
				case "InplaceSqlEditor":
					ret = new NavigationBarHost(true);
					ret.HelpKeyword = CommonHelpKeywords.SqlEditor;
					// Only the in-place SQL editor sets AutoSynchronizeSchema, and it sets it to
					// 0.
					ret.SetProperty(TextEditorProperty.AutoSynchronizeSchema,0);
					ret.PopupMenu = ServiceManager.CommandBars["PopupSqlEditor"];
					return ret;
				case "HexEditor":
					// The hex editor is returned with no help keyword or popup menu set.
					return new HexEditor();
			}

			throw new NotSupportedException("Specified editorType is not supported");
		}

		public virtual void Unload()
		{
			CompletionHookManager.Shutdown();
			afocusMonitor.Dispose();
			// Clearing through the property detaches the Disposed handler and, if an editor was
			// active, raises ActiveEditorChanged.
			ActiveEditor = null;
		}
		
		private event EventHandler aActiveEditorChanged;
		
		public event EventHandler ActiveEditorChanged
		{
			add
			{
				aActiveEditorChanged += value;
			}
			remove
			{
				aActiveEditorChanged -= value;
			}
		}
		
		private void OnActiveEditorChanged()
		{
			if (aActiveEditorChanged != null)
			{
				aActiveEditorChanged(this, EventArgs.Empty);
			}
		}
		
		private void OnActiveControlDisposed(object sender, EventArgs e)
		{
			ActiveEditor = null;
		}

		private void OnFocusChangedInternal(object sender, EventArgs e)
		{
			OnFocusChanged();	
		}
		
		protected virtual void OnFocusChanged()
		{

			Control ctrl = aactiveEditor as Control;
			// Editors that are not controls are never cleared here.
			if (ctrl != null && !ctrl.CanFocus)
				ActiveEditor = null;
		}
		
		public ITextSearchProvider GetSearchTarget()
		{
			// Delegates to the active editor and returns null when there is none.
			if (aactiveEditor != null)
				return (aactiveEditor as ITextSearchProvider).GetSearchTarget();
			return null;
		}
		
		public ITextSearchProvider GetNextTarget()
		{
			// No further target is chained after the active editor's own.
			return null;
		}
		
		public static Control FindReplaceControlCreator()
		{
			return new FindReplaceControl() ;
		}
		
		public static Control FindResultsControlCreator()
		{
			return new FindResultsControl();
		}
		
	}
}
